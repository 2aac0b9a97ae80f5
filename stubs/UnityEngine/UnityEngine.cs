// Stand-in for the UnityEngine types the port calls: scene objects, GL (draws nothing), Matrix4x4 maths, Resources, PlayerPrefs, input and logging.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class GameObject {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<object> components = new List<object>();
		public string name;

		public GameObject(string name) {
			this.name = name;
			all.Add(this);
		}

		public GameObject gameObject { get { return this; } }

		public static GameObject Find(string name) {
			// Any object ever made with that name can be found, and the first one made wins;
			// Unity's GameObject.Find returns only active objects.
			return all.FirstOrDefault(go => go.name == name);
		}

		public T GetComponent<T>() where T : class {
			return components.OfType<T>().FirstOrDefault();
		}
	}

	public class MonoBehaviour {
		public GameObject gameObject { get; internal set; }
		public Camera camera { get { return gameObject.GetComponent<Camera>(); } }
	}

	public class Camera {
		public float orthographicSize;
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		// rotation of `angle` degrees about `axis`
		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			float len = (float)Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
			if (len == 0) return identity;
			double half = angle * Math.PI / 360;
			float s = (float)Math.Sin(half) / len;
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}
	}

	// GL draws nothing, so a colour keeps nothing
	public struct Color {
		public Color(float r, float g, float b, float a) { }
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;
	}

	[System.Runtime.CompilerServices.InlineArray(16)]
	internal struct Floats16 { float e; }

	// 4x4 matrix, column vectors (v' = M * v), stored column by column.
	public struct Matrix4x4 {
		Floats16 m;

		public float this[int row, int col] {
			get { return m[row + 4 * col]; }
			set { m[row + 4 * col] = value; }
		}

		public static Matrix4x4 identity {
			get { var r = new Matrix4x4(); for (int i = 0; i < 4; i++) r[i, i] = 1; return r; }
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
			var r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++) {
					float s = 0;
					for (int k = 0; k < 4; k++) s += a[i, k] * b[k, j];
					r[i, j] = s;
				}
			return r;
		}

		// translation * rotation * scale
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) {
			float x = q.x, y = q.y, z = q.z, w = q.w;
			var r = identity;
			r[0, 0] = (1 - 2 * (y * y + z * z)) * s.x; r[0, 1] = 2 * (x * y - z * w) * s.y; r[0, 2] = 2 * (x * z + y * w) * s.z;
			r[1, 0] = 2 * (x * y + z * w) * s.x; r[1, 1] = (1 - 2 * (x * x + z * z)) * s.y; r[1, 2] = 2 * (y * z - x * w) * s.z;
			r[2, 0] = 2 * (x * z - y * w) * s.x; r[2, 1] = 2 * (y * z + x * w) * s.y; r[2, 2] = (1 - 2 * (x * x + y * y)) * s.z;
			r[0, 3] = pos.x; r[1, 3] = pos.y; r[2, 3] = pos.z;
			return r;
		}

		// maps the box [left,right]x[bottom,top]x[-zNear,-zFar] onto the cube [-1,1]^3
		public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar) {
			var r = identity;
			r[0, 0] = 2 / (right - left); r[0, 3] = -(right + left) / (right - left);
			r[1, 1] = 2 / (top - bottom); r[1, 3] = -(top + bottom) / (top - bottom);
			r[2, 2] = -2 / (zFar - zNear); r[2, 3] = -(zFar + zNear) / (zFar - zNear);
			return r;
		}
	}

	// Immediate-mode drawing: there is no screen, so nothing is drawn or kept.
	public static class GL {
		public const int LINES = 1, TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadProjectionMatrix(Matrix4x4 m) { }
		public static void MultMatrix(Matrix4x4 m) { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void TexCoord2(float x, float y) { }
		public static void Vertex3(float x, float y, float z) { }
	}

	public class Texture {
		public int width, height;
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class TextAsset {
		public byte[] bytes;
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
	}

	public class Shader {
		/// <summary>
		/// Any name gives a new Shader in this stub, whereas Unity's Shader.Find gives null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader(); }
	}

	public class Material {
		public Texture mainTexture;
		public Material(Shader shader) { }
		/// <summary>
		/// Always true here, while Unity's SetPass returns false when the pass cannot be used.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}

	public class Mesh {
		public Vector3[] vertices, normals;
		public Vector2[] uv;
		public int[] triangles;
	}

	public static class Graphics {
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
	}

	// The files of the folder "Resources" beside the program, by name: with or without extension, any case.
	public static class Resources {
		static Dictionary<string, string> files;

		public static object Load(string name) { return Load(name, null); }

		public static object Load(string name, Type type) {
			if (files == null) {
				files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
				if (Directory.Exists(dir))
					foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)) {
						string rel = Path.GetRelativePath(dir, f).Replace('\\', '/');
						files[rel] = f;
						files.TryAdd(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length), f);
					}
			}
			string path;
			if (!files.TryGetValue(name.Replace('\\', '/'), out path)) return null;
			byte[] data = File.ReadAllBytes(path);
			// A PNG gives a Texture2D that holds only the size read from its header and no pixels.
			// Other files give a TextAsset whatever type was asked for, while Unity gives null
			// when the asset is not of the requested type.
			if (type != typeof(TextAsset) && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
				return new Texture2D(BigEndian(data, 16), BigEndian(data, 20));
			return new TextAsset { bytes = data };
		}

		static int BigEndian(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
	}

	// The player's own files (the port's "isostore:" Documents): ./Documents, or the folder in env BIKERIVALS_DOCUMENTS.
	public static class Application {
		public static string persistentDataPath { get { return Path.GetFullPath(Environment.GetEnvironmentVariable("BIKERIVALS_DOCUMENTS") ?? "Documents"); } }
	}

	// Kept in a text file, a line per key: key TAB kind (i/f/s) TAB value, %-escaped.
	public static class PlayerPrefs {
		static Dictionary<string, object> prefs;

		static string FilePath { get { return Environment.GetEnvironmentVariable("BIKERIVALS_PREFS") ?? "PlayerPrefs.txt"; } }

		static Dictionary<string, object> Prefs {
			get {
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath)) {
						var p = line.Split('\t');
						if (p.Length != 3) continue;
						string v = Uri.UnescapeDataString(p[2]);
						prefs[Uri.UnescapeDataString(p[0])] = p[1] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
							: p[1] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return prefs;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { object v; return Prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void SetFloat(string key, float value) { Prefs[key] = value; }
		public static void SetString(string key, string value) { Prefs[key] = value; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

		public static void Save() {
			if (prefs == null) return;
			File.WriteAllLines(FilePath, prefs.Select(kv => Escape(kv.Key) + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t"
				+ Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}

		static string Escape(string s) { return s.Replace("%", "%25").Replace("\t", "%09").Replace("\n", "%0A").Replace("\r", "%0D"); }
	}

	// the keys the game reads
	public enum KeyCode {
		/// <summary>
		/// Only these keys exist, and their numeric values follow this order rather than Unity's
		/// KeyCode values, so keys should be compared by name.
		/// </summary>
		Return, Escape, Space, A, D, P, R, S, W,
		UpArrow, DownArrow, RightArrow, LeftArrow
	}

	public enum EventType { MouseDown, MouseUp, MouseDrag, KeyDown, KeyUp, Repaint }

	// An input event as OnGUI sees it; mousePosition in screen pixels, origin top-left.
	public class Event {
		/// <summary>
		/// Starts as a repaint event and keeps the last event set after OnGUI ends, whereas Unity's
		/// Event.current is null outside OnGUI.
		/// </summary>
		public static Event current = new Event { type = EventType.Repaint };
		public EventType type;
		public Vector2 mousePosition;
		public KeyCode keyCode;
	}

	public static class Input {
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
		// screen pixels, origin bottom-left
		public static Vector3 mousePosition;
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
	}

	public static class Screen {
		/// <summary>
		/// The size is fixed here, while Unity reports the size of the actual window.
		/// </summary>
		public static int width { get { return 568; } }
		public static int height { get { return 320; } }
	}

	public class Display {
		public static Display main = new Display();
		public int renderingWidth { get { return Screen.width; } }
		public int renderingHeight { get { return Screen.height; } }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine(e); }
	}
}
