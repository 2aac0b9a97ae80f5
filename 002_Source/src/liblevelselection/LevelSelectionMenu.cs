/*
 * Runs a horizontally scrolling level-selection screen. init reads the WorldDefinition plist,
 * lines up at most four WorldPanels side by side inside _world, and adds next and previous
 * buttons. Each frame, update loads the panels near the screen and unloads the rest, moves the
 * world while a button is held, and applies decaying fling momentum with an eased bounce at either
 * end, keeping the world x between -_lastX and 0. Touch drags move _world directly and set that
 * momentum. startLevelWithNumber maps a global level number onto a pack of 30 levels, shows a
 * LoadingScreen and only after it has faded in unloads this menu and loads the game.
 */
using System;

public class LevelSelectionMenu : MenuLayer, ButtonDelegate, CCStandardTouchDelegate_optional, CCStandardTouchDelegate
{
	/// <summary>
	/// Holds a global level number to start automatically on the next willEnterMenu. The value -1
	/// means none, and it is reset to -1 when used, so it fires only once.
	/// </summary>
	public static int _hackAutoloadLevel = -1;
	
	protected NSMutableArray _worldPanels;
	
	protected CCNode _scissorNode;
	protected CCNode _world;
	
	protected BasicButton nextButton_;
	protected BasicButton prevButton_;

	/// <summary>
	/// True between touch begin and touch end or cancel. While it is set, update skips momentum
	/// scrolling.
	/// </summary>
	protected bool dragging_ = false;
	
	protected CGPoint lastPosition_;
	protected CGPoint beginPosition_;
	
	/// <summary>
	/// Scroll per frame in points, taken from the last drag step. update subtracts it from the
	/// world x and decays it.
	/// </summary>
	protected float scrollSpeed_;
	
	protected float startScrollerPos_;
	
	protected float startDistance_;
	
	protected float scrollerWidth_;
	
	/// <summary>
	/// Running counter handed out by getNextLevelIndex and advanced by reserveIndexes.
	/// </summary>
	protected int _lvlIndex;
	protected int _levelNumber;
	
	/// <summary>
	/// Position where loadWorldWithInfo places the next WorldPanel.
	/// </summary>
	protected CGPoint _worldPos;
	
	protected NSData _levelDotData;
	
	protected LevelDetail _levelDetail;

	protected float _lastX;
	
	protected GasTankMenu gasTankMenu_;
	protected ChangeBikeMenu bikeMenu_;
	
	protected NSMutableDictionary /* <NSNumber, LevelFriend> */_friendMarkers;
	
	protected LevelFriend _me;
	
	protected RequestsPopup _popup;
	
	private LoadingScreen _loadingScreen;
	
	protected MenuItem menuItemBack_;
	
	protected bool inputEnabled_;
	
	/// <summary>
	/// Single.Epsilon marks that no position has been saved. onExit stores the world x here and
	/// prepareSocialStuff restores it, so a new menu reopens where the last one was left.
	/// </summary>
	private static float savedWorldPositionX = Single.Epsilon; 
	
	
	
	
	public override object init()
	{
		if (base.init() != null)
		{
			_world = (CCNode)((CCNode)new CCNode()).init();
			
			_friendMarkers = (new NSMutableDictionary()).init();
			
			base.addChild(_world);
			
			string packpath = NSBundle.mainBundle().pathForResource("WorldDefinition", "plist", null);
			
			_worldPos = CGPoint.Zero;
			
			_worldPanels = new NSMutableArray().init();
			
			
			string lbpath = CCFileUtils.sharedFileUtils().fullPathForFilename("LevelButton.ccbi");
			_levelDotData = (NSData)new NSData().initWithContentsOfFile(lbpath);
			
			
			NSArray packArray = NSArray.arrayWithContentsOfFile(packpath);
			
			if (packArray != null)
			{
				foreach (NSDictionary pack in packArray)
				{
					loadWorldWithInfo(pack);
					
					if (_worldPanels.count() >= 4)
					{
						//Too many objects cause a bug, 
						//safety measure just in case
						break;
					}
				}
			}
			
			CGSize csize = Device.getScreenSize();
			
			_scissorNode = (CCNode)CCNode.node();
			
			float padding = 0;
			
			_scissorNode.ContentSize = new CGSize(csize.width + padding, csize.height);
			
			_scissorNode.Position = new CGPoint(-padding * 0.5f, 0);
			_scissorNode.AnchorPoint = CGPoint.Zero;
			
			scheduleUpdate();
			TouchEnabled = true;
			
			
			_lvlIndex = 0;
			
			// This needs at least two panels. The value kept is the second-to-last panel's x.
			_lastX = ((WorldPanel)_worldPanels.objectAtIndex(_worldPanels.count()-1)).Position.x;
			_lastX = ((WorldPanel)_worldPanels.objectAtIndex(_worldPanels.count()-2)).Position.x;
			_lastX -= 103.0f; //magic number, but seems to be the right size of the hills and the bike
			
			showTopBar();
			
			
			// These observers are removed again in dealloc.
			NSNotificationCenter.defaultCenter().addObserver(this, new SEL("removeOldLevelDetail"), "LEVEL_DETAIL_HIDDEN", null);
			NSNotificationCenter.defaultCenter().addObserver(this, new SEL("requestPopupClosed"), "REQUEST_POPUP_CLOSED", null);
			
			
			_me = null;
			
			inputEnabled_ = true;
			
			CCSprite myBrand = CCSprite.spriteWithFile("norronor.png");
			
			myBrand.Position = new CGPoint(5, @global.MANAGER.getScreenSize().height - 5);
			myBrand.AnchorPoint = new CGPoint(0, 1);
			
			addChild(myBrand);
			
			// The next button sits at the right edge and the previous button at the left, both
			// centred vertically.
			nextButton_ = MakeButton(@"ButtonBigOrange.png", 1, 0.5f, new SEL(@"pressNext"), false);
			prevButton_ = MakeButton(@"ButtonBigOrange.png", 0, 0.5f, new SEL(@"pressPrev"), true);
			
			
			nextButton_.PlayClickSound = false;
			prevButton_.PlayClickSound = false;
			
			CCPriorityMenu buttonMenu = CCPriorityMenu.menuWithItems(nextButton_, prevButton_);
			buttonMenu.Position = new CGPoint(0, 0);
			
			
			
			addChild(buttonMenu);
			
		}
		return this;
	}
	
	
	private BasicButton MakeButton(string spriteName, float anchorx, float anchory, SEL selector, bool flipArrow)
	{
		CCSprite buttonSprite = CCSprite.spriteWithSpriteFrameName(spriteName);
		buttonSprite.Rotation = 90;
		buttonSprite.Position = new CGPoint(0, buttonSprite.ContentSize.width / 2);
		
		BasicButton b = (BasicButton)((CCMenuItemSprite)BasicButton.node()).initFromNormalSprite(buttonSprite, null, null, this, selector);
		
		b.addImage(buttonSprite);
		
		// The sprite is rotated 90 degrees, so the button's content size swaps its halves: half
		// the texture height becomes the width and half the texture width becomes the height.
		float width = buttonSprite.TextureRect.size.width / 2;
		float height = buttonSprite.TextureRect.size.height / 2;
		
		b.setContentSize(new CGSize(height, width));
		
		buttonSprite.Scale = 0.5f;
		
		// anchorx 1 gives screen width minus 0.6 * height, and anchorx 0 gives 0.6 * height,
		// pulling the button inward from the edge. anchory 0.5 adds nothing, so the button is
		// centred vertically. For example, a texture 200 high puts the next button 60 points from
		// the right edge.
		b.Position = 
			new CGPoint(anchorx * @global.MANAGER.getScreenSize().width + ((1.0f - 2.0f*anchorx) * 0.6f * height), 
			            anchory * @global.MANAGER.getScreenSize().height + ((1.0f - 2.0f*anchory) * 0.6f * width));
		
		b.IsEnabled = true;
		
		addButton(b);
		
		CCSprite arrow1 = CCSprite.spriteWithSpriteFrameName("btn_play.png");
		arrow1.Scale = 0.5f;
		arrow1.Position = new CGPoint(25, 48);
		arrow1.FlipX = flipArrow;
		b.addChild(arrow1);
		b.addImage(arrow1);
		
		return b;
	}
	
	
	
	public void pressNext()
	{
		
	}
	
	public void pressPrev()
	{
		
	}
	
	public void MouseMove(UITouch touch)
	{
		// Colours each level dot's marker blue while the pointer is over its menu item and red
		// otherwise. It is registered in onEnter and removed in onExit.
		foreach(WorldPanel panel in _worldPanels) {
			foreach(LevelDot dot in panel.Dots) {
				MCMenuPassTouch menu = dot.Menu;
				CCMenuItem menuitem = menu.itemForTouch(touch);
				
				if (menuitem != null) {
					
					dot.Marker.Color = new ccColor3B(0, 128, 255);
					
				} else {
					
					dot.Marker.Color = ccColor3B.ccRED;
					
				}
			}
		}
	}
	
	public override void onExit()
	{
		savedWorldPositionX = _world.Position.x;
		XNAGlue.MouseMoveHandler -= MouseMove;
		base.onExit();
	}
	
	public override void dealloc()
	{
		
		
		if (_levelDetail != null)
		{
			_levelDetail.removeFromParentAndCleanup(true);
			_levelDetail = null;
		}
		
		NSNotificationCenter.defaultCenter().removeObserver(this);
		
		
		_friendMarkers = null;
		_levelDotData = null;
		_popup = null;
		
	}
	
	public void didLoadFromCCB()
	{
		// Detaches both menus without cleanup, so both must be set by the time this runs.
		gasTankMenu_.removeFromParentAndCleanup(false);
		bikeMenu_.removeFromParentAndCleanup(false);
		
	}
	
	
	public override void onEnter()
	{
		base.onEnter();
		XNAGlue.MouseMoveHandler += MouseMove;
	}
	
	public override void willEnterMenu()
	{
		base.willEnterMenu();
		// The menu is hidden before the level starts, so it is not drawn while the loading screen
		// comes up.
		if (_hackAutoloadLevel >= 0)
		{
			int hlvl = _hackAutoloadLevel;
			_hackAutoloadLevel = -1;
			Visible = false;
			startLevelWithNumber(NSNumber.numberWithInt(hlvl));
		}
	}
	
	
	//line-to-line intersection optmized for collision where lines are not moving backwards
	public bool lineX1(float x1, float x2, float x3, float x4)
	{
		// Given x1 <= x2 and x3 <= x4, the four cases together return true exactly when the ranges
		// [x1, x2] and [x3, x4] overlap. For example, a screen of 0 to 1024 and a panel range of
		// 1100 to 2100 give false.
		if ((x1 <= x3 && x3 <= x2 && x4 >= x1 && x2 >= x4) || // second line is wider, first one is inside it
		    (x1 <= x3 && x3 <= x2 && x4 >= x1 && x2 <= x4) || //first line is wider
		    (x3 <= x1 && x3 <= x2 && x4 >= x1 && x2 >= x4) || //second line is wider, beggining of first is inside second
		    (x3 <= x1 && x3 <= x2 && x4 >= x1 && x2 <= x4))
		{
			return true;
		}
		return false;
	}
	
	
	public override void update (float delta)
	{
		CGSize winSize = CCDirector.sharedDirector().winSize();
		
		float left = 0;
		float right = winSize.width;
		
		float padding = 300;
		
		if (_worldPanels != null)
		{
			foreach(WorldPanel w in _worldPanels)
			{
				CGPoint temp = NSObject.ccpAdd(w.Position, _world.Position);
				
				// The range starts 300 points left of the panel and ends at its right edge, so a
				// panel loads shortly before it scrolls in from the right. For example, a panel at
				// screen x 1200 in a 1024-wide window gives 900 to its right edge, which overlaps,
				// so it loads.
				float lwp = temp.x - padding;
				float rwp = lwp + w.ContentSize.width + padding;
				
				if (lineX1(left, right, lwp, rwp))
				{
					w.load();
				}
				else
				{
					w.unload();
				}
				
			}
			
		}
		
		if (_me == null)
		{
			createMyPointer();
		}
		
		float speed = 300;
		// Holding a button scrolls 300 points per second, clamped to the same 0 to -_lastX range
		// used elsewhere.
		if (nextButton_.IsSelected)
		{
			float move = _world.Position.x - speed * delta;
			if (move < - _lastX)
			move = -_lastX;
			_world.Position = new CGPoint(move, _world.Position.y);
		}
		
		if (prevButton_.IsSelected)
		{
			float move = _world.Position.x + speed * delta;
			if (move > 0)
			move = 0;
			_world.Position = new CGPoint(move, _world.Position.y);
		}
		
		if (dragging_)
		return;
		
		// Momentum runs only when no action is moving the world, so it does not fight the eased
		// bounce.
		if (_world.numberOfRunningActions() == 0)
		{
			// Speed loses an eighth each frame: 16 becomes 14, then 12.25, tending toward zero.
			scrollSpeed_ -= scrollSpeed_ / 8;
			
			_world.Position = new CGPoint(_world.Position.x - scrollSpeed_, _world.Position.y);
			
			float minx = -_lastX;
			
			// Overshooting either end stops momentum and eases the world back to that limit.
			if (_world.Position.x > 0)
			{
				scrollSpeed_ = 0;
				scrollBackToBegin();
			}
			else if (_world.Position.x < minx)
			{
				scrollSpeed_ = 0;
				scrollBackToEnd();
			}
		}
		
		// _me is null only until prepareSocialStuff first runs, so the saved position is restored
		// once, on the first frame that is not dragging.
		if (_me == null)
		{
			prepareSocialStuff();
		}
	}
	
	public CGPoint capPositionToLimits(CGPoint pos) {
		
		// With no panels, the position is returned unchanged.
		if (_worldPanels.count() == 0)
		{
			return pos;
		}
		
		float minScrollerX = pos.x;
		
		if (pos.x > 0) 
		{
			pos.x = 0;
		}
		
		if (pos.x < -_lastX) 
		{
			pos.x = -_lastX;
		}
		
		if (pos.x > 25) 
		{
			minScrollerX = 25;
		}
		
		return new CGPoint(minScrollerX, _world.Position.y);
	}
	
	public override void ccTouchesBegan(NSSet touches, UIEvent @event)
	{
		if (!inputEnabled_) return;
		
		// Stops any running bounce so the finger takes control at once.
		_world.stopAllActions();
		
		dragging_ = true;
		UITouch touch = (UITouch)touches.anyObject();
		CGPoint beginningLocation = touch.locationInView(touch.view());
		beginningLocation = CCDirector.sharedDirector().convertToGL(beginningLocation);
		
		
		lastPosition_ = beginningLocation;
		beginPosition_ = beginningLocation;
		
		scrollSpeed_ = 0;
		
		
		if (_levelDetail != null)
		{
			_levelDetail.close();
		}
		
	}
	
	
	public override void ccTouchesMoved(NSSet touches, UIEvent @event)
	{
		if (!inputEnabled_) return;
		UITouch touch = (UITouch)touches.anyObject();
		CGPoint location = touch.locationInView(touch.view());
		location = CCDirector.sharedDirector().convertToGL(location);
		
		// This is positive when the finger moves left. The world moves by the same amount, and the
		// last step becomes the fling speed that update keeps applying after release.
		float locationDiff = lastPosition_.x - location.x;
		
		_world.Position = capPositionToLimits(new CGPoint(_world.Position.x - locationDiff, _world.Position.y));
		
		
		lastPosition_ = location;
		
		scrollSpeed_ = locationDiff;
		
	}
	
	public override void ccTouchesCancelled(NSSet touches, UIEvent @event)
	{
		// Clears dragging even while input is disabled, so momentum can resume.
		dragging_ = false;
	}
	
	
	public override void ccTouchesEnded(NSSet touches, UIEvent @event)
	{
		if (!inputEnabled_) return;
		dragging_ = false;
	}
	
	
	public void scrollBackToBegin()
	{
		// Ease-back-out overshoots slightly before settling at the limit over 0.25 seconds.
		_world.runAction(CCEaseBackOut.actionWithAction(CCMoveTo.actionWithDuration(0.25f, new CGPoint(0, _world.Position.y))));
	}
	
	public void scrollBackToEnd()
	{
		_world.runAction(CCEaseBackOut.actionWithAction(CCMoveTo.actionWithDuration(0.25f, new CGPoint(-_lastX, _world.Position.y))));
	}
	
	
	/// <summary>
	/// lvlIndex counts dots across all panels, and getWorldPanelForIndex must find a panel for it.
	/// </summary>
	public void centerOnLevelWithIndex(int lvlIndex)
	{
		WorldPanel wpanel = getWorldPanelForIndex(lvlIndex);
		CGPoint point = wpanel.getPositionOfDotWithIndex(lvlIndex);
		
		point = NSObject.ccpAdd(point, wpanel.Position);
		
		CGSize winSize = CCDirector.sharedDirector().winSize();
		
		// Scrolls so the dot sits mid-window but never past the start. A dot at x 1500 in a
		// 1024-wide window gives a world x of -988, while a dot at 300 gives 0. The -_lastX limit
		// is not applied here.
		float centerx = point.x - winSize.width * 0.5f;
		centerx = centerx > 0 ? centerx : 0;
		centerx = -centerx;
		
		_world.Position = new CGPoint(centerx, _world.Position.y);
	}
	
	public void btnExit()
	{
		@global.CCLOG("Back Clicked!");
		@global.MANAGER.soundManager().playSound("/Menu/Click", 1.0f);
		
		if (_levelDetail != null)
		{
			_levelDetail.close();
			_levelDetail.removeFromParentAndCleanup(true);
			_levelDetail = null;
		}
		
		delegate_.unloadLevelSelectionMenu();
		
		@global.GAMEMANAGER.unloadGameConfig();
		
		delegate_.loadMainMenu();
	}
	
	
	//after this one invokes the delegate with the loaded scene
	public void didFinishLoading()
	{
		//remove the loadingScreen
		_loadingScreen.removeFromParentAndCleanup(true);
		_loadingScreen = null;
	}
	
	
	public void startLevelWithNumber(NSNumber levelNum)
	{
		// levelNum is one-based and global, and packs hold 30 levels. For example, 47 gives pack
		// index 1 and in-pack index 16, the 17th level of the second pack.
		_levelNumber = ((NSNumber)levelNum).intValue();
		
		// If consumeBar returns false, no gas is left and the level is not started.
		if (@global.GAMEDATA.consumeBar()) 
		{
			//setup the current pack, so we can configure the levels
			int packIndex = (_levelNumber - 1) / 30;
			
			
			@global.GAMEDATA.setCurrentPackByID((PackID)packIndex);
			
			//seting the current level on the manager
			@global.GAMEDATA.setCurrentLevel((LevelInfo)@global.GAMEDATA.currentPack().levels().objectAtIndex((_levelNumber - 1) % 30));
			
			
			_loadingScreen = LoadingScreen.node();
			// The loading screen goes on the delegate at z-order 10. Only when its fade-in has
			// finished does the handler unload this menu and start loading the game, with this
			// menu as the target.
			delegate_.addChild(_loadingScreen, 10);
			_loadingScreen.LoadScreenDisplayedHandler = delegate {
				
				delegate_.unloadCurrentMenu();
				
				@global.GAMEMANAGER.loadGame(this);
			};
			
			_loadingScreen.displayLoadingScreen();
			removeOldLevelDetail();
		}
		else
		{
			//no gas left, show popup!
			@global.GAMEMANAGER.addOutOfGasPopupToNode(this);
		}
	}
	
	
	
	public void loadWorldWithInfo(NSDictionary worldInfo)
	{
		// Each panel starts one point left of the previous panel's right edge, so 1000-wide panels
		// sit at 0, 999 and 1998.
		WorldPanel wpanel = (WorldPanel)new WorldPanel().initWithInfo(worldInfo, this);
		wpanel.Position = _worldPos;
		
		_worldPos = new CGPoint(_worldPos.x + wpanel.ContentSize.width - 1, _worldPos.y);
		
		_world.addChild(wpanel);
		
		_worldPanels.addObject(wpanel);
		
	}
	
	public void removeOldLevelDetail()
	{
		if (_levelDetail != null)
		{
			_levelDetail.removeFromParentAndCleanup(true);
			_levelDetail = null;
		}
		
		showTopBar();
	}
	
	public void requestPopupClosed()
	{
		_popup = null;
	}
	
	public void setLevelDetail(LevelDetail lvlDetail)
	{
		// Ignored while a request popup is open or input is disabled. Otherwise the previous
		// detail is removed first, so only one is shown at a time.
		if (!canTouch())
		{
			return;
		}
		
		removeOldLevelDetail();
		
		_levelDetail = lvlDetail;
		
		
		addChild(_levelDetail);
		
		
		// Only the bike menu is hidden. showTopBar, called from removeOldLevelDetail, brings it
		// back.
		hideTopBar();
		
	}
	
	public static int packLevelNumberFromGlobalLevelNumber(int index)
	{
		// Integer division already floors for positive numbers. For example, 47 gives pack 1 and
		// level 17, and 30 gives pack 0 and level 30, so the result is one-based within the pack.
		int packi = StdC.floor((index - 1) / 30);
		
		int level =  index - 30 * packi;
		
		return level;
	}
	
	
	public int getNextLevelIndex()
	{
		// Increments before returning, so right after init the first index handed out is 1.
		_lvlIndex++;
		return _lvlIndex;
	}
	
	public void reserveIndexes(int count)
	{
		_lvlIndex += count;
	}
	
	
	
	
	public NSData getLevelDotData()
	{
		return _levelDotData;
	}
	
	
	public void showTopBar()
	{
		if (gasTankMenu_ != null)
		gasTankMenu_.Visible = true;
		
		
		
		if (bikeMenu_ != null)
		bikeMenu_.Visible = true;
	}
	
	public void hideTopBar()
	{
		
		
		if (bikeMenu_ != null)
		bikeMenu_.Visible = false;
	}
	
	public override void enableAllButtons()
	{
		inputEnabled_ = true;
		
		if (gasTankMenu_ != null)
		gasTankMenu_.enableAllButtons();
		
		if (bikeMenu_ != null)
		bikeMenu_.enableAllButtons();
		
		
		
		setTouchEnabled(true);
		// menuItemBack_ is used without a null check, so it must be set before this is called.
		menuItemBack_.setIsEnabled(true);
		
		// Only panels that are currently loaded have their dots toggled.
		if (_worldPanels != null)
		foreach(WorldPanel w in _worldPanels)
		if (w.isLoaded())
		w.enableDots();
	}
	
	public override void disableAllButtons()
	{
		inputEnabled_ = false;
		
		if (gasTankMenu_ != null)
		gasTankMenu_.disableAllButtons();
		
		if (bikeMenu_ != null)
		bikeMenu_.disableAllButtons();
		
		setTouchEnabled(false);
		menuItemBack_.setIsEnabled(false);
		
		if (_worldPanels != null)
		foreach(WorldPanel w in _worldPanels)
		if (w.isLoaded())
		w.disableDots();
		
	}
	
	public void prepareSocialStuff()
	{
		_me = (LevelFriend)((LevelFriend)new LevelFriend()).init();
		
		// Restores the position saved on exit, if there is one.
		if (savedWorldPositionX != Single.Epsilon) 
		{
			_world.Position = new CGPoint(savedWorldPositionX, _world.Position.y); 
		}
		
		
	}
	
	public void createMyPointer()
	{
		
	}
	
	public WorldPanel getWorldPanelForIndex(int index)
	{
		int previousDots = 0;
		
		if (_worldPanels != null)
		{
			foreach(WorldPanel w in _worldPanels)
			{
				// Keeps a running total of dots. With two 30-dot panels, index 29 returns the
				// first panel, 30 returns the second, and 60 or more returns null.
				previousDots += w.getDotCount();
				
				if (previousDots > index)
				{
					return w;
				}
			}
		}
		return null;
	}
	
	public bool canTouch()
	{
		// Touch is allowed only when no request popup is open and input is enabled.
		return _popup == null && inputEnabled_;
	}
	
	
	public void buttonSelected(CCMenuItem a)
	{
		
	}
	
	public void buttonClicked(CCMenuItem a)
	{
		
	}
	
	public void buttonUnselected(CCMenuItem a)
	{
		
	}
	
	
	public static LevelSelectionMenu node()
	{
		return (LevelSelectionMenu)((LevelSelectionMenu)new LevelSelectionMenu()).init();
	}
	
}
