/*
 * Draws a white-and-black outline of the unit square with immediate-mode GL lines, and a textured
 * quad to its right, after the camera renders. Start loads the texture into a static field, and
 * the material is built lazily from it before OnPostRender binds its pass and issues vertices.
 */
using UnityEngine;

public class GLTest : MonoBehaviour
{
	static Texture texture;
	
	Material lineMaterial;
	
	void Start () {
		texture = Resources.Load("ccc") as Texture;
	}

	void Update () {
		CreateLineMaterial();
	}
	
	void CreateLineMaterial()
	{
		if( lineMaterial == null )
		{
			lineMaterial = new Material (Shader.Find("Sprites/Default"));

			lineMaterial.mainTexture = texture;
		}
	}
	
	public void OnPostRender() {

		CreateLineMaterial();
		// Apply the line material
		lineMaterial.SetPass (0);

		GL.Begin (GL.LINES);
		// This one coordinate, set before the lines, applies to every line vertex, so all lines
		// sample the texture's centre.
		GL.TexCoord2(0.5f, 0.5f);
		
		GL.Color(new Color(1, 1, 1, 1));
		GL.Vertex3(0, 0, 0);
		GL.Vertex3(1, 0, 0);

		GL.Vertex3(0, 1, 0);
		GL.Vertex3(1, 1, 0);

		GL.Color(new Color(0, 0, 0, 1));
		GL.Vertex3(0, 0, 0);
		GL.Vertex3(0, 1, 0);

		GL.Vertex3(1, 0, 0);
		GL.Vertex3(1, 1, 0);

		GL.End();

		GL.Begin (GL.QUADS);
		GL.Color(new Color(1, 1, 1, 1));

		GL.TexCoord2(0, 0);
		GL.Vertex3(2, 0, 0);

		GL.TexCoord2(0, 1);
		GL.Vertex3(2, 1, 0);

		GL.TexCoord2(1, 1);
		GL.Vertex3(3, 1, 0);

		GL.TexCoord2(1, 0);
		GL.Vertex3(3, 0, 0);

		GL.End();
	}
}
