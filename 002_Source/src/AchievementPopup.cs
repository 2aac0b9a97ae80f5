/*
 * Builds a sliding achievement popup. The caller sets Text and ImageName, calls load(), then calls
 * display(). load() creates refNode_ as the anchor for all content, adds the text label at once,
 * and queues three asynchronous texture loads; each load's callback adds its sprite under
 * refNode_. display() slides refNode_ down from PANEL_SLIDE_Y to 0 and schedules hide() for 2.5 s
 * later. hide() slides it back up and, after the 0.2 s slide, justHidden() tells Delegate via
 * popupDisplayFinished.
 */
using System;

public class AchievementPopup : CCLayer, PopupProtocol
{
	public const float POPUP_DISPLAY_TIME = 2.5f;
	/// <summary>
	/// Height above the resting position where the panel starts its slide in and ends its slide
	/// out.
	/// </summary>
	public const float PANEL_SLIDE_Y	= 150;
	public const float NOTIFICATION_WIDTH = 400;
	

	protected string imageName_;
	public string ImageName {
		get { return imageName(); }
		set { setImageName(value); }
	}
	public string imageName() { return imageName_; }
	public void setImageName(string imageName) { imageName_ = imageName; }

	protected string text_;
	public string Text {
		get { return text(); }
		set { setText(value); }
	}
	public string text() { return text_; }
	public void setText(string text) { text_ = text; }

	protected object delegate_;
	public object Delegate {
		get { return @delegate(); }
		set { setDelegate(value); }
	}
	public object @delegate() { return delegate_; }
	public void setDelegate(object @delegate) { delegate_ = @delegate; }
	
	
	protected CCLabelTTF textTTF_;
	protected CCNode refNode_;
	protected CCSprite leftSplash_;
	protected CCSprite rightSplash_;
	protected CCSprite iconSprite_;
	
	/// <summary>
	/// Each of the three texture callbacks raises this by one, so it reaches 3 once both splashes
	/// and the icon have arrived.
	/// </summary>
	protected int loadCounter_;
	
	public override object init()
	{
		if (base.init() != null)
		{
			Text = null;
			Delegate = null;

			loadCounter_ = 0;
			textTTF_ = null;
		}

		return this;
	}

	public void animInAction(CCNode node)
	{
		// Snapping to PANEL_SLIDE_Y first makes every slide-in start from the same height, while x
		// is kept.
		node.Position = new CGPoint(node.Position.x, PANEL_SLIDE_Y);
		node.runAction(CCMoveTo.actionWithDuration(0.2f, new CGPoint(node.Position.x, 0)));
	}

	public void animOutAction(CCNode node)
	{
		// 0.2 s matches the delay hide() gives justHidden, so the delegate is told as the slide
		// ends.
		node.runAction(CCMoveTo.actionWithDuration(0.2f, new CGPoint(node.Position.x, PANEL_SLIDE_Y)));
	}

	public void leftSplashLoaded(object target)
	{
		loadCounter_++;

		// target is the loaded texture. Anchor (1, 0.5) puts this sprite's right edge on
		// refNode_'s origin, so it extends left, while the right splash (anchor 0, 0.5, stretched
		// 1.3x) extends right.
		leftSplash_ = CCSprite.spriteWithTexture(target as CCTexture2D);
		leftSplash_.AnchorPoint = new CGPoint(1, 0.5f);
		refNode_.addChild(leftSplash_);
	}

	public void rightSplashLoaded(object target)
	{
		loadCounter_++;

		rightSplash_ = CCSprite.spriteWithTexture(target as CCTexture2D);
		rightSplash_.AnchorPoint = new CGPoint(0, 0.5f);
		rightSplash_.setScaleX(1.3f);
		refNode_.addChild(rightSplash_);
	}

	public void iconLoaded(object target)
	{
		loadCounter_++;

		iconSprite_ = CCSprite.spriteWithTexture(target as CCTexture2D);
		iconSprite_.AnchorPoint = new CGPoint(0.5f, 0.5f);
		refNode_.addChild(iconSprite_);
	}

	/// <summary>
	/// Returns false and builds nothing if Text or ImageName is null; true means the loads were
	/// queued, not that they finished.
	/// </summary>
	public bool load()
	{
		if (Text == null || ImageName == null)
		{
			return false;
		}

		// refNode_ is centered in the center in the achievement panel
		refNode_ = CCNode.node();
		// Everything in the panel is placed relative to refNode_, so the slide animations move
		// only this node.
		refNode_.Position = new CGPoint(-90, 0);
		addChild(refNode_);

		string filename;

		// splashes usually loads //
		filename = Device.getFullFilePath("achievement_splash1.png");
		// The callback is called by selector name on this object when the texture is ready, so the
		// sprites can appear after the label.
		CCTextureCache.sharedTextureCache().addImageAsync(filename, this as NSObject, new SEL("leftSplashLoaded"));

		filename = Device.getFullFilePath("achievement_splash2.png");
		CCTextureCache.sharedTextureCache().addImageAsync(filename, this as NSObject, new SEL("rightSplashLoaded"));

		// achievement name //
		textTTF_ = CCLabelTTF.labelWithString(Text, "edo sz.ttf", 16, new CGSize(300, 50), UITextAlignment.UITextAlignmentLeft);
		// Left-anchored 50 units right of the origin, the text grows rightward inside its 300x50
		// box and sits at its bottom.
		textTTF_.Position = new CGPoint(50, 0);
		textTTF_.AnchorPoint = new CGPoint(0, 0.5f);
		((CCLabelTTF)textTTF_).setVerticalAlignment(CCVerticalTextAlignment.kCCVerticalTextAlignmentBottom);
		textTTF_.setColor(ccColor3B.ccBLACK);
		// z 1 keeps the label above the splash and icon sprites, which are added at the default z.
		refNode_.addChild(textTTF_, 1);

		// achievement icon //
		filename = Device.getFullFilePath(ImageName);
		CCTextureCache.sharedTextureCache().addImageAsync(filename, this as NSObject, new SEL("iconLoaded"));

		return true;
	}

	public void display()
	{
		animInAction(refNode_);

		// hide() unschedules itself, so it runs only once per display.
		schedule(new SEL("hide"), POPUP_DISPLAY_TIME);
	}

	public void hide()
	{
		animOutAction(refNode_);
		unschedule(new SEL("hide"));
		// Waits out the 0.2 s slide-out before notifying.
		schedule(new SEL("justHidden"), 0.2f);
	}

	public void justHidden()
	{
		unschedule(new SEL("justHidden"));

		if (Delegate != null)
		{
			// Delegate is untyped, so popupDisplayFinished is looked up by name and called with
			// the popup as its only argument.
			ObjectRTTID.performSelector(Delegate, new SEL("popupDisplayFinished"), new object[] { this });
		}
	}

	public override void dealloc()
	{
	}
}
