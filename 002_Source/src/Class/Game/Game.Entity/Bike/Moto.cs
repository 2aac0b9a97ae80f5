/// <summary>
/// Sets up one bike-and-rider physics rig and keeps its joints, motors, sprites and sound in step
/// with play. init stores the bike's center and wheel forces. updatePose blends every rider
/// distance joint and rotation limit between a NORMAL table and either a FORWARD or a BACKWARD
/// table, picking the table by the sign of poseValue_. The push methods switch the elbow and knee
/// motors on only while backGround_ is set. update, rewind and forward each re-place the front
/// damper sprite from the center body's angle and the front wheel's position. loadEntity starts an
/// engine sound, and unloadEntity releases it.
/// </summary>
public class Moto: BikeCommon1
{
  /// <summary>
  /// init copies these two values into centerForce_ and wheelForce_.
  /// </summary>
  public const float BIKE_CENTER_FORCE = 1.3f;
  public const float BIKE_WHEEL_FORCE = 0.7f;
	/// <summary>
	/// NORMAL table, the pose at poseValue_ = 0. updatePose starts both blends from these values.
	/// Distance joint lengths and frequencies are multiplied by scale_p before they are applied,
	/// while the rotation limits are passed through unscaled.
	/// </summary>
	public const float HEAD_DJOINT_DIST_NORMAL = 9.0f;
	public const float HEAD_DJOINT_FREQ_NORMAL = 3.32f;
	public const float TORSO_DJOINT_DIST_NORMAL = 5.853149f;
	public const float TORSO_DJOINT_FREQ_NORMAL = 5.630224f;
	public const float WAIST_DJOINT_DIST_NORMAL = 5.630351f;
	public const float WAIST_DJOINT_FREQ_NORMAL = 6.0f;
	
	public const float HEAD_RJOINT_LIMITMIN_NORMAL = 2.966609f;
	public const float HEAD_RJOINT_LIMITMAX_NORMAL = 9.400685f;
	public const float ELBOW_RJOINT_LIMITMIN_NORMAL = -40.97389f;
	public const float ELBOW_RJOINT_LIMITMAX_NORMAL = 25.5899f;
	public const float KNEE_RJOINT_LIMITMIN_NORMAL = -55.47920f;
	public const float KNEE_RJOINT_LIMITMAX_NORMAL = 25.0f;
	public const float FOOT_RJOINT_LIMITMIN_NORMAL = -97.78253f;
	public const float FOOT_RJOINT_LIMITMAX_NORMAL = 29.28082f;

	/// <summary>
	/// FORWARD table, the value each joint reaches when poseValue_ = 1.
	/// </summary>
	public const float HEAD_DJOINT_DIST_FORWARD = 5.0f;
	public const float HEAD_DJOINT_FREQ_FORWARD = 8f;
	public const float TORSO_DJOINT_DIST_FORWARD = 8.0f;

	/// <summary>
	/// This is a static property rather than a const, but updatePose reads it exactly like the
	/// neighbouring constants.
	/// </summary>
	public static float TORSO_DJOINT_FREQ_FORWARD { get { return 4.0131f; } }
  public const float WAIST_DJOINT_DIST_FORWARD = 6.903600f;
	public const float WAIST_DJOINT_FREQ_FORWARD = 6.0f;
	
	public const float HEAD_RJOINT_LIMITMIN_FORWARD = -2.465753f;
	public const float HEAD_RJOINT_LIMITMAX_FORWARD = 7.91738f;
	/// <summary>
	/// Min and max are equal, so at poseValue_ = 1 the elbow range passed to setMinLimit2 collapses
	/// to the single value 0.
	/// </summary>
	public const float ELBOW_RJOINT_LIMITMIN_FORWARD = 0.0f;
	public const float ELBOW_RJOINT_LIMITMAX_FORWARD = 0.0f;
	public const float KNEE_RJOINT_LIMITMIN_FORWARD = 70.6336f;
	public const float KNEE_RJOINT_LIMITMAX_FORWARD = 90.6336f;
	public const float FOOT_RJOINT_LIMITMIN_FORWARD = 6.9542f;
	public const float FOOT_RJOINT_LIMITMAX_FORWARD = 6.9542f;



    /// <summary>
    /// BACKWARD table, the value each joint reaches when poseValue_ = -1. Head and elbow use equal
    /// min and max, so at full backward pose each range narrows to one angle.
    /// </summary>
    public const float HEAD_DJOINT_DIST_BACKWARD = 8.029217f;
	public const float HEAD_DJOINT_FREQ_BACKWARD = 4.32f;
	public const float TORSO_DJOINT_DIST_BACKWARD = 1.854666f;
	public const float TORSO_DJOINT_FREQ_BACKWARD = 6.630224f;
	public const float WAIST_DJOINT_DIST_BACKWARD = 0.0f;
	public const float WAIST_DJOINT_FREQ_BACKWARD = 8.0f;
	
	public const float HEAD_RJOINT_LIMITMIN_BACKWARD = -40.0f;
	public const float HEAD_RJOINT_LIMITMAX_BACKWARD = -40.0f;
	public const float ELBOW_RJOINT_LIMITMIN_BACKWARD = -70.0f;
	public const float ELBOW_RJOINT_LIMITMAX_BACKWARD = -70.0f;
	public const float KNEE_RJOINT_LIMITMIN_BACKWARD = -60.0f;
	public const float KNEE_RJOINT_LIMITMAX_BACKWARD = 78.0f;
	public const float FOOT_RJOINT_LIMITMIN_BACKWARD = -98.26413f;
	public const float FOOT_RJOINT_LIMITMAX_BACKWARD = 10.92252f;

    /// <summary>
    /// The forces and fields are set only when base.init() returns non-null. The method returns
    /// this in either case.
    /// </summary>
    public override object init()
    {
        if (base.init() != null)
        {
            @global.CCLOG( "Initializing Moto!");

            this.centerForce_ = Moto.BIKE_CENTER_FORCE;
            this.wheelForce_ = Moto.BIKE_WHEEL_FORCE;

            this.powerCenterX_ = 0.0f;
            this.powerCenterY_ = 0.0f;

            this.light1_ = null;
        }

        return this;
    }

    /// <summary>
    /// Both the elbow and knee motors are enabled, but only the elbow gets a speed here. The knee
    /// motor runs at whatever speed it already has.
    /// </summary>
    public override void enablePush()
    {
        b2RevoluteJoint joint;
        b2RevoluteJoint kneeJoint;

        joint = (b2RevoluteJoint)( this.revJointElbow_.revoluteJoint());
        joint.EnableMotor(true);
        kneeJoint = (b2RevoluteJoint)(this.revJointKnee_.revoluteJoint());
        kneeJoint.EnableMotor(true);
        float speed = -10.0f;
        joint.SetMotorSpeed(speed);
    }

    /// <summary>
    /// Switches off both motors that enablePush turned on. forwardPush calls it when backGround_ is
    /// false, and backwardPush and pushRelease always call it.
    /// </summary>
    public override void disablePush()
    {
        b2RevoluteJoint joint;

        joint = (b2RevoluteJoint)(this.revJointElbow_.revoluteJoint());
        joint.EnableMotor(false);
        joint = (b2RevoluteJoint)(this.revJointKnee_.revoluteJoint());
        joint.EnableMotor(false);

    }

    /// <summary>
    /// The motors run only while backGround_ is true. Otherwise a forward push turns them off, just
    /// like a release does.
    /// </summary>
    public override void forwardPush()
    {
        if (backGround_)
            enablePush();
        else
            disablePush();
    }
	public override void backwardPush()
	{
		disablePush();
	}
	public override void pushRelease()
    {
        disablePush();
    }
    /// <summary>
    /// Turns the damper sprite to the center body's angle, converted from radians to degrees, and
    /// moves it to the front wheel body's position converted by b2VectorToccp. Once exploded_ is
    /// set, the sprite is left where it is.
    /// </summary>
    public override void updateMotoDamper()
    {
        if (exploded_)
            return;
        b2Body body;
        b2Body bodyD;
        float bodyAngle;
        b2Vec2 bPosition;
        body = motoCenter_.body();
        bodyD = frontWheel_.body();
        bodyAngle = body.GetAngle();
        ((CCNode)frontDampSprite_).setRotation(global.CC_RADIANS_TO_DEGREES(bodyAngle));
        bPosition = bodyD.GetPosition();
        ((CCNode)frontDampSprite_).setPosition(Entity.b2VectorToccp(bPosition));
    }
    /// <summary>
    /// base.update runs first, so the damper is placed from the bodies after the base step rather
    /// than before it.
    /// </summary>
    public override void update(float dt)
    {
        
        base.update(dt);
        updateMotoDamper();
    }
    /// <summary>
    /// Applies the NORMAL table directly, giving the same result as updatePose with poseValue_ = 0
    /// except for the knee limits. Here both knee joints get -47 to 79.6 instead of the table's
    /// -55.4792 to 25.
    /// </summary>
    public override void releasePose()
    {

		float headJointDist = Moto.HEAD_DJOINT_DIST_NORMAL;
		float torsoJointDist = Moto.TORSO_DJOINT_DIST_NORMAL;
		float waistJointDist = Moto.WAIST_DJOINT_DIST_NORMAL;
        
		float headJointFreq = Moto.HEAD_DJOINT_FREQ_NORMAL;
		float torsoJointFreq = Moto.TORSO_DJOINT_FREQ_NORMAL;
		float waistJointFreq = Moto.WAIST_DJOINT_FREQ_NORMAL;

		float headJointMin = Moto.HEAD_RJOINT_LIMITMIN_NORMAL;
		float headJointMax = Moto.HEAD_RJOINT_LIMITMAX_NORMAL;
		float elbowJointMin = Moto.ELBOW_RJOINT_LIMITMIN_NORMAL;
		float elbowJointMax = Moto.ELBOW_RJOINT_LIMITMAX_NORMAL;
		float kneeJointMin = -47.0f;
		float kneeJointMax = 79.6f;
		float footJointMin = Moto.FOOT_RJOINT_LIMITMIN_NORMAL;
		float footJointMax = Moto.FOOT_RJOINT_LIMITMAX_NORMAL;
		
        this.dJointHead_.setLength          (headJointDist * this.scale_p);
        this.dJointTorso_.setLength         (torsoJointDist * this.scale_p);
        this.dJointWaist_.setLength         (waistJointDist * this.scale_p);
		
        this.dJointHead_.setFrequency       (headJointFreq * this.scale_p);
        this.dJointTorso_.setFrequency      (torsoJointFreq * this.scale_p);
        this.dJointWaist_.setFrequency      (waistJointFreq * this.scale_p);

		this.revJointHead_.setMinLimit2     (headJointMin, headJointMax);
		this.revJointElbow_.setMinLimit2    (elbowJointMin, elbowJointMax);
		this.revJointKnee_.setMinLimit2     (kneeJointMin, kneeJointMax);
		this.revJointKnee2_.setMinLimit2    (kneeJointMin, kneeJointMax);
		this.revJointFoot1_.setMinLimit2    (footJointMin, footJointMax);
		this.revJointFoot2_.setMinLimit2    (footJointMin, footJointMax);
    }

    public override void updatePose()
    {
		float headJointDist;
		float torsoJointDist;
		float waistJointDist;

		float headJointFreq;
		float torsoJointFreq;
		float waistJointFreq;
		
		float headJointMin;
		float headJointMax;
		float elbowJointMin;
		float elbowJointMax;
		float kneeJointMin;
		float kneeJointMax;
		float footJointMin;
		float footJointMax;
		
        // When p = poseValue_ > 0, each value is N - (N - F) * p, a straight line from NORMAL at p
        // = 0 to FORWARD at p = 1. For example, at p = 0.5 the head distance is 9 - (9 - 5) * 0.5
        // = 7. No clamp is applied, so p above 1 moves past the FORWARD values.
        if (this.poseValue_ > 0)
		{
			headJointDist = Moto.HEAD_DJOINT_DIST_NORMAL - (Moto.HEAD_DJOINT_DIST_NORMAL - Moto.HEAD_DJOINT_DIST_FORWARD) * this.poseValue_;
			torsoJointDist = Moto.TORSO_DJOINT_DIST_NORMAL - (Moto.TORSO_DJOINT_DIST_NORMAL - Moto.TORSO_DJOINT_DIST_FORWARD) * this.poseValue_;
			waistJointDist = Moto.WAIST_DJOINT_DIST_NORMAL - (Moto.WAIST_DJOINT_DIST_NORMAL - Moto.WAIST_DJOINT_DIST_FORWARD) * this.poseValue_;
			
			headJointFreq = Moto.HEAD_DJOINT_FREQ_NORMAL - (Moto.HEAD_DJOINT_FREQ_NORMAL - Moto.HEAD_DJOINT_FREQ_FORWARD) * this.poseValue_;
			torsoJointFreq = Moto.TORSO_DJOINT_FREQ_NORMAL - (Moto.TORSO_DJOINT_FREQ_NORMAL - Moto.TORSO_DJOINT_FREQ_FORWARD) * this.poseValue_;
			waistJointFreq = Moto.WAIST_DJOINT_FREQ_NORMAL - (Moto.WAIST_DJOINT_FREQ_NORMAL - Moto.WAIST_DJOINT_FREQ_FORWARD) * this.poseValue_;

			headJointMin = Moto.HEAD_RJOINT_LIMITMIN_NORMAL - (Moto.HEAD_RJOINT_LIMITMIN_NORMAL - Moto.HEAD_RJOINT_LIMITMIN_FORWARD) * this.poseValue_;
			headJointMax = Moto.HEAD_RJOINT_LIMITMAX_NORMAL - (Moto.HEAD_RJOINT_LIMITMAX_NORMAL - Moto.HEAD_RJOINT_LIMITMAX_FORWARD) * this.poseValue_;
			elbowJointMin = Moto.ELBOW_RJOINT_LIMITMIN_NORMAL - (Moto.ELBOW_RJOINT_LIMITMIN_NORMAL - Moto.ELBOW_RJOINT_LIMITMIN_FORWARD) * this.poseValue_;
			elbowJointMax = Moto.ELBOW_RJOINT_LIMITMAX_NORMAL - (Moto.ELBOW_RJOINT_LIMITMAX_NORMAL - Moto.ELBOW_RJOINT_LIMITMAX_FORWARD) * this.poseValue_;
			kneeJointMin = Moto.KNEE_RJOINT_LIMITMIN_NORMAL - (Moto.KNEE_RJOINT_LIMITMIN_NORMAL - Moto.KNEE_RJOINT_LIMITMIN_FORWARD) * this.poseValue_;
			kneeJointMax = Moto.KNEE_RJOINT_LIMITMAX_NORMAL - (Moto.KNEE_RJOINT_LIMITMAX_NORMAL - Moto.KNEE_RJOINT_LIMITMAX_FORWARD) * this.poseValue_;
			footJointMin = Moto.FOOT_RJOINT_LIMITMIN_NORMAL - (Moto.FOOT_RJOINT_LIMITMIN_NORMAL - Moto.FOOT_RJOINT_LIMITMIN_FORWARD) * this.poseValue_;
			footJointMax = Moto.FOOT_RJOINT_LIMITMAX_NORMAL - (Moto.FOOT_RJOINT_LIMITMAX_NORMAL - Moto.FOOT_RJOINT_LIMITMAX_FORWARD) * this.poseValue_;
		}
        else
        {
			// This branch covers p <= 0. Multiplying by -1 turns p into the weight |p| toward
			// BACKWARD, and p = 0 gives exactly NORMAL. For example, at p = -0.5 the head distance
			// is 9 - (9 - 8.029217) * 0.5 ≈ 8.5146. At p = -1 the waist distance reaches 0.
			headJointDist = Moto.HEAD_DJOINT_DIST_NORMAL - (Moto.HEAD_DJOINT_DIST_NORMAL - Moto.HEAD_DJOINT_DIST_BACKWARD) * -1.0f * this.poseValue_;
			torsoJointDist = Moto.TORSO_DJOINT_DIST_NORMAL - (Moto.TORSO_DJOINT_DIST_NORMAL - Moto.TORSO_DJOINT_DIST_BACKWARD) * -1.0f * this.poseValue_;
			waistJointDist = Moto.WAIST_DJOINT_DIST_NORMAL - (Moto.WAIST_DJOINT_DIST_NORMAL - Moto.WAIST_DJOINT_DIST_BACKWARD) * -1.0f * this.poseValue_;
			
			headJointFreq = Moto.HEAD_DJOINT_FREQ_NORMAL - (Moto.HEAD_DJOINT_FREQ_NORMAL - Moto.HEAD_DJOINT_FREQ_BACKWARD) * -1.0f * this.poseValue_;
			torsoJointFreq = Moto.TORSO_DJOINT_FREQ_NORMAL - (Moto.TORSO_DJOINT_FREQ_NORMAL - Moto.TORSO_DJOINT_FREQ_BACKWARD) * -1.0f * this.poseValue_;
			waistJointFreq = Moto.WAIST_DJOINT_FREQ_NORMAL - (Moto.WAIST_DJOINT_FREQ_NORMAL - Moto.WAIST_DJOINT_FREQ_BACKWARD) * -1.0f * this.poseValue_;

			headJointMin = Moto.HEAD_RJOINT_LIMITMIN_NORMAL - (Moto.HEAD_RJOINT_LIMITMIN_NORMAL - Moto.HEAD_RJOINT_LIMITMIN_BACKWARD) * -1.0f * this.poseValue_;
			headJointMax = Moto.HEAD_RJOINT_LIMITMAX_NORMAL - (Moto.HEAD_RJOINT_LIMITMAX_NORMAL - Moto.HEAD_RJOINT_LIMITMAX_BACKWARD) * -1.0f * this.poseValue_;
			elbowJointMin = Moto.ELBOW_RJOINT_LIMITMIN_NORMAL - (Moto.ELBOW_RJOINT_LIMITMIN_NORMAL - Moto.ELBOW_RJOINT_LIMITMIN_BACKWARD) * -1.0f * this.poseValue_;
			elbowJointMax = Moto.ELBOW_RJOINT_LIMITMAX_NORMAL - (Moto.ELBOW_RJOINT_LIMITMAX_NORMAL - Moto.ELBOW_RJOINT_LIMITMAX_BACKWARD) * -1.0f * this.poseValue_;
			kneeJointMin = Moto.KNEE_RJOINT_LIMITMIN_NORMAL - (Moto.KNEE_RJOINT_LIMITMIN_NORMAL - Moto.KNEE_RJOINT_LIMITMIN_BACKWARD) * -1.0f * this.poseValue_;
			kneeJointMax = Moto.KNEE_RJOINT_LIMITMAX_NORMAL - (Moto.KNEE_RJOINT_LIMITMAX_NORMAL - Moto.KNEE_RJOINT_LIMITMAX_BACKWARD) * -1.0f * this.poseValue_;
			footJointMin = Moto.FOOT_RJOINT_LIMITMIN_NORMAL - (Moto.FOOT_RJOINT_LIMITMIN_NORMAL - Moto.FOOT_RJOINT_LIMITMIN_BACKWARD) * -1.0f * this.poseValue_;
			footJointMax = Moto.FOOT_RJOINT_LIMITMAX_NORMAL - (Moto.FOOT_RJOINT_LIMITMAX_NORMAL - Moto.FOOT_RJOINT_LIMITMAX_BACKWARD) * -1.0f * this.poseValue_;
        }
		
        // Only lengths and frequencies are scaled by scale_p. Both branches feed the same calls
        // below.
        this.dJointHead_.setLength          (headJointDist * this.scale_p);
        this.dJointTorso_.setLength         (torsoJointDist * this.scale_p);
        this.dJointWaist_.setLength         (waistJointDist * this.scale_p);
		
        this.dJointHead_.setFrequency       (headJointFreq * this.scale_p);
        this.dJointTorso_.setFrequency      (torsoJointFreq * this.scale_p);
        this.dJointWaist_.setFrequency      (waistJointFreq * this.scale_p);

		this.revJointHead_.setMinLimit2     (headJointMin, headJointMax);
		this.revJointElbow_.setMinLimit2    (elbowJointMin, elbowJointMax);
		this.revJointKnee_.setMinLimit2     (kneeJointMin, kneeJointMax);
		// The second knee joint gets the same limits as the first one.
		this.revJointKnee2_.setMinLimit2    (kneeJointMin, kneeJointMax);
		this.revJointFoot1_.setMinLimit2    (footJointMin, footJointMax);
		this.revJointFoot2_.setMinLimit2    (footJointMin, footJointMax);
    }

    /// <summary>
    /// Marks the bike as outlined and outlines seven sprites. It then tints sixteen body and bike
    /// sprites with one grey, RGB 39,39,39.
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
        ccColor3B color = new ccColor3B((byte)39, (byte)39, (byte)39);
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
    public override void loadMotoParts()
    {

        base.loadMotoParts();
    }

    /// <summary>
    /// The parts are loaded before base.loadEntity runs. The engine sound is then loaded and
    /// started whatever the base returns, and that base result is what the method returns.
    /// </summary>
    public override bool loadEntity()
    {
        @global.CCLOG("Loading moto entity... (%@)", this);
        this.loadMotoParts();
        bool res = base.loadEntity();
        // The started instance is not kept here. unloadEntity releases it through
        // unloadSoundsBike.
        FMOD.Studio.EventInstance sound = @global.MANAGER.soundManager().loadSoundsBike("Engine1");
        sound.start();
        return res;
    }

    /// <summary>
    /// Stops and releases the bike sounds and disables the light before the base unload runs.
    /// </summary>
    public override void unloadEntity()
    {
        @global.MANAGER.soundManager().unloadSoundsBike();
        this.disableLight(null);
        base.unloadEntity();
    }

    /// <summary>
    /// Clears dead_ and resets the density using Bike.NITRO_CONSUME_RATE as the value. The damper
    /// is re-placed from the bodies as they are before base.rewind runs.
    /// </summary>
    public override void rewind(int steps)
    {
        this.dead_ = false;
        this.setMotoDensity(Bike.NITRO_CONSUME_RATE);
        this.updateMotoDamper();
        base.rewind(steps);
    }

    /// <summary>
    /// As in rewind, the damper is placed before base.forward steps the bodies.
    /// </summary>
    public override void forward(int steps)
    {
        this.updateMotoDamper();
        base.forward(steps);
    }
}
