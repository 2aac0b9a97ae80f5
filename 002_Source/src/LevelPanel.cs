/// <summary>
/// Builds one framed page of fifteen level buttons for the current pack, starting at the level
/// offset in baseLevel_. loadButtons adds four black frame sprites, a black layer filling the
/// frame's interior and a menu holding the buttons. It also collects the buttons in buttonArray_ so
/// the other methods can enable or disable them or clear their delegates as a group. Those methods
/// do nothing until loadButtons has run. sLevelPanel and node each create and initialise a panel.
/// </summary>
public class LevelPanel : CCLayer
{

	public const int MAX_LEVELS_PER_PACK = 15;
	public const int MAX_LEVELS_PER_LINE = 5;

	public const float LEVEL_BUTTONS_SPACE_X = 30.0f;
	public const float LEVEL_BUTTONS_SPACE_Y = 50.0f;


	protected NSMutableArray buttonArray_;

	/// <summary>
	/// Set this before loadButtons: levels are read from this offset, and the buttons are numbered
	/// from it plus one.
	/// </summary>
	protected int baseLevel_;

	public int BaseLevel
	{
		get { return baseLevel(); }
		set { setBaseLevel(value); }
	}

	public int baseLevel()
	{
		return baseLevel_;
	}
	public void setBaseLevel(int baseLevel)
	{
		
		baseLevel_ = baseLevel;
	}

    public static object sLevelPanel()
	{
        return (new LevelPanel()).init();
    }

	/// <summary>
	/// When base initialisation succeeds, the panel starts at offset 0, which is the first fifteen
	/// levels of the current pack.
	/// </summary>
	public override object init()
	{
		if (base.init() != null)
		{
			baseLevel_ = 0;
		}
		return this;
	}
	
	public void loadButtons( ButtonDelegate @delegate ) 
	{
		CCSprite frameSideL = CCSprite.spriteWithSpriteFrameName("frame_side.png");
		CCSprite frameSideR = CCSprite.spriteWithSpriteFrameName("frame_side.png");
		CCSprite frameTop = CCSprite.spriteWithSpriteFrameName("frame_top.png");
		CCSprite frameBot = CCSprite.spriteWithSpriteFrameName("frame_top.png");
		
		ccColor3B blackColor = new ccColor3B(0, 0, 0);
		frameSideL.Color = blackColor;
		frameSideR.Color = blackColor;
		frameTop.Color = blackColor;
		frameBot.Color = blackColor;
		frameSideL.Opacity = 255;
		frameSideR.Opacity = 255;
		frameTop.Opacity = 255;
		frameBot.Opacity = 255;
		
		// The side pieces are anchored near their inner edge, with the right one flipped, so they
		// sit just outside the top bar's half-width. The top piece hangs down from its anchor and
		// the bottom one rises from its anchor, so both stay within the sides' height.
		frameSideL.AnchorPoint = new CGPoint(0.995f, 0.5f);
		frameSideR.AnchorPoint = new CGPoint(0.005f, 0.5f);
		frameTop.AnchorPoint = new CGPoint(0.5f, 1.0f);
		frameBot.AnchorPoint = new CGPoint(0.5f, 0.0f);
		frameSideR.setFlipX(true);
		frameTop.setFlipY(true);
		
		frameSideL.Position = new CGPoint(-frameTop.TextureRect.size.width / 2, 0);
		frameSideR.Position = new CGPoint( frameTop.TextureRect.size.width / 2, 0);
		frameTop.Position = new CGPoint(0, frameSideL.TextureRect.size.height/2);
		frameBot.Position = new CGPoint(0, -frameSideL.TextureRect.size.height/2);
		
		addChild(frameSideL);
		addChild(frameSideR);
		addChild(frameTop);
		addChild(frameBot);
		
		CCLayerColor scissorLayer = CCLayerColor.layerWithColor(new ccColor4B( 0, 0, 0, 255 ));
		// The interior height is the side height minus both bars, so the black layer fills only
		// the space between the top and bottom pieces.
		CGSize csize = new CGSize(frameTop.TextureRect.size.width,
		                          frameSideL.TextureRect.size.height - frameTop.TextureRect.size.height*2);
		scissorLayer.ContentSize = csize;
		scissorLayer.AnchorPoint = new CGPoint(0.5f, 0.5f);
		scissorLayer.Position = new CGPoint(-csize.width/2, -csize.height / 2);
		addChild(scissorLayer);
		
		CCMenu menu = CCMenu.menuWithItems(null);
		addChild(menu);
		// The 20-point lift is divided by the content scale factor so it keeps the same on-screen
		// distance on high-resolution screens.
		menu.setPosition(new CGPoint(0, 20.0f / CCDirector.sharedDirector().contentScaleFactor()));
		
		
		buttonArray_ = (new NSMutableArray()).init();
		
		int row = 0;
		int MAX_ROWS = 3;
		
		for(int i = 0; i < MAX_LEVELS_PER_PACK; i++)
		{
			row = i / MAX_LEVELS_PER_LINE;
			// For a non-negative i this is i modulo 5, the column. The row is i / 5, so the
			// fifteen buttons form three rows of five.
			int middle = (int)StdC.fmodf(i, MAX_LEVELS_PER_LINE);
			
			LevelButton button = LevelButton.button();
			
			// The current pack must hold at least baseLevel_ + 15 levels. Button numbers are
			// one-based, so with baseLevel_ 15 the buttons show 16 to 30.
			LevelInfo lvlInfo = (LevelInfo)@global.GAMEDATA.currentPack().levels().objectAtIndex(i + baseLevel_);
			
			button.updateStars(lvlInfo.Stars);
			
			button.setDelegate(@delegate);
			
			
			
			menu.addChild(button);
			button.setLevelNumber(i + 1 + baseLevel_);
			buttonArray_.addObject(button);
			
			
			float padding_x = LEVEL_BUTTONS_SPACE_X / CCDirector.sharedDirector().contentScaleFactor();
			float padding_y = LEVEL_BUTTONS_SPACE_Y / CCDirector.sharedDirector().contentScaleFactor();
			
			CCSprite teste = CCSprite.spriteWithSpriteFrameName("bg_level.png");
			
			CGSize levelSize = new CGSize(teste.textureRect().size.width, teste.textureRect().size.height);
			
			float width = (levelSize.width * MAX_LEVELS_PER_LINE) + padding_x * (MAX_LEVELS_PER_LINE - 1);
			float height = (levelSize.height * MAX_ROWS) + padding_y * (MAX_ROWS - 1);
			
			// Example with a 100 by 80 bg_level sprite at scale 1: width is 620 and height is 340.
			// For i = 7 (row 1, column 2), x = -310 + 260 + 50 = 0 and y = 170 - 130 - 40 = 0, so
			// the middle button lands on the panel origin.
			CGPoint pos = new CGPoint (-(width/2) + (middle*(levelSize.width + padding_x)) + levelSize.width/2, height/2 - (row *(levelSize.height + padding_y)) - levelSize.height/2);
			
			button.setPosition(pos);
			
			@global.CCLOG("Button %d is at X: %f Y: %f", i+1, pos.x, pos.y);
			
		}
	}
	
	
	public void disableButtons()
	{
		if (buttonArray_ != null)
		{
			foreach (LevelButton item in buttonArray_)
			{
				((CCMenuItem)item).setIsEnabled(false);
			}
		}
	}
	
	
	public void enableButtons()
	{
		
		if (buttonArray_ != null)
		{
			foreach (LevelButton item in buttonArray_)
			{
				((CCMenuItem)item).setIsEnabled(true);
			}
		}
	}

	public void removeDelegates()
	{
		if (buttonArray_ != null)
		{
			foreach (LevelButton item in buttonArray_)
			{
				item.setDelegate(null);
			}
		}
	}
	
	
	public static LevelPanel node()
	{
		return (LevelPanel)((LevelPanel)new LevelPanel()).init();
	}
}
