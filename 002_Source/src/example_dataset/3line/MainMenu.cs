/*
 * Main menu layer: it positions and wires the buttons and sprites held in its fields, adds the
 * external store badges and an award sprite, and runs a one-time intro. Until the first touch in
 * the process, a pulsing tap-to-continue prompt is shown. That touch fades the prompt, plays a
 * boom sound and triggers playMainAnimation, which fades the extra buttons in, runs the intro
 * animation sequence and, after 0.7 seconds, starts a half-second screen shake that also starts
 * the music once. Button callbacks set the game mode and ask the MainLayer delegate to unload this
 * menu and load the next one, possibly after a Facebook login. Other buttons open popups that
 * disable all buttons while shown.
 */
using static @global;

public class MainMenu : MenuLayer
{
    /** El objeto "rueda" en el menu principal*/
    CCNode bikerWheel_;
    /** El contenedor del piloto */
    CCNode riderPositionController_;
    
    // Intro sprites
    CCSprite tapToContinueLabel_;
    CCSprite dirtSprite_;
    CCSprite billboardSprite_;

    CCMenuItemSprite norronorButton_;
    CCMenuItemSprite appstoreButton_;
    CCMenuItemSprite googleplayButton_;
    
    CCSprite awardSprite_;

    // Los sprites que forman cada boton
    CCSprite wheelFront_;
    CCSprite wheelBack_;
    CCSprite spritePlay_;
    CCSprite spriteStore_;
    CCSprite spriteOptions_;
    CCSprite spriteCredits_;

    CCSprite spriteMultiplayer_;
    // Los baboton
    BasicButton menuItemPlay_;
    BasicButton menuItemStore_;
    BasicButton menuItemOptions_;
    BasicButton menuItemCredits_;
	BasicButton menuItemMultiplayer_;

    
    // Store
    ShopPopup shopPopup_;
    
    /// <summary>
    /// Seconds of shake left and its peak amplitude. makeShake sets them and shake uses them up.
    /// </summary>
    float shakeRemainingTime_ = 0.0f;
    float shakePower_ = 0.0f;

    /// <summary>
    /// Selector that facebookDidLogin runs once a login started in pressPlay succeeds.
    /// </summary>
    SEL _menuToLoad;
    
    /// <summary>
    /// Static, so makeShake starts the music at most once per process, however many times the menu
    /// is rebuilt.
    /// </summary>
    static bool doneMusicStartHack = false;

    /// <summary>
    /// Every sprite and button field used here must be set before this runs. On retina iPhone the
    /// rider container moves 30 points left and the billboard shrinks to 96%.
    /// </summary>
    public void didLoadFromCCB() {
        // Reposition
        CGPoint p = riderPositionController_.Position;
        if(Device.workingDevice == eDeviceID.DEVICE_IPHONERETINA) {
            p = new CGPoint(p.x-30,p.y);
            billboardSprite_.Scale = 0.96f;
        }
        riderPositionController_.Position = p;
        
        // Load buttons
        menuItemPlay_.addImage(spritePlay_);
        menuItemPlay_.setContentSize(spritePlay_.TextureRect.size);
        
        menuItemStore_.addImage(spriteStore_);
        menuItemStore_.setContentSize(spriteStore_.TextureRect.size);
        
        menuItemOptions_.addImage(spriteOptions_);
        menuItemOptions_.setContentSize(spriteOptions_.TextureRect.size);
        
        menuItemCredits_.addImage(spriteCredits_);
        menuItemCredits_.setContentSize(spriteCredits_.TextureRect.size);

        menuItemMultiplayer_.addImage(spriteMultiplayer_);
        menuItemMultiplayer_.setContentSize(spriteMultiplayer_.TextureRect.size);
        
        // Buttons
        
        addButton(menuItemPlay_);
        addButton(menuItemMultiplayer_);
        addButton(menuItemStore_);
        addButton(menuItemOptions_);
        addButton(menuItemCredits_);
        
        // textScores.png
        CCTexture2D texScores = CCTextureCache.sharedTextureCache().addImage("textScores.png");
        // The frame covers the whole texture, from (0,0) to its content size, and replaces the
        // multiplayer label's image.
        CCSpriteFrame frmScores = CCSpriteFrame.frameWithTexture(texScores,new CGRect(0,0,texScores.ContentSize.width,texScores.ContentSize.height));
    
        spriteMultiplayer_.setColor(new ccColor3B(246, 228, 197));
        spriteMultiplayer_.setDisplayFrame(frmScores);

        // textMoreGames.png
        CCTexture2D texMoreGames = CCTextureCache.sharedTextureCache().addImage("textMoreGames.png");
        CCSpriteFrame moreFrame = CCSpriteFrame.frameWithTexture(texMoreGames,new CGRect(0,0,texMoreGames.ContentSize.width,texMoreGames.ContentSize.height));
    
        spriteStore_.setColor(new ccColor3B(246, 208, 178));
        spriteStore_.setDisplayFrame(moreFrame);
        
        // Moving the anchor 0.08 to the right shifts the drawn sprite left by 8% of its width.
        spriteStore_.AnchorPoint = new CGPoint(spriteStore_.AnchorPoint.x+0.08f,spriteStore_.AnchorPoint.y);
        
        // Destroy stuff
        menuItemCredits_.removeFromParentAndCleanup(false);
        spriteCredits_.removeFromParentAndCleanup(false);
        
        
        // Norronor
        norronorButton_ = MakeButton(this,"norronor.png",0.0f,1.0f,new SEL("pressNorronor"));
        
        // App store
        appstoreButton_ = MakeButton(this,"appstore.png",0.025f,0.0f,new SEL("pressAppStore"));
        // Google play
        googleplayButton_ = MakeButton(this,"googleplay.png",0.35f,0.0f,new SEL("pressGooglePlay"));
        
        // Hide the two
        appstoreButton_.Opacity = 0;
        // The store badges start invisible, and playMainAnimation fades them in.
        googleplayButton_.Opacity = 0;
        
        // Little hack for positions
        norronorButton_.Position = new CGPoint(norronorButton_.Position.x-5,norronorButton_.Position.y-2);
        appstoreButton_.Position = new CGPoint(appstoreButton_.Position.x,appstoreButton_.Position.y+3);
        googleplayButton_.Position = new CGPoint(googleplayButton_.Position.x,googleplayButton_.Position.y+3);
        
        CCMenu sa = CCMenu.menuWithItems(appstoreButton_,googleplayButton_);
        sa.Position = new CGPoint(0,0);
        addChild(sa);
        
        CCMenu sm = CCMenu.menuWithItems(norronorButton_);
        sm.Position = new CGPoint(0,0);
        // The very high z order keeps this button drawn above the other children added here.
        addChild(sm,999999999);
        
        // Award
        awardSprite_ = CCSprite.spriteWithFile("AwardsBadge-4-1.png");
        awardSprite_.AnchorPoint = new CGPoint(1,0);
        // Anchored by its bottom-right corner, 5 points in from the screen's bottom-right, and
        // invisible until playMainAnimation.
        awardSprite_.Position = new CGPoint(MANAGER.getScreenSize().width-5,5);
        awardSprite_.Opacity = 0;
        addChild(awardSprite_);
        
        // Turns on per-frame update, which only forwards to the base class.
        scheduleUpdate();
        
        // Si la intro no est√° desactivada, crear los dos sprites
        if(!introShown_) {
            // Menu dirt
            dirtSprite_ = CCSprite.spriteWithSpriteFrameName("dirt1.png");
            // introShown_ is static, so the prompt appears only the first time a main menu is
            // built in this process. Later builds skip straight to playMainAnimation.
            addChild(dirtSprite_);
            
            CGSize cs = MANAGER.getScreenSize();
            CGPoint dp = new CGPoint(cs.width*0.5f,cs.height*0.2f);
            dirtSprite_.setPosition(dp);
            // Each prompt sprite pulses forever between opacity 120 and 255, half a second each
            // way, until the first touch stops it.
            dirtSprite_.runAction(CCRepeatForever.actionWithAction((CCActionInterval)CCSequence.actions(CCFadeTo.actionWithDuration(0.5f,120),CCFadeTo.actionWithDuration(0.5f,255),null)));
            dirtSprite_.setColor(ccColor3B.ccBLACK);
            dirtSprite_.setScaleX(1.3f);
            
            // Morro morralla
            tapToContinueLabel_ = CCSprite.spriteWithFile("textClickToStart.png");
            addChild(tapToContinueLabel_);
            tapToContinueLabel_.setPosition(dp);
        
            tapToContinueLabel_.runAction(CCRepeatForever.actionWithAction((CCActionInterval)CCSequence.actions(CCFadeTo.actionWithDuration(0.5f,120),CCFadeTo.actionWithDuration(0.5f,255),null)));
            
        }   else {
            playMainAnimation();
        }
    }
    
    /////////////
    /// Helpers 
    /////////////
    
    public static CCMenuItemSprite MakeButton(CCNode parent,string spriteName,float anchorx,float anchory,SEL selector) {
        // Boton de descarga de norronor
        CCSprite spriteNorronor = CCSprite.spriteWithFile(spriteName);
        // Only the two store badges are scaled, to a height of 35 points; for example, a
        // 70-point-high image gets scale 0.5.
        float scale = 1.0f;
        if(spriteName == "googleplay.png" || spriteName == "appstore.png")
            scale = 35/spriteNorronor.ContentSize.height;
            
        spriteNorronor.Scale = scale;
        BasicButton norronorButton = (BasicButton)((CCMenuItemSprite)BasicButton.node()).initFromNormalSprite(spriteNorronor,null,
                                                    null, parent, selector);
        norronorButton.addImage(spriteNorronor);
        norronorButton.setContentSize(new CGSize(spriteNorronor.TextureRect.size.width*scale,spriteNorronor.TextureRect.size.height*scale));
        
        // Anchor 0 places the button 0.6 of its scaled size in from the low edge, and anchor 1
        // places it the same distance in from the high edge. With anchors (0, 1) and a 100 by 40
        // image at scale 1, the position is (60, screen height - 24).
        norronorButton.Position = new CGPoint(
                                            anchorx*MANAGER.getScreenSize().width+(1.0f-2.0f*anchorx)*0.6f*spriteNorronor.ContentSize.width*scale,
                                            anchory*MANAGER.getScreenSize().height+(1.0f-2.0f*anchory)*0.6f*spriteNorronor.ContentSize.height*scale);
                                            
                                            
        norronorButton.IsEnabled = true;
        // Only a MenuLayer parent gets the button registered through addButton; callers add the
        // button to a CCMenu themselves.
        if(parent is MenuLayer) {
            ((MenuLayer)parent).addButton(norronorButton);
        }
        return norronorButton;
    }

    /// <summary>
    /// Each of these three handlers passes a fixed address to the system to open outside the app.
    /// </summary>
    public void pressNorronor() {
        UIApplication.sharedApplication().openURL(NSURL.URLWithString("http://www.norronor.com"));
    }
    
    
    public void pressAppStore() {
        UIApplication.sharedApplication().openURL(NSURL.URLWithString(APPSTORE_URL));
    }

    
    public void pressGooglePlay() {
        UIApplication.sharedApplication().openURL(NSURL.URLWithString(GOOGLEPLAY_URL));
    }
    
    public override void update(float dt)
    {
        base.update(dt);
    }
    
    /////////////////
    /// CALLBACKS ///
    /////////////////
    
    /* On Pressing PLAY */
    public void pressPlay() {
        // Single-player mode is set before any login, so it is in force whether the menu loads now
        // or later from facebookDidLogin.
        GameManager.sharedGameManager().setGameMode(GameMode.MODE_SP);
        CCLOG("PLAY PRESSED! :)");
        CCLOG("Facebook loggedin? %d",GAMEMANAGER.facebook().isLoggedIn());
        // Check if logged in
        
        LoginState state = GameManager.sharedGameManager().multiplayerSystem().loginState();
        // A saved Facebook login state with no live Facebook session triggers a login first. The
        // level selection load then waits for facebookDidLogin, and a failed login only shows an
        // alert.
        if(state == LoginState.LS_LOGGEDIN_FB && GAMEMANAGER.facebook().isLoggedIn() == false) {
        
            _menuToLoad = new SEL("loadLevelSelectionMenu");
            GAMEMANAGER.facebook().login(this);
            return;
        }
        loadLevelSelectionMenu();
    }

    
    
    /* On Pressing STORE */
    public void pressStore() {
        UIApplication.sharedApplication().openURL(NSURL.URLWithString("http://www.norronor.com"));
    }
    
    public void shopClosed() {
        // Re-enables the buttons that were disabled when a popup opened.
        enableAllButtons();
    }
    
    /* On Pressing OPTIONS */
    public void pressOptions() {
        // The options popup is loaded with the device multiplier, which is reset to 1 before the
        // popup is shown. Buttons stay disabled until enableAllButtons runs.
        CCBReader.setPositionMultiplier(Device.positionMultiplier());
        OptionsPopup options = (OptionsPopup)CCBReader.nodeGraphFromFile("OptionsPopup.ccbi");
        addChild(options);
        CCBReader.setPositionMultiplier(1.0f);
        
        options.Target = this;
        options.show();
        
        disableAllButtons();
    }
    
    /* Facebook friends list callback */
    public void facebookFriendsCallback(object obj) {
        CCLOG("Here is the facebook friends list:%@",obj);
    }
    public void facebookFail(object obj) {
        CCLOG("Friend retrieval failed:%@",obj);
    }
        
    public void pressCredits() {
        CCLOG("Show Credits! :)");
       // Credits frames are added to the cache before the popup's file is loaded, and this load
       // sets no position multiplier.
       CCSpriteFrameCache.sharedSpriteFrameCache().addSpriteFramesWithFile("CreditsSheet.plist");
        
        CreditsPopup cred = (CreditsPopup)CCBReader.nodeGraphFromFile("CreditsPopup.ccbi");
        
        addChild(cred);
        cred.Target = this;
        cred.show();
        
        disableAllButtons();
    }
    
    public void pressMultiplayer() {
        CCBReader.setPositionMultiplier(Device.positionMultiplier());
        OptionsPopup options = (OptionsPopup)CCBReader.nodeGraphFromFile("OptionsPopup.ccbi");
        addChild(options);
        CCBReader.setPositionMultiplier(1.0f);
        // The multiplayer button reuses the options popup file, which SelectHighScoresPopupHelper
        // reshapes before it is shown.
        SelectHighScoresPopupHelper.adaptFromOptions(options);
   
        
        options.Target = this;
        options.show();
        
        disableAllButtons();
        
        
    }
    
    /* Delegate from Facebook login */
    public void facebookDidLogin(object obj) {
        CCLOG("LoginPanel: Facebook just did login :)");
        // Runs the selector that pressPlay stored, which is loadLevelSelectionMenu.
        ObjectRTTID.performSelector(this,_menuToLoad,null);
    }
    
    public void facebookFailedLogin(object obj) {
        UIAlertView loginAlert = new UIAlertView().initWithTitle("Oops!","Facebook login failed. Check your internet connection.",null,"OK",null);
        loginAlert.show();
    }
    
    public void loadLevelSelectionMenu() {
        // Unload has to come first: it clears the delegate's currentMenu_, and the load then sets
        // it to the new menu.
        delegate_.unloadMainMenu();
        delegate_.loadLevelSelectionMenu();
    }
    
    public void loadMultiplayerMenu() {
        // Push registration, ghost multiplayer mode and the multiplayer sprite sheet are all set
        // up before the delegate swaps menus. MainLayer's exitToMenu later reads this mode to
        // return to the multiplayer menu.
        GAMEMANAGER.notifications().registerPushNotifications();
        
        GameManager.sharedGameManager().setGameMode(GameMode.MODE_MP_GHOST);
        CCSpriteFrameCache.sharedSpriteFrameCache().addSpriteFramesWithFile("MultiplayerSheet_hd.plist");
        delegate_.unloadMainMenu();
        delegate_.loadMultiplayerMenu();

    }
    
    /** Disables all menu options' touchability */
    public override void disableAllButtons() {
        // Also drops the shop popup reference and turns off this layer's touches, which keeps the
        // intro touch handler quiet while a popup is up.
        shopPopup_ = null;
        setTouchEnabled(false);
        base.disableAllButtons();
    }
    /** Enables all menu options' touchability */
    public override void enableAllButtons() {
        setTouchEnabled(true);
        base.enableAllButtons();
    }
    
    /////
    public override void dealloc() {
        CCLOG("Main Menu Unloaded");
    }
    
    // Shake screen
    static float randomAngleX = 0.0f;
    static float randomAngleY = 0.0f;
    
    /// <summary>
    /// Runs once from the 0.7 second schedule in playMainAnimation: it unschedules itself, then
    /// calls shake every frame for 0.5 seconds at peak power 6.
    /// </summary>
    public void makeShake() {
        shakeRemainingTime_ = 0.5f;
        shakePower_ = 6;
        unschedule(new SEL("makeShake"));
        schedule(new SEL("shake"));
        
        
        
        
        // The first shake in the process also starts the music, if music is enabled.
        if(!doneMusicStartHack && MANAGER.soundManager().enabledMusic()) {
            doneMusicStartHack = true;
            MANAGER.soundManager().playMusic();
        }
    }
    
    public void shake(float dt) {
        // The first frame, with exactly 0.5 s left, uses full power 6. After that the power falls
        // linearly: with 0.25 s left it is 3, giving a horizontal swing of up to 0.75 points and a
        // vertical swing of up to 3. The angles step by 0.7 and 0.8 per frame regardless of dt,
        // and being static they carry over between shakes.
        if(shakeRemainingTime_ > 0) {
            float power = shakePower_;
            if(shakeRemainingTime_ < 0.5f) {
                power = shakePower_ * (shakeRemainingTime_ / 0.5f );
            }
            randomAngleX += 0.7f;
            randomAngleY += 0.8f;
            
            float newX = (float)(StdC.sin(randomAngleX)*(power/4.0f));
            float newY = (float)(StdC.cos(randomAngleY)*(power));
            CGPoint shakePos = new CGPoint(newX,newY);
            
            shakeRemainingTime_ -= dt;
            setPosition(shakePos);
        } else {
            unschedule(new SEL("shake"));
        }
    }
    
    
    public void playMainAnimation() {
        float delayTime = 0.5f;
        float animTime = 0.3f;
        
        appstoreButton_.runAction(CCSequence.actions(CCDelayTime.actionWithDuration(delayTime),CCFadeIn.actionWithDuration(animTime)));
        googleplayButton_.runAction(CCSequence.actions(CCDelayTime.actionWithDuration(delayTime),CCFadeIn.actionWithDuration(animTime)));
        awardSprite_.runAction(CCSequence.actions(CCDelayTime.actionWithDuration(delayTime),CCFadeIn.actionWithDuration(animTime)));
        
        // The intro animation comes from the CCB animation manager stored as this node's user
        // object.
        CCBAnimationManager bikerAnim = (CCBAnimationManager)UserObject;
        bikerAnim.runAnimationsForSequenceNamed("intro");
        
        // Interval schedule; makeShake unschedules itself on its first run.
        schedule(new SEL("makeShake"),0.7f);
        
    }
    
    static bool introShown_ = false;
    
    public override void ccTouchesBegan(NSSet touches, UIEvent _e)
    {
        // Only the first touch in the process ends the intro. Later touches, including those on
        // menus built after it, return here, so the null prompt sprites of a skipped intro are
        // never touched.
        if(introShown_ == true)
            return;
            
        introShown_ = true;
        
        
                
        // Cleanup stops the endless pulse actions, so the 0.3 s fades to 0 are the only actions
        // left running.
        dirtSprite_.cleanup();
        tapToContinueLabel_.cleanup();
        dirtSprite_.runAction(CCFadeTo.actionWithDuration(0.3f,0));
        tapToContinueLabel_.runAction(CCFadeTo.actionWithDuration(0.3f,0));
        
        MANAGER.soundManager().playSound("/Menu/MenuBoom",1.0f);
        
        // The main animation starts 0.5 s after the touch, once the prompt has faded.
        ObjectRTTID.performSelectorWithObjectAfterDelay(this,new SEL("playMainAnimation"),null,0.5f);
        
        // Si se toca en la pantalla, la intro termina


    }

    /// <summary>
    /// Construct-then-init factory.
    /// </summary>
    public static MainMenu node() {
        return (MainMenu)new MainMenu().init();
    }
}
