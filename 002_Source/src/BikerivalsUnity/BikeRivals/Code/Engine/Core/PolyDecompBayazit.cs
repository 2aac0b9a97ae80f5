// The game's convex decomposition (Bayazit's method) for physics shapes, and the indexed point the
// fill-mesh triangulation works on.
using System;
using System.Collections.Generic;

public class Vector2d
{
	internal float x, y;
	int userData;

	public Vector2d(float x, float y, int index)
	{
		this.x = x;
		this.y = y;
		userData = index;
	}

	public int GetUserData()
	{
		return userData;
	}
}

// Cuts a simple polygon into convex pieces: at the first reflex vertex, join it to the nearest vertex it
// sees inside the cone its two edges span beyond it (a reflex one first, as that resolves both ends), or,
// if it sees none, to a new point where the cone's bisector meets the boundary; then repeat on both parts.
public class PolyDecompBayazit
{
	public std.vector<b2Vec2> points;

	// makeCCW: reverse a clockwise outline so the pieces come out counter-clockwise (as Box2D wants).
	public PolyDecompBayazit(std.vector<b2Vec2> points, bool makeCCW)
	{
		var list = new List<b2Vec2>();
		for (int i = 0; i < points.size(); i++)
		{
			list.Add(points[i]);
		}
		if (makeCCW && SignedArea(list) < 0f)
		{
			list.Reverse();
		}
		this.points = ToVector(list);
	}

	// Calls polygonFound with each convex piece. maxVertices of 3 or more also cuts pieces down to that
	// many vertices; below 3 it sets no limit.
	public void decompose(Action<PolyDecompBayazit> polygonFound, int maxVertices)
	{
		var list = new List<b2Vec2>();
		for (int i = 0; i < points.size(); i++)
		{
			list.Add(points[i]);
		}
		Decompose(list, polygonFound, maxVertices);
	}

	static void Decompose(List<b2Vec2> polygon, Action<PolyDecompBayazit> polygonFound, int maxVertices)
	{
		int n = polygon.Count;
		if (n < 3)
		{
			return;
		}
		for (int i = 0; i < n; i++)
		{
			if (!IsReflex(polygon, i))
			{
				continue;
			}
			int j = BestVertex(polygon, i);
			if (j >= 0)
			{
				Decompose(Chain(polygon, i, j), polygonFound, maxVertices);
				Decompose(Chain(polygon, j, i), polygonFound, maxVertices);
				return;
			}
			int edge;
			b2Vec2 steiner;
			if (BisectorHit(polygon, i, out edge, out steiner))
			{
				List<b2Vec2> first = Chain(polygon, i, edge), second = Chain(polygon, (edge + 1) % n, i);
				first.Add(steiner);
				second.Insert(0, steiner);
				Decompose(first, polygonFound, maxVertices);
				Decompose(second, polygonFound, maxVertices);
				return;
			}
			break; // an outline that is not simple: keep the rest as it is
		}
		if (maxVertices >= 3 && n > maxVertices)
		{
			Decompose(Chain(polygon, 0, maxVertices - 1), polygonFound, maxVertices);
			Decompose(Chain(polygon, maxVertices - 1, 0), polygonFound, maxVertices);
			return;
		}
		polygonFound(new PolyDecompBayazit(ToVector(polygon), false));
	}

	// The nearest vertex inside vertex i's cone that i sees (reflex vertices count as half as far), or -1.
	static int BestVertex(List<b2Vec2> polygon, int i)
	{
		int n = polygon.Count, best = -1;
		float bestScore = float.MaxValue;
		for (int j = 0; j < n; j++)
		{
			if (j == i || j == (i + 1) % n || j == (i + n - 1) % n || !InCone(polygon, i, polygon[j]) || !Sees(polygon, i, j))
			{
				continue;
			}
			float score = (polygon[j] - polygon[i]).LengthSquared() * (IsReflex(polygon, j) ? 0.25f : 1f);
			if (score < bestScore)
			{
				bestScore = score;
				best = j;
			}
		}
		return best;
	}

	// Where the bisector of vertex i's cone first meets an edge (edge k runs from k to k + 1).
	static bool BisectorHit(List<b2Vec2> polygon, int i, out int edge, out b2Vec2 point)
	{
		int n = polygon.Count;
		b2Vec2 p = polygon[i], incoming = p - polygon[(i + n - 1) % n], outgoing = p - polygon[(i + 1) % n];
		incoming.Normalize();
		outgoing.Normalize();
		b2Vec2 direction = incoming + outgoing;
		float nearest = float.MaxValue;
		edge = -1;
		point = p;
		for (int k = 0; k < n; k++)
		{
			if (k == i || (k + 1) % n == i)
			{
				continue;
			}
			b2Vec2 a = polygon[k], e = polygon[(k + 1) % n] - a;
			float denominator = Cross(direction, e);
			if (denominator == 0f)
			{
				continue;
			}
			float t = Cross(a - p, e) / denominator, u = Cross(a - p, direction) / denominator;
			if (t > 0f && t < nearest && u >= 0f && u <= 1f)
			{
				nearest = t;
				edge = k;
				point = p + t * direction;
			}
		}
		return edge >= 0;
	}

	// The cone of reflex vertex i: between the extensions of its two edges beyond it.
	static bool InCone(List<b2Vec2> polygon, int i, b2Vec2 q)
	{
		int n = polygon.Count;
		b2Vec2 p = polygon[i], d = q - p;
		return Cross(p - polygon[(i + n - 1) % n], d) >= 0f && Cross(d, p - polygon[(i + 1) % n]) >= 0f;
	}

	// No edge away from i and j crosses the segment between them.
	static bool Sees(List<b2Vec2> polygon, int i, int j)
	{
		int n = polygon.Count;
		b2Vec2 p = polygon[i], q = polygon[j];
		for (int k = 0; k < n; k++)
		{
			int next = (k + 1) % n;
			if (k == i || next == i || k == j || next == j)
			{
				continue;
			}
			b2Vec2 a = polygon[k], b = polygon[next];
			if (Cross(q - p, a - p) * Cross(q - p, b - p) < 0f && Cross(b - a, p - a) * Cross(b - a, q - a) < 0f)
			{
				return false;
			}
		}
		return true;
	}

	// A right turn at vertex i of a counter-clockwise outline (beyond a small tolerance).
	static bool IsReflex(List<b2Vec2> polygon, int i)
	{
		int n = polygon.Count;
		b2Vec2 e1 = polygon[i] - polygon[(i + n - 1) % n], e2 = polygon[(i + 1) % n] - polygon[i];
		return Cross(e1, e2) < -1e-5f * e1.Length() * e2.Length();
	}

	// Vertices from index 'from' to index 'to' going forward, both included.
	static List<b2Vec2> Chain(List<b2Vec2> polygon, int from, int to)
	{
		var chain = new List<b2Vec2>();
		for (int k = from; ; k = (k + 1) % polygon.Count)
		{
			chain.Add(polygon[k]);
			if (k == to)
			{
				return chain;
			}
		}
	}

	static float SignedArea(List<b2Vec2> polygon)
	{
		float twice = 0f;
		for (int i = 0; i < polygon.Count; i++)
		{
			twice += Cross(polygon[i], polygon[(i + 1) % polygon.Count]);
		}
		return twice / 2f;
	}

	static std.vector<b2Vec2> ToVector(List<b2Vec2> list)
	{
		var vector = new std.vector<b2Vec2>();
		foreach (b2Vec2 v in list)
		{
			vector.push_back(v);
		}
		return vector;
	}

	static float Cross(b2Vec2 a, b2Vec2 b)
	{
		return a.X * b.Y - a.Y * b.X;
	}
}
