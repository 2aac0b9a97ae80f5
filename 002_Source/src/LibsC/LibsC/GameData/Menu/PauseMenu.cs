/*
 * Hosts the pause screen as a layer that wraps a PauseLayout loaded from a CCB file, choosing the
 * single-player or multiplayer variant. show pauses game sound, fades the HUD, refreshes the stars
 * and times, plays the "begin" animation and enables the buttons and keyboard. hide reverses the
 * sound and HUD steps and disables input. Resume, restart and exit all call hide first before
 * acting on the global manager. reloadMenu rebuilds the loaded node tree and restores the active
 * state if the layer is visible.
 */
using cocos2d;

public class PauseMenu:CCLayer
{
    protected CGSize initialSize_;
    protected PauseLayout pauseNode_;
    protected CGSize screenMenuSize_;
    /// <summary>
    /// Multiplayer flag, kept so screen-size reloads pick the same CCB file and so restart can be
    /// ignored.
    /// </summary>
    protected bool mp_;

    protected CCSprite star1Outline_;
    protected CCSprite star2Outline_;
    protected CCSprite star3Outline_;

    protected CCSprite star1Off_;
    protected CCSprite star2Off_;
    protected CCSprite star3Off_;

    protected CCSprite star1On_;
    protected CCSprite star2On_;
    protected CCSprite star3On_;

    protected GasTankMenu gasTankMenu_;

    public static object PauseMenuMP(bool mp)
    {
        return new PauseMenu().initForMP(mp);
    }

    /// <summary>
    /// Starts invisible before reloadMenu, so reloadMenu's visible branch is skipped and the menus
    /// stay disabled until show.
    /// </summary>
    public virtual object initForMP(bool mp)
    {
        if (base.init() != null)
        {
            @global.CCLOG("Initializing Pause Menu!");
            this.setVisible(false);
            initialSize_ = Device.getScreenSize();
            mp_ = mp;            
            
            reloadMenu(mp);
            hideMenu();
        }
        return this;
    }

    /// <summary>
    /// A non-repeating "p" or "P" resumes and "r" or "R" restarts; both actions are deferred to the
    /// main thread. Either key reports handled, even in multiplayer where restart does nothing.
    /// </summary>
    public override bool ccKeyDown(NSEvent @event)
    {
        if (NSString.lowercaseString(@event.characters()) == "p" && !@event.IsARepeat)
        {
            XnaTaskQueue.RunOnMainThread(() =>
            {
                btnResume();
            });
            return true;
        }
        else
        {
            if (NSString.lowercaseString(@event.characters()) == "r" && !@event.IsARepeat)
            {
                XnaTaskQueue.RunOnMainThread(() =>
                {
                    btnRestart();
                });
                return true;
            }
        }

        return false;
    }

    public void reloadMenu(bool mp)
    {
        // Removes the previous tree with cleanup, so repeated reloads do not stack layouts.
        if (pauseNode_ != null)
        {
            pauseNode_.removeFromParentAndCleanup(true);
        }

        //load in relevant menu
        string menuToLoad;
        if (!mp)
        {
            menuToLoad = Device.getFullFilePath("PauseMenu.ccbi");
        }
        else
        {
            menuToLoad = Device.getFullFilePath("PauseMenuMP.ccbi");
        }

        // The multiplier is applied only for this load and then put back to 1.0, so other CCB
        // loads are not affected.
        CCBReader.setPositionMultiplier(Device.positionMultiplier());

        // This menu is passed as the owner, and the root node is cast to PauseLayout, which the
        // CCB file must produce.
        pauseNode_ = (PauseLayout)CCBReader.nodeGraphFromFile(menuToLoad, (object)this);
        CCBReader.setPositionMultiplier(1.0f);
        this.addChild(pauseNode_);
        // hideMenu has just disabled everything, so a reload while the menu is visible re-applies
        // stars, times, the buttons and keyboard input.
        hideMenu();
        if (this.visible())
        {
            updateStars();
            pauseNode_.updateTimes();
            pauseNode_.enableMenu();
            this.setIsKeyboardEnabled(true);
        }
    }

	public void btnExit()
	{
        @global.CCLOG("PAUSE - EXIT TO MENU");
        exitToMenu();
	}

    /// <summary>
    /// hide runs first, so game sound is unpaused and the HUD fades back in before the game class
    /// exits and the "exitToMenu" notification is posted.
    /// </summary>
    public void exitToMenu()
    {
        hide();
        @global.MANAGER.gameClass().exitToMenu();
        NSNotificationCenter.defaultCenter().postNotificationName("exitToMenu", this);
    }


	/// <summary>
	/// Only single-player levels restart. In multiplayer the button and the R key do nothing.
	/// </summary>
	public void btnRestart()
	{
        @global.CCLOG("PAUSE - RESTART");

        if (!mp_)
        {
            retryLevel();
        }
	}

    /// <summary>
    /// Order: show the tutorial, post "fadeOut", hide the pause screen, reset the world, then start
    /// the simulation. Physics is then left off with the HUD's tap-to-start flag set, and
    /// "a_restart" is posted last.
    /// </summary>
    public void retryLevel()
    {
        @global.MANAGER.rootGameLayer().showTutorial();

        NSNotificationCenter.defaultCenter().postNotificationName("fadeOut", this);
        hide();
        @global.MANAGER.resetWorld();

        @global.MANAGER.startSimulation();
        @global.MANAGER.setPhysicsRunning(false);
        ((MotoXGame)@global.MANAGER.gameClass()).hudLayer().setTapToStartPhysics(true);

        NSNotificationCenter.defaultCenter().postNotificationName("a_restart", this);
    }

	/// <summary>
	/// hide unpauses sound and disables input before the simulation starts again.
	/// </summary>
	public void btnResume()
	{
        @global.CCLOG("PAUSE - RESUME");
        hide();
        @global.MANAGER.startSimulation();
	}

    /// <summary>
    /// The new size is not read. The tree is rebuilt from mp_ between LOCK_DRAW and UNLOCK_DRAW, so
    /// the node swap happens inside the draw lock.
    /// </summary>
    public void updateScreenSize(CGSize newSize)
    {
        @global.LOCK_DRAW();

        reloadMenu(mp_);

        @global.UNLOCK_DRAW();
    }

    /// <summary>
    /// Needs both pauseNode_ and gasTankMenu_ to be set.
    /// </summary>
    public void hideMenu()
    {
        pauseNode_.disableMenu();
        gasTankMenu_.disableMenu();

        this.setIsKeyboardEnabled(false);
    }

    public void show()
    {
        // The visibility guard keeps repeated calls from pausing sound twice or restarting the
        // animation.
        if (!this.visible())
        {
            @global.MANAGER.soundManager().pauseGame();
           
            @global.MANAGER.soundManager().playSound ("/Menu/Pause", 1.0f);

            ((MotoXGame)@global.MANAGER.gameClass()).hudLayer().fadeOut();

            updateStars();
    
            // The loaded node's user object must be a CCBAnimationManager. Its "begin" sequence
            // plays the entry animation.
            var animationManager = ((CCBAnimationManager)pauseNode_.UserObject);
            animationManager.runAnimationsForSequenceNamed("begin");

            gasTankMenu_.Visible = false;
            gasTankMenu_.disableMenu();

            pauseNode_.updateTimes();
            pauseNode_.enableMenu();

            this.setIsKeyboardEnabled(true);

            // Made visible last, so hide's guard only acts once everything above has been set up.
            this.setVisible(true);
        }
    }

    public void hide()
    {
        // Mirrors show: it runs only when visible and undoes the sound pause and HUD fade before
        // disabling input.
        if (this.visible())
        {
            @global.MANAGER.soundManager().unpauseGame();

            ((MotoXGame)@global.MANAGER.gameClass()).hudLayer().fadeIn();

            this.setVisible(false);

            hideMenu();
        }
    }

    /// <summary>
    /// With no current level nothing changes. Cases 0, 1 and 2 light that many stars from the left,
    /// and any other value lights all three. For example, Stars = 2 lights stars 1 and 2, and star
    /// 3 shows its off sprite and outline. The outline sprites are optional and skipped when null,
    /// but the On and Off sprites must be set.
    /// </summary>
    public void updateStars()
    {
        LevelInfo currentLevel = @global.GAMEDATA.currentLevel();
        if(currentLevel != null)
        {
            int stars = currentLevel.Stars;

            switch (stars)
            {
                //clear them all
                case(0) :
                {
                    star1On_.setVisible(false);
                    star1Off_.setVisible(true);
                    if (star1Outline_ != null)
                    {
                        star1Outline_.setVisible(true);
                    }

                    star2On_.setVisible(false);
                    star2Off_.setVisible(true);
                    if (star2Outline_ != null)
                    {
                        star2Outline_.setVisible(true);
                    }

                    star3On_.setVisible(false);
                    star3Off_.setVisible(true);
                    if (star3Outline_ != null)
                    {
                        star3Outline_.setVisible(true);
                    }

                    break;
                }
                //only left lit up
                case(1) :
                {
                    star1On_.setVisible(true);
                    star1Off_.setVisible(false);
                    if (star1Outline_ != null)
                    {
                        star1Outline_.setVisible(false);
                    }

                    star2On_.setVisible(false);
                    star2Off_.setVisible(true);
                    if (star2Outline_ != null)
                    {
                        star2Outline_.setVisible(true);
                    }

                    star3On_.setVisible(false);
                    star3Off_.setVisible(true);
                    if (star3Outline_ != null)
                    {
                        star3Outline_.setVisible(true);
                    }

                    break;
                }
                //left + middle
                case(2) :
                {
                    star1On_.setVisible(true);
                    star1Off_.setVisible(false);
                    if (star1Outline_ != null)
                    {
                        star1Outline_.setVisible(false);
                    }

                    star2On_.setVisible(true);
                    star2Off_.setVisible(false);
                    if (star2Outline_ != null)
                    {
                        star2Outline_.setVisible(false);
                    }

                    star3On_.setVisible(false);
                    star3Off_.setVisible(true);
                    if (star3Outline_ != null)
                    {
                        star3Outline_.setVisible(true);
                    }

                    break;
                }
                //all of the stars. equal to 3 or greater
                default:
                {
                    star1On_.setVisible(true);
                    star1Off_.setVisible(false);
                    if (star1Outline_ != null)
                    {
                        star1Outline_.setVisible(false);
                    }

                    star2On_.setVisible(true);
                    star2Off_.setVisible(false);
                    if (star2Outline_ != null)
                    {
                        star2Outline_.setVisible(false);
                    }

                    star3On_.setVisible(true);
                    star3Off_.setVisible(false);
                    if (star3Outline_ != null)
                    {
                        star3Outline_.setVisible(false);
                    }

                    break;
                }
            }
        }
    }

    public override void dealloc()
    {
        @global.CCLOG("Deallocating Pause Menu!");
    }

    /// <summary>
    /// Calls plain init rather than initForMP, so no CCB is loaded and pauseNode_ stays null.
    /// </summary>
    public static PauseMenu node()
    {
        return (PauseMenu)(new PauseMenu()).init();
    }
}
