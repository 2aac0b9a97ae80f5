/*
 * Runs the multiplayer menu screen: a scroller that switches between the challenge list, the
 * new-game choices and a friend picker, plus Facebook login and logout, game start and the wins
 * label. Each mode switch unloads the current multiplayerScroller_, loads a fresh one from
 * MultiplayerScroller.ccbi and lays it out for the new mode, then swaps the title frame and
 * replays animateTitle. init registers two notification observers that dealloc removes.
 * didLoadFromCCB needs the CCB-bound fields to be set, and defers building the first scroller to
 * the next scheduled tick. currentChallenge_ carries a challenge from deleteChallenge to the alert
 * callback, and loadingScreen_ is shared between the code that shows a loading screen and the
 * callbacks that remove it.
 */
using StdCApi = @global;
public class MultiplayerMenu : MenuLayer
    , UIAlertViewDelegate
{
    protected bool menuEnabled_;
    protected CGSize screenSize_;
    protected GasTankMenu gasTankMenu_;
    protected ChangeBikeMenu bikeMenu_;
    protected CCSprite spriteSplashBack_;
    protected CCSprite spriteArrow_;
    protected BasicButton menuItemBack_;
    /// <summary>
    /// Set by deleteChallenge and read by alertView when the confirm alert is answered, so only one
    /// pending delete can be tracked at a time.
    /// </summary>
    protected Challenge currentChallenge_;
    protected CCMenuItemImage fbLoginMenuItem;
    protected CCMenuItemImage fbLogoutMenuItem;
    /// <summary>
    /// Holds the loading screen from beginNewGame or the Facebook login path; didFinishLoading,
    /// facebookDidLogin or facebookFailedLogin remove it later.
    /// </summary>
    private LoadingScreen loadingScreen_;
    protected CCSprite topDirt_;
    protected CCLayerColor topBlackSquare_;
    protected CCMenu menuNewGame_;
    /// <summary>
    /// Replaced each time the mode changes; every method that uses it expects beginChallengeList to
    /// have run first.
    /// </summary>
    protected MultiplayerScroller multiplayerScroller_;
    protected CCNode nodeMultiplayerSprite_;
    protected CCSprite titleSprite_;
    protected CCSprite splashOrange_;
    protected CCSprite splashBlack_;
    protected CCLabelTTF mpWinsLabel_;
    public override object init()
    {
        if (base.init() != null)
        {
            screenSize_ = CCDirector.sharedDirector().winSize();
            // The "refreshList" and "UpdateMPWins" notifications call refreshChallenges and
            // refreshMPWins; dealloc removes this observer.
            NSNotificationCenter.defaultCenter().addObserver(this, new SEL("refreshChallenges"), "refreshList", null);
            NSNotificationCenter.defaultCenter().addObserver(this, new SEL("refreshMPWins"), "UpdateMPWins", null);
        }
        return this;
    }

    public MultiplayerScroller loadScroller()
    {
        // The multiplier scales positions while the CCB file is read and is set back to 1
        // afterwards, so later CCB loads elsewhere are not scaled.
        CCBReader.setPositionMultiplier(Device.positionMultiplier());
        MultiplayerScroller scroller = (MultiplayerScroller)CCBReader.nodeGraphFromFile("MultiplayerScroller.ccbi", this);
        CCBReader.setPositionMultiplier(1f);
        return scroller;
    }
    /// <summary>
    /// Runs from the zero-interval schedule set in didLoadFromCCB, so the first scroller is built
    /// on a later tick than the CCB load itself.
    /// </summary>
    public void beginChallengeList()
    {
        this.multiplayerScroller_ = this.loadScroller();
        this.addChild(this.multiplayerScroller_);
        this.multiplayerScroller_.loadLayout(ScrollerType.SCROLLER_CHALLENGES);
        // Unscheduling here makes the selector run once; without it a new scroller would be added
        // on every tick.
        this.unschedule(new SEL("beginChallengeList"));
    }
    public void didLoadFromCCB()
    {
        // Only schedules the scroller build; the rest of this method runs before
        // multiplayerScroller_ exists, so nothing below may touch it.
        this.schedule(new SEL("beginChallengeList"), 0f);
        
        this.gasTankMenu_.setZOrder(4);
        this.bikeMenu_.setZOrder(4);
        this.nodeMultiplayerSprite_.setZOrder(5);
        
        this.addButton(this.menuItemBack_);
        // Only the height is scaled by the device position multiplier, matching the scaled layout
        // of the loaded scroller.
        this.topBlackSquare_.ContentSize = new CGSize(this.topBlackSquare_.ContentSize.width, this.topBlackSquare_.ContentSize.height * Device.positionMultiplier());
        this.topBlackSquare_.setZOrder(1);

        this.updateFacebookButton();
        GameManager.sharedGameManager().multiplayerSystem().syncChallenges();
        this.refreshMPWins(null);
        this.animateTitle();
        // The CCB reader stores the animation manager as the node's UserObject; "animateIn" plays
        // the entry sequence.
        CCBAnimationManager animationManager = (CCBAnimationManager)this.UserObject;
        animationManager.runAnimationsForSequenceNamed("animateIn");
    }

    /// <summary>
    /// Swaps in a fresh scroller in new-game mode with the new-game title; NewGameClick does the
    /// same after its click check.
    /// </summary>
    public void addNewChallenge()
    {
        this.multiplayerScroller_.unloadCurrentList();
        this.multiplayerScroller_.removeFromParentAndCleanup(true);
        this.multiplayerScroller_ = this.loadScroller();
        this.addChild(this.multiplayerScroller_);
        this.multiplayerScroller_.loadLayout(ScrollerType.SCROLLER_NEWGAME);
        this.titleSprite_.setDisplayFrame(CCSpriteFrameCache.sharedSpriteFrameCache().spriteFrameByName("mp_newGameTitle.png"));
        this.animateTitle();
    }
    public void NewGameClick(object target)
    {
        if (!((MenuItem)target).validClick())
        {
            return;
        }
        this.multiplayerScroller_.unloadCurrentList();
        this.multiplayerScroller_.removeFromParentAndCleanup(true);
        this.multiplayerScroller_ = this.loadScroller();
        this.addChild(this.multiplayerScroller_);
        this.multiplayerScroller_.loadLayout(ScrollerType.SCROLLER_NEWGAME);
        this.titleSprite_.setDisplayFrame(CCSpriteFrameCache.sharedSpriteFrameCache().spriteFrameByName("mp_newGameTitle.png"));
        this.animateTitle();
    }
    /// <summary>
    /// Opens the friend picker. If the multiplayer system already holds a friends list, the
    /// scroller is given it through friendsReceived before layout.
    /// </summary>
    public void FriendOpponentClick(object target)
    {
        if (!((MenuItem)target).validClick())
        {
            return;
        }
        this.multiplayerScroller_.unloadCurrentList();
        this.multiplayerScroller_.removeFromParentAndCleanup(true);
        this.multiplayerScroller_ = this.loadScroller();
        this.addChild(this.multiplayerScroller_);
        if (GameManager.sharedGameManager().multiplayerSystem().friendsList() != null)
        {
            this.multiplayerScroller_.friendsReceived(null);
        }
        this.multiplayerScroller_.loadLayout(ScrollerType.SCROLLER_SELECTFRIEND);
        this.titleSprite_.setDisplayFrame(CCSpriteFrameCache.sharedSpriteFrameCache().spriteFrameByName("mp_SelectFriend.png"));
        this.animateTitle();
    }
    /// <summary>
    /// Answers the delete confirmation from deleteChallenge. Index 0 is the "YES" button, passed as
    /// the cancel title; any other index cancels the delete swipe on the scroller.
    /// </summary>
    public void alertView(UIAlertView actionSheet, int buttonIndex)
    {
        if (buttonIndex == 0)
        {
            // The challenge is unloaded first, then taken out of the their-turn list, or out of
            // the my-turn list if removeChallengeTheirTurn returns false.
            this.currentChallenge_.unload();
            if (!GameManager.sharedGameManager().multiplayerSystem().removeChallengeTheirTurn(this.currentChallenge_))
            {
                GameManager.sharedGameManager().multiplayerSystem().removeChallengeMyTurn(this.currentChallenge_);
            }
            // The challenge is added to the deleting set and the indexes are updated, then the
            // scroller's current list is unloaded so it reflects the changed lists.
            GameManager.sharedGameManager().multiplayerSystem().addDeletingChallenge(this.currentChallenge_);
            GameManager.sharedGameManager().multiplayerSystem().updateIndexes();
            this.multiplayerScroller_.unloadCurrentList();
        }
        else
        {
            this.multiplayerScroller_.cancelDeletingChallenge(this.currentChallenge_);
        }
    }
    /// <summary>
    /// Removes the loading screen that beginNewGame attached and clears the field, so a later check
    /// of loadingScreen_ sees no stale screen.
    /// </summary>
    public void didFinishLoading()
    {
        this.loadingScreen_.removeFromParentAndCleanup(true);
        this.loadingScreen_ = null;
    }
    
    /// <summary>
    /// Starts a new challenge against the friend in obj, or with no friend when obj is null, as in
    /// the random-opponent not-found path.
    /// </summary>
    public void beginNewGame(FriendCell obj)
    {
        // With zero gas bars only the out-of-gas popup is shown; no challenge is created and no
        // pending challenge is set.
        if ((@global.GAMEDATA.gasBarsLeft()) == 0)
        {
            GameManager.sharedGameManager().addOutOfGasPopupToNode(this);
            return;
        }
        Challenge challenge_ = (Challenge)Challenge.newChallenge();
        // Stored as the pending challenge so the multiplayer system can find it once the game
        // loads.
        GameManager.sharedGameManager().multiplayerSystem().PendingChallenge = challenge_;
        if (obj != null)
        {
            challenge_.Fbid = obj.FacebookID;
        }
        else
        {
            challenge_.getName();
        }
        // Pack is converted to a PackID by subtracting one, e.g. Pack 2 selects PackID 1.
        GameData.sharedGameData().setCurrentPackByID((PackID)((int)challenge_.Pack - 1));
        // The level index is (Level - 1) % 30, so it wraps: Level 1 gives index 0 and Level 32
        // gives (31 % 30) = 1.
        GameData.sharedGameData().setCurrentLevel((LevelInfo)((NSArray<object>)GameData.sharedGameData().currentPack().levels()).objectAtIndex((challenge_.Level - 1) % 30));
        this.loadingScreen_ = LoadingScreen.node();
        // The loading screen goes on delegate_ at z 10 rather than on this menu, because the
        // handler below unloads this menu before the game loads.
        this.delegate_.addChild(this.loadingScreen_, 10);
        // Runs once the loading screen is shown: refillRetry, consume one gas bar, unload the
        // multiplayer menu, then load the game, in that order.
        this.loadingScreen_.LoadScreenDisplayedHandler = new global::System.Action(() => {
                    GameManager.sharedGameManager().multiplayerSystem().refillRetry();
                    GameData.sharedGameData().consumeBar();
                    this.delegate_.unloadMultiplayerMenu();
                    GameManager.sharedGameManager().loadGame(this);
                });
        this.loadingScreen_.displayLoadingScreen();
    }
    public void RandomOpponentClick(object target)
    {
        if (!((MenuItem)target).validClick())
        {
            return;
        }
        // The handler branches on the error code. Not found starts a fresh challenge with no
        // friend, success plays the pending challenge the system now holds, and any other code
        // shows a connection alert.
        GameManager.sharedGameManager().multiplayerSystem().GetRandomGameWithHandler((ErrorState errorCode, NSError error) =>
            {
                if (errorCode == ErrorState.ERROR_NOT_FOUND)
                {
                    StdCApi.CCLOG("ERROR_NOT_FOUND");
                    this.beginNewGame(null);
                }
                else
                {
                    if (errorCode == ErrorState.ERROR_NO_ERROR)
                    {
                        StdCApi.CCLOG("ERROR_NO_ERROR");
                        GameManager.sharedGameManager().multiplayerSystem().playChallenge(GameManager.sharedGameManager().multiplayerSystem().pendingChallenge());
                    }
                    else
                    {
                        // The error code is logged with %d before the user sees the generic
                        // connection message.
                        StdCApi.CCLOG("Other error: %d", new object[] {errorCode});
                        UIAlertView alert = new UIAlertView().initWithTitle("Unable to connect!", "Please check your internet connection.", null, "OK", null);
                        alert.show();
                    }
                }
            });
    }
    /// <summary>
    /// If the friend has the game installed, a challenge starts at once; otherwise a Facebook
    /// invite request is sent to that friend's ID.
    /// </summary>
    public void friendPicked(FriendCell obj)
    {
        if (!obj.menuItem().validClick())
        {
            return;
        }
        if (obj.Installed)
        {
            this.beginNewGame(obj);
        }
        else
        {
            GameManager.sharedGameManager().facebook().sendInviteRequest(obj.FacebookID);
        }
    }

    /// <summary>
    /// Shows a YES/NO confirmation naming the challenge's opponent as the winner and records the
    /// challenge for alertView.
    /// </summary>
    public void deleteChallenge(Challenge target)
    {
        Challenge challenge = target;
        string winner = challenge.name();
        UIAlertView alert = new UIAlertView().initWithTitle("Confirm", NSString.stringWithFormat("Are you sure you want to delete? (%@ will win the challenge)", new object[] { winner }), null, "YES", new string[] { "NO", null });
        alert.show();
        // The delegate is set after show, and currentChallenge_ is set last; alertView runs only
        // when the user answers.
        alert.Delegate = this;
        this.currentChallenge_ = challenge;
    }
    /// <summary>
    /// If the scroller has a selected (swiped) button, the tap decides on delete instead of play.
    /// viewWidth is 0.75 × width / 2, and the delete is cancelled when the button's x lies within
    /// width/4 of it. Example at width 480: viewWidth 180, limit 120, so x between 60 and 300
    /// cancels and x = 350 asks to delete.
    /// </summary>
    public void playChallenge(Challenge target)
    {
        if (!target.menuItemSprite().validClick())
        {
            return;
        }
        float viewWidth, diff;
        if (this.multiplayerScroller_.SelectedButton != null)
        {
            viewWidth = this.screenSize_.width * 0.75f / 2;
            diff = this.multiplayerScroller_.SelectedButton.Position.x - viewWidth;
            if (StdC.fabsf(diff) < this.screenSize_.width / 4)
            {
                this.multiplayerScroller_.cancelDeletingChallenge(target);
            }
            else
            {
                this.deleteChallenge(target);
            }
            return;
        }
        Challenge challenge = target;
        // Only a my-turn challenge is played, in ghost mode; otherwise the code only logs.
        if ((challenge.Turn) == MPTurn.MPTURN_MYTURN)
        {
            StdCApi.CCLOG("Playing challenge with id %@", new object[] { challenge._id});
            GameManager.sharedGameManager().setGameMode(GameMode.MODE_MP_GHOST);
            GameManager.sharedGameManager().multiplayerSystem().playChallenge(challenge);
        }
        else
        {
            StdCApi.CCLOG("Should Poke the user '%@'", new object[] { challenge.Name});
        }
    }

    /// <summary>
    /// Uses the same swipe-position test as playChallenge, but has no return inside the test, so
    /// the two outcomes sit in an if/else.
    /// </summary>
    public void pokeUser(Challenge target)
    {
        if (!target.menuItemSprite().validClick())
        {
            return;
        }
        float viewWidth, diff;
        if (this.multiplayerScroller_.SelectedButton != null)
        {
            viewWidth = this.screenSize_.width * 0.75f / 2;
            diff = this.multiplayerScroller_.SelectedButton.Position.x - viewWidth;
            if (StdC.fabsf(diff) < this.screenSize_.width / 4)
            {
                this.multiplayerScroller_.cancelDeletingChallenge(target);
            }
            else
            {
                this.deleteChallenge(target);
            }
        }
        else
        {
            UIAlertView alert = new UIAlertView().initWithTitle("Oops!", "Not implemented yet!", null, "OK", null);
            alert.show();
        }
    }
    /// <summary>
    /// Handles a tap on a challenge cell. The swipe test from playChallenge comes first; then a
    /// waiting challenge is played on my turn or poked on theirs.
    /// </summary>
    public void challengeClick(Challenge target)
    {
        if (!target.menuItemSprite().validClick())
        {
            return;
        }
        float viewWidth, diff;
        if (this.multiplayerScroller_.SelectedButton != null)
        {
            viewWidth = this.screenSize_.width * 0.75f / 2;
            diff = this.multiplayerScroller_.SelectedButton.Position.x - viewWidth;
            if (StdC.fabsf(diff) < this.screenSize_.width / 4)
            {
                this.multiplayerScroller_.cancelDeletingChallenge(target);
            }
            else
            {
                this.deleteChallenge(target);
            }
            return;
        }
        Challenge challenge = target;
        if (challenge.State == MPState.MPSTATE_WAITING)
        {
            if (challenge.Turn == MPTurn.MPTURN_MYTURN)
            {
                StdCApi.CCLOG("Playing challenge with id %@", new object[] { challenge._id});
                GameManager.sharedGameManager().setGameMode(GameMode.MODE_MP_GHOST);
                GameManager.sharedGameManager().multiplayerSystem().playChallenge(challenge);
            }
            else
            {
                // The poke runs only if the challenge is not already marked poked; a second tap
                // after a successful poke shows the "already poked" alert.
                if (!challenge.Poked)
                {
                    // This loading screen is local and added to this menu at z 10, separate from
                    // loadingScreen_, and is removed inside the poke callback.
                    LoadingScreen loadingScreen = LoadingScreen.node();
                    this.addChild(loadingScreen, 10);
                    loadingScreen.setMessage("Poking...");
                    loadingScreen.LoadScreenDisplayedHandler = () =>
                        {
                            // The poke request starts only once the loading screen is displayed,
                            // and its callback removes that screen on both success and failure.
                            GameManager.sharedGameManager().multiplayerSystem().pokeChallenge(challenge._id, (ErrorState errorState) =>
                                {
                                    if (errorState == ErrorState.ERROR_NO_ERROR)
                                    {
                                        StdCApi.CCLOG("Poked user '%@'", new object[] { challenge.Name});
                                        // Poked is set only on success, so a failed poke can be
                                        // tried again.
                                        challenge.Poked = true;
                                    }
                                    else
                                    {
                                        StdCApi.CCLOG("Could not poke user '%@'", new object[] { challenge.Name});
                                        UIAlertView alert = new UIAlertView().initWithTitle("Error occurred - Unable to Poke!", null, null, "OK", null);
                                        alert.show();
                                    }
                                    loadingScreen.removeFromParentAndCleanup(true);
                                });
                        };
                    loadingScreen.displayLoadingScreen();
                }
                else
                {
                    UIAlertView alert = new UIAlertView().initWithTitle("User already poked!", null, null, "OK", null);
                    alert.show();
                }
            }
        }
        else
        {
            UIAlertView alert = new UIAlertView().initWithTitle("TODO", "You clicked a finished challenge, now what?", null, "OK", null);
            alert.show();
        }
    }

    /// <summary>
    /// Re-enables the back button, every challenge in both turn lists, the gas tank and bike menus
    /// and the scroller, then calls the base version last.
    /// </summary>
    public override void enableAllButtons()
    {
        this.menuEnabled_ = true;
        this.menuItemBack_.setIsEnabled(true);
        
        foreach (Challenge challenge in (NSArray<object>)GameManager.sharedGameManager().multiplayerSystem().challengesMyTurn())
        {
            challenge.enable();
        }
        
        foreach (Challenge challenge1 in (NSArray<object>)GameManager.sharedGameManager().multiplayerSystem().challengesTheirTurn())
        {
            challenge1.enable();
        }
        
        this.gasTankMenu_.enableAllButtons();
        this.bikeMenu_.enableAllButtons();
        this.multiplayerScroller_.enableAllButtons();
        
        base.enableAllButtons();
    }

    /// <summary>
    /// Mirror of enableAllButtons: disables the same items in the same order and calls the base
    /// version last.
    /// </summary>
    public override void disableAllButtons()
    {
        this.menuEnabled_ = false;
        this.menuItemBack_.setIsEnabled(false);
        
        foreach (Challenge challenge in (NSArray<object>)GameManager.sharedGameManager().multiplayerSystem().challengesMyTurn())
        {
            challenge.disable();
        }
        
        foreach (Challenge challenge1 in (NSArray<object>)GameManager.sharedGameManager().multiplayerSystem().challengesTheirTurn())
        {
            challenge1.disable();
        }
        
        this.gasTankMenu_.disableAllButtons();
        this.bikeMenu_.disableAllButtons();
        this.multiplayerScroller_.disableAllButtons();
        
        base.disableAllButtons();
    }

    public void animateTitle()
    {
        // The title is reset to transparent, 1.5× scale and −10° each time, so the 0.2 s spawn of
        // fade-in, scale to 1 and rotate to 0 replays on every mode change.
        this.titleSprite_.setOpacity(0);
        this.titleSprite_.setScale(1.5f);
        this.titleSprite_.setRotation(-10f);
        // The trailing null ends the action list passed to CCSpawn.
        _ = this.titleSprite_.runAction((CCAction)CCSpawn.actions(CCFadeIn.actionWithDuration(0.2f), new object[] { CCScaleTo.actionWithDuration(0.2f, 1f), CCRotateTo.actionWithDuration(0.2f, 0f), null }));
        this.splashOrange_.setScale(0f);
        this.splashBlack_.setScale(0f);
        
        // Both splashes grow from scale 0 over 5 s with an ease-in rate of 0.1, the orange one to
        // 0.5 and the black one to 0.7.
        CCScaleTo scaleOrange = CCScaleTo.actionWithDuration(5f, 0.5f);
        CCScaleTo scaleBlack = CCScaleTo.actionWithDuration(5f, 0.7f);
        
        this.splashOrange_.runAction((CCAction)CCEaseIn.actionWithAction(scaleOrange, 0.1f));
        this.splashBlack_.runAction((CCAction)CCEaseIn.actionWithAction(scaleBlack, 0.1f));
    }

    /// <summary>
    /// Back moves one level up by mode: friend picker goes to new game, new game goes to the
    /// challenge list, and the challenge list leaves for the main menu. Other scroller types do
    /// nothing.
    /// </summary>
    public void clickBack()
    {
        if (this.multiplayerScroller_.type() == ScrollerType.SCROLLER_SELECTFRIEND)
        {
            this.multiplayerScroller_.unloadCurrentList();
            this.multiplayerScroller_.removeFromParentAndCleanup(true);
            this.multiplayerScroller_ = this.loadScroller();
            this.addChild(this.multiplayerScroller_);
            this.multiplayerScroller_.loadLayout(ScrollerType.SCROLLER_NEWGAME);
            this.titleSprite_.setDisplayFrame(CCSpriteFrameCache.sharedSpriteFrameCache().spriteFrameByName("mp_newGameTitle.png"));
            this.animateTitle();
        }
        else
        {
            if ((int)this.multiplayerScroller_.type() == (int)ScrollerType.SCROLLER_CHALLENGES)
            {
                this.multiplayerScroller_.unloadCurrentList();
                // Leaving unloads this menu through delegate_ before the main menu is loaded; the
                // scroller is not rebuilt here.
                this.delegate_.unloadMultiplayerMenu();
                this.delegate_.loadMainMenu();
            }
            else
            {
                if (this.multiplayerScroller_.type() == ScrollerType.SCROLLER_NEWGAME)
                {
                    this.multiplayerScroller_.unloadCurrentList();
                    this.multiplayerScroller_.removeFromParentAndCleanup(true);
                    this.multiplayerScroller_ = this.loadScroller();
                    this.addChild(this.multiplayerScroller_);
                    
                    this.multiplayerScroller_.loadLayout(ScrollerType.SCROLLER_CHALLENGES);
                    this.titleSprite_.setDisplayFrame(CCSpriteFrameCache.sharedSpriteFrameCache().spriteFrameByName("mp_mpTitle.png"));
                    this.animateTitle();
                }
            }
        }
    }
    public override void willLeaveMenu()
    {
        return;
    }
    /// <summary>
    /// Shows either the login or the logout item, depending on whether the login state is
    /// Facebook-logged-in, so exactly one of the two is visible.
    /// </summary>
    public void updateFacebookButton()
    {
        StdCApi.CCLOG("updateFacebookButton: %d", new object[] { (int)GameManager.sharedGameManager().multiplayerSystem().loginState()});
        if (GameManager.sharedGameManager().multiplayerSystem().loginState() != LoginState.LS_LOGGEDIN_FB)
        {
            StdCApi.CCLOG("NOT LS_LOGGEDIN_FB");
            this.fbLoginMenuItem.Visible = true;
            this.fbLogoutMenuItem.Visible = false;
            return;
        }
        StdCApi.CCLOG("LS_LOGGEDIN_FB");
        this.fbLoginMenuItem.Visible = false;
        this.fbLogoutMenuItem.Visible = true;
    }
    /// <summary>
    /// Toggles Facebook login. When logged in, it logs out and then calls clickBack, which
    /// navigates by the current scroller mode.
    /// </summary>
    public void clickFacebookLoginOut(object target)
    {
        MultiplayerSystem multiplayer = GameManager.sharedGameManager().multiplayerSystem();
        if (multiplayer.loginState() == LoginState.LS_LOGGEDIN_FB)
        {
            GameManager.sharedGameManager().facebookLogout();
            this.clickBack();
            return;
        }
        {
            // The login is started from the loading screen's displayed handler, with this menu
            // passed to login; facebookDidLogin or facebookFailedLogin later removes
            // loadingScreen_.
            this.loadingScreen_ = LoadingScreen.node();
            this.addChild(this.loadingScreen_, 10);
            MultiplayerMenu weakSelf = this;
            this.loadingScreen_.LoadScreenDisplayedHandler = new global::System.Action(() => {
                        GameManager.sharedGameManager().facebook().login(weakSelf);
                    });
        }
        this.loadingScreen_.displayLoadingScreen();
    }
    /// <summary>
    /// The Facebook callback object is cleared first and set back to the multiplayer system only
    /// after a successful post-login step.
    /// </summary>
    public void facebookDidLogin(object obj)
    {
        StdCApi.CCLOG("LoginPanel: Facebook just did login :)");
        GameManager.sharedGameManager().facebook().setCallbackObject(null);
        GameManager.sharedGameManager().multiplayerSystem().processFacebookPostLoginWithHandler((ErrorState errorState) =>
            {
                switch (errorState)
                {
                    case ErrorState.ERROR_NO_ERROR:
                        // On success the gid is reset to 0 and the button is updated before the
                        // callback object is handed back.
                        GameData.sharedGameData().setGid(0);
                        this.updateFacebookButton();
                        GameManager.sharedGameManager().facebook().setCallbackObject(GameManager.sharedGameManager().multiplayerSystem());
                        break;
                    case ErrorState.ERROR_FACEBOOK_COMMUNICATION:
                    {
                        UIAlertView alert = new UIAlertView().initWithTitle("Oops!", "Error connecting to facebook.", null, "OK", null);
                        alert.show();
                        break;
                    }
                    case ErrorState.ERROR_SERVER_COMMUNICATION:
                    {
                        UIAlertView alert1 = new UIAlertView().initWithTitle("Error!", "Could not connect to game server!", null, "OK", null);
                        alert1.show();
                        break;
                    }
                }
                // Runs after every case, including error states the switch does not list, so the
                // loading screen from clickFacebookLoginOut is always removed.
                this.loadingScreen_.removeFromParentAndCleanup(true);
            });
    }
    /// <summary>
    /// Shows the failure alert and removes the loading screen from clickFacebookLoginOut;
    /// loadingScreen_ stays set afterwards.
    /// </summary>
    public void facebookFailedLogin(object obj)
    {
        UIAlertView alert = new UIAlertView().initWithTitle("Oops!", "Facebook login failed", null, "OK", null);
        alert.show();
        this.loadingScreen_.removeFromParentAndCleanup(true);
    }
    /// <summary>
    /// Called through the "refreshList" notification. It only unloads the list while the challenge
    /// list is shown, so the new-game and friend views are left alone.
    /// </summary>
    public void refreshChallenges(object target)
    {
        if ((int)this.multiplayerScroller_.type() == (int)ScrollerType.SCROLLER_CHALLENGES)
        {
            this.multiplayerScroller_.unloadCurrentList();
        }
    }
    /// <summary>
    /// Called from didLoadFromCCB and the "UpdateMPWins" notification; the wins count is cast to
    /// int and shown as "Wins: N".
    /// </summary>
    public void refreshMPWins(object target)
    {
        int wins = (int)(GameData.sharedGameData().mpWins());
        StdCApi.CCLOG("mpWins:::%d", new object[] { wins});
        this.mpWinsLabel_.String = NSString.stringWithFormat("Wins: %d", new object[] { wins});
    }
    public override void dealloc()
    {
        // Removes the observers added in init so notifications stop reaching this menu.
        NSNotificationCenter.defaultCenter().removeObserver(this);
    }
    /// <summary>
    /// Creates and initializes a menu, which registers its notification observers through init.
    /// </summary>
    public static MultiplayerMenu node()
    {
        return (MultiplayerMenu)new MultiplayerMenu().init();
    }
}
