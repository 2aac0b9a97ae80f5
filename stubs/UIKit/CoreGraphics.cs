// Stand-in for CoreGraphics' value types (CGPoint, CGSize, CGRect, CGAffineTransform) as the port uses them.
using Microsoft.Xna.Framework;

public struct CGPoint
{
	public float x;
	public float y;

	public static readonly CGPoint Zero = new CGPoint(0, 0);

	public CGPoint(float x, float y)
	{
		this.x = x;
		this.y = y;
	}
}

public struct CGSize
{
	public float width;
	public float height;

	public CGSize(float width, float height)
	{
		this.width = width;
		this.height = height;
	}

	public override string ToString()
	{
		return "{" + width + ", " + height + "}";
	}
}

public struct CGRect
{
	public CGPoint origin;
	public CGSize size;

	public CGRect(float x, float y, float width, float height)
	{
		origin = new CGPoint(x, y);
		size = new CGSize(width, height);
	}
}

// x' = a*x + c*y + tx, y' = b*x + d*y + ty; col1 = (a, c), col2 = (b, d), translation = (tx, ty)
public struct CGAffineTransform
{
	public Vector2 col1;
	public Vector2 col2;
	public Vector2 translation;

	public CGAffineTransform(float a, float b, float c, float d, float tx, float ty)
	{
		col1 = new Vector2(a, c);
		col2 = new Vector2(b, d);
		translation = new Vector2(tx, ty);
	}

	public float a { get { return col1.X; } }
	public float b { get { return col2.X; } }
	public float c { get { return col1.Y; } }
	public float d { get { return col2.Y; } }
	public float tx { get { return translation.X; } }
	public float ty { get { return translation.Y; } }

	// m1 * m2: apply m1, then m2
	public static CGAffineTransform operator *(CGAffineTransform m1, CGAffineTransform m2)
	{
		return new CGAffineTransform(
			m1.a * m2.a + m1.b * m2.c, m1.a * m2.b + m1.b * m2.d,
			m1.c * m2.a + m1.d * m2.c, m1.c * m2.b + m1.d * m2.d,
			m1.tx * m2.a + m1.ty * m2.c + m2.tx, m1.tx * m2.b + m1.ty * m2.d + m2.ty);
	}
}
