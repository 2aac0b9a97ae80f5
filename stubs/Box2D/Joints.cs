// Stand-in for Box2D's joints, joint defs and the buoyancy controller: joints keep what is read back from them
// (anchors are kept in each body's frame), but are not enforced.
using System;
using System.Collections.Generic;

public class b2JointEdge
{
	public b2Joint joint;
	public b2JointEdge next;
	internal b2Body other;
}

public abstract class b2JointDef
{
	public bool collideConnected;
	internal b2Body bodyA, bodyB;
	internal b2Vec2 localAnchorA, localAnchorB;

	protected void SetBodies(b2Body a, b2Body b, b2Vec2 anchorA, b2Vec2 anchorB)
	{
		bodyA = a;
		bodyB = b;
		localAnchorA = a.GetLocalPoint(anchorA);
		localAnchorB = b.GetLocalPoint(anchorB);
	}

	internal abstract b2Joint Create();
}

public abstract class b2Joint
{
	internal b2Body bodyA, bodyB;
	internal b2Vec2 localAnchorA, localAnchorB;
	internal bool collideConnected;
	internal b2JointEdge edgeA, edgeB;
	// The motor of the revolute, prismatic and line joints.
	internal bool enableMotor;
	internal float motorSpeed;

	internal b2Joint(b2JointDef def)
	{
		bodyA = def.bodyA;
		bodyB = def.bodyB;
		localAnchorA = def.localAnchorA;
		localAnchorB = def.localAnchorB;
		collideConnected = def.collideConnected;
	}

	public b2Body GetBodyB() { return bodyB; }
	public b2Vec2 GetAnchorA() { return bodyA.GetWorldPoint(localAnchorA); }
	public b2Vec2 GetAnchorB() { return bodyB.GetWorldPoint(localAnchorB); }
	public void SetAnchorA(b2Vec2 anchor) { localAnchorA = bodyA.GetLocalPoint(anchor); }
	public void SetAnchorB(b2Vec2 anchor) { localAnchorB = bodyB.GetLocalPoint(anchor); }
	public void SetCollideConnected(bool flag) { collideConnected = flag; }
	public void EnableMotor(bool flag) { enableMotor = flag; }
	public bool IsMotorEnabled() { return enableMotor; }
	public void SetMotorSpeed(float speed) { motorSpeed = speed; }
	public float GetMotorSpeed() { return motorSpeed; }
	/// <summary>
	/// The flag is dropped in this stub, unlike Box2D, where enabling a revolute or prismatic
	/// joint's limit makes the solver keep the joint within its limits.
	/// </summary>
	public void EnableLimit(bool flag) { }
}

public class b2DistanceJointDef : b2JointDef
{
	internal float length;

	public void Initialize(b2Body a, b2Body b, b2Vec2 anchorA, b2Vec2 anchorB)
	{
		SetBodies(a, b, anchorA, anchorB);
		length = (anchorB - anchorA).Length();
	}

	internal override b2Joint Create() { return new b2DistanceJoint(this); }
}

public class b2DistanceJoint : b2Joint
{
	float length, frequency, dampingRatio;

	internal b2DistanceJoint(b2DistanceJointDef def) : base(def) { length = def.length; }

	public float GetLength() { return length; }
	public void SetLength(float length) { this.length = length; }
	public float GetFrequency() { return frequency; }
	public void SetFrequency(float hz) { frequency = hz; }
	public float GetDampingRatio() { return dampingRatio; }
	public void SetDampingRatio(float ratio) { dampingRatio = ratio; }
}

public class b2RevoluteJointDef : b2JointDef
{
	public bool enableMotor;

	public void Initialize(b2Body a, b2Body b, b2Vec2 anchor) { SetBodies(a, b, anchor, anchor); }

	internal override b2Joint Create() { return new b2RevoluteJoint(this); }
}

public class b2RevoluteJoint : b2Joint
{
	float lower, upper;

	internal b2RevoluteJoint(b2RevoluteJointDef def) : base(def) { enableMotor = def.enableMotor; }

	/// <summary>
	/// The torque is ignored in this stub; in Box2D it caps what the revolute joint's motor may
	/// apply.
	/// </summary>
	public void SetMaxMotorTorque(float torque) { }
	public void SetLimits(float lower, float upper) { this.lower = lower; this.upper = upper; }
	public float GetLowerLimit() { return lower; }
	public float GetUpperLimit() { return upper; }
}

// The line joint is the prismatic joint's twin here: same settings, its own type.
public class b2PrismaticJointDef : b2JointDef
{
	public bool enableLimit, enableMotor;
	public float lowerTranslation, upperTranslation, maxMotorForce, motorSpeed;
	internal b2Vec2 axis;

	public void Initialize(b2Body a, b2Body b, b2Vec2 anchor, b2Vec2 axis)
	{
		SetBodies(a, b, anchor, anchor);
		this.axis = axis;
	}

	internal override b2Joint Create() { return new b2PrismaticJoint(this); }
}

public class b2PrismaticJoint : b2Joint
{
	b2Vec2 axis;

	/// <summary>
	/// Of the def's limit and force settings, this stub carries over only the motor flag and the
	/// speed, while Box2D copies enableLimit, the translations and maxMotorForce into the joint as
	/// well.
	/// </summary>
	internal b2PrismaticJoint(b2PrismaticJointDef def) : base(def)
	{
		axis = def.axis;
		enableMotor = def.enableMotor;
		motorSpeed = def.motorSpeed;
	}

	public b2Vec2 GetAxis() { return axis; }
	public void SetAxis(b2Vec2 axis) { this.axis = axis; }
	public void SetMaxMotorForce(float force) { }
	/// <summary>
	/// Limits are ignored here, unlike Box2D's prismatic joint, which stores them.
	/// </summary>
	public void SetLimits(float lower, float upper) { }
}

public class b2LineJointDef : b2PrismaticJointDef
{
	internal override b2Joint Create() { return new b2LineJoint(this); }
}

public class b2LineJoint : b2PrismaticJoint
{
	internal b2LineJoint(b2LineJointDef def) : base(def) { }
}

public class b2WeldJointDef : b2JointDef
{
	public void Initialize(b2Body a, b2Body b, b2Vec2 anchor) { SetBodies(a, b, anchor, anchor); }

	internal override b2Joint Create() { return new b2WeldJoint(this); }
}

public class b2WeldJoint : b2Joint
{
	internal b2WeldJoint(b2WeldJointDef def) : base(def) { }
}

public class b2BuoyancyControllerDef
{
	public float offset, density, linearDrag, angularDrag;
}

// Fluid below the height `offset` (surface normal straight up). Each step a controlled, awake body gets,
// per fixture, the submerged part of its area (estimated from the fixture's bounds) times the fluid
// density against gravity, plus linear and angular drag in proportion to that area.
public class b2BuoyancyController
{
	public float offset;
	float density, linearDrag, angularDrag;
	readonly List<b2Body> bodies = new List<b2Body>();

	internal b2BuoyancyController(b2BuoyancyControllerDef def)
	{
		offset = def.offset;
		density = def.density;
		linearDrag = def.linearDrag;
		angularDrag = def.angularDrag;
	}

	public void AddBody(b2Body body) { bodies.Add(body); }
	public void RemoveBody(b2Body body) { bodies.Remove(body); }
	public void Clear() { bodies.Clear(); }

	internal void Step(b2Vec2 gravity)
	{
		foreach (b2Body body in bodies)
		{
			if (!body.awake || body.world == null) continue;
			for (b2Fixture f = body.fixtureList; f != null; f = f.next)
			{
				f.Synchronize();
				float area, inertia;
				b2Vec2 center;
				f.shape.ComputeMass(1f, out area, out center, out inertia);
				float height = f.upper.Y - f.lower.Y;
				float submerged = area * (height > 0f ? Math.Max(0f, Math.Min(1f, (offset - f.lower.Y) / height)) : 0f);
				if (submerged <= 0f) continue;
				b2Vec2 point = body.GetWorldPoint(center);
				body.ApplyForce((-density * submerged) * gravity - (linearDrag * submerged) * body.linearVelocity, point);
				body.ApplyTorque(-angularDrag * submerged * body.angularVelocity);
			}
		}
	}
}
