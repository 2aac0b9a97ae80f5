/// <summary>
/// Declares an NSObject subclass with no members of its own.
/// </summary>
public class DrawUtils : NSObject
{
}
