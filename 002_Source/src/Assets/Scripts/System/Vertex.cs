/*
 * Holds one point of a shape outline: a position, a segment count, a spline flag, an optional
 * control vertex and the physics object that owns it. Vertices are built through VertexAt, which
 * runs initWithPos. They draw nothing, and refreshEntity passes the refresh up to the owner.
 */
using Microsoft.Xna.Framework;

public class Vertex : Entity
{
    protected PhysicsObject parentEntity_;
    protected CGPoint position_p;
    protected int segments_;
    protected bool splinePoint_;
    protected Vertex ctrlPoint_;

    public override CGPoint position()
    {
        return this.position_p;
    }
    /// <summary>
    /// Returns object, so callers cast the result to Vertex.
    /// </summary>
    public static object VertexAt(CGPoint p, PhysicsObject parent)
    {
        return (new Vertex()).initWithPos(p, parent);
    }
    /// <summary>
    /// A vertex made this way has no parent, so call setParentEntity before anything calls
    /// refreshEntity on it.
    /// </summary>
    public static object VertexAt(CGPoint p)
    {
        return (new Vertex()).initWithPos(p, null);
    }
    /// <summary>
    /// The fields are set only when base.initAndDontAdd returns non-null; in either case the same
    /// instance is returned.
    /// </summary>
    public virtual object initWithPos(CGPoint p, PhysicsObject parent)
    {
        // This is set before the base init runs, so the base already sees it.
        this.hackDisableDeallocOnCleanup = true;
        if (base.initAndDontAdd() != null)
        {
            // The defaults are three segments, no spline flag and no control vertex.
            this.segments_ = 3;
            this.splinePoint_ = false;
            this.ctrlPoint_ = null;
            this.position_p = p;

            this.parentEntity_ = parent;
        }

        return this;
    }
    public void setSegments(int segments)
    {
        segments_ = segments;
    }
    public int segments()
    {
        return segments_;
    }
    public override void draw()
    {
    }

    public override void setPosition(CGPoint position)
    {
        position_p = position;
    }
    public override void refreshEntity()
    {
        // A change to a vertex is pushed to the owning physics object, which needs parentEntity_
        // to be non-null here.
        this.parentEntity_.refreshEntity();
    }
    public b2Vec2 b2Pos()
    {
        // Converts the stored position into physics-world units through Entity.ccpTob2Vector.
        return Entity.ccpTob2Vector(this.position_p);
    }

    public PhysicsObject ParentEntity
    {
        get { return parentEntity(); }
        set { setParentEntity(value); }
    }

    public PhysicsObject parentEntity()
    {
        return this.parentEntity_;
    }
    public int Segments
    {
        get { return segments(); }
        set { setSegments(value); }
    }
    public bool SplinePoint
    {
        get { return splinePoint(); }
        set { setSplinePoint(value); }
    }
    public bool splinePoint()
    {
        return this.splinePoint_;
    }
    public void setSplinePoint(bool splinePoint)
    {
        this.splinePoint_ = splinePoint;
    }
    public Vertex CtrlPoint
    {
        get { return ctrlPoint(); }
        set { this.setCtrlPoint(value); }
    }
    public Vertex ctrlPoint()
    {
        return this.ctrlPoint_;
    }
    public void setCtrlPoint(Vertex ctrlPoint)
    {
        ctrlPoint_ = ctrlPoint;
    }

    public void setParentEntity(PhysicsObject parentEntity)
    {
        parentEntity_ = parentEntity;
    }
}
