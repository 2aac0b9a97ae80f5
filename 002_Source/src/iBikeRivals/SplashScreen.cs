/*
 * Splash layer shown while startup work runs. It spins the two wheel sprites; load then sets up
 * the game manager, engine, game data, social services, sounds and menu textures, and tells the
 * target through its loadingFinished selector before removing itself. The target must be set
 * before load, because load casts it to the main-layer delegate and layer types the engine uses.
 */
using CoreGraphics;
using Foundation;
using CrossUIKit;

public class SplashScreen : CCLayer
{
	protected object target_;
	
	protected CCNode splashNode_;

	protected CCSprite backWheel_;
	protected CCSprite frontWheel_;
	
	public object Target
	{
		get
		{
			return target();
		}

		set
		{
			setTarget(value);
		}
	}

	public object target()
	{
		return target_;
	}

	public void setTarget(object target)
	{
		target_ = target;
	}

	//+(id) node;
	public static SplashScreen node()
	{
		return (SplashScreen)new SplashScreen().init();
	}
	
	//- (void)didLoadFromCCB
	public void didLoadFromCCB()
	{
		// Each wheel turns 180 degrees every half second, which is one full turn per second,
		// repeated until the node is removed.
		backWheel_.runAction(CCRepeatForever.actionWithAction(CCRotateBy.actionWithDuration(0.5f, 180.0f)));
		frontWheel_.runAction(CCRepeatForever.actionWithAction(CCRotateBy.actionWithDuration(0.5f, 180.0f)));
	}

	//-(void)load;
	public void load()
	{
		GameManager.sharedGameManager().setMainLayer((MainLayerDelegate)Target);
		@global.MANAGER.initEngine((CCLayer)Target);
	
		GameData.sharedGameData();
	
		GameManager.sharedGameManager().initSocial();
	
		// Load Sounds
		@global.MANAGER.resourceManager().loadSounds();			
	
		// Preload textures
		CCTextureCache.sharedTextureCache().addImage("menusheet_hd.png");			
	
		CCTextureCache.sharedTextureCache().addImage("MainMenu.png");			
		CCTextureCache.sharedTextureCache().addImage("MainMenu2.png");
		
		CCTextureCache.sharedTextureCache().addImage("LevelSelectBK1.png");
		CCTextureCache.sharedTextureCache().addImage("LevelSelectBK2.png");
		CCTextureCache.sharedTextureCache().addImage("LevelSelectBK3.png");
		CCTextureCache.sharedTextureCache().addImage("LevelSelectBK4.png");

		// Load Textures
		CCSpriteFrameCache.sharedSpriteFrameCache().addSpriteFramesWithFile("menusheet_hd.plist");	
		CCSpriteFrameCache.sharedSpriteFrameCache().addSpriteFramesWithFile("MainMenu.plist");
		CCSpriteFrameCache.sharedSpriteFrameCache().addSpriteFramesWithFile("MainMenu2.plist");	
		
		// load does all its work synchronously, so it calls loadingFinished here rather than
		// waiting on loadDone.
		loadingFinished();
	}

	//-(void)loadDone
	public void loadDone()
	{
		loadCounter++;
		@global.CCLOG("LoadCounter: %d", loadCounter);
		// loadDone counts calls in a static counter shared by all instances, and it registers the
		// frame files again and finishes only on exactly the fourth call.
		if( loadCounter == 4 )
		{
			CCSpriteFrameCache.sharedSpriteFrameCache().addSpriteFramesWithFile("menusheet_hd.plist");	
			CCSpriteFrameCache.sharedSpriteFrameCache().addSpriteFramesWithFile("MainMenu.plist");	
			CCSpriteFrameCache.sharedSpriteFrameCache().addSpriteFramesWithFile("MainMenu2.plist");	

			loadingFinished();
		}
	}

	//-(void)loadingFinished
	public void loadingFinished()
	{
		if( Target != null )
		{
			ObjectRTTID.performSelector(Target, new SEL("loadingFinished"));
			// The splash removes itself only when a target exists to take over.
			this.removeFromParentAndCleanup(true);
		}
	}

	//-(void) dealloc
	public override void dealloc()
	{
		@global.CCLOG("Loading layer deallocated!");
	}

	static int loadCounter; // = 0
}
