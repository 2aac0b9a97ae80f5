/// <summary>
/// Base for joint entities that connect two physics objects. It gives joints draw order 9 and the
/// joints tag, and provides no-op hooks for objects, anchors and trigger motor actions that derived
/// joints override. The selection and creation queries return fixed values: false, true, or the
/// point passed in. Derived joints finish loadEntity by returning this class's result, and
/// deleteFromWorld clears loaded_ before passing on to Entity.
/// </summary>
public class PhysicsJoint : Entity
{
    protected b2World world_;
    protected PhysicsObject pObjectA_;
    protected PhysicsObject pObjectB_;
    protected JointAnchor anchorPointA_;
    protected JointAnchor anchorPointB_;
    protected CGPoint anchorAPos_;		// body center anchor point
    protected CGPoint anchorBPos_;		// body center anchor point
    protected CGPoint tmpPoint;
    // property synthesization
    public PhysicsObject PObjectA {
        get { return pObjectA(); }
    }
    public PhysicsObject pObjectA() { return pObjectA_; }

    public PhysicsObject PObjectB {
        get { return pObjectB(); }
    }
    public PhysicsObject pObjectB() { return pObjectB_; }

    public override object init()
    {
        // Setting z_ before and after base.init gives the value 9 both while base.init runs and
        // after it returns.
        z_ = 9;
        if (base.init() != null)
        {
            z_ = 9;
            objtag_ = (int)GameTag.TAG_JOINTS;
        }
        return this;
    }
    public override void update(float dt)
    {
        // Calls MANAGER.simulation() each update after the base update and does not use what it
        // returns.
        base.update(dt);
        @global.MANAGER.simulation();
    }
    public virtual void setPhysicsObjectA(PhysicsObject pObjectA) { }
    public virtual void setPhysicsObjectB(PhysicsObject pObjectB) { }
    public virtual void setAnchorPointA(CGPoint anchorPointA) { }
    public virtual void setAnchorPointB(CGPoint anchorPointB) { }
    public override void refreshEntity()
    {
        base.refreshEntity();
    }
    public override void unloadEntity()
    {
        base.unloadEntity();
    }
    public override bool loadEntity()
    {
        base.loadEntity();
        // Returns false whatever base.loadEntity reports, and the derived joints pass this value
        // on.
        return false;
    }
    public virtual void setJointRemoved() { }
    // method definitions
    public int type()
    {
        return (int)GameTag.TAG_JOINTS;
    }
    public bool isPointInside(CGPoint p)
    {
        return false;
    }
    public bool isInsideSquare(CGSquare square)
    {
        return false;
    }
    public bool setSelectedAtPoint(CGPoint p, bool sel, bool modifier)
    {
        return false;
    }
    public bool setSelectedWithSquare(CGSquare square, bool sel, bool modifier)
    {
        return false;
    }
    public bool mouseMoveAt(CGPoint p)
    {
        return false;
    }
    public void createBegin(CGPoint p)
    {
    }
    public void creating(CGPoint p)
    {
    }
    public bool createEnd()
    {
        return true;
    }
    public bool deleteSelections()
    {
        return true;
    }
    public bool transforming()
    {
        return false;
    }
    public CGPoint nearestInterestPointIfAny(CGPoint point)
    {
        return point;
    }
    // used for triggers
    public virtual void setMotorTriggerAction(bool enable, float speed, float accel) { }
    public override bool deleteFromWorld(bool forced)
    {
        // Clearing loaded_ makes loaded_-guarded code, such as the distance joint's rope update,
        // stop reading anchors that are being removed.
        loaded_ = false;
        return base.deleteFromWorld(forced);
    }
}
