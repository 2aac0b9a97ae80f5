/*
 * Provides GL-style constant names and draws indexed triangle geometry through Unity's
 * immediate-mode GL API. Callers pass arrays of XNA-style VertexPositionColorTexture, which
 * FromCCVertex builds from cocos vertex records. The two public draw methods choose strip or list
 * topology and share one loop that emits each indexed vertex's color, texture coordinate and
 * position between Begin and End.
 */
using Microsoft.Xna.Framework.Graphics;
using System.Diagnostics;

public static class gl {
	public const int GL_ZERO = 0;
	public const int GL_ONE = 1;
	public const int GL_BLEND = 10;
	public const int GL_TEXTURE_2D = 11;
	public const int GL_DEPTH_TEST = 12;
	public const int GL_SCISSOR_TEST = 13;
	public const int GL_SRC_ALPHA = 0x0302;
	public const int GL_ONE_MINUS_SRC_ALPHA = 0x0303;
	public const int GL_TRIANGLE_STRIP = 50;
	public const int GL_TRIANGLE_FAN = 51;
	public const int GL_LEQUAL = 52;
	public const int GL_NEVER = 521;
	public const int GL_EQUAL = 522;
	public const int GL_ALWAYS = 523;
	public const int GL_LESS = 524;
	public const int GL_GREATER = 525;
	public const int GL_NOTEQUAL = 526;
	public const int GL_GEQUAL = 527;

	public const int GL_PERSPECTIVE_CORRECTION_HINT = 53;
	public const int GL_NICEST = 54;

	public const int GL_VERTEX_ARRAY = 70;
	public const int GL_COLOR_ARRAY = 71;
	public const int GL_TEXTURE_COORD_ARRAY = 72;
	public const int GL_FLOAT = 100;
	public const int GL_UNSIGNED_BYTE = 101; 
	public const int GL_PROJECTION = 120;
	public const int GL_MODELVIEW = 121;
	public const int GL_TEXTURE_WRAP_S = 150;
	public const int GL_TEXTURE_WRAP_T = 151;
	public const int GL_CLAMP_TO_EDGE = 152;
	public const int GL_REPEAT = 153;
	public const int GL_TEXTURE_MAG_FILTER = 160;
	public const int GL_TEXTURE_MIN_FILTER = 161;
	public const int GL_LINEAR = 162;
	public const int GL_NEAREST = 163;

	static void NSAssert ( bool value ) {
	}
	static void NSAssert ( bool value, string message ) {
	}

	/// <summary>
	/// Copies a cocos vertex field by field into the XNA-style vertex; color channels stay as bytes
	/// in 0–255 here and are scaled to 0–1 only when drawn.
	/// </summary>
	internal static VertexPositionColorTexture FromCCVertex (ref ccV3F_C4B_T2F v) {
		return new VertexPositionColorTexture (
			new Microsoft.Xna.Framework.Vector3 (v.vertices.x, v.vertices.y, v.vertices.z),
			new Microsoft.Xna.Framework.Color (v.colors.r, v.colors.g, v.colors.b, v.colors.a),			
			new Microsoft.Xna.Framework.Vector2 (v.texCoords.u, v.texCoords.v));
	}

	/// <summary>
	/// Because of the Conditional attribute, calls to this method are removed from builds compiled
	/// without the DEBUG symbol.
	/// </summary>
	[Conditional ("DEBUG")]
	static void GLWarn (string reason) {
	}

	public static void DrawIndexedTriangleStrip (VertexPositionColorTexture[] points, int vertexCount, short[] indices, int indexCount) {
		DrawIndexedTriangles (UnityEngine.GL.TRIANGLE_STRIP, points, vertexCount, indices, indexCount);
	}
	public static void DrawIndexedTriangleList (VertexPositionColorTexture[] points, int vertexCount, short[] indices, int indexCount) {
		DrawIndexedTriangles (UnityEngine.GL.TRIANGLES, points, vertexCount, indices, indexCount);
	}

	/// <summary>
	/// The loop walks the index array rather than the vertices, so indexCount decides how many
	/// vertices are emitted and vertexCount only bounds which indices are accepted.
	/// </summary>
	static void DrawIndexedTriangles (int primitiveType, VertexPositionColorTexture[] points, int vertexCount, short[] indices, int indexCount) {
		UnityEngine.GL.Begin (primitiveType);
		for (var i = 0; i < indexCount; i++) {
			var idx = indices [i];
			// Indices greater than vertexCount or points.Length are replaced with 0, so those
			// entries draw the first vertex instead.
			if (idx > vertexCount || idx > points.Length) {
				idx = 0;
			}
            var c = points[idx].Color;
            // Unity's Color takes floats in 0–1, so each byte channel is divided by 255; a channel
            // of 255 becomes 1.0 and 128 becomes about 0.502.
            UnityEngine.GL.Color(new UnityEngine.Color(c.R / 255f, c.G / 255f, c.B / 255f, c.A / 255f));
            // The V coordinate is flipped vertically with 1 - Y, so a stored 0.25 is sent as 0.75.
            UnityEngine.GL.TexCoord2(points[idx].TextureCoordinate.X, 1 - points[idx].TextureCoordinate.Y);
			// Color and texture coordinate are set before Vertex3 because Unity's GL takes the
			// current attributes at the moment the vertex is submitted.
			UnityEngine.GL.Vertex3 (points [idx].Position.X, points [idx].Position.Y, points [idx].Position.Z);
		}
		UnityEngine.GL.End ();
    }
}
