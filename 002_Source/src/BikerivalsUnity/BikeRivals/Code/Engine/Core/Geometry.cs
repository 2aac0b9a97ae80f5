// The game's geometry helpers: contact sides, CGSquare bounds (origin = top-left, end = bottom-right, y up),
// line intersection and polygon area.
using System;

public static class Geometry
{
	public const float M_PI = 3.14159265f;

	// Whether the contact normal points out of the other shape towards the entity (the wheel): the bikes
	// keep it as the ground normal when true and flip it otherwise.
	public static bool isContactOutside(b2Contact contact, Entity entity, Entity collideEntity)
	{
		b2WorldManifold worldManifold = new b2WorldManifold();
		contact.GetWorldManifold(worldManifold);
		b2Fixture own = contact.GetFixtureA().GetUserData() == (object)entity ? contact.GetFixtureA() : contact.GetFixtureB();
		return b2.b2Dot(worldManifold.normal, own.GetBody().GetPosition() - worldManifold.points[0]) >= 0f;
	}

	// Where the line through refPoint along axis meets the line through point along perp.
	public static b2Vec2 VectorIntersectV1(b2Vec2 axis, b2Vec2 refPoint, b2Vec2 perp, b2Vec2 point)
	{
		float t = Cross(point - refPoint, perp) / Cross(axis, perp);
		return refPoint + t * axis;
	}

	public static bool Geometry_AABBTest(ref CGSquare a, ref CGSquare b)
	{
		return a.origin.x <= b.end.x && b.origin.x <= a.end.x && a.end.y <= b.origin.y && b.end.y <= a.origin.y;
	}

	public static CGSquare mergeCGSquare(CGSquare a, CGSquare b)
	{
		CGSquare s;
		s.origin = new CGPoint(Math.Min(a.origin.x, b.origin.x), Math.Max(a.origin.y, b.origin.y));
		s.end = new CGPoint(Math.Max(a.end.x, b.end.x), Math.Min(a.end.y, b.end.y));
		return s;
	}

	// Area enclosed by the polygon (shoelace formula), whatever its winding.
	public static float getPolygonArea(std.vector<b2Vec2> polygon)
	{
		float twice = 0f;
		int n = polygon.size();
		for (int i = 0; i < n; i++)
		{
			twice += Cross(polygon[i], polygon[(i + 1) % n]);
		}
		return Math.Abs(twice) / 2f;
	}

	static float Cross(b2Vec2 a, b2Vec2 b)
	{
		return a.X * b.Y - a.Y * b.X;
	}
}
