/// <summary>
/// Sets up a bike-and-rider rig that works like the plain bike but also carries a hat body, a hat
/// joint and a detection trigger, and uses its own pose tables. updatePose blends the rider joints
/// between a NORMAL table and a FORWARD or BACKWARD table by the sign of poseValue_, while
/// releasePose does nothing, so the last blended pose stays in place. setMotoDensity also changes
/// the hat's density and sets the hat's subtag to -1, and reset puts the subtag back to 0. update
/// unloads the hat joint while headHit_ is set. init subscribes levelFinished to "levelwin", and
/// that handler posts "a_pizzaDeliver" when the trigger holds exactly three contacts.
/// </summary>
public class MotoPizza: BikeCommon1
{
    /// <summary>
    /// Looked up by the name "hatJoint" in loadMotoParts. update unloads it on every frame while
    /// headHit_ is set.
    /// </summary>
    protected PhysicsRevoluteJoint hatJoint_;

    /// <summary>
    /// Looked up by the name "herohat". Its density follows the bike's in setMotoDensity.
    /// </summary>
    protected PhysicsObject heroHat_;

    /// <summary>
    /// Looked up by the name "pizzaDetectTrigger". levelFinished reads its contact count.
    /// </summary>
    protected Trigger pizzaDetectTrigger_;

    public const float BIKE_CENTER_FORCE = 1.8f;

    /// <summary>
    /// A wheel force of 0, stored into wheelForce_ by init.
    /// </summary>
    public const float BIKE_WHEEL_FORCE = 0f;

    /// <summary>
    /// NORMAL table, the pose at poseValue_ = 0. The elbow max below, 142.5899, gives a much wider
    /// elbow range than the plain bike's 25.5899.
    /// </summary>
    public const float HEAD_DJOINT_DIST_NORMAL = 8.309697f;

    public const float HEAD_DJOINT_FREQ_NORMAL = 5f;

    public const float TORSO_DJOINT_DIST_NORMAL = 3.551865f;

    public const float TORSO_DJOINT_FREQ_NORMAL = 3f;

    public const float WAIST_DJOINT_DIST_NORMAL = 3.069966f;

    public const float WAIST_DJOINT_FREQ_NORMAL = 7.984823f;

    public const float HEAD_RJOINT_LIMITMIN_NORMAL = 2.966609f;

    public const float HEAD_RJOINT_LIMITMAX_NORMAL = 9.400685f;

    public const float ELBOW_RJOINT_LIMITMIN_NORMAL = -40.97389f;

    public const float ELBOW_RJOINT_LIMITMAX_NORMAL = 142.5899f;

    public const float KNEE_RJOINT_LIMITMIN_NORMAL = -55.4792f;

    public const float KNEE_RJOINT_LIMITMAX_NORMAL = 25f;

    public const float FOOT_RJOINT_LIMITMIN_NORMAL = -97.78253f;

    public const float FOOT_RJOINT_LIMITMAX_NORMAL = 29.28082f;

    /// <summary>
    /// FORWARD table, the target values at poseValue_ = 1.
    /// </summary>
    public const float HEAD_DJOINT_DIST_FORWARD = 5f;

    public const float HEAD_DJOINT_FREQ_FORWARD = 3.070489f;

    public const float TORSO_DJOINT_DIST_FORWARD = 3f;

    public const float TORSO_DJOINT_FREQ_FORWARD = 3f;

    /// <summary>
    /// This returns the NORMAL value, so the term (N - F) * p is zero and the waist frequency stays
    /// 7.984823 for every p &gt;= 0.
    /// </summary>
    public static float WAIST_DJOINT_FREQ_FORWARD { get { return WAIST_DJOINT_FREQ_NORMAL; } }

    /// <summary>
    /// The forward knee limits are static properties, but updatePose reads them like constants.
    /// </summary>
    public static float KNEE_RJOINT_LIMITMIN_FORWARD { get { return 56.9435f; } }

    public static float KNEE_RJOINT_LIMITMAX_FORWARD { get { return 82.33305f; } }

    public const float WAIST_DJOINT_DIST_FORWARD = 4.870505f;

    public const float HEAD_RJOINT_LIMITMIN_FORWARD = -2.465753f;

    public const float HEAD_RJOINT_LIMITMAX_FORWARD = 7.91738f;

    /// <summary>
    /// Min and max are equal, so at full forward pose the elbow range narrows to -63.03082.
    /// </summary>
    public const float ELBOW_RJOINT_LIMITMIN_FORWARD = -63.03082f;

    public const float ELBOW_RJOINT_LIMITMAX_FORWARD = -63.03082f;

    public const float FOOT_RJOINT_LIMITMIN_FORWARD = 6.9542f;

    public const float FOOT_RJOINT_LIMITMAX_FORWARD = 6.9542f;

    /// <summary>
    /// BACKWARD table, the target values at poseValue_ = -1.
    /// </summary>
    public const float HEAD_DJOINT_DIST_BACKWARD = 9.08f;

    public const float HEAD_DJOINT_FREQ_BACKWARD = 4.32f;

    public const float TORSO_DJOINT_DIST_BACKWARD = 3.404f;

    public const float TORSO_DJOINT_FREQ_BACKWARD = 6.630224f;

    public const float WAIST_DJOINT_DIST_BACKWARD = 2.95f;

    public const float WAIST_DJOINT_FREQ_BACKWARD = 10f;

    public const float HEAD_RJOINT_LIMITMIN_BACKWARD = -23.52098f;

    public const float HEAD_RJOINT_LIMITMAX_BACKWARD = -23.52098f;

    public const float ELBOW_RJOINT_LIMITMIN_BACKWARD = -59.94863f;

    public const float ELBOW_RJOINT_LIMITMAX_BACKWARD = -56.8857f;

    public const float KNEE_RJOINT_LIMITMIN_BACKWARD = -55f;

    public const float KNEE_RJOINT_LIMITMAX_BACKWARD = 100f;

    public const float FOOT_RJOINT_LIMITMIN_BACKWARD = -98.26413f;

    public const float FOOT_RJOINT_LIMITMAX_BACKWARD = 10.92252f;

    /// <summary>
    /// The forces and the "levelwin" observer are set up only when base.init() returns non-null.
    /// The observer calls levelFinished.
    /// </summary>
    public override object init()
    {
        if (base.init() != null)
        {
            @global.CCLOG("Initializing MotoPizza!");
            this.centerForce_ = MotoPizza.BIKE_CENTER_FORCE;
            this.wheelForce_ = MotoPizza.BIKE_WHEEL_FORCE;
            NSNotificationCenter.defaultCenter().addObserver(this, new SEL("levelFinished"), "levelwin", null);
        }

        return this;
    }

    /// <summary>
    /// Enables both the elbow and knee motors, but sets a speed only on the elbow motor.
    /// </summary>
    public override void enablePush()
    {
        b2RevoluteJoint joint;
        b2RevoluteJoint kneeJoint;

        joint = (b2RevoluteJoint)(this.revJointElbow_.revoluteJoint());
        joint.EnableMotor(true);
        kneeJoint = (b2RevoluteJoint)(this.revJointKnee_.revoluteJoint());
        kneeJoint.EnableMotor(true);
        float speed = -10.0f;
        joint.SetMotorSpeed(speed);
    }

    /// <summary>
    /// Turns off both motors. backwardPush, pushRelease and forwardPush without backGround_ all
    /// come here.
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
    /// The motors run only while backGround_ is true.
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
    /// Places the damper sprite from the center body's angle, in degrees, and from the front wheel
    /// body's position. This version has no exploded_ check, so it runs on every call.
    /// </summary>
    public override void updateMotoDamper()
    {
        b2Body body = motoCenter_.body();
        b2Body bodyD = frontWheel_.body();
        float bodyAngle = body.GetAngle();
        ((CCNode)frontDampSprite_).setRotation(global.CC_RADIANS_TO_DEGREES(bodyAngle));
        b2Vec2 bPosition = bodyD.GetPosition();
        ((CCNode)frontDampSprite_).setPosition(Entity.b2VectorToccp(bPosition));
    }

    /// <summary>
    /// Only the first fixture from GetFixtureList gets the new density. ResetMassData is needed
    /// because in Box2D a density change does not alter the body's mass until mass data is
    /// recomputed. The hat's subtag is set to -1 before the base applies the density to the rest of
    /// the bike.
    /// </summary>
    public override void setMotoDensity(float density)
    {
        b2Body heroHatBody;
        b2Fixture fixHeroHat;
        heroHatBody = this.heroHat_.body();
        fixHeroHat = heroHatBody.GetFixtureList();
        fixHeroHat.SetDensity(density);
        heroHatBody.ResetMassData();
        this.heroHat_.setSubtag(-1);
        base.setMotoDensity(density);
    }

    /// <summary>
    /// Puts the hat's subtag back to 0, the counterpart of the -1 that setMotoDensity sets, then
    /// lets the base reset run.
    /// </summary>
    public override void reset()
    {
        this.heroHat_.setSubtag(0);
        base.reset();
    }

    /// <summary>
    /// While headHit_ is true, hatJoint_.unloadEntity() is called on every update, before the base
    /// step and the damper placement.
    /// </summary>
    public override void update(float dt)
    {
        if (this.headHit_)
            this.hatJoint_.unloadEntity();
        base.update(dt);
        updateMotoDamper();
    }

    /// <summary>
    /// Left empty, so releasing a pose keeps whatever limits and lengths the last updatePose set.
    /// </summary>
    public override void releasePose()
    {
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

        // Each value is N - (N - F) * p for p > 0. For example, at p = 0.5 the head distance is
        // 8.309697 - (8.309697 - 5) * 0.5 ≈ 6.6548. At p = 1 the elbow min is -40.97389 -
        // (-40.97389 + 63.03082) = -63.03082.
        if (this.poseValue_ > 0)
        {
            headJointDist = MotoPizza.HEAD_DJOINT_DIST_NORMAL - (MotoPizza.HEAD_DJOINT_DIST_NORMAL - MotoPizza.HEAD_DJOINT_DIST_FORWARD) * this.poseValue_;
            torsoJointDist = MotoPizza.TORSO_DJOINT_DIST_NORMAL - (MotoPizza.TORSO_DJOINT_DIST_NORMAL - MotoPizza.TORSO_DJOINT_DIST_FORWARD) * this.poseValue_;
            waistJointDist = MotoPizza.WAIST_DJOINT_DIST_NORMAL - (MotoPizza.WAIST_DJOINT_DIST_NORMAL - MotoPizza.WAIST_DJOINT_DIST_FORWARD) * this.poseValue_;

            headJointFreq = MotoPizza.HEAD_DJOINT_FREQ_NORMAL - (MotoPizza.HEAD_DJOINT_FREQ_NORMAL - MotoPizza.HEAD_DJOINT_FREQ_FORWARD) * this.poseValue_;
            torsoJointFreq = MotoPizza.TORSO_DJOINT_FREQ_NORMAL - (MotoPizza.TORSO_DJOINT_FREQ_NORMAL - MotoPizza.TORSO_DJOINT_FREQ_FORWARD) * this.poseValue_;
            waistJointFreq = MotoPizza.WAIST_DJOINT_FREQ_NORMAL - (MotoPizza.WAIST_DJOINT_FREQ_NORMAL - MotoPizza.WAIST_DJOINT_FREQ_FORWARD) * this.poseValue_;

            headJointMin = MotoPizza.HEAD_RJOINT_LIMITMIN_NORMAL - (MotoPizza.HEAD_RJOINT_LIMITMIN_NORMAL - MotoPizza.HEAD_RJOINT_LIMITMIN_FORWARD) * this.poseValue_;
            headJointMax = MotoPizza.HEAD_RJOINT_LIMITMAX_NORMAL - (MotoPizza.HEAD_RJOINT_LIMITMAX_NORMAL - MotoPizza.HEAD_RJOINT_LIMITMAX_FORWARD) * this.poseValue_;
            elbowJointMin = MotoPizza.ELBOW_RJOINT_LIMITMIN_NORMAL - (MotoPizza.ELBOW_RJOINT_LIMITMIN_NORMAL - MotoPizza.ELBOW_RJOINT_LIMITMIN_FORWARD) * this.poseValue_;
            elbowJointMax = MotoPizza.ELBOW_RJOINT_LIMITMAX_NORMAL - (MotoPizza.ELBOW_RJOINT_LIMITMAX_NORMAL - MotoPizza.ELBOW_RJOINT_LIMITMAX_FORWARD) * this.poseValue_;
            kneeJointMin = MotoPizza.KNEE_RJOINT_LIMITMIN_NORMAL - (MotoPizza.KNEE_RJOINT_LIMITMIN_NORMAL - MotoPizza.KNEE_RJOINT_LIMITMIN_FORWARD) * this.poseValue_;
            kneeJointMax = MotoPizza.KNEE_RJOINT_LIMITMAX_NORMAL - (MotoPizza.KNEE_RJOINT_LIMITMAX_NORMAL - MotoPizza.KNEE_RJOINT_LIMITMAX_FORWARD) * this.poseValue_;
            footJointMin = MotoPizza.FOOT_RJOINT_LIMITMIN_NORMAL - (MotoPizza.FOOT_RJOINT_LIMITMIN_NORMAL - MotoPizza.FOOT_RJOINT_LIMITMIN_FORWARD) * this.poseValue_;
            footJointMax = MotoPizza.FOOT_RJOINT_LIMITMAX_NORMAL - (MotoPizza.FOOT_RJOINT_LIMITMAX_NORMAL - MotoPizza.FOOT_RJOINT_LIMITMAX_FORWARD) * this.poseValue_;
        }
        else
        {
            // For p <= 0 the weight toward BACKWARD is -p. For example, at p = -0.5 the knee max
            // is 25 - (25 - 100) * 0.5 = 62.5, and at p = -1 it reaches 100.
            headJointDist = MotoPizza.HEAD_DJOINT_DIST_NORMAL - (MotoPizza.HEAD_DJOINT_DIST_NORMAL - MotoPizza.HEAD_DJOINT_DIST_BACKWARD) * -1.0f * this.poseValue_;
            torsoJointDist = MotoPizza.TORSO_DJOINT_DIST_NORMAL - (MotoPizza.TORSO_DJOINT_DIST_NORMAL - MotoPizza.TORSO_DJOINT_DIST_BACKWARD) * -1.0f * this.poseValue_;
            waistJointDist = MotoPizza.WAIST_DJOINT_DIST_NORMAL - (MotoPizza.WAIST_DJOINT_DIST_NORMAL - MotoPizza.WAIST_DJOINT_DIST_BACKWARD) * -1.0f * this.poseValue_;

            headJointFreq = MotoPizza.HEAD_DJOINT_FREQ_NORMAL - (MotoPizza.HEAD_DJOINT_FREQ_NORMAL - MotoPizza.HEAD_DJOINT_FREQ_BACKWARD) * -1.0f * this.poseValue_;
            torsoJointFreq = MotoPizza.TORSO_DJOINT_FREQ_NORMAL - (MotoPizza.TORSO_DJOINT_FREQ_NORMAL - MotoPizza.TORSO_DJOINT_FREQ_BACKWARD) * -1.0f * this.poseValue_;
            waistJointFreq = MotoPizza.WAIST_DJOINT_FREQ_NORMAL - (MotoPizza.WAIST_DJOINT_FREQ_NORMAL - MotoPizza.WAIST_DJOINT_FREQ_BACKWARD) * -1.0f * this.poseValue_;

            headJointMin = MotoPizza.HEAD_RJOINT_LIMITMIN_NORMAL - (MotoPizza.HEAD_RJOINT_LIMITMIN_NORMAL - MotoPizza.HEAD_RJOINT_LIMITMIN_BACKWARD) * -1.0f * this.poseValue_;
            headJointMax = MotoPizza.HEAD_RJOINT_LIMITMAX_NORMAL - (MotoPizza.HEAD_RJOINT_LIMITMAX_NORMAL - MotoPizza.HEAD_RJOINT_LIMITMAX_BACKWARD) * -1.0f * this.poseValue_;
            elbowJointMin = MotoPizza.ELBOW_RJOINT_LIMITMIN_NORMAL - (MotoPizza.ELBOW_RJOINT_LIMITMIN_NORMAL - MotoPizza.ELBOW_RJOINT_LIMITMIN_BACKWARD) * -1.0f * this.poseValue_;
            elbowJointMax = MotoPizza.ELBOW_RJOINT_LIMITMAX_NORMAL - (MotoPizza.ELBOW_RJOINT_LIMITMAX_NORMAL - MotoPizza.ELBOW_RJOINT_LIMITMAX_BACKWARD) * -1.0f * this.poseValue_;
            kneeJointMin = MotoPizza.KNEE_RJOINT_LIMITMIN_NORMAL - (MotoPizza.KNEE_RJOINT_LIMITMIN_NORMAL - MotoPizza.KNEE_RJOINT_LIMITMIN_BACKWARD) * -1.0f * this.poseValue_;
            kneeJointMax = MotoPizza.KNEE_RJOINT_LIMITMAX_NORMAL - (MotoPizza.KNEE_RJOINT_LIMITMAX_NORMAL - MotoPizza.KNEE_RJOINT_LIMITMAX_BACKWARD) * -1.0f * this.poseValue_;
            footJointMin = MotoPizza.FOOT_RJOINT_LIMITMIN_NORMAL - (MotoPizza.FOOT_RJOINT_LIMITMIN_NORMAL - MotoPizza.FOOT_RJOINT_LIMITMIN_BACKWARD) * -1.0f * this.poseValue_;
            footJointMax = MotoPizza.FOOT_RJOINT_LIMITMAX_NORMAL - (MotoPizza.FOOT_RJOINT_LIMITMAX_NORMAL - MotoPizza.FOOT_RJOINT_LIMITMAX_BACKWARD) * -1.0f * this.poseValue_;
        }
        
        // Lengths and frequencies are scaled by scale_p, and the limits are not.
        this.dJointHead_.setLength          (headJointDist * this.scale_p);
        this.dJointTorso_.setLength         (torsoJointDist * this.scale_p);
        this.dJointWaist_.setLength         (waistJointDist * this.scale_p);
        
        this.dJointHead_.setFrequency       (headJointFreq * this.scale_p);
        this.dJointTorso_.setFrequency      (torsoJointFreq * this.scale_p);
        this.dJointWaist_.setFrequency      (waistJointFreq * this.scale_p);

        // Only revJointKnee_ receives knee limits here, and no second knee joint is set.
        this.revJointHead_.setMinLimit2     (headJointMin, headJointMax);
        this.revJointElbow_.setMinLimit2    (elbowJointMin, elbowJointMax);
        this.revJointKnee_.setMinLimit2     (kneeJointMin, kneeJointMax);
        this.revJointFoot1_.setMinLimit2    (footJointMin, footJointMax);
        this.revJointFoot2_.setMinLimit2    (footJointMin, footJointMax);
    }

    /// <summary>
    /// Sets the outline flag and outlines seven sprites, then tints sixteen sprites with RGB
    /// 39,39,39.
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

    /// <summary>
    /// Moves the damper sprite's anchor to (0.7, 0.2), so updateMotoDamper places that point, not
    /// the centre, at the front wheel's position. The hat, hat joint and trigger are fetched by
    /// name before base.loadMotoParts runs.
    /// </summary>
    public override void loadMotoParts()
    {
        CCSprite dampSprite = this.frontDampSprite_.sprite();
        dampSprite.setAnchorPoint(new CGPoint(0.7f, 0.2f));
        this.hatJoint_ = (PhysicsRevoluteJoint) this.getObjectByName("hatJoint");
        this.heroHat_ = (PhysicsObject) this.getObjectByName("herohat");
        this.pizzaDetectTrigger_ = (Trigger) this.getObjectByName("pizzaDetectTrigger");
        @global.CCLOG("pizzaDetectTrigger_: %@", this.pizzaDetectTrigger_);
        base.loadMotoParts();
    }

    /// <summary>
    /// Loads the parts and then the base entity. Unlike the plain bike, it starts no engine sound.
    /// </summary>
    public override bool loadEntity()
    {
        @global.CCLOG("Loading moto entity... (%@)", this);
        this.loadMotoParts();
        bool res = base.loadEntity();
        return res;
    }

    public override void unloadEntity()
    {
        base.unloadEntity();
    }

    /// <summary>
    /// Clears dead_ and resets the bike and hat density using Bike.NITRO_CONSUME_RATE, which also
    /// sets the hat's subtag to -1. The damper is then placed before base.rewind runs.
    /// </summary>
    public override void rewind(int steps)
    {
        this.dead_ = false;
        this.setMotoDensity(Bike.NITRO_CONSUME_RATE);
        this.updateMotoDamper();
        base.rewind(steps);
    }

    /// <summary>
    /// The damper is placed from the bodies as they are before base.forward steps them.
    /// </summary>
    public override void forward(int steps)
    {
        this.updateMotoDamper();
        base.forward(steps);
    }

    /// <summary>
    /// Called by the "levelwin" notification registered in init, and its argument is not read. It
    /// posts "a_pizzaDeliver" only when the trigger has exactly three contacts, so two or four
    /// contacts post nothing.
    /// </summary>
    public void levelFinished(object notificationInfo)
    {
        if (this.pizzaDetectTrigger_.numContacts() == 3)
        {
            NSNotificationCenter.defaultCenter().postNotificationName("a_pizzaDeliver", this, null);
        }
    }
}
