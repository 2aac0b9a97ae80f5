/*
 * Toggles gravity strength on each activation while keeping its direction: a magnitude of exactly
 * 70 becomes 50, and any other magnitude becomes 70.
 */
using System;

public class TriggerLowGrav : PhysicsEntity
{
	public override object init ()
	{
		if (base.init () != null) {
			@global.CCLOG ("Initializing Low Gravity Trigger!");
		}
		return this;
	}
	
	public override void TriggerActivate (object sender)
	{
		@global.CCLOG ("TriggerLowGrav - TriggerActivate");
		b2Vec2 gravityVector = @global.MANAGER.physics ().gravity ();
		float currGrav = gravityVector.Length ();
		// For example, (0, -70) turns into (0, -50), and the next activation restores (0, -70).
		if (currGrav == 70.0f) 
		{
			@global.CCLOG ("1 gravityLength: %f", currGrav);
			gravityVector.Normalize ();
			gravityVector *= 50.0f;
		} 
		else 
		{
			@global.CCLOG ("2 gravityLength: %f", currGrav);
			gravityVector.Normalize ();
			gravityVector *= 70.0f;
		}
		@global.MANAGER.physics ().setGravity (gravityVector);
	}
	
	public override void TriggerDeactivate (object sender)
	{
	}
}
