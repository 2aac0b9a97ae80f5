/*
 * Builds the level-completed panel that EndMenu loads from a CocosBuilder file and drives.
 * didLoadFromCCB() finishes the loaded layout. It scales the dirt bands to the screen, then adds
 * the star-time labels in single player or enlarges the text labels in multiplayer. Next it
 * overlays bitmap-font copies on the time labels and builds the submit-score button. disableMenu()
 * and enableMenu() hide and restore the menus around EndMenu's show sequence. The button and key
 * handlers submit scores, open store pages or activate play and restart. Most remaining members
 * are getters for nodes the owner reads.
 */
using System;
using System.Linq;

public class LevelCompletedLayout : CCLayer
{
	protected bool mp_;
	
	protected MenuItem btnRestart_;
	
	protected MenuItem btnPlay_;
	
	protected MenuItem btnExit_;
	
	protected CCMenu menuPlay_;
	
	protected CCMenu menuRestart_;
	
	protected CCMenu menuExit_;
	
	public BasicButton btnSubmitScore_;

	protected CCMenu menuSubmitScore_;

	public CCMenuItemSprite appstoreButton_;

	public CCMenuItemSprite googleplayButton_;

	protected CCMenu menuAppstore_;
	
	protected CCNode dirtBandsNode_;
	
	protected CCSprite dirtBandLeft_;
	
	protected CCSprite dirtBandCenter_;
	
	protected CCSprite dirtBandRight_;

	protected CCNode star1Node_;
	
	protected CCNode star2Node_;
	
	protected CCNode star3Node_;
	
	protected CCLabelBMFont time1Label_;
	
	protected CCLabelBMFont time2Label_;
	
	protected CCLabelBMFont time3Label_;
	
	protected CCLabelProtocol timeTextLabel_;
	
	protected CCLabelProtocol bestTimeTextLabel_;
	
	/// <summary>
	/// Bitmap-font child made by ReplaceLabel() from timeTTF_ in didLoadFromCCB(); EndMenu writes
	/// the same time into this label and timeTTF_.
	/// </summary>
	internal CCLabelProtocol TimeTTF2 { get; set; }
	
	protected CCLabelBMFont sendTimeTTF_;
	
	protected CCLabelBMFont tryAgainTTF_;
	
	protected CCLabelBMFont sendRaceTTF_;
	
	protected CCSprite levelCompletedTextSprite_;
	
	protected CCSprite levelCompletedBGSprite_;
	
	protected CCLabelProtocol timeTTF_;
	
	protected CCLabelProtocol friendsTimeTTF_;
	
	protected CCLabelTTF myBikeTTF_;
	
	protected CCLabelTTF friendsBikeTTF_;
	
	protected CCLabelTTF myNameTTF_;
	
	protected CCLabelTTF friendsNameTTF_;
	
	protected CCSprite myFrame_;
	
	protected CCSprite friendsFrame_;
	
	protected CCLabelTTF topLabel1TTF_;
	
	protected CCLabelTTF topLabel2TTF_;
	
	protected CCLabelTTF retryCountTTF_;
	
	protected CCSprite retryNotifier_;
	
	public MenuItem BtnPlay
	{
		get
		{
			return btnPlay();
		}
	}

	public MenuItem btnPlay()
	{
		return btnPlay_;
	}

	public MenuItem BtnRestart
	{
		get
		{
			return btnRestart();
		}
	}
	
	public MenuItem btnRestart()
	{
		return btnRestart_;
	}
	
	public CCLabelProtocol TimeTTF
	{
		get
		{
			return timeTTF();
		}
	}
	
	public CCLabelProtocol timeTTF()
	{
		return timeTTF_;
	}

	public CCLabelProtocol FriendsTimeTTF
	{
		get
		{
			return friendsTimeTTF();
		}
	}
	
	public CCLabelProtocol friendsTimeTTF()
	{
		return friendsTimeTTF_;
	}
	
	public CCLabelTTF MyBikeTTF
	{
		get
		{
			return myBikeTTF();
		}
	}

	public CCLabelTTF myBikeTTF()
	{
		return myBikeTTF_;
	}
	
	public CCLabelTTF FriendsBikeTTF
	{
		get
		{
			return friendsBikeTTF();
		}
	}
	
	public CCLabelTTF friendsBikeTTF()
	{
		return friendsBikeTTF_;
	}
	
	public CCLabelTTF MyNameTTF
	{
		get
		{
			return myNameTTF();
		}
	}
	
	public CCLabelTTF myNameTTF()
	{
		return myNameTTF_;
	}
	
	public CCLabelTTF FriendsNameTTF
	{
		get
		{
			return friendsNameTTF();
		}
	}
	
	public CCLabelTTF friendsNameTTF()
	{
		return friendsNameTTF_;
	}
	
	public CCSprite MyFrame
	{
		get
		{
			return myFrame();
		}
	}

	public CCSprite myFrame()
	{
		return myFrame_;
	}

	public CCSprite FriendsFrame
	{
		get
		{
			return friendsFrame();
		}
	}
	
	public CCSprite friendsFrame()
	{
		return friendsFrame_;
	}
	
	public CCLabelTTF TopLabel1TTF
	{
		get
		{
			return topLabel1TTF();
		}
	}
	
	public CCLabelTTF topLabel1TTF()
	{
		return topLabel1TTF_;
	}
	
	public CCLabelTTF TopLabel2TTF
	{
		get
		{
			return topLabel2TTF();
		}
	}
	
	public CCLabelTTF topLabel2TTF()
	{
		return topLabel2TTF_;
	}
	
	public CCLabelTTF RetryCountTTF
	{
		get
		{
			return retryCountTTF();
		}
	}
	
	public CCLabelTTF retryCountTTF()
	{
		return retryCountTTF_;
	}

	public override object init()
	{
		if ((base.init()) != null)
		{
			mp_ = false;
		}
		
		return this;
	}
	
	/// <summary>
	/// Zero opacity on the submit and store buttons is the starting point for the fade-ins in
	/// EndMenu.displayEndPanel(); enableMenu() does not restore opacity, the fade does.
	/// </summary>
	public void disableMenu()
	{
		menuPlay_.setVisible(false);
		
		menuRestart_.setVisible(false);
		
		menuExit_.setVisible(false);
		
		base.setIsKeyboardEnabled(false);
		
		menuSubmitScore_.setVisible(false);
		
		btnSubmitScore_.setOpacity(0);

		if (menuAppstore_ != null)
		{
			menuAppstore_.setVisible(false);
		}
		
		if (appstoreButton_ != null)
		{
			appstoreButton_.setOpacity(0);
		}

		if (googleplayButton_ != null)
		{
			googleplayButton_.setOpacity(0);
		}
	}
	
	public void enableMenu()
	{
		menuPlay_.setVisible(true);
		
		menuRestart_.setVisible(true);
		
		menuExit_.setVisible(true);
		
		base.setIsKeyboardEnabled(true);
		
		menuSubmitScore_.setVisible(true);

		if (menuAppstore_ != null)
		{
			menuAppstore_.setVisible(true);
		}
	}
	
	/// <summary>
	/// Formats the time with two decimals in the edo.fnt bitmap font, white and left-aligned at the
	/// parent's origin; for example 41.5 shows as "41.50".
	/// </summary>
	public CCLabelBMFont getLabelWithTime(float time)
	{
		CCLabelBMFont label = (CCLabelBMFont)CCLabelBMFont.labelWithString (NSString.stringWithFormat("%.2f", new object[]{time}), "edo.fnt");

		label.setAlignment(UITextAlignment.Left);
		
		label.setPosition(new CGPoint(0, 0));
		
		label.setColor(new ccColor3B((byte) 255, (byte) 255, (byte) 255));
		
		return label;
	}

	/// <summary>
	/// Scales relative to a 960-wide screen. A 1920-wide screen gives screenScale 2, so a band node
	/// at scale 1 becomes 1 × 2 × 2 = 4. On non-retina devices the three band sprites are also
	/// halved first.
	/// </summary>
	public void didLoadFromCCB()
	{
		var screenSize = Device.getScreenSize();
		
		float screenScale = screenSize.width/960f;
		
		if (!Device.isRetinaEnabled())
		{
			dirtBandLeft_.Scale = dirtBandLeft_.Scale / 2f;
			
			dirtBandRight_.Scale = dirtBandRight_.Scale / 2f;
			
			dirtBandCenter_.Scale = dirtBandCenter_.Scale / 2f;
		}
		
		dirtBandsNode_.Scale = dirtBandsNode_.Scale * 2 * screenScale;
		
		// Star labels are created only outside multiplayer; updateTimes() relies on them existing.
		// Without a game object they show "0.00".
		if (!mp_)
		{
			var game = (MotoXGame) @global.MANAGER.gameClass();
			
			time1Label_ = getLabelWithTime(game != null ? game.gameLogic().star1Time() : 0);
			
			star1Node_.addChild(time1Label_);
			
			time2Label_ = getLabelWithTime(game != null ? game.gameLogic().star2Time() : 0);
			
			star2Node_.addChild(time2Label_);
			
			time3Label_ = getLabelWithTime(game != null ? game.gameLogic().star3Time() : 0);
			
			star3Node_.addChild(time3Label_);
		}
		else
		{
			sendTimeTTF_.Scale *= 2F;
			
			tryAgainTTF_.Scale *= 2F;
			
			sendRaceTTF_.Scale *= 2F;
			
			topLabel1TTF_.Scale *= 2F;
			
			topLabel2TTF_.Scale *= 2F;
		}

		//Unity specific, lables from xml was also replaced by CCLabelBMFont which cost more resources, but solves several problems
		CCLabelProtocol newTimeTextLabel = ReplaceLabel(timeTextLabel_);
		// The replacement labels are children of the original TTF labels, so they inherit their
		// position and transform; the anchor and scale changes place them for the shadow look.
		TimeTTF2 = ReplaceLabel(timeTTF_);
		//Unity specific, TimeTTF should have scale 1.3f and be offseted for shadow
		((CCNode)TimeTTF2).Scale = 1.3f;
		((CCNode)TimeTTF2).AnchorPoint = new CGPoint(0.5f, 0.4f);
		((CCNode)newTimeTextLabel).AnchorPoint = new CGPoint(0.5f, 0.3f);

		CCSprite submitScoreSprite = CCSprite.spriteWithFile("textSubmitScore.png");
		
		btnSubmitScore_ = (BasicButton)BasicButton.node().initFromNormalSprite(submitScoreSprite, null, null, this, new SEL("pressSubmitScore"));
		
		btnSubmitScore_.addImage(submitScoreSprite);
		
		btnSubmitScore_.setContentSize(submitScoreSprite.TextureRect.size);

		// The 0f term leaves x at the screen's centre; y is 0.6 of the sprite height, so a
		// 100-high sprite sits at y 60.
		btnSubmitScore_.Position = new CGPoint(@global.MANAGER.getScreenSize().width / 2f - 0f * submitScoreSprite.ContentSize.width, 0.6f * submitScoreSprite.ContentSize.height);

		btnSubmitScore_.IsEnabled = true;

		menuSubmitScore_ = CCMenu.menuWithItems(btnSubmitScore_);
		
		menuSubmitScore_.setPosition(new CGPoint(0, 0));
		
		base.addChild(menuSubmitScore_);
	}

  /// <summary>
  /// Each call creates a new pair of buttons and a new menu, starting at opacity 0 and shifted down
  /// 3 points, so it is meant for a freshly loaded layout. EndMenu.reloadMenu() calls it once per
  /// load.
  /// </summary>
  public void AddAppstoreButtons()
  {
    appstoreButton_ = MainMenu.MakeButton(this, "appstore.png", 0f, 1f, new SEL("pressAppStore"));
    googleplayButton_ = MainMenu.MakeButton(this, "googleplay.png", 1f, 1f, new SEL("pressGooglePlay"));

    appstoreButton_.Opacity = 0;
    googleplayButton_.Opacity = 0;

    appstoreButton_.Position = new CGPoint(appstoreButton_.Position.x, appstoreButton_.Position.y - 3);
    googleplayButton_.Position = new CGPoint(googleplayButton_.Position.x, googleplayButton_.Position.y - 3);

    menuAppstore_ = CCMenu.menuWithItems(appstoreButton_, googleplayButton_);
    
    menuAppstore_.setPosition(new CGPoint(0, 0));
    
    base.addChild(menuAppstore_);
  }

  /// <summary>
  /// The argument must really be a CCLabelTTF or the cast throws. The "000" placeholder is replaced
  /// at once by the old label's text and colour.
  /// </summary>
  static internal CCLabelProtocol ReplaceLabel(CCLabelProtocol old_)
  {
    CCLabelTTF oldTTF = (CCLabelTTF)old_;

    CCLabelBMFont new_ = (CCLabelBMFont)CCLabelBMFont.labelWithString("000", "edo.fnt");
    new_.String = oldTTF.String;
    new_.Color = oldTTF.Color; // UnityHack: colors change
    oldTTF.addChild(new_);

    return new_;
  }

  /// <summary>
  /// The button hides and disables itself first, so one result is sent only once. The score is the
  /// race time in whole milliseconds, truncated: 12.345 s gives 12345. The level text is one-based:
  /// id 0 gives "Level 1".
  /// </summary>
  public void pressSubmitScore()
  {
    btnSubmitScore_.IsEnabled = false;
    btnSubmitScore_.Visible = false;

    int score = (int)(@global.MANAGER.time() * 1000);
    int currentLevel = @global.GAMEDATA.norronorCurrentLevelHighScoresId();
    string result = "Level " + (1 + currentLevel);
    
    UnityGame.norronorAPI.postHighscore(score, currentLevel, result);
  }

  public void pressAppStore()
  {
    UIApplication.sharedApplication().openURL(NSURL.URLWithString(@global.APPSTORE_URL));
  }

  public void pressGooglePlay()
  {
    UIApplication.sharedApplication().openURL(NSURL.URLWithString(@global.GOOGLEPLAY_URL));
  }
	
	/// <summary>
	/// Refreshes the star thresholds from the current game logic, so a reused layout shows the
	/// current level's values rather than those read at load time.
	/// </summary>
	public void updateTimes()
	{
		if (!mp_)
		{
			MotoXGame game = (MotoXGame) @global.MANAGER.gameClass();
			
			time1Label_.setString(NSString.stringWithFormat("%.2f", new object[]{game.gameLogic().star1Time()}));
			
			time2Label_.setString(NSString.stringWithFormat("%.2f", new object[]{game.gameLogic().star2Time()}));
			
			time3Label_.setString(NSString.stringWithFormat("%.2f", new object[]{game.gameLogic().star3Time()}));
		}
	}
	
	/// <summary>
	/// This method and didNotMakeBetterTime() set exact opposites: either only Play is shown and
	/// enabled, or only Exit and Restart.
	/// </summary>
	public void didMakeBetterTime()
	{
		btnExit_.IsEnabled = false;
		
		btnExit_.setVisible(false);
		
		btnRestart_.IsEnabled = false;
		
		btnRestart_.setVisible(false);
		
		btnPlay_.IsEnabled = true;
		
		btnPlay_.setVisible(true);
	}
	
	public void didNotMakeBetterTime()
	{
		btnExit_.IsEnabled = true;
		
		btnExit_.setVisible(true);
		
		btnRestart_.IsEnabled = true;
		
		btnRestart_.setVisible(true);
		
		btnPlay_.IsEnabled = false;
		
		btnPlay_.setVisible(false);
	}

	/// <summary>
	/// Key codes 49 and 36 activate Play; "r" in either case queues Restart on the main thread. Key
	/// repeats are ignored. A true return marks the key as handled; everything else returns false.
	/// </summary>
	public override bool ccKeyDown(NSEvent @event)
	{
		if (@event.keyCode() == 49 || @event.keyCode() == 36)
		{
			if (!@event.IsARepeat)
			{
				btnPlay_.activate();
				return true;
			}
		}
		
		if (NSString.lowercaseString(@event.characters()) == "r")
		{
			if (!@event.IsARepeat)
			{
        XnaTaskQueue.RunOnMainThread(() => btnRestart_.activate());
				return true;
			}
		}
		
		return false;
	}

	public static LevelCompletedLayout node()
	{
		return (LevelCompletedLayout)(new LevelCompletedLayout().init());
	}
}
