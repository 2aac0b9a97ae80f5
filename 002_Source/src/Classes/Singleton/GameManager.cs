/*
 * Holds one shared, game-wide instance that creates and keeps the multiplayer, notification,
 * popup, condition and social helpers, and it drives loading and unloading of a level. Loading
 * runs as a chain. loadGame stores the caller's delegate and calls
 * loadGameConfigAsyncWithDelegate, which reads the pack config and resources and then requests
 * didLoadGameConfig. didLoadGameConfig calls loadLevel, which loads the world file and finally
 * sends didFinishLoading to the stored delegate. Unloading goes the other way through unloadGame,
 * clearLevel and unloadGameConfig. The current pack and level IDs come from the global GAMEDATA,
 * and most of the work is passed to the global MANAGER.
 */
using CocosSharp;
using CocosDenshion;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;
public class GameManager : NSObject
{
    protected LoadingScreen loadingScreen_;
    /// <summary>
    /// Receives didFinishLoading at the end of loadLevel; loadGame sets it and init clears it.
    /// </summary>
    protected object            loadFinishDelegate_;
    /// <summary>
    /// Cleared in init; nothing else in this class assigns it.
    /// </summary>
    protected object            facebookLoginDelegate_;
    
    protected GameMode gameMode_;
    public GameMode GameMode { get{ return gameMode(); } set{ setGameMode(value); } }
    public GameMode gameMode()
    {
        return gameMode_;
    }
    public void setGameMode(GameMode gameMode)
    {
        gameMode_ = gameMode;
    }
    
    protected MainLayerDelegate            mainLayer_;
    public MainLayerDelegate MainLayer { get{ return mainLayer(); } set{ setMainLayer(value); } }
    public MainLayerDelegate mainLayer()
    {
        return mainLayer_;
    }
    public void setMainLayer(MainLayerDelegate mainLayer)
    {
        mainLayer_ = mainLayer;
    }
    
    protected Facebook            facebook_;
    public Facebook Facebook { get{ return facebook(); } set{ this.setFacebook(value); } }
    public Facebook facebook()
    {
        return facebook_;
    }
    public void setFacebook(Facebook facebook)
    {
        facebook_ = facebook;
    }
    
    protected MultiplayerSystem            multiplayerSystem_;
    /// <summary>
    /// Read-only: multiplayerSystem_ is created once in init and has no setter.
    /// </summary>
    public MultiplayerSystem MultiplayerSystem { get{ return multiplayerSystem(); } }
    public MultiplayerSystem multiplayerSystem()
    {
        return multiplayerSystem_;
    }
    
    protected Notifications            notifications_;
    public Notifications Notifications { get{ return notifications(); } set{ setNotifications(value); } }
    public Notifications notifications()
    {
        return notifications_;
    }
    public void setNotifications(Notifications notifications)
    {
        notifications_ = notifications;
    }
    
    protected NotificationPopupManager notificationPopupManager_;
    public NotificationPopupManager NotificationPopupManager { get{ return notificationPopupManager(); } set{ this.setNotificationPopupManager(value); } }
    public NotificationPopupManager notificationPopupManager()
    {
        return notificationPopupManager_;
    }
    public void setNotificationPopupManager(NotificationPopupManager notificationPopupManager)
    {
        notificationPopupManager_ = notificationPopupManager;
    }
    
    protected BikeRivalsRequestHandler requestHandler_;
    public BikeRivalsRequestHandler RequestHandler { get{ return requestHandler(); } set{ this.setRequestHandler(value); } }
    public BikeRivalsRequestHandler requestHandler()
    {
        return requestHandler_;
    }
    public void setRequestHandler(BikeRivalsRequestHandler requestHandler)
    {
        requestHandler_ = requestHandler;
    }
    
    protected ConditionManager conditionManager_;
    public ConditionManager ConditionManager { get{ return conditionManager(); } set{ setConditionManager(value); } } 
    public ConditionManager conditionManager()
    {
        return conditionManager_;
    }
    public void setConditionManager(ConditionManager conditionManager)
    {
        conditionManager_ = conditionManager;
    }
    
    /// <summary>
    /// Lazily created single instance, shared by sharedGameManager and allocWithZone.
    /// </summary>
    private static GameManager sharedGameManager_;
    [System.Diagnostics.DebuggerStepThrough]
    public static GameManager sharedGameManager()
    {
        // Double-checked locking: the outer test skips the lock once the instance exists, and the
        // inner test stops two threads that both passed the outer test from each creating an
        // instance.
        if(sharedGameManager_ == null) {
            lock(typeof(GameManager)) {
                if(sharedGameManager_ == null) {
                    sharedGameManager_ = (GameManager)(new GameManager()).init();
                }
            }
        }        
        
        return (GameManager)sharedGameManager_;
    }

    /// <summary>
    /// Allocates storage only while no shared instance exists and returns null after that, so a
    /// second allocation never yields another GameManager.
    /// </summary>
    public static object allocWithZone(NSZone zone)
    {
        lock(typeof(GameManager)) {
            if(sharedGameManager_ == null)
            {
                sharedGameManager_ = NSObject.allocWithZone<GameManager>(zone);
                return sharedGameManager_;
            }
        }
        
        return null;
    }
    
    /// <summary>
    /// Copy and retain hand back the same object, retainCount reports int.MaxValue and release does
    /// nothing, so reference counting never frees the shared instance.
    /// </summary>
    public override object copyWithZone(NSZone zone)
    {
        return this;
    }
    
    public object retain()
    {
        return this;
    }
    
    public override int retainCount()
    {
        return int.MaxValue;
    }
    
    public void release()
    {
        // nothing
    }
    
    public object autorelease()
    {
        return this;
    }
    
    public override object init()
    {
        // The helpers are built only when the base init returns an object, so sharedGameManager
        // hands out an instance whose helpers already exist.
        if((GameManager)base.init() != null)
        {
            loadFinishDelegate_ = facebookLoginDelegate_ = null;
            
            WebHandler.InitCredentials();
            
            
            multiplayerSystem_ = new MultiplayerSystem().init<MultiplayerSystem>();
            
            notifications_ = new Notifications().init<Notifications>();
            notificationPopupManager_ = (NotificationPopupManager)(new NotificationPopupManager().init());

            conditionManager_ = new ConditionManager().init<ConditionManager>();
            
            // Condition data is loaded at once, so slowUpdate can update the condition manager
            // without a separate load step.
            conditionManager_.loadData();



          
            // The returned instance is discarded; the call only makes sure the in-app manager
            // singleton exists at startup.
            InAppManager.sharedInAppManager();
          
        }
        return this;
    }
    
    /// <summary>
    /// Stores the current date as the last opened date and saves the game data at once so the value
    /// persists.
    /// </summary>
    public void updateDailyStats()
    {
        var lastStartedDate = @global.GAMEDATA.lastOpenedDate();
        var today = NSDate.date();
        
        @global.GAMEDATA.setLastOpenedDate(today);
        
        @global.GAMEDATA.saveData();
    }
    
    /// <summary>
    /// Kept apart from init, so the social objects exist only after a caller invokes this. The
    /// request handler is handed to the Facebook object so both use one instance, and Game Center
    /// authentication is put off by scheduling test 10 seconds later.
    /// </summary>
    public virtual void initSocial()
    {
        facebook_ = new Facebook().init<Facebook>();
        requestHandler_ = new BikeRivalsRequestHandler().init<BikeRivalsRequestHandler>();
        facebook_.setRequestHandler(requestHandler_);
        
        bool gameCenterAvailable = GameCenter.sharedInstance().gameCenterAvailable();
        @global.CCLOG("isGameCenterAvailable: %d", gameCenterAvailable);
     
        ObjectRTTID.performSelector(this, new SEL("test"), null, 10.0f);
    }
    
    /// <summary>
    /// Second step of the delayed social start: it authenticates the local Game Center user, then
    /// schedules showAchievements 5 seconds later, about 15 seconds after initSocial.
    /// </summary>
    public void test()
    {
        @global.CCLOG("Authenticating GameCenter...");
        
        GameCenter.sharedInstance().authenticateLocalUser();

        ObjectRTTID.performSelector(this, new SEL("showAchievements"), null, 5.0f);
    }
    
    public void showAchievements()
    {
        @global.CCLOG("Showing Achievements");
        GameCenter.sharedInstance().showAchievements();
    }
    
    /// <summary>
    /// conditionManager_ is created in init, so init must have run before this is scheduled.
    /// </summary>
    public void slowUpdate(float dt)
    {       
        conditionManager_.update(dt);
    }
    
    public void showAlertWithTitle(string title, string message, string buttonText)
    {
        // The alert has a single button and no delegate, so the caller cannot observe the tap.
        UIAlertView alert = new UIAlertView().initWithTitle(title, message, (UIAlertViewDelegate)null, buttonText, (string[])null);
        alert.show();
    }
    
    public OutOfGasPopup addOutOfGasPopupToNode(CCNode node)
    {
        // The position multiplier applies only while this CCB file is read and is reset to 1.0
        // afterwards, so later CCB loads are not scaled by it.
        CCBReader.setPositionMultiplier(Device.positionMultiplier());
        
        OutOfGasPopup popup = (OutOfGasPopup)CCBReader.nodeGraphFromFile("OutOfGasPopup.ccbi");
        // Z-order 50 draws the popup above lower-ordered children of the node.
        node.addChild(popup, 50);
        CCBReader.setPositionMultiplier(1.0f);
        
        return popup;
    }
    
    
    
    /// <summary>
    /// Start of the load chain. GameManager passes itself as the config delegate so that it
    /// receives didLoadGameConfig, while the caller's delegate waits for didFinishLoading.
    /// </summary>
    public void loadGame(object @delegate)
    {
        // Remove rootGamelayer - we don't need it here
        @global.MANAGER.detachRootGameLayer();
        
        this.loadFinishDelegate_ = @delegate;
        this.loadGameConfigAsyncWithDelegate(this);
    }
    
    public void loadLevel()
    {
        @global.ENABLE_MULTITOUCH();
        
        // Example: level ID 4 in pack ID 0 logs "Loading level 5". In normal mode it loads
        // "1/1_5.plist" from the device; in dev mode it builds a URL ending in "1/1_4.plist". The
        // dev path uses the raw level ID, while the device path adds one.
        int levelID = @global.GAMEDATA.currentLevelID();
        @global.CCLOG("Loading level %d!", levelID + 1);

        @global.MANAGER.rootGameLayer().showGameLayer();
        
        string fullFilePath;
        var currentPack = (int)@global.GAMEDATA.currentPackID() + 1;
                
        // Dev mode builds a URL under one of two folders, and basic mode picks the simple-map
        // folder; otherwise Device.getFullFilePath resolves the file on the device.
        if(@global.MANAGER.config().devMode())
        {
            // For fast level loading
            if(!@global.MANAGER.config().basicMode())
                fullFilePath = NSString.stringWithFormat("%@%@", "http://devlevels.example/MotoX/Pack",
                    NSString.stringWithFormat("%d/%d_%d.plist",currentPack,currentPack,levelID));
            else
                fullFilePath = NSString.stringWithFormat("%@%@", "http://devlevels.example/MotoX/SimpleMaps/Pack",
                    NSString.stringWithFormat("%d/%d_%d.plist", currentPack, currentPack, levelID));

                @global.CCLOG("[DEV] Loading file: %@", fullFilePath);
        }
        else
        {
            fullFilePath = Device.getFullFilePath(NSString.stringWithFormat("%d/%d_%d.plist", currentPack, currentPack, levelID + 1));
            @global.CCLOG("Loading file: %@", fullFilePath);
        }
        
        FileOperationsIOS.loadWorldFrom(fullFilePath);
        
        // The simulation is started with physics paused, so the loaded world is not stepped until
        // physics is set running elsewhere.
        @global.MANAGER.startSimulation();
        @global.MANAGER.setPhysicsRunning(false);
        ((MainLayer)@global.MANAGER.topLayer()).fadeOutLayer();
        
        // Last step of the chain: tells the delegate stored by loadGame that loading has finished.
        ObjectRTTID.performSelectorOnMainThread(loadFinishDelegate_, new SEL("didFinishLoading"), null, false);
    }
    
    /// <summary>
    /// Runs after the config, physics and resources are loaded; parallax and the game class are
    /// loaded before loadLevel runs.
    /// </summary>
    public void didLoadGameConfig()
    {
        @global.MANAGER.config().loadParallax();
        
        @global.MANAGER.config().loadGameClass();
        
        @global.GAMEDATA.currentLevelID();
        @global.GAMEDATA.currentPackID();
        
        
        this.loadLevel();
    }
    
    /// <summary>
    /// The pack ID counts from zero and the config suffix from one, so pack ID 2 reads
    /// GameConfig_T3.plist.
    /// </summary>
    public void loadGameConfigAsyncWithDelegate(object @delegate)
    {
        // Pack1 = GameConfig_T1.plist
        // Pack2 = GameConfig_T2.plist
        // Pack3 = GameConfig_T3.plist
        var configName = NSString.stringWithFormat("GameConfig_T%d.plist", (int)@global.GAMEDATA.currentPackID() + 1);

        bool didLoadConfig = @global.MANAGER.config().readGameConfig(configName);

        // On failure the chain stops here: didLoadGameConfig is never requested, and the loadGame
        // delegate never receives didFinishLoading.
        if(!didLoadConfig)
        {
            @global.CCLOG("Failed to load game config");
            return;
        }
        
        @global.MANAGER.config().loadPhysics();
        
        // From xCCBs
        @global.MANAGER.resourceManager().loadTextures();
        @global.MANAGER.resourceManager().loadSpriteSheets();
        @global.MANAGER.resourceManager().loadAnimations();
        
        // Passes didLoadGameConfig to the given delegate through performSelectorOnMainThread with
        // the wait flag false.
        ObjectRTTID.performSelectorOnMainThread(@delegate, new SEL("didLoadGameConfig"), null, false);

    }
    
    /// <summary>
    /// Releases the parallax, textures and sprite sheets loaded for the current pack config.
    /// </summary>
    public void unloadGameConfig()
    {
        @global.MANAGER.config().unloadParallax();
        
        // From xCCBs
        @global.MANAGER.resourceManager().unloadTextures();
        @global.MANAGER.resourceManager().unloadSpriteSheets();
    }
    
    public void clearLevel()
    {
        // This also deallocates all physical bodies
        @global.MANAGER.entityManager().clearAllEntities();
        @global.MANAGER.rootGameLayer().unloadTutorial();
    }
    
    /// <summary>
    /// After the simulation stops, clears the level, then releases the game class that
    /// didLoadGameConfig loaded.
    /// </summary>
    public void unloadGame()
    {
        @global.MANAGER.stopSimulation();     // Must be on first place!
        this.clearLevel();
        
        @global.MANAGER.deallocGameClass();
    }
    
    public void facebookLogin(object @delegate)
    {
    }
    
    public void facebookLogout()
    {
    }
    public bool verifyAndSggestReview()
    {
        return false;
    }

    
}
