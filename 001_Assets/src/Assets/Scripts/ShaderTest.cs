/*
 * Builds the same two-triangle quad at x -2 to -1 as a mesh in Start and draws it every frame with
 * Graphics.DrawMesh. The material is not created in Start but lazily on the first Update.
 */
using UnityEngine;

public class ShaderTest : MonoBehaviour
{
	static Texture texture;
	
	UnityEngine.Mesh mesh;
	Material lineMaterial;
	
	void Start () {
		texture = Resources.Load("ccc") as Texture;
		mesh = new UnityEngine.Mesh();
		Vector3[] verts = new Vector3[]{
			new Vector3( -2, 0, 0 ),
			new Vector3( -1, 0, 0 ),
			new Vector3( -1, 1, 0 ),
			
			new Vector3( -2, 0, 0 ),
			new Vector3( -1, 1, 0 ),
			new Vector3( -2, 1, 0 )
		};
		Vector2[] uvs = new Vector2[]{
			new Vector2(0, 0),
			new Vector2(1, 0),
			new Vector2(1, 1),

			new Vector2(0, 0),
			new Vector2(1, 1),
			new Vector2(0, 1)
		};
		Vector3[] normals = new Vector3[]{
			new Vector3(0, 0, 1),
			new Vector3(0, 0, 1),
			new Vector3(0, 0, 1),

			new Vector3(0, 0, 1),
			new Vector3(0, 0, 1),
			new Vector3(0, 0, 1)
		};
		mesh.vertices = verts;
		mesh.uv = uvs;
		mesh.normals = normals;
		// Each index triple refers to one triangle of entries in verts, uvs and normals; indices
		// must stay below six.
		mesh.triangles = new int[]{ 
			0, 2, 1,
			3, 4, 5 
		};
	}

	void Update () {
		// Start has already run by the first Update, so the texture is loaded before the material
		// takes it.
		CreateLineMaterial();
		Graphics.DrawMesh(mesh, Vector3.zero, Quaternion.identity, lineMaterial, 0);
	}
	
	void CreateLineMaterial()
	{
		if( lineMaterial == null )
		{
			lineMaterial = new Material (Shader.Find("Sprites/Default"));

			lineMaterial.mainTexture = texture;
		}
	}
}
