/*
 * Simulates a one-wheeled vehicle with a jointed rider in a Box2D world drawn with cocos2d.
 * loadEntity runs loadMotoParts, which looks up bodies, joints and sprites by name and schedules a
 * one-time load of the burnout smoke. Touch handlers turn screen thirds into the burningGas_ and
 * braking_ flags. Contact callbacks keep cycleGround_, groundTangent_, lastGroundTag_ and the
 * water state current. Each frame, update reads accelerometer tilt to spin the body, derives lean
 * and pose, and then applies drive force, a burnout charge or release, or braking friction.
 * loadEntity must run before update, because update dereferences the looked-up bodies without null
 * checks.
 */
using System;
using Box2D.XNA;
using cocos2d;
using Point = CGPoint;

public class MonoCycle : Bike
{
    public const float BIKE_CENTER_FORCE = 3f;
    public const float BIKE_WHEEL_FORCE = 0.9f;
    /// <summary>
    /// Together with MAX_LIMITED_SPEED_REAL, this sets the speed band over which update scales tilt
    /// rotation: 90 gives a factor of 1 and 132 gives a factor of 2.
    /// </summary>
    public const float ROTATION_HACK_MIN_SPEED = 90f;
    public const float MAX_LIMITED_SPEED_REAL = 132f;
    /// <summary>
    /// speedLimit caps speed at 127 + 17 * factor, so a factor of 1 yields 144, which equals
    /// MAX_SPEED.
    /// </summary>
    public const float MAX_LIMITED_SPEED = 127f;
    public const float MAX_SPEED = 144f;
    /// <summary>
    /// Used only in updateEngineRPM, as the divisor (20) for how fast rpm rises while the wheel is
    /// airborne.
    /// </summary>
    public const float MIN_SHAKE_SPEED = 20f;
    public const float BACKWHEEL_DELAY = 0.1f;
    /// <summary>
    /// Serves several roles: the speed below which braking with gas charges a burnout, the
    /// per-frame gas torque, the braking friction divisor, and the scale applied to ground contact
    /// positions.
    /// </summary>
    public const float MIN_SPEED_BURNOUT = 10f;
    /// <summary>
    /// While gas is held on the ground, an outer wheel slower than this gets the body's velocity
    /// set to 25 along the motion direction.
    /// </summary>
    public const float MIN_SPEED = 25;
    public const float MOTION_POWER = 4500f;
    /// <summary>
    /// Seconds that cycleGround_ stays true after the wheel's last ground contact ends.
    /// </summary>
    public const float GROUND_DELAY = 0.1f;
    /// <summary>
    /// The charge grows by 1 per second and is capped at 2, so charging from 1 to full takes one
    /// second.
    /// </summary>
    public const float BURNOUT_POWER = 1f;
    public const float BURNOUT_MAX_POWER = 2f;

    public static float BURNOUT_DJOINT_NORMAL
    {
        get { return 2.912197f; }
    }

    public static float BURNOUT_DJOINT_BURNING
    {
        get { return 2.6f; }
    }
    
    public PhysicsObject MotoCenter
    {
        get { return motoCenter(); }
    }
    
    public PhysicsObject HeroTorso
    {
        get { return heroTorso(); }
    }

    public PhysicsRevoluteJoint RevJointHead
    {
        get { return revJointHead(); }
    }

    public Sprite HeadSprite
    {
        get { return headSprite(); }
    }

    public Sprite TorsoSprite
    {
        get { return torsoSprite(); }
    }
    /// <summary>
    /// Net number of touches currently down; when it reaches 0 in ccTouchesEnded, both gas and
    /// brake are cleared.
    /// </summary>
    protected int touchesCount_;

    /// <summary>
    /// These distance joints, together with the hand and foot revolute joints, are unloaded in
    /// update when a head hit is processed.
    /// </summary>
    protected PhysicsDistanceJoint dJointHead_, dJointTorso_, dJointWaist_;
    protected PhysicsRevoluteJoint revJointHand1_, revJointHand2_, revJointElbow_, revJointShoulder_;
    protected PhysicsRevoluteJoint revJointHead_, revJointKnee_, revJointFoot1_, revJointFoot2_;
    protected PhysicsObject motoCenter_, outerCircle_, pendulum_, heroTorso_, heroHead_;
    Sprite outerSprite_, monoCycleSprite_, footSprite_, lowerLegSprite_, upperLegSprite_;
    Sprite torsoSprite_, lowerArmSprite_, upperArmSprite_, headSprite_;
    protected float spritesScale_;

    protected CGPoint lastTouchPoint_;
    protected int lastGroundTag_;
    protected float burnoutPower_;
    /// <summary>
    /// Direction along the ground, perpendicular to the wheel's contact normal; set in wheelContact
    /// and used as the drive and burnout direction.
    /// </summary>
    protected b2Vec2 groundTangent_;
    protected bool burningGas_, braking_;
    protected ApplyForce directionRotation_;
    /// <summary>
    /// leanValue_ is the body angle mapped linearly to [-1, 1] over plus or minus 60 degrees.
    /// poseValue_ is tilt plus lean, clamped to [-1, 1].
    /// </summary>
    protected float centerForce_, wheelForce_, tiltPoseValue_, leanValue_, poseValue_;
    protected bool freePose_, controlPose_;
    protected float linearVelocity_, lastHeadLinearVelocity_, headLinearVelocity_;
    protected bool hasOutline_;
    protected NSMutableArray outlineSprites_;
    protected CCParticleSystemQuad burnoutPSystem_;

    protected float powerCenterX_, powerCenterY_;
    /// <summary>
    /// cycleGroundPrecise_ is true only while a ground contact exists. cycleGround_ stays true for
    /// GROUND_DELAY seconds after that contact ends.
    /// </summary>
    protected float cycleGroundDelay_;
    protected bool cycleGround_, cycleGroundPrecise_, underwater_;
    /// <summary>
    /// Counts the body's open contacts with WATER fixtures; underwater_ remains true until the
    /// count falls back to 0.
    /// </summary>
    protected int waterContacts_;
    /// <summary>
    /// A degree offset subtracted from the wheel sprite's rotation; it grows during a burnout so
    /// the sprite spins while the wheel body's rotation is fixed.
    /// </summary>
    protected float outerCircleRotation_;
    /// <summary>
    /// The first world manifold point of the latest wheel contact, multiplied by 10; it becomes the
    /// burnout smoke position.
    /// </summary>
    protected b2Vec2 lastGroundContactPosition_;

    public PhysicsObject motoCenter()
    {
        return motoCenter_;
    }

    public PhysicsObject heroTorso()
    {
        return heroTorso_;
    }

    public PhysicsRevoluteJoint revJointHead()
    {
        return revJointHead_;
    }

    public Sprite headSprite()
    {
        return headSprite_;
    }

    public Sprite torsoSprite()
    {
        return torsoSprite_;
    }

    public float PowerCenterX
    {
        get { return powerCenterX(); }
        set { setPowerCenterX(value); }
    }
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
        get { return powerCenterY(); }
        set { setPowerCenterY(value); }
    }
    public float powerCenterY()
    {
        return powerCenterY_;
    }

    public void setPowerCenterY(float powerCenterY)
    {
        powerCenterY_ = powerCenterY;
    }

    public bool ControlPose
    {
        get { return controlPose(); }
        set { setControlPose(value); }
    }
    public bool controlPose()
    {
        return controlPose_;
    }

    public void setControlPose(bool controlPose)
    {
        controlPose_ = controlPose;
    }

    public bool FreePose
    {
        get { return freePose(); }
        set { setFreePose(value); }
    }
    public bool freePose()
    {
        return freePose_;
    }

    public void setFreePose(bool freePose)
    {
        freePose_ = freePose;
    }

    public float PoseValue
    {
        get { return poseValue(); }
        set { setPoseValue(value); }
    }
    public float poseValue()
    {
        return poseValue_;
    }

    public void setPoseValue(float poseValue)
    {
        poseValue_ = poseValue;
    }

    /// <summary>
    /// Sets the defaults only when base.init succeeds. The burnout charge starts at 1 here, meaning
    /// no charge, since only values above 1 trigger a release.
    /// </summary>
    public override object init()
    {
        if (base.init() != null)
        {
            @global.CCLOG("Initializing MonoCycle!");
            headHit_ = false;
            dead_ = false;
            burnoutPower_ = 1f;
            controlPose_ = false;
            freePose_ = false;
            poseValue_ = 0f;
            spritesScale_ = 1f;
            outlineSprites_ = null;
            headLinearVelocity_ = lastHeadLinearVelocity_ = 0f;
            waterContacts_ = 0;
            wheelForce_ = 0f;
            centerForce_ = 0f;
            powerCenterX_ = powerCenterY_ = 0f;
            touchesCount_ = 0;

            // Required for the ccTouches handlers below to receive input.
            setTouchEnabled(true);
            cycleGround_ = false;
            outerCircleRotation_ = 0f;
            centerForce_ = MonoCycle.BIKE_CENTER_FORCE;
            wheelForce_ = MonoCycle.BIKE_WHEEL_FORCE;
        }

        return this;
    }

    public void enablePush()
    {
    }

    public void disablePush()
    {
    }

    /// <summary>
    /// Has no body. update calls forwardPush, backwardPush or pushRelease once per frame, depending
    /// on the gas and brake state.
    /// </summary>
    public void forwardPush()
    {
    }

    public void backwardPush()
    {
    }

    public void pushRelease()
    {
    }

    public void applyPack2Effect()
    {
    }

    public void updateMotoDamper()
    {
    }

    public void updatePose()
    {
    }

    /// <summary>
    /// Keeps the wheel sprite on the wheel body. A body angle of pi/2 becomes 90 degrees; with an
    /// offset of 20, the sprite is drawn at 70.
    /// </summary>
    public void updateOuterCircle()
    {
        b2Body outerBody = outerCircle_.body();
        float rot = outerBody.GetAngle();

        outerSprite_.setRotation(@global.CC_RADIANS_TO_DEGREES(rot) - outerCircleRotation_);
        outerSprite_.setPosition(Entity.b2VectorToccp(outerBody.GetPosition()));
    }

    /// <summary>
    /// Acts only above 127. A factor of 0 rescales the speed to exactly 127 and a factor of 1 to
    /// 144, keeping the direction unchanged.
    /// </summary>
    public void speedLimit(b2Body body, float factor)
    {
        b2Vec2 speed = body.GetLinearVelocity();

        if (speed.Length() > MonoCycle.MAX_LIMITED_SPEED)
        {
            speed.Normalize();
            speed *= (MonoCycle.MAX_LIMITED_SPEED + 17f * factor);

            body.SetLinearVelocity(speed);
        }
    }

    /// <summary>
    /// Eases rpm toward rpmTarget_: falling by 1/80 of the gap per frame, rising by 1/40 on the
    /// ground and by 1/20 in the air. For example, with rpm 0.5 and target 1 in the air, rpm gains
    /// 0.025.
    /// </summary>
    public void updateEngineRPM()
    {
        prevRpm_ = rpm_;
        if ((rpmTarget_ - rpm_) < 0)
        {
            rpm_ += (rpmTarget_ - rpm_) / 80;
        }
        else if (cycleGround_)
        {
            rpm_ += (rpmTarget_ - rpm_) / 40;
        }
        else
        {
            rpm_ += (rpmTarget_ - rpm_) / MonoCycle.MIN_SHAKE_SPEED;
        }
        // A rising rpm increases load by twice the rise (0.025 adds 0.05), and a falling rpm
        // lowers it; load then relaxes toward 0.5 by 1/50 of the gap.
        load_ -= (prevRpm_ - rpm_) * 2;
        load_ += (0.5f - load_) / 50;
    }

    public override void update(float dt)
    {
        b2Body outer = outerCircle_.body();
        b2Body moto = motoCenter_.body();

        // Undoes the braking lock from the previous frame; the braking branch sets it again each
        // frame that braking continues.
        outer.SetFixedRotation(false);

        // Keeps the previous frame's head speed so the head-hit step can measure the drop in a
        // single frame.
        lastHeadLinearVelocity_ = headLinearVelocity_;
        headLinearVelocity_ = heroHead_.body().GetLinearVelocity().Length();
        linearVelocity_ = moto.GetLinearVelocity().Length();

        if (justLeftGround_)
        {
            justLeftGround_ = false;
        }

        if (hasOutline_)
        {
            updateOutlineShift();
        }

        // Above 90, the rotation factor grows linearly; for example, speed 111 gives (111 - 90) /
        // 42 + 1 = 1.5.
        float rotFactor = 1f;
        const float ROTATION_HACK_MIN_SPEED_DELTA = MonoCycle.MAX_LIMITED_SPEED_REAL - MonoCycle.ROTATION_HACK_MIN_SPEED;

        if (linearVelocity_ > MonoCycle.ROTATION_HACK_MIN_SPEED)
        {
            rotFactor = (linearVelocity_ - MonoCycle.ROTATION_HACK_MIN_SPEED) / ROTATION_HACK_MIN_SPEED_DELTA + 1f;
        }

        CMAccelerometerData accData = @global.MANAGER.motionManager().AccelerometerData;
        tiltPoseValue_ = -accData.Acceleration.y;
        // Flips the sign for landscape-left so the same physical tilt produces the same rotation
        // in either landscape orientation.
        if (@global.MANAGER.orientation() == UIDeviceOrientation.UIDeviceOrientationLandscapeLeft)
        {
            tiltPoseValue_ = -tiltPoseValue_;
        }
        // For example, in other orientations an accelerometer y of 0.2 gives a tilt of -0.2 and a
        // rotation of 1.4 rad/s.
        float tiltRotation = -tiltPoseValue_ * 7f;

        // Overwrites the angular velocity every frame while alive, so tilt sets the spin rate
        // directly instead of adding torque; once dead, the body spins freely.
        if(!dead_) moto.SetAngularVelocity(tiltRotation * rotFactor);

        updateOuterCircle();

        // Wraps the angle into (-pi, pi]. For example, 7 becomes 7 + pi = 10.14, fmod 2pi gives
        // 3.86, and subtracting pi gives 0.72. The negative branch mirrors the value first because
        // fmodf keeps the sign of its input.
        float motoRotation = moto.GetAngle();
        if (motoRotation > 0)
        {
            motoRotation += Geometry.M_PI;
            motoRotation = StdC.fmodf(motoRotation, Geometry.M_PI * 2);
            motoRotation -= Geometry.M_PI;
        }
        else
        {
            motoRotation = -motoRotation;
            motoRotation += Geometry.M_PI;
            motoRotation = StdC.fmodf(motoRotation, Geometry.M_PI * 2);
            motoRotation -= Geometry.M_PI;
            motoRotation = -motoRotation;
        }

        // An angle of 30 degrees gives a lean of 0.5; anything beyond 60 degrees saturates at plus
        // or minus 1.
        float target = 3f;
        if (motoRotation > (Geometry.M_PI / target))
        {
            leanValue_ = 1f;
        }
        else if (motoRotation < (-Geometry.M_PI / target))
        {
            leanValue_ = -1f;
        }
        else
        {
            leanValue_ = motoRotation / (Geometry.M_PI / target);
        }

        // When ControlPose is set, poseValue_ is left to outside code; when FreePose is set,
        // updatePose is skipped.
        if (!ControlPose)
        {
            poseValue_ = tiltPoseValue_ + leanValue_;
            poseValue_ = StdC.clampf(poseValue_, -1f, 1f);
        }
        if (!FreePose)
        {
            updatePose();
        }

        b2Vec2 motoLinearVelocity = moto.GetLinearVelocity();
        
        float motoAngle = moto.GetAngle();
        b2Vec2 motoGroundTangent = Box2DUtils.getVectorFromAngle(motoAngle);

        float angularAlign = b2.b2Dot(motoGroundTangent, groundTangent_);

        updateEngineRPM();

        // Gas alone drives the vehicle. When gas and brake are both held, the braking branch
        // handles them instead, and that is where a burnout charges.
        if (burningGas_ && !braking_)
        {
            b2Body motoHardCenter = motoCenter_.body();
            
            if (cycleGround_ || underwater_)
            {
                // rpm target follows speed; for example, 72 out of 144 gives 0.5.
                rpmTarget_ = motoLinearVelocity.Length() / MonoCycle.MAX_SPEED;

                b2Vec2 outerLinearVelocity = outer.GetLinearVelocity();

                // scale_p and forceScale_ come from outside this class; the drive force is 4500
                // times them.
                float forceModule = MonoCycle.MOTION_POWER * scale_p * forceScale_;
                b2Vec2 motionTangent = groundTangent_;

                // Underwater, the push is horizontal to the right at 70 percent, regardless of the
                // ground tangent.
                if (underwater_)
                {
                    motionTangent = new b2Vec2(1, 0);
                    motionTangent.Normalize();
                    motionTangent *= forceModule * 0.7f;
                }
                else
                {
                    motionTangent.Normalize();
                    motionTangent *= forceModule;
                }

                b2Vec2 pos = moto.GetPosition();

                if (lastGroundTag_ != 7)
                {
                    // The check uses the outer wheel's speed, but it sets the body's velocity,
                    // replacing it with exactly 25 along the motion direction.
                    if (outerLinearVelocity.Length() < MonoCycle.MIN_SPEED)
                    {
                        b2Vec2 vLimit = motionTangent;
                        vLimit.Normalize();
                        vLimit *= MonoCycle.MIN_SPEED;
                        moto.SetLinearVelocity(vLimit);
                    }

                    // The power-center offset is in body space and is rotated by the body angle,
                    // so the force lands off-center and adds torque. The force is then multiplied
                    // by centerForce_ (3).
                    b2Vec2 motionPos = new b2Vec2(powerCenterX_, powerCenterY_);
                    motionPos = Box2DUtils.rotateVector(motionPos, motoAngle);
                    pos += motionPos;

                    motionTangent *= centerForce_;
                    moto.ApplyForce(motionTangent, pos);
                }
                else
                {
                    outer.ApplyTorque(-10000f);
                }

                // Burnout
                if (burnoutPower_ > 1f)
                {
                    b2Vec2 lp = groundTangent_;
                    
                    lp.Normalize();
                    lp *= (burnoutPower_ * 100);

                    outer.ApplyLinearImpulse(lp, outer.GetPosition());
                    moto.ApplyLinearImpulse(lp, motoHardCenter.GetPosition());

                    outer.SetLinearVelocity(lp);
                    moto.SetLinearVelocity(lp);

                    burnoutPower_ = 1;

                    rpmTarget_ = 0f;
                    rpm_ = 0.5f;
                    load_ = 0.6f;
                    burnoutPSystem_.Life = 0f;
                    burnoutPSystem_.LifeVar = 0f;
                }
            }
            else
            {
                // In the air, gas pushes rpm toward full and spins the wheel with torque, without
                // any linear force.
                rpmTarget_ = 1f;
                outer.ApplyTorque(-10000f);
            }
            // Runs every gas frame, on the ground or in the air, raising the friction of the
            // wheel's first fixture to 100.
            outer.ApplyTorque(MonoCycle.MIN_SPEED_BURNOUT);
            outer.GetFixtureList().SetFriction(100f);
            forwardPush();
        }
        else if (braking_)
        {
            b2Body outerCircle = outerCircle_.body();
            // Braking stops the wheel's spin outright each frame.
            outerCircle.SetAngularVelocity(0f);

            // Burnout
            if (burningGas_ && cycleGround_)
            {
                if (moto.GetLinearVelocity().Length() < MonoCycle.MIN_SPEED_BURNOUT)
                {
                    moto.GetFixtureList().SetFriction(0f);
                    burnoutPower_ += MonoCycle.BURNOUT_POWER * dt;
                    rpmTarget_ = burnoutPower_ / 2;
                    if (burnoutPower_ > MonoCycle.BURNOUT_MAX_POWER)
                    {
                        burnoutPower_ = MonoCycle.BURNOUT_MAX_POWER;
                    }

                    // The wheel body's rotation is locked while outerCircleRotation_ grows by
                    // charge * 10 degrees per frame, so only the sprite appears to spin.
                    outerCircle.SetFixedRotation(true);

                    outerCircleRotation_ += burnoutPower_ * 10;

                    Point bpPos = NSObject.ccpMult(Entity.b2VectorToccp(moto.GetPosition()), MonoCycle.MIN_SPEED_BURNOUT);
                    Point burnoutPositionTweak = new Point(-10f, -15f);
                    burnoutPositionTweak = NSObject.ccpRotateByAngle(burnoutPositionTweak, new Point(0, 0), motoAngle);
                    bpPos = NSObject.ccpAdd(bpPos, burnoutPositionTweak);
                    bpPos = Entity.b2VectorToccp(lastGroundContactPosition_);
                    // Smoke life, size and speed scale with the charge above 1. At a charge of
                    // 1.5, the life is 0.425, the end size 75 and the speed 115; at 1, the life is
                    // 0, so no smoke shows.
                    burnoutPSystem_.Position = bpPos;
                    burnoutPSystem_.Life = 0.85f * (burnoutPower_ - 1f);
                    burnoutPSystem_.EndSize = 150 * (burnoutPower_ - 1f);
                    burnoutPSystem_.LifeVar = 0f;
                    burnoutPSystem_.Speed = 80 + 70 * (burnoutPower_ - 1);
                }
                else if (lastGroundTag_ == 7)
                {
                    outerCircle.ApplyTorque(-600f);
                    moto.GetFixtureList().SetFriction(0f);
                }
            }
            else
            {
                // Braking friction is (130 - speed) / 10, floored at NITRO_MIDAIR_POWER. Speed 30
                // gives 10; speed 120 gives 1 before the floor applies.
                const float ADD_FACTOR = MonoCycle.MIN_SPEED_BURNOUT;
                float friction = 100f;
                friction = (120f + ADD_FACTOR - motoLinearVelocity.Length()) / ADD_FACTOR;
                if (friction < MonoCycle.NITRO_MIDAIR_POWER)
                {
                    friction = MonoCycle.NITRO_MIDAIR_POWER;
                }
                outerCircle.GetFixtureList().SetFriction(friction);
                outerCircle.SetFixedRotation(true);
            }
            backwardPush();
        }
        else
        {
            rpmTarget_ = 0f;
            pushRelease();
        }

        // After the last ground contact ends, cycleGround_ survives 0.1 seconds, so brief bounces
        // don't drop the grounded state used by the drive and rpm logic.
        if (!cycleGroundPrecise_)
        {
            cycleGroundDelay_ -= dt;
            if (cycleGroundDelay_ <= 0f)
            {
                cycleGround_ = false;
            }
        }

        // Kill only sets headHit_, so the death itself is carried out here, on the next update.
        if (headHit_)
        {
            if ((lastHeadLinearVelocity_ - headLinearVelocity_) > 20f)
            {
                // Shake strength grows with the head speed before impact; for example, 82 gives
                // part = 1 - 62/124 = 0.5, for a shake of 9.5 lasting 0.6.
                float part = 1f - (MonoCycle.MAX_SPEED - lastHeadLinearVelocity_) / (124);
                @global.MANAGER.gameScene().shake(2 + 15f * part, 0.6f);
            }
            revJointHand1_.unloadEntity();
            revJointHand2_.unloadEntity();
            revJointFoot1_.unloadEntity();
            revJointFoot2_.unloadEntity();
            dJointHead_.unloadEntity();
            dJointTorso_.unloadEntity();
            dJointWaist_.unloadEntity();
            headHit_ = false;
            dead_ = true;
            directionRotation_ = ApplyForce.FORCE_NONE;
            burningGas_ = false;
            braking_ = false;
        }
        base.update(dt);
    }

    /// <summary>
    /// Only flags the hit and clears input. Repeated calls before the next update do nothing more,
    /// and the method always returns false.
    /// </summary>
    public override bool Kill(object @object)
    {
        if (!headHit_)
        {
            burningGas_ = false;
            braking_ = false;
            headHit_ = true;
        }
        return false;
    }
    /// <summary>
    /// Scheduled by loadMotoParts; it unschedules itself, so it runs once per load. Any earlier
    /// system is removed first, and a life of 0 keeps the smoke invisible until a burnout charges.
    /// </summary>
    public void loadBurnoutSmoke()
    {
        String file = Device.getFullFilePath("Particles/burnout.plist");

        if (burnoutPSystem_ != null) burnoutPSystem_.removeFromParentAndCleanup(true);
        burnoutPSystem_ = (CCParticleSystemQuad)CCParticleSystemQuad.particleWithFile(file);
        burnoutPSystem_.PositionType = kCCPositionTypeRelative;
        burnoutPSystem_.Life = 0f;
        burnoutPSystem_.LifeVar = 0f;
        if (@global.GAMEDATA.currentPackID() == PackID.PACK_APOCALYPSE){
            burnoutPSystem_.StartColor = Bike.ccc4f(0f, 0f, 0f, 1f);
            burnoutPSystem_.EndColor = Bike.ccc4f(0f, 0f, 0f, 0f);
        }
      else if (@global.GAMEDATA.currentPackID() == PackID.PACK_NEONCITY){
      burnoutPSystem_.StartColor = Bike.ccc4f(0.75f,0.75f,0.75f,1f);
      burnoutPSystem_.EndColor = Bike.ccc4f(0.75f,0.75f,0.75f,0f);
        }
        addChild(burnoutPSystem_);
        unschedule(new SEL("loadBurnoutSmoke"));
    }

    /// <summary>
    /// Adds a tinted copy behind the sprite, at z -1, scaled 1.05, with opacity 0. It returns
    /// without an outline when a non-sheet sprite has no texture file. The source sprite is stored
    /// in UserObject for updateOutlineShift.
    /// </summary>
    public void outlineSprite(Sprite sprite)
    {
        CCSprite outSprite;

        if (sprite.spriteSheet())
        {
            outSprite = CCSprite.spriteWithSpriteFrameName(sprite.frame());
        }
        else
        {
            if (sprite.textureFile() == null) return;
            outSprite = CCSprite.spriteWithFile(Device.getFullFilePath(sprite.textureFile()));
        }

        sprite.sprite().addChild(outSprite, -1);
        outSprite.setColor(new ccColor3B((Byte)255, (Byte)150, (Byte)0));
        outSprite.setOpacityModifyRGB(false);
        outSprite.setOpacity((Byte)0);
        outSprite.setPosition(new Point(outSprite.textureRect().size.width / 2 + 2f, outSprite.textureRect().size.height / 2 - 2f));
        outSprite.setScale(1.05f);
        if (outlineSprites_ == null)
        {
            outlineSprites_ = new NSMutableArray().init();
        }
        outSprite.UserObject = sprite.sprite();
        outlineSprites_.addObject(outSprite);
    }
    /// <summary>
    /// Rotates the (3, -3) offset by the parent's rotation. Because cocos2d rotation is clockwise,
    /// this cancels the parent's turn, so the outline keeps the same screen-space shift.
    /// </summary>
    public void updateOutlineShift()
    {
        if (outlineSprites_ != null)
        {
            foreach (CCSprite sprite in outlineSprites_)
            {
                Point move = new Point(3f, -3f);
                CGSize size = sprite.textureRect().size;
                CCSprite source = (CCSprite)sprite.UserObject;
                move = NSObject.ccpRotateByAngle(move, new Point(0, 0), @global.CC_DEGREES_TO_RADIANS(source.Rotation));
                sprite.setPosition(new Point(size.width / 2 + move.x, size.height / 2 + move.y));
            }
        }
    }
    /// <summary>
    /// Looks up each part by its scene name. A found object of the wrong type makes its cast throw,
    /// and a missing head sprite makes the scale read fail.
    /// </summary>
    public void loadMotoParts()
    {
        heroTorso_ = (PhysicsObject)getObjectByName("heroTorso");
        motoCenter_ = (PhysicsObject)getObjectByName("MotoCenter");
        outerCircle_ = (PhysicsObject)getObjectByName("outerCircle");
        pendulum_ = (PhysicsObject)getObjectByName("pendulum");
        heroHead_ = (PhysicsObject)getObjectByName("herohead");
        revJointHead_ = (PhysicsRevoluteJoint)getObjectByName("revJointHead");
        revJointKnee_ = (PhysicsRevoluteJoint)getObjectByName("revJointKnee");
        revJointElbow_ = (PhysicsRevoluteJoint)getObjectByName("revJointElbow");
        revJointHand1_ = (PhysicsRevoluteJoint)getObjectByName("revJointHand");
        revJointHand2_ = (PhysicsRevoluteJoint)getObjectByName("revJointHand2");
        revJointFoot1_ = (PhysicsRevoluteJoint)getObjectByName("revJointFoot");
        revJointFoot2_ = (PhysicsRevoluteJoint)getObjectByName("revJointFoot2");
        dJointHead_ = (PhysicsDistanceJoint)getObjectByName("dJointHead");
        dJointTorso_ = (PhysicsDistanceJoint)getObjectByName("dJointTorso");
        dJointWaist_ = (PhysicsDistanceJoint)getObjectByName("dJointWaist");
        monoCycleSprite_ = (Sprite)getObjectByName("monoCycleSprite");
        outerSprite_ = (Sprite)getObjectByName("outerCircleSprite");
        footSprite_ = (Sprite)getObjectByName("footSprite");
        lowerLegSprite_ = (Sprite)getObjectByName("lowerLegSprite");
        upperLegSprite_ = (Sprite)getObjectByName("upperLegSprite");
        torsoSprite_ = (Sprite)getObjectByName("torsoSprite");
        lowerArmSprite_ = (Sprite)getObjectByName("lowerArmSprite");
        upperArmSprite_ = (Sprite)getObjectByName("upperArmSprite");
        headSprite_ = (Sprite)getObjectByName("headSprite");

        if (@global.GAMEDATA.currentPackID() == PackID.PACK_APOCALYPSE)
        {
            applyPack2Effect();
        }
        spritesScale_ = headSprite_.sprite().scale();

        // The smoke is scheduled only when the main body was found.
        if (motoCenter_ != null)
        {
            schedule(new SEL("loadBurnoutSmoke"));
            @global.CCLOG("Moto loaded!");
        }
        else
        {
            @global.CCLOG("Moto not found!");
        }
    }
    /// <summary>
    /// Parts are resolved before base.loadEntity runs.
    /// </summary>
    public override bool loadEntity()
    {
        loadMotoParts();
        bool retVal = base.loadEntity();
        return retVal;
    }
    public override void unloadEntity()
    {
        base.unloadEntity();
    }
    /// <summary>
    /// Sets the burnout charge to 0 rather than 1, so the first full charge after a reset takes two
    /// seconds instead of one.
    /// </summary>
    public override void reset()
    {
        updateOuterCircle();
        cycleGround_ = cycleGroundPrecise_ = false;
        dead_ = false;
        burnoutPower_ = 0f;
        lastHeadLinearVelocity_ = headLinearVelocity_ = 0f;
        rpm_ = 0f;
    }
    /// <summary>
    /// Changes the density of every fixture on the body; ResetMassData is what makes Box2D
    /// recompute the mass from the new density.
    /// </summary>
    public void setMotoDensity(float density)
    {
        b2Body moto = motoCenter_.body();
        for (b2Fixture f = moto.GetFixtureList(); f != null; f = f.GetNext())
        {
            f.SetDensity(density);
        }
        moto.ResetMassData();
    }

    /// <summary>
    /// Acts only on the outer wheel. The normal is flipped when the contact is not outside, and the
    /// tangent is the normal rotated 90 degrees clockwise, so a normal of (0, 1) gives (1, 0).
    /// </summary>
    public void wheelContact(b2Contact contact, Entity entity, Entity collideEntity)
    {
        if (entity == outerCircle_)
        {
            cycleGround_ = cycleGroundPrecise_ = true;
            b2WorldManifold worldManifold = new b2WorldManifold();
            contact.GetWorldManifold(worldManifold);
            b2Vec2 normal = worldManifold.normal;
            lastGroundContactPosition_ = worldManifold.points[0];
            lastGroundContactPosition_ *= MonoCycle.MIN_SPEED_BURNOUT;
            if (!Geometry.isContactOutside(contact, entity, collideEntity))
            {
                normal = -normal;
            }
            groundTangent_ = new b2Vec2(normal.Y, -normal.X);
        }
    }

    /// <summary>
    /// Expects this vehicle's entity on fixture A. Head contact with GROUND or SWAMP, but not
    /// GROUND_TEST, posts "kill" while the rider is alive.
    /// </summary>
    public override void addContact(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB)
    {
        Entity eA = (Entity)fixtureA.GetUserData();
        Entity eB = (Entity)fixtureB.GetUserData();

        bool isGroundTag = ((eB.tag() == (int)EntityTags.GROUND) || (eB.tag() == (int)EntityTags.GROUND_TEST) || (eB.tag() == (int)EntityTags.SWAMP));

        // Head hits the ground
        bool headKillTag = ((eB.tag() == (int)EntityTags.GROUND) || (eB.tag() == (int)EntityTags.SWAMP));
        if (headKillTag && (eA == heroHead_) && !dead_)
        {
            NSNotificationCenter.defaultCenter().postNotificationName("kill", null, null);
        }

        if (isGroundTag)
        {
            // Records the tag for any part touching ground, but wheelContact updates ground state
            // only for the outer wheel.
            lastGroundTag_ = eB.tag();
            wheelContact(contact, eA, eB);
        }
        else if((eB.tag() == (int)EntityTags.WATER) && eA == motoCenter_)
        {
            ++waterContacts_;
            underwater_ = true;
        }

        base.addContact(contact, fixtureA, fixtureB);
    }

    /// <summary>
    /// Only the outer wheel leaving the ground starts the grounded delay; underwater_ clears when
    /// the last water contact ends.
    /// </summary>
    public override void removeContact(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB)
    {
        Entity eA = (Entity)fixtureA.GetUserData();
        Entity eB = (Entity)fixtureB.GetUserData();

        bool isGroundTag = ((eB.tag() == (int)EntityTags.GROUND) || (eB.tag() == (int)EntityTags.GROUND_TEST) || (eB.tag() == (int)EntityTags.SWAMP));

        if (isGroundTag)
        {
            if (eA == outerCircle_)
            {
                cycleGroundDelay_ = MonoCycle.GROUND_DELAY;
                cycleGroundPrecise_ = false;
            }        
        }
        else if(eB.tag() == (int)EntityTags.WATER && eA == motoCenter_)
        {
            --waterContacts_;

            if (waterContacts_ == 0)
            {
                underwater_ = false;
            }
        }

        base.removeContact(contact, fixtureA, fixtureB);

    }

    /// <summary>
    /// Refreshes the ground tangent on every solver step, but only for GROUND-tagged fixtures on
    /// side B.
    /// </summary>
    public override void PreSolve(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB, b2Manifold oldManifold)
    {
        Entity eA = (Entity)fixtureA.GetUserData();
        Entity eB = (Entity)fixtureB.GetUserData();

        int tagA = eB.tag();

        switch (tagA)
        {
            case (int)EntityTags.GROUND:
                {
                    wheelContact(contact, eA, eB);
                }
                break;
        }
        base.PreSolve(contact, fixtureA, fixtureB, oldManifold);
    }
    /// <summary>
    /// Reports the delayed grounded flag, not the exact contact state.
    /// </summary>
    public bool fullGround()
    {
        return cycleGround_;
    }

    /// <summary>
    /// Updates the touch count and last touch point even when dead. With a width of 480, x above
    /// 320 means gas, x below 160 means brake, and the middle third sets nothing.
    /// </summary>
    public override void ccTouchesBegan(NSSet touches, UIEvent @event)
    {
        touchesCount_ += touches.count();
        UITouch touch = (UITouch)touches.anyObject();
        Point location = touch.locationInView(touch.view());
        Point convertedLocation = CCDirector.sharedDirector().convertToGL(location);

        lastTouchPoint_ = convertedLocation;
        if (dead_)
        {
            return;
        }

        float dividerWidth = @global.MANAGER.getScreenSize().width / 3f;

        if (convertedLocation.x > dividerWidth * 2)
        {
            burningGas_ = true;
            return;
        }

        if (convertedLocation.x < dividerWidth)
        {
            braking_ = true;
            return;
        }
    }

    public override void ccTouchesEnded(NSSet touches, UIEvent @event)
    {
        touchesCount_ -= touches.count();

        UITouch touch = (UITouch)touches.anyObject();
        Point location = touch.locationInView(touch.view());
        Point convertedLocation = CCDirector.sharedDirector().convertToGL(location);

        // Release is split at the screen center rather than in thirds. Lifting on the right clears
        // gas, resets the burnout charge to 1 and hides the smoke; lifting on the left clears
        // brake.
        if (convertedLocation.x > @global.MANAGER.getScreenCenter().x)
        {
            burningGas_ = false;
            burnoutPower_ = 1f;
            burnoutPSystem_.Life = 0f;
            burnoutPSystem_.LifeVar = 0f;
        }
        else
        {
            braking_ = false;
        }

        if (touchesCount_ == 0)
        {
            burningGas_ = false;
            braking_ = false;
        }
    }
    /// <summary>
    /// Scales only the rider sprites; the wheel and monocycle sprites keep their scale.
    /// </summary>
    public void setSpritesScale(float spritesScale)
    {
        spritesScale_ = spritesScale;

        footSprite_.setScale(spritesScale_);
        lowerLegSprite_.setScale(spritesScale_);
        upperLegSprite_.setScale(spritesScale_);
        torsoSprite_.setScale(spritesScale_);
        lowerArmSprite_.setScale(spritesScale_);
        upperArmSprite_.setScale(spritesScale_);
        headSprite_.setScale(spritesScale_);
    }
    public float spritesScale()
    {
        return spritesScale_;
    }
    /// <summary>
    /// An empty override, so scale requests on this node have no effect.
    /// </summary>
    public override void setScale(float scale)
    {
    }
    /// <summary>
    /// Returns the raw body angle, without the wrapping that update applies.
    /// </summary>
    public override float getBikeRotation ()
    {
      b2Body moto = motoCenter_.body();
      return moto.GetAngle();
    }
    public override b2Body getBikeBody ()
    {
      return motoCenter_.body();
    }
    public override GhostRecorder createGhostRecorder()
    {
      GhostRecorder result = base.createGhostRecorder ();
      return result;
    }
}
