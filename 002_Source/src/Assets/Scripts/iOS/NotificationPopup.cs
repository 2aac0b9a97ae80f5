/*
 * A banner layer with centred text and a tilted, framed friend photo. It slides down into place,
 * stays for POPUP_DISPLAY_TIME seconds, slides back up and then tells its delegate through
 * popupDisplayFinished. Text, Fbid and Delegate must be set before load, which builds the nodes,
 * and load must come before display.
 */
using System;

public class NotificationPopup : CCLayer, PopupProtocol
{
	public const float POPUP_DISPLAY_TIME = 2.5f;
	
	/// <summary>
	/// Offset above the resting position that panel, text and photo slide in from and back out to.
	/// </summary>
	public const float PANEL_SLIDE_Y = 150f;
	
	public const float NOTIFICATION_WIDTH = 400f;
	
	protected string fbid_;
	
	protected object delegate_;
	
	protected string text_;
	
	protected Panel panel_;
	
	protected CCLabelTTF textTTF_;
	
	protected FriendPhoto friendPhoto_;
	
	protected CCSprite friendPhotoFrame_;
	
	public string Fbid
	{
		get
		{
			return fbid();
		}
		set
		{
			setFbid(value);
		}
	}
	
	public string fbid ()
	{
		return fbid_;
	}
	
	public void setFbid (string fbid)
	{
		fbid_ = fbid;
	}
	
	public string Text
	{
		get
		{
			return text();
		}
		set
		{
			setText(value);
		}
	}
	
	public string text ()
	{
		return text_;
	}
	
	public void setText (string text)
	{
		text_ = text;
	}
	
	public object Delegate
	{
		get
		{
			return @delegate();
		}
		set
		{
			setDelegate(value);
		}
	}
	
	public object @delegate ()
	{
		return delegate_;
	}
	
	public void setDelegate (object @delegate)
	{
		delegate_ = @delegate;
	}
	
	public override object init ()
	{
		if (base.init() != null) {
			Text = null;
			Fbid = null;
			Delegate = null;
		}
		return (CCLayer)this;
	}
	
	/// <summary>
	/// Snaps the node up to PANEL_SLIDE_Y, then moves it to y 0 over 0.2 seconds.
	/// </summary>
	public void animInAction (CCNode node)
	{
		node.setPosition(new CGPoint(node.Position.x, PANEL_SLIDE_Y));
		node.runAction((CCAction)CCMoveTo.actionWithDuration(0.2f, new CGPoint(node.Position.x, 0f)));
	}
	
	public void animOutAction (CCNode node)
	{
		node.runAction((CCAction)CCMoveTo.actionWithDuration(0.2f, new CGPoint(node.Position.x, PANEL_SLIDE_Y)));
	}
	
	public bool load ()
	{
		panel_ = (Panel)((Panel)new Panel().init());
		panel_.setFrameSize(new CGSize(NOTIFICATION_WIDTH, 60f));
		panel_.setPosition(new CGPoint(0f, 0f));
		addChild(panel_);
		panel_.Opacity = 0;
		// The label is built from Text at load time; a later setText only changes text_, not the
		// label.
		textTTF_ = CCLabelTTF.labelWithString(Text, "edo sz.ttf", 18f, new CGSize(NOTIFICATION_WIDTH, 50f), UITextAlignment.UITextAlignmentCenter);
		textTTF_.setVerticalAlignment(CCVerticalTextAlignment.UITextAlignmentTop);
		addChild(textTTF_);
		friendPhotoFrame_ = CCSprite.spriteWithSpriteFrameName("mp_picFrame.png");
		friendPhotoFrame_.Position = new CGPoint(-200f, 0f);
		friendPhotoFrame_.Rotation = -3f;
		friendPhotoFrame_.setScale(1.1f);
		if (Fbid != null) {
			friendPhoto_ = (FriendPhoto)FriendPhoto.PhotoForID(Fbid);
		}
		else {
			friendPhoto_ = (FriendPhoto)FriendPhoto.PhotoForID(null);
		}
		friendPhoto_.AnchorPoint = new CGPoint(0.5f, 0.5f);
		friendPhoto_.Position = new CGPoint(friendPhotoFrame_.TextureRect.size.width / 2f, friendPhotoFrame_.TextureRect.size.height / 2f);
		// The photo is scaled to 52 percent, or 1.04 with retina enabled, and is centred in the
		// frame at z -1, behind it.
		float FRIEND_PHOTO_SCALE = 52f;
		if (Device.isRetinaEnabled()) {
			friendPhoto_.Scale = FRIEND_PHOTO_SCALE / 100f * 2f;
		}
		else {
			friendPhoto_.Scale = FRIEND_PHOTO_SCALE / 100f;
		}
		friendPhotoFrame_.addChild(friendPhoto_, -1);
		addChild(friendPhotoFrame_);
		return true;
	}
	
	public void display ()
	{
		panel_.setOpacity(255);
		animInAction(panel_);
		animInAction(textTTF_);
		animInAction(friendPhotoFrame_);
		// hide runs once after 2.5 seconds, because it unschedules itself.
		schedule(new SEL("hide"), POPUP_DISPLAY_TIME);
	}
	
	public void hide ()
	{
		animOutAction(panel_);
		animOutAction(textTTF_);
		animOutAction(friendPhotoFrame_);
		unschedule(new SEL("hide"));
		// justHidden waits out the 0.2-second slide before notifying the delegate, so the popup is
		// off screen when it is removed.
		schedule(new SEL("justHidden"), 0.2f);
	}
	
	public void justHidden ()
	{
		unschedule(new SEL("justHidden"));
		if (Delegate != null) {
			ObjectRTTID.performSelector(Delegate, new SEL("popupDisplayFinished"), new object[]{this});
		}
	}

	public static NotificationPopup node ()
	{
		return (NotificationPopup)new NotificationPopup().init();
	}
}
