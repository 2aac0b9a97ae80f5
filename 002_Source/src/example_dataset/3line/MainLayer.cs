/*
 * Root layer that shows a splash screen, then swaps menu layers in and out of itself and reacts to
 * in-game notifications to leave a level or go to the next one. init registers for the exitToMenu,
 * nextLevel and fadeOut notifications, loads the splash screen and starts a 0.1 second tick that
 * forwards to the game manager. Menu layers are built from CCB files and kept in one field per
 * menu, plus currentMenu_ for whichever menu is on screen. Each menu gets this layer as its
 * delegate, so it can ask the layer to unload it and load the next menu. Around most CCB loads the
 * reader's position multiplier is set for the device and then reset to 1.
 */
using static @global;

public class MainLayer : CCLayer,MainLayerDelegate  {
    /// <summary>
    /// Set only by nextLevel, from the game data's current level ID, and read back through
    /// CurrentLevel and currentLevel().
    /// </summary>
    protected int currentLevel_;
    /// <summary>
    /// The menu now on screen: each load method sets it and each unload method clears it.
    /// unloadCurrentMenu treats null as meaning a game, not a menu, is showing.
    /// </summary>
    protected MenuLayer currentMenu_;
    protected System.Type currentMenuType_;
    protected MainMenu mainMenu_;
    protected LevelSelectionMenu levelSelect_;
    protected PackSelect packSelect_;
    protected MultiplayerMenu multiplayerMenu_;
    /// <summary>
    /// Goes up by one per touches-began event and down by one per touches-ended event, not once per
    /// finger in the set.
    /// </summary>
    protected int numTouches_;
    protected object loadFinishDelegate_;

    /** Returns the current loaded level */
    public int CurrentLevel {
        get { return currentLevel();}
    }

    /** Returns the current loaded level. @since v0.7.2. */
    
    public int currentLevel() {
        return currentLevel_;
    }

    /// <summary>
    /// Builds a new scene with a freshly initialised MainLayer added as a child.
    /// </summary>
    public static CCScene scene() {
        CCScene scene = CCScene.node();
        
        MainLayer layer = MainLayer.node();
        // add layer as a child to scene
        scene.addChild(layer );
        
        // return the scene
        return scene;
    }

    // on "init" you need to initialize your instance
    public override  object init() {
        //////////////////////////////
        // 1. super init first
        if (base.init() != null) {
            // clear color
            NSObject.glClearColor(0.1f,0.1f,0.1f,1.0f);

            // run notifications
            NSNotificationCenter
            .defaultCenter()
            .addObserver(this,new SEL("exitToMenu"),"exitToMenu",null);
            NSNotificationCenter
            .defaultCenter()
            .addObserver(this,new SEL("nextLevel"),"nextLevel",null);
            NSNotificationCenter
            .defaultCenter()
            .addObserver(this,new SEL("fadeOutLayer"),"fadeOut",null);
            
            levelSelect_ = null;
            
                        
            // Device detection has to run before positionMultiplier() is read for the splash
            // screen load.
            Device.setDevice();
            CCBReader.setPositionMultiplier(Device.positionMultiplier());
            
            // load splash screen
            SplashScreen splash_ = (SplashScreen)CCBReader.nodeGraphFromFile("SplashScreen.ccbi");
                        // Reset to 1 right after the load, so later CCB loads that don't set the
                        // multiplier themselves are not scaled.
                        CCBReader.setPositionMultiplier(1.0f);
            this.addChild(splash_);
            splash_.setTarget(this);
            splash_.load();
            
            
            
            // enable touch
            setTouchEnabled(true);
            
            numTouches_ = 0;
            
            // Calls slowUpdate every 0.1 seconds for as long as this layer stays scheduled.
            schedule(new SEL("slowUpdate"),0.1f);
        }
        return this;
    }
    
    public void slowUpdate(float dt) {
        GAMEMANAGER.slowUpdate(dt);
    }
    
    /// <summary>
    /// Preloads the level selection menu into levelSelect_, then shows the main menu. A later
    /// loadLevelSelectionMenu call reuses this instance, because unloadMainMenu leaves levelSelect_
    /// set.
    /// </summary>
    public void loadingFinished() {
        CCBReader.setPositionMultiplier(Device.positionMultiplier());
        levelSelect_ = (LevelSelectionMenu)CCBReader.nodeGraphFromFile("LevelSelection.ccbi");
        CCBReader.setPositionMultiplier(1.0f);
        
        loadMainMenu();
    }


    /// <summary>
    /// Both of these only show or drop the level selection menu.
    /// </summary>
    public void loadMenu() {
        loadLevelSelectionMenu();
    }

    public void unloadMenu() {
        unloadLevelSelectionMenu();
    }
    
    /** Self-explanatory */
    public void unloadCurrentMenu() {
        CCLOG("[UNLOAD] Current Menu: %@",currentMenu_);
        // With a menu showing, the menu is told it is leaving and removed with cleanup, and every
        // cached menu reference is dropped so each menu is rebuilt from its file on the next load.
        // With no menu, a game is assumed to be running, so pending game-class work is flushed
        // before the game is unloaded.
        if(currentMenu_ != null) {
            currentMenu_.willLeaveMenu();
            this.removeChild(currentMenu_,true);
            
            multiplayerMenu_ = null;
            currentMenu_ = null;
            mainMenu_ = null;
            levelSelect_ = null;
            packSelect_ = null;
            multiplayerMenu_ = null;
        } else {
            MANAGER.gameClass().doPendingWork();
            GAMEMANAGER.unloadGame();
        }
    }
    
    /////////////////////////////////////////////////////////////
    //  Main Menu
    /////////////////////////////////////////////////////////////
    
    public void loadMainMenu() {
        // iPad has its own layout file, and this load sets no position multiplier.
        if(Device.workingDevice == eDeviceID.DEVICE_IPAD) {
            mainMenu_ = (MainMenu)CCBReader.nodeGraphFromFile("MainMenu_iPad.ccbi");
        } else {
            mainMenu_ = (MainMenu)CCBReader.nodeGraphFromFile("MainMenu.ccbi");
        }
        
        addChild(mainMenu_);
        // The delegate lets the main menu call unloadMainMenu and the load methods below.
        mainMenu_.setDelegate(this);
        
        CCLOG("[LOAD] Main Menu");
        currentMenu_ = mainMenu_;
    }

    /// <summary>
    /// Every unload method follows the same steps: remove the layer with cleanup, tell it it is
    /// leaving, drop the cached reference so the next load reads the file again, and clear
    /// currentMenu_.
    /// </summary>
    public void unloadMainMenu() {
        this.removeChild(mainMenu_,true);
        mainMenu_.willLeaveMenu();
        
        mainMenu_ = null;
        
        currentMenu_ = null;
        
        CCLOG("[UNLOAD] Main Menu");
    }
    
    /////////////////////////////////////////////////////////////
    //  Multiplayer Menu
    /////////////////////////////////////////////////////////////
    
    public void loadMultiplayerMenu() {
        CCBReader.setPositionMultiplier(Device.positionMultiplier());

        // An instance is reused only while one is still cached. After unloadMultiplayerMenu or
        // unloadCurrentMenu the field is null, so the file is read again.
        if(multiplayerMenu_ == null) {
            multiplayerMenu_ = (MultiplayerMenu)CCBReader.nodeGraphFromFile("MultiplayerMenu.ccbi");
        }
        
        addChild(multiplayerMenu_);
        CCBReader.setPositionMultiplier(1.0f);

        multiplayerMenu_.setDelegate(this);
        multiplayerMenu_.willEnterMenu();
        
        CCLOG("[LOAD] Multiplayer Menu");
        currentMenu_ = multiplayerMenu_;
    }

    public void unloadMultiplayerMenu() {
        CCLOG("multiplayerMenu_===  %@",multiplayerMenu_);
        this.removeChild(multiplayerMenu_,true);
        multiplayerMenu_.willLeaveMenu();
        
        multiplayerMenu_ = null;
        
        currentMenu_ = null;
        
        CCLOG("[UNLOAD] Multiplayer Menu");
    }
    
    /////////////////////////////////////////////////////////////
    //  Pack Selection Menu
    /////////////////////////////////////////////////////////////

    public void loadPackSelectionMenu() {
       CCBReader.setPositionMultiplier(Device.positionMultiplier());
        if(packSelect_ == null) {
            packSelect_ = (PackSelect)CCBReader.nodeGraphFromFile("PackMenu.ccbi");
        }

        
        addChild(packSelect_);
       CCBReader.setPositionMultiplier(1.0f);
        
        packSelect_.setDelegate(this);
        packSelect_.willEnterMenu();
        
        CCLOG("[LOAD] Pack Selection Menu");
        currentMenu_ = packSelect_;
    }
    

    public void unloadPackSelectionMenu() {
        this.removeChild(packSelect_,true);
        packSelect_.willLeaveMenu();
        
        packSelect_ = null;
        
        currentMenu_ = null;
        
        CCLOG("[UNLOAD] Pack Selection Menu");
    }

    /////////////////////////////////////////////////////////////
    //  Level Select Menu
    /////////////////////////////////////////////////////////////

    public void loadLevelSelectionMenu() {
       CCBReader.setPositionMultiplier(Device.positionMultiplier());
        // On the first entry from the main menu, this usually finds the instance that
        // loadingFinished preloaded.
        if(levelSelect_ == null) {
            levelSelect_ = (LevelSelectionMenu)CCBReader.nodeGraphFromFile("LevelSelection.ccbi");
        }

        addChild(levelSelect_);
       CCBReader.setPositionMultiplier(1.0f);
        
        levelSelect_.setDelegate(this);
        levelSelect_.willEnterMenu();
        
        CCLOG("[LOAD] Level Selection Menu");
        currentMenu_ = levelSelect_;
    }

    public void unloadLevelSelectionMenu() {
        this.removeChild(levelSelect_,true);
        levelSelect_.willLeaveMenu();
        
        levelSelect_ = null;
        
        currentMenu_ = null;
        
        CCLOG("[UNLOAD] Level Selection Menu");
    }


    /////////////////////////////////////////////////////////////
    //  Main Layer Properties
    /////////////////////////////////////////////////////////////

    public void fadeOutLayer() {
        // The colour's alpha of 225 is overridden to full opacity before fadeOut, so the fade
        // starts from solid black. The black layer is added after the current children.
        BlackLayer blk = BlackLayer.layerWithColor(new ccColor4B(0,0,0,225));
        blk.setOpacity((byte) 255);
        addChild(blk);
        blk.fadeOut();
    }
    
    /// <summary>
    /// Requires currentMenu_ to be set. ObjectRTTID creates the new menu from the given type, then
    /// it is initialised and told it is entering.
    /// </summary>
    public void switchToMenu(System.Type menu) {
        currentMenu_.removeFromParentAndCleanup(true);
        currentMenu_ = (MenuLayer)((MenuLayer)ObjectRTTID.alloc(menu)).init();
        currentMenu_.willEnterMenu();
        
    }
    
    /// <summary>
    /// Reached from the exitToMenu notification and also directly from nextLevel, which passes a
    /// null notification; the notification is not read. Ghost multiplayer mode returns to the
    /// multiplayer menu, and every other mode returns to level selection.
    /// </summary>
    public void exitToMenu(NSNotification notification) {
        GAMEMANAGER.unloadGame();
        GAMEMANAGER.unloadGameConfig();
        
        if(GameManager.sharedGameManager().gameMode() ==  GameMode.MODE_MP_GHOST) {
            loadMultiplayerMenu();
        } else {
            loadLevelSelectionMenu();
        }
        DISABLE_MULTITOUCH();
    }
    
    public void nextLevel(NSNotification notification) {
        currentLevel_ = GAMEDATA.currentLevelID();
        MANAGER.stopSimulation();
        GAMEMANAGER.clearLevel();
        
        // Example: with current level ID 5, the test 6 < 30 passes, so _hackAutoloadLevel becomes
        // 7 and the game class leaves through the exitToMenu notification, which arrives at
        // exitToMenu above. With ID 29, the test 30 < 30 fails, so the game class is deallocated
        // and exitToMenu is called directly.
        if(currentLevel_ + 1 < 30) {
            LevelSelectionMenu._hackAutoloadLevel = GAMEDATA.currentLevelID()+2;
            
            MANAGER.gameClass().exitToMenu();
            NSNotificationCenter.defaultCenter().postNotificationName("exitToMenu",this,null);
            
            
        } else {
            MANAGER.deallocGameClass();
            exitToMenu(null);
        }
    }

    public override void dealloc() {
       // Removes the three notification registrations made in init.
       NSNotificationCenter.defaultCenter().removeObserver(this);
    }
    
    /////
    public override void ccTouchesBegan(NSSet touches, UIEvent _event) { numTouches_++;}
    public override void ccTouchesEnded(NSSet touches, UIEvent _event) { numTouches_--;}

    /// <summary>
    /// Construct-then-init factory; init returns this.
    /// </summary>
    public static MainLayer node() {
        return (MainLayer)new MainLayer().init();
    }

    /// <summary>
    /// The explicit MainLayerDelegate addChild forwards to the base layer's addChild with the given
    /// z order.
    /// </summary>
    object MainLayerDelegate.addChild(CCNode child, int zOrder) {
        return base.addChild(child, zOrder);
    }

}
