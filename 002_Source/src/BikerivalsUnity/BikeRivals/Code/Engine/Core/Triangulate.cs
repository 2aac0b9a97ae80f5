// The game's polygon triangulation for the fill mesh: ear clipping.
using System.Collections.Generic;

public static class Triangulate
{
	// Appends to triangles three points per triangle (counter-clockwise) covering the simple polygon input.
	public static void Process(ref std.vector<Vector2d> input, ref std.vector<Vector2d> triangles)
	{
		int n = input.size();
		if (n < 3)
		{
			return;
		}
		float twiceArea = 0f;
		for (int i = 0; i < n; i++)
		{
			Vector2d p = input[i], q = input[(i + 1) % n];
			twiceArea += p.x * q.y - q.x * p.y;
		}
		var left = new List<Vector2d>();
		for (int i = 0; i < n; i++)
		{
			left.Add(input[twiceArea > 0f ? i : n - 1 - i]);
		}
		// Cut ears until a triangle remains; a whole round without an ear means the polygon is not simple.
		int at = 0, misses = 0;
		while (left.Count > 2 && misses < left.Count)
		{
			int count = left.Count;
			Vector2d a = left[at % count], b = left[(at + 1) % count], c = left[(at + 2) % count];
			if (IsEar(left, a, b, c))
			{
				triangles.push_back(a);
				triangles.push_back(b);
				triangles.push_back(c);
				left.RemoveAt((at + 1) % count);
				at %= left.Count;
				misses = 0;
			}
			else
			{
				at = (at + 1) % count;
				misses++;
			}
		}
	}

	static bool IsEar(List<Vector2d> polygon, Vector2d a, Vector2d b, Vector2d c)
	{
		if (Cross(a, b, c) <= 0f)
		{
			return false;
		}
		foreach (Vector2d p in polygon)
		{
			if (!Same(p, a) && !Same(p, b) && !Same(p, c) && Cross(a, b, p) >= 0f && Cross(b, c, p) >= 0f && Cross(c, a, p) >= 0f)
			{
				return false;
			}
		}
		return true;
	}

	static bool Same(Vector2d p, Vector2d q)
	{
		return p.x == q.x && p.y == q.y;
	}

	// Twice the signed area of triangle (a, b, c): positive when counter-clockwise.
	static float Cross(Vector2d a, Vector2d b, Vector2d c)
	{
		return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
	}
}
