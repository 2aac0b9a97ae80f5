/// <summary>
/// Static helpers that create Box2D joints between two bodies in a given world with preset
/// settings. They also do small vector math: transforming a point by a physics object's body,
/// converting between angles and vectors, rotating and mirroring vectors, and converting between
/// b2Vec2 and CGPoint.
/// </summary>
public class Box2DUtils : NSObject
{


public static b2DistanceJoint distanceJointFromBody(b2Body fromBody, b2Body toBody, b2Vec2 fromPos, b2Vec2 toPos, b2World world)
{
	
	b2DistanceJointDef jointDef = new b2DistanceJointDef();
	jointDef.Initialize(fromBody, toBody, fromPos, toPos);
	// Unlike the other joints created here, this one lets the two connected bodies keep colliding
	// with each other.
	jointDef.collideConnected = true;
	
	return (b2DistanceJoint)world.CreateJoint(jointDef);
}

/// <summary>
/// The axis (0,1) is vertical and translation is limited to 0 to 2 units. The motor is set up but
/// switched off, so enabling it later drives it at -1000 with up to 20000 force.
/// </summary>
public static b2LineJoint lineJointFromBody(b2Body fromBody, b2Body toBody, b2Vec2 anchorPos, b2World world)
{
	b2LineJointDef lineJointDef = new b2LineJointDef();
    lineJointDef.Initialize(fromBody, toBody, anchorPos, new b2Vec2(0.0f, 1.0f));
    lineJointDef.enableLimit = true;
    lineJointDef.lowerTranslation = 0.0f;
    lineJointDef.upperTranslation = 2.0f;
    lineJointDef.maxMotorForce = 20000.0f;
    lineJointDef.motorSpeed = -1000.0f;
    lineJointDef.enableMotor = false;
    lineJointDef.collideConnected = false;
	
	return (b2LineJoint)world.CreateJoint(lineJointDef);
	
}

/// <summary>
/// Same axis, limits and motor settings as lineJointFromBody, but builds a prismatic joint.
/// </summary>
public static b2PrismaticJoint prismaticJointFromBody(b2Body fromBody, b2Body toBody, b2Vec2 anchorPos, b2World world)
{
	b2PrismaticJointDef prismaticJointDef = new b2PrismaticJointDef();
    
    prismaticJointDef.Initialize(fromBody, toBody, anchorPos, new b2Vec2(0.0f, 1.0f));
    prismaticJointDef.enableLimit = true;
    prismaticJointDef.lowerTranslation = 0.0f;
    prismaticJointDef.upperTranslation = 2.0f;
    prismaticJointDef.maxMotorForce = 20000.0f;
    prismaticJointDef.motorSpeed = -1000.0f;
    prismaticJointDef.enableMotor = false;
    prismaticJointDef.collideConnected = false;
	
	return (b2PrismaticJoint)world.CreateJoint(prismaticJointDef);
}

public static b2RevoluteJoint revoluteJointFromBody(b2Body fromBody, b2Body toBody, b2Vec2 anchorPos, b2World world)
{
	b2RevoluteJointDef revoluteJointDef = new b2RevoluteJointDef();
	// The motor is switched on, but its speed and maximum torque stay at the definition's
	// defaults.
	revoluteJointDef.enableMotor = true;
	revoluteJointDef.Initialize(fromBody, toBody, anchorPos);
	revoluteJointDef.collideConnected = false;
	
	return (b2RevoluteJoint)world.CreateJoint(revoluteJointDef);
}

public static b2WeldJoint weldJointFromBody(b2Body fromBody, b2Body toBody, b2Vec2 anchorPos, b2World world)
{
	b2WeldJointDef weldJointDef = new b2WeldJointDef();
	weldJointDef.Initialize(fromBody, toBody, anchorPos);
	weldJointDef.collideConnected = false;
	
	return (b2WeldJoint)world.CreateJoint(weldJointDef);
}

/// <summary>
/// Shifts p so the object's transform center becomes the origin, then applies the body's rotation
/// and translation. With a null object, p comes back unchanged.
/// </summary>
public static b2Vec2 transformPoint(b2Vec2 p, PhysicsObject @object)
{
	if(@object == null)
	{
		return p;
	}
	
	b2Vec2 c = @object.getTransformCenter(false);
	b2Transform t = @object.body().GetTransform();
	return b2.b2Mul(t,p-c);
}

public static b2Vec2 applyTransformArbRot(b2Vec2 v, b2Transform xform)
{
	return b2.b2Mul(xform, v);
}

public static b2Vec2 getVectorFromAngle(float angle)
{
	b2Vec2 vector = new b2Vec2(  (float)StdC.cos( angle ),(float)StdC.sin( angle ) );
	return vector;
}

public static float getAngleFromVector(b2Vec2 vector)
{
	// Takes the arctangent of Y/X, so the result lies between -π/2 and π/2.
	float angle = StdC.atanf(vector.Y / vector.X);
	return angle;
}

/// <summary>
/// Rotates counterclockwise by angle in radians. Example: (1,0) rotated by π/2 gives (0,1).
/// </summary>
public static b2Vec2 rotateVector(b2Vec2 vector, float angle)
{
	b2Vec2 resultVector;
	// rotate the vector
	resultVector.X = (float)((  vector.X )*StdC.cos( angle ) - (  vector.Y  )*StdC.sin( angle ));
	resultVector.Y = (float)((  vector.Y  )*StdC.cos( angle ) + (  vector.X  )*StdC.sin( angle ));
	return resultVector;
}

public static b2Vec2 mirrorPoint(b2Vec2 point, b2Vec2 axis, b2Vec2 refPoint)
{
	// The perpendicular is the axis turned by 90 degrees.
	b2Vec2 perpendicular = new b2Vec2(axis.Y, -axis.X);
	b2Vec2 intersection = Geometry.VectorIntersectV1(axis, refPoint, perpendicular, point);
	b2Vec2 distToAxis = point - intersection;
	
	// Subtracts twice the point's offset from the returned intersection. Example: point (3,2) with
	// intersection (3,0) gives an offset of (0,2) and a result of (3,-2).
	return point - distToAxis - distToAxis;
}

public static CGPoint b2VectorToccp(b2Vec2 v)
{
	CGPoint p = new CGPoint(v.X,v.Y);
	return p;
}

public static b2Vec2 ccpTob2Vector(CGPoint v)
{
	return new b2Vec2(v.x,v.y);
}
}
