/*
 * Drives a single-wheeled bike entity with a ragdoll rider on top of Bike. loadEntity first calls
 * loadMotoParts, which finds the physics bodies, joints and sprites by name and schedules the
 * one-shot burnout smoke setup. Contact callbacks (addContact, PreSolve, removeContact) keep
 * per-collider ground flags and the ground tangent up to date. Each update reads accelerometer
 * tilt to spin the bike, derives lean and pose values, then applies throttle force or braking
 * friction according to the burningGas_/braking_ flags that the touch handlers set. Kill only
 * marks a head hit; the next update turns that into death by unloading the rider's joints.
 */
using System;

using uint8 = System.Byte;
using uint16 = System.UInt16;
using uint32 = System.UInt32;
using uint64 = System.UInt64;

using int8 = System.SByte;
using int16 = System.Int16;
using int32 = System.Int32;
using int64 = System.Int64;

public class HoverBike:Bike {

    /// <summary>
    /// Copied into centerForce_ by init; it scales the throttle force applied at the power point.
    /// </summary>
    public const float BIKE_CENTER_FORCE = 1.5f;
    public const float BIKE_WHEEL_FORCE = 0.9f;

    /// <summary>
    /// Above this speed the tilt-driven angular velocity is amplified; see rotaHackPower in update.
    /// </summary>
    public const float ROTATION_HACK_MIN_SPEED = 90;

    public const float MAX_LIMITED_SPEED_REAL = 132;
    /// <summary>
    /// speedLimit starts clamping above this speed and interpolates its cap from here up to
    /// MAX_SPEED.
    /// </summary>
    public const float MAX_LIMITED_SPEED = 127;
    public const float MAX_SPEED = 144;

    /// <summary>
    /// A head speed drop larger than this within one frame after a head hit triggers a screen
    /// shake.
    /// </summary>
    public const float MIN_SHAKE_SPEED = 20;

    public const float BACKWHEEL_DELAY = 0.1f;

    public const float MIN_SPEED_BURNOUT = 10;
    /// <summary>
    /// While throttling on ground, a slower bike is set to exactly this speed along the ground
    /// tangent.
    /// </summary>
    public const float MIN_SPEED = 25.0f;
    public const float MOTION_POWER = 4500;

    /// <summary>
    /// Seconds a collider still counts as grounded after its ground contact ends.
    /// </summary>
    public const float GROUND_DELAY = 0.1f;

    public const float BURNOUT_POWER = 1;
    public const float BURNOUT_MAX_POWER = 2;
    public static float BURNOUT_DJOINT_NORMAL { get { return 2.912197f; } }
    public static float BURNOUT_DJOINT_BURNING { get { return 2.6f; } }
    /// <summary>
    /// Net number of active touches, used by ccTouchesEnded to clear both inputs once the last
    /// finger lifts.
    /// </summary>
    protected int touchesCount_;
    protected PhysicsDistanceJoint dJointHead_;
    protected PhysicsDistanceJoint dJointTorso_;
    protected PhysicsDistanceJoint dJointWaist_;
    protected PhysicsRevoluteJoint revJointHand1_;
    protected PhysicsRevoluteJoint revJointHand2_;
    protected PhysicsRevoluteJoint revJointElbow_;
    protected PhysicsRevoluteJoint revJointShoulder_;
    protected PhysicsRevoluteJoint revJointHead_;
    protected PhysicsRevoluteJoint revJointKnee_;
    protected PhysicsRevoluteJoint revJointFoot1_;
    protected PhysicsRevoluteJoint revJointFoot2_;
    protected PhysicsObject motoCenter_;
    protected PhysicsObject hiddenColliderLeft_;
    protected PhysicsObject hiddenColliderRight_;
    protected PhysicsObject heroTorso_;
    protected PhysicsObject heroHead_;
    public PhysicsObject MotoCenter { get { return motoCenter(); } }
    public PhysicsObject motoCenter() { return motoCenter_; }
    public PhysicsObject HeroTorso { get { return heroTorso(); } }
    public PhysicsObject heroTorso() { return heroTorso_; }
    public PhysicsRevoluteJoint RevJointHead { get { return revJointHead(); } }
    public PhysicsRevoluteJoint revJointHead() { return revJointHead_; }
    private Sprite outerSprite_;
    private Sprite monoCycleSprite_;
    private Sprite footSprite_;
    private Sprite lowerLegSprite_;
    private Sprite upperLegSprite_;
    private Sprite torsoSprite_;
    private Sprite lowerArmSprite_;
    private Sprite upperArmSprite_;
    private Sprite headSprite_;
    public Sprite HeadSprite { get { return headSprite(); } }
    public Sprite headSprite() { return headSprite_; }
    public Sprite TorsoSprite { get { return torsoSprite(); } }
    public Sprite torsoSprite() { return torsoSprite_; }
    protected float spritesScale_;
    protected CGPoint lastTouchPoint_;
    protected int lastGroundTag_;

    protected float burnoutPower_;

    /// <summary>
    /// Unit-length direction along the most recent ground contact, set in wheelContact; throttle
    /// force is applied along it.
    /// </summary>
    protected b2Vec2 groundTangent_;

    protected bool burningGas_;
    protected bool braking_;
    protected ApplyForce directionRotation_;
    protected float centerForce_;
    protected float wheelForce_;
    /// <summary>
    /// Raw accelerometer tilt, sign-corrected for device orientation, refreshed every update.
    /// </summary>
    protected float tiltPoseValue_;
    /// <summary>
    /// Bike angle mapped to [-1, 1], where ±π/3 radians or more gives ±1.
    /// </summary>
    protected float leanValue_;
    /// <summary>
    /// Tilt plus lean, clamped to [-1, 1]; update overwrites it unless ControlPose is set, so
    /// external writers must set ControlPose first.
    /// </summary>
    protected float poseValue_;
    protected bool freePose_;
    protected bool controlPose_;
    protected float linearVelocity_;
    protected float lastHeadLinearVelocity_;
    protected float headLinearVelocity_;
    protected bool hasOutline_;
    protected NSMutableArray outlineSprites_;
    protected CCParticleSystemQuad burnoutPSystem_;

    /// <summary>
    /// Offset of the throttle force's application point from the bike center, in the body's frame;
    /// init sets it to (0, -1).
    /// </summary>
    protected float powerCenterX_;
    protected float powerCenterY_;

    public float PowerCenterX { get { return powerCenterX(); } set { setPowerCenterX(value); } }
    public float powerCenterX() { return powerCenterX_; }
    public void setPowerCenterX(float powerCenterX) { powerCenterX_ = (powerCenterX); }
    public float PowerCenterY { get { return powerCenterY(); } set { setPowerCenterY(value); } }
    public float powerCenterY() { return powerCenterY_; }
    public void setPowerCenterY(float powerCenterY) { powerCenterY_ = (powerCenterY); }

    public bool ControlPose { get { return controlPose(); } set { setControlPose(value); } }
    public bool controlPose() { return controlPose_; }
    public void setControlPose(bool controlPose) { controlPose_ = (controlPose); }
    public bool FreePose { get { return freePose(); } set { setFreePose(value); } }
    public bool freePose() { return freePose_; }
    public void setFreePose(bool freePose) { freePose_ = (freePose); }
    public float PoseValue { get { return poseValue(); } set { setPoseValue(value); } }
    public float poseValue() { return poseValue_; }
    public void setPoseValue(float poseValue) { poseValue_ = (poseValue); }

    /// <summary>
    /// Seconds left before leftGround_ is cleared; only counts down while leftGroundPrecise_ is
    /// false.
    /// </summary>
    protected float leftGroundDelay_;
    protected bool leftGround_;
    protected float rightGroundDelay_;
    protected bool rightGround_;
    /// <summary>
    /// The Precise flags track a live contact; the plain Ground flags stay true for GROUND_DELAY
    /// seconds after it ends, which smooths short bounces.
    /// </summary>
    protected bool leftGroundPrecise_;
    protected bool rightGroundPrecise_;

    /// <summary>
    /// Scaled by 10 when stored in wheelContact.
    /// </summary>
    protected b2Vec2 lastGroundContactPosition_;

    /// <summary>
    /// Sets defaults only when base.init succeeds; centerForce_ and wheelForce_ are zeroed first
    /// and then overwritten with the bike constants, so the constants are what remain.
    /// </summary>
    public override Object init()
    {
        if (base.init() != null)
        {
            @global.CCLOG("Initializing MonoCycle!");

            headHit_ = false;
            dead_ = false;
            frontGround_ = backGround_ = false;
            burnoutPower_ = BURNOUT_POWER;
            controlPose_ = false;
            freePose_ = false;
            poseValue_ = 0;

            spritesScale_ = 1;

            outlineSprites_ = null;

            headLinearVelocity_ = lastHeadLinearVelocity_ = 0;

            wheelForce_ = 0;
            centerForce_ = 0;
			
			powerCenterX_ = 0;
			powerCenterY_ = -1;

            touchesCount_ = 0;
            base.setTouchEnabled(true);

            leftGround_ = leftGroundPrecise_ = false;
            rightGround_ = rightGroundPrecise_ = false;

            centerForce_ = BIKE_CENTER_FORCE;
            wheelForce_ = BIKE_WHEEL_FORCE;
        }
        return this;
    }

    public void enablePush() {
    }

    public void disablePush() {
    }

    public void forwardPush() {
    }

    public void backwardPush() {
    }

    public void pushRelease() {
    }

    public void applyPack2Effect() {
    }

    public void updateMotoDamper() {
    }

    public void updatePose() {
    }

    /// <summary>
    /// Any speed above MAX_LIMITED_SPEED is set to exactly the cap 127 + 17 × factor, keeping
    /// direction: factor 0 gives 127, 0.5 gives 135.5, 1 gives 144.
    /// </summary>
    public void speedLimit(b2Body body, float factor) {

        b2Vec2 vel = body.GetLinearVelocity();
        if (vel.Length() > MAX_LIMITED_SPEED) {

            vel.Normalize();
            vel *= MAX_LIMITED_SPEED + (MAX_SPEED - MAX_LIMITED_SPEED) * factor;

            body.SetLinearVelocity(vel);
        }
    }

    /// <summary>
    /// Eases rpm_ toward rpmTarget_: it falls by 1/80 of the gap per call, and rises by 1/40 with
    /// backGround_ or 1/20 otherwise. From rpm 0 toward target 1 without backGround_, rpm becomes
    /// 0.05.
    /// </summary>
    public void updateEngineRPM() {
        prevRpm_ = rpm_;

        if (rpmTarget_ - rpm_ < 0) {
            rpm_ += (rpmTarget_ - rpm_) / 80;
        }
        else {
            if (backGround_)
                rpm_ += (rpmTarget_ - rpm_) / 40;
            else rpm_ += (rpmTarget_ - rpm_) / 20;
        }

        // Rising rpm raises load (0.05 rise adds 0.1) and falling rpm lowers it; the next line
        // then relaxes load toward 0.5 by 1/50 of the gap.
        load_ -= (prevRpm_ - rpm_) * 2;
        load_ += (0.5f - load_) / 50;
    }

    /// <summary>
    /// The order matters: velocities are sampled first, rotation and pose come next, then throttle
    /// or brake, ground-flag timeouts, head-hit handling, and base.update last.
    /// </summary>
    public override void update(float dt) {

        b2Body motoCenterBody_ = hiddenColliderLeft_.body();
        b2Body motoCenterBodyRight_ = hiddenColliderRight_.body();
        b2Body motoCenter = motoCenter_.body();

        lastHeadLinearVelocity_ = headLinearVelocity_;
        headLinearVelocity_ = heroHead_.body().GetLinearVelocity().Length();

        linearVelocity_ = motoCenter.GetLinearVelocity().Length();

        if (justLeftGround_) {
            justLeftGround_ = false;
        }

        if (hasOutline_) {
            updateOutlineShift();
        }

        // Multiplier on tilt-driven spin that grows linearly past ROTATION_HACK_MIN_SPEED: at 132
        // it is (42 / 42) + 1 = 2.
        float rotaHackPower = 1;
        if (linearVelocity_ > ROTATION_HACK_MIN_SPEED) {
            rotaHackPower = ((linearVelocity_ - ROTATION_HACK_MIN_SPEED) / 42) + 1;
        }

        CMAccelerometerData data = @global.MANAGER.motionManager().AccelerometerData;

        tiltPoseValue_ = -data.Acceleration.y;

        if (@global.MANAGER.orientation() == UIDeviceOrientation.UIDeviceOrientationLandscapeLeft)
        {
            tiltPoseValue_ = -tiltPoseValue_;
        }

        // Tilt sets angular velocity directly rather than applying torque, at 7 rad/s per unit of
        // tilt, and stops once the rider is dead.
        float motoAV = -tiltPoseValue_ * 7f;
        if (!dead_)
            motoCenter.SetAngularVelocity(motoAV * rotaHackPower);

        float motoAngle = motoCenter.GetAngle();

        // Wraps the angle into [-π, π). Negative angles are mirrored first so fmodf always gets a
        // positive operand. Example: 7 rad → 10.14 mod 6.28 = 3.86 → 0.72 rad.
        if (motoAngle > 0) {
            motoAngle += (float)Math.PI;
            motoAngle = StdC.fmodf(motoAngle, 2 * (float)Math.PI);
            motoAngle -= (float)Math.PI;
        }
        else {
            motoAngle = -motoAngle;

            motoAngle += (float)Math.PI;
            motoAngle = StdC.fmodf(motoAngle, 2 * (float)Math.PI);
            motoAngle -= (float)Math.PI;

            motoAngle = -motoAngle;
        }

        // Lean reaches ±1 at π/r = π/3 radians; an angle of π/6 gives lean 0.5.
        float r = 3;

        if (motoAngle > (float)Math.PI / r)
        {
            leanValue_ = 1;
        }
        else if (motoAngle < -(float)Math.PI / r)
        {
            leanValue_ = -1;
        }
        else
        {
            leanValue_ = motoAngle / ((float)Math.PI / r);
        }

        if (!ControlPose) {
            poseValue_ = tiltPoseValue_ + leanValue_;
            poseValue_ = StdC.clampf(poseValue_, -1.0f, 1.0f);
        }

        if (!FreePose) {
            updatePose();
        }


        b2Vec2 bodyVelocity = motoCenter.GetLinearVelocity();
        float bodyAngle = motoCenter.GetAngle();
        b2Vec2 bodyTangent = Box2DUtils.getVectorFromAngle(bodyAngle);
        float dot = b2.b2Dot(bodyTangent, groundTangent_);

        updateEngineRPM();

        // Throttle wins only when the brake is not held; a brake touch alone takes the braking
        // branch.
        if (burningGas_ && !braking_) {

            b2Body bikeCenterBody = motoCenter_.body();

            if (leftGround_ || rightGround_) {

                // Target rpm is the speed as a fraction of MAX_SPEED, so 72 gives 0.5; airborne
                // throttle targets full rpm.
                rpmTarget_ = bodyVelocity.Length() / MAX_SPEED;

                float power = MOTION_POWER * scale_p * forceScale_;

                b2Vec2 force = groundTangent_;
                force.Normalize();
                force *= power;

                b2Vec2 force_min = force;

                b2Vec2 point = motoCenter.GetPosition();

                // When the last ground tag recorded by addContact is 7, no speed floor or force is
                // applied and only the rpm target and friction change.
                if (lastGroundTag_ != 7)
                {
                    if (bodyVelocity.Length() < MIN_SPEED) {
                        force_min.Normalize();
                        force_min *= MIN_SPEED;

                        motoCenter.SetLinearVelocity(force_min);
                    }

                    // The power point is rotated with the bike, so the default (0, -1) offset
                    // stays one unit below the center in the bike's own frame.
                    b2Vec2 center = new b2Vec2(powerCenterX_, powerCenterY_);
                    center = Box2DUtils.rotateVector(center, bodyAngle);
                    point += center;

                    force = force * centerForce_;
                    motoCenter.ApplyForce(force, point);
                }
            }
            else {
                rpmTarget_ = 1;
            }

            // Both hidden colliders lose friction while throttling so they slide rather than grip,
            // whether grounded or not.
            motoCenterBodyRight_.GetFixtureList().SetFriction(0);
            motoCenterBody_.GetFixtureList().SetFriction(0);

            forwardPush();
        }
        else if (braking_) {
            float power = 100;

            // Braking friction falls as speed rises: 30 gives (130 − 30) / 10 = 10, and 125 gives
            // 0.5, which is raised to NITRO_MIDAIR_POWER if below it.
            power = (130.0f - bodyVelocity.Length())
                / (MIN_SPEED_BURNOUT);

            if (power < NITRO_MIDAIR_POWER) {
                power = NITRO_MIDAIR_POWER;
            }

            motoCenterBodyRight_.GetFixtureList().SetFriction(power);
            motoCenterBody_.GetFixtureList().SetFriction(power);

            backwardPush();
        }
        else {

            rpmTarget_ = 0;

            pushRelease();
        }

        // Runs every frame while no live contact exists, so a contact that ended GROUND_DELAY (0.1
        // s) ago clears the flag; a new contact sets both flags again.
        if (!leftGroundPrecise_) {
            leftGroundDelay_ -= dt;

            if (leftGroundDelay_ <= 0) {
                leftGround_ = false;
            }
        }

        if (!rightGroundPrecise_) {
            rightGroundDelay_ -= dt;

            if (rightGroundDelay_ <= 0) {
                rightGround_ = false;
            }
        }

        // Turns the hit flagged by Kill into death here, inside update, rather than in the contact
        // callback.
        if (headHit_) {
            if (lastHeadLinearVelocity_ - headLinearVelocity_ > MIN_SHAKE_SPEED) {
                // Shake strength grows with the head speed before impact: 144 gives power 1 and
                // amplitude 17, while 20 gives power 0 and amplitude 2.
                float power = 1 - ((MAX_SPEED - lastHeadLinearVelocity_) / (MAX_SPEED - 20));
                @global.MANAGER.gameScene().shake(2 + 15 * power, 0.6f);
            }

            // Unloading these joints detaches the rider's hands, feet and body from the bike;
            // input flags and forced rotation are cleared so a dead rider gets no further drive.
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
    /// Only the first call flags a hit and cuts input; later calls before the next update change
    /// nothing. It always returns false.
    /// </summary>
    public override bool Kill(Object @object) {

        if (!headHit_) {
            burningGas_ = braking_ = false;
            headHit_ = true;
        }
        return false;
    }

    /// <summary>
    /// Scheduled by loadMotoParts and unscheduled at the end, so it runs once per schedule; any
    /// previous smoke system is removed first so only one stays attached.
    /// </summary>
    public void loadBurnoutSmoke() {
        String smokeFile = Device.getFullFilePath("Particles/burnout.plist");
        if (burnoutPSystem_ != null) {
            burnoutPSystem_.removeFromParentAndCleanup(true);
        }
        burnoutPSystem_ = (CCParticleSystemQuad)CCParticleSystemQuad.particleWithFile(smokeFile);
        burnoutPSystem_.PositionType = kCCPositionTypeRelative;

        // Life 0 keeps the system idle at load; ccTouchesEnded sets it back to 0 when throttle
        // ends.
        burnoutPSystem_.Life = 0;
        burnoutPSystem_.LifeVar = 0;

        // Only these two packs override the plist colors, each fading from opaque to fully
        // transparent.
        if (@global.GAMEDATA.currentPackID() == PackID.PACK_APOCALYPSE)
        {
            burnoutPSystem_.StartColor = ccc4f(0.0f, 0.0f, 0.0f, 1.0f);
            burnoutPSystem_.EndColor = ccc4f(0.0f, 0.0f, 0.0f, 0.0f);
        }
        else if (@global.GAMEDATA.currentPackID() == PackID.PACK_NEONCITY)
        {
            burnoutPSystem_.StartColor = ccc4f(0.75f, 0.75f, 0.75f, 1.0f);
            burnoutPSystem_.EndColor = ccc4f(0.75f, 0.75f, 0.75f, 0.0f);
        }

        addChild(burnoutPSystem_);

        unschedule(new SEL("loadBurnoutSmoke"));
    }

    /// <summary>
    /// Adds a tinted copy behind the given sprite (z −1) as a glow outline. Sprites without a sheet
    /// frame or texture file are skipped. The copy starts fully transparent, 5 % larger and shifted
    /// (2, −2) from center.
    /// </summary>
    public void outlineSprite(Sprite sprite) {

        CCSprite outlineSprite;

        if (sprite.spriteSheet()) {
            outlineSprite = (CCSprite)CCSprite.spriteWithSpriteFrameName(sprite.frame());
        } else if (sprite.textureFile() != null) {
            outlineSprite = (CCSprite)CCSprite.spriteWithFile(Device.getFullFilePath(sprite.textureFile()));
        } else {
            return;
        }

        sprite.sprite().addChild(outlineSprite, -1);
        outlineSprite.setColor(new ccColor3B(255, 150, 0));
        outlineSprite.setOpacityModifyRGB(false);
        outlineSprite.setOpacity(0);

        outlineSprite.setPosition(new CGPoint(outlineSprite.textureRect().size.width / 2 + 2.0f,
                 outlineSprite.textureRect().size.height / 2 - 2.0f));
        outlineSprite.setScale(1.05f);

        if (outlineSprites_ == null) {
            outlineSprites_ = (NSMutableArray) new NSMutableArray().init();
        }
        // UserObject links the outline back to its parent sprite so updateOutlineShift can read
        // that sprite's rotation.
        outlineSprite.UserObject = sprite.sprite();
        outlineSprites_.addObject(outlineSprite);
    }

    /// <summary>
    /// Re-centers each outline with a (3, −3) offset rotated by its parent's rotation. Cocos2d
    /// rotation is clockwise while ccpRotateByAngle turns counterclockwise, so the shift keeps the
    /// same on-screen direction as the parent turns.
    /// </summary>
    public void updateOutlineShift() {
        if (outlineSprites_ != null) {

            CGPoint point;
            CGSize spriteSize;
            CCSprite outlined;

            foreach(CCSprite outlineSprite in outlineSprites_)
            {
                point = new CGPoint(3, -3);
                spriteSize = outlineSprite.textureRect().size;
                outlined = (CCSprite)outlineSprite.UserObject;
                point = NSObject.ccpRotateByAngle(point, new CGPoint(0, 0),
                        @global.CC_DEGREES_TO_RADIANS(outlined.Rotation));
                        outlineSprite.setPosition(
                        new CGPoint(spriteSize.width / 2 + point.x,
                                spriteSize.height / 2 + point.y));
            }
        }
    }

    /// <summary>
    /// Every part is found by its scene name; a missing name leaves the field null, and only
    /// motoCenter_ is checked. headSprite_ must exist because its scale seeds spritesScale_.
    /// </summary>
    public void loadMotoParts() {
        heroTorso_ = (PhysicsObject)getObjectByName("heroTorso");

        motoCenter_ = (PhysicsObject)getObjectByName("MotoCenter");

        hiddenColliderLeft_ = (PhysicsObject)getObjectByName("hiddenColliderLeft");
        hiddenColliderRight_ = (PhysicsObject)getObjectByName("hiddenColliderRight");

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

        if (@global.GAMEDATA.currentPackID() == PackID.PACK_APOCALYPSE) {
            applyPack2Effect();
        }

        spritesScale_ = headSprite_.sprite().scale();

        // Smoke setup is deferred to a scheduled call and only happens when the bike center was
        // found.
        if (motoCenter_ != null) {
            schedule(new SEL("loadBurnoutSmoke"));

            @global.CCLOG("Moto loaded!");
        }
        else {
            @global.CCLOG("Moto not found!");
        }
    }

    /// <summary>
    /// Parts are found before the base entity load runs.
    /// </summary>
    public override bool loadEntity() {

        loadMotoParts();

        bool result = base.loadEntity();

        return result;
    }

    public override void unloadEntity() {
        base.unloadEntity();
    }

    /// <summary>
    /// Clears ground contact, death, burnout power, head speeds and rpm; the input flags and touch
    /// count keep their values.
    /// </summary>
    public override void reset() {
        leftGround_ = leftGroundPrecise_ = false;
        rightGround_ = rightGroundPrecise_ = false;
        dead_ = false;
        burnoutPower_ = 0;
        lastHeadLinearVelocity_ = headLinearVelocity_ = 0;
        rpm_ = 0;
    }

    /// <summary>
    /// Sets every fixture on the bike center body; ResetMassData is needed because Box2D does not
    /// recompute mass when a density changes.
    /// </summary>
    public void setMotoDensity(float density) {
        b2Body motoBody_ = motoCenter_.body();

        b2Fixture fixture_ = motoBody_.GetFixtureList();

        while (fixture_ != null) {
            fixture_.SetDensity(density);
            fixture_ = fixture_.GetNext();
        }

        motoBody_.ResetMassData();
    }

    /// <summary>
    /// Only the two hidden colliders update ground state. A contact with a different entity of the
    /// bike is ignored.
    /// </summary>
    public void wheelContact(b2Contact contact, Entity entity, Entity collideEntity) {
        
        if (entity == hiddenColliderLeft_
                || entity == hiddenColliderRight_) {

            if (entity == hiddenColliderLeft_) {
                leftGround_ = leftGroundPrecise_ = true;
            }
            else if (entity == hiddenColliderRight_) {
                rightGround_ = rightGroundPrecise_ = true;
            }

            b2WorldManifold wmanifold = new b2WorldManifold();
            contact.GetWorldManifold(wmanifold);


            b2Vec2 normal = wmanifold.normal;

            lastGroundContactPosition_ = wmanifold.points[0];
            lastGroundContactPosition_ *= 10.0f;

            // The manifold normal points from fixture A to B, so its sign is corrected by which
            // side of the collider the contact is on.
            if (!Geometry.isContactOutside(contact, entity, collideEntity)) {
                normal = -normal;
            }

            // Turns the normal 90° clockwise to get the tangent: normal (0, 1) gives tangent (1,
            // 0).
            groundTangent_ = new b2Vec2(normal.Y, -normal.X);
        }
    }

    public override void addContact(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB) {

        Entity entityA = (Entity)(fixtureA.GetUserData());
        Entity entityB = (Entity)(fixtureB.GetUserData());

        // Assumes fixture B belongs to the surface and fixture A to the bike; only ground, break
        // and four-wheel tags count as driving surfaces.
        bool isWheelCollision = entityB.tag() == Tags.TAG_GROUND ||
             entityB.tag() == Tags.TAG_BREAK ||
             entityB.tag() == Tags.TAG_FOURWHEEL;

        if (isWheelCollision) {
            lastGroundTag_ = entityB.tag();
            wheelContact(contact, entityA, entityB);
        }

        base.addContact(contact, fixtureA, fixtureB);
    }

    public override void removeContact(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB) {

        Entity entityA = (Entity)(fixtureA.GetUserData());
        Entity entityB = (Entity)(fixtureB.GetUserData());

        bool isWheelCollision = entityB.tag() == Tags.TAG_GROUND ||
             entityB.tag() == Tags.TAG_BREAK ||
             entityB.tag() == Tags.TAG_FOURWHEEL;

        // Instead of clearing the ground flag at once, this starts the GROUND_DELAY countdown that
        // update runs.
        if (isWheelCollision) {
            if (entityA == hiddenColliderLeft_) {
                leftGroundDelay_ = GROUND_DELAY;
                leftGroundPrecise_ = false;
            }
            else if (entityA == hiddenColliderRight_) {
                rightGroundDelay_ = GROUND_DELAY;
                rightGroundPrecise_ = false;
            }
        }

        base.removeContact(contact, fixtureA, fixtureB);
    }

    /// <summary>
    /// Re-runs wheelContact on every solver step for plain ground only, so the tangent follows
    /// curved terrain while contact lasts.
    /// </summary>
    public override void PreSolve(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB, b2Manifold oldManifold) {
        Entity entityA = (Entity)(fixtureA.GetUserData());
        Entity entityB = (Entity)(fixtureB.GetUserData());

        int tag0 = entityB.tag();

        switch (tag0) {
            case Tags.TAG_GROUND:
                wheelContact(contact, entityA, entityB);
                break;
        }

        base.PreSolve(contact, fixtureA, fixtureB, oldManifold);
    }

    /// <summary>
    /// True only when both hidden colliders count as grounded, grace delay included.
    /// </summary>
    public bool fullGround() {
        return leftGround_ && rightGround_;
    }

    /// <summary>
    /// Screen thirds decide the input: with a 960-wide screen, x &gt; 640 throttles and x &lt; 320
    /// brakes, while the middle third does nothing. The touch is counted and its point stored even
    /// when dead.
    /// </summary>
    public override void ccTouchesBegan(NSSet touches, UIEvent @event) {
        touchesCount_ += touches.count();

        UITouch touch_ = (UITouch)touches.anyObject();

        CGPoint location = touch_.locationInView(touch_.view());
        CGPoint glLocation = CCDirector.sharedDirector().convertToGL(location);

        lastTouchPoint_ = glLocation;

        if (dead_) {
            return;
        }

        float screenWidthOfThird = @global.MANAGER.getScreenSize().width / 3;

        if (glLocation.x > (screenWidthOfThird * 2)) {
            burningGas_ = true;
        }
        else if (glLocation.x < (screenWidthOfThird)) {
            braking_ = true;
        }
    }

    /// <summary>
    /// Release uses the screen center rather than thirds: a release in the right half ends throttle
    /// and resets burnout, and one in the left half ends braking. Once no touches remain, both are
    /// cleared.
    /// </summary>
    public override void ccTouchesEnded(NSSet touches, UIEvent @event) {
        touchesCount_ -= touches.count();

        UITouch touch_ = (UITouch)touches.anyObject();

        CGPoint location = touch_.locationInView(touch_.view());
        CGPoint glLocation = CCDirector.sharedDirector().convertToGL(location);

        if (glLocation.x > @global.MANAGER.getScreenCenter().x) {

            burningGas_ = false;
            burnoutPower_ = BURNOUT_POWER;
            burnoutPSystem_.Life = 0;
            burnoutPSystem_.LifeVar = 0;
        }
        else {
            braking_ = false;
        }

        if (touchesCount_ == 0) {
            burningGas_ = false;
            braking_ = false;
        }
    }

    /// <summary>
    /// Scales only the rider's body sprites; the wheel and outer circle sprites keep their scale.
    /// </summary>
    public void setSpritesScale(float spritesScale) {
        spritesScale_ = spritesScale;

        footSprite_.setScale(spritesScale_);
        lowerLegSprite_.setScale(spritesScale_);
        upperLegSprite_.setScale(spritesScale_);
        torsoSprite_.setScale(spritesScale_);
        lowerArmSprite_.setScale(spritesScale_);
        upperArmSprite_.setScale(spritesScale_);
        headSprite_.setScale(spritesScale_);
    }

    public float spritesScale() {
        return spritesScale_;
    }

    public override void setScale(float scale) {
    }

    /// <summary>
    /// Returns the bike center body's Box2D angle in radians, without the wrapping that update
    /// applies.
    /// </summary>
    public override float getBikeRotation() {
        b2Body body = motoCenter_.body();
        return body.GetAngle();
    }

    public override b2Body getBikeBody() {
        return motoCenter_.body();
    }

    public override GhostRecorder createGhostRecorder() {
        GhostRecorder gr = base.createGhostRecorder();

        return gr;
    }
}
