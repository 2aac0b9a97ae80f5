/// <summary>
/// A BikeCommon1 variant whose rider is posed by blending three sets of joint targets: normal,
/// forward and backward. updatePose maps poseValue_ onto straight-line blends between those sets
/// and writes the resulting lengths, frequencies and angle limits into the rider's distance and
/// revolute joints. Push input drives the elbow and knee motors through enablePush and disablePush,
/// and forwardPush picks between them from backGround_. update, rewind and forward each re-place
/// the front damper sprite from the chassis angle and the front wheel position. applyPack2Effect
/// restyles the sprites with outlines and one dark tint.
/// </summary>
public class GasBike : BikeCommon1
{
	/// <summary>
	/// The NORMAL, FORWARD and BACKWARD members record the pose endpoints, but updatePose computes
	/// with literal numbers instead of reading them. Editing one of these members alone therefore
	/// leaves the pose unchanged; the formulas must change too.
	/// </summary>
	public static float WAIST_DJOINT_DIST_NORMAL
	{
		get
		{
			return (float)3.564697;
		}
	}
	
	public static float KNEE_RJOINT_LIMITMIN_FORWARD
	{
		get
		{
			return (float)48.67453;
		}
	}
	
	public static float KNEE_RJOINT_LIMITMAX_FORWARD
	{
		get
		{
			return (float)51.1644;
		}
	}
	
	/// <summary>
	/// init assigns the same 0.9 to centerForce_ and wheelForce_ as literals, not through these
	/// constants.
	/// </summary>
	public const float BIKE_CENTER_FORCE = (float)0.9;
	
	public const float BIKE_WHEEL_FORCE = (float)0.9;
	
	public const float HEAD_DJOINT_DIST_NORMAL = (float)8.285491;
	
	public const float HEAD_DJOINT_FREQ_NORMAL = (float)4.32;
	
	public const float TORSO_DJOINT_DIST_NORMAL = (float)4.298955;
	
	public const float TORSO_DJOINT_FREQ_NORMAL = (float)6.630224;
	
	public const float WAIST_DJOINT_FREQ_NORMAL = (float)6.935765;
	
	public const float HEAD_RJOINT_LIMITMIN_NORMAL = (float)2.966609;
	
	public const float HEAD_RJOINT_LIMITMAX_NORMAL = (float)9.400685;
	
	public const float ELBOW_RJOINT_LIMITMIN_NORMAL = (float)-40.97389;
	
	public const float ELBOW_RJOINT_LIMITMAX_NORMAL = (float)142.5899;
	
	public const float KNEE_RJOINT_LIMITMIN_NORMAL = (float)-55.4792;
	
	public const float KNEE_RJOINT_LIMITMAX_NORMAL = (float)25;
	
	public const float FOOT_RJOINT_LIMITMIN_NORMAL = (float)-97.78253;
	
	public const float FOOT_RJOINT_LIMITMAX_NORMAL = (float)29.28082;
	
	public const float HEAD_DJOINT_DIST_FORWARD = (float)4.5;
	
	public const float HEAD_DJOINT_FREQ_FORWARD = (float)6;
	
	public const float TORSO_DJOINT_DIST_FORWARD = (float)8;
	
	public const float TORSO_DJOINT_FREQ_FORWARD = (float)6;
	
	public const float WAIST_DJOINT_DIST_FORWARD = (float)8.053592;
	
	public const float WAIST_DJOINT_FREQ_FORWARD = (float)4.274458;
	
	public const float HEAD_RJOINT_LIMITMIN_FORWARD = (float)-2.465753;
	
	public const float HEAD_RJOINT_LIMITMAX_FORWARD = (float)7.91738;
	
	public const float ELBOW_RJOINT_LIMITMIN_FORWARD = (float)-18.8399;
	
	/// <summary>
	/// Min equals max for the forward elbow and foot and for the backward head and elbow, so at
	/// full pose those joints get a zero-width range.
	/// </summary>
	public const float ELBOW_RJOINT_LIMITMAX_FORWARD = (float)-18.8399;
	
	public const float FOOT_RJOINT_LIMITMIN_FORWARD = (float)6.9542;
	
	public const float FOOT_RJOINT_LIMITMAX_FORWARD = (float)6.9542;
	
	public const float HEAD_DJOINT_DIST_BACKWARD = (float)9.162332;
	
	public const float HEAD_DJOINT_FREQ_BACKWARD = (float)4.32;
	
	public const float TORSO_DJOINT_DIST_BACKWARD = (float)3.793009;
	
	public const float TORSO_DJOINT_FREQ_BACKWARD = (float)6.630224;
	
	public const float WAIST_DJOINT_DIST_BACKWARD = (float)3.286962;
	
	public const float WAIST_DJOINT_FREQ_BACKWARD = (float)6.935765;
	
	public const float HEAD_RJOINT_LIMITMIN_BACKWARD = (float)-23.52098;
	
	public const float HEAD_RJOINT_LIMITMAX_BACKWARD = (float)-23.52098;
	
	public const float ELBOW_RJOINT_LIMITMIN_BACKWARD = (float)-67.11472;
	
	public const float ELBOW_RJOINT_LIMITMAX_BACKWARD = (float)-67.11472;
	
	public const float KNEE_RJOINT_LIMITMIN_BACKWARD = (float)-55;
	
	public const float KNEE_RJOINT_LIMITMAX_BACKWARD = (float)100;
	
	public const float FOOT_RJOINT_LIMITMIN_BACKWARD = (float)-98.26413;
	
	public const float FOOT_RJOINT_LIMITMAX_BACKWARD = (float)10.92252;
	
	/// <summary>
	/// The bike forces are set only when base.init returns non-null, but the method returns this
	/// either way, not the base result.
	/// </summary>
	public override object init()
	{
		object result;
		if (base.init() != null)
		{
			@global.CCLOG("Initializing GasBike!");
			this.centerForce_ = (float)0.9;
			this.wheelForce_ = (float)0.9;
		}
		result = this;
		return result;
	}
	
	/// <summary>
	/// Both the elbow and knee motors are enabled, but only the elbow is given a speed (-10). The
	/// knee motor keeps whatever speed it was last given.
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
	/// Only the enable flags change here; a motor speed stored earlier stays on the elbow joint but
	/// has no effect while the motor is off.
	/// </summary>
	public override void disablePush()
	{
		b2RevoluteJoint elbowJoint = this.revJointElbow_.revoluteJoint();
		elbowJoint.EnableMotor(false);
		b2RevoluteJoint kneeJoint = this.revJointKnee_.revoluteJoint();
		kneeJoint.EnableMotor(false);
	}
	
	/// <summary>
	/// Pushing happens only while backGround_ is true. A forward input made after it turns false
	/// switches off motors left running by an earlier call.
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
	/// Backward input and releasing the input both just stop the push motors; neither drives them
	/// in reverse.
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
	/// The damper sprite takes its rotation from the chassis body, converted from radians to
	/// degrees for cocos2d. It takes its position from the front wheel body, converted from Box2D
	/// coordinates by Entity.b2VectorToccp.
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
	/// The damper is moved after base.update, so it follows the body state that base.update leaves
	/// for this frame.
	/// </summary>
	public override void update(float dt)
	{
		base.update(dt);
		this.updateMotoDamper();
	}
	
	/// <summary>
	/// The sign of poseValue_ picks the branch. Above 0, each value moves linearly from NORMAL to
	/// FORWARD; at or below 0, it moves from NORMAL toward BACKWARD; at exactly 0 both give the
	/// NORMAL set. Nothing is clamped. Example: p = 0.5 gives headLength 8.285491 - 3.785491 * 0.5
	/// = 6.392746, halfway to 4.5.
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
			// Each coefficient is NORMAL minus FORWARD, so poseValue_ = 1 lands exactly on the
			// forward value, e.g. kneeMin = -55.4792 + 104.15373 = 48.67453.
			headLength = (float)8.285491 - (float)3.785491 * this.poseValue_;
			torsoLength = (float)4.298955 - (float)-3.701045 * this.poseValue_;
			waistLength = (float)3.564697 - (float)(3.564697 - 8.053592) * this.poseValue_;
			headFrequency = (float)4.32 - (float)-1.6799998 * this.poseValue_;
			torsoFrequency = (float)6.630224 - (float)0.6302242 * this.poseValue_;
			waistFrequency = (float)6.935765 - (float)2.6613069 * this.poseValue_;
			headMin = (float)2.966609 - (float)5.432362 * this.poseValue_;
			headMax = (float)9.400685 - (float)1.4833055 * this.poseValue_;
			elbowMin = (float)-40.97389 - (float)-22.13399 * this.poseValue_;
			elbowMax = (float)142.5899 - (float)161.42981 * this.poseValue_;
			kneeMin = (float)-55.4792 - (float)(-55.4792 - 48.67453) * this.poseValue_;
			kneeMax = (float)25 - (float)(25 - 51.1644) * this.poseValue_;
			footMin = (float)-97.78253 - (float)-104.73673 * this.poseValue_;
			footMax = (float)29.28082 - (float)22.326622 * this.poseValue_;
		}
		else
		{
			// Multiplying the non-positive poseValue_ by -1 turns it into the weight |poseValue_|.
			// Each coefficient is NORMAL minus BACKWARD, so at -1 kneeMax = 25 - (-75) = 100. The
			// frequencies keep their normal values here because their coefficients are 0.
			headLength = (float)8.285491 - (float)-0.8768406 * this.poseValue_ * (float)-1;
			torsoLength = (float)4.298955 - (float)0.5059459 * this.poseValue_ * (float)-1;
			waistLength = (float)3.564697 - (float)(3.564697 - 3.286962) * this.poseValue_ * (float)-1;
			headFrequency = (float)4.32 - (float)0 * this.poseValue_ * (float)-1;
			torsoFrequency = (float)6.630224 - (float)0 * this.poseValue_ * (float)-1;
			waistFrequency = (float)6.935765 - (float)0 * this.poseValue_ * (float)-1;
			headMin = (float)2.966609 - (float)26.48759 * this.poseValue_ * (float)-1;
			headMax = (float)9.400685 - (float)32.921665 * this.poseValue_ * (float)-1;
			elbowMin = (float)-40.97389 - (float)26.140835 * this.poseValue_ * (float)-1;
			elbowMax = (float)142.5899 - (float)209.70462 * this.poseValue_ * (float)-1;
			kneeMin = (float)-55.4792 - (float)-0.47919846 * this.poseValue_ * (float)-1;
			kneeMax = (float)25 - (float)-75 * this.poseValue_ * (float)-1;
			footMin = (float)-97.78253 - (float)0.4815979 * this.poseValue_ * (float)-1;
			footMax = (float)29.28082 - (float)18.358301 * this.poseValue_ * (float)-1;
		}
		// Lengths and frequencies are multiplied by scale_p; the angle limits are passed unscaled,
		// and both feet get the same range.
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
	/// Seven sprites are outlined, but the tint covers sixteen, including arm, leg, damper and
	/// wheel-holder sprites that get no outline.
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
	/// The anchor is given as fractions of the sprite's size. It is the point updateMotoDamper
	/// places on the front wheel and rotates around, and this bike sets it before
	/// base.loadMotoParts runs.
	/// </summary>
	public override void loadMotoParts()
	{
		CCSprite ccSprite = this.frontDampSprite_.sprite();
		ccSprite.setAnchorPoint(new CGPoint(0.7f, 0.2f));
		base.loadMotoParts();
	}
	
	/// <summary>
	/// Parts are loaded through the overridable loadMotoParts before the base entity, and the base
	/// result is returned.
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
	
	public override void unloadEntity()
	{
		base.unloadEntity();
	}
	
	/// <summary>
	/// dead_ is cleared, density reset and the damper placed from the current body state, all
	/// before base.rewind receives the step count.
	/// </summary>
	public override void rewind(int steps)
	{
		this.dead_ = false;
		this.setMotoDensity(BikeCommon1.NITRO_CONSUME_RATE);
		this.updateMotoDamper();
		base.rewind(steps);
	}
	
	/// <summary>
	/// As in rewind, the damper is refreshed before the base call, not after it.
	/// </summary>
	public override void forward(int steps)
	{
		this.updateMotoDamper();
		base.forward(steps);
	}
	
	public GasBike() : base()
	{
	}
}
