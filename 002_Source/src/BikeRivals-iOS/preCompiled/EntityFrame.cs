/// <summary>
/// Snapshot of an entity's position, with a flag telling whether it was filled.
/// </summary>
public class EntityFrame
{
public b2Vec2 position;
public bool loaded;


public EntityFrame()
{
}
}
