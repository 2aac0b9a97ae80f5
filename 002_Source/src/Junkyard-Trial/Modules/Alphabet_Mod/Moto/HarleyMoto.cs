/// <summary>
/// A BikeCommon1 variant with its own rider pose table, burnout joint values and light position.
/// updatePose blends the rider's joint lengths, frequencies and angle limits between a normal set
/// and a forward or backward set, chosen by the sign of poseValue_. It then pushes the results into
/// the distance and revolute joints. Forward input switches the elbow and knee motors on only while
/// backGround_ holds; backward input or release switches them off. The front damper sprite is moved
/// to the front wheel and turned to the chassis angle after each update and before each rewind or
/// forward step.
/// </summary>
public class HarleyMoto : BikeCommon1
{
	/// <summary>
	/// These three forward values are static properties while the rest are constants. updatePose
	/// writes all such numbers as literals, not through these names, so the pose changes only when
	/// its formulas are edited.
	/// </summary>
	public static float TORSO_DJOINT_FREQ_FORWARD
	{
		get
		{
			return (float)4.0131;
		}
	}
	
	public static float HEAD_RJOINT_LIMITMIN_FORWARD
	{
		get
		{
			return (float)-19.91866;
		}
	}
	
	public static float HEAD_RJOINT_LIMITMAX_FORWARD
	{
		get
		{
			return (float)-19.91866;
		}
	}
	
	/// <summary>
	/// These are the same 0.9 forces that init assigns, though init writes literals instead of
	/// naming these constants.
	/// </summary>
	public const float BIKE_CENTER_FORCE = (float)0.9;
	
	public const float BIKE_WHEEL_FORCE = (float)0.9;
	
	public const float HEAD_DJOINT_DIST_NORMAL = (float)9.187982;
	
	public const float HEAD_DJOINT_FREQ_NORMAL = (float)4.32;
	
	public const float TORSO_DJOINT_DIST_NORMAL = (float)6.370163;
	
	public const float TORSO_DJOINT_FREQ_NORMAL = (float)6.630224;
	
	public const float WAIST_DJOINT_DIST_NORMAL = (float)2.763541;
	
	public const float WAIST_DJOINT_FREQ_NORMAL = (float)6.935765;
	
	public const float HEAD_RJOINT_LIMITMIN_NORMAL = (float)2.966609;
	
	public const float HEAD_RJOINT_LIMITMAX_NORMAL = (float)9.400685;
	
	public const float ELBOW_RJOINT_LIMITMIN_NORMAL = (float)-40.97389;
	
	public const float ELBOW_RJOINT_LIMITMAX_NORMAL = (float)142.5899;
	
	public const float KNEE_RJOINT_LIMITMIN_NORMAL = (float)-55.4792;
	
	public const float KNEE_RJOINT_LIMITMAX_NORMAL = (float)25;
	
	public const float FOOT_RJOINT_LIMITMIN_NORMAL = (float)-97.78253;
	
	public const float FOOT_RJOINT_LIMITMAX_NORMAL = (float)29.28082;
	
	public const float HEAD_DJOINT_DIST_FORWARD = (float)7.70762;
	
	public const float HEAD_DJOINT_FREQ_FORWARD = (float)4.32;
	
	public const float TORSO_DJOINT_DIST_FORWARD = (float)6.706443;
	
	public const float WAIST_DJOINT_DIST_FORWARD = (float)2.75925;
	
	public const float WAIST_DJOINT_FREQ_FORWARD = (float)4.274458;
	
	/// <summary>
	/// The forward elbow, knee and foot limits equal the normal ones, which is why the forward
	/// branch of updatePose gives those joints zero coefficients.
	/// </summary>
	public const float ELBOW_RJOINT_LIMITMIN_FORWARD = (float)-40.97389;
	
	public const float ELBOW_RJOINT_LIMITMAX_FORWARD = (float)142.5899;
	
	public const float KNEE_RJOINT_LIMITMIN_FORWARD = (float)-55.4792;
	
	public const float KNEE_RJOINT_LIMITMAX_FORWARD = (float)25;
	
	public const float FOOT_RJOINT_LIMITMIN_FORWARD = (float)-97.78253;
	
	public const float FOOT_RJOINT_LIMITMAX_FORWARD = (float)29.28082;
	
	public const float HEAD_DJOINT_DIST_BACKWARD = (float)8.835851;
	
	public const float HEAD_DJOINT_FREQ_BACKWARD = (float)4.32;
	
	public const float TORSO_DJOINT_DIST_BACKWARD = (float)5.750204;
	
	public const float TORSO_DJOINT_FREQ_BACKWARD = (float)6.630224;
	
	public const float WAIST_DJOINT_DIST_BACKWARD = (float)2.322987;
	
	public const float WAIST_DJOINT_FREQ_BACKWARD = (float)6.935765;
	
	/// <summary>
	/// The backward head and elbow limits have equal min and max, so at poseValue_ = -1 each of
	/// these joints gets a single-angle range.
	/// </summary>
	public const float HEAD_RJOINT_LIMITMIN_BACKWARD = (float)-23.52098;
	
	public const float HEAD_RJOINT_LIMITMAX_BACKWARD = (float)-23.52098;
	
	public const float ELBOW_RJOINT_LIMITMIN_BACKWARD = (float)-20.6122;
	
	public const float ELBOW_RJOINT_LIMITMAX_BACKWARD = (float)-20.6122;
	
	public const float KNEE_RJOINT_LIMITMIN_BACKWARD = (float)-55.33358;
	
	public const float KNEE_RJOINT_LIMITMAX_BACKWARD = (float)47.79136;
	
	public const float FOOT_RJOINT_LIMITMIN_BACKWARD = (float)-97.92888;
	
	public const float FOOT_RJOINT_LIMITMAX_BACKWARD = (float)23.70201;
	
	/// <summary>
	/// The forces, both burnout joint values and the light position are set only when base.init
	/// returns non-null; this is returned in every case.
	/// </summary>
	public override object init()
	{
		object result;
		if (base.init() != null)
		{
			@global.CCLOG("Initializing HarleyMoto!");
			this.centerForce_ = (float)0.9;
			this.wheelForce_ = (float)0.9;
			this.burnoutDJointNormal_ = (float)4.300627;
			this.burnoutDJointBurning_ = (float)4;
			this.lightPos_ = new CGPoint(200f, 135f);
		}
		result = this;
		return result;
	}
	
	/// <summary>
	/// Motors on both joints are enabled, yet the only speed assigned is -10 on the elbow. The knee
	/// runs at its previously stored motor speed.
	/// </summary>
	public override void enablePush()
	{
		b2RevoluteJoint b2RevoluteJoint = this.revJointElbow_.revoluteJoint();
		b2RevoluteJoint.EnableMotor(true);
		b2RevoluteJoint b2RevoluteJoint2 = this.revJointKnee_.revoluteJoint();
		b2RevoluteJoint2.EnableMotor(true);
		float speed = (float)-10;
		b2RevoluteJoint.SetMotorSpeed(speed);
	}
	
	/// <summary>
	/// Stored motor speeds stay in place; only the enable flags change.
	/// </summary>
	public override void disablePush()
	{
		b2RevoluteJoint elbowJoint = this.revJointElbow_.revoluteJoint();
		elbowJoint.EnableMotor(false);
		b2RevoluteJoint kneeJoint = this.revJointKnee_.revoluteJoint();
		kneeJoint.EnableMotor(false);
	}
	
	/// <summary>
	/// The result depends on backGround_ at the moment of the call. With it false, forward input
	/// turns the motors off instead of leaving them as they were.
	/// </summary>
	public override void forwardPush()
	{
		if (this.backGround_)
		{
			this.enablePush();
		}
		else
		{
			this.disablePush();
		}
	}
	
	/// <summary>
	/// Neither backward input nor release drives the motors; both only switch them off.
	/// </summary>
	public override void backwardPush()
	{
		this.disablePush();
	}
	
	public override void pushRelease()
	{
		this.disablePush();
	}
	
	/// <summary>
	/// The chassis angle is read in radians and converted to degrees for the sprite. The sprite is
	/// then placed at the front wheel's position, converted from Box2D coordinates.
	/// </summary>
	public override void updateMotoDamper()
	{
		b2Body b2Body = this.motoCenter_.body();
		b2Body b2Body2 = this.frontWheel_.body();
		float angle = b2Body.GetAngle();
		this.frontDampSprite_.setRotation(@global.CC_RADIANS_TO_DEGREES(angle));
		this.frontDampSprite_.setPosition(Entity.b2VectorToccp(b2Body2.GetPosition()));
	}
	
	/// <summary>
	/// The damper follows the body state left after base.update for this frame.
	/// </summary>
	public override void update(float dt)
	{
		base.update(dt);
		this.updateMotoDamper();
	}
	
	/// <summary>
	/// Positive poseValue_ blends toward forward, using coefficients equal to NORMAL minus FORWARD.
	/// Zero or negative poseValue_ blends toward backward, weighted by |poseValue_|. Results are
	/// not clamped, so inputs beyond ±1 go past the endpoint sets.
	/// </summary>
	public override void updatePose()
	{
		float headLength;
		float torsoLength;
		float waistLength;
		float headFrequency;
		float torsoFrequency;
		float waistFrequency;
		float headMin;
		float headMax;
		float elbowMin;
		float elbowMax;
		float kneeMin;
		float kneeMax;
		float footMin;
		float footMax;
		if (this.poseValue_ > (float)0)
		{
			// In this forward branch only the head, torso and waist lengths, the torso and waist
			// frequencies and the head limits move. At poseValue_ = 1, torsoFrequency = 6.630224 -
			// (6.630224 - 4.0131) = 4.0131, and both head limits reach -19.91866.
			headLength = (float)9.187982 - (float)1.4803615 * this.poseValue_;
			torsoLength = (float)6.370163 - (float)-0.33627987 * this.poseValue_;
			waistLength = (float)2.763541 - (float)0.0042910576 * this.poseValue_;
			headFrequency = (float)4.32 + (float)0 * this.poseValue_;
			torsoFrequency = (float)6.630224 - (float)(6.630224 - 4.0131) * this.poseValue_;
			waistFrequency = (float)6.935765 - (float)2.6613069 * this.poseValue_;
			headMin = (float)2.966609 - (float)(2.966609 + 19.91866) * this.poseValue_;
			headMax = (float)9.400685 - (float)(9.400685 + 19.91866) * this.poseValue_;
			elbowMin = (float)-40.97389 - (float)0 * this.poseValue_;
			elbowMax = (float)142.5899 - (float)0 * this.poseValue_;
			kneeMin = (float)-55.4792 - (float)0 * this.poseValue_;
			kneeMax = (float)25 - (float)0 * this.poseValue_;
			footMin = (float)-97.78253 - (float)0 * this.poseValue_;
			footMax = (float)29.28082 - (float)0 * this.poseValue_;
		}
		else
		{
			// The -1 turns a negative poseValue_ into a positive weight. At -0.5, headLength =
			// 9.187982 - 0.3521309 * 0.5 = 9.0119165, halfway to the backward 8.835851.
			headLength = (float)9.187982 - (float)0.3521309 * this.poseValue_ * (float)-1;
			torsoLength = (float)6.370163 - (float)0.6199589 * this.poseValue_ * (float)-1;
			waistLength = (float)2.763541 - (float)0.4405539 * this.poseValue_ * (float)-1;
			headFrequency = (float)4.32 - (float)0 * this.poseValue_ * (float)-1;
			torsoFrequency = (float)6.630224 - (float)0 * this.poseValue_ * (float)-1;
			waistFrequency = (float)6.935765 - (float)0 * this.poseValue_ * (float)-1;
			headMin = (float)2.966609 - (float)26.48759 * this.poseValue_ * (float)-1;
			headMax = (float)9.400685 - (float)32.921665 * this.poseValue_ * (float)-1;
			elbowMin = (float)-40.97389 - (float)-20.361689 * this.poseValue_ * (float)-1;
			elbowMax = (float)142.5899 - (float)163.2021 * this.poseValue_ * (float)-1;
			kneeMin = (float)-55.4792 - (float)-0.14561844 * this.poseValue_ * (float)-1;
			kneeMax = (float)25 - (float)-22.791359 * this.poseValue_ * (float)-1;
			footMin = (float)-97.78253 - (float)0.14634705 * this.poseValue_ * (float)-1;
			footMax = (float)29.28082 - (float)5.5788116 * this.poseValue_ * (float)-1;
		}
		// Distance-joint lengths and frequencies are scaled by scale_p but the angle limits are
		// not. One footMin/footMax pair is sent to both foot joints.
		this.dJointHead_.setLength(headLength * this.scale_p);
		this.dJointTorso_.setLength(torsoLength * this.scale_p);
		this.dJointWaist_.setLength(waistLength * this.scale_p);
		this.dJointHead_.setFrequency(headFrequency * this.scale_p);
		this.dJointTorso_.setFrequency(torsoFrequency * this.scale_p);
		this.dJointWaist_.setFrequency(waistFrequency * this.scale_p);
		this.revJointHead_.setMinLimit2(headMin, headMax);
		this.revJointElbow_.setMinLimit2(elbowMin, elbowMax);
		this.revJointKnee_.setMinLimit2(kneeMin, kneeMax);
		this.revJointFoot1_.setMinLimit2(footMin, footMax);
		this.revJointFoot2_.setMinLimit2(footMin, footMax);
	}
	
	/// <summary>
	/// hasOutline_ is set and seven sprites are outlined. Then sixteen sprites, outlined or not,
	/// are tinted with the same RGB (39, 39, 39).
	/// </summary>
	public override void applyPack2Effect()
	{
		this.hasOutline_ = true;
		this.outlineSprite(this.headSprite_);
		this.outlineSprite(this.lowerArmSprite_);
		this.outlineSprite(this.torsoSprite_);
		this.outlineSprite(this.footSprite_);
		this.outlineSprite(this.quadroSprite_);
		this.outlineSprite(this.backWheelSprite_);
		this.outlineSprite(this.frontWheelSprite_);
		ccColor3B color = new ccColor3B(39, 39, 39);
		this.headSprite_.setColor(color);
		this.upperArmSprite_.setColor(color);
		this.lowerArmSprite_.setColor(color);
		this.lowerArmSprite2_.setColor(color);
		this.upperArmSprite2_.setColor(color);
		this.upperLegSprite_.setColor(color);
		this.lowerLegSprite_.setColor(color);
		this.upperLegSprite2_.setColor(color);
		this.lowerLegSprite2_.setColor(color);
		this.torsoSprite_.setColor(color);
		this.footSprite_.setColor(color);
		this.quadroSprite_.setColor(color);
		this.backWheelSprite_.setColor(color);
		this.frontWheelSprite_.setColor(color);
		this.frontDampSprite_.setColor(color);
		this.wheelHolderSprite_.setColor(color);
	}
	
	/// <summary>
	/// Unlike GasBike, the anchor is set after base.loadMotoParts, so it replaces any anchor the
	/// base may have set on that sprite. It is the point updateMotoDamper places on the front wheel
	/// and rotates about.
	/// </summary>
	public override void loadMotoParts()
	{
		base.loadMotoParts();
		CCSprite ccSprite = this.frontDampSprite_.sprite();
		ccSprite.setAnchorPoint(new CGPoint(0.616f, 0.1627f));
	}
	
	/// <summary>
	/// Parts are loaded through the overridable loadMotoParts before base.loadEntity, whose result
	/// is returned.
	/// </summary>
	public override bool loadEntity()
	{
		@global.CCLOG("Loading moto entity... (%@)", new object[]
		{
			this
		});
		this.loadMotoParts();
		return base.loadEntity();
	}
	
	/// <summary>
	/// Nothing is added to the base unload.
	/// </summary>
	public override void unloadEntity()
	{
		base.unloadEntity();
	}
	
	/// <summary>
	/// dead_ is cleared, density is reset with BikeCommon1.NITRO_CONSUME_RATE and the damper is
	/// refreshed, all before base.rewind receives the step count.
	/// </summary>
	public override void rewind(int steps)
	{
		this.dead_ = false;
		this.setMotoDensity(BikeCommon1.NITRO_CONSUME_RATE);
		this.updateMotoDamper();
		base.rewind(steps);
	}
	
	/// <summary>
	/// The damper is placed from the current body state before base.forward runs with steps.
	/// </summary>
	public override void forward(int steps)
	{
		this.updateMotoDamper();
		base.forward(steps);
	}
	
	public HarleyMoto() : base()
	{
	}
}
