/// <summary>
/// Gives b2World a DrawDebugData extension that does nothing.
/// </summary>
public static class Box2dExtensions
{
    public static void DrawDebugData (this b2World a) { }
}
