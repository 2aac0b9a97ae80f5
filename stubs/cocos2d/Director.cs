// Stand-in for cocos2d's director, scheduler, touch dispatcher (with the Mac keyboard dispatch), file utils and ccMacros.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

// Runs one scene at a time in the game's logical screen (XNAGlue.ScreenSize, points, GL origin bottom-left).
// The host ticks the scheduler itself (Cocos2DGame.Update, Cocos2DTest) and then calls drawScene.
public class CCDirector : UIViewController
{
	static CCDirector shared_;
	CCScene runningScene_, nextScene_;
	EAGLView openGLView_;
	float contentScaleFactor_ = 1, deltaTime_;
	bool isPaused_, animating_, nextDeltaTimeZero_;
	System.Diagnostics.Stopwatch clock_ = System.Diagnostics.Stopwatch.StartNew();
	double lastUpdate_ = -1;

	public static CCDirector sharedDirector()
	{
		if (shared_ == null) {
			shared_ = new CCDirector();
			UnityEngine.Player.ScreenPrinter = printScreen;
			CCTouchDispatcher.sharedDispatcher();
		}
		return shared_;
	}

	// the `screen` command: every visible node of the running scene, depth first
	static void printScreen(System.IO.TextWriter w)
	{
		if (shared_.runningScene_ == null)
			w.WriteLine("(no scene)");
		else
			CCNode._print(shared_.runningScene_, 0, w);
	}

	public void runWithScene(CCScene scene)
	{
		nextScene_ = scene;
		startAnimation();
	}

	public void replaceScene(CCScene scene) { nextScene_ = scene; }

	void setNextScene()
	{
		if (runningScene_ != null) {
			runningScene_.onExit();
			runningScene_.cleanup();
		}
		runningScene_ = nextScene_;
		nextScene_ = null;
		runningScene_.onEnter();
	}

	public void drawScene()
	{
		if (!animating_)
			return;
		if (nextScene_ != null)
			setNextScene();
		glLoadIdentity();
		glPushMatrix();
		if (runningScene_ != null)
			runningScene_.visit();
		glPopMatrix();
	}

	public void calculateDeltaTime()
	{
		double now = clock_.Elapsed.TotalSeconds;
		if (nextDeltaTimeZero_ || lastUpdate_ < 0) {
			deltaTime_ = 0;
			nextDeltaTimeZero_ = false;
		} else
			deltaTime_ = (float)Math.Max(0, now - lastUpdate_);
		lastUpdate_ = now;
	}

	public float CCDirectorDeltaTime { get { return deltaTime_; } }
	public void setNextDeltaTimeZero(bool zero) { nextDeltaTimeZero_ = zero; }

	public bool isPaused { get { return isPaused_; } }
	public void pause() { isPaused_ = true; }
	public void resume()
	{
		isPaused_ = false;
		nextDeltaTimeZero_ = true;
	}
	public void stopAnimation() { animating_ = false; }
	public void startAnimation()
	{
		animating_ = true;
		nextDeltaTimeZero_ = true;
	}
	// the host sets the frame rate
	public void setAnimationInterval(double interval) { }

	public CGSize winSize() { return XNAGlue.ScreenSize; }

	// UIKit point (origin top-left) -> GL point (origin bottom-left)
	public CGPoint convertToGL(CGPoint uiPoint) { return new CGPoint(uiPoint.x, winSize().height - uiPoint.y); }

	public bool enableRetinaDisplay(bool enable)
	{
		contentScaleFactor_ = enable ? UIScreen.mainScreen().scale() : 1;
		return contentScaleFactor_ != 1;
	}
	public float contentScaleFactor() { return contentScaleFactor_; }

	public EAGLView OpenGLView { get { return openGLView_; } }
	public void setOpenGLView(EAGLView view)
	{
		openGLView_ = view;
		UIView.touchDelegate = CCTouchDispatcher.sharedDispatcher();
	}

	// only on a memory warning, which never comes here: the caches keep what the game loaded
	public void purgeCachedData() { }

	internal void end()
	{
		if (runningScene_ != null) {
			runningScene_.onExit();
			runningScene_.cleanup();
		}
		runningScene_ = nextScene_ = null;
		openGLView_ = null;
		animating_ = false;
	}
}

// Timers (target + selector + interval) and per-frame update targets; targets that are nodes off the stage wait.
public class CCScheduler : NSObject
{
	class Timer { public object target; public SEL selector; public float interval, elapsed; public bool dead; }

	static CCScheduler shared_;
	internal float timeScale_ = 1;
	List<Timer> timers_ = new List<Timer>();
	List<object> updates_ = new List<object>();
	static Dictionary<string, MethodInfo> methods_ = new Dictionary<string, MethodInfo>();

	public static CCScheduler sharedScheduler() { return shared_ ?? (shared_ = new CCScheduler()); }

	static bool active(object target) { return !(target is CCNode) || ((CCNode)target).isRunning_; }

	public void tick(float dt)
	{
		dt *= timeScale_;
		CCActionManager.shared.update(dt);
		foreach (object target in updates_.ToArray())
			if (updates_.Contains(target) && active(target))
				call(target, "update", dt);
		foreach (Timer t in timers_.ToArray()) {
			if (t.dead || !active(t.target))
				continue;
			t.elapsed += dt;
			if (t.elapsed >= t.interval) {
				float elapsed = t.elapsed;
				t.elapsed = 0;
				call(t.target, t.selector.MethodName, elapsed);
			}
		}
	}

	internal void scheduleSelector(SEL selector, object target, float interval)
	{
		Timer t = timers_.FirstOrDefault(x => x.target == target && x.selector.MethodName == selector.MethodName);
		if (t != null)
			t.interval = interval;
		else
			timers_.Add(new Timer { target = target, selector = selector, interval = interval });
	}

	internal void unscheduleSelector(SEL selector, object target)
	{
		foreach (Timer t in timers_.Where(x => x.target == target && x.selector.MethodName == selector.MethodName).ToArray()) {
			t.dead = true;
			timers_.Remove(t);
		}
	}

	internal void scheduleUpdateForTarget(object target)
	{
		if (!updates_.Contains(target))
			updates_.Add(target);
	}

	internal void unscheduleAllForTarget(object target)
	{
		updates_.Remove(target);
		foreach (Timer t in timers_.Where(x => x.target == target).ToArray()) {
			t.dead = true;
			timers_.Remove(t);
		}
	}

	// selectors are found by name on the target's class, most derived first (many game classes declare
	// their own non-virtual update), and get the elapsed time when they take an argument
	static void call(object target, string name, float dt)
	{
		Type type = target.GetType();
		string key = type.FullName + "." + name;
		MethodInfo m;
		if (!methods_.TryGetValue(key, out m)) {
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			methods_[key] = m;
		}
		if (m == null) {
			id.LogOnce("CCScheduler: no method " + key);
			return;
		}
		try {
			m.Invoke(target, m.GetParameters().Length == 1 ? new object[] { dt } : null);
		} catch (TargetInvocationException e) {
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}
}

// Fed by the screen through UIView.touchDelegate. Targeted delegates (by priority, lowest first) claim a touch
// by answering ccTouchBegan true, then get its moves/end; swallowing ones take it from the rest. Standard
// delegates get the touches left over as a set. Also delivers key presses (XNAGlue.KeyDownHandler) as NSEvents
// to keyboard-enabled layers until one answers true, the latest enabled first.
public class CCTouchDispatcher : NSObject, EAGLTouchDelegate
{
	class Handler { public object target; public int priority; public bool swallows, targeted, dead; public List<UITouch> claimed = new List<UITouch>(); }

	static CCTouchDispatcher shared_;
	List<Handler> handlers_ = new List<Handler>();
	List<CCLayer> keyboard_ = new List<CCLayer>();

	public static CCTouchDispatcher sharedDispatcher()
	{
		if (shared_ == null) {
			shared_ = new CCTouchDispatcher();
			XNAGlue.KeyDownHandler += shared_.keyDown;
		}
		return shared_;
	}

	internal void _addHandler(object target, int priority, bool swallows, bool targeted)
	{
		if (handlers_.Any(h => h.target == target))
			return;
		int i = 0;
		while (i < handlers_.Count && handlers_[i].priority <= priority)
			i++;
		handlers_.Insert(i, new Handler { target = target, priority = priority, swallows = swallows, targeted = targeted });
	}

	public void removeDelegate(object target)
	{
		foreach (Handler h in handlers_.Where(x => x.target == target).ToArray()) {
			h.dead = true;
			handlers_.Remove(h);
		}
	}

	public void touchesBegan(NSSet touches, UIEvent @event) { dispatch(touches, @event, 0); }
	public void touchesMoved(NSSet touches, UIEvent @event) { dispatch(touches, @event, 1); }
	public void touchesEnded(NSSet touches, UIEvent @event) { dispatch(touches, @event, 2); }
	public void touchesCancelled(NSSet touches, UIEvent @event) { dispatch(touches, @event, 3); }

	void dispatch(NSSet touches, UIEvent @event, int phase)
	{
		List<UITouch> left = touches.objectEnumerator().Cast<UITouch>().ToList();
		Handler[] all = handlers_.ToArray();
		foreach (Handler h in all.Where(x => x.targeted)) {
			foreach (UITouch touch in touches.objectEnumerator().Cast<UITouch>().ToArray()) {
				if (h.dead)
					break;
				var d = (CCTouchOneByOneDelegate)h.target;
				bool claimed = false;
				if (phase == 0) {
					claimed = d.ccTouchBegan(touch, @event);
					if (claimed)
						h.claimed.Add(touch);
				} else if (h.claimed.Contains(touch)) {
					claimed = true;
					if (phase == 1)
						d.ccTouchMoved(touch, @event);
					else {
						h.claimed.Remove(touch);
						if (phase == 2)
							d.ccTouchEnded(touch, @event);
						else if (h.target is CCLayer)
							((CCLayer)h.target).ccTouchCancelled(touch, @event);
					}
				}
				if (claimed && h.swallows)
					left.Remove(touch);
			}
		}
		if (left.Count == 0)
			return;
		NSSet set = NSSet.setWithObjects(left.ToArray());
		foreach (Handler h in all.Where(x => !x.targeted && !x.dead)) {
			var d = (CCStandardTouchDelegate)h.target;
			if (phase == 0) d.ccTouchesBegan(set, @event);
			else if (phase == 1) d.ccTouchesMoved(set, @event);
			else if (phase == 2) d.ccTouchesEnded(set, @event);
			else d.ccTouchesCancelled(set, @event);
		}
	}

	internal void _setKeyboardDelegate(CCLayer layer, bool enabled)
	{
		keyboard_.Remove(layer);
		if (enabled)
			keyboard_.Insert(0, layer);
	}

	// Mac virtual key codes of the letters a..z (kVK_ANSI_*)
	static readonly int[] letterCodes = { 0, 11, 8, 2, 14, 3, 5, 4, 34, 38, 40, 37, 46, 45, 31, 35, 12, 15, 1, 17, 32, 9, 13, 7, 16, 6 };

	void keyDown(UnityEngine.KeyCode key, bool isRepeat)
	{
		string name = key.ToString(), chars;
		int code;
		if (name.Length == 1 && char.IsLetter(name[0])) {
			chars = name.ToLowerInvariant();
			code = letterCodes[chars[0] - 'a'];
		} else if (name == "Space") { chars = " "; code = kVK_Space; }
		else if (name == "Return") { chars = "\r"; code = kVK_Return; }
		else if (name == "Escape") { chars = "\u001b"; code = kVK_Escape; }
		else if (name == "LeftArrow") { chars = "\uF702"; code = 123; }
		else if (name == "RightArrow") { chars = "\uF703"; code = 124; }
		else if (name == "DownArrow") { chars = "\uF701"; code = 125; }
		else if (name == "UpArrow") { chars = "\uF700"; code = 126; }
		else
			return;
		var e = new NSEvent(chars, (ushort)code, isRepeat);
		foreach (CCLayer layer in keyboard_.ToArray())
			if (keyboard_.Contains(layer) && layer.ccKeyDown(e))
				break;
	}
}

// Files are looked up by name in the Resources folder, so a file's full path is its name.
public class CCFileUtils : NSObject
{
	static CCFileUtils shared_ = new CCFileUtils();

	public static CCFileUtils sharedFileUtils() { return shared_; }

	public string fullPathForFilename(string filename) { return filename; }
}

public static class ccMacros
{
	public static void CC_ENABLE_DEFAULT_GL_STATES()
	{
		NSObject.glEnableClientState(gl.GL_VERTEX_ARRAY);
		NSObject.glEnableClientState(gl.GL_COLOR_ARRAY);
		NSObject.glEnableClientState(gl.GL_TEXTURE_COORD_ARRAY);
		NSObject.glEnable(gl.GL_TEXTURE_2D);
	}

	public static void CC_DISABLE_DEFAULT_GL_STATES()
	{
		NSObject.glDisable(gl.GL_TEXTURE_2D);
		NSObject.glDisableClientState(gl.GL_COLOR_ARRAY);
		NSObject.glDisableClientState(gl.GL_TEXTURE_COORD_ARRAY);
		NSObject.glDisableClientState(gl.GL_VERTEX_ARRAY);
	}

	// a window the size of the screen with the director's view in it
	public static UIWindow CC_DIRECTOR_INIT()
	{
		CGRect bounds = UIScreen.mainScreen().bounds();
		UIWindow window = new UIWindow().initWithFrame(bounds);
		CCDirector.sharedDirector().setOpenGLView(EAGLView.viewWithFrame(bounds, NSObject.kEAGLColorFormatRGB565, 0, false, null, false, 0));
		return window;
	}

	public static void CC_DIRECTOR_END() { CCDirector.sharedDirector().end(); }
}
