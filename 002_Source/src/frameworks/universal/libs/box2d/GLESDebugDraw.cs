/*
 * A Box2D debug drawer in which only DrawSolidCircle and DrawSolidPolygon build geometry. Each
 * converts meter coordinates to pixels, packs them as x,y pairs into a flat float buffer, and
 * passes it to glVertexPointer with a component count of two. The other drawing, flag-setting and
 * ray methods have empty bodies, and GetFlags returns 3.
 */
using System;

public class GLESDebugDraw : b2DebugDraw
{
	public GLESDebugDraw (float ratio)
	{
	}
	
	public GLESDebugDraw (CCNode node, float ratio)
	{
	}
	
	public override void SetFlags (uint flags)
	{
	}

	public override uint GetFlags ()
	{
		return 3;
	}
	
	public override void DrawCircle (b2Vec2 center, float radius, b2Color color)
	{
	}
	
	public override void DrawSolidCircle (b2Vec2 center, float radius, b2Vec2 axis, b2Color color)
	{
		const int k_segments = 20;
		// Twenty vertices, two floats each, so 40 floats.
		float [] buffer = new float [2 * k_segments];
		
		for (int i = 0; i < k_segments; ++i)
		{
			float angle = 2.0f * (float)Math.PI * i / k_segments;
			// Odd steps are negated, so points alternate above and below the axis: 0°, -18°, 36°,
			// -54°, and so on. The ten even angles and the ten negated odd ones still cover all
			// twenty 18° positions.
			if( i % 2 == 1 )
			    angle = -angle;
			
			float cs = (float)Math.Cos (angle);

			float x = center.X + radius * cs;
			float y = center.Y + radius * (float)Math.Sin (angle);
			
			CGPoint b = new CGPoint (global.METER_TO_PIXEL (x), global.METER_TO_PIXEL (y));
			buffer[2 * i] = b.x;
			buffer[2 * i + 1] = b.y;
		}
		
		NSObject.glVertexPointer (2, 100, 0, buffer);
	}
	
	
	public override void DrawSegment (b2Vec2 p1, b2Vec2 p2, b2Color color)
	{
	}
	
	public override void DrawPolygon (b2Vec2[] vertices, int vertexCount, b2Color color)
	{
	}

	public override void DrawSolidPolygon (b2Vec2[] vertices, int vertexCount, b2Color color)
	{
		int N = vertexCount;
		float[] buffer = new float [2 * N];
		
		for (int i = 0; i < N; i++) {
			// Vertices are taken from both ends towards the middle; e.g. N = 5 gives the order 0,
			// 4, 1, 3, 2.
			int k = i / 2;
			if (i % 2 == 1)
				k = N - 1 - k;
			
			float x = vertices [k].X;
			float y = vertices [k].Y;
			
			CGPoint p = new CGPoint (global.METER_TO_PIXEL (x), global.METER_TO_PIXEL (y));
			buffer [2 * i] = p.x;
			buffer [2 * i + 1] = p.y;
		}
		NSObject.glVertexPointer (2, 100, 0, buffer);
	}
	
	
	internal void AddRay (b2Vec2 start, b2Vec2 end)
	{
	}
	
	internal void AddRay (b2Vec2 start, b2Vec2 end, b2Vec2 point, b2Vec2 normal)
	{ 
	}

	
	internal void UpdateRays (float dt)
	{
	}
	
	
	internal void RenderRays ()
	{
	}
}
