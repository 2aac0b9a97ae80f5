/// <summary>
/// Creates the window, the shared director, its GL view and a navigation controller with the
/// director as root, then runs the first scene. The later lifecycle callbacks pause, resume, stop
/// or start the director only while it is the visible view controller. They also forward
/// background, terminate and notification events to the game manager. director_ and navController_
/// are set in applicationDidFinishLaunching, and the callbacks dereference them, so they depend on
/// that setup having run.
/// </summary>
public class AppDelegate : NSObject, UIApplicationDelegate, CCDirectorDelegate, EveryplayDelegate, UINavigationControllerDelegate
{
	protected CCDirector director_;
	protected UIWindow window_;
	protected UINavigationController navController_;
	protected float volume_;

	public UIWindow Window {
		get { return window();  }
		set { setWindow(value);  }
	}
	public UIWindow window()
	{
		return window_;
	}
	public void setWindow(UIWindow window)
	{
		window_ = window;
	}
	public UINavigationController NavController {
		get { return navController();  }
	}
	public UINavigationController navController()
	{
		return navController_;
	}
	
	public CCDirector Director {
		get { return director();  }
	}
	public CCDirector director()
	{
		return director_;
	}

	public void removeStartupFlicker()
	{
	}

	protected MainLayer mainLayer_;

	public bool prefersStatusBarHidden()
	{
		return true;
	}

	public void applicationDidFinishLaunching(UIApplication application)
	{
		// The window takes the screen bounds, and the GL view below reuses them.
		window_ = new UIWindow().initWithFrame(UIScreen.mainScreen().bounds());

		director_ = CCDirector.sharedDirector();

		director_.setDisplayStats(true);
		
		// set FPS at 60 //
		if (Device.isOldDevice())
		{
			// Old devices render at 30 fps (an interval of about 0.033 s); all others render at 60
			// fps (about 0.0167 s).
			director_.setAnimationInterval(1.0/30.0f);
		}
		else
		{
			director_.setAnimationInterval(1.0/60.0f);
		}

		CGRect bo = window_.bounds();
		// RGB565 is a 16-bit colour format.
		EAGLView view = EAGLView.viewWithFrame(bo, "kEAGLColorFormatRGB565", 0, false, null, false, 0);
		director_.setView(view);
		director_.setDelegate(this);
        
		view.setMultipleTouchEnabled(false);

		director_.enableRetinaDisplay(true);
        
		// The director acts as a view controller here, which is what the visibleViewController
		// comparisons below test against.
		navController_ = new UINavigationController().initWithRootViewController(director_) as UINavigationController;

		// Remove navigation bar
		navController_.NavigationBarHidden = true;

		// 2 - Set the navController_ as the root view controller
		window_.setRootViewController(navController_);

		window_.makeKeyAndVisible();

		// Posts of this notification name reach applicationDidReceiveRemoteNotification, which
		// forwards their userInfo.
		NSNotificationCenter.defaultCenter().addObserver(this, new SEL("applicationDidReceiveRemoteNotification"), "PUSHNOTIFICATION_ARRIVED_NOTIFICATION", null);

		Encryption.PerformObf();

		((CCFileUtils)CCFileUtils.sharedFileUtils()).setEnableFallbackSuffixes(false);

		// Runs last, once the view, delegate and file utilities are configured.
		director_.runWithScene(MainLayer.scene());
	}

	public void applicationDidReceiveRemoteNotification(NSNotification notification)
	{
		global.GAMEMANAGER.notifications().didReceiveRemoteNotification(notification.userInfo());
	}

	public void applicationWillResignActive(UIApplication application)
	{
		// don't pause is playing a video //
		if (navController_.visibleViewController() == director_)
		{
			director_.pause();
		}
	}

	public void applicationDidBecomeActive(UIApplication application)
	{
		// Zeroing the next frame's delta stops the time spent inactive from being applied as one
		// huge step.
		CCDirector.sharedDirector().setNextDeltaTimeZero(true);
		if (navController_.visibleViewController() == director_)
		{
            director_.resume();
        }

		// Update final things :)
		global.GAMEMANAGER.updateDailyStats();
    }

	public void applicationDidEnterBackground(UIApplication application)
	{
		if (navController_.visibleViewController() == director_)
		{
            // stopAnimation halts the render loop; applicationWillEnterForeground restarts it
            // under the same visibility check.
            director_.stopAnimation();
		}

		// Setup notifications when collides inside thepush notification //
		global.GAMEMANAGER.multiplayerSystem().setupNextExpiringChallengeNotification();

		// Calculate gas tanks //
		GameData.sharedGameData().updateGasTankBarsWithTime();
	}

	public void applicationWillEnterForeground(UIApplication application)
	{
		if (navController_.visibleViewController() == director_)
		{
            director_.startAnimation();
		}
	}

	public void applicationWillTerminate(UIApplication application)
	{
		global.CCLOG("Terminating");
		// Runs before CC_DIRECTOR_END shuts the director down.
		global.GAMEMANAGER.multiplayerSystem().giveUpRunningChallenges();

		global.CC_DIRECTOR_END();
	}

	public void applicationDidReceiveMemoryWarning(UIApplication application)
	{
		global.CCLOG("Received memory warning !!!");
		director_.purgeCachedData();
	}

	public void applicationSignificantTimeChange(UIApplication application)
	{
		// A clock jump would otherwise produce one huge frame delta.
		director_.setNextDeltaTimeZero(true);
	}
}
