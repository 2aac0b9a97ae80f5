/*
 * Runs a good-clock pickup. The clock sprite bobs on each update, and the first touch by a player
 * part or collision trigger hides it and posts "goodclock". That contact stores fixtureA's object,
 * and the next update unloads the object's anchor joints and then the object itself, remembering
 * it for rewind. If a rewind finds that object loaded again, the pickup is reset so it can be
 * grabbed once more.
 */
using System.Security.Cryptography;

public class TriggerClock : PhysicsEntity
{
	public override object init ()
	{
		if (base.init () != null) {
			@global.CCLOG ("Initializing Clock Good!");
			obj_ = rewindObj_ = null;
			fluffyValX_ = fluffyValY_ = 0;
			scaleFactor_ = 1;
			scaleFactor_ = CCDirector.sharedDirector ().contentScaleFactor ();
		}
		return this;
	}
	
	public override void update (float dt)
	{
		if (clockSprite_ != null) 
		{
			CCSprite sprite = clockSprite_.sprite ();
			fluffyValX_ += .16f;
			fluffyValY_ += .16f;
			float cap = 20f;
			// This is the same bob as the nitro pickup: each axis ranges from 0.65 to 0.75 times
			// the scale factor, and the sprite rises and falls by 2.
			sprite.setScaleX ((.75f + StdC.sinf (fluffyValX_) / cap - 1 / cap) * scaleFactor_);
			sprite.setScaleY ((.75f + StdC.cosf (fluffyValY_) / cap - 1 / cap) * scaleFactor_);
			sprite.setPosition (NSObject.ccpAdd (clockPosition_, new CGPoint (0, StdC.cosf (fluffyValY_) * 2)));
		}
		if (obj_ != null) 
		{
			// Joints are unloaded before the object they hang from.
			NSMutableArray mounts = obj_.jointAnchors ();
			if (mounts != null) 
			{
				foreach (JointAnchor anc in (NSArray<object>)mounts)
				{
					PhysicsJoint joint = anc.joint ();
					joint.unloadEntity ();
				}
			}
			obj_.unloadEntity ();
			rewindObj_ = obj_;
			obj_ = null;
		}
	}
		

	public override bool loadEntity ()
	{
		clockSprite_ = (Sprite)getObjectByName ("clock");
		if (clockSprite_ != null) {
			clockPosition_ = NSObject.ccpMult (clockSprite_.position (), 10);
		}
		return base.loadEntity ();
	}
	
	public override void TriggerActivate (object sender)
	{
		if (clockSprite_ != null) 
		{
			clockSprite_.setSpriteVisible (false);
		}
		// The sprite is hidden on every activation, but the notification is posted only on the
		// first.
		if (!grabbed_) 
		{
			NSNotificationCenter.defaultCenter ().postNotificationName ("goodclock", this, null);
			grabbed_ = true;
		}
	}
	
	public override void TriggerDeactivate (object sender)
	{
    }
	
	public override void addContact (b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB)
	{
		Entity entityA = (Entity)fixtureA.GetUserData ();
		Entity entityB = (Entity)fixtureB.GetUserData ();
		int tagB = entityB.tag ();
		if (tagB == (int)BodyUserData.playerPartEntity || tagB == (int)BodyUserData.collisionTriggerEntity) 
		{
			if (!grabbed_) 
			{
				if (clockSprite_ != null) 
				{
					clockSprite_.setSpriteVisible (false);
				}
				NSNotificationCenter.defaultCenter ().postNotificationName ("goodclock", this, null);
				grabbed_ = true;
				// fixtureA's entity is kept so that update can unload it outside the contact
				// callback.
				obj_ = (PhysicsObject)entityA;
			}
		}
	}
	
	/// <summary>
	/// Hands back this same instance, not a copy.
	/// </summary>
	public object duplicate ()
	{
		return this;
	}

	public override void rewind (int steps)
	{
		// The clock is reset only when the unloaded object has been loaded again, so a rewind that
		// does not restore the object leaves the clock grabbed.
		if (rewindObj_ != null && rewindObj_.loaded ()) 
		{
			reset ();
		}
		base.rewind (steps);
	}
	public override void reset ()
	{
		grabbed_ = false;
		if (clockSprite_ != null) 
		{
			clockSprite_.setSpriteVisible (true);
		}
	}

	protected Sprite clockSprite_;
	protected Sprite bubbleSprite_;
	protected float fluffyValX_;
	protected float fluffyValY_;
	protected float scaleFactor_;
	protected PhysicsObject obj_;
	protected PhysicsObject rewindObj_;
	protected bool grabbed_;
	protected CGPoint clockPosition_;
}
