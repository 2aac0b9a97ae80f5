/*
 * Defines small XNA-named math, vertex, content and input types backed by Unity, and drives a
 * cocos-style game loop with them. On each frame Cocos2DGame.Update turns stopwatch time into a
 * capped GameTime and runs the queued main-thread actions. XNAGlue then converts the Unity mouse
 * state gathered in OnGUI into touch begin, move, end and cancel calls on UIView.touchDelegate,
 * after which NSTimer and the scheduler advance and the scene is drawn inside a pushed GL matrix.
 * Initialize must run before Update, because Update uses the single XnaTaskQueue that Initialize
 * creates.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Runtime.CompilerServices;

namespace Microsoft.Xna.Framework
{
	public struct Vector2 {
		public float X;
		public float Y;

		public Vector2 (float x, float y) {
			X = x;
			Y = y;
		}

		public static Vector2 operator * (Vector2 a, float b) {
			return new Vector2 (a.X * b, a.Y * b);
		}
		public static Vector2 operator + (Vector2 a, Vector2 b) {
			return new Vector2 (a.X + b.X, a.Y + b.Y);
		}
	}
	public struct Vector3 {
		public float X;
		public float Y;
		public float Z;

		public Vector3 (float x, float y, float z) {
			X = x;
			Y = y;
			Z = z;
		}
	}
	public struct Matrix {
		public Matrix ( float a, float b, float c, float d, float e, float f, 
			float g, float h, float i, float j, float k, float l, 
			float m, float n, float o, float p) {
		}
	}
	public struct Color {
		public byte R;
		public byte G;
		public byte B;
		public byte A;

		public Color (byte r, byte g, byte b, byte a) {
			R = r;
			G = g;
			B = b;
			A = a;
		}
	}
	public struct GameTime {
		public TimeSpan ElapsedGameTime;
		public TimeSpan TotalGameTime;
		public GameTime (TimeSpan total, TimeSpan elapsed) {
			TotalGameTime = total;
			ElapsedGameTime = elapsed;
		}
	}
	public struct Rectangle {
		public Rectangle (int a, int b, int c, int d) {}
	}
	public class Game {
		public bool IsActive = true;
		public void Exit () {}
	}
	public class GameComponent {
		public GameComponent (Game game) {
		}
		public virtual void Update (GameTime gameTime) {
		}
	}
}

namespace Microsoft.Xna.Framework.Graphics
{
	public struct VertexPositionColorTexture {
		public Vector3 Position;
		public Color Color;
		public Vector2 TextureCoordinate;

		public VertexPositionColorTexture (Vector3 position, Color color, Vector2 textureCoordinate) {
			Position = position;
			Color = color;
			TextureCoordinate = textureCoordinate;
		}
	}
}

namespace Microsoft.Xna.Framework.Content {
	public class ContentManager {
		public string RootDirectory;
	}
}

namespace Microsoft.Xna.Framework.Input {
	/// <summary>
	/// Each key takes the numeric value of its Unity KeyCode, so IsKeyDown can cast it straight
	/// back.
	/// </summary>
	public enum Keys {
		Up = UnityEngine.KeyCode.UpArrow,
		Down = UnityEngine.KeyCode.DownArrow,
		Left = UnityEngine.KeyCode.LeftArrow,
		Right = UnityEngine.KeyCode.RightArrow,
		W = UnityEngine.KeyCode.W,
		A = UnityEngine.KeyCode.A,
		S = UnityEngine.KeyCode.S,
		D = UnityEngine.KeyCode.D,
		Space = UnityEngine.KeyCode.Space,
	}
	public struct KeyboardState {
		public bool IsKeyDown (Keys key) {
            return UnityEngine.Input.GetKey((UnityEngine.KeyCode)key);
		}
	}
	public class Keyboard {
		public static KeyboardState GetState () {
			// The state holds no data; each IsKeyDown call reads Unity's live input, so the answer
			// reflects the moment of the query rather than the moment of GetState.
			return new KeyboardState ();
		}
	}
}

public class XNAGlue {
	enum TouchState {
		Pressed,
		Released,
		Moved,
		None
	}

	/// <summary>
	/// Stored as 480 by 800; ScreenSize swaps the two, so callers see 800 wide by 480 high.
	/// </summary>
	public static CGSize ScreenSizeInternal = new CGSize(480, 800);
	public static CGSize ScreenSize {
		get { return new CGSize(ScreenSizeInternal.height, ScreenSizeInternal.width); }
	}

	/// <summary>
	/// Created on demand while the game is active and set to null after a release or a
	/// cancellation, so each press-release cycle gets a fresh UITouch.
	/// </summary>
	static UITouch mouseTouch = null;
	/// <summary>
	/// Holds the key codes currently down, so a second KeyDown before the KeyUp is reported with
	/// isRepeat true.
	/// </summary>
	static HashSet<int> keysDown = new HashSet<int>();
    /// <summary>
    /// Follows the pointer for MouseMoveHandler whatever the button state; it is assigned only
    /// here, so the same object is reused on every frame.
    /// </summary>
    static UITouch mouseMoveTouch = new UITouch(0, 0);

    public static void Init () {
	}



    public static event Action<UnityEngine.KeyCode, bool> KeyDownHandler;

    public static event Action<UITouch> MouseMoveHandler;
    

	static bool pointerPressed;
    /// <summary>
    /// Set on any MouseDown and cleared only at the end of Update, so a press and a release that
    /// both arrive within one frame are not lost.
    /// </summary>
    static bool pointerPressedDuringFrame;

    static bool anyMouseEventDuringFrame;

	public static void OnGUI() {
		// OnGUI can run several times per frame, once per event; it only records state, and Update
		// turns that state into touch calls.
		if (UnityEngine.Event.current.type == UnityEngine.EventType.MouseDown) {
			UpdateTouchPos(UnityEngine.Event.current.mousePosition);
            pointerPressed = true;
            pointerPressedDuringFrame = true;
            anyMouseEventDuringFrame = true;
		}
		if (UnityEngine.Event.current.type == UnityEngine.EventType.MouseUp) {
			UpdateTouchPos(UnityEngine.Event.current.mousePosition);
			pointerPressed = false;
            anyMouseEventDuringFrame = true;
		}
		if (UnityEngine.Event.current.type == UnityEngine.EventType.MouseDrag) {
			UpdateTouchPos (UnityEngine.Event.current.mousePosition);
            anyMouseEventDuringFrame = true;
		}
		if (UnityEngine.Event.current.type == UnityEngine.EventType.KeyDown) {
			bool isRepeat = keysDown.Contains ((int)UnityEngine.Event.current.keyCode);
			keysDown.Add((int)UnityEngine.Event.current.keyCode);
            if (KeyDownHandler != null)
                KeyDownHandler(UnityEngine.Event.current.keyCode, isRepeat);
		}

		if (UnityEngine.Event.current.type == UnityEngine.EventType.KeyUp) {
			keysDown.Remove((int)UnityEngine.Event.current.keyCode);
		}
	}

    static float mx, my;

	static void UpdateTouchPos (UnityEngine.Vector2 mousePosition) {
        // Scales display pixels to the logical 800 by 480 screen; on a display 1600 pixels wide, a
        // mouse x of 400 becomes 200.
        mx = mousePosition.x * ScreenSize.width / UnityEngine.Display.main.renderingWidth;
        my = mousePosition.y * ScreenSize.height / UnityEngine.Display.main.renderingHeight;
	}

    static bool prevPointerPressed;

	public static void Update (Game game, GameTime gameTime) {
		UIAccelerometer.Update ( gameTime );
        

		var curTouchState = TouchState.None;

        if (!anyMouseEventDuringFrame)
        {
            // Input.mousePosition has its origin at the bottom while GUI events measure from the
            // top, so y is flipped against Screen.height to match OnGUI coordinates.
            UpdateTouchPos(new UnityEngine.Vector2(UnityEngine.Input.mousePosition.x, UnityEngine.Screen.height - UnityEngine.Input.mousePosition.y));
        }
        // Compares with the previous frame: down now but not before is Pressed, up now but down
        // before is Released, held is Moved, and anything else stays None.
        if (pointerPressed && !prevPointerPressed) curTouchState = TouchState.Pressed;
        else if (!pointerPressed && prevPointerPressed) curTouchState = TouchState.Released;
        else if (pointerPressed) curTouchState = TouchState.Moved;

        UpdateMouseTouch(game, ref mouseTouch, mx, my, curTouchState);

        // A press released within the same frame leaves both flags false, so it is replayed here
        // as Pressed followed by Released to deliver the tap.
        if (!pointerPressed && !prevPointerPressed && pointerPressedDuringFrame)
        {
            UpdateMouseTouch(game, ref mouseTouch, mx, my, TouchState.Pressed);
            UpdateMouseTouch(game, ref mouseTouch, mx, my, TouchState.Released);
            
        }
        pointerPressedDuringFrame = false;
        anyMouseEventDuringFrame = false;
        prevPointerPressed = pointerPressed;
            
	}

	/// <summary>
	/// Moves the touch to (mx, my) while keeping the old position in prevX and prevY, then reports
	/// by state: Pressed begins, Released ends and drops the touch, and Moved reports only after
	/// hasMoved and only if the position changed.
	/// </summary>
	static void UpdateMouseTouch (Game game, ref UITouch mouseTouch, float mx, float my, TouchState state) {
	    if (game.IsActive && mouseTouch == null) {
            mouseTouch = new UITouch(0, 0);
		}
		if (mouseTouch != null) {
			mouseTouch.prevX = mouseTouch.x;
			mouseTouch.prevY= mouseTouch.y;
			mouseTouch.x = mx;
			mouseTouch.y = my;
			if (state == TouchState.Pressed) {
				mouseTouch.hasMoved = false;
				mouseTouch.initialX = mouseTouch.x;
				mouseTouch.initialY = mouseTouch.y;
			}
			if (state == TouchState.Moved) {
				// A drag counts as a move only once it strays more than 15 units from the press
				// point on either axis; from a press at x 100, x 114 stays a tap while x 116 sets
				// hasMoved.
				if (StdC.abs (mouseTouch.initialX - mouseTouch.x) > 15) {
					mouseTouch.hasMoved = true;
				}
				if (StdC.abs (mouseTouch.initialY - mouseTouch.y) > 15) {
					mouseTouch.hasMoved = true;
				}
			}
			mouseMoveTouch.prevX = mouseMoveTouch.x;
			mouseMoveTouch.prevY = mouseMoveTouch.y;
			mouseMoveTouch.x = mouseTouch.x;
			mouseMoveTouch.y = mouseTouch.y;
		}

		// When the game is inactive, an existing touch is cancelled and dropped before dispatch,
		// so no began, moved or ended call follows for it.
		if (!game.IsActive && mouseTouch != null) {
			UIView.touchDelegate.touchesCancelled (NSSet.setWithObjects(mouseTouch), new UIEvent());
			mouseTouch = null;
		}

		if (mouseTouch != null) {
			if (state == TouchState.Pressed) {
				UIView.touchDelegate.touchesBegan(NSSet.setWithObjects(mouseTouch), new UIEvent());
			} else if (state == TouchState.Released) {
				UIView.touchDelegate.touchesEnded (NSSet.setWithObjects(mouseTouch), new UIEvent());
				mouseTouch = null;
			} else if (state == TouchState.Moved && mouseTouch.hasMoved) {
				if (mouseTouch.x != mouseTouch.prevX || mouseTouch.y != mouseTouch.prevY) {
					UIView.touchDelegate.touchesMoved(NSSet.setWithObjects(mouseTouch), new UIEvent());
				}
			}
		}
		// Fires on every call, None frames included, with the latest pointer position.
		if (MouseMoveHandler != null && mouseMoveTouch != null) {
			MouseMoveHandler (mouseMoveTouch);
		}
	}
}

public class CCTransitionScene {}
public class CCXNADirector : CCDirector {}

public class UIAlertView {
	public UIAlertViewDelegate Delegate;

	public UIAlertView initWithTitle (string title, string message, UIAlertViewDelegate @delegate, string cancelButtonTitle, params string[] otherButtonTitles) {
		return this;
	}

	public void show () {
	}
}

public class Cocos2DGame : Microsoft.Xna.Framework.Game {

	System.Diagnostics.Stopwatch clock = new System.Diagnostics.Stopwatch ();

	UIApplicationDelegate appDelegate;

	public Cocos2DGame(UIApplicationDelegate appDelegate, bool xbox) {
		this.appDelegate = appDelegate;
	}

	public void Initialize() {
		clock.Start ();
		// The constructor registers itself as XnaTaskQueue.instance, so no reference is kept here;
		// a second Initialize would throw because only one queue may exist.
		new XnaTaskQueue ( null );
        CCTexture2D.contentManager = new Microsoft.Xna.Framework.Content.ContentManager();
        CCTexture2D.contentManager.RootDirectory = "Content";
        SimpleAudioEngine.contentManager = CCTexture2D.contentManager;

		XNAGlue.Init ();

		UIApplication._delegate = appDelegate;

		// Each delegate callback is looked up by name and called with the shared application only
		// when the delegate has it.
		var sel = new SEL("application");
		if (appDelegate.respondsToSelector(sel)) {
			appDelegate.performSelector(sel, UIApplication.sharedApplication(), null);
		}

		sel = new SEL ("applicationDidFinishLaunching");
		if (appDelegate.respondsToSelector(sel)) {
			appDelegate.performSelector(sel, UIApplication.sharedApplication());
		}
	}

    long prevTime, totalTime;

	public void Update () {
		var newTime = clock.ElapsedMilliseconds;
		var deltaTime = newTime - prevTime;
		prevTime = newTime;
		// The frame step is capped at 250 ms, so a 2-second stall advances game time by only 0.25
		// seconds.
		if (deltaTime > 250) {
			deltaTime = 250;
		}
		totalTime += deltaTime;
		// TimeSpan ticks are 100 ns, so milliseconds are multiplied by 10000: a 16 ms step becomes
		// 160000 ticks.
		var gt = new GameTime (new TimeSpan (10000 * totalTime), new TimeSpan (10000 * deltaTime));
		// Order matters: queued actions run first, input becomes touches next, timers and the
		// scheduler advance after that, and drawing comes last so it shows this frame's updates.
		XnaTaskQueue.instance.Update (gt);
		XNAGlue.Update (this, gt);
        NSTimer.Update((float)gt.ElapsedGameTime.TotalSeconds);
        float dt = (float)gt.ElapsedGameTime.TotalSeconds;
        CCDirector.sharedDirector().calculateDeltaTime();
        if (!CCDirector.sharedDirector().isPaused)
        {

            //If we aren't going to use our cocos CCDeltaTime (to calculate dt), then we need to set dt = 0 if
            //CCDeltaTime is 0. This is because if we are pausing the game for some reason then CCDeltaTime will
            //be set to 0 and thus we should calculate our dt to be 0 as well.
            float CCDeltaTime = CCDirector.sharedDirector().CCDirectorDeltaTime;

            dt = CCDeltaTime == 0 ? 0 : dt;

            CCScheduler.sharedScheduler().tick(dt);
        }

		// Push and pop bracket drawScene so matrix changes made while drawing do not carry into
		// the next frame.
		UnityEngine.GL.PushMatrix ();

		//The point of unityEngine.Gl calls  is to replace OGL calls called when doing CCDirector.sharedDirector ().drawScene ();
		CCDirector.sharedDirector ().drawScene ();
		UnityEngine.GL.PopMatrix ();
	}
}

public class XnaTaskQueue : Microsoft.Xna.Framework.GameComponent {
	internal static XnaTaskQueue instance;
	
	/// <summary>
	/// Double buffer: other threads add to queue under the lock, and Update swaps the two lists so
	/// the actions run outside the lock.
	/// </summary>
	List<Action> queue = new List<Action> ();
	List<Action> oldQueue = new List<Action> ();
	object lockObject = new object ();

	public XnaTaskQueue (Microsoft.Xna.Framework.Game game)
		: base( game ) {
			if (instance != null) {
			throw new InvalidOperationException ("Only one XnaTaskQueue component can be created");
			}
			instance = this;
		}

	public static void RunOnMainThread (Action a) {
		if (instance == null) {
			throw new InvalidOperationException ("XnaTaskQueue component has not been created");
		}
		lock (instance.lockObject) {
			instance.queue.Add(a);
		}
	}

	public override void Update (Microsoft.Xna.Framework.GameTime gameTime) {
		List<Action> q;
		// After the swap, actions queued while this batch runs go into the other list and wait for
		// the next Update.
		lock (lockObject) {
			q = queue;
			queue = oldQueue;
			oldQueue = q;
		}
		foreach (var f in q) {
			f ();
		}
		// Clearing the drained list makes it the empty buffer for the next swap.
		q.Clear ();
	}
}
