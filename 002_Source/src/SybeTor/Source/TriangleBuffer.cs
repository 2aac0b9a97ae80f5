/// <summary>
/// Declares a type with no fields, properties or methods.
/// </summary>
public class TriangleBuffer {
}
