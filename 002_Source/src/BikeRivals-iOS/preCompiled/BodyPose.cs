/// <summary>
/// Position and rotation angle of a body, held as three floats.
/// </summary>
public class BodyPose
{
public float x, y, angle;

public BodyPose()
{
}

public BodyPose( float x, float y, float angle)
{
	this.x = x;
	this.y = y;
	this.angle = angle;
}
}
