/*
 * Wraps a Box2D prismatic joint between two physics objects, using the manager's ground body for
 * any side with no object. Motor, force, limit, axis and collision settings live in fields, so
 * they can be set before the joint exists; each setter stores the value and also pushes it to the
 * live joint when there is one. loadEntity builds the joint from the anchor and these fields, and
 * unloadEntity destroys it. While the motor is on, update moves the motor speed toward
 * targetSpeed_ at accel_ units per second, and setMotorTriggerAction and reset change that target.
 * prepareFlip saves the anchors that the next flip then mirrors.
 */
using System;


public class PhysicsPrismaticJoint : PhysicsJoint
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
	
	public float MaxForce
	{
		get
		{
			return this.maxForce ();
		}
		set
		{
			this.setMaxForce (value);
		}
	}
	
	public float maxForce ()
	{
		return this.maxForce_;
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
	
	public float AxisAngle
	{
		get
		{
			return this.axisAngle ();
		}
		set
		{
			this.setAxisAngle (value);
		}
	}
	
	public float axisAngle ()
	{
		return this.axisAngle_;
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
	
	public override object init ()
	{
        if (base.init() != null)
        {
            // The world is kept here so that unloadEntity can later destroy the joint in it.
            this.world_ = @global.MANAGER.physics().world();
            this.prismaticJoint_ = null;
            this.anchorPointA_ = null;
            // Defaults: motor on, limits on, 0 to 180 for the limits, and axis angle 0.
            this.motor_ = true;
            this.motorSpeed_ = -2000;
            this.maxForce_ = 4000;
            this.collideConnected_ = false;
            this.limited_ = true;
            this.minLimit_ = 0;
            this.maxLimit_ = 180;
            this.axisAngle_ = 0;
            this.firstSet_ = false;
            // With accel_ at 0, update cannot move the speed until setMotorTriggerAction gives a
            // rate.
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
	
	/// <summary>
	/// Only drops the reference and does not call DestroyJoint, so a later unloadEntity skips
	/// destroying it.
	/// </summary>
	public override void  setJointRemoved ()
	{
		this.prismaticJoint_ = null;
	}
	
	public override void  setAnchorPointA (CGPoint anchorPoint)
	{
        // A new anchor is created on every call, tied to both objects, and registered with each
        // object that is present so deleteFromWorld can remove it again.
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
	
	public override void  setPhysicsObjectA (PhysicsObject pObjectA)
	{
		this.pObjectA_ = pObjectA;
	}
	
	public override void  setPhysicsObjectB (PhysicsObject pObjectB)
	{
		this.pObjectB_ = pObjectB;
	}
	
	/// <summary>
	/// Ramps the live motor speed by accel_ * dt per call and clamps it at targetSpeed_ so it
	/// cannot pass it. Example: speed 0, target 10, accel 4, dt 0.5 gives 2; from 9 the same step
	/// gives 11, which is clamped to 10.
	/// </summary>
	public override void  update (float dt)
	{
		if (this.prismaticJoint_ != null && this.prismaticJoint_.IsMotorEnabled ())
		{
			float curSpeed = this.prismaticJoint_.GetMotorSpeed ();
			// An error of zero takes the else branch, where the clamp holds the speed at the
			// target.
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
			this.prismaticJoint_.SetMotorSpeed (curSpeed);
		}
	}
	
	public override void  unloadEntity ()
	{
		if (this.prismaticJoint_ != null)
		{
			// DestroyJoint runs before the reference is cleared, so calling this a second time is
			// a no-op.
			this.world_.DestroyJoint (this.prismaticJoint_);
			this.prismaticJoint_ = null;
		}

        base.unloadEntity();
	}
	
	public override bool loadEntity ()
	{
		// A missing object is replaced by the ground body, so a joint with one object is pinned to
		// the world.
		b2Body body_A = @global.MANAGER.physics().GroundBody;
		b2Body body_B = body_A;
		if (pObjectA_ != null)
			body_B = (b2Body)pObjectA_.body ();
		b2Body body_C = body_A;
		if (pObjectB_ != null)
			body_C = pObjectB_.body ();

		// anchorPointA_ must already be set by setAnchorPointA, because it is used here without a
		// null check.
		b2Vec2 anchorPos = anchorPointA_.b2Pos ();
		prismaticJoint_ = Box2DUtils.prismaticJointFromBody (body_B, body_C, anchorPos, world_);
		prismaticJoint_.EnableMotor (motor_);
		prismaticJoint_.SetMotorSpeed (motorSpeed_);
		prismaticJoint_.SetMaxMotorForce (maxForce_);
		prismaticJoint_.EnableLimit (limited_);
		// The limit fields are passed through CC_DEGREES_TO_RADIANS before they go to the joint,
		// the same as in setMinLimit and setMaxLimit.
		prismaticJoint_.SetLimits (@global.CC_DEGREES_TO_RADIANS (minLimit_), @global.CC_DEGREES_TO_RADIANS (maxLimit_));
		prismaticJoint_.SetCollideConnected (collideConnected_);

		float a_rad = @global.CC_DEGREES_TO_RADIANS (axisAngle_);

		// The axis angle is turned a quarter turn from axisAngle_; for example 90 degrees becomes
		// π/2 + π/2 = π radians before it is made into a vector.
		float derp = (float)(a_rad + System.Math.PI / 2);
		b2Vec2 axis = Box2DUtils.getVectorFromAngle (derp);
		prismaticJoint_.SetAxis (axis);
		
		return base.loadEntity ();
	}
	
	public override bool deleteFromWorld (bool forced)
	{
		// The Box2D joint is destroyed first, then the shared anchor is removed from both objects,
		// and only then does the base class delete the entity.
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
		// Reads the live joint with no null check, so this must only be called while the joint is
		// loaded.
		this.savedAnchorA_ = this.prismaticJoint_.GetAnchorA ();
		this.savedAnchorB_ = this.prismaticJoint_.GetAnchorB ();
	}
	
	public override void  flip (CGPoint center, CGPoint axis)
	{
		if (this.prismaticJoint_ != null)
		{
			b2Vec2 savedAnchorA;
			b2Vec2 savedAnchorB;
			// The anchors saved by prepareFlip are used once and then cleared, so a later flip
			// with no new prepareFlip mirrors the joint's current anchors.
			if (this.flipAnchors_)
			{
				savedAnchorA = this.savedAnchorA_;
				savedAnchorB = this.savedAnchorB_;
				this.flipAnchors_ = false;
			}
			else
			{
				savedAnchorA = this.prismaticJoint_.GetAnchorA ();
				savedAnchorB = this.prismaticJoint_.GetAnchorB ();
			}
			
			// Both anchors are mirrored about the line through center along axis.
			b2Vec2 anchorA = Box2DUtils.mirrorPoint (savedAnchorA, ccpTob2Vector (axis), ccpTob2Vector (center));
			b2Vec2 anchorB = Box2DUtils.mirrorPoint (savedAnchorB, ccpTob2Vector (axis), ccpTob2Vector (center));
			
			this.prismaticJoint_.SetAnchorA (anchorA);
			this.prismaticJoint_.SetAnchorB (anchorB);
			
			b2Vec2 axisTmp = this.prismaticJoint_.GetAxis ();
			// The axis is mirrored by negating only its X part, so (0.6, 0.8) becomes (-0.6, 0.8).
			axisTmp.X = - axisTmp.X;
			this.prismaticJoint_.SetAxis (axisTmp);
		}
	}
	
	public override void  reset ()
	{
		// Puts the ramp target back to the configured speed, undoing any change made by a trigger
		// or by flipping.
		this.targetSpeed_ = this.motorSpeed_;
		base.reset ();
	}
	
	public void  setMotor (bool enabled)
	{
		this.motor_ = enabled;
		if (this.prismaticJoint_ != null)
		{
			this.prismaticJoint_.EnableMotor (enabled);
		}
	}
	
	/// <summary>
	/// The live joint is preferred because setMotorTriggerAction switches its motor without
	/// changing motor_.
	/// </summary>
	public bool motor ()
	{
		if (this.prismaticJoint_ == null)
		{
			return this.motor_;
		}
		return this.prismaticJoint_.IsMotorEnabled ();
	}
	
	public void  setSpeed (float speed)
	{
		this.motorSpeed_ = speed;
		// Only the first call seeds targetSpeed_; later calls change the live speed, but update
		// keeps ramping toward the old target until reset or a trigger changes it.
		if (!this.firstSet_)
		{
			this.targetSpeed_ = speed;
			this.firstSet_ = true;
		}
		if (this.prismaticJoint_ != null)
		{
			this.prismaticJoint_.SetMotorSpeed (this.motorSpeed_);
		}
	}
	
	public void  setMaxForce (float maxForce)
	{
		this.maxForce_ = maxForce;
		if (this.prismaticJoint_ != null)
		{
			this.prismaticJoint_.SetMaxMotorForce (this.maxForce_);
		}
	}
	
	public void  setLimited (bool limited)
	{
		this.limited_ = limited;
		if (this.prismaticJoint_ != null)
		{
			this.prismaticJoint_.EnableLimit (this.limited_);
		}
	}
	
	public void  setMinLimit (float minLimit)
	{
		this.minLimit_ = minLimit;
		// Keeps min <= max by pulling max up: min 200 with max 180 makes both 200.
		if (this.minLimit_ > this.maxLimit_)
		{
			this.maxLimit_ = this.minLimit_;
		}
		if (this.prismaticJoint_ != null)
		{
			this.prismaticJoint_.SetLimits (@global.CC_DEGREES_TO_RADIANS (this.minLimit_), @global.CC_DEGREES_TO_RADIANS (this.maxLimit_));
		}
	}
	
	public void  setMaxLimit (float maxLimit)
	{
		this.maxLimit_ = maxLimit;
		// Pulls min down to keep the pair in order: max -10 with min 0 makes both -10.
		if (this.maxLimit_ < this.minLimit_)
		{
			this.minLimit_ = this.maxLimit_;
		}
		if (this.prismaticJoint_ != null)
		{
			this.prismaticJoint_.SetLimits (@global.CC_DEGREES_TO_RADIANS (this.minLimit_), @global.CC_DEGREES_TO_RADIANS (this.maxLimit_));
		}
	}
	
	public void  setCollideConnected (bool collideConnected)
	{
		this.collideConnected_ = collideConnected;
		if (this.prismaticJoint_ != null)
		{
			this.prismaticJoint_.SetCollideConnected (this.collideConnected_);
		}
	}
	
	public void  setAxisAngle (float newAngle)
	{
		this.axisAngle_ = newAngle;
		if (this.prismaticJoint_ != null)
		{
			float derp = (float)(@global.CC_DEGREES_TO_RADIANS (this.axisAngle_) + System.Math.PI / 2);
			b2Vec2 axis = Box2DUtils.getVectorFromAngle (derp);
			this.prismaticJoint_.SetAxis (axis);
		}
	}
	
	/// <summary>
	/// accel_ and the target change only when enabling, and disabling keeps them. With no live
	/// joint the whole call is ignored.
	/// </summary>
	public override void  setMotorTriggerAction (bool enable, float speed, float accel)
	{
		if (this.prismaticJoint_ != null)
		{
			if (enable)
			{
				this.accel_ = accel;
				this.targetSpeed_ = speed;
			}
			this.prismaticJoint_.EnableMotor (enable);
		}
	}
	
	/// <summary>
	/// Null until loadEntity runs, and again after unloadEntity or setJointRemoved; every setter
	/// checks it for null.
	/// </summary>
	protected b2PrismaticJoint prismaticJoint_;
	protected bool flipAnchors_;
	protected b2Vec2 savedAnchorA_;
	protected b2Vec2 savedAnchorB_;
	protected bool motor_;
	protected float motorSpeed_;
	protected float maxForce_;
	protected bool limited_;
	protected float maxLimit_;
	protected float minLimit_;
	protected float axisAngle_;
	protected bool collideConnected_;
	/// <summary>
	/// Ramp rate in speed units per second that update uses.
	/// </summary>
	protected float accel_;
	protected float targetSpeed_;
	/// <summary>
	/// Set by the first setSpeed call so that only that call seeds targetSpeed_.
	/// </summary>
	protected bool firstSet_;

	public PhysicsPrismaticJoint ()
	{
	}
}
