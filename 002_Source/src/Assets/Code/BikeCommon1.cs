/*
 * Simulates and draws a physics-driven rider and bike built from bodies, joints and sprites that
 * loadMotoParts fetches by name. loadMotoParts must run first; it also schedules one-shot loaders
 * for the particle systems and nitro sprites that update and the touch handlers touch. Each frame,
 * update reads keyboard state or touch-set flags, sets the chassis spin directly, caps speed, and
 * applies throttle, burnout, brake and nitro forces. The contact callbacks feed ground flags, the
 * contact normal, the ground tangent and the last contact object back into update. Head-hit and
 * explosion flags set in callbacks are acted on in the next update.
 */
using System;


public class BikeCommon1 : Bike
{
	/// <summary>
	/// Chassis speed above which update scales up the spin it sets; the multiplier grows linearly
	/// from 1 here to 2 at MAX_LIMITED_SPEED_REAL (132).
	/// </summary>
	public const float ROTATION_HACK_MIN_SPEED = 90f;

	public const float MAX_LIMITED_SPEED_REAL = 132f;

	/// <summary>
	/// Used as a plain divisor of 20 in rpm and release smoothing, and as the per-frame drop in
	/// head speed that triggers a screen shake.
	/// </summary>
	public const float MIN_SHAKE_SPEED = 20f;

	/// <summary>
	/// Grace time in seconds, used for both wheels, before a lost ground contact clears the ground
	/// flag in update.
	/// </summary>
	public const float BACKWHEEL_DELAY = 0.1f;

	/// <summary>
	/// Also used as the relative-speed threshold for starting a burnout, the airborne rpm divisor,
	/// the divisor in brake friction, and the ×10 factor that turns body positions into node
	/// positions.
	/// </summary>
	public const float MIN_SPEED_BURNOUT = 10f;

	/// <summary>
	/// Floor speed for the back wheel under throttle on ground that isn't tag 7; slower wheels are
	/// set to this speed along the ground tangent.
	/// </summary>
	public const float MIN_SPEED = 25f;

	/// <summary>
	/// Base drive force magnitude, multiplied in update by scale_p and forceScale_ before any
	/// wheel, center or nitro factor.
	/// </summary>
	public const float MOTION_POWER = 4500f;

	//linear speed added by pressing wheelspin once
	public const float BURNOUT_POWER = 1f;

	/// <summary>
	/// Cap for burnoutPower_. It grows by 1 per second from BURNOUT_POWER (1), so the cap is
	/// reached after one second of burnout.
	/// </summary>
	public const float BURNOUT_MAX_POWER = 2f;

	public const float NITRO_BLINK_DELAY = 0.05f;

	/// <summary>
	/// Dust cooldowns only count down while the head moves faster than 0.5, and dust fires only
	/// once a cooldown is below zero.
	/// </summary>
	public const float DUST_COOLDOWN = 1f;

	/// <summary>
	/// Net count of active touches; when it returns to 0, ccTouchesEnded clears both gas and brake.
	/// </summary>
	protected int touchesCount_;
	protected PhysicsDistanceJoint dJointHead_;
	protected PhysicsDistanceJoint dJointTorso_;
	protected PhysicsDistanceJoint dJointWaist_;
	protected PhysicsDistanceJoint dJointBWheel_;
	protected PhysicsDistanceJoint dJointFWheel_;
	protected PhysicsRevoluteJoint revJointHand1_;
	protected PhysicsRevoluteJoint revJointHand2_;
	protected PhysicsRevoluteJoint revJointElbow_;
	protected PhysicsRevoluteJoint revJointShoulder_;
	protected PhysicsRevoluteJoint revJointHead_;
	protected PhysicsRevoluteJoint revJointKnee_;
	protected PhysicsRevoluteJoint revJointKnee2_;
	protected PhysicsRevoluteJoint revJointFoot1_;
	protected PhysicsRevoluteJoint revJointFoot2_;
	protected PhysicsRevoluteJoint revJointBWheel_;
	protected PhysicsLineJoint lJointFWheel_;
	protected PhysicsObject motoCenter_;
	protected PhysicsObject backWheel_;
	protected PhysicsObject frontWheel_;
	protected PhysicsObject heroTorso_;
	protected PhysicsObject heroHead_;
	protected PhysicsObject lastContactObject_;
	protected PhysicsObject lastContactObjectFront_;
	protected Sprite frontDampSprite_;
	protected Sprite wheelHolderSprite_;
	protected Sprite frontWheelSprite_;
	protected Sprite backWheelSprite_;
	protected Sprite quadroSprite_;
	protected Sprite footSprite_;
	protected Sprite footSprite2_;
	protected Sprite lowerLegSprite_;
	protected Sprite upperLegSprite_;
	protected Sprite torsoSprite_;
	protected Sprite lowerArmSprite_;
	protected Sprite upperArmSprite_;
	protected Sprite headSprite_;
	protected Sprite lowerArmSprite2_;
	protected Sprite upperArmSprite2_;
	protected Sprite lowerLegSprite2_;
	protected Sprite upperLegSprite2_;
	protected float spritesScale_;
	protected CGPoint lastTouchPoint_;
	/// <summary>
	/// Tag of the last ground, static or ice contact; update compares it with 7 to choose between
	/// the traction path and the spin-only path.
	/// </summary>
	protected int lastGroundTag_;
	/// <summary>
	/// Holds BURNOUT_POWER when idle; any value above it is a burnout charge that the next throttle
	/// frame without braking releases as an impulse.
	/// </summary>
	protected float burnoutPower_;
	protected float burnoutTime_;
	/// <summary>
	/// True while a back-wheel contact is being reported; removeContact sets it false, which starts
	/// the backGroundDelay_ countdown in update.
	/// </summary>
	protected bool backGroundPrecise_;
	protected bool frontGroundPrecise_;
	protected bool landScapeLeft_;
	/// <summary>
	/// Set only from the back wheel's contact normal; every throttle, burnout and nitro force in
	/// update is aimed along it.
	/// </summary>
	protected b2Vec2 groundTangent_;
	protected b2Vec2 contactNormal_;
	protected b2Vec2 lastGroundContactPoint_;
	protected float backGroundDelay_;
	protected float frontGroundDelay_;
	/// <summary>
	/// World point where the skull sprite appears after a head hit or a drowning.
	/// </summary>
	protected b2Vec2 headHitPoint_;
	protected CCSprite spriteSkull_;
	protected float airTime_;
	protected bool burningGas_;
	protected bool braking_;
	/// <summary>
	/// Keyboard steering; update turns it into ±4 of spin and into the ramp of tiltPoseValue_.
	/// </summary>
	protected ApplyForce directionRotation_;
	/// <summary>
	/// Both start at 0 in init; while a value is 0, update skips the matching traction force.
	/// </summary>
	protected float centerForce_;
	protected float wheelForce_;
	protected bool ignoreIce_;
	/// <summary>
	/// First holds the accelerometer tilt that drives spin, then the keyboard-ramped value used for
	/// the rider pose.
	/// </summary>
	protected float tiltPoseValue_;
	protected float leanValue_;
	protected float poseValue_;
	protected bool freePose_;
	protected bool controlPose_;
	protected float linearVelocity_;
	protected float lastHeadLinearVelocity_;
	protected float headLinearVelocity_;
	protected bool hasOutline_;
	protected NSMutableArray outlineSprites_;
	protected CCParticleSystemQuad escapePSystem_;
	protected CCNode nitroNode_;
	protected float nitroBlinkDelay_;
	protected CCSprite nitroLayer1_;
	protected CCSprite nitroLayer2_;
	protected CCSprite nitroLayer3_;
	protected CCParticleSystemQuad burnoutPSystem_;
	protected float powerCenterX_;
	protected float powerCenterY_;
	/// <summary>
	/// Per-instance copies of the burnout joint lengths; every gas release and burnout release
	/// restores dJointBWheel_ to the normal value.
	/// </summary>
	protected float burnoutDJointNormal_;
	protected float burnoutDJointBurning_;
	protected CCParticleSystemQuad backDustSystem_;
	protected CCParticleSystemQuad frontDustSystem_;
	protected float backDustCooldown_;
	protected float frontDustCooldown_;
	protected bool underwater_;
	protected CCSprite light1_;
	protected CCSprite light2_;
	protected CCSprite light3_;
	protected CGPoint lightPos_;
	/// <summary>
	/// Previous-frame input flags. They let update detect key press and release edges, so the reset
	/// work on release runs once.
	/// </summary>
	private bool wasBurningGas;
	private bool wasBraking;


	//length of burnout djoint holding two wheels
	public static float BURNOUT_DJOINT_NORMAL
	{
		get
		{
			return 2.912197f;
		}
	}

	/// <summary>
	/// Shorter joint length (2.6 against about 2.91) used while a burnout charges, pulling the
	/// wheels closer.
	/// </summary>
	public static float BURNOUT_DJOINT_BURNING
	{
		get
		{
			return 2.6f;
		}
	}

	public PhysicsObject MotoCenter
	{
		get
		{
			return motoCenter();
		}
	}

	public PhysicsObject motoCenter()
	{
		return motoCenter_;
	}

	public PhysicsObject HeroTorso
	{
		get
		{
			return heroTorso();
		}
	}

	public PhysicsObject heroTorso()
	{
		return heroTorso_;
	}

	public PhysicsRevoluteJoint RevJointHead
	{
		get
		{
			return revJointHead();
		}
	}

	public PhysicsRevoluteJoint revJointHead()
	{
		return revJointHead_;
	}

	public Sprite HeadSprite
	{
		get
		{
			return headSprite();
		}
	}

	public Sprite headSprite()
	{
		return headSprite_;
	}

	public Sprite TorsoSprite
	{
		get
		{
			return torsoSprite();
		}
	}

	public Sprite torsoSprite()
	{
		return torsoSprite_;
	}

	//torque generator's position
	public float PowerCenterX
	{
		get
		{
			return powerCenterX();
		}
		set
		{
			setPowerCenterX(value);
		}
	}
	/// <summary>
	/// Offset in the chassis frame. Update rotates it by the chassis angle and adds it to the
	/// chassis position to get the point where center and nitro forces act, so (0, 0) means the
	/// body's position.
	/// </summary>
	public float powerCenterX()
	{
		return powerCenterX_;
	}
	public void setPowerCenterX(float powerCenterX)
	{
		powerCenterX_ = powerCenterX;
	}


	public float PowerCenterY
	{
		get
		{
			return powerCenterY();
		}
		set
		{
			setPowerCenterY(value);
		}
	}
	public float powerCenterY()
	{
		return powerCenterY_;
	}
	public void setPowerCenterY(float powerCenterY)
	{
		powerCenterY_ = powerCenterY;
	}

	//is control by pose allowed
	public bool ControlPose
	{
		get
		{
			return controlPose();
		}
		set
		{
			setControlPose(value);
		}
	}
	public bool controlPose()
	{
		return controlPose_;
	}
	public void setControlPose(bool controlPose)
	{
		controlPose_ = controlPose;
	}

	//is init pose forbidden
	public bool FreePose
	{
		get
		{
			return freePose();
		}
		set
		{
			setFreePose(value);
		}
	}
	public bool freePose()
	{
		return freePose_;
	}
	public void setFreePose(bool freePose)
	{
		freePose_ = freePose;
	}

	//hero head pose, positive means moves to right, negative means moves to left
	public float PoseValue
	{
		get
		{
			return poseValue();
		}
		set
		{
			setPoseValue(value);
		}
	}
	public float poseValue()
	{
		return poseValue_;
	}
	/// <summary>
	/// Only sticks while ControlPose is true; otherwise update overwrites it every frame with tilt
	/// plus lean clamped to [-1, 1].
	/// </summary>
	public void setPoseValue(float poseValue)
	{
		poseValue_ = poseValue;
	}

	/// <summary>
	/// Runs its setup only when base init returns non-null, and returns this in either case. Touch
	/// handling is enabled only on touch devices; otherwise update polls the keyboard. The two
	/// observers registered here are removed in dealloc.
	/// </summary>
	public override object init()
	{
		if (base.init() != null)
		{
			@global.CCLOG("Initializing Bike Common 1!");

			headHit_ = false;
			dead_ = false;
			frontGround_ = backGround_ = false;
			burnoutPower_ = BURNOUT_POWER;
			burnoutTime_ = 0;
			controlPose_ = false;
			freePose_ = false;
			ignoreIce_ = false;
			exploded_ = willExplode_ = false;
			underwater_ = false;
			spriteSkull_ = null;
			lastContactObject_ = null;
			poseValue_ = 0f;
			spritesScale_ = 1f;
			escapePSystem_ = null;
			outlineSprites_ = null;
			headLinearVelocity_ = lastHeadLinearVelocity_ = 0f;
			wheelForce_ = 0f;
			centerForce_ = 0f;
			powerCenterX_ = powerCenterY_ = 0f;
			burnoutDJointNormal_ = BURNOUT_DJOINT_NORMAL;
			burnoutDJointBurning_ = BURNOUT_DJOINT_BURNING;
			backDustCooldown_ = frontDustCooldown_ = DUST_COOLDOWN;
			touchesCount_ = 0;

			if (Device.isUsingTouchInput())
			{
				this.setTouchEnabled(true);
			}

			NSNotificationCenter.defaultCenter().addObserver(this, new SEL("enableLight"), "enablelight", null);
			NSNotificationCenter.defaultCenter().addObserver(this, new SEL("disableLight"), "disablelight", null);

			// Offset for the bike lights; loadLight halves it on retina screens.
			lightPos_ = new CGPoint(170f, 80f);
		}
		return this;
	}

	/// <summary>
	/// Turns on the elbow and knee motors but sets a speed (-10) only on the elbow; the knee motor
	/// keeps the speed its joint already has.
	/// </summary>
	public virtual void enablePush()
	{
		b2RevoluteJoint elbowJoint = revJointElbow_.revoluteJoint();
		elbowJoint.EnableMotor(true);

		b2RevoluteJoint KneeJoint = revJointKnee_.revoluteJoint();
		KneeJoint.EnableMotor(true);

		float elbowMotorSpeed = -10f;
		elbowJoint.SetMotorSpeed(elbowMotorSpeed);
	}

	/// <summary>
	/// Empty hooks for derived classes. Update calls forwardPush under throttle, backwardPush while
	/// braking and pushRelease otherwise; update calls releasePose on a head hit, loadMotoParts
	/// calls applyPack2Effect for the apocalypse pack, and reset calls updateMotoDamper.
	/// </summary>
	public virtual void disablePush()
	{
	}

	public virtual void forwardPush()
	{
	}

	public virtual void backwardPush()
	{
	}

	public virtual void pushRelease()
	{
	}

	public virtual void applyPack2Effect()
	{
	}

	public virtual void updateMotoDamper()
	{
	}

	public virtual void releasePose()
	{
	}

	//virtual functions below needs to be overridden in derived class
	public virtual void updatePose()
	{
	}

	/// <summary>
	/// Rescales the body's velocity to speedLimit_ + (maxWheelieSpeed_ - speedLimit_) * factor,
	/// keeping its direction, whenever its length exceeds speedLimit_. With a limit of 100, a
	/// wheelie maximum of 120 and a factor of 0.5, a speed of 130 becomes 110. A factor of 0 gives
	/// exactly speedLimit_.
	/// </summary>
	public void speedLimit(b2Body body, float factor)
	{
		b2Vec2 currentVelocity = body.GetLinearVelocity();
		if (currentVelocity.Length() > speedLimit_)
		{
			currentVelocity.Normalize();
			currentVelocity *= speedLimit_ + (maxWheelieSpeed_ - speedLimit_) * factor;
			body.SetLinearVelocity(currentVelocity);
		}
	}



	/// <summary>
	/// Eases rpm_ toward rpmTarget_ scaled by rpmRecover_. It falls by 1/15 of the gap, rises by
	/// 1/20 with the back wheel grounded and by 1/10 in the air. For example, target 1, recover 1
	/// and rpm 0 on the ground give rpm 0.05.
	/// </summary>
	public void updateEngineRPM()
	{
		float recoveredRpm = rpmTarget_ * rpmRecover_;
		prevRpm_ = rpm_;

		if (recoveredRpm - rpm_ < 0)
		{
			rpm_ += (recoveredRpm - rpm_) / 15.0F;
		}
		else if (backGround_)
		{
			rpm_ += (recoveredRpm - rpm_) / MIN_SHAKE_SPEED;
		}
		else
		{
			rpm_ += (recoveredRpm - rpm_) / MIN_SPEED_BURNOUT;
		}

		// Rising rpm raises load_ by twice the rise and falling rpm lowers it, then load_ drifts
		// 1/50 of the way back toward 0.5.
		load_ -= (prevRpm_ - rpm_) * 2;
		load_ += (0.5f - load_) / 50.0f;

		@global.MANAGER.soundManager().setEngineRPM(rpm_, release_);
	}


	public override void update(float dt)
	{
		if (!Device.isUsingTouchInput())
		{
			if (!dead_)
			{
				// Keyboard polling runs only on non-touch devices and only while alive; Up/W is
				// gas, Down/S is brake, and Left/A and Right/D steer.
				var state = Microsoft.Xna.Framework.Input.Keyboard.GetState();
				bool up = state.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Up) || state.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.W);
				bool down = state.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Down) || state.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.S);
				bool right = state.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Right) || state.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.D);
				bool left = state.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Left) || state.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.A);

				// Holding both steering keys, or neither, cancels steering.
				if (right && !left)
				{
					directionRotation_ = ApplyForce.FORCE_RIGHT;
				}
				else if (left && !right)
				{
					directionRotation_ = ApplyForce.FORCE_LEFT;
				}
				else
				{
					directionRotation_ = ApplyForce.FORCE_NONE;
				}

				// Edge logic: gas turns on the first frame Up is held and stays on while it is
				// held. The release frame resets the burnout charge, the joint length, the smoke
				// and the exhaust colour once, matching the touch release in ccTouchesEnded.
				if (wasBurningGas && !up)
				{
					release_ = 1f;
					rpmTarget_ = 0f;
					burningGas_ = false;
					burnoutPower_ = BURNOUT_POWER;
					dJointBWheel_.setLength(burnoutDJointNormal_);
					burnoutPSystem_.life = 0f;
					burnoutPSystem_.lifeVar = 0f;
					escapePSystem_.startColor = ccc4f(0.254f, 0.35f, 0.373f, 0.12f);
				}
				else if (!wasBurningGas)
				{
					if (up)
					{
						burningGas_ = true;
					}
				}

				wasBurningGas = burningGas_;

				// Braking uses the same press and release edge scheme as gas, without any reset
				// work.
				if (wasBraking && !down)
				{
					braking_ = false;
				}
				else if (!wasBraking)
				{
					if (down)
					{
						braking_ = true;
					}
				}

				wasBraking = braking_;
			}
		}

		b2Body backWheel = backWheel_.body();
		b2Body frontWheel = frontWheel_.body();
		b2Body motoCenter = motoCenter_.body();

		// Wheel rotation is unlocked every frame because the braking branches lock it; the lock
		// lasts only while braking goes on.
		backWheel.SetFixedRotation(false);
		frontWheel.SetFixedRotation(false);

		// The previous frame's head speed is kept; air time, dust cooldowns, shake strength and
		// the Kill achievement all read this lagged value.
		lastHeadLinearVelocity_ = headLinearVelocity_;
		headLinearVelocity_ = heroHead_.body().GetLinearVelocity().Length();
		linearVelocity_ = motoCenter.GetLinearVelocity().Length();

		// justLeftGround_ is set late in the previous update or by removeContact, so it is visible
		// to base.update and contact code for about one frame before this clears it.
		if (justLeftGround_)
		{
			justLeftGround_ = false;
		}

		if (hasOutline_)
		{
			updateOutlineShift();
		}

		// Spin multiplier: for example, at speed 111 it is 1 + (111 - 90) / (132 - 90) = 1.5.
		float currentRotationSpeed = 1;
		if (linearVelocity_ > ROTATION_HACK_MIN_SPEED)
		{
			currentRotationSpeed = 1 + (linearVelocity_ - ROTATION_HACK_MIN_SPEED) / (MAX_LIMITED_SPEED_REAL - ROTATION_HACK_MIN_SPEED);
		}

		var acceleration = @global.MANAGER.motionManager().AccelerometerData;
		tiltPoseValue_ = -acceleration.Acceleration.y;

		//in some cases device orientation previously recognized is wrong, this situation occured on iOS7 multitasking state
		if (@global.MANAGER.orientation() == UIDeviceOrientation.UIDeviceOrientationLandscapeRight)
		{
			landScapeLeft_ = false;
		}
		else if (@global.MANAGER.orientation() == UIDeviceOrientation.UIDeviceOrientationLandscapeLeft)
		{
			landScapeLeft_ = true;
		}

		// The tilt sign flips unless the device is landscape-left; in any other orientation the
		// last landscape choice stays.
		if (!landScapeLeft_)
		{
			tiltPoseValue_ = -tiltPoseValue_;
		}

		// Device tilt gives up to ±7 and the steering keys add ±4, so a held left key with a flat
		// device asks for a spin of 4.
		var desiredRotationSpeed = -tiltPoseValue_ * 7;

		if (directionRotation_ == ApplyForce.FORCE_LEFT)
		{
			desiredRotationSpeed += 4;
		}
		else if (directionRotation_ == ApplyForce.FORCE_RIGHT)
		{
			desiredRotationSpeed -= 4;
		}

		if (!dead_)
		{
			// The angular velocity is set outright rather than by torque, so while alive the
			// chassis spin fully follows input; tilt_ scales it.
			motoCenter.SetAngularVelocity(desiredRotationSpeed * currentRotationSpeed * tilt_);
		}

		float currentAngle = motoCenter.GetAngle();

		// The chassis position is scaled by 10 and offset by the point (-70, 8) rotated with the
		// chassis; that point anchors the exhaust and the nitro flames.
		var position_ = ccpMult(b2VectorToccp(motoCenter.GetPosition()), MIN_SPEED_BURNOUT);

		var relativeDustPoint = new b2Vec2(-70f, 8f);
		relativeDustPoint = Box2DUtils.rotateVector(relativeDustPoint, currentAngle);
		var rdp_ = ccpAdd(position_, b2VectorToccp(relativeDustPoint));

		if (escapePSystem_ != null)
		{
			escapePSystem_.Position = rdp_;
		}

		if (escapePSystem_ != null)
		{
			// Exhaust particles slow as the bike speeds up: 100 minus speed, so 70 at speed 30.
			escapePSystem_.Speed = 100f - linearVelocity_;
		}


		if (usingNitro() && !dead_)
		{
			nitroNode_.Position = rdp_;
			nitroNode_.Rotation = -@global.CC_RADIANS_TO_DEGREES(currentAngle);
			nitroLayer3_.Position = rdp_;
			nitroLayer3_.Rotation = -@global.CC_RADIANS_TO_DEGREES(currentAngle);

			// Nitro flame layers 1 and 2 swap visibility every NITRO_BLINK_DELAY (0.05 s).
			nitroBlinkDelay_ -= dt;
			if (nitroBlinkDelay_ < 0f)
			{
				nitroBlinkDelay_ = NITRO_BLINK_DELAY;
				if (nitroLayer1_.Visible)
				{
					nitroLayer1_.Visible = false;
					nitroLayer2_.Visible = true;
				}
				else
				{
					nitroLayer1_.Visible = true;
					nitroLayer2_.Visible = false;
				}
			}
		}

		float move = motoCenter.GetAngle();
		if (!dead_)
		{
			// After driving the spin, the tilt value is replaced. A held steering key ramps it by
			// 8 per second toward ±1 (full after 0.125 s); no key snaps it to 0.
			float value = 8f;
			if (this.directionRotation_ == ApplyForce.FORCE_RIGHT)
			{
				this.tiltPoseValue_ += value * dt;
				if (this.tiltPoseValue_ > 1)
				{
					this.tiltPoseValue_ = 1;
				}
			}
			else if (this.directionRotation_ == ApplyForce.FORCE_LEFT)
			{
				this.tiltPoseValue_ -= value * dt;
				if (this.tiltPoseValue_ < -1)
				{
					this.tiltPoseValue_ = -1;
				}
			}
			else
			{
				this.tiltPoseValue_ = 0;
			}
			// Wraps the chassis angle into [-π, π), handling negative angles by mirroring, because
			// fmodf keeps the dividend's sign. For example, 7 rad becomes 0.717.
			float x2 = move;
			if (x2 > 0)
			{
				x2 += (float)Math.PI;
				x2 = StdC.fmodf(x2, 2f * (float)Math.PI);
				x2 -= (float)Math.PI;
			}
			else
			{
				x2 = -x2;
				x2 += (float)Math.PI;
				x2 = StdC.fmodf(x2, 2f * (float)Math.PI);
				x2 -= (float)Math.PI;
				x2 = -x2;
			}
			// Folds angles past ±π/2 back toward 0, so an upside-down chassis leans the same way
			// as its mirror image: 2.5 rad becomes 0.64.
			if (x2 > (float)Math.PI / 2f)
			{
				x2 = (float)Math.PI - x2;
			}
			else if (x2 < -(float)Math.PI / 2f)
			{
				x2 = -(float)Math.PI - x2;
			}
			// Maps ±60° to a lean of ±1 and clamps beyond that; 0.64 rad gives 0.61.
			float x3 = 3f;
			if (x2 > (float)Math.PI / x3)
			{
				this.leanValue_ = 1;
			}
			else if (x2 < -(float)Math.PI / x3)
			{
				this.leanValue_ = -1;
			}
			else
			{
				this.leanValue_ = x2 / ((float)Math.PI / x3);
			}
			// Unless ControlPose is set, the pose is tilt plus lean, clamped: a held right key (1)
			// plus a lean of 0.61 gives 1.
			if (!this.ControlPose)
			{
				this.poseValue_ = this.tiltPoseValue_ + this.leanValue_;
				this.poseValue_ = StdC.clampf(this.poseValue_, -1f, 1f);
			}
			if (!this.FreePose)
			{
				this.updatePose();
			}
		}

		var velocityVector = motoCenter.GetLinearVelocity();

		// Dot product of the chassis heading with the ground tangent. It is 1 when the bike lies
		// along the ground and smaller when the nose is raised.
		var moveVector = Box2DUtils.getVectorFromAngle(move);
		var cosine = b2.b2Dot(moveVector, groundTangent_);

		// Speed capping is skipped entirely under nitro. Both wheels down caps at speedLimit_.
		// Back wheel only, not braking, allows up to maxWheelieSpeed_ as the nose rises. In the
		// air, or with only the front wheel down, there is no cap.
		if (!usingNitro())
		{
			if (backGround_ && frontGround_)
			{
				speedLimit(motoCenter, 0f);
				speedLimit(backWheel, 0f);
				speedLimit(frontWheel, 0f);
			}
			else if (backGround_ && !braking_)
			{
				var speedFactor = 1f;
				var cosine_threshold = 0.9f;

				if (cosine > cosine_threshold)
				{
					// The factor falls linearly from 1 at cosine 0.9 to 0 at cosine 1; a cosine of
					// 0.95 gives 0.5.
					speedFactor = 1f - (cosine - cosine_threshold) / (1f - cosine_threshold);
				}

				speedLimit(motoCenter, speedFactor);
				speedLimit(backWheel, speedFactor);
				speedLimit(frontWheel, speedFactor);

				// Wheelie scoring uses NITRO_MIDAIR_POWER as the factor threshold, and a
				// successful check adds 0.01 nitro.
				if (speedFactor > NITRO_MIDAIR_POWER && !dead_ && @global.MANAGER.gameClass().GameLogic.performWheelie(dt))
				{
					addNitro(0.01f);
				}
			}
		}

		updateEngineRPM();

		// While gas is held release_ stays 0; after release it is set to 1 and decays by 1/20 each
		// frame at the end of update.
		if (burningGas_)
		{
			release_ = 0;
		}

		// The drive force points along the ground tangent with magnitude
		// MOTION_POWER·scale_p·forceScale_, before the per-path factors below.
		var motionPower = MOTION_POWER * scale_p * forceScale_;
		var burnoutForce = groundTangent_;
		burnoutForce.Normalize();
		burnoutForce *= motionPower;

		// Throttle path, which needs gas or nitro and no braking. Gas together with brake goes to
		// the braking branch instead, where burnouts charge.
		if ((burningGas_ || usingNitro()) && !braking_)
		{
			b2Body staticMotoCenter = motoCenter_.body();

			var motoCenterPos_ = motoCenter.GetPosition();

			var torquePower = new b2Vec2(powerCenterX_, powerCenterY_);
			torquePower = Box2DUtils.rotateVector(torquePower, move);
			motoCenterPos_ += torquePower;

			if (backGround_)
			{
				// The engine target follows the back wheel spin; -35 rad/s gives 0.5.
				this.rpmTarget_ = backWheel.GetAngularVelocity() / -70f;

				var bodyVelocity_ = new b2Vec2();
				var bodyPosition_ = new b2Vec2();

				bodyVelocity_ = backWheel.GetLinearVelocity();
				bodyPosition_ = backWheel.GetPosition();

				// Traction path for any ground tag other than 7, or for every tag when ignoreIce_
				// is set.
				if (this.lastGroundTag_ != 7 || this.ignoreIce_)
				{
					if (bodyVelocity_.Length() < MIN_SPEED)
					{
						var tmp_ = burnoutForce;
						tmp_.Normalize();
						tmp_ *= MIN_SPEED;
						backWheel.SetLinearVelocity(tmp_);
					}

					var nitroPowerFactor = 1f;
					if (usingNitro())
					{
						nitroPowerFactor = NITRO_POWER;
						consumeNitro(dt);
					}

					// Center and wheel forces are applied only when the last contact object
					// reports traction.
					var appliedForce = false;
					var tempObj = this.lastContactObject_;
					if (!tempObj.noTraction() && (object)tempObj != null)
					{
						appliedForce = true;
					}
					if (this.wheelForce_ > 0)
					{
						if (appliedForce)
						{
							burnoutForce *= this.wheelForce_ * nitroPowerFactor;
							backWheel.ApplyForce(burnoutForce, bodyPosition_);
						}
					}

					if (this.centerForce_ > 0)
					{
						if (appliedForce)
						{
							burnoutForce *= this.centerForce_ * nitroPowerFactor;
							motoCenter.ApplyForce(burnoutForce, motoCenterPos_);
						}
					}

					// A loaded, non-heavy contact object gets five times the current force in
					// reverse at the contact point, so pushing off moves it.
					if ((object)lastContactObject_ != null && this.lastContactObject_.loaded() && !this.lastContactObject_.heavy())
					{
						burnoutForce *= 5;
						lastContactObject_.body().ApplyForce(-burnoutForce, lastGroundContactPoint_);
					}

					// Normalised to [0, 2π) so the front-lift window check below can compare
					// against positive angles.
					move = StdC.fmodf(move, 2f * (float)Math.PI);
					if (move < 0.0f)
					{
						move += 2 * (float)Math.PI;
					}

					// Below wheel speed 60, with the nose between 67.5° and 90°, the front wheel
					// gets a push of 150 times its own velocity, rotated 90° clockwise.
					if (bodyVelocity_.Length() < 60f)
					{
						var hackAngle_ = (float)Math.PI / 8f;

						if (move > ((float)Math.PI / 4f) + hackAngle_ && move < (float)Math.PI / 2.0f)
						{
							var fwdWheelForce = frontWheel.GetLinearVelocity();
							fwdWheelForce *= 150f;

							fwdWheelForce = Box2DUtils.rotateVector(fwdWheelForce, -(float)Math.PI / 2f);

							var fwdWheelPosition_ = frontWheel.GetPosition();
							frontWheel.ApplyForce(fwdWheelForce, fwdWheelPosition_);
						}
					}
				}
				else
				{
					// Tag-7 path without ignoreIce_: no traction force, only half-strength nitro
					// on the chassis plus wheel spin torque.
					if (usingNitro())
					{
						var nitroPowerFactor = NITRO_POWER;
						consumeNitro(dt);
						burnoutForce *= 0.5f * nitroPowerFactor;
						motoCenter.ApplyForce(burnoutForce, motoCenterPos_);
					}

					backWheel.ApplyTorque(-10000f);
				}

				// Releases a burnout charge. The impulse is burnoutPower_·100·burnoutSpeed_ along
				// the tangent, so a full charge of 2 gives 200·burnoutSpeed_. Both bodies also
				// have their velocity set to that vector, and then the charge, rpm, load, joint
				// length and smoke are reset.
				if (this.burnoutPower_ > BURNOUT_POWER)
				{
					b2Vec2 impulseForce = groundTangent_;
					impulseForce.Normalize();
					impulseForce *= this.burnoutPower_ * 100f * burnoutSpeed_;

					backWheel.ApplyLinearImpulse(impulseForce, backWheel.GetPosition());
					staticMotoCenter.ApplyLinearImpulse(impulseForce, staticMotoCenter.GetPosition());
					backWheel.SetLinearVelocity(impulseForce);
					staticMotoCenter.SetLinearVelocity(impulseForce);

					this.burnoutPower_ = BURNOUT_POWER;
					this.burnoutTime_ = 0;

					this.rpmTarget_ = 0f;
					this.rpm_ = .5f;
					this.load_ = .6f;

					this.dJointBWheel_.setLength(burnoutDJointNormal_);
					this.burnoutPSystem_.Life = 0f;
					this.burnoutPSystem_.LifeVar = 0f;
				}
			}
			else
			{
				// In the air, nitro pushes along the chassis heading instead of the ground
				// tangent, and the engine target is pinned at 1.
				if (usingNitro())
				{
					var nitroPowerFactor = NITRO_POWER;
					consumeNitro(dt);
					var nitroMidairForce = Box2DUtils.getVectorFromAngle(move);
					nitroMidairForce *= motionPower * nitroPowerFactor * NITRO_MIDAIR_POWER;
					motoCenter.ApplyForce(nitroMidairForce, motoCenterPos_);
				}

				this.rpmTarget_ = 1f;
				backWheel.ApplyTorque(-10000f);
			}

			// After any throttle path the back wheel friction returns to 100, undoing the 0
			// friction that burnout and tag-7 braking set.
			backWheel.ApplyTorque(10f);
			backWheel.GetFixtureList().SetFriction(100f);
			forwardPush();
		}
		else if (braking_)
		{
			// The front wheel spin is zeroed every braking frame.
			var frontWheel2 = frontWheel_.body();
			frontWheel2.SetAngularVelocity(0);

			// A burnout needs gas and brake together with both wheels grounded.
			if (burningGas_ && backGround_ && frontGround_)
			{
				b2Vec2 floorSpeed;
				if (lastContactObject_ != null)
				{
					floorSpeed = lastContactObject_.body().GetLinearVelocity();
				}
				else
				{
					floorSpeed = new b2Vec2(0, 0);
				}

				var rearWheelSpeed = backWheel.GetLinearVelocity();
				// Rear wheel velocity relative to the floor object, or to a still floor when there
				// is none. A burnout runs only while this is under 10, so a bike that is nearly
				// still charges it.
				var burnSpeed = floorSpeed - rearWheelSpeed;

				if (burnSpeed.Length() < (MIN_SPEED_BURNOUT))
				{
					backWheel.GetFixtureList().SetFriction(0);
					this.dJointBWheel_.setLength(burnoutDJointBurning_);

					// Unlike the throttle path, the reverse push skips objects that are also under
					// the front wheel.
					if ((object)this.lastContactObject_ != null && (object)lastContactObject_ != (object)lastContactObjectFront_ && !this.lastContactObject_.heavy())
					{
						burnoutForce *= 5;

						lastContactObject_.body().ApplyForce(-burnoutForce, lastGroundContactPoint_);
					}

					backWheel.ApplyTorque(-600);

					// The charge grows 1 per second and is capped at 2 after the rpm target is
					// taken from it. Past 5 s of burnout the achievement is posted again on every
					// frame.
					this.burnoutPower_ += 1.0f * dt;
					this.burnoutTime_ += dt;

					if (this.burnoutTime_ > 5f)
					{
						NSNotificationCenter.defaultCenter().postNotificationName("a_hotWheels", this, null);
					}

					this.rpmTarget_ = this.burnoutPower_ / BURNOUT_MAX_POWER;
					if (this.burnoutPower_ > BURNOUT_MAX_POWER)
					{
						this.burnoutPower_ = BURNOUT_MAX_POWER;
					}

					frontWheel2.SetFixedRotation(true);

					// Smoke sits at the back wheel's ×10 position, offset (-10, -15) rotated with
					// the chassis.
					var backWheelPosition_ = ccpMult(b2VectorToccp(backWheel.GetPosition()), MIN_SPEED_BURNOUT);
					var relativeBurnPoint = new CGPoint(-10f, -15f);
					relativeBurnPoint = ccpRotateByAngle(relativeBurnPoint, new CGPoint(0, 0), move);
					backWheelPosition_ = ccpAdd(backWheelPosition_, relativeBurnPoint);
					this.burnoutPSystem_.Position = backWheelPosition_;
					// Smoke and exhaust scale with the charge above 1. At full charge: life 0.85,
					// end size 150, smoke speed 150, exhaust speed 200, exhaust alpha 0.62.
					this.burnoutPSystem_.Life = 0.85f * (this.burnoutPower_ - BURNOUT_POWER);
					this.burnoutPSystem_.EndSize = 150f * (this.burnoutPower_ - BURNOUT_POWER);
					this.burnoutPSystem_.LifeVar = 0f;
					this.burnoutPSystem_.Speed = 80f + 70f * (this.burnoutPower_ - BURNOUT_POWER);
					this.escapePSystem_.Speed = 151f + 49f * (this.burnoutPower_ - BURNOUT_POWER);


					escapePSystem_.StartColor = ccc4f(0.254f, 0.35f, 0.373f, 0.12f + 0.25f * burnoutPower_);
				}
				else if (this.lastGroundTag_ == 7)
				{
					backWheel.ApplyTorque(-600f);
					backWheel.GetFixtureList().SetFriction(0f);
				}
			}
			//default
			else
			{
				// Plain braking grips harder at low speed: friction is (130 - speed) / 10, floored
				// at NITRO_MIDAIR_POWER, so speed 30 gives 10. Both wheels are locked and the back
				// wheel's spin is zeroed.
				var factMin = 100f;
				factMin = (130f - velocityVector.Length()) / MIN_SPEED_BURNOUT;

				if (factMin < NITRO_MIDAIR_POWER)
				{
					factMin = NITRO_MIDAIR_POWER;
				}

				frontWheel2.GetFixtureList().SetFriction(factMin);
				frontWheel2.SetFixedRotation(true);

				backWheel.SetAngularVelocity(0);

				backWheel.GetFixtureList().SetFriction(factMin);
				backWheel.SetFixedRotation(true);
			}

			backwardPush();
		}
		else
		{
			this.rpmTarget_ = 0f;
			pushRelease();
		}

		// After a wheel's contact ends, its ground flag stays true for BACKWHEEL_DELAY (0.1 s). A
		// new contact in that time sets the precise flag again, so short bounces don't count as
		// leaving the ground.
		if (!this.backGroundPrecise_)
		{
			this.backGroundDelay_ -= dt;
			if (this.backGroundDelay_ <= 0f && this.backGround_)
			{
				this.justLeftGround_ = true;
				this.backGround_ = false;
			}
		}
		if (!this.frontGroundPrecise_)
		{
			this.frontGroundDelay_ -= dt;
			if (this.frontGroundDelay_ <= 0f && this.frontGround_)
			{
				this.justLeftGround_ = true;
				this.frontGround_ = false;
			}
		}

		// Air time counts only while both wheels are off the ground and the head is moving. Four
		// seconds posts the achievement and restarts the count.
		if (!backGround_ && !frontGround_ && lastHeadLinearVelocity_ > 1f) //i took velocity from head because the body fixture may stick on ground, lastHeadLinearVelocity
		{
			airTime_ += dt;

			if (airTime_ >= 4f && lastHeadLinearVelocity_ > 1f)
			{
				NSNotificationCenter.defaultCenter().postNotificationName("a_happyBird", this, null);
				airTime_ = 0f;
			}
		}
		else
		{
			airTime_ = 0f;
		}

		if (lastHeadLinearVelocity_ > 0.5f)
		{
			if (this.backDustCooldown_ > 0)
			{
				this.backDustCooldown_ -= dt;
			}
			if (this.frontDustCooldown_ > 0)
			{
				this.frontDustCooldown_ -= dt;
			}
		}

		// rpmRecover_ climbs back toward 1 by 1/20 of the gap each frame after a landing drops it
		// to 0.5, for example 0.5, 0.525, 0.549; release_ decays toward 0 at the same rate.
		this.rpmRecover_ += (1 - this.rpmRecover_) / MIN_SHAKE_SPEED;
		this.release_ -= this.release_ / MIN_SHAKE_SPEED;

		// PostSolve only raises willExplode_. The joint unloading, the explosion and the exploded_
		// flag happen here, outside the solver callbacks, and run once because the flag is
		// cleared.
		if (willExplode_)
		{
			this.dJointBWheel_.unloadEntity();
			this.revJointBWheel_.unloadEntity();
			this.dJointFWheel_.unloadEntity();
			this.lJointFWheel_.unloadEntity();

			this.frontDampSprite_.setSpriteVisible(false);

			NSNotificationCenter.defaultCenter().postNotificationName("kill", null, null);

			var logic = @global.MANAGER.gameClass().GameLogic;
			logic.explodeAt(motoCenter.GetPosition(), 0.5f, explosionAnimationNode_);
			exploded_ = true;
			willExplode_ = false;
		}

		// Set by Kill. Detaching the rider joints, showing the skull and marking the rig dead all
		// happen on the next update.
		if (this.headHit_)
		{
			if (lastHeadLinearVelocity_ - headLinearVelocity_ > MIN_SHAKE_SPEED)
			{
				// Shake strength grows with the head's previous speed: at 168 the factor is 1
				// (strength 17); at 94 it is 0.5 (strength 9.5).
				var factor_ = 1f - (168f - lastHeadLinearVelocity_) / (168f - MIN_SHAKE_SPEED);
				@global.MANAGER.gameScene().shake(2f + 15f * factor_, 0.6f);
			}

			this.revJointHand1_.unloadEntity();
			this.revJointHand2_.unloadEntity();
			this.revJointFoot1_.unloadEntity();
			this.revJointFoot2_.unloadEntity();
			this.dJointHead_.unloadEntity();
			this.dJointTorso_.unloadEntity();
			this.dJointWaist_.unloadEntity();

			// The skull is reused when the scene already has a child tagged 100; otherwise a new
			// one is added with that tag, so repeated deaths share one sprite.
			var child = (CCSprite)@global.MANAGER.gameScene().getChildByTag(100);
			this.spriteSkull_ = CCSprite.spriteWithSpriteFrameName("killed_skull.png");
			if (child != null)
			{
				this.spriteSkull_ = child;
			}
			else
			{
				this.spriteSkull_ = CCSprite.spriteWithSpriteFrameName("killed_skull.png");
				@global.MANAGER.gameScene().addChild(spriteSkull_, 50);
				spriteSkull_.setTag(100);
			}
			spriteSkull_.setPosition(ccpMult(new CGPoint(this.headHitPoint_.X, this.headHitPoint_.Y), MIN_SPEED_BURNOUT));
			spriteSkull_.setScale(0f);
			spriteSkull_.Rotation = -5.0f;
			spriteSkull_.setOpacity(0);
			spriteSkull_.setOpacityModifyRGB(false);

			// The skull scales up from 0 to the content scale factor over 1 s with an elastic ease
			// while it rotates and fades in.
			var action_ = (CCActionInterval)CCScaleTo.actionWithDuration(1f, CCDirector.sharedDirector().contentScaleFactor());
			var action2_ = (CCActionInterval)CCRotateTo.actionWithDuration(NITRO_MIDAIR_POWER, 5f);
			spriteSkull_.runAction(CCSequence.actions(CCSpawn.actions((CCFiniteTimeAction)CCEaseElastic.actionWithAction(action_, NITRO_MIDAIR_POWER)
				, CCEaseOut.actionWithAction(action2_, NITRO_MIDAIR_POWER)
				, CCFadeIn.actionWithDuration(NITRO_MIDAIR_POWER)
				, null
				), null));

			this.releasePose();

			this.headHit_ = false;
			this.dead_ = true;
			this.directionRotation_ = ApplyForce.FORCE_NONE;
			this.burningGas_ = false;
			this.braking_ = false;
		}

		// Roof riding needs the rig upside down, moving right, and a contact normal pointing
		// mostly downward (Y below -0.7) on a static object. Both wheels touching scores a roof
		// ride for 0.2 nitro; one wheel scores a roof touch for 0.1.
		if (isUpsideDown() && motoCenter.GetLinearVelocity().X > 0f && contactNormal_.Y < -0.7f && lastContactObject_.@static() && !this.dead_)
		{
			var logic = @global.MANAGER.gameClass().GameLogic;
			if (backGround_ && frontGround_)
			{
				if (logic.performRoofRide())
				{
					addNitro(0.2f);
				}
			}
			else if (backGround_ || frontGround_)
			{
				if (logic.performRoofTouch())
				{
					addNitro(0.1f);
				}
			}
		}

		base.update(dt);
	}



	/// <summary>
	/// Only the first call until reset has an effect: it stops input, hides all nitro layers and
	/// sets headHit_ for update. A previous-frame head speed above 120 outside a win posts the
	/// crash achievement. It returns true on every call.
	/// </summary>
	public override bool Kill(object @object)
	{
		if (!headHit_)
		{
			this.burningGas_ = false;
			this.braking_ = false;

			this.headHit_ = true;

			nitroLayer1_.Visible = false;
			nitroLayer2_.Visible = false;
			nitroLayer3_.Visible = false;

			if (lastHeadLinearVelocity_ > 120f && @global.MANAGER.gameState() != GameState.GAMESTATE_WIN)
			{
				NSNotificationCenter.defaultCenter().postNotificationName("a_crashTestDummy", this, null);
			}
		}

		return true;
	}


	/// <summary>
	/// Run once through the scheduler from loadMotoParts: it replaces any previous exhaust system,
	/// then unschedules itself.
	/// </summary>
	public void loadEscapeTube()
	{
		var filepath = Device.getFullFilePath("Particles/escape.plist");

		if (escapePSystem_ != null)
		{
			escapePSystem_.removeFromParentAndCleanup(true);
		}
		escapePSystem_ = (CCParticleSystemQuad)CCParticleSystemQuad.particleWithFile(filepath);
		escapePSystem_.PositionType = kCCPositionTypeRelative;
		this.addChild(escapePSystem_);

		this.unschedule(new SEL("loadEscapeTube"));
	}


	/// <summary>
	/// Both dust systems are built from one file and stopped at once; wheelContact restarts one at
	/// the contact point when a wheel lands.
	/// </summary>
	public void loadDustEffects()
	{
		var filepath = Device.getFullFilePath("Particles/dust.plist");

		if (backDustSystem_ != null)
		{
			backDustSystem_.removeFromParentAndCleanup(true);
		}
		backDustSystem_ = (CCParticleSystemQuad)CCParticleSystemQuad.particleWithFile(filepath);
		backDustSystem_.PositionType = kCCPositionTypeRelative;
		this.addChild(backDustSystem_);

		if (frontDustSystem_ != null)
		{
			frontDustSystem_.removeFromParentAndCleanup(true);
		}
		frontDustSystem_ = (CCParticleSystemQuad)CCParticleSystemQuad.particleWithFile(filepath);
		frontDustSystem_.PositionType = kCCPositionTypeRelative;
		this.addChild(frontDustSystem_);

		this.backDustSystem_.stopSystem();
		this.frontDustSystem_.stopSystem();

		this.unschedule(new SEL("loadDustEffects"));
	}


	/// <summary>
	/// Builds three additive-blended flame sprites. Layers 1 and 2 alternate under one node; layer
	/// 3 is a separate sprite with its own anchor.
	/// </summary>
	public void loadNitroEffect()
	{
		nitroLayer1_ = CCSprite.spriteWithSpriteFrameName("NitroFrame1.png");
		nitroLayer2_ = CCSprite.spriteWithSpriteFrameName("NitroFrame2.png");
		nitroLayer3_ = CCSprite.spriteWithSpriteFrameName("NitroFrame_Light.png");

		nitroLayer1_.BlendFunc = new ccBlendFunc(1, 1);
		nitroLayer2_.BlendFunc = new ccBlendFunc(1, 1);
		nitroLayer3_.BlendFunc = new ccBlendFunc(1, 1);

		if (nitroNode_ != null)
		{
			nitroNode_.removeFromParentAndCleanup(true);
		}

		if (nitroLayer3_ != null)
		{
			nitroLayer3_.removeFromParentAndCleanup(true);
		}

		// The flame node and layer 3 go into the game scene rather than this node, so update
		// positions them at rdp_ in scene space.
		nitroNode_ = (CCNode)CCNode.node();
		nitroNode_.addChild(nitroLayer1_, -2);
		nitroLayer1_.AnchorPoint = new CGPoint(0.84f, 0.5f);
		nitroLayer1_.Visible = false;
		nitroNode_.addChild(nitroLayer2_, -1);
		nitroLayer2_.AnchorPoint = new CGPoint(0.84f, 0.5f);
		nitroLayer2_.Visible = false;
		nitroLayer3_.AnchorPoint = new CGPoint(0.65f, 0.5f);
		nitroLayer3_.Visible = false;

		@global.MANAGER.gameScene().addChild(nitroNode_, -3);
		@global.MANAGER.gameScene().addChild(nitroLayer3_, -1);

		this.unschedule(new SEL("loadNitroEffect"));
	}

	/// <summary>
	/// Starts with zero particle life, so no smoke shows until a burnout sets Life; the apocalypse
	/// and neon city packs recolour it.
	/// </summary>
	public void loadBurnoutSmoke()
	{
		var filepath = Device.getFullFilePath("Particles/burnout.plist");

		if (burnoutPSystem_ != null)
		{
			burnoutPSystem_.removeFromParentAndCleanup(true);
		}
		burnoutPSystem_ = (CCParticleSystemQuad)CCParticleSystemQuad.particleWithFile(filepath);
		burnoutPSystem_.PositionType = kCCPositionTypeRelative;
		burnoutPSystem_.Life = 0f;
		burnoutPSystem_.LifeVar = 0f;

		if (@global.GAMEDATA.currentPackID() == PackID.PACK_APOCALYPSE)
		{
			burnoutPSystem_.StartColor = ccc4f(0f, 0f, 0f, 1f);
			burnoutPSystem_.EndColor = ccc4f(0f, 0f, 0f, 0f);
		}
		else if (@global.GAMEDATA.currentPackID() == PackID.PACK_NEONCITY)
		{
			burnoutPSystem_.StartColor = ccc4f(0.75f, 0.75f, 0.75f, 1f);
			burnoutPSystem_.EndColor = ccc4f(0.75f, 0.75f, 0.75f, 0f);
		}

		this.addChild(burnoutPSystem_);

		this.unschedule(new SEL("loadBurnoutSmoke"));
	}

	/// <summary>
	/// Adds a tinted copy of the part's texture behind it, scaled 1.05 and fully transparent. Parts
	/// without a sheet frame or texture file are skipped.
	/// </summary>
	public void outlineSprite(Sprite sprite)
	{
		CCSprite outlineSprite;

		if (sprite.spriteSheet())
		{
			outlineSprite = CCSprite.spriteWithSpriteFrameName(sprite.frame());
		}
		else
		{
			if (sprite.textureFile() == null)
			{
				return;
			}
			outlineSprite = CCSprite.spriteWithFile(Device.getFullFilePath(sprite.textureFile()));
		}

		sprite.sprite().addChild(outlineSprite, -1);
		outlineSprite.setColor(new ccColor3B(255, 150, 0));
		outlineSprite.setOpacityModifyRGB(false);
		outlineSprite.setOpacity(0);
		// Centres the copy in the parent's texture, shifted 2 right and 2 down.
		outlineSprite.setPosition(new CGPoint(outlineSprite.textureRect().size.width / 2f + 2f, outlineSprite.textureRect().size.height / 2f - 2f));
		outlineSprite.Scale = 1.05f;
		if (outlineSprites_ == null)
		{
			outlineSprites_ = new NSMutableArray().init();
		}

		// UserObject keeps the owning sprite so updateOutlineShift can read its rotation.
		outlineSprite.UserObject = sprite.sprite();
		outlineSprites_.addObject(outlineSprite);
	}


	/// <summary>
	/// Runs only while hasOutline_ is set. It rotates the (3, -3) offset by each owning sprite's
	/// rotation, in radians, and re-centres the copy with it.
	/// </summary>
	public void updateOutlineShift()
	{
		if (outlineSprites_ != null)
		{
			foreach (CCSprite outlinePart in outlineSprites_)
			{
				var moveVector = new CGPoint(3f, -3f);

				var texSize = outlinePart.textureRect().size;
				var outlined_ = (CCSprite)outlinePart.UserObject;

				moveVector = ccpRotateByAngle(moveVector, new CGPoint(0, 0), @global.CC_DEGREES_TO_RADIANS(outlined_.Rotation));

				outlinePart.setPosition(new CGPoint(texSize.width / 2f + moveVector.x, texSize.height / 2f + moveVector.y));
			}
		}
	}

	/// <summary>
	/// Fetches every part by name and casts it; the sprite lines that follow use the fetched
	/// objects without null checks.
	/// </summary>
	public virtual void loadMotoParts()
	{
		heroTorso_ = (PhysicsObject)getObjectByName("heroTorso");
		motoCenter_ = (PhysicsObject)getObjectByName("MotoCenter");
		backWheel_ = (PhysicsObject)getObjectByName("backWheel");
		frontWheel_ = (PhysicsObject)getObjectByName("frontWheel");
		heroHead_ = (PhysicsObject)getObjectByName("herohead");

		revJointHead_ = (PhysicsRevoluteJoint)getObjectByName("revJointHead");
		revJointKnee_ = (PhysicsRevoluteJoint)getObjectByName("revJointKnee");
		revJointKnee2_ = (PhysicsRevoluteJoint)getObjectByName("revJointKnee2");
		revJointElbow_ = (PhysicsRevoluteJoint)getObjectByName("revJointElbow");
		revJointHand1_ = (PhysicsRevoluteJoint)getObjectByName("revJointHand");
		revJointHand2_ = (PhysicsRevoluteJoint)getObjectByName("revJointHand2");
		revJointFoot1_ = (PhysicsRevoluteJoint)getObjectByName("revJointFoot");
		revJointFoot2_ = (PhysicsRevoluteJoint)getObjectByName("revJointFoot2");
		revJointBWheel_ = (PhysicsRevoluteJoint)getObjectByName("revJointBWheel");

		dJointHead_ = (PhysicsDistanceJoint)getObjectByName("dJointHead");
		dJointTorso_ = (PhysicsDistanceJoint)getObjectByName("dJointTorso");
		dJointWaist_ = (PhysicsDistanceJoint)getObjectByName("dJointWaist");
		dJointBWheel_ = (PhysicsDistanceJoint)getObjectByName("dJointBWheel");
		dJointFWheel_ = (PhysicsDistanceJoint)getObjectByName("dJointFWheel");

		lJointFWheel_ = (PhysicsLineJoint)getObjectByName("lJointFWheel");

		frontDampSprite_ = (Sprite)getObjectByName("frontDamperSprite");
		wheelHolderSprite_ = (Sprite)getObjectByName("wheelHolderSprite");
		frontWheelSprite_ = (Sprite)getObjectByName("frontWheelSprite");
		backWheelSprite_ = (Sprite)getObjectByName("backWheelSprite");
		quadroSprite_ = (Sprite)getObjectByName("quadroSprite");
		footSprite_ = (Sprite)getObjectByName("footSprite");
		footSprite2_ = (Sprite)getObjectByName("footSprite_22");
		lowerLegSprite_ = (Sprite)getObjectByName("lowerLegSprite");
		upperLegSprite_ = (Sprite)getObjectByName("upperLegSprite");
		lowerLegSprite2_ = (Sprite)getObjectByName("lowerLegSprite_20");
		upperLegSprite2_ = (Sprite)getObjectByName("upperLegSprite_21");
		torsoSprite_ = (Sprite)getObjectByName("torsoSprite");
		lowerArmSprite_ = (Sprite)getObjectByName("lowerArmSprite");
		upperArmSprite_ = (Sprite)getObjectByName("upperArmSprite");
		lowerArmSprite2_ = (Sprite)getObjectByName("lowerArmSprite_13");
		upperArmSprite2_ = (Sprite)getObjectByName("upperArmSprite_14");
		headSprite_ = (Sprite)getObjectByName("headSprite");

		// These second-side limbs and the damper are excluded from recording; setSpritesScale also
		// leaves the second-side limbs unscaled.
		upperArmSprite2_.setRecordable(RecordState.RECORD_NO);
		lowerArmSprite2_.setRecordable(RecordState.RECORD_NO);
		upperLegSprite2_.setRecordable(RecordState.RECORD_NO);
		lowerLegSprite2_.setRecordable(RecordState.RECORD_NO);
		footSprite2_.setRecordable(RecordState.RECORD_NO);
		frontDampSprite_.setRecordable(RecordState.RECORD_NO);

		if (@global.GAMEDATA.currentPackID() == PackID.PACK_APOCALYPSE)
		{
			applyPack2Effect();
		}
		// The head sprite's scale becomes the starting sprite scale.
		spritesScale_ = headSprite_.sprite().scale();

		CCSprite dampSprite = frontDampSprite_.sprite();
		dampSprite.setAnchorPoint(new CGPoint(0.7f, 0.2f));

		// The one-shot loaders are scheduled only when the chassis was found; each one unschedules
		// itself after its first run.
		if (motoCenter_ != null)
		{
			this.schedule(new SEL("loadEscapeTube"));
			this.schedule(new SEL("loadDustEffects"));
			this.schedule(new SEL("loadNitroEffect"));
			this.schedule(new SEL("loadBurnoutSmoke"));

			@global.CCLOG("Moto loaded!");
		}
		else
		{
			@global.CCLOG("Moto not found!");
		}
	}

	/// <summary>
	/// Builds one headlight: the shared offset is halved on retina, and the sprite is scaled 3.33,
	/// anchored at its left edge, and faded in over 0.2 s.
	/// </summary>
	public CCSprite loadLight()
	{
		var light = CCSprite.spriteWithSpriteFrameName("bikelight.png");
		light.setBlendFunc(new ccBlendFunc(0, 0));
		light.setOpacityModifyRGB(true);

		var scale = 1f;

		if (Device.isRetinaEnabled())
		{
			scale = 2;
		}

		light.setPosition(new CGPoint(lightPos_.x / scale, lightPos_.y / scale));
		light.setAnchorPoint(new CGPoint(0.0f, 0.5f));
		light.Scale = 3.3333333f;
		light.setOpacity(0);
		light.runAction(CCFadeIn.actionWithDuration(0.2f));

		return light;
	}

	/// <summary>
	/// Driven by the "enablelight" notification. The light1_ check keeps repeated notifications
	/// from adding more lights.
	/// </summary>
	public void enableLight(NSNotification notification)
	{
		if (light1_ != null)
		{
			return;
		}
		light1_ = loadLight();
		light2_ = loadLight();
		var quadro = quadroSprite_.sprite();
		quadro.addChild(light1_);
		quadro.addChild(light2_);
	}

	/// <summary>
	/// Removes both lights and clears the fields so a later enableLight can add them again.
	/// </summary>
	public void disableLight(NSNotification notification)
	{
		if (light1_ != null)
		{
			light1_.removeFromParentAndCleanup(true);
			light2_.removeFromParentAndCleanup(true);
			light1_ = light2_ = null;
		}
	}

	public override bool loadEntity()
	{
		return base.loadEntity();
	}

	public override void unloadEntity()
	{
		base.unloadEntity();
	}

	/// <summary>
	/// Clears input, ground, burnout, nitro and death state. Nitro is switched off before
	/// base.reset, and updateMotoDamper runs last.
	/// </summary>
	public override void reset()
	{
		frontDampSprite_.setSpriteVisible(true);

		backGround_ = frontGround_ = frontGroundPrecise_ = backGroundPrecise_ = false;

		dead_ = false;

		lastHeadLinearVelocity_ = headLinearVelocity_ = 0;
		rpm_ = 0f;

		burnoutPower_ = BURNOUT_POWER;
		burnoutTime_ = 0;

		burningGas_ = braking_ = false;

		this.willExplode_ = this.exploded_ = false;
		this.underwater_ = false;

		wasBurningGas = false;
		wasBraking = false;

		backDustCooldown_ = frontDustCooldown_ = DUST_COOLDOWN;

		this.setUsingNitro(false);

		base.reset();

		updateMotoDamper();
	}

	/// <summary>
	/// Box2D does not update a body's mass when fixture density changes, so ResetMassData is needed
	/// after setting every fixture.
	/// </summary>
	public virtual void setMotoDensity(float density)
	{
		b2Body motoBody = this.motoCenter_.body();
		for (b2Fixture fixture = motoBody.GetFixtureList(); fixture != null; fixture = fixture.GetNext())
		{
			fixture.SetDensity(density);
		}
		motoBody.ResetMassData();
	}

	/// <summary>
	/// Called from addContact and again from PreSolve on each step of a ground contact, so the
	/// ground flags stay true while touching. Sound, dust and the rpm dip fire only on the frame a
	/// wheel lands.
	/// </summary>
	public void wheelContact(b2Contact contact, Entity entity, Entity collideEntity)
	{
		if ((object)entity == (object)backWheel_)
		{
			var worldManifold = new b2WorldManifold();
			contact.GetWorldManifold(worldManifold);

			if (!this.backGround_)
			{
				var sndid = sndidForTag(collideEntity.tag(), collideEntity.subtag());
				// Landing volume is the back wheel speed over 168.
				@global.MANAGER.soundManager().playSound(sndid, this.backWheel_.body().GetLinearVelocity().Length() / 168f);
				rpmRecover_ = 0.5f;

				if (collideEntity.subtag() == 0 && backDustCooldown_ < 0)
				{
					this.backDustSystem_.resetSystem();
					this.backDustSystem_.Position = ccpMult(b2VectorToccp(worldManifold.points[0]), MIN_SPEED_BURNOUT);
					backDustCooldown_ = DUST_COOLDOWN;
				}
			}

			this.backGround_ = this.backGroundPrecise_ = true;
			this.contactNormal_ = worldManifold.normal;
			// The manifold normal is flipped when the contact isn't outside, so contactNormal_
			// keeps a consistent direction between the two fixtures.
			if (!Geometry.isContactOutside(contact, entity, collideEntity))
			{
				this.contactNormal_ = -this.contactNormal_;
			}
			this.lastContactObject_ = (PhysicsObject)collideEntity;

			this.lastGroundContactPoint_ = worldManifold.points[0];
			// The tangent is the normal turned 90° clockwise: flat ground with normal (0, 1) gives
			// (1, 0).
			this.groundTangent_ = new b2Vec2(contactNormal_.Y, -contactNormal_.X);
		}
		else if ((object)entity == (object)frontWheel_)
		{
			var worldManifold = new b2WorldManifold();
			contact.GetWorldManifold(worldManifold);

			if (!this.frontGround_)
			{
				var sndid = sndidForTag(collideEntity.tag(), collideEntity.subtag());
				@global.MANAGER.soundManager().playSound(sndid, this.backWheel_.body().GetLinearVelocity().Length() / 168f);


				if (collideEntity.subtag() == 0 && frontDustCooldown_ < 0)
				{
					this.frontDustSystem_.resetSystem();
					this.frontDustSystem_.Position = ccpMult(b2VectorToccp(worldManifold.points[0]), MIN_SPEED_BURNOUT);
					frontDustCooldown_ = DUST_COOLDOWN;
				}
			}
			// The front wheel records its contact object and normal but never changes the ground
			// tangent.
			this.lastContactObjectFront_ = (PhysicsObject)collideEntity;
			this.contactNormal_ = worldManifold.normal;
			if (!Geometry.isContactOutside(contact, entity, collideEntity))
			{
				this.contactNormal_ = -this.contactNormal_;
			}
			this.frontGround_ = this.frontGroundPrecise_ = true;
		}
	}

	/// <summary>
	/// Unstable when either wheel is above the head; upside down when both are.
	/// </summary>
	public bool isInStablePosition()
	{
		if (backWheel_.body().GetPosition().Y > heroHead_.body().GetPosition().Y || frontWheel_.body().GetPosition().Y > heroHead_.body().GetPosition().Y)
		{
			return false;
		}
		return true;
	}

	public bool isUpsideDown()
	{
		if (backWheel_.body().GetPosition().Y > heroHead_.body().GetPosition().Y && frontWheel_.body().GetPosition().Y > heroHead_.body().GetPosition().Y)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Assumes fixture A belongs to the rig and fixture B to the other entity. Ground, static and
	/// ice count as ground, but only ground and ice can kill the head.
	/// </summary>
	public override void addContact(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB)
	{
		var entityA_ = (Entity)fixtureA.GetUserData();
		var entityB_ = (Entity)fixtureB.GetUserData();

		var ground = entityB_.tag() == PhysicsType.PHYSICS_GROUND || entityB_.tag() == PhysicsType.PHYSICS_STATIC || entityB_.tag() == PhysicsType.PHYSICS_ICE;
		var deadlyGround = entityB_.tag() == PhysicsType.PHYSICS_GROUND || entityB_.tag() == PhysicsType.PHYSICS_ICE;

		if (deadlyGround && (object)entityA_ == (object)heroHead_ && !dead_)
		{
			// A head touch kills when the head or the touched body moves faster than 40, or when a
			// wheel is above the head. The kill is posted as a notification and the manifold point
			// is stored for the skull.
			if (heroHead_.body().GetLinearVelocity().Length() > 40f || ((PhysicsObject)entityB_).body().GetLinearVelocity().Length() > 40f || !isInStablePosition())
			{
				NSNotificationCenter.defaultCenter().postNotificationName("kill", null, null);

				b2WorldManifold worldManifold = new b2WorldManifold();
				contact.GetWorldManifold(worldManifold);
				this.headHitPoint_ = worldManifold.points[0];
			}
		}

		if (ground)
		{
			this.lastGroundTag_ = entityB_.tag();

			wheelContact(contact, entityA_, entityB_);
		}
		else if (entityB_.tag() == PhysicsType.PHYSICS_WATER && (object)entityA_ == (object)motoCenter_)
		{
			if (!dead_)
			{
				NSNotificationCenter.defaultCenter().postNotificationName("kill", null, null);
				this.headHitPoint_ = heroHead_.body().GetPosition();
			}
			setMotoDensity(12f);
			this.underwater_ = true;
			escapePSystem_.stopSystem();
		}
		base.addContact(contact, fixtureA, fixtureB);
	}

	/// <summary>
	/// Leaving ground only starts the 0.1 s grace timer. The exception is the front wheel leaving
	/// while only it was down, which marks justLeftGround_ at once.
	/// </summary>
	public override void removeContact(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB)
	{
		var entityA_ = (Entity)fixtureA.GetUserData();
		var entityB_ = (Entity)fixtureB.GetUserData();

		var ground = entityB_.tag() == PhysicsType.PHYSICS_GROUND || entityB_.tag() == PhysicsType.PHYSICS_STATIC || entityB_.tag() == PhysicsType.PHYSICS_ICE;

		if (ground)
		{
			var entity = entityA_;

			if ((object)entity == (object)backWheel_)
			{
				this.backGroundDelay_ = BACKWHEEL_DELAY;
				this.backGroundPrecise_ = false;
			}
			else if ((object)entity == (object)frontWheel_)
			{
				this.frontGroundDelay_ = BACKWHEEL_DELAY;
				if (!this.backGround_ && this.frontGround_)
				{
					this.justLeftGround_ = true;
				}
				this.frontGroundPrecise_ = false;
			}
		}

		base.removeContact(contact, fixtureA, fixtureB);
	}


	/// <summary>
	/// Refreshes wheel contact state on every solver step of ground, static and ice contacts.
	/// </summary>
	public override void PreSolve(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB, b2Manifold oldManifold)
	{
		var entityA_ = (Entity)fixtureA.GetUserData();
		var entityB_ = (Entity)fixtureB.GetUserData();

		int tag = entityB_.tag();
		if (tag == PhysicsType.PHYSICS_STATIC || tag == PhysicsType.PHYSICS_GROUND || tag == PhysicsType.PHYSICS_ICE)
		{
			wheelContact(contact, entityA_, entityB_);
		}
		base.PreSolve(contact, fixtureA, fixtureB, oldManifold);
	}


	/// <summary>
	/// Only contacts involving the chassis count, and none after an explosion. Each manifold
	/// point's normal impulse is summed; more than 12000 in total marks the bike to explode on the
	/// next update, unless underwater or already marked.
	/// </summary>
	public override void PostSolve(b2Contact contact, b2ContactImpulse impulse)
	{
		var entityA_ = (Entity)contact.GetFixtureA().GetUserData();
		var entityB_ = (Entity)contact.GetFixtureB().GetUserData();

		if (((object)entityA_ != (object)motoCenter_ && (object)entityB_ != (object)motoCenter_) || this.exploded_)
		{
			return;
		}

		int count = contact.GetManifold().pointCount;
		float totalPressure = 0f;
		b2Vec2 totalForce;
		totalForce = default(b2Vec2);
		b2WorldManifold worldManifold = new b2WorldManifold();
		contact.GetWorldManifold(worldManifold);
		for (int i = 0; i < count; i++)
		{
			b2Vec2 f = worldManifold.normal;
			f *= impulse.normalImpulses[i];
			totalForce += f;
			totalPressure += f.Length();
		}
		if (!this.willExplode_ && !this.underwater_ && totalPressure > 12000f)
		{
			@global.CCLOG("Exploded with pressure: %f", totalPressure);
			this.willExplode_ = true;
		}
	}

	public bool fullGround()
	{
		return this.backGround_ && this.frontGround_;
	}

	/// <summary>
	/// The screen is split into thirds: the right third is gas, the left third is brake, and the
	/// middle does nothing. Touches still count while dead.
	/// </summary>
	public override void ccTouchesBegan(NSSet touches, UIEvent @event)
	{
		touchesCount_ += touches.count();

		var touch = touches.anyObject() as UITouch;
		var touchPoint = touch.locationInView(touch.view());
		var pos = CCDirector.sharedDirector().convertToGL(touchPoint);
		lastTouchPoint_ = pos;
		if (dead_)
		{
			return;

		}

		var zoneWidth = @global.MANAGER.getScreenSize().width / 3f;
		if (pos.x > zoneWidth * 2f)
		{
			burningGas_ = true;
		}
		else if (pos.x < zoneWidth)
		{
			braking_ = true;
		}
	}

	/// <summary>
	/// On lift, the right half releases gas with the same resets as the keyboard release, and the
	/// left half releases the brake.
	/// </summary>
	public override void ccTouchesEnded(NSSet touches, UIEvent @event)
	{
		touchesCount_ -= touches.count();

		var touch = touches.anyObject() as UITouch;
		var touchPoint = touch.locationInView(touch.view());
		var pos = CCDirector.sharedDirector().convertToGL(touchPoint);

		if (pos.x > @global.MANAGER.getScreenCenter().x)
		{
			burningGas_ = false;
			release_ = 1f;
			burnoutPower_ = BURNOUT_POWER;
			burnoutTime_ = 0;
			dJointBWheel_.setLength(burnoutDJointNormal_);
			burnoutPSystem_.Life = 0f;
			burnoutPSystem_.LifeVar = 0f;

			escapePSystem_.StartColor = ccc4f(0.254f, 0.35f, 0.373f, 0.12f);
		}
		else
		{
			braking_ = false;
		}

		if (touchesCount_ == 0)
		{
			//cocos2d touches lack workaround (for cocos2d bug with multitouch)
			burningGas_ = false;
			braking_ = false;
		}
	}

	/// <summary>
	/// Scales the twelve main sprites, skipping any that weren't found; the second-side limb
	/// sprites keep their scale.
	/// </summary>
	public void setSpritesScale(float spritesScale)
	{
		this.spritesScale_ = spritesScale;

		if (this.frontDampSprite_ != null)
		{
			frontDampSprite_.setScale(this.spritesScale_);
		}
		if (this.wheelHolderSprite_ != null)
		{
			wheelHolderSprite_.setScale(this.spritesScale_);
		}
		if (this.frontWheelSprite_ != null)
		{
			frontWheelSprite_.setScale(this.spritesScale_);
		}
		if (this.backWheelSprite_ != null)
		{
			backWheelSprite_.setScale(this.spritesScale_);
		}
		if (this.quadroSprite_ != null)
		{
			quadroSprite_.setScale(this.spritesScale_);
		}
		if (this.footSprite_ != null)
		{
			footSprite_.setScale(this.spritesScale_);
		}
		if (this.lowerLegSprite_ != null)
		{
			lowerLegSprite_.setScale(this.spritesScale_);
		}
		if (this.upperLegSprite_ != null)
		{
			upperLegSprite_.setScale(this.spritesScale_);
		}
		if (this.torsoSprite_ != null)
		{
			torsoSprite_.setScale(this.spritesScale_);
		}
		if (this.lowerArmSprite_ != null)
		{
			lowerArmSprite_.setScale(this.spritesScale_);
		}
		if (this.upperArmSprite_ != null)
		{
			upperArmSprite_.setScale(this.spritesScale_);
		}
		if (this.headSprite_ != null)
		{
			headSprite_.setScale(this.spritesScale_);
		}
	}

	public float spritesScale()
	{
		return this.spritesScale_;
	}

	/// <summary>
	/// Left empty, so scaling the bike goes only through setSpritesScale.
	/// </summary>
	public override void setScale(float scale)
	{
	}

	public override float getBikeRotation()
	{
		var motoCenter = motoCenter_.body();
		return motoCenter.GetAngle();
	}


	public override b2Body getBikeBody()
	{
		return motoCenter_.body();
	}

	public override void setKillPoint(b2Vec2 point)
	{
		headHitPoint_ = point;
	}

	public override float getSpeed()
	{
		return motoCenter_.body().GetLinearVelocity().Length();
	}


	public override GhostRecorder createGhostRecorder()
	{
		var ghostRecorder = base.createGhostRecorder();

		return ghostRecorder;
	}

	/// <summary>
	/// Nitro stays on only while the base consume call returns true; a false result switches it off
	/// through setUsingNitro.
	/// </summary>
	public override bool consumeNitro(float dt)
	{
		var nitrived_ = base.consumeNitro(dt);

		this.setUsingNitro(nitrived_);
		return nitrived_;
	}

	/// <summary>
	/// Created on first use and reused afterwards.
	/// </summary>
	FMOD.Studio.EventInstance nitroConsumeInstance_;

	/// <summary>
	/// Does nothing when the state doesn't change, and turning it on without nitro does nothing.
	/// Turning on hides the exhaust, starts the sound and shows the flames. Turning off sets
	/// nitroRecover_, restarts the exhaust, hides the flames and fades the sound out.
	/// </summary>
	public override void setUsingNitro(bool usingNitro)
	{
		if (usingNitro_ == usingNitro)
		{
			return;
		}

		if (usingNitro)
		{
			if (!hasNitro())
			{
				return;
			}

			escapePSystem_.stopSystem();

			if (!nitroConsumeInstance_.isValid())
			{
				@global.MANAGER.soundManager().createSoundInstance("/NitroConsume", out nitroConsumeInstance_);
			}

			if (nitroConsumeInstance_ != null)
			{
				nitroConsumeInstance_.start();
			}

			nitroNode_.Visible = true;
			nitroLayer3_.Visible = true;
		}
		else
		{
			nitroRecover_ = true;

			escapePSystem_.resetSystem();
			nitroNode_.Visible = false;
			nitroLayer3_.Visible = false;

			if (nitroConsumeInstance_.isValid())
			{
				nitroConsumeInstance_.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			}
		}
		usingNitro_ = usingNitro;
	}

	/// <summary>
	/// A dead rider never counts as using nitro, even if the flag is still set.
	/// </summary>
	public override bool usingNitro()
	{
		return usingNitro_ && !dead_;
	}

	/// <summary>
	/// Undoes the notification observers registered in init.
	/// </summary>
	public override void dealloc()
	{
		NSNotificationCenter.defaultCenter().removeObserver(this);
	}
}
