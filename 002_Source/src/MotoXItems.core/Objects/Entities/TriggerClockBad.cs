/*
 * Runs a bad-clock pickup. The first trigger activation hides the clock and posts "badclock". So
 * does a contact where fixtureA belongs to a level-end trigger and fixtureB to a player part or
 * collision trigger. Such a contact also stores fixtureA's entity, which step later unloads.
 * Unlike the good clock, step also does the bobbing, with no content scale factor.
 */
using System.Security.Cryptography;

public class TriggerClockBad : PhysicsEntity
{
	public override object init ()
	{
		if (base.init () != null) {
			@global.CCLOG ("Initializing Clock Bad!");
			obj_ = null;
			fluffyValX_ = fluffyValY_ = 0;
		}
		return this;
	}
	
	public void step (float dt)
	{
		if (clockSprite_ != null) {
			CCSprite sprite = clockSprite_.sprite ();
			fluffyValX_ += .16f;
			fluffyValY_ += .16f;
			float cap = 20f;
			sprite.setScaleX (.75f + StdC.sinf (fluffyValX_) / cap - 1 / cap);
			sprite.setScaleY (.75f + StdC.cosf (fluffyValY_) / cap - 1 / cap);
			sprite.setPosition (NSObject.ccpAdd (clockPosition_, new CGPoint (0, StdC.cosf (fluffyValY_) * 2)));
		}
    
		if (obj_ != null) 
		{
			obj_.unloadEntity ();
			obj_ = null;
		}
	}
	public override bool loadEntity ()
	{
		clockSprite_ = (Sprite)getObjectByName ("clock");
		// Requires a child named "clock": its sprite is used without a null check here, in
		// TriggerActivate and in reset.
		clockPosition_ = NSObject.ccpMult (clockSprite_.position (), 10);
		return base.loadEntity ();
	}

	public override void TriggerActivate (object sender)
	{
		clockSprite_.setSpriteVisible (false);
		if (!grabbed_) 
		{
			NSNotificationCenter.defaultCenter ().postNotificationName ("badclock", this, null);
        grabbed_=true;
		}
	}
	
	public override void TriggerDeactivate (object sender)
	{
	}
	
	public override void addContact (b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB)
	{
		Entity entityA = (Entity)fixtureA.GetUserData ();
		Entity entityB = (Entity)fixtureB.GetUserData ();
		int tagA = entityA.tag ();
		int tagB = entityB.tag ();
		// Contacts from any other fixtureA entity are ignored.
		if (tagA == (int)BodyUserData.levelEndTriggerEntity) 
		{
			if (tagB == (int)BodyUserData.playerPartEntity || tagB == (int)BodyUserData.collisionTriggerEntity) 
			{
				if (!grabbed_) 
				{
					clockSprite_.setSpriteVisible (false);
					NSNotificationCenter.defaultCenter ().postNotificationName ("badclock", this, null);
					grabbed_ = true;
			
					obj_ = entityA;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns this same instance.
	/// </summary>
	public object duplicate ()
	{
		return this;
	}
	public override void reset ()
	{
		grabbed_ = false;
		clockSprite_.setSpriteVisible (true);
	}

	protected Sprite clockSprite_;
	protected Sprite bubbleSprite_;
	protected float fluffyValX_;
	protected float fluffyValY_;
	protected Entity obj_;
	protected bool grabbed_;
	protected CGPoint clockPosition_;
}
