// Stand-in for the Unity player: builds the scene, calls Start, runs frames at 60 per second driven by commands on standard input.
//   dotnet run --project BikeRivals.csproj [-- BehaviourName]      (default BikeRivalsTest)
// Commands, one a line: click X Y | down X Y | drag X Y | up X Y (screen pixels, origin top-left)
//   key NAME | hold NAME | release NAME (KeyCode names: UpArrow, W, Space, P...) | wait N (frames) | screen | quit
// Each input command runs one frame (click and key: two, press then release). End of input quits.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public static class Player {
		// prints the running scene for `screen` (set by the cocos2d stand-in)
		public static Action<System.IO.TextWriter> ScreenPrinter;

		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Event> queued = new List<Event>();
		static Vector2 mouse;
		static Stopwatch clock = Stopwatch.StartNew();
		static double lastFrame = -1000;

		static void Main(string[] args) {
			var assembly = typeof(Player).Assembly;
			string name = args.Length > 0 ? args[0] : "BikeRivalsTest";
			Type behaviour = assembly.GetType(name);
			if (behaviour == null) { Console.WriteLine("No behaviour named " + name); return; }
			AddComponent(new GameObject("NorronorAPI"), typeof(NorronorAPI));
			var cameraObject = new GameObject("Main Camera");
			cameraObject.components.Add(new Camera());
			AddComponent(cameraObject, behaviour);

			Call("Start");
			string line;
			while ((line = Console.ReadLine()) != null) {
				var p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (p.Length == 0) continue;
				if (p[0] == "quit") break;
				switch (p[0]) {
				case "click": Mouse(EventType.MouseDown, p); Frame(); Mouse(EventType.MouseUp, p); Frame(); break;
				case "down": Mouse(EventType.MouseDown, p); Frame(); break;
				case "drag": Mouse(EventType.MouseDrag, p); Frame(); break;
				case "up": Mouse(EventType.MouseUp, p); Frame(); break;
				case "key": if (Key(p, true)) { Frame(); Key(p, false); Frame(); } break;
				case "hold": if (Key(p, true)) Frame(); break;
				case "release": if (Key(p, false)) Frame(); break;
				case "wait": for (int n = int.Parse(p[1]); n > 0; n--) Frame(); break;
				case "screen": if (ScreenPrinter != null) ScreenPrinter(Console.Out); else Console.WriteLine("(no scene)"); break;
				default: Console.WriteLine("Unknown command: " + line); break;
				}
			}
			PlayerPrefs.Save();
		}

		static void AddComponent(GameObject go, Type type) {
			object c = Activator.CreateInstance(type);
			go.components.Add(c);
			var b = c as MonoBehaviour;
			if (b == null) return;
			b.gameObject = go;
			behaviours.Add(b);
		}

		static void Mouse(EventType type, string[] p) {
			mouse = new Vector2(float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture));
			Input.mousePosition = new Vector3(mouse.x, Screen.height - mouse.y, 0);
			queued.Add(new Event { type = type, mousePosition = mouse });
		}

		static bool Key(string[] p, bool down) {
			KeyCode key;
			if (p.Length < 2 || !Enum.TryParse(p[1], true, out key)) { Console.WriteLine("Unknown key: " + string.Join(" ", p)); return false; }
			if (down) Input.held.Add(key); else Input.held.Remove(key);
			queued.Add(new Event { type = down ? EventType.KeyDown : EventType.KeyUp, keyCode = key, mousePosition = mouse });
			return true;
		}

		// One frame, no sooner than 1/60 s after the last: OnGUI per input event and once to repaint, Update, OnPostRender.
		static void Frame() {
			double next = lastFrame + 1000.0 / 60, now = clock.Elapsed.TotalMilliseconds;
			if (now < next) System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(next - now));
			lastFrame = Math.Max(next, now);
			queued.Add(new Event { type = EventType.Repaint, mousePosition = mouse });
			foreach (var e in queued) {
				Event.current = e;
				Call("OnGUI");
			}
			queued.Clear();
			Call("Update");
			Call("OnPostRender");
		}

		// Calls the behaviours' method of that name, private or public, as Unity does; an exception is logged and play goes on.
		static void Call(string method) {
			foreach (var b in behaviours.ToArray()) {
				MethodInfo m = null;
				for (Type t = b.GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m == null) continue;
				try {
					m.Invoke(b, null);
				} catch (TargetInvocationException e) {
					Debug.LogException(e.InnerException);
				}
			}
		}
	}
}
