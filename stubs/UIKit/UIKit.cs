// Stand-in for UIKit (touches, views, application, screen, device), AppKit's NSEvent and GameKit's GKAchievement.
using Microsoft.Xna.Framework;

public enum UIDeviceOrientation
{
	/// <summary>
	/// This stub numbers these values from 0, while UIKit's enum starts with unknown and portrait,
	/// so there PortraitUpsideDown is 2.
	/// </summary>
	PortraitUpsideDown,
	UIDeviceOrientationLandscapeLeft,
	UIDeviceOrientationLandscapeRight,
}

public enum UIUserInterfaceIdiom
{
	UIUserInterfaceIdiomPhone,
	UIUserInterfaceIdiomPad,
}

public enum UITextAlignment
{
	Left,
	Center,
	UITextAlignmentLeft = Left,
	UITextAlignmentCenter = Center,
	kCCTextAlignmentLeft = Left,
	kCCTextAlignmentCenter = Center,
}

// What the screen delivers touches to (cocos2d's touch dispatcher).
public interface EAGLTouchDelegate
{
	void touchesBegan(NSSet touches, UIEvent @event);
	void touchesMoved(NSSet touches, UIEvent @event);
	void touchesEnded(NSSet touches, UIEvent @event);
	void touchesCancelled(NSSet touches, UIEvent @event);
}

public interface UIApplicationDelegate { }
public interface UINavigationControllerDelegate { }
public interface UIAlertViewDelegate { }

public class UIEvent : NSObject { }

// A touch in screen points, origin top-left (XNAGlue moves it).
public class UITouch : NSObject
{
	public float x, y, prevX, prevY, initialX, initialY;
	public bool hasMoved;

	public UITouch(float x, float y)
	{
		this.x = prevX = initialX = x;
		this.y = prevY = initialY = y;
	}

	public UIView view()
	{
		return UIView.mainView;
	}

	public CGPoint locationInView(UIView view)
	{
		// The view argument is ignored in this stub, which returns the stored point as it is,
		// whereas UIKit converts the location into that view's coordinates.
		return new CGPoint(x, y);
	}
}

public class UIView : NSObject
{
	public static EAGLTouchDelegate touchDelegate;
	internal static UIView mainView;

	protected CGRect frame_;

	public CGRect bounds()
	{
		return new CGRect(0, 0, frame_.size.width, frame_.size.height);
	}

	// the mouse is the only touch
	public void setMultipleTouchEnabled(bool enabled)
	{
	}
}

public class EAGLView : UIView
{
	public EAGLView(CGSize size)
	{
		frame_ = new CGRect(0, 0, size.width, size.height);
		mainView = this;
	}

	public static EAGLView viewWithFrame(CGRect frame, string pixelFormat, int depthFormat, bool preserveBackbuffer, object sharegroup, bool multiSampling, int numberOfSamples)
	{
		return new EAGLView(frame.size);
	}
}

public class UIWindow : UIView
{
	public UIWindow initWithFrame(CGRect frame)
	{
		frame_ = frame;
		return this;
	}

	/// <summary>
	/// This does nothing in this stub, while UIKit makes the window key and shows it.
	/// </summary>
	public void makeKeyAndVisible()
	{
	}
}

public class UIViewController : NSObject { }

public class UINavigationController : UIViewController
{
	public bool NavigationBarHidden;
}

public class UIScreen : NSObject
{
	public static float _ScreenScale = 1.0f;
	static UIScreen main_ = new UIScreen();

	public static UIScreen mainScreen()
	{
		return main_;
	}

	// in points, portrait, as iOS reports it
	public CGRect bounds()
	{
		return new CGRect(0, 0, XNAGlue.ScreenSizeInternal.width, XNAGlue.ScreenSizeInternal.height);
	}

	public float scale()
	{
		return _ScreenScale;
	}
}

public class UIDevice : NSObject
{
	static UIDevice current_ = new UIDevice();

	public static UIDevice currentDevice()
	{
		return current_;
	}
}

public class UIApplication : NSObject
{
	public static UIApplicationDelegate _delegate;
	static UIApplication shared_ = new UIApplication();

	public static UIApplication sharedApplication()
	{
		return shared_;
	}

	// no browser here: the URL is printed
	public bool openURL(NSURL url)
	{
		UnityEngine.Debug.Log("openURL: " + url.url);
		return true;
	}
}

public class UIAccelerometer
{
	public static void Update(GameTime gameTime)
	{
	}
}

public class NSEvent : NSObject
{
	string characters_;
	ushort keyCode_;
	public bool IsARepeat;

	public NSEvent(string characters, ushort keyCode, bool isARepeat)
	{
		characters_ = characters;
		keyCode_ = keyCode;
		IsARepeat = isARepeat;
	}

	public string characters()
	{
		return characters_;
	}

	public ushort keyCode()
	{
		return keyCode_;
	}
}

public class GKAchievement : NSObject
{
	public string Identifier;
	public float PercentComplete;

	public float percentComplete { get { return PercentComplete; } set { PercentComplete = value; } }

	public GKAchievement initWithIdentifier(string identifier)
	{
		Identifier = identifier;
		return this;
	}
}
