/// <summary>
/// On each activation, negates the Y component of world gravity, so (0, -70) becomes (0, 70); X is
/// kept.
/// </summary>
public class TriggerGravity : PhysicsEntity
{
	public override object init ()
	{
		if (base.init () != null) {
			@global.CCLOG ("Initializing Gravity Trigger!");
		}
		return this;
	}
	
	public override void TriggerActivate (object sender)
	{
		b2Vec2 gravityVector = @global.MANAGER.physics ().gravity ();
		gravityVector.Y = -gravityVector.Y;
		@global.MANAGER.physics ().setGravity (gravityVector);
	}
	
	public override void TriggerDeactivate (object sender)
	{
	}
}
