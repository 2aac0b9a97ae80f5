/// <summary>
/// Bike whose rider posture comes from three tuned joint sets: NORMAL, FORWARD and BACKWARD
/// constants for the head, torso and waist distance joints and for the head, elbow, knee and foot
/// revolute limits. updatePose blends linearly between NORMAL and one of the other sets by
/// poseValue_, and releasePose snaps back to the NORMAL set. forwardPush drives the elbow and knee
/// motors only while backGround_ is set. The front damper sprite is placed on the front wheel and
/// turned with the chassis on update, rewind and forward. applyPack2Effect gives the rider and bike
/// a dark, outlined look.
/// </summary>
public class XtremeBike : BikeCommon1
{
    /// <summary>
    /// Copied into centerForce_ and wheelForce_ by init.
    /// </summary>
    public const float BIKE_CENTER_FORCE = 0.9f;
    public const float BIKE_WHEEL_FORCE = 0.9f;
    /// <summary>
    /// Rest pose; updatePose returns exactly these values when poseValue_ is 0.
    /// </summary>
    public const float HEAD_DJOINT_DIST_NORMAL = 11.238f;
    public const float HEAD_DJOINT_FREQ_NORMAL = 4.32f;
    public const float TORSO_DJOINT_DIST_NORMAL = 4.983f;
    public const float TORSO_DJOINT_FREQ_NORMAL = 6.630224f;
    public const float WAIST_DJOINT_DIST_NORMAL = 6.042f;
    public const float WAIST_DJOINT_FREQ_NORMAL = 6.935765f;
    public const float HEAD_RJOINT_LIMITMIN_NORMAL = 2.966609f;
    public const float HEAD_RJOINT_LIMITMAX_NORMAL = 9.400685f;
    public const float ELBOW_RJOINT_LIMITMIN_NORMAL = -40.97389f;
    public const float ELBOW_RJOINT_LIMITMAX_NORMAL = 60;
    public const float KNEE_RJOINT_LIMITMIN_NORMAL = -55.4792f;
    public const float KNEE_RJOINT_LIMITMAX_NORMAL = 25;
    public const float FOOT_RJOINT_LIMITMIN_NORMAL = -7.76f;
    public const float FOOT_RJOINT_LIMITMAX_NORMAL = 50;
    /// <summary>
    /// Pose reached when poseValue_ is 1. Knee and foot have equal min and max here, so each
    /// allowed range is a single angle.
    /// </summary>
    public const float HEAD_DJOINT_DIST_FORWARD = 11.85841f;
    public const float HEAD_DJOINT_FREQ_FORWARD = 4.32f;
    public const float TORSO_DJOINT_DIST_FORWARD = 6.963827f;
    public const float TORSO_DJOINT_FREQ_FORWARD = 4.0131f;
    public const float WAIST_DJOINT_DIST_FORWARD = 12.45024f;
    public const float WAIST_DJOINT_FREQ_FORWARD = 4.274458f;
    public const float HEAD_RJOINT_LIMITMIN_FORWARD = -2.465753f;
    public const float HEAD_RJOINT_LIMITMAX_FORWARD = 7.91738f;
    public const float ELBOW_RJOINT_LIMITMIN_FORWARD = 56.71233f;
    public const float ELBOW_RJOINT_LIMITMAX_FORWARD = 70;
    public const float KNEE_RJOINT_LIMITMIN_FORWARD = 64.61f;
    public const float KNEE_RJOINT_LIMITMAX_FORWARD = 64.61f;
    public const float FOOT_RJOINT_LIMITMIN_FORWARD = 6.9542f;
    public const float FOOT_RJOINT_LIMITMAX_FORWARD = 6.9542f;
    /// <summary>
    /// Pose reached when poseValue_ is -1. Head and elbow have equal min and max here.
    /// </summary>
    public const float HEAD_DJOINT_DIST_BACKWARD = 13.59f;
    public const float HEAD_DJOINT_FREQ_BACKWARD = 4.32f;
    public const float TORSO_DJOINT_DIST_BACKWARD = 3.8f;
    public const float TORSO_DJOINT_FREQ_BACKWARD = 6.630224f;
    public const float WAIST_DJOINT_DIST_BACKWARD = 3.229f;
    public const float WAIST_DJOINT_FREQ_BACKWARD = 6.935765f;
    public const float HEAD_RJOINT_LIMITMIN_BACKWARD = -23.52098f;
    public const float HEAD_RJOINT_LIMITMAX_BACKWARD = -23.52098f;
    public const float ELBOW_RJOINT_LIMITMIN_BACKWARD = -59.4f;
    public const float ELBOW_RJOINT_LIMITMAX_BACKWARD = -59.4f;
    public const float KNEE_RJOINT_LIMITMIN_BACKWARD = -55;
    public const float KNEE_RJOINT_LIMITMAX_BACKWARD = 100;
    public const float FOOT_RJOINT_LIMITMIN_BACKWARD = -10;
    public const float FOOT_RJOINT_LIMITMAX_BACKWARD = 10.92252f;


    /// <summary>
    /// The forces are assigned after base.init returns, so they replace any values set there.
    /// </summary>
    public override object init()
    {
        if (base.init() != null)
        {

            @global.CCLOG("Initializing XtremeBike!");

            this.centerForce_ = XtremeBike.BIKE_CENTER_FORCE;
            this.wheelForce_ = XtremeBike.BIKE_WHEEL_FORCE;
            this.lightPos_ = new CGPoint(0 + 120, XtremeBike.KNEE_RJOINT_LIMITMAX_BACKWARD);
        }
        
        return this;
    }

    /// <summary>
    /// Turns on both the elbow and knee motors but gives a speed only to the elbow motor. The
    /// motors stay on until disablePush.
    /// </summary>
    public override void enablePush()
    {
        b2RevoluteJoint revoluteJoint1 = this.revJointElbow_.revoluteJoint();
        revoluteJoint1.EnableMotor(true);

        b2RevoluteJoint revoluteJoint2 = this.revJointKnee_.revoluteJoint();
        revoluteJoint2.EnableMotor(true);

        float damping = XtremeBike.FOOT_RJOINT_LIMITMIN_BACKWARD;
        revoluteJoint1.SetMotorSpeed(damping);
    }

    /// <summary>
    /// Turns both motors off without clearing the elbow speed; the next enablePush sets the speed
    /// again.
    /// </summary>
    public override void disablePush()
    {
        b2RevoluteJoint revoluteJoint1 = this.revJointElbow_.revoluteJoint();
        revoluteJoint1.EnableMotor(false);

        b2RevoluteJoint revoluteJoint2 = this.revJointKnee_.revoluteJoint();
        revoluteJoint2.EnableMotor(false);
    }

    /// <summary>
    /// Drives the motors only while backGround_ is true. Once the flag clears, the next forwardPush
    /// turns them off.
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
    /// Backward push and release both only turn the motors off.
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
    /// Places the damper sprite at the front wheel body's position and turns it by the chassis body
    /// angle, converted from radians to degrees. The sprite therefore follows the chassis pitch
    /// rather than the wheel's spin.
    /// </summary>
    public override void updateMotoDamper()
    {
        b2Body body = this.motoCenter_.body();
        b2Body frontbody = this.frontWheel_.body();

        float angle = body.GetAngle();

        this.frontDampSprite_.setRotation(@global.CC_RADIANS_TO_DEGREES(angle));
        this.frontDampSprite_.setPosition(Entity.b2VectorToccp(frontbody.GetPosition()));
    }

    /// <summary>
    /// The damper is set after base.update, so it uses the body state as base.update left it.
    /// </summary>
    public override void update(float dt)
    {
        base.update(dt);

        this.updateMotoDamper();
    }


    /// <summary>
    /// Gives the same values updatePose gives at poseValue_ 0, except the knee limits, which are
    /// -47 and 79.6 here instead of the NORMAL knee constants. Both knees share one limit pair, and
    /// so do both feet.
    /// </summary>
    public override void releasePose()
    {
        float headDistance = XtremeBike.HEAD_DJOINT_DIST_NORMAL;
        float torsoDistance = XtremeBike.TORSO_DJOINT_DIST_NORMAL;
        float waistDistance = XtremeBike.WAIST_DJOINT_DIST_NORMAL;

        float headFrequency = XtremeBike.HEAD_DJOINT_FREQ_NORMAL;
        float torsoFrequency = XtremeBike.TORSO_DJOINT_FREQ_NORMAL;
        float waistFrequency = XtremeBike.WAIST_DJOINT_FREQ_NORMAL;

        float headMin = XtremeBike.HEAD_RJOINT_LIMITMIN_NORMAL;
        float headMax = XtremeBike.HEAD_RJOINT_LIMITMAX_NORMAL;

        float elbowMin = XtremeBike.ELBOW_RJOINT_LIMITMIN_NORMAL;
        float elbowMax = XtremeBike.ELBOW_RJOINT_LIMITMAX_NORMAL;

        float kneeMin = -47;
        float kneeMax = 79.6f;
        float footMin = XtremeBike.FOOT_RJOINT_LIMITMIN_NORMAL;
        float footMax = XtremeBike.FOOT_RJOINT_LIMITMAX_NORMAL;

        this.dJointHead_.setLength(headDistance * this.scale_p);
        this.dJointTorso_.setLength(torsoDistance * this.scale_p);
        this.dJointWaist_.setLength(waistDistance * this.scale_p);

        this.dJointHead_.setFrequency(headFrequency * this.scale_p);
        this.dJointTorso_.setFrequency(torsoFrequency * this.scale_p);
        this.dJointWaist_.setFrequency(waistFrequency * this.scale_p);

        this.revJointHead_.setMinLimit2(headMin, headMax);
        this.revJointElbow_.setMinLimit2(elbowMin, elbowMax);
        this.revJointKnee_.setMinLimit2(kneeMin, kneeMax);
        this.revJointKnee2_.setMinLimit2(kneeMin, kneeMax);
        this.revJointFoot1_.setMinLimit2(footMin, footMax);
        this.revJointFoot2_.setMinLimit2(footMin, footMax);
    }

    /// <summary>
    /// Linear blend: value = NORMAL - (NORMAL - target) * t. When poseValue_ is positive, target is
    /// FORWARD and t = poseValue_; otherwise target is BACKWARD and t = -poseValue_. Forward
    /// example at 0.5: head distance is 11.238 - (11.238 - 11.85841) * 0.5 = 11.548205. Backward
    /// example at -0.5: torso distance is 4.983 - (4.983 - 3.8) * 0.5 = 4.3915.
    /// </summary>
    public override void updatePose()
    {
        float headDistance, torsoDistance, waistDistance;
        float headFrequency, torsoFrequency, waistFrequency;
        float headMin, headMax;
        float elbowMin, elbowMax;
        float kneeMin, kneeMax;
        float footMin, footMax;

        // A poseValue_ of exactly 0 takes the else branch, where every blend term is zero, giving
        // the NORMAL set.
        if (this.poseValue_ > 0)
        {

            headDistance = XtremeBike.HEAD_DJOINT_DIST_NORMAL - (XtremeBike.HEAD_DJOINT_DIST_NORMAL - XtremeBike.HEAD_DJOINT_DIST_FORWARD) * this.poseValue_;
            torsoDistance = XtremeBike.TORSO_DJOINT_DIST_NORMAL - (XtremeBike.TORSO_DJOINT_DIST_NORMAL - XtremeBike.TORSO_DJOINT_DIST_FORWARD) * this.poseValue_;
            waistDistance = XtremeBike.WAIST_DJOINT_DIST_NORMAL - (XtremeBike.WAIST_DJOINT_DIST_NORMAL - XtremeBike.WAIST_DJOINT_DIST_FORWARD) * this.poseValue_;

            // The head frequency term is multiplied by zero, so the head spring keeps its NORMAL
            // frequency in forward poses while torso and waist frequencies blend.
            headFrequency = XtremeBike.HEAD_DJOINT_FREQ_NORMAL + 0.0f * this.poseValue_;
            torsoFrequency = XtremeBike.TORSO_DJOINT_FREQ_NORMAL - (XtremeBike.TORSO_DJOINT_FREQ_NORMAL - XtremeBike.TORSO_DJOINT_FREQ_FORWARD) * this.poseValue_;
            waistFrequency = XtremeBike.WAIST_DJOINT_FREQ_NORMAL - (XtremeBike.WAIST_DJOINT_FREQ_NORMAL - XtremeBike.WAIST_DJOINT_FREQ_FORWARD) * this.poseValue_;

            headMin = XtremeBike.HEAD_RJOINT_LIMITMIN_NORMAL - (XtremeBike.HEAD_RJOINT_LIMITMIN_NORMAL - XtremeBike.HEAD_RJOINT_LIMITMIN_FORWARD) * this.poseValue_;
            headMax = XtremeBike.HEAD_RJOINT_LIMITMAX_NORMAL - (XtremeBike.HEAD_RJOINT_LIMITMAX_NORMAL - XtremeBike.HEAD_RJOINT_LIMITMAX_FORWARD) * this.poseValue_;

            elbowMin = XtremeBike.ELBOW_RJOINT_LIMITMIN_NORMAL - (XtremeBike.ELBOW_RJOINT_LIMITMIN_NORMAL - XtremeBike.ELBOW_RJOINT_LIMITMIN_FORWARD) * this.poseValue_;
            elbowMax = XtremeBike.ELBOW_RJOINT_LIMITMAX_NORMAL - (XtremeBike.ELBOW_RJOINT_LIMITMAX_NORMAL - XtremeBike.ELBOW_RJOINT_LIMITMAX_FORWARD) * this.poseValue_;

            kneeMin = XtremeBike.KNEE_RJOINT_LIMITMIN_NORMAL - (XtremeBike.KNEE_RJOINT_LIMITMIN_NORMAL - XtremeBike.KNEE_RJOINT_LIMITMIN_FORWARD) * this.poseValue_;
            kneeMax = XtremeBike.KNEE_RJOINT_LIMITMAX_NORMAL - (XtremeBike.KNEE_RJOINT_LIMITMAX_NORMAL - XtremeBike.KNEE_RJOINT_LIMITMAX_FORWARD) * this.poseValue_;

            footMin = XtremeBike.FOOT_RJOINT_LIMITMIN_NORMAL - (XtremeBike.FOOT_RJOINT_LIMITMIN_NORMAL - XtremeBike.FOOT_RJOINT_LIMITMIN_FORWARD) * this.poseValue_;
            footMax = XtremeBike.FOOT_RJOINT_LIMITMAX_NORMAL - (XtremeBike.FOOT_RJOINT_LIMITMAX_NORMAL - XtremeBike.FOOT_RJOINT_LIMITMAX_FORWARD) * this.poseValue_;

        }
        else
        {
            // Multiplying by -1 turns the negative poseValue_ into a positive weight. At -1 the
            // result equals the BACKWARD constant, e.g. waist distance 6.042 - (6.042 - 3.229) * 1
            // = 3.229.
            headDistance = XtremeBike.HEAD_DJOINT_DIST_NORMAL - (XtremeBike.HEAD_DJOINT_DIST_NORMAL - XtremeBike.HEAD_DJOINT_DIST_BACKWARD) * this.poseValue_ * -1;
            torsoDistance = XtremeBike.TORSO_DJOINT_DIST_NORMAL - (XtremeBike.TORSO_DJOINT_DIST_NORMAL - XtremeBike.TORSO_DJOINT_DIST_BACKWARD) * this.poseValue_ * -1;
            waistDistance = XtremeBike.WAIST_DJOINT_DIST_NORMAL - (XtremeBike.WAIST_DJOINT_DIST_NORMAL - XtremeBike.WAIST_DJOINT_DIST_BACKWARD) * this.poseValue_ * -1;

            // All three frequencies stay at NORMAL in backward poses because each blend term is
            // multiplied by zero.
            headFrequency = XtremeBike.HEAD_DJOINT_FREQ_NORMAL - 0.0f * this.poseValue_ * -1;
            torsoFrequency = XtremeBike.TORSO_DJOINT_FREQ_NORMAL - 0.0f * this.poseValue_ * -1;
            waistFrequency = XtremeBike.WAIST_DJOINT_FREQ_NORMAL - 0.0f * this.poseValue_ * -1;

            headMin = XtremeBike.HEAD_RJOINT_LIMITMIN_NORMAL - (XtremeBike.HEAD_RJOINT_LIMITMIN_NORMAL - XtremeBike.HEAD_RJOINT_LIMITMIN_BACKWARD) * this.poseValue_ * -1;
            headMax = XtremeBike.HEAD_RJOINT_LIMITMAX_NORMAL - (XtremeBike.HEAD_RJOINT_LIMITMAX_NORMAL - XtremeBike.HEAD_RJOINT_LIMITMAX_BACKWARD) * this.poseValue_ * -1;

            elbowMin = XtremeBike.ELBOW_RJOINT_LIMITMIN_NORMAL - (XtremeBike.ELBOW_RJOINT_LIMITMIN_NORMAL - XtremeBike.ELBOW_RJOINT_LIMITMIN_BACKWARD) * this.poseValue_ * -1;
            elbowMax = XtremeBike.ELBOW_RJOINT_LIMITMAX_NORMAL - (XtremeBike.ELBOW_RJOINT_LIMITMAX_NORMAL - XtremeBike.ELBOW_RJOINT_LIMITMAX_BACKWARD) * this.poseValue_ * -1;

            kneeMin = XtremeBike.KNEE_RJOINT_LIMITMIN_NORMAL - (XtremeBike.KNEE_RJOINT_LIMITMIN_NORMAL - XtremeBike.KNEE_RJOINT_LIMITMIN_BACKWARD) * this.poseValue_ * -1;
            kneeMax = XtremeBike.KNEE_RJOINT_LIMITMAX_NORMAL - (XtremeBike.KNEE_RJOINT_LIMITMAX_NORMAL - XtremeBike.KNEE_RJOINT_LIMITMAX_BACKWARD) * this.poseValue_ * -1;

            footMin = XtremeBike.FOOT_RJOINT_LIMITMIN_NORMAL - (XtremeBike.FOOT_RJOINT_LIMITMIN_NORMAL - XtremeBike.FOOT_RJOINT_LIMITMIN_BACKWARD) * this.poseValue_ * -1;
            footMax = XtremeBike.FOOT_RJOINT_LIMITMAX_NORMAL - (XtremeBike.FOOT_RJOINT_LIMITMAX_NORMAL - XtremeBike.FOOT_RJOINT_LIMITMAX_BACKWARD) * this.poseValue_ * -1;
        }

        // Every length and frequency is multiplied by scale_p before it reaches the joint; the
        // limit angles are passed unscaled.
        this.dJointHead_.setLength(headDistance * this.scale_p);
        this.dJointTorso_.setLength(torsoDistance * this.scale_p);
        this.dJointWaist_.setLength(waistDistance * this.scale_p);

        this.dJointHead_.setFrequency(headFrequency * this.scale_p);
        this.dJointTorso_.setFrequency(torsoFrequency * this.scale_p);
        this.dJointWaist_.setFrequency(waistFrequency * this.scale_p);

        this.revJointHead_.setMinLimit2(headMin, headMax);
        this.revJointElbow_.setMinLimit2(elbowMin, elbowMax);
        this.revJointKnee_.setMinLimit2(kneeMin, kneeMax);
        this.revJointKnee2_.setMinLimit2(kneeMin, kneeMax);
        this.revJointFoot1_.setMinLimit2(footMin, footMax);
        this.revJointFoot2_.setMinLimit2(footMin, footMax);
    }

    /// <summary>
    /// Seven sprites get an outline and sixteen get the dark tint (39, 39, 39). The upper arms,
    /// second lower arm, legs, damper and wheel holder are tinted but not outlined.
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
    /// The anchor (0.7, 0.2) is set before base.loadMotoParts. In cocos2d the anchor is the point
    /// placed by setPosition and the pivot for setRotation, which updateMotoDamper uses on this
    /// sprite.
    /// </summary>
    public override void loadMotoParts()
    {

        CCSprite dampSprite = this.frontDampSprite_.sprite();
        dampSprite.setAnchorPoint(new CGPoint(0.7f, 0.2f));
        base.loadMotoParts();
    }

    public override bool loadEntity()
    {
        @global.CCLOG("Loading moto entity... (%@)", this);
        this.loadMotoParts();
        bool ret = base.loadEntity();



        return ret;
    }
    

    public override void unloadEntity()
    {
        base.unloadEntity();
    }

    /// <summary>
    /// Clears dead_ and refreshes the damper sprite before base.rewind runs.
    /// </summary>
    public override void rewind(int steps)
    {
        this.dead_ = false;

        this.setMotoDensity(XtremeBike.NITRO_CONSUME_RATE);
        this.updateMotoDamper();

        base.rewind(steps);
    }

    public override void forward(int steps)
    {
        this.updateMotoDamper();
        base.forward(steps);
    }
}
