// Stand-in for Box2D (b2World, bodies, fixtures, shapes, joints, contacts): not a physics engine.
// Bodies keep what is read back from them; Step moves dynamic bodies by velocity, gravity, forces, torques and
// impulses; overlapping fixtures are reported to the contact listener. No collision response; joints
// (Joints.cs) are not enforced. RayCast reports the fixtures a segment crosses.
using System;
using System.Collections.Generic;

/// <summary>
/// Imitates Box2D's world with plain data. CreateBody and CreateFixture prepend to linked lists, so
/// the newest comes first. Each Step first refreshes every fixture's world geometry and bounds. It
/// then runs a separating-axis test on each pair whose bounds overlap and whose filters and joints
/// allow it, raising BeginContact, PreSolve and EndContact as pairs start, go on or stop touching.
/// Next, buoyancy controllers step and awake, active dynamic bodies integrate; PostSolve follows,
/// then forces clear. The contacts list and contactByPair must change together, as EndContact does
/// for both.
/// </summary>
public struct b2Vec2
{
	public float X, Y;

	public b2Vec2(float x, float y)
	{
		X = x;
		Y = y;
	}

	public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }
	public float LengthSquared() { return X * X + Y * Y; }

	public float Normalize()
	{
		float length = Length();
		if (length < float.Epsilon) return 0f;
		X /= length;
		Y /= length;
		return length;
	}

	public static b2Vec2 operator +(b2Vec2 a, b2Vec2 b) { return new b2Vec2(a.X + b.X, a.Y + b.Y); }
	public static b2Vec2 operator -(b2Vec2 a, b2Vec2 b) { return new b2Vec2(a.X - b.X, a.Y - b.Y); }
	public static b2Vec2 operator -(b2Vec2 a) { return new b2Vec2(-a.X, -a.Y); }
	public static b2Vec2 operator *(b2Vec2 a, float s) { return new b2Vec2(a.X * s, a.Y * s); }
	public static b2Vec2 operator *(float s, b2Vec2 a) { return new b2Vec2(a.X * s, a.Y * s); }
}

public static class b2Vec2_Extensions
{
	public static float Length(b2Vec2 v) { return v.Length(); }
}

// Nothing draws the debug shapes, so their colour holds nothing.
public struct b2Color
{
}

// Rotation matrix: columns col1 = (cos, sin), col2 = (-sin, cos).
public struct b2Mat22
{
	internal b2Vec2 col1, col2;

	public b2Mat22(float angle)
	{
		float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
		col1 = new b2Vec2(c, s);
		col2 = new b2Vec2(-s, c);
	}
}

public struct b2Transform
{
	public b2Vec2 position;
	public b2Mat22 R;
}

public static class b2
{
	public static b2Vec2 b2Mul(ref b2Transform t, b2Vec2 v)
	{
		return new b2Vec2(t.position.X + t.R.col1.X * v.X + t.R.col2.X * v.Y, t.position.Y + t.R.col1.Y * v.X + t.R.col2.Y * v.Y);
	}

	public static b2Vec2 b2Mul(b2Transform t, b2Vec2 v) { return b2Mul(ref t, v); }
	public static float b2Dot(b2Vec2 a, b2Vec2 b) { return a.X * b.X + a.Y * b.Y; }
	public static T[] b2Alloc<T>(int count) { return new T[count]; }
	public static void b2Free<T>(ref T memory) { memory = default(T); }

	internal static float b2Cross(b2Vec2 a, b2Vec2 b) { return a.X * b.Y - a.Y * b.X; }

	// Inverse transform: the point in t's local frame.
	internal static b2Vec2 b2MulT(ref b2Transform t, b2Vec2 v)
	{
		b2Vec2 d = v - t.position;
		return new b2Vec2(b2Dot(d, t.R.col1), b2Dot(d, t.R.col2));
	}
}

public static class b2Math
{
	public static b2Vec2 b2Mul(ref b2Transform t, b2Vec2 v) { return b2.b2Mul(ref t, v); }
}

public enum b2BodyType
{
	b2_staticBody,
	b2_dynamicBody,
}

public class b2BodyDef
{
	public b2BodyType type = b2BodyType.b2_staticBody;
	public b2Vec2 position;
	public float angle;
	public bool fixedRotation, bullet, allowSleep;
}

public struct b2Filter
{
	public ushort categoryBits, maskBits;
	public short groupIndex;
}

public class b2FixtureDef
{
	public b2Shape shape;
	public object userData;
	public float friction, restitution, density;
	public bool isSensor;
	public b2Filter filter = new b2Filter { categoryBits = 1, maskBits = 0xFFFF };
}

public abstract class b2Shape
{
	internal abstract b2Shape Clone();
	// Mass of the shape at this density, its centroid and its rotational inertia about the body origin.
	internal abstract void ComputeMass(float density, out float mass, out b2Vec2 center, out float inertia);
}

public class b2CircleShape : b2Shape
{
	public float m_radius;

	internal override b2Shape Clone() { return (b2Shape)MemberwiseClone(); }

	internal override void ComputeMass(float density, out float mass, out b2Vec2 center, out float inertia)
	{
		mass = density * (float)Math.PI * m_radius * m_radius;
		center = new b2Vec2(0f, 0f);
		inertia = mass * 0.5f * m_radius * m_radius;
	}
}

public class b2PolygonShape : b2Shape
{
	public b2Vec2[] m_vertices = new b2Vec2[0];
	public int m_vertexCount;

	public void Set(b2Vec2[] vertices, int count)
	{
		m_vertices = new b2Vec2[count];
		Array.Copy(vertices, m_vertices, count);
		m_vertexCount = count;
	}

	public void SetAsBox(float hx, float hy)
	{
		Set(new[] { new b2Vec2(-hx, -hy), new b2Vec2(hx, -hy), new b2Vec2(hx, hy), new b2Vec2(-hx, hy) }, 4);
	}

	public void SetAsEdge(b2Vec2 v1, b2Vec2 v2) { Set(new[] { v1, v2 }, 2); }

	internal override b2Shape Clone()
	{
		var copy = (b2PolygonShape)MemberwiseClone();
		copy.m_vertices = (b2Vec2[])m_vertices.Clone();
		return copy;
	}

	// Triangle fan from the origin: signed area, first moment and polar moment, then made positive.
	internal override void ComputeMass(float density, out float mass, out b2Vec2 center, out float inertia)
	{
		float area = 0f, polar = 0f;
		b2Vec2 moment = new b2Vec2(0f, 0f);
		for (int i = 0; i < m_vertexCount; i++)
		{
			b2Vec2 e1 = m_vertices[i], e2 = m_vertices[(i + 1) % m_vertexCount];
			float a = 0.5f * b2.b2Cross(e1, e2);
			area += a;
			moment += a / 3f * (e1 + e2);
			polar += a / 6f * (b2.b2Dot(e1, e1) + b2.b2Dot(e1, e2) + b2.b2Dot(e2, e2));
		}
		mass = density * Math.Abs(area);
		center = area != 0f ? moment * (1f / area) : new b2Vec2(0f, 0f);
		inertia = density * Math.Abs(polar);
	}
}

public class b2Fixture
{
	internal b2Body body;
	internal b2Fixture next;
	internal b2Shape shape;
	internal float density;
	internal bool isSensor;
	internal b2Filter filter;
	internal object userData;
	// World-space geometry, refreshed by Synchronize: polygon vertices, or circle centre and radius; bounds.
	internal b2Vec2[] worldVertices;
	internal b2Vec2 worldCenter, lower, upper;
	internal float radius;

	internal b2Fixture(b2Body body, b2FixtureDef def)
	{
		this.body = body;
		shape = def.shape.Clone();
		density = def.density;
		isSensor = def.isSensor;
		filter = def.filter;
		userData = def.userData;
	}

	public b2Body GetBody() { return body; }
	public b2Shape GetShape() { return shape; }
	public b2Fixture GetNext() { return next; }
	public object GetUserData() { return userData; }
	public void SetDensity(float density) { this.density = density; }
	// no collision response: friction and restitution change nothing
	public void SetFriction(float friction) { }
	public void SetRestitution(float restitution) { }
	public void SetSensor(bool sensor) { isSensor = sensor; }
	public b2Filter GetFilterData() { return filter; }
	public void SetFilterData(b2Filter filter) { this.filter = filter; }

	internal void Synchronize()
	{
		b2Transform xf = body.xf;
		var polygon = shape as b2PolygonShape;
		if (polygon == null)
		{
			worldVertices = null;
			worldCenter = xf.position;
			radius = ((b2CircleShape)shape).m_radius;
			lower = worldCenter - new b2Vec2(radius, radius);
			upper = worldCenter + new b2Vec2(radius, radius);
			return;
		}
		worldVertices = new b2Vec2[polygon.m_vertexCount];
		for (int i = 0; i < worldVertices.Length; i++)
		{
			b2Vec2 v = worldVertices[i] = b2.b2Mul(ref xf, polygon.m_vertices[i]);
			if (i == 0) lower = upper = v;
			lower = new b2Vec2(Math.Min(lower.X, v.X), Math.Min(lower.Y, v.Y));
			upper = new b2Vec2(Math.Max(upper.X, v.X), Math.Max(upper.Y, v.Y));
		}
	}

	// Segment p1 -> p2 against this fixture's world geometry; a start inside the shape is no hit (as Box2D).
	internal bool RayCast(b2Vec2 p1, b2Vec2 p2, float maxFraction, out float fraction, out b2Vec2 normal)
	{
		Synchronize();
		fraction = 0f;
		normal = new b2Vec2(0f, 0f);
		b2Vec2 d = p2 - p1;
		if (worldVertices == null)
		{
			b2Vec2 s = p1 - worldCenter;
			float a = b2.b2Dot(d, d), b = b2.b2Dot(s, d), c = b2.b2Dot(s, s) - radius * radius;
			float sigma = b * b - a * c;
			if (a == 0f || sigma < 0f) return false;
			float t = -(b + (float)Math.Sqrt(sigma)) / a;
			if (t < 0f || t > maxFraction) return false;
			fraction = t;
			normal = s + t * d;
			normal.Normalize();
			return true;
		}
		if (worldVertices.Length == 2)
		{
			b2Vec2 e = worldVertices[1] - worldVertices[0], q = worldVertices[0] - p1;
			float denom = b2.b2Cross(d, e);
			if (denom == 0f) return false;
			float t = b2.b2Cross(q, e) / denom, u = b2.b2Cross(q, d) / denom;
			if (t < 0f || t > maxFraction || u < 0f || u > 1f) return false;
			fraction = t;
			normal = new b2Vec2(e.Y, -e.X);
			normal.Normalize();
			if (b2.b2Dot(normal, d) > 0f) normal = -normal;
			return true;
		}
		// Clip the segment against each edge's half-plane (outward normals of a convex polygon).
		float lowerT = 0f, upperT = maxFraction, orientation = Orientation(worldVertices);
		int index = -1;
		for (int i = 0; i < worldVertices.Length; i++)
		{
			b2Vec2 n = EdgeNormal(worldVertices, i, orientation);
			float numerator = b2.b2Dot(n, worldVertices[i] - p1), denominator = b2.b2Dot(n, d);
			if (denominator == 0f)
			{
				if (numerator < 0f) return false;
			}
			else if (denominator < 0f && numerator < lowerT * denominator)
			{
				lowerT = numerator / denominator;
				index = i;
			}
			else if (denominator > 0f && numerator < upperT * denominator)
			{
				upperT = numerator / denominator;
			}
			if (upperT < lowerT) return false;
		}
		if (index < 0) return false;
		fraction = lowerT;
		normal = EdgeNormal(worldVertices, index, orientation);
		return true;
	}

	internal static float Orientation(b2Vec2[] v)
	{
		float area = 0f;
		for (int i = 0; i < v.Length; i++) area += b2.b2Cross(v[i], v[(i + 1) % v.Length]);
		return area < 0f ? -1f : 1f;
	}

	// Unit outward normal of edge i -> i+1 (orientation: 1 counter-clockwise, -1 clockwise).
	internal static b2Vec2 EdgeNormal(b2Vec2[] v, int i, float orientation)
	{
		b2Vec2 e = v[(i + 1) % v.Length] - v[i];
		b2Vec2 n = new b2Vec2(e.Y * orientation, -e.X * orientation);
		n.Normalize();
		return n;
	}
}

public class b2Body
{
	internal b2World world;
	internal b2Body next;
	internal b2Fixture fixtureList;
	internal b2JointEdge jointList;
	internal b2BodyType type;
	internal b2Transform xf;
	internal float angle, angularVelocity, torque, angularDamping, invMass, invI;
	internal b2Vec2 linearVelocity, force, localCenter;
	internal bool awake = true, active = true, fixedRotation;

	/// <summary>
	/// Unlike Box2D, which gives a new dynamic body a mass of 1, this stub leaves invMass and invI
	/// at 0 until the first CreateFixture calls ResetMassData, so forces and impulses move a
	/// dynamic body with no fixtures not at all (gravity still does).
	/// </summary>
	internal b2Body(b2BodyDef def, b2World world)
	{
		this.world = world;
		type = def.type;
		fixedRotation = def.fixedRotation;
		SetTransform(def.position, def.angle);
	}

	public b2Vec2 GetPosition() { return xf.position; }
	public float GetAngle() { return angle; }
	public b2Transform GetTransform() { return xf; }
	public b2Vec2 GetLinearVelocity() { return linearVelocity; }
	public float GetAngularVelocity() { return angularVelocity; }
	public b2Body GetNext() { return next; }
	public b2Fixture GetFixtureList() { return fixtureList; }
	public b2JointEdge GetJointList() { return jointList; }
	public void SetAngularDamping(float damping) { angularDamping = damping; }
	// bodies step one way (no continuous collision) and sleep only when told
	public void SetBullet(bool flag) { }
	public void SetSleepingAllowed(bool flag) { }
	/// <summary>
	/// Here the flag only takes effect at the next Step, where CanCollide ends the body's contacts
	/// through EndContact; Box2D's SetActive(false) destroys them at once.
	/// </summary>
	public void SetActive(bool flag) { active = flag; }

	public void SetTransform(b2Vec2 position, float angle)
	{
		this.angle = angle;
		xf.R = new b2Mat22(angle);
		xf.position = position;
	}

	public void SetLinearVelocity(b2Vec2 v)
	{
		if (type == b2BodyType.b2_dynamicBody) linearVelocity = v;
	}

	public void SetAngularVelocity(float w)
	{
		if (type == b2BodyType.b2_dynamicBody) angularVelocity = w;
	}

	public void SetAwake(bool flag)
	{
		awake = flag;
		if (flag) return;
		linearVelocity = force = new b2Vec2(0f, 0f);
		angularVelocity = torque = 0f;
	}

	public void SetFixedRotation(bool flag)
	{
		fixedRotation = flag;
		angularVelocity = 0f;
		ResetMassData();
	}

	public void ApplyForce(b2Vec2 force, b2Vec2 point)
	{
		if (type != b2BodyType.b2_dynamicBody) return;
		awake = true;
		this.force += force;
		torque += b2.b2Cross(point - WorldCenter(), force);
	}

	public void ApplyTorque(float torque)
	{
		if (type != b2BodyType.b2_dynamicBody) return;
		awake = true;
		this.torque += torque;
	}

	public void ApplyLinearImpulse(b2Vec2 impulse, b2Vec2 point)
	{
		if (type != b2BodyType.b2_dynamicBody) return;
		awake = true;
		linearVelocity += invMass * impulse;
		angularVelocity += invI * b2.b2Cross(point - WorldCenter(), impulse);
	}

	public b2Fixture CreateFixture(b2FixtureDef def)
	{
		var fixture = new b2Fixture(this, def);
		fixture.next = fixtureList;
		fixtureList = fixture;
		ResetMassData();
		return fixture;
	}

	public b2Fixture CreateFixture(b2Shape shape, float density)
	{
		return CreateFixture(new b2FixtureDef { shape = shape, density = density });
	}

	// Mass = sum of density x area over the fixtures, centred on their centroid (a dynamic body weighs at least 1).
	public void ResetMassData()
	{
		invMass = invI = 0f;
		localCenter = new b2Vec2(0f, 0f);
		if (type != b2BodyType.b2_dynamicBody) return;
		float mass = 0f, inertia = 0f;
		b2Vec2 moment = new b2Vec2(0f, 0f);
		for (b2Fixture f = fixtureList; f != null; f = f.next)
		{
			float m, i;
			b2Vec2 c;
			f.shape.ComputeMass(f.density, out m, out c, out i);
			mass += m;
			moment += m * c;
			inertia += i;
		}
		if (mass > 0f)
		{
			localCenter = moment * (1f / mass);
			inertia -= mass * localCenter.LengthSquared();
		}
		else
		{
			mass = 1f;
		}
		invMass = 1f / mass;
		if (inertia > 0f && !fixedRotation) invI = 1f / inertia;
	}

	internal b2Vec2 WorldCenter() { return b2.b2Mul(ref xf, localCenter); }
	internal b2Vec2 GetWorldPoint(b2Vec2 local) { return b2.b2Mul(ref xf, local); }
	internal b2Vec2 GetLocalPoint(b2Vec2 world) { return b2.b2MulT(ref xf, world); }

	// Integrate one step: velocities from gravity, forces and torque, damping, then the centre of mass.
	internal void Integrate(b2Vec2 gravity, float dt)
	{
		if (type != b2BodyType.b2_dynamicBody || !awake || !active) return;
		linearVelocity += dt * (gravity + invMass * force);
		angularVelocity += dt * invI * torque;
		angularVelocity *= 1f / (1f + dt * angularDamping);
		b2Vec2 center = WorldCenter() + dt * linearVelocity;
		SetTransform(new b2Vec2(0f, 0f), angle + dt * angularVelocity);
		xf.position = center - b2.b2Mul(ref xf, localCenter);
	}
}

public class b2Manifold
{
	public int pointCount;
}

public class b2WorldManifold
{
	public b2Vec2 normal;
	public b2Vec2[] points = new b2Vec2[2];
}

public class b2ContactImpulse
{
	public float[] normalImpulses = new float[2];
}

public class b2Contact
{
	internal b2Fixture fixtureA, fixtureB;
	internal b2Manifold manifold = new b2Manifold();
	internal b2WorldManifold worldManifold = new b2WorldManifold();
	internal bool enabled = true, touching = true;

	internal b2Contact(b2Fixture a, b2Fixture b)
	{
		fixtureA = a;
		fixtureB = b;
	}

	public b2Fixture GetFixtureA() { return fixtureA; }
	public b2Fixture GetFixtureB() { return fixtureB; }
	public b2Manifold GetManifold() { return manifold; }
	public void SetEnabled(bool flag) { enabled = flag; }

	public void GetWorldManifold(b2WorldManifold worldManifold)
	{
		worldManifold.normal = this.worldManifold.normal;
		this.worldManifold.points.CopyTo(worldManifold.points, 0);
	}

	internal bool IsSensor() { return fixtureA.isSensor || fixtureB.isSensor; }

	// Separating-axis test of A and B's world geometry. On overlap fills the normal (from A to B) and up to
	// two points halfway between the surfaces: the other shape's edge clipped to the face that is hit, or
	// the deepest point of the circle (or of the shape that reaches in).
	internal static bool Collide(b2Fixture a, b2Fixture b, b2Manifold manifold, b2WorldManifold wm)
	{
		var axes = new List<b2Vec2>();
		var faces = new List<int>(); // 2 * edge + 0 for a face of A, + 1 for a face of B; -1 for other axes
		AddAxes(a, 0, axes, faces);
		AddAxes(b, 1, axes, faces);
		bool circleA = a.worldVertices == null, circleB = b.worldVertices == null;
		if (circleA || circleB)
		{
			b2Fixture circle = circleA ? a : b, other = circle == a ? b : a;
			b2Vec2 nearest = other.worldVertices == null ? other.worldCenter : Nearest(other.worldVertices, circle.worldCenter);
			axes.Add(circle.worldCenter - nearest);
			faces.Add(-1);
		}
		float depth = float.MaxValue;
		b2Vec2 normal = new b2Vec2(0f, 1f);
		int face = -1;
		for (int i = 0; i < axes.Count; i++)
		{
			b2Vec2 axis = axes[i];
			if (axis.Normalize() == 0f) continue;
			float minA, maxA, minB, maxB;
			Project(a, axis, out minA, out maxA);
			Project(b, axis, out minB, out maxB);
			float overlap = Math.Min(maxA, maxB) - Math.Max(minA, minB);
			if (overlap < 0f) return false;
			// a face counts only if it looks at the other shape; on a tie (within 0.1 mm) a face wins
			bool flipped = minB + maxB < minA + maxA;
			int f = faces[i] >= 0 && (faces[i] % 2 == 0) == !flipped ? faces[i] : -1;
			if (overlap > depth - 1e-4f && !(overlap < depth + 1e-4f && face < 0 && f >= 0)) continue;
			depth = overlap;
			normal = flipped ? -axis : axis;
			face = f;
		}
		wm.normal = normal;
		manifold.pointCount = 0;
		bool incidentB = face >= 0 ? face % 2 == 0 : (circleB || !circleA);
		b2Fixture incident = incidentB ? b : a;
		if (face >= 0 && incident.worldVertices != null)
		{
			Clip(incidentB ? a : b, face / 2, incident, manifold, wm);
			if (manifold.pointCount > 0) return true;
		}
		b2Vec2 toward = incidentB ? -normal : normal; // the way the incident shape reaches into the other
		b2Vec2 deepest = incident.worldCenter + incident.radius * toward;
		if (incident.worldVertices != null)
		{
			float reach = float.MinValue;
			foreach (b2Vec2 v in incident.worldVertices)
			{
				if (b2.b2Dot(v, toward) > reach) { reach = b2.b2Dot(v, toward); deepest = v; }
			}
		}
		wm.points[0] = deepest - (0.5f * depth) * toward;
		manifold.pointCount = 1;
		return true;
	}

	// The incident polygon's edge facing the reference face, clipped to the face's extent; its points
	// behind the face are kept, moved halfway to the face.
	static void Clip(b2Fixture reference, int edge, b2Fixture incident, b2Manifold manifold, b2WorldManifold wm)
	{
		b2Vec2[] rv = reference.worldVertices, iv = incident.worldVertices;
		b2Vec2 n = b2Fixture.EdgeNormal(rv, edge, b2Fixture.Orientation(rv)), r1 = rv[edge];
		b2Vec2 tangent = rv[(edge + 1) % rv.Length] - r1;
		float length = tangent.Normalize(), io = b2Fixture.Orientation(iv), least = float.MaxValue;
		int j = 0;
		for (int e = 0; e < iv.Length; e++)
		{
			float facing = b2.b2Dot(b2Fixture.EdgeNormal(iv, e, io), n);
			if (facing < least) { least = facing; j = e; }
		}
		b2Vec2 p1 = iv[j], p2 = iv[(j + 1) % iv.Length];
		float s1 = b2.b2Dot(p1 - r1, tangent), s2 = b2.b2Dot(p2 - r1, tangent);
		if (Math.Max(s1, s2) < 0f || Math.Min(s1, s2) > length) return;
		var clipped = new List<b2Vec2> { p1, p2 };
		if (s1 != s2)
		{
			clipped[0] = p1 + (p2 - p1) * ((Math.Max(0f, Math.Min(length, s1)) - s1) / (s2 - s1));
			clipped[1] = p1 + (p2 - p1) * ((Math.Max(0f, Math.Min(length, s2)) - s1) / (s2 - s1));
		}
		foreach (b2Vec2 c in clipped)
		{
			float separation = b2.b2Dot(c - r1, n);
			if (separation <= 0.005f) wm.points[manifold.pointCount++] = c - (0.5f * separation) * n;
		}
	}

	static void AddAxes(b2Fixture f, int side, List<b2Vec2> axes, List<int> faces)
	{
		if (f.worldVertices == null) return;
		b2Vec2[] v = f.worldVertices;
		float orientation = b2Fixture.Orientation(v);
		for (int i = 0; i < v.Length; i++)
		{
			axes.Add(b2Fixture.EdgeNormal(v, i, orientation));
			faces.Add(2 * i + side);
		}
		if (v.Length == 2)
		{
			axes.Add(v[1] - v[0]);
			faces.Add(-1);
		}
	}

	static b2Vec2 Nearest(b2Vec2[] vertices, b2Vec2 p)
	{
		b2Vec2 nearest = vertices[0];
		foreach (b2Vec2 v in vertices)
		{
			if ((v - p).LengthSquared() < (nearest - p).LengthSquared()) nearest = v;
		}
		return nearest;
	}

	static void Project(b2Fixture f, b2Vec2 axis, out float min, out float max)
	{
		if (f.worldVertices == null)
		{
			float c = b2.b2Dot(f.worldCenter, axis);
			min = c - f.radius;
			max = c + f.radius;
			return;
		}
		min = float.MaxValue;
		max = float.MinValue;
		foreach (b2Vec2 v in f.worldVertices)
		{
			float p = b2.b2Dot(v, axis);
			min = Math.Min(min, p);
			max = Math.Max(max, p);
		}
	}
}

public interface b2ContactListener
{
	void BeginContact(b2Contact contact);
	void EndContact(b2Contact contact);
	void PreSolve(b2Contact contact, b2Manifold oldManifold);
	void PostSolve(b2Contact contact, b2ContactImpulse impulse);
}

public interface b2RayCastCallback
{
	float ReportFixture(b2Fixture fixture, b2Vec2 point, b2Vec2 normal, float fraction);
}

public class b2DebugDraw
{
	public virtual void SetFlags(uint flags) { }
	/// <summary>
	/// SetFlags keeps nothing, so this gives 0 whatever was set, whereas Box2D returns the flags
	/// last set.
	/// </summary>
	public virtual uint GetFlags() { return 0; }
	public virtual void DrawPolygon(b2Vec2[] vertices, int vertexCount, b2Color color) { }
	public virtual void DrawSolidPolygon(b2Vec2[] vertices, int vertexCount, b2Color color) { }
	public virtual void DrawCircle(b2Vec2 center, float radius, b2Color color) { }
	public virtual void DrawSolidCircle(b2Vec2 center, float radius, b2Vec2 axis, b2Color color) { }
	public virtual void DrawSegment(b2Vec2 p1, b2Vec2 p2, b2Color color) { }
}

public class b2World
{
	b2Vec2 gravity;
	b2Body bodyList;
	b2ContactListener listener;
	readonly List<b2Contact> contacts = new List<b2Contact>();
	readonly Dictionary<(b2Fixture, b2Fixture), b2Contact> contactByPair = new Dictionary<(b2Fixture, b2Fixture), b2Contact>();
	readonly List<b2BuoyancyController> controllers = new List<b2BuoyancyController>();

	/// <summary>
	/// doSleep is ignored here; in Box2D it lets resting bodies fall asleep.
	/// </summary>
	public b2World(b2Vec2 gravity, bool doSleep)
	{
		this.gravity = gravity;
	}

	public b2Body GetBodyList() { return bodyList; }
	public void SetGravity(b2Vec2 gravity) { this.gravity = gravity; }
	public b2Vec2 GetGravity() { return gravity; }
	public void SetContactListener(b2ContactListener listener) { this.listener = listener; }
	// nothing is drawn; bodies step one way
	public void SetDebugDraw(b2DebugDraw debugDraw) { }
	public void SetContinuousPhysics(bool flag) { }

	public b2Body CreateBody(b2BodyDef def)
	{
		var body = new b2Body(def, this);
		body.next = bodyList;
		bodyList = body;
		return body;
	}

	// Destroys the body's joints and ends its contacts (EndContact), as Box2D does.
	public void DestroyBody(b2Body body)
	{
		while (body.jointList != null) DestroyJoint(body.jointList.joint);
		foreach (b2Contact c in contacts.ToArray())
		{
			if (c.fixtureA.body == body || c.fixtureB.body == body) EndContact(c);
		}
		if (bodyList == body) bodyList = body.next;
		for (b2Body b = bodyList; b != null; b = b.next)
		{
			if (b.next == body) b.next = body.next;
		}
		body.world = null;
	}

	public b2Joint CreateJoint(b2JointDef def)
	{
		b2Joint joint = def.Create();
		joint.edgeA = Link(joint, joint.bodyA, joint.bodyB);
		joint.edgeB = Link(joint, joint.bodyB, joint.bodyA);
		return joint;
	}

	static b2JointEdge Link(b2Joint joint, b2Body body, b2Body other)
	{
		var edge = new b2JointEdge { joint = joint, other = other, next = body.jointList };
		body.jointList = edge;
		return edge;
	}

	public void DestroyJoint(b2Joint joint)
	{
		Unlink(joint.bodyA, joint.edgeA);
		Unlink(joint.bodyB, joint.edgeB);
	}

	static void Unlink(b2Body body, b2JointEdge edge)
	{
		if (body.jointList == edge) body.jointList = edge.next;
		for (b2JointEdge e = body.jointList; e != null; e = e.next)
		{
			if (e.next == edge) e.next = edge.next;
		}
	}

	public b2BuoyancyController CreateController(b2BuoyancyControllerDef def)
	{
		var controller = new b2BuoyancyController(def);
		controllers.Add(controller);
		return controller;
	}

	public void DestroyController(b2BuoyancyController controller) { controllers.Remove(controller); }

	public void _cpp_destructor_()
	{
		contacts.Clear();
		contactByPair.Clear();
		controllers.Clear();
		for (b2Body b = bodyList; b != null; b = b.next) b.world = null;
		bodyList = null;
	}

	// Contacts first (from the positions the bodies start the step with), then integration, PostSolve,
	// and the forces are cleared.
	public void Step(float dt, int velocityIterations, int positionIterations)
	{
		UpdateContacts();
		foreach (b2BuoyancyController c in controllers.ToArray()) c.Step(gravity);
		for (b2Body b = bodyList; b != null; b = b.next) b.Integrate(gravity, dt);
		foreach (b2Contact c in contacts.ToArray())
		{
			if (c.touching && c.enabled && !c.IsSensor() && listener != null)
			{
				// The impulse passed is always all zeros, as nothing is solved; Box2D passes the
				// normal impulses its solver applied.
				listener.PostSolve(c, new b2ContactImpulse());
			}
		}
		for (b2Body b = bodyList; b != null; b = b.next)
		{
			b.force = new b2Vec2(0f, 0f);
			b.torque = 0f;
		}
	}

	void UpdateContacts()
	{
		for (b2Body b = bodyList; b != null; b = b.next)
		{
			for (b2Fixture f = b.fixtureList; f != null; f = f.next) f.Synchronize();
		}
		var touching = new HashSet<b2Contact>();
		for (b2Body a = bodyList; a != null; a = a.next)
		{
			for (b2Body b = a.next; b != null; b = b.next)
			{
				if (!CanCollide(a, b)) continue;
				for (b2Fixture fa = a.fixtureList; fa != null; fa = fa.next)
				{
					for (b2Fixture fb = b.fixtureList; fb != null && a.world != null && b.world != null; fb = fb.next)
					{
						if (ShouldCollide(fa.filter, fb.filter) && fa.lower.X <= fb.upper.X && fb.lower.X <= fa.upper.X
							&& fa.lower.Y <= fb.upper.Y && fb.lower.Y <= fa.upper.Y)
						{
							UpdateContact(fa, fb, touching);
						}
					}
				}
			}
		}
		foreach (b2Contact c in contacts.ToArray())
		{
			if (!touching.Contains(c)) EndContact(c);
		}
	}

	void UpdateContact(b2Fixture fa, b2Fixture fb, HashSet<b2Contact> touching)
	{
		var manifold = new b2Manifold();
		var worldManifold = new b2WorldManifold();
		if (!b2Contact.Collide(fa, fb, manifold, worldManifold)) return;
		b2Contact c;
		bool begins = !contactByPair.TryGetValue((fa, fb), out c);
		if (begins)
		{
			c = new b2Contact(fa, fb);
			contacts.Add(c);
			contactByPair[(fa, fb)] = c;
		}
		b2Manifold oldManifold = c.manifold;
		c.manifold = manifold;
		c.worldManifold = worldManifold;
		touching.Add(c);
		if (begins && listener != null) listener.BeginContact(c);
		if (c.IsSensor() || !c.touching) return;
		c.enabled = true;
		if (listener != null) listener.PreSolve(c, oldManifold);
		b2Body a = fa.body, b = fb.body;
		if (c.enabled && a.type == b2BodyType.b2_dynamicBody && b.type == b2BodyType.b2_dynamicBody && (a.awake || b.awake))
		{
			a.awake = b.awake = true;
		}
	}

	void EndContact(b2Contact c)
	{
		c.touching = false;
		contacts.Remove(c);
		contactByPair.Remove((c.fixtureA, c.fixtureB));
		if (listener != null) listener.EndContact(c);
	}

	// Box2D's rules: at least one dynamic body, both active, not kept apart by a joint.
	static bool CanCollide(b2Body a, b2Body b)
	{
		if (a.world == null || b.world == null || !a.active || !b.active) return false;
		if (a.type != b2BodyType.b2_dynamicBody && b.type != b2BodyType.b2_dynamicBody) return false;
		for (b2JointEdge e = a.jointList; e != null; e = e.next)
		{
			if (e.other == b && !e.joint.collideConnected) return false;
		}
		return true;
	}

	static bool ShouldCollide(b2Filter a, b2Filter b)
	{
		if (a.groupIndex == b.groupIndex && a.groupIndex != 0) return a.groupIndex > 0;
		return (a.maskBits & b.categoryBits) != 0 && (a.categoryBits & b.maskBits) != 0;
	}

	// Reports each fixture the segment p1 -> p2 enters; the callback's return clips the ray
	// (0 stops, -1 ignores the fixture, a fraction shortens the ray, 1 goes on).
	public void RayCast(b2RayCastCallback callback, b2Vec2 p1, b2Vec2 p2)
	{
		float maxFraction = 1f;
		for (b2Body b = bodyList; b != null; b = b.next)
		{
			if (!b.active) continue;
			for (b2Fixture f = b.fixtureList; f != null; f = f.next)
			{
				float fraction;
				b2Vec2 normal;
				if (!f.RayCast(p1, p2, maxFraction, out fraction, out normal)) continue;
				float value = callback.ReportFixture(f, p1 + fraction * (p2 - p1), normal, fraction);
				if (value == 0f) return;
				if (value > 0f) maxFraction = value;
			}
		}
	}
}
