/// <summary>
/// Connects two physics objects with a Box2D line joint through one anchor, which both objects
/// register; a missing object is replaced by the ground body. Motor, limit, axis and collide
/// settings are stored in fields, and the setters and loadEntity push them onto the live joint.
/// Limits and the axis angle are stored in degrees and converted to radians when applied. The axis
/// direction is the stored angle plus a quarter turn. prepareFlip and flip mirror the anchors and
/// negate the axis X component.
/// </summary>
public class PhysicsLineJoint : PhysicsJoint
{
    protected b2LineJoint lineJoint_;

    /// <summary>
    /// Unlike in the distance joint, prepareFlip sets this only when a joint exists.
    /// </summary>
    protected bool flipAnchors_;
    protected b2Vec2 savedAnchorA_;
    protected b2Vec2 savedAnchorB_;

    protected bool motor_;
    protected float motorSpeed_;
    protected float maxForce_;
    protected bool limited_;
    protected float maxLimit_;
    protected float minLimit_;
    /// <summary>
    /// Degrees; loadEntity and setAxisAngle add π/2 after converting to radians.
    /// </summary>
    protected float axisAngle_;
    protected bool collideConnected_;
    // Property synthesization
    public bool Motor
    {
        get { return motor(); }
        set { setMotor(value); }
    }

    public float Speed
    {
        get { return speed(); }
        set { setSpeed(value); }
    }
    public float speed() { return motorSpeed_; }

    public float MaxForce
    {
        get { return maxForce(); }
        set { setMaxForce(value); }
    }
    public float maxForce() { return maxForce_; }

    public bool Limited
    {
        get { return limited(); }
        set { setLimited(value); }
    }
    public bool limited() { return limited_; }

    public float MinLimit
    {
        get { return minLimit(); }
        set { setMinLimit(value); }
    }
    public float minLimit() { return minLimit_; }

    public float MaxLimit
    {
        get { return maxLimit(); }
        set { setMaxLimit(value); }
    }
    public float maxLimit() { return maxLimit_; }

    public float AxisAngle
    {
        get { return axisAngle(); }
        set { setAxisAngle(value); }
    }
    public float axisAngle() { return axisAngle_; }

    public bool CollideConnected
    {
        get { return collideConnected(); }
        set { setCollideConnected(value); }
    }
    public bool collideConnected() { return collideConnected_; }
    public override object init()
    {
        if (base.init() != null)
        {
            world_ = @global.MANAGER.physics().world();

            lineJoint_ = null;

            anchorPointA_ = null;

            // Defaults: motor on at speed -2000 with max force 4000, and the limit enabled over 0
            // to 180 degrees.
            motor_ = true;
            motorSpeed_ = -2000.0f;
            maxForce_ = 4000.0f;

            collideConnected_ = false;

            limited_ = true;
            minLimit_ = 0;
            maxLimit_ = 180;
            axisAngle_ = 0;
        }
        return this;
    }
    /// <summary>
    /// Draws nothing and does not call base.draw.
    /// </summary>
    public override void draw()
    {
    }
    public void drawJointTransform(bool transform)
    {
    }
    public override void setJointRemoved()
    {
        lineJoint_ = null;
    }
    public override void setAnchorPointA(CGPoint anchorPoint)
    {
        // setAnchorPointB is not overridden, so the base no-op applies and this single anchor
        // serves both objects. Both objects must be set before this call, because the anchor
        // records pObjectB_ and registers with each non-null object.
        anchorPointA_ = (JointAnchor)JointAnchor.AnchorAt(anchorPoint, this, pObjectA_);
        anchorPointA_.setPObject2(pObjectB_);
        // anchor point A references both physics objects
        if (pObjectA_ != null)
        {
            pObjectA_.addJointAnchor(anchorPointA_);
        }
        if (pObjectB_ != null)
        {
            pObjectB_.addJointAnchor(anchorPointA_);
        }
    }
    public override void setPhysicsObjectA(PhysicsObject pObjectA)
    {
        pObjectA_ = pObjectA;
    }
    public override void setPhysicsObjectB(PhysicsObject pObjectB)
    {
        pObjectB_ = pObjectB;
    }
    /// <summary>
    /// Empty and does not call base.update, so PhysicsJoint.update's call to MANAGER.simulation()
    /// is skipped for line joints.
    /// </summary>
    public override void update(float dt)
    {
    }

    public override void unloadEntity()
    {
        // Destroy the line joint, but do not delete de pObjects
        if (lineJoint_ != null)
        {
            world_.DestroyJoint(lineJoint_);
            lineJoint_ = null;
        }

        base.unloadEntity();
    }

    public override bool loadEntity()
    {
        b2Body bodyA = @global.MANAGER.physics().GroundBody;
        b2Body bodyB = bodyA;

        if (pObjectA_ != null)
            bodyA = pObjectA_.body();

        if (pObjectB_ != null)
            bodyB = pObjectB_.body();

        // Unlike the distance joint, the anchor position is passed as it is, with no transform by
        // either object.
        b2Vec2 anchorPos = anchorPointA_.b2Pos();

        lineJoint_ = Box2DUtils.lineJointFromBody(bodyA, bodyB, anchorPos, world_);

        lineJoint_.EnableMotor(motor_);
        lineJoint_.SetMotorSpeed(motorSpeed_);
        lineJoint_.SetMaxMotorForce(maxForce_);

        lineJoint_.EnableLimit(limited_);
        // Example: the default 0 to 180 degrees becomes 0 to π radians.
        lineJoint_.SetLimits(@global.CC_DEGREES_TO_RADIANS(minLimit_), @global.CC_DEGREES_TO_RADIANS(maxLimit_));

        lineJoint_.SetCollideConnected(collideConnected_);

        // The added 1.5707964 is π/2, a quarter turn. An axisAngle_ of 0 gives π/2 and 90 gives π.
        float angle = @global.CC_DEGREES_TO_RADIANS(axisAngle_) + 1.5707964f;
        b2Vec2 axis = Box2DUtils.getVectorFromAngle(angle);

        lineJoint_.SetAxis(axis);

        return base.loadEntity();
    }

    public override bool deleteFromWorld(bool forced)
    {
        // The Box2D joint is destroyed first; the shared anchor is then removed from both objects,
        // matching the two registrations in setAnchorPointA.
        unloadEntity();

        // Remove this entity from physicsObjects lists
        if (pObjectA_ != null)
        {
            pObjectA_.removeJointAnchor(anchorPointA_);
        }

        if (pObjectB_ != null)
        {
            pObjectB_.removeJointAnchor(anchorPointA_);
        }
        return base.deleteFromWorld(forced);
    }
    // Vertical or Horizontal flips can be done by flipping the anchors
    public override void prepareFlip()
    {
        if (lineJoint_ != null)
        {
            flipAnchors_ = true;

            savedAnchorA_ = lineJoint_.GetAnchorA();
            savedAnchorB_ = lineJoint_.GetAnchorB();
        }
    }
    public override void flip(CGPoint center, CGPoint axis)
    {
        if (lineJoint_ != null)
        {
            b2Vec2 localA, localB;

            // Saved anchors from prepareFlip are used once and the flag is cleared; otherwise the
            // current anchors are read.
            if (flipAnchors_)
            {
                localA = savedAnchorA_;
                localB = savedAnchorB_;
                flipAnchors_ = false;
            }
            else
            {
                localA = lineJoint_.GetAnchorA();
                localB = lineJoint_.GetAnchorB();
            }

            b2Vec2 newA = Box2DUtils.mirrorPoint(localA, Entity.ccpTob2Vector(axis), Entity.ccpTob2Vector(center));
            b2Vec2 newB = Box2DUtils.mirrorPoint(localB, Entity.ccpTob2Vector(axis), Entity.ccpTob2Vector(center));

            lineJoint_.SetAnchorA(newA);
            lineJoint_.SetAnchorB(newB);

            // Flip joint axis
            b2Vec2 jAxis = lineJoint_.GetAxis();
            // Negating X reflects the axis direction across the vertical, whatever axis was passed
            // to flip; the result is written back with SetAxis.
            jAxis.X = -jAxis.X;
            lineJoint_.SetAxis(jAxis);
        }
    }

    public void setMotor(bool enabled)
    {
        motor_ = enabled;
        if (lineJoint_ != null)
        {
            lineJoint_.EnableMotor(enabled);
        }
    }

    public bool motor()
    {
        // Prefers the live joint's state once loaded.
        if (lineJoint_ == null)
            return motor_;
        return lineJoint_.IsMotorEnabled();
    }

    public void setSpeed(float speed)
    {
        motorSpeed_ = speed;
        if (lineJoint_ != null)
        {
            lineJoint_.SetMotorSpeed(motorSpeed_);
        }
    }

    public void setMaxForce(float maxForce)
    {
        maxForce_ = maxForce;
        if (lineJoint_ != null)
        {
            lineJoint_.SetMaxMotorForce(maxForce_);
        }
    }

    public void setLimited(bool limited)
    {
        limited_ = limited;
        if (lineJoint_ != null)
        {
            lineJoint_.EnableLimit(limited_);
        }
    }

    public void setMinLimit(float minLimit)
    {
        minLimit_ = minLimit;
        // Keeps min no greater than max by raising max. Example: with 0 to 180, setMinLimit(200)
        // makes the range 200 to 200.
        if (minLimit_ > maxLimit_)
            maxLimit_ = minLimit_;
        if (lineJoint_ != null)
        {
            lineJoint_.SetLimits(@global.CC_DEGREES_TO_RADIANS(minLimit_), @global.CC_DEGREES_TO_RADIANS(maxLimit_));
        }
    }
    public void setMaxLimit(float maxLimit)
    {
        maxLimit_ = maxLimit;
        // Keeps max no smaller than min by lowering min. Example: with 0 to 180, setMaxLimit(-10)
        // makes the range -10 to -10.
        if (maxLimit_ < minLimit_)
            minLimit_ = maxLimit_;
        if (lineJoint_ != null)
        {
            lineJoint_.SetLimits(@global.CC_DEGREES_TO_RADIANS(minLimit_), @global.CC_DEGREES_TO_RADIANS(maxLimit_));
        }
    }
    public void setCollideConnected(bool collideConnected)
    {
        collideConnected_ = collideConnected;
        if (lineJoint_ != null)
        {
            lineJoint_.SetCollideConnected(collideConnected_);
        }
    }

    public void setAxisAngle(float newAngle)
    {
        axisAngle_ = newAngle;
        if (lineJoint_ != null)
        {
            // Same formula as loadEntity, so a live change matches what a reload would build.
            b2Vec2 axis = Box2DUtils.getVectorFromAngle(@global.CC_DEGREES_TO_RADIANS(axisAngle_) + 1.5707964f);
            lineJoint_.SetAxis(axis);
        }
    }
    public override void setMotorTriggerAction(bool enable, float speed, float accel)
    {
        // Changes only the live joint and leaves motor_ and motorSpeed_ as they are, so the next
        // loadEntity restores the stored settings; when no joint is loaded it does nothing.
        if (lineJoint_ != null)
        {
            lineJoint_.SetMotorSpeed(speed);
            lineJoint_.EnableMotor(enable);
        }
    }
}
