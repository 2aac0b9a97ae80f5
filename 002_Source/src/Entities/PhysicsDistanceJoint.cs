/// <summary>
/// Links two physics objects with a Box2D distance joint and can draw a textured rope between them;
/// a missing object is replaced by the ground body. Length, frequency, damping and the collide flag
/// are stored in fields. The setters also push them onto the live joint, and loadEntity copies them
/// onto a new joint built from the anchors transformed into world space. The physics objects must
/// be set before the anchors, because setAnchorPointA and setAnchorPointB attach each new anchor to
/// whichever object is current. prepareFlip saves the joint's anchors so that the next flip mirrors
/// those saved positions instead of reading them again.
/// </summary>
public class PhysicsDistanceJoint : PhysicsJoint
{
    protected b2DistanceJoint distanceJoint;

    /// <summary>
    /// Set by prepareFlip and cleared by the flip that uses savedAnchorA_ and savedAnchorB_.
    /// </summary>
    protected bool flipAnchors_;
    protected b2Vec2 savedAnchorA_;
    protected b2Vec2 savedAnchorB_;

    /// <summary>
    /// init does not assign this, so it stays 0 unless setLength or relaxTension runs before
    /// loadEntity copies it onto the joint.
    /// </summary>
    protected float length_;
    protected float frequency_;
    protected float damping_;
    protected bool collideConnected_;

    /// <summary>
    /// Read only when loadEntity creates the rope; later changes also go to a live rope through the
    /// setters.
    /// </summary>
    protected float ropeWidth_;
    protected float ropeDetail_;
    protected string ropeTexture_;
    /// <summary>
    /// Exists only if ropeTexture_ was non-null when loadEntity ran, and is dropped by
    /// unloadEntity.
    /// </summary>
    protected VRope rope_;
    protected ccColor3B color_;
    // Property Synthesization
    public float Length
    {
        // length() returns the live joint's value while loaded, otherwise the stored field.
        get { return length(); }
        set { setLength(value); }
    }
    public float Frequency
    {
        get { return frequency(); }
        set { setFrequency(value); }
    }
    public float Damping
    {
        get { return damping(); }
        set { setDamping(value); }
    }
    public string RopeTexture
    {
        get { return ropeTexture(); }
        set { setRopeTexture(value); }
    }
    public string ropeTexture() { return ropeTexture_; }
    public float Width
    {
        get { return width(); }
        set { setWidth(value); }
    }
    public float width() { return ropeWidth_; }
    public float Detail
    {
        get { return detail(); }
        set { setDetail(value); }
    }
    public float detail() { return ropeDetail_; }
    public ccColor3B Color
    {
        get { return color(); }
        set { setColor(value); }
    }
    public ccColor3B color() { return color_; }
    // Overwride
    public override object init()
    {
        if (base.init() != null)
        {
            // Kept so loadEntity and unloadEntity create and destroy the joint in the same world.
            world_ = @global.MANAGER.physics().world();

            distanceJoint = null;

            // Both anchors stay null until setAnchorPointA and setAnchorPointB run, and
            // loadEntity, update and boundary read them without checking.
            anchorPointA_ = anchorPointB_ = null;

            ropeTexture_ = null;
            ropeWidth_ = 6.0f;
            ropeDetail_ = 6.0f;
            color_ = ccColor3B.ccWHITE;

            // Joint values
            damping_ = 0.0f;
            // With damping 0 and frequency 2 the joint starts as an undamped spring.
            frequency_ = 2.0f;
            collideConnected_ = false;
        }
        return this;
    }
    public override void draw()
    {
        // The rope is drawn before base.draw, so anything the base class draws lands on top of it.
        if (rope_ != null)
        {
            rope_.draw();
        }

        base.draw();
    }
    public override void update(float dt)
    {
        if (loaded_)
        {
            // Each anchor's local position is moved into world space by its own object, scaled by
            // 10 as in loadEntity, then handed to the rope as its two end points.
            b2Vec2 p = anchorPointA_.b2Pos();
            b2Vec2 p2 = anchorPointB_.b2Pos();
            p = Box2DUtils.transformPoint(p, pObjectA_);
            p2 = Box2DUtils.transformPoint(p2, pObjectB_);
            p *= 10;
            p2 *= 10;

            CGPoint pA = b2VectorToccp(p);
            CGPoint pB = b2VectorToccp(p2);
            if (rope_ != null)
            {
                rope_.updatePosA(pA, pB, dt);
            }
        }
        base.update(dt);
    }
    /// <summary>
    /// Each world anchor becomes a zero-size square, and merging the two squares gives the box
    /// spanned by both ends.
    /// </summary>
    public override CGSquare boundary()
    {
        // return bounding box of all points ...
        b2Vec2 aPoint = anchorPointA_.b2Pos();
        b2Vec2 bPoint = anchorPointB_.b2Pos();

        aPoint = Box2DUtils.transformPoint(aPoint, pObjectA_);
        bPoint = Box2DUtils.transformPoint(bPoint, pObjectB_);

        CGPoint accPoint = b2VectorToccp(aPoint);
        CGPoint accPoint2 = b2VectorToccp(bPoint);

        return Geometry.mergeCGSquare(@global.CGSquareMake(accPoint, accPoint), @global.CGSquareMake(accPoint2, accPoint2));
    }
    public void drawLine(bool transformed, ccColor4B innerColor, ccColor4B outerColor, float innerWidth, float outerWidth)
    {
    }
    /// <summary>
    /// Compares the A-to-B direction of the untransformed anchor positions with the same direction
    /// after both are transformed, and returns the difference in radians. Each direction is
    /// atanf(dy/dx), plus π when dx is negative. Example: local d = (1,0) gives 0, world d = (0,1)
    /// gives π/2, so the result is π/2.
    /// </summary>
    public float getJointAngle()
    {
        // 360 degrees scale
        b2Vec2 p = anchorPointA_.b2Pos();
        b2Vec2 pA = Box2DUtils.transformPoint(p, pObjectA_);
        b2Vec2 p2 = anchorPointB_.b2Pos();
        b2Vec2 pB = Box2DUtils.transformPoint(p2, pObjectB_);

        float theta;
        b2Vec2 d;

        d = p2 - p;
        float aTheta = StdC.atanf(d.Y / d.X);
        if (d.X < 0)
            aTheta += (float)global.M_PI;

        d = pB - pA;
        float bTheta = StdC.atanf(d.Y / d.X);
        if (d.X < 0)
            bTheta += (float)global.M_PI;

        theta = bTheta - aTheta;

        return theta;
    }
    /// <summary>
    /// Does the reverse of transformPoint. The world midpoint of the anchors is subtracted from p,
    /// and the result goes through a transform rotated by -theta and positioned at the local
    /// midpoint.
    /// </summary>
    public b2Vec2 transformPointReverse(b2Vec2 p)
    {
        b2Vec2 result = p;

        b2Vec2 p1 = anchorPointA_.b2Pos();
        b2Vec2 pA = Box2DUtils.transformPoint(p1, pObjectA_);
        b2Vec2 p2 = anchorPointB_.b2Pos();
        b2Vec2 pB = Box2DUtils.transformPoint(p2, pObjectB_);

        float theta = getJointAngle();

        b2Vec2 d1 = p2 + p1;
        d1 *= 0.5f;
        b2Vec2 d2 = pA + pB;
        d2 *= 0.5f;

        var xform = new b2Transform();
        xform.position = d1;
        xform.R = new b2Mat22(-theta);
        result = Box2DUtils.applyTransformArbRot(p - d2, xform);
        return result;
    }
    /// <summary>
    /// Subtracts the local midpoint of the two anchors from p, then applies a transform rotated by
    /// getJointAngle and positioned at the world midpoint.
    /// </summary>
    public b2Vec2 transformPoint(b2Vec2 p)
    {
        b2Vec2 result = p;

        b2Vec2 p1 = anchorPointA_.b2Pos();
        b2Vec2 pA = Box2DUtils.transformPoint(p1, pObjectA_);
        b2Vec2 p2 = anchorPointB_.b2Pos();
        b2Vec2 pB = Box2DUtils.transformPoint(p2, pObjectB_);

        float theta = getJointAngle();

        b2Vec2 d1 = p1 + p2;
        d1 *= 0.5f;
        b2Vec2 d2 = pA + pB;
        d2 *= 0.5f;

        var xform = new b2Transform();
        xform.position = d2;
        xform.R = new b2Mat22(theta);
        result = Box2DUtils.applyTransformArbRot(p - d1, xform);
        return result;
    }
    /// <summary>
    /// Sets the rest length to the current world distance between the anchors, so the joint holds
    /// the bodies where they are. Example: anchors at (0,0) and (3,4) give length 5.
    /// </summary>
    public void relaxTension()
    {
        if (anchorPointA_ != null && anchorPointB_ != null)
        {
            b2Vec2 pA = Box2DUtils.transformPoint(anchorPointA_.b2Pos(), pObjectA_);
            b2Vec2 pB = Box2DUtils.transformPoint(anchorPointB_.b2Pos(), pObjectB_);

            b2Vec2 diff = pA - pB;
            setLength(diff.Length());
        }
    }
    /// <summary>
    /// Only stores the object, so call it before setAnchorPointA, which binds the new anchor to the
    /// current pObjectA_.
    /// </summary>
    public override void setPhysicsObjectA(PhysicsObject pObjectA)
    {
        pObjectA_ = pObjectA;
    }
    public override void setPhysicsObjectB(PhysicsObject pObjectB)
    {
        pObjectB_ = pObjectB;
    }
    public override void setAnchorPointA(CGPoint anchorPointA)
    {
        // With a null pObjectA_ the anchor is created without an owner and is not registered with
        // any object.
        anchorPointA_ = (JointAnchor)JointAnchor.AnchorAt(anchorPointA, this, pObjectA_);
        if (pObjectA_ != null)
        {
            pObjectA_.addJointAnchor(anchorPointA_);
        }
    }
    public override void setAnchorPointB(CGPoint anchorPointB)
    {
        anchorPointB_ = (JointAnchor)JointAnchor.AnchorAt(anchorPointB, this, pObjectB_);
        if (pObjectB_ != null)
        {
            pObjectB_.addJointAnchor(anchorPointB_);
        }
    }
    /// <summary>
    /// Only clears the reference. Unlike unloadEntity it does not call DestroyJoint, so the world
    /// is not touched.
    /// </summary>
    public override void setJointRemoved()
    {
        distanceJoint = null;
    }
    /// <summary>
    /// Returns the distance between the live joint's anchors, or -1 when no joint is loaded.
    /// </summary>
    public float getCurrentLength()
    {
        if (distanceJoint != null)
        {
            b2Vec2 diff = distanceJoint.GetAnchorA() - distanceJoint.GetAnchorB();
            return diff.Length();
        }
        return -1;
    }
    public override void unloadEntity()
    {
        if (distanceJoint != null)
        {
            world_.DestroyJoint(distanceJoint);
            // Clearing the reference makes later setters skip the destroyed joint and makes a
            // second unload do nothing.
            distanceJoint = null;
        }
        if (rope_ != null)
        {
            rope_ = null;
        }

        base.unloadEntity();
    }
    public override bool loadEntity()
    {
        // Either side falls back to the ground body, so a joint with one null object pins the
        // other to the world.
        b2Body bodyA = @global.MANAGER.physics().GroundBody;
        b2Body bodyB = bodyA;

        if (pObjectA_ != null)
            bodyA = pObjectA_.body();

        if (pObjectB_ != null)
            bodyB = pObjectB_.body();

        b2Vec2 p1 = anchorPointA_.b2Pos();
        b2Vec2 p2 = anchorPointB_.b2Pos();

        p1 = Box2DUtils.transformPoint(p1, pObjectA_);
        p2 = Box2DUtils.transformPoint(p2, pObjectB_);

        distanceJoint = Box2DUtils.distanceJointFromBody(bodyA, bodyB, p1, p2, world_);

        // Values set while unloaded reach Box2D only here.
        distanceJoint.SetFrequency(frequency_);
        distanceJoint.SetLength(length_);
        distanceJoint.SetDampingRatio(damping_);
        distanceJoint.SetCollideConnected(collideConnected_);

        // p1 and p2 are already in world space; the ×10 scale matches the one in update, so the
        // rope starts where later updates move it.
        if (ropeTexture_ != null)
        {
            p1 *= 10;
            p2 *= 10;

            rope_ = (VRope)new VRope().init();
            rope_.setWidth(ropeWidth_);
            rope_.setDetail(ropeDetail_);
            rope_.setColor(color_);
            string path = ropeTexture_;
            if (path != null)
            {
                rope_.setTexturePath(path);
            }
            rope_.createRope(b2VectorToccp(p1), b2VectorToccp(p2));
        }

        return base.loadEntity();
    }
    public override bool deleteFromWorld(bool forced)
    {
        // Destroy the distance joint, world, and delete this joint.
        unloadEntity();
        // unloadEntity runs first, so the Box2D joint is gone before the anchors are detached;
        // both anchors must be non-null here.
        anchorPointA_.removeAnchor();
        anchorPointB_.removeAnchor();

        return base.deleteFromWorld(forced);
    }
    public override void prepareFlip()
    {
        // PhysicsEntity.flip calls prepareFlip on every joint and object before any body is
        // flipped, so the anchors saved here are the positions from before the move.
        flipAnchors_ = true;

        if (distanceJoint != null)
        {
            savedAnchorA_ = distanceJoint.GetAnchorA();
            savedAnchorB_ = distanceJoint.GetAnchorB();
        }
    }
    public override void flip(CGPoint center, CGPoint axis)
    {
        if (distanceJoint != null)
        {
            b2Vec2 localA, localB;

            // Without an earlier prepareFlip, the joint's anchors are read as they are now.
            if (flipAnchors_)
            {
                localA = savedAnchorA_;
                localB = savedAnchorB_;
                flipAnchors_ = false;
            }
            else
            {
                localA = distanceJoint.GetAnchorA();
                localB = distanceJoint.GetAnchorB();
            }

            // Each anchor is mirrored across the axis through center and written back onto the
            // joint.
            b2Vec2 newA = Box2DUtils.mirrorPoint(localA, ccpTob2Vector(axis), ccpTob2Vector(center));
            b2Vec2 newB = Box2DUtils.mirrorPoint(localB, ccpTob2Vector(axis), ccpTob2Vector(center));

            distanceJoint.SetAnchorA(newA);
            distanceJoint.SetAnchorB(newB);
        }
    }
    public override void reset()
    {
        base.reset();
    }
    /// <summary>
    /// Writes both the live joint and the field, so a later loadEntity keeps the value.
    /// </summary>
    public void setLength(float length)
    {
        if (distanceJoint != null)
        {
            distanceJoint.SetLength(length);
        }
        length_ = length;
    }
    public float length()
    {
        if (distanceJoint != null)
        {
            return distanceJoint.GetLength();
        }
        return length_;
    }
    public void setFrequency(float frequency)
    {
        frequency_ = frequency;
        if (distanceJoint != null)
        {
            distanceJoint.SetFrequency(frequency);
        }
    }
    /// <summary>
    /// Like length() and damping(), this prefers the live joint's value over the stored one.
    /// </summary>
    public float frequency()
    {
        if (distanceJoint != null)
        {
            return distanceJoint.GetFrequency();
        }
        return frequency_;
    }

    public void setDamping(float damping)
    {
        damping_ = damping;
        if (distanceJoint != null)
        {
            distanceJoint.SetDampingRatio(damping);
        }
    }
    public float damping()
    {
        if (distanceJoint != null)
        {
            return distanceJoint.GetDampingRatio();
        }
        return damping_;
    }

    public void setCollideConnected(bool collide)
    {
        if (distanceJoint != null)
        {
            distanceJoint.SetCollideConnected(collide);
        }
        collideConnected_ = collide;
    }
    /// <summary>
    /// Unlike the other getters, this reads only the field; setCollideConnected keeps the field and
    /// the joint in step.
    /// </summary>
    public bool collideConnected()
    {
        return collideConnected_;
    }

    /// <summary>
    /// setWidth, setDetail and setColor store the value for the next loadEntity and also update a
    /// rope that already exists.
    /// </summary>
    public void setWidth(float width)
    {
        if (rope_ != null)
        {
            rope_.setWidth(width);
        }
        ropeWidth_ = width;
    }
    public void setDetail(float detail)
    {
        if (rope_ != null)
        {
            rope_.setDetail(detail);
        }
        ropeDetail_ = detail;
    }
    /// <summary>
    /// On a loaded joint that has no rope, this only stores the path, and the rope appears at the
    /// next loadEntity.
    /// </summary>
    public void setRopeTexture(string ropeTexture)
    {
        if (rope_ != null)
        {
            rope_.setTexturePath(ropeTexture);
        }
        ropeTexture_ = ropeTexture;
    }
    public void setColor(ccColor3B color)
    {
        color_ = color;
        if (rope_ != null)
        {
            rope_.setColor(color);
        }
    }
}
