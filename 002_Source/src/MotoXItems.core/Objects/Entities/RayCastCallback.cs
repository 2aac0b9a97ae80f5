/// <summary>
/// Stores each Box2D ray hit it is given; returning fraction clips the ray, so the closest hit
/// remains.
/// </summary>
public class RayCastCallback : b2RayCastCallback
{
	public bool hit_;
	public b2Vec2 point_;
	public b2Vec2 normal_;

	public float ReportFixture(b2Fixture fixture, b2Vec2 point, b2Vec2 normal, float fraction)
	{
		hit_ = true;
		point_ = point;
		normal_ = normal;
		return fraction;
	}
}
