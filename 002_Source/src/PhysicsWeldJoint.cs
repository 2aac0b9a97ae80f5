/// <summary>
/// Joins two physics objects, or an object and the ground body, with a Box2D weld joint, keeping
/// only the collide-connected flag as a setting. The anchor is registered with both objects when it
/// is set, and loadEntity builds the joint at that anchor. unloadEntity destroys the joint, and
/// deleteFromWorld also unregisters the anchor before base deletion.
/// </summary>
public class PhysicsWeldJoint : PhysicsJoint
{
	public bool CollideConnected
	{
		get
		{
			return this.collideConnected ();
		}
		set
		{
			this.setCollideConnected (value);
		}
	}
	
	public bool collideConnected ()
	{
		return this.collideConnected_;
	}
	
	public override object init ()
	{
        if (base.init() != null)
        {
            this.world_ = @global.MANAGER.physics().world();
            this.weldJoint_ = null;
            this.anchorPointA_ = null;
            this.collideConnected_ = false;
        }

        return this;
    }
	
	public override void draw ()
	{
	}
	
	public void drawJointTransform (bool transform)
	{
	}
	
	public b2Vec2 transformPoint (b2Vec2 p)
	{
		return p;
	}
	
	public override void  setPhysicsObjectA (PhysicsObject pObjectA)
	{
		this.pObjectA_ = pObjectA;
	}
	
	public override void  setPhysicsObjectB (PhysicsObject pObjectB)
	{
		this.pObjectB_ = pObjectB;
	}
	
	public override void  setAnchorPointA (CGPoint anchorPoint)
	{
        // A new anchor is made on every call and added to each object present, so deleteFromWorld
        // can remove it from both.
        this.anchorPointA_ = (JointAnchor)JointAnchor.AnchorAt(anchorPoint, this, this.pObjectA_);
		this.anchorPointA_.setPObject2(this.pObjectB_);
		if (this.pObjectA_ != null)
		{
			this.pObjectA_.addJointAnchor(this.anchorPointA_);
		}
		if (this.pObjectB_ != null)
		{
			this.pObjectB_.addJointAnchor(this.anchorPointA_);
		}
	}
	
	public override void  setJointRemoved ()
	{
		// Only clears the reference without destroying the joint, so unloadEntity later skips
		// DestroyJoint.
		this.weldJoint_ = null;
	}
	
	public override void  unloadEntity ()
	{
		if (this.weldJoint_ != null)
		{
			this.world_.DestroyJoint (this.weldJoint_);
			this.weldJoint_ = null;
		}
        base.unloadEntity();
    }
	
	public override bool loadEntity ()
	{
		// A missing object falls back to the ground body, which welds the other object to the
		// world.
		b2Body body_A = @global.MANAGER.physics().GroundBody;
		b2Body body_B = body_A;
		if (pObjectA_ != null)
			body_B = (b2Body)pObjectA_.body ();
		b2Body body_C = body_A;
		if (pObjectB_ != null)
			body_C = pObjectB_.body ();
		
		// Needs setAnchorPointA to have run first, since the anchor is read here without a null
		// check.
		b2Vec2 anchorPos = anchorPointA_.b2Pos ();
		weldJoint_ = Box2DUtils.weldJointFromBody (body_B, body_C, anchorPos, world_);
		weldJoint_.SetCollideConnected (collideConnected_);
		return base.loadEntity ();
	}
	
	public override bool deleteFromWorld (bool forced)
	{
		// Destroys the joint first, then unregisters the shared anchor from both objects, then
		// lets the base class finish.
		this.unloadEntity ();
		if (this.pObjectA_ != null)
		{
			this.pObjectA_.removeJointAnchor (this.anchorPointA_);
		}
		if (this.pObjectB_ != null)
		{
			this.pObjectB_.removeJointAnchor (this.anchorPointA_);
		}
        return base.deleteFromWorld(forced);
    }
	
	public void  setCollideConnected (bool collideConnected)
	{
		this.collideConnected_ = collideConnected;
		// The setting is stored for the next loadEntity and also applied at once if the joint
		// already exists.
		if (this.weldJoint_ != null)
		{
			this.weldJoint_.SetCollideConnected (this.collideConnected_);
		}
	}
	
	protected b2WeldJoint weldJoint_;
	protected bool collideConnected_;

	public PhysicsWeldJoint ()
	{
	}
}
