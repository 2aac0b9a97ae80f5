/*
 * Wraps a Box2D revolute joint between two physics objects, or an object and the ground body, with
 * the same stored-settings pattern as the prismatic joint: fields hold motor, torque, limit and
 * collision settings and are pushed to the live joint when one exists. loadEntity creates the
 * joint and applies the fields, and unloadEntity destroys it. Changing either object while loaded
 * calls updateAnchor, which makes a new anchor and rebuilds the joint. update ramps motor speed
 * toward targetSpeed_ before calling the base update. flip mirrors the anchor, reverses the motor
 * and reflects the angle limits.
 */
using System;


public class PhysicsRevoluteJoint : PhysicsJoint
{
	public bool Motor
	{
		get
		{
			return this.motor ();	
		}
		set
		{
			this.setMotor (value);
		}
	}
	
	public float Speed
	{
		get
		{
			return this.speed ();
		}
		set
		{
			this.setSpeed (value);
		}
	}
	
	public float speed ()
	{
		return this.motorSpeed_;
	}
	
	public float MaxTorque
	{
		get
		{
			return this.maxTorque ();
		}
		set
		{
			this.setMaxTorque (value);
		}
	}
	
	public float maxTorque ()
	{
		return this.maxTorque_;
	}
	
	public bool Limited
	{
		get
		{
			return this.limited ();
		}
		set
		{
			this.setLimited (value);
		}
	}
	
	public bool limited ()
	{
		return this.limited_;
	}
	
	public float MinLimit
	{
		get
		{
			return this.minLimit ();
		}
		set
		{
			this.setMinLimit (value);
		}
	}
	
	public float minLimit ()
	{
		return this.minLimit_;
	}
	
	public float MaxLimit
	{
		get
		{
			return this.maxLimit ();
		}
		set
		{
			this.setMaxLimit (value);
		}
	}
	
	public float maxLimit ()
	{
		return this.maxLimit_;
	}
	
	public bool CollideConnected
	{
		get
		{
			return this.collideConnected ();
		}
		set
		{
			this.setCollideConnected (value);
		}
	}
	
	public bool collideConnected ()
	{
		return this.collideConnected_;
	}
	
	public b2RevoluteJoint RevoluteJoint
	{
		get
		{
			return this.revoluteJoint ();
		}
	
	}
	
	public b2RevoluteJoint revoluteJoint ()
	{
		return this.revoluteJoint_;
	}

    public override object init()
    {
        if (base.init() != null)
        {
            this.world_ = @global.MANAGER.physics().world();
            this.revoluteJoint_ = null;
            this.anchorPointA_ = null;
            // Unlike the prismatic joint, the motor and the limits start off here.
            this.motor_ = false;
            this.motorSpeed_ = 10;
            this.maxTorque_ = 1000f;
            this.collideConnected_ = false;
            this.limited_ = false;
            this.minLimit_ = 0;
            this.maxLimit_ = 180;
            // Recomputed in loadEntity whenever object B is present.
            this.offsetLimit_ = 0;
            this.firstSet_ = false;
            this.accel_ = 0;
        }
        
        return this;
    }
	
	public override void draw ()
	{
	}
	
	public void drawJointTransform (bool transform)
	{
	}
	
	public b2Vec2 getJointAPosition ()
	{
		// Throws if the joint is not loaded, since revoluteJoint_ is then null.
		return this.revoluteJoint_.GetAnchorA ();
	}
	
	public b2Vec2 transformPoint (b2Vec2 p)
	{
		return p;
	}
	
	/// <summary>
	/// Same clamped ramp as the prismatic joint: speed 10, target 4, accel 8, dt 0.5 gives 6; a
	/// second step gives 2, clamped to 4.
	/// </summary>
	public override void update (float dt)
	{
		if (this.revoluteJoint_ != null && this.revoluteJoint_.IsMotorEnabled ())
		{
			float curSpeed = this.revoluteJoint_.GetMotorSpeed ();
			float error = this.targetSpeed_ - curSpeed;
			if (error > 0)
			{
				curSpeed += this.accel_ * dt;
				if (curSpeed > this.targetSpeed_)
				{
					curSpeed = this.targetSpeed_;
				}
			}
			else
			{
				curSpeed -= this.accel_ * dt;
				if (curSpeed < this.targetSpeed_)
				{
					curSpeed = this.targetSpeed_;
				}
			}
			this.revoluteJoint_.SetMotorSpeed (curSpeed);
		}
		base.update (dt);
	}
	
	/// <summary>
	/// Saves the anchor's position, unregisters the old anchor from both current objects, makes a
	/// new one tied to the new pair, then destroys and rebuilds the Box2D joint so it links the new
	/// bodies.
	/// </summary>
	public void  updateAnchor ()
	{
		CGPoint pos = this.anchorPointA_.position ();
		if (this.pObjectA_ != null)
		{
			this.pObjectA_.removeJointAnchor (this.anchorPointA_);
		}
		if (this.pObjectB_ != null)
		{
			this.pObjectB_.removeJointAnchor (this.anchorPointA_);
		}
		this.anchorPointA_ = null;
		this.setAnchorPointA (pos);
		this.unloadEntity ();
		this.loadEntity ();
	}
	
	public override void  setPhysicsObjectA (PhysicsObject pObjectA)
	{
		this.pObjectA_ = pObjectA;
		// Before the entity is loaded, only the field is stored; loadEntity will use it later.
		if (this.loaded_)
		{
			this.updateAnchor ();
		}
	}
	
	public override void  setPhysicsObjectB (PhysicsObject pObjectB)
	{
		this.pObjectB_ = pObjectB;
		if (this.loaded_)
		{
			this.updateAnchor ();
		}
	}
	
	public override void  setAnchorPointA (CGPoint anchorPoint)
	{
        // When the simulation is stopped or no joint exists, a new registered anchor object is
        // made; while running, only the live joint's anchors move, and both go to the same world
        // point.
        if ((@global.MANAGER.simulation() == SimulationState.SIMULATION_STOP) || (this.revoluteJoint_ == null))
		{
            this.anchorPointA_ = (JointAnchor)JointAnchor.AnchorAt(anchorPoint, this, this.pObjectA_);
			this.anchorPointA_.setPObject2(this.pObjectB_);
			if (this.pObjectA_ != null)
			{
				this.pObjectA_.addJointAnchor(this.anchorPointA_);
			}
			if (this.pObjectB_ != null)
			{
				this.pObjectB_.addJointAnchor(this.anchorPointA_);
			}
		}
		else
		{
			this.revoluteJoint_.SetAnchorA (ccpTob2Vector (anchorPoint));
			this.revoluteJoint_.SetAnchorB (ccpTob2Vector (anchorPoint));
		}
	}
	
	public override void  setJointRemoved ()
	{
		this.revoluteJoint_ = null;
	}
	
	public override void  unloadEntity ()
	{
		if (this.revoluteJoint_ != null)
		{
			this.world_.DestroyJoint (this.revoluteJoint_);
			this.revoluteJoint_ = null;
		}
        base.unloadEntity();
	}
	
	public override bool loadEntity ()
	{
		b2Body body_A = @global.MANAGER.physics().GroundBody;
		b2Body body_B = body_A;
		if (pObjectA_ != null)
			body_B = (b2Body)pObjectA_.body ();
		b2Body body_C = body_A;
		if (pObjectB_ != null)
		{
			body_C = pObjectB_.body ();
			// The offset is the angle of the vector from the anchor to body B plus π/2, and π more
			// when body B is to the right of the anchor (nX > 0). Example: anchor (1,0) with body
			// at (3,0) gives nX 2, so π is added.
			b2Vec2 m = body_C.GetPosition ();
			b2Vec2 pt = anchorPointA_.b2Pos ();
			float nX = m.X - pt.X;
			this.offsetLimit_ = Box2DUtils.getAngleFromVector (new b2Vec2 (nX, m.Y - pt.Y)) + (float)System.Math.PI / 2f;
			if (nX > 0)
			{
				this.offsetLimit_ += (float)System.Math.PI;
			}
		}
		b2Vec2 anchorPos = anchorPointA_.b2Pos ();
		// The joint is always made from the anchor position, with the ground body standing in for
		// any missing object.
		revoluteJoint_ = Box2DUtils.revoluteJointFromBody (body_B, body_C, anchorPos, world_);
		revoluteJoint_.EnableMotor (motor_);
		revoluteJoint_.SetMotorSpeed (motorSpeed_);
		revoluteJoint_.SetMaxMotorTorque (maxTorque_);
		revoluteJoint_.EnableLimit (limited_);
		revoluteJoint_.SetLimits (@global.CC_DEGREES_TO_RADIANS (minLimit_), @global.CC_DEGREES_TO_RADIANS (maxLimit_));
		revoluteJoint_.SetCollideConnected (collideConnected_);
		return base.loadEntity ();
	}
	
	public override bool deleteFromWorld (bool forced)
	{
		this.unloadEntity ();
		if (this.pObjectA_ != null)
		{
			this.pObjectA_.removeJointAnchor (this.anchorPointA_);
		}
		if (this.pObjectB_ != null)
		{
			this.pObjectB_.removeJointAnchor (this.anchorPointA_);
		}
        return base.deleteFromWorld(forced);
    }
	
	public override void  prepareFlip ()
	{
		this.flipAnchors_ = true;
		// Like the prismatic version, this needs a loaded joint because it reads it without a null
		// check.
		this.savedAnchorA_ = this.revoluteJoint_.GetAnchorA ();
		this.prevPos_ = this.revoluteJoint_.GetBodyB ().GetPosition ();
	}
	
	public override void  flip (CGPoint center, CGPoint axis)
	{
		if (this.revoluteJoint_ != null)
		{
			b2Vec2 savedAnchorA;
			if (this.flipAnchors_)
			{
				savedAnchorA = this.savedAnchorA_;
				this.flipAnchors_ = false;
			}
			else
			{
				savedAnchorA = this.revoluteJoint_.GetAnchorA ();
			}
			
			b2Vec2 anchorA = Box2DUtils.mirrorPoint (savedAnchorA, ccpTob2Vector (axis), ccpTob2Vector (center));
			this.revoluteJoint_.SetAnchorA (anchorA);
			// A revolute joint keeps a single pivot, so both anchors get the same mirrored point.
			this.revoluteJoint_.SetAnchorB (anchorA);
			
			// Mirroring reverses the direction of rotation, so the live speed and the ramp target
			// are both negated so the motor keeps ramping the same way.
			float tmp = -this.revoluteJoint_.GetMotorSpeed ();
			this.revoluteJoint_.SetMotorSpeed (tmp);
			this.targetSpeed_ = -this.targetSpeed_;
			float lowerLimit = this.revoluteJoint_.GetLowerLimit ();
			float upperLimit = this.revoluteJoint_.GetUpperLimit ();
			float dAngle = Box2DUtils.getAngleFromVector (ccpTob2Vector (axis)) + (float)System.Math.PI / 2f;
			// The dAngle terms cancel out, so each limit becomes 2π minus its old value, then is
			// shifted into range. Example: lower 0.5 and upper 1.0 give 5.78 and 5.28; both are
			// above π, so they become -0.5 and -1.0.
			float dllimit = lowerLimit - dAngle;
			float lLimit = lowerLimit - (dllimit * 2);
			float dulimit = upperLimit - dAngle;
			float uLimit = upperLimit - (dulimit * 2);
			uLimit += ((float)System.Math.PI - dAngle) * 2;
			lLimit += ((float)System.Math.PI - dAngle) * 2;
			// Both limits move by the same 2π so that the gap between them stays the same.
			if (uLimit > (float)System.Math.PI || lLimit > (float)System.Math.PI)
			{
				uLimit -= (float)(2 * System.Math.PI);
				lLimit -= (float)(2 * System.Math.PI);
			}
			else if (uLimit < -(float)System.Math.PI || lLimit < -(float)System.Math.PI)
			{
				uLimit += (float)(2 * System.Math.PI);
				lLimit += (float)(2 * System.Math.PI);
			}
			// Mirroring swaps which limit is lower, so the new upper value is passed first; in the
			// example the limits become -1.0 to -0.5.
			this.revoluteJoint_.SetLimits (uLimit, lLimit);
		}
	}
	
	public override void  reset ()
	{
		this.targetSpeed_ = this.motorSpeed_;
		base.reset ();
	}
	
	public void  setMotor (bool enabled)
	{
		this.motor_ = enabled;
		if (this.revoluteJoint_ != null)
		{
			this.revoluteJoint_.EnableMotor (enabled);
		}
	}
	
	/// <summary>
	/// The live joint is preferred because triggers toggle its motor without changing motor_.
	/// </summary>
	public bool motor ()
	{
		if (this.revoluteJoint_ == null)
		{
			return this.motor_;
		}
		return this.revoluteJoint_.IsMotorEnabled ();
	}
	
	public void  setSpeed (float speed)
	{
		this.motorSpeed_ = speed;
		// Only the first call seeds the ramp target; after that, reset or a trigger is needed to
		// change it.
		if (!this.firstSet_)
		{
			this.targetSpeed_ = speed;
			this.firstSet_ = true;
		}
		
		if (this.revoluteJoint_ != null)
		{
			this.revoluteJoint_.SetMotorSpeed (this.motorSpeed_);
		}
	}
	
	public void  setMaxTorque (float maxTorque)
	{
		this.maxTorque_ = maxTorque;
		if (this.revoluteJoint_ != null)
		{
			this.revoluteJoint_.SetMaxMotorTorque (this.maxTorque_);
		}
	}
	
	public void  setLimited (bool limited)
	{
		this.limited_ = limited;
		if (this.revoluteJoint_ != null)
		{
			this.revoluteJoint_.EnableLimit (this.limited_);
		}
	}
	
	public void  setMinLimit (float minLimit)
	{
		this.minLimit_ = minLimit;
		// Keeps min <= max by raising max: min 200 with max 180 makes both 200.
		if (this.minLimit_ > this.maxLimit_)
		{
			this.maxLimit_ = this.minLimit_;
		}
		if (this.revoluteJoint_ != null)
		{
			this.revoluteJoint_.SetLimits (@global.CC_DEGREES_TO_RADIANS (this.minLimit_), @global.CC_DEGREES_TO_RADIANS (this.maxLimit_));
		}
	}
	
	public void  setMaxLimit (float maxLimit)
	{
		this.maxLimit_ = maxLimit;
		// Lowers min to match: max -10 with min 0 makes both -10.
		if (this.maxLimit_ < this.minLimit_)
		{
			this.minLimit_ = this.maxLimit_;
		}
		if (this.revoluteJoint_ != null)
		{
			this.revoluteJoint_.SetLimits (@global.CC_DEGREES_TO_RADIANS (this.minLimit_), @global.CC_DEGREES_TO_RADIANS (this.maxLimit_));
		}
	}
	
	/// <summary>
	/// Sets both limits together and ignores a pair with min greater than max, leaving the old
	/// limits unchanged, instead of forcing one to match as the single setters do.
	/// </summary>
	public void  setMinLimit2 (float minLimit, float maxLimit)
	{
		if (minLimit > maxLimit)
		{
			return;
		}
		this.maxLimit_ = maxLimit;
		this.minLimit_ = minLimit;
		if (this.revoluteJoint_ != null)
		{
			this.revoluteJoint_.SetLimits (@global.CC_DEGREES_TO_RADIANS (this.minLimit_), @global.CC_DEGREES_TO_RADIANS (this.maxLimit_));
		}
	}
	
	public void  setCollideConnected (bool collideConnected)
	{
		this.collideConnected_ = collideConnected;
		if (this.revoluteJoint_ != null)
		{
			this.revoluteJoint_.SetCollideConnected (this.collideConnected_);
		}
	}
	
	public override void  setMotorTriggerAction (bool enable, float speed, float accel)
	{
		if (this.revoluteJoint_ != null)
		{
			// The ramp rate and target change only when enabling; disabling just turns off the
			// live motor. Without a joint nothing happens.
			if (enable)
			{
				this.accel_ = accel;
				this.targetSpeed_ = speed;
			}
			this.revoluteJoint_.EnableMotor (enable);
		}
	}
	
	protected b2RevoluteJoint revoluteJoint_;
	/// <summary>
	/// An angle in radians worked out from the anchor and body B in loadEntity.
	/// </summary>
	protected float offsetLimit_;
	protected float accel_;
	protected float targetSpeed_;
	protected bool flipAnchors_;
	protected b2Vec2 savedAnchorA_;
	/// <summary>
	/// Body B's position, saved by prepareFlip.
	/// </summary>
	protected b2Vec2 prevPos_;
	protected bool motor_;
	protected float motorSpeed_;
	protected float maxTorque_;
	protected bool limited_;
	protected float maxLimit_;
	protected float minLimit_;
	protected bool collideConnected_;
	protected bool firstSet_;

	public PhysicsRevoluteJoint ()
	{
	}
}
