public class RayCastCallback : b2RayCastCallback
{
	public bool hit_;
	public b2Vec2 point_;
	public b2Vec2 normal_;
}
