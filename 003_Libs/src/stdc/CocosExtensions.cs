/*
 * Converts cocos point, size and rectangle values into XNA-style Vector2 and Rectangle values.
 */
using Microsoft.Xna.Framework;

public static partial class CocosExtensions {
	public static Vector2 ToVector2 (this CGPoint p) {
		return new Vector2 (p.x, p.y);
	}

	public static Vector2 ToVector2 (this CGSize p) {
		return new Vector2 (p.width, p.height);
	}

	/// <summary>
	/// Each float is cast to int, which truncates toward zero, so an origin x of 2.7 becomes 2.
	/// </summary>
	public static Rectangle ToRectangle (this CGRect p) {
		return new Rectangle ((int)p.origin.x, (int)p.origin.y, (int)p.size.width, (int)p.size.height);
	}
}
