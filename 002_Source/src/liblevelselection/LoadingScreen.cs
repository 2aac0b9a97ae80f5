/// <summary>
/// Covers the screen while a game loads. displayLoadingScreen fades a dark overlay to
/// fadeInOpacity_, fades in a loading label and adds a layer read from Loading.ccbi. Once the
/// overlay's fade and a short delay are done, displayed invokes LoadScreenDisplayedHandler, so the
/// caller must set the handler first. removeFromParentAndCleanup detaches the overlay and the CCB
/// layer, then the screen itself.
/// </summary>
public class LoadingScreen : CCLayer
{
	protected CCLayerColor layerColor_;
	protected CCSprite loadingLabel_;
	
	protected CCLayer loadingLayer_;
	
	protected CCSprite backWheel_;
	protected CCSprite frontWheel_;
	protected CCSprite bikeTorso_;
	
	protected CCSprite splash_;
	
    public System.Action LoadScreenDisplayedHandler;
		
	protected string message_;
	
	/// <summary>
	/// Target opacity for the overlay's fade-in. init sets it to fully opaque.
	/// </summary>
	protected byte fadeInOpacity_;
	
	public byte FadeInOpacity
	{
		get { return fadeInOpacity(); }
		set { setFadeInOpacity(value); }
	}
	
	public byte fadeInOpacity()
	{
		return fadeInOpacity_;
	}
	public void setFadeInOpacity(byte fadeInOpacity)
	{
		
		fadeInOpacity_ = fadeInOpacity;
	}
	
	public override object init()
	{
		if (base.init() != null)
		{
			message_ = "Loading";
			
			fadeInOpacity_ = 255;
		}
		return this;
	}
	
	public void setMessage (string message)
	{
		message_ = message;
	}
	
	public void displayLoadingScreen()
	{
		
		CGPoint center = @global.MANAGER.getScreenCenter();
		
		layerColor_ = CCLayerColor.layerWithColor(new ccColor4B( 10, 10, 10, 255));
		
		addChild(layerColor_);
		
		layerColor_.setOpacity(0);
		// The sequence is a 0.1 s fade to fadeInOpacity_, a 0.05 s wait, then a call to displayed,
		// so the handler runs only after the screen is covered.
		layerColor_.runAction(CCSequence.actions(CCFadeTo.actionWithDuration(0.1f, fadeInOpacity_), CCDelayTime.actionWithDuration(0.05f), CCCallFunc.actionWithTarget(this, new SEL("displayed")), null));
		
		loadingLabel_ = CCSprite.spriteWithFile("textLoading.png");
		
		loadingLabel_.setPosition(new CGPoint(center.x, center.y * 0.95f));
		
		loadingLabel_.setOpacity(0);
		addChild(loadingLabel_);
		
		
		string gameLoadingScenePath = Device.getFullFilePath("Loading.ccbi");
		
		
		// Loading.ccbi is read with the device position multiplier, which is then reset to 1 so
		// later CCB reads are not scaled.
		CCBReader.setPositionMultiplier(Device.positionMultiplier());
		
		loadingLayer_ = (CCLayer)CCBReader.nodeGraphFromFile(gameLoadingScenePath, this);
		
		CCBReader.setPositionMultiplier(1.0f);
		
		addChild(loadingLayer_);
		
		
		loadingLabel_.runAction(CCFadeIn.actionWithDuration(0.1f));
	}
	
	public void displayed()
	{
		// The handler is invoked without a null check.
		LoadScreenDisplayedHandler();
		
		unschedule(new SEL("displayed"));
	}
	
	public void removeFromParentAndCleanup(bool cleanup)
	{
		
		
		layerColor_.removeFromParentAndCleanup(true);
		
		loadingLayer_.removeFromParentAndCleanup(true);
		
		__removeFromParentAndCleanup(true);
	}
	
	public override void dealloc()
	{
		@global.CCLOG("loading screen dealloc");
	}
	
	public static LoadingScreen node()
	{
		return (LoadingScreen)((LoadingScreen)new LoadingScreen()).init();
	}
}
