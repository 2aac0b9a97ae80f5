/*
 * Makes a spike strip that kills and pins the rider. The first contact from a player part posts
 * "kill" once. A wheel that touches it is switched to a destroyed sprite, popped and thrown off,
 * while other parts are marked for a weld joint to the spike trigger. Contacts arrive during the
 * physics step, so the weld is only prepared there, and update creates it on the next frame.
 * Non-player bodies pass through, and barrels that touch the strip are flagged to explode. rewind
 * clears the flags and destroys every joint on the trigger body; reset clears the flags only.
 */
using System;

using System.Security.Cryptography;


public class Spikes : PhysicsEntity
{
	public float XRepeat 
	{
		get
		{
			return XRepeat_;
		}
		set
		{
			setXRepeat (value);
		}
	}
	
	protected Sprite spikeSprite_;
	protected Trigger trigger_;
	/// <summary>
	/// The number of times the 128-wide sprite is repeated along the strip.
	/// </summary>
	protected float XRepeat_;
	protected float width_;
	protected bool playerStuck_;
	protected bool deadByTrigger_;
	/// <summary>
	/// A reused joint definition, re-initialised by each stuck contact and consumed by update.
	/// </summary>
	protected b2WeldJointDef stuckJoint_ = new b2WeldJointDef ();
	protected int stuckCounter_;
	/// <summary>
	/// Counts stab sounds that are still cooling down; addContact plays a stab only while this is
	/// at most 1.
	/// </summary>
	protected int spikeSoundCounter_;
	protected float spikeSoundDelay_;
	
	protected bool backWheelDestroyed_;
	protected bool frontWheelDestroyed_;
	public override object init ()
	{
		if (base.init () != null) {
			spikeSprite_ = null;
			@global.CCLOG ("Initializing Spikes!");
			XRepeat_ = 1;
			width_ = 128;
			playerStuck_ = deadByTrigger_ = false;
			stuckCounter_ = 5;
			backWheelDestroyed_ = frontWheelDestroyed_ = false;
			spikeSoundDelay_ = 0;
		}
		return this;
	}

	public void loadSpikes ()
	{
		spikeSprite_ = (Sprite)getObjectByName ("spikeSprite");
		trigger_ = (Trigger)getObjectByName ("tkill");
		if (trigger_ != null && trigger_.body () != null) 
		{
			// Clearing the sensor flag on the trigger's first fixture makes it a solid collider,
			// so it reaches PreSolve and contacts carry a manifold point to weld at.
			trigger_.body ().GetFixtureList ().SetSensor (false);
		}
		if (spikeSprite_ != null) 
		{
			// The same texture parameters are applied again in copyRelevantProperties.
			ccTexParams texParams = new ccTexParams (163, 163, 153, 152);
			spikeSprite_.setTextParams (texParams);
			spikeSprite_.sprite ().texture ().setAntiAliasTexParameters ();
		}
		updateXRepeat ();
		if (spikeSprite_ != null) 
		{
			@global.CCLOG ("Spikes loaded %@!", this);
		} 
		else 
		{
			@global.CCLOG ("Spikes not found %@!", this);
		}
	}
	public override bool loadEntity ()
	{
		loadSpikes ();
		bool loadedOk = base.loadEntity ();
		return loadedOk;
	}
	
	//Safe way to preconfigure the joints - not in PreSolve
	public override void update (float dt)
	{
		// Cooldown: every 0.5 seconds of update time, one pending stab is released. After two
		// stabs, a third must wait until the counter drops back to 1.
		if (spikeSoundCounter_ > 0) 
		{
			if (spikeSoundDelay_ > 0) 
			{
				spikeSoundDelay_ -= dt;
			} 
			else if (spikeSoundDelay_ <= 0) 
			{
				spikeSoundCounter_--;
				spikeSoundDelay_ = 0.5f;
			}
		}
		if (playerStuck_) 
		{
			// Box2D locks the world during contact callbacks, so the weld prepared in addContact
			// is created here, once per stuck contact.
			@global.MANAGER.physics ().world ().CreateJoint (stuckJoint_);
			playerStuck_ = false;
		}
	}
	
	public void updateXRepeat ()
	{
		if (spikeSprite_ == null || trigger_ == null) 
		{
			return;
		}
		// The sprite width is 128 × XRepeat and the trigger gets a tenth of that; XRepeat 3 gives
		// 384 and 38.4.
		spikeSprite_.setWidth (width_ * XRepeat_);
		trigger_.setWidth (width_ * XRepeat_ / 10f);
		trigger_.refreshEntity ();
		if (spikeSprite_.sprite () != null) 
		{
			spikeSprite_.sprite ().texture ().setAntiAliasTexParameters ();
		}
		if (trigger_.body () != null) 
		{
			// The sensor flag is cleared again after refreshEntity, as in loadSpikes.
			trigger_.body ().GetFixtureList ().SetSensor (false);
		}
	}
	
	public void setXRepeat (float XRepeat)
	{
		XRepeat_ = XRepeat;
		updateXRepeat ();
	}
	public override void copyRelevantProperties (PhysicsEntity entity)
	{
		if (!entity.isKindOfClass (typeof(Spikes))) {
			return;
		}
		ccTexParams texParams = new ccTexParams (163, 163, 153, 152);
		spikeSprite_.setTextParams (texParams);
		setXRepeat ( ((Spikes)entity).XRepeat);
	}
	public override void addContact (b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB)
	{
		// Only the entity on fixtureB decides the outcome.
		Entity entityB = (Entity)fixtureB.GetUserData ();
		if (entityB.tag () == (int)BodyUserData.playerPartEntity) 
		{
			b2Body body = ((PhysicsObject)entityB).body ();
			b2WorldManifold worldManifold = new b2WorldManifold ();
			contact.GetWorldManifold (worldManifold);
			// The first world manifold point anchors the weld between the touching part and the
			// trigger body.
			var anchor = worldManifold.points [0];
			stuckJoint_.Initialize (body, trigger_.body (), anchor);
			// "kill" is posted only for the first player contact, until rewind or reset clears
			// deadByTrigger_.
			if (!deadByTrigger_) 
			{
				NSNotificationCenter.defaultCenter ().postNotificationName ("kill", this, null);
				deadByTrigger_ = true;
			}
			int partEntitySubTag = entityB.subtag ();
			// Each wheel is destroyed at most once; a second hit on a destroyed wheel falls
			// through to the sticking branch below.
			if (((partEntitySubTag == (int)PlayerPartEntities.backWheel) && !backWheelDestroyed_) ||
			    ((partEntitySubTag == (int)PlayerPartEntities.frontWheel) && !frontWheelDestroyed_))
			{
				PhysicsObject partEntity = (PhysicsObject)entityB;
				Sprite wheelSprite = (Sprite)partEntity.mountedSprites ().objectAtIndex (0);
				CCSprite ccWheelSprite = wheelSprite.sprite ();
				ccWheelSprite.setDisplayFrame (CCSpriteFrameCache.sharedSpriteFrameCache ().spriteFrameByName (@global.GAMEDATA.contentConfig ().getWheelDestroyedSprite ()));
				// A popped wheel is not welded.
				playerStuck_ = false;
				if (partEntitySubTag == (int)PlayerPartEntities.backWheel)
				{
					@global.MANAGER.soundManager ().playSound ("/WheelHit/Pop", 1f);
					backWheelDestroyed_ = true;
				} 
				else 
				{
					@global.MANAGER.soundManager ().playSound ("/WheelHit/Pop", 1f);
					frontWheelDestroyed_ = true;
				}
				b2Body b2WheelBody = partEntity.body ();
				// The impulse points a quarter turn from the trigger body's angle, is scaled by
				// 4000 and is applied at the wheel body's position.
				b2Vec2 propellingImpulse = Box2DUtils.getVectorFromAngle (trigger_.body().GetAngle() + (float)Math.PI/2);
				propellingImpulse *= 4000f;
				b2WheelBody.ApplyLinearImpulse (propellingImpulse, b2WheelBody.GetPosition ());
			}
			else 
			{
				if (spikeSoundCounter_ <= 1) 
				{
					@global.MANAGER.soundManager ().playSound ("/SpikeStab", 1f);
					spikeSoundCounter_++;
				}
				// Any other part, or an already destroyed wheel, sticks: update creates the weld
				// on the next frame.
				playerStuck_ = true;
			}
		} 
		else 
		{
			if (entityB.tag () == (int)BodyUserData.barrelEntity) {
				ExplosiveBarrel barrel = (ExplosiveBarrel)entityB.groupEntity ();
				// A barrel touching the spikes is flagged to explode, and its contact is disabled
				// like every non-player contact.
				barrel.setWillExplode (true);
			}
			contact.SetEnabled (false);
		}
		
		base.addContact (contact, fixtureA, fixtureB);
	}

	public override void removeContact (b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB)
	{
		base.removeContact (contact, fixtureA, fixtureB);
	}
	
	public override void PreSolve (b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB, b2Manifold oldManifold)
	{
		Entity entityB = (Entity)fixtureB.GetUserData ();
		if (entityB.tag () != (int)BodyUserData.playerPartEntity) 
		{
			// PreSolve runs on every step, so non-player contacts stay disabled for as long as
			// they overlap.
			contact.SetEnabled (false);
		}
		base.PreSolve (contact, fixtureA, fixtureB, oldManifold);
	}
	public override void rewind (int steps)
	{
		frontWheelDestroyed_ = false;
		backWheelDestroyed_ = false;
		deadByTrigger_ = false;
		b2Body body = trigger_.body ();
		b2JointEdge joint = body.GetJointList ();
		// The next edge is read before DestroyJoint, which removes the current edge from the list.
		while (joint != null) {
			b2JointEdge currJoint = joint;
			joint = joint.next;
			@global.MANAGER.physics ().world ().DestroyJoint (currJoint.joint);
		}
	}
	public override void reset ()
	{
		// Unlike rewind, reset leaves existing joints in place.
		frontWheelDestroyed_ = false;
		backWheelDestroyed_ = false;
		deadByTrigger_ = false;
	}
}
