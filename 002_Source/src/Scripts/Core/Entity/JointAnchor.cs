using UnityEngine;
#if UNITY_STANDALONE
using Box2dSharp;
#else
using Box2D.XNA;
#endif


public class JointAnchor : Entity
{
	protected PhysicsJoint joint_;
	protected PhysicsObject pObject_;
	protected PhysicsObject pObject2_;
	
	protected CGPoint position_p;

	public override CGPoint position()
	{
		return position_p;
	}
	
	public PhysicsObject PObject
	{
		get{ return pObject(); }
		set{ setPObject(value); }
	}
	
	public PhysicsObject pObject()
    {
		return pObject_;
	}
	
	public void setPObject (PhysicsObject pObject)
    {
		pObject_ = pObject;
	}
	
	public PhysicsObject PObject2
	{
		get{ return pObject2(); }
		set{ setPObject2(value); }
	}
    public PhysicsObject pObject2 ()
    {return pObject2_;}
    public void setPObject2 (PhysicsObject pObject2)
    {pObject2_ = pObject2;}
	
	public PhysicsJoint Joint
	{
		get{ return joint(); }
		set{ setJoint(value); }
	}
    public PhysicsJoint joint ()
    {return joint_;}
    public void setJoint (PhysicsJoint joint)
    { joint_ = joint;}
	
    public static object AnchorAt (CGPoint p, PhysicsJoint joint, PhysicsObject pObject)
    {
		return new JointAnchor().initWithPos(p, joint, pObject);
	}
	
    public virtual object initWithPos (CGPoint p, PhysicsJoint joint, PhysicsObject pObject)
    {
		if(base.initAndDontAdd() != null)
		{
			position_p = p;
			joint_ = joint;
			pObject_ = pObject;
			pObject2_ = null;
			
			boundary_ = @global.CGSquareMake(p, p);
		}
		
		return this;
	}
	
	public void updateJoint ()
    {
		if(joint_.loaded())
		{
			joint_.unloadEntity();
			joint_.loadEntity();
		}
	}
	
	public void setJointRemoved ()
    {
		joint_.setJointRemoved();
	}
	
	public void removeAnchor ()
    {
		if(pObject_!=null) pObject_.removeJointAnchor(this);
		if(pObject2_!=null) pObject2_.removeJointAnchor(this);
	}
	
	public override bool deleteFromWorld (bool forced)
    {
		joint_.deleteFromWorld(forced);
		
		joint_.removeFromParentAndCleanup(true);
		
		return base.deleteFromWorld(forced);
	}
	
	public override void draw ()
    {
		return;
	}
	
	public b2Vec2 b2Pos ()
    {
		return ccpTob2Vector(position_p);
	}
	
	public override void setPosition (CGPoint position)
    {
		boundary_ = @global.CGSquareMake(position, position);
		
		if((int)@global.MANAGER.simulation() == (int)SimulationState.SIMULATION_PLAY && !pObject_.@static())
        {return;}
        
        position_p = position;
        
        updateJoint();
	}

	public override void refreshEntity()
	{
		joint_.refreshEntity();
		base.refreshEntity();
	}
}
