/// <summary>
/// Turns an options popup into a high-score level picker. It removes the music, sound, version and
/// pause nodes, then lays out thirty numbered level buttons in a ten-by-three grid. The buttons
/// fade in one after another. Every button targets one shared static instance. Its clicked handler
/// reads the zero-based index stored as the button's user data, then opens the high-score view for
/// that level under a one-based name.
/// </summary>
public class SelectHighScoresPopupHelper : NSObject
{
	/// <summary>
	/// This single object is the target of every level button, so clicked always runs on it.
	/// </summary>
	static SelectHighScoresPopupHelper instance = new SelectHighScoresPopupHelper();
	
	#region Initialization
	#pragma warning disable 169
	
	/// <summary>
	/// Expects the popup to still have its music, sound and pause nodes; versionText_ may be null.
	/// </summary>
	public static void adaptFromOptions(OptionsPopup options) {
		options.disabledMusicSprite_.parent ().removeFromParentAndCleanup (false);
		options.disabledSoundSprite_.parent ().removeFromParentAndCleanup (false);
		
		if (options.versionText_ != null)
			options.versionText_.removeFromParentAndCleanup (false);
		
		options.pauseSpriteNode_.removeFromParentAndCleanup (false);

		// An empty menu that the loop fills with the thirty items.
		var root = CCMenu.menuWithItems (null);
		options.addChild (root);

		float scale0 = 0.7f;
		float scale1 = 1.3f;

		for (int i = 0; i < 30; i++) {
			var sprite = CCSprite.spriteWithSpriteFrameName ("bg_level.png");
			sprite.Scale = scale0;
			// Content size is shrunk to match the 0.7 scale, so the item built from this sprite
			// takes the scaled size.
			sprite.ContentSize = new CGSize (sprite.ContentSize.width * scale0, sprite.ContentSize.height * scale0);
			var item = CCMenuItemSprite.itemFromNormalSprite (sprite, null, null, instance, new SEL ("clicked"));
			var label = (CCLabelBMFont)CCLabelBMFont.labelWithString ((1 + i).ToString (), "edo.fnt");
			// The label is a child of the scaled sprite, so dividing by scale0 expresses the
			// item's centre in the sprite's unscaled local space; the label scale of 0.8/0.7 shows
			// at an effective 0.8.
			label.Position = new CGPoint (item.ContentSize.width / 2 / scale0, item.ContentSize.height / 2 / scale0);
			label.Scale = 0.8f / scale0;
			sprite.addChild (label);

			int x = i % 10;
			int y = i / 10;
			// Index 0 to 29 saved here is what clicked reads back.
			item.setUserData (NSNumber.numberWithInt (i));
			// Columns are centred on x = 0 with offsets from -4.5 to +4.5 widths; row 0 sits 1.3
			// heights up and row 2 sits 1.3 heights down, all shifted 5 points lower; e.g. i = 13
			// gives x = 3, y = 1, so (-1.5·1.3·w, -5).
			item.Position = new CGPoint ((x - 4.5f) * item.ContentSize.width * scale1, -5 + (1-y) * item.ContentSize.height * scale1);
			root.addChild (item);
			
			// Right-hand and lower buttons start first: i = 0 waits 0.15 + 0.05 = 0.2 s, while i =
			// 29 (x = 9, y = 2) waits 0.015 + about 0.0167, roughly 0.032 s.
			float delay = 0.15f * (1.0f - x * 0.1f) + 0.05f * (1.0f - y * 0.333f);
			sprite.runAction(CCSequence.actions (CCDelayTime.actionWithDuration (delay), CCFadeIn.actionWithDuration (0.1f)));
			label.runAction(CCSequence.actions (CCDelayTime.actionWithDuration (delay), CCFadeIn.actionWithDuration (0.1f)));

			// Both start fully transparent, so each one stays hidden until its own delay ends and
			// the 0.1 s fade runs.
			sprite.Opacity = 0;
			label.Opacity = 0;
		}
	}
	
	public void clicked (CCNode node)
	{
		// Turns the stored zero-based index into the one-based name, e.g. index 4 becomes "Level
		// 5".
		int i = node.userData ().intValue ();
		string name = "Level " + (i + 1);
		UnityGame.norronorAPI.launchHighscores (i, name);
	}
	
	#pragma warning restore 169
	#endregion
	
}
