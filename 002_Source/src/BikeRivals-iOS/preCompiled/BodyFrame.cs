/// <summary>
/// Snapshot of one body's pose, centroid, velocities and damping, with a flag telling whether it
/// was filled.
/// </summary>
public class BodyFrame
{
public BodyPose pose;
public b2Vec2 centroid;
public float linearVelocityX, linearVelocityY;
public float linearDamping;
public float angularVelocity;
public float angularDamping;
public bool loaded;


public BodyFrame()
{
}

public BodyFrame( BodyPose pose)
{
	this.pose = pose;
}
}
