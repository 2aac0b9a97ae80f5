/*
 * Builds an upsell popup by loading the options popup layout and removing its settings controls. A
 * helper node is added that shows a large image and two store buttons, which fade in. showPopup
 * sets the position multiplier only around the layout load. It then attaches the popup to the
 * caller's parent, makes a fresh helper the popup's target and shows the popup. The store buttons
 * open the App Store or Google Play link stored in global. enableAllButtons runs the optional
 * closed callback when one was supplied.
 */
using System;

public class UpsellPopupHelper : CCNode
{
	/// <summary>
	/// Set by showPopup; may stay null.
	/// </summary>
	System.Action ClosedHandler;
	
	#region Initialization
	#pragma warning disable 169
	
	static UpsellPopupHelper instance = new UpsellPopupHelper();

	 public static CCNode showPopup(CCNode parent, System.Action closedHandler = null)  {
		// The multiplier is applied only while the .ccbi file loads and is reset to 1.0 straight
		// after, so later layout loads get the default.
		CCBReader.setPositionMultiplier(Device.positionMultiplier ());
    	OptionsPopup options = (OptionsPopup)CCBReader.nodeGraphFromFile("OptionsPopup.ccbi");

		parent.addChild (options);
		
		CCBReader.setPositionMultiplier(1.0f);
		
		// A new helper is made for each popup, so each popup keeps its own closed handler.
		var helper = new UpsellPopupHelper ().init () as UpsellPopupHelper;
		helper.ClosedHandler = closedHandler;
		// The helper adds itself to the popup here, so it lives and is removed with the popup.
		helper.adaptFromOptions(options);
		// Points the popup's target at the helper, which holds enableAllButtons and the store
		// actions.
		options.Target = helper;

		options.show ();
		return options;
	}

	/// <summary>
	/// Requires the popup's music, sound, version and pause nodes to exist, since each one is
	/// dereferenced directly.
	/// </summary>
	public void adaptFromOptions (OptionsPopup options)
	{
		options.disabledMusicSprite_.parent ().removeFromParentAndCleanup (false);
		options.disabledSoundSprite_.parent ().removeFromParentAndCleanup (false);
		options.versionText_.removeFromParentAndCleanup (false);
		options.pauseSpriteNode_.removeFromParentAndCleanup (false);
		
		// make it a bit bigger
		options.dirtBandsNode_.ScaleY = options.dirtBandsNode_.Scale * 1.75f;
		// Moves the enlarged band 20 points down.
		options.dirtBandsNode_.Position = new CGPoint(options.dirtBandsNode_.Position.x, options.dirtBandsNode_.Position.y - 20);
		
		var appStoreButton = MainMenu.MakeButton(this, "appstore.png", 0.35f, 0.1f, new SEL("pressAppStore"));
		var googlePlayButton = MainMenu.MakeButton(this, "googleplay.png", 0.65f, 0.1f, new SEL("pressGooglePlay"));
		
		appStoreButton.Opacity = 0;
		googlePlayButton.Opacity = 0;
		
		// Both buttons are nudged 3 points below where MakeButton placed them.
		appStoreButton.Position = new CGPoint(appStoreButton.Position.x, appStoreButton.Position.y - 3.0f);
		googlePlayButton.Position = new CGPoint(googlePlayButton.Position.x, googlePlayButton.Position.y - 3.0f);

		float delay = 0.1f;
		// Both buttons fade in together after 0.1 s, because they share one delay.
		appStoreButton.runAction (CCSequence.actions (CCDelayTime.actionWithDuration (delay), CCFadeIn.actionWithDuration (0.1f)));
		googlePlayButton.runAction (CCSequence.actions (CCDelayTime.actionWithDuration (delay), CCFadeIn.actionWithDuration (0.1f)));
		
		// The menu is kept at the origin, so the button positions count from the helper's own
		// origin.
		CCMenu root = CCMenu.menuWithItems (appStoreButton, googlePlayButton);
		root.Position = new CGPoint (0, 0);
		base.addChild (root);

		// The helper's children are in place before the helper joins the popup.
		options.addChild(this);

		CGSize winSize = global.MANAGER.getScreenSize ();
		
		CCSprite sprite = CCSprite.spriteWithFile ("upsell1.jpg");
		// The image is centred horizontally, with its centre at 55 percent of the screen height.
		sprite.Position = new CGPoint(winSize.width * 0.5f, winSize.height * 0.55f);
		// The image is scaled so its height is 65 percent of the screen height; e.g. a 768-point
		// screen and a 500-pixel image give 499.2 / 500 ≈ 0.998.
		sprite.Scale = winSize.height * 0.65f / sprite.ContentSize.height;
		this.addChild(sprite);
	}
	
    public void pressAppStore() {
        UIApplication.sharedApplication().openURL(NSURL.URLWithString(global.APPSTORE_URL));
    }
	
    public void pressGooglePlay() {
        UIApplication.sharedApplication().openURL(NSURL.URLWithString(global.GOOGLEPLAY_URL));
    }

	/// <summary>
	/// Does nothing when no closed handler was given.
	/// </summary>
	public void enableAllButtons ()
	{
		if(ClosedHandler != null)
			ClosedHandler();
	}
	
	public override void onExit ()
	{
		base.onExit ();
	}

	#pragma warning restore 169
	#endregion
}
