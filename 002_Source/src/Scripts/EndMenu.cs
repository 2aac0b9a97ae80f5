/*
 * Runs the end-of-level overlay that appears after a race. It loads the layout from
 * LevelCompletedMenu.ccbi and shows it in two stages. show() and showNow() play the first
 * animation and schedule displayEndPanel(). That call may first give way to a review prompt and
 * then reveal the stars, the best-time panel and the buttons. The button handlers (exit, restart,
 * next) every fifth play first route through an upsell popup, whose callback finishes the action.
 * hide() and hideMenu() undo the visible state, and the "PopupResume" notification re-enters
 * displayEndPanel().
 */
using System;

public class EndMenu : CCLayer, CCBAnimationManagerDelegate, EndMenuProtocol
{
	protected CGSize initialSize_;
	
	protected LevelCompletedLayout levelCompletedNode_;
	
	protected bool pendingShow_;
	
	protected bool mpMenu_;
	
	protected bool displayingEndPanel_;
	
	protected bool displayingPopup_;
	
	/// <summary>
	/// Each star has an "off" and an "on" sprite; updateStars() shows exactly one sprite of each
	/// pair, while hideAllStars() hides both.
	/// </summary>
	protected CCSprite star1Off_;
	
	protected CCSprite star2Off_;
	
	protected CCSprite star3Off_;
	
	protected CCSprite star1On_;
	
	protected CCSprite star2On_;
	
	protected CCSprite star3On_;
	
	protected CCLabelTTF timeLabel_;
	
	protected CCLabelTTF bestTimeLabel_;
	
	protected CCLabelTTF bestTimeOldLabel_;
	
	protected bool timeImproved_;
	
	protected BestTimeAnimation ccbNewBestTime_;
	
	protected BestTimeAnimation ccbBestTime_;
	
	protected CCLabelBMFont bmFontChallengeFriend_;
	
	protected CCLabelBMFont bmFontNote_;
	
	protected CCParticleSystemQuad confettiPSystem_;
	
	/// <summary>
	/// Delay in seconds between showNow() starting the first animation and displayEndPanel()
	/// running; init() sets it to 0.5.
	/// </summary>
	protected float waitTime_;
	
	public bool TimeImproved
	{
		get
		{
			return timeImproved();
		}
		set
		{
			setTimeImproved(value);
		}
	}
	
	/// <summary>
	/// Plain read of the flag; the setter in the TimeImproved property goes through
	/// setTimeImproved(), which refuses changes while the menu is visible.
	/// </summary>
	public bool timeImproved()
	{
		return timeImproved_;
	}

	public float WaitTime
	{
		get
		{
			return waitTime();
		}
		set
		{
			setWaitTime(value);
		}
	}
	
	public float waitTime()
	{
		return waitTime_;
	}
	
	public void setWaitTime(float waitTime)
	{
		waitTime_ = waitTime;
	}
	
    /// <summary>
    /// playCount is static, so the count is shared by every EndMenu instance for the life of the
    /// process.
    /// </summary>
    static EndMenu()
    {
      playCount = 0;
    }

	protected CCPositionType kCCPositionTypeRelative;

	/// <summary>
	/// Starts hidden and resets every display flag before reloadMenu() builds the layout, so a
	/// fresh instance never shows stale state.
	/// </summary>
	public override object init()
	{
		if ((object)(base.init()) != null)
		{
      @global.CCLOG("Initializing End Menu!");
			
			pendingShow_ = false;
			
			timeImproved_ = false;
			
			confettiPSystem_ = null;
			
			waitTime_ = 0.5F;
			
			displayingEndPanel_ = false;
			
			displayingPopup_ = false;
			
			this.setVisible(false);
			
			initialSize_ = Device.getScreenSize();

      // Each construction counts as one play. The upsell is on for the 5th, 10th, 15th...
      // instance: playCount 5 gives 5 % 5 == 0, so true; playCount 6 gives false.
      EndMenu.playCount++;
      showUpsell = EndMenu.playCount > 0 && EndMenu.playCount % 5 ==0; 

      // reloadMenu() reads showUpsell, so the flag has to be computed before this call.
      reloadMenu();
			
			hideMenu();
			
			// The observer lets an outside "PopupResume" notification re-run displayEndPanel();
			// dealloc() removes it.
			NSNotificationCenter.defaultCenter().addObserver(this, new SEL("displayEndPanel"), "PopupResume", null);
		}
		
		return this;
	}
	
	/// <summary>
	/// Can run again after init() through updateScreenSize(), so it first detaches any earlier
	/// layout node before loading a new one from the .ccbi file with this object as owner.
	/// </summary>
	public void reloadMenu()
	{
		if (levelCompletedNode_ != null)
		{
			levelCompletedNode_.removeFromParentAndCleanup(true);
		}
		
		String path = Device.getFullFilePath("LevelCompletedMenu.ccbi");
		
		levelCompletedNode_ = ((LevelCompletedLayout)(CCBReader.nodeGraphFromFile(path, this)));
		
		base.addChild(levelCompletedNode_);

    // The store buttons are added only when this play does not show the upsell popup.
    if(!showUpsell)
    {
      levelCompletedNode_.AddAppstoreButtons();
    }
		
		if (bmFontChallengeFriend_ != null)
		{
			// Doubling happens on each reload, so it applies only when these labels exist at that
			// moment.
			bmFontChallengeFriend_.Scale *= 2F;
		}
		
		if (bmFontNote_ != null)
		{
			bmFontNote_.Scale *= 2F;
		}
		
		// A freshly loaded layout starts with its menus hidden until showNow() calls enableMenu().
		hideMenu();
	}

  public static EndMenu node()
  {
    return (EndMenu) new EndMenu().init();
  }
	
	/// <summary>
	/// A pending scheduled displayEndPanel() is cancelled first so it cannot fire after the menu
	/// starts leaving.
	/// </summary>
	public void btnExit()
	{
    @global.CCLOG("END - EXIT TO MENU");
		
		cancelDisplayEndPanelIfNeeded();

    if (showUpsell)
    {
      // The menu is disabled while the upsell popup is up, and btnExitSecondPart() runs from the
      // popup's callback instead of right away.
      levelCompletedNode_.disableMenu();
      UpsellPopupHelper.showPopup(this, () => btnExitSecondPart());
    }
    else
    {
      btnExitSecondPart();
    }
	}

  public void btnExitSecondPart()
  {
    this.hide();
    // Unity hack: exit on external event
    @global.MANAGER.gameClass().exitToMenu();
    NSNotificationCenter.defaultCenter().postNotificationName("exitToMenu", this, null);
  }
	
	/// <summary>
	/// Order matters. The world is reset and the simulation started, then physics is paused and the
	/// HUD set to start it on tap, so the restarted level waits for the player.
	/// </summary>
	public void btnRestart()
	{
    @global.CCLOG("END - Restart");
		
		cancelDisplayEndPanelIfNeeded();
    // Unity hack: exit on external event
    @global.MANAGER.gameClass().exitToMenu();
		NSNotificationCenter.defaultCenter().postNotificationName("fadeOut", this, null);
		hide();
		@global.MANAGER.resetWorld();
		@global.MANAGER.startSimulation();
		@global.MANAGER.setPhysicsRunning(false);
		@global.MANAGER.rootGameLayer().showTutorial();
		
		((MotoXGame) @global.MANAGER.gameClass()).hudLayer().setTapToStartPhysics(true);
		
		NSNotificationCenter.defaultCenter().postNotificationName("a_restart", this, null);
	}

  private static int playCount;
  private bool showUpsell;

  /// <summary>
  /// Same upsell gate as btnExit(): every fifth play the popup comes first and btnNextActual() runs
  /// from its callback.
  /// </summary>
  public void btnNext()
  {
    @global.CCLOG("END - NEXT");
		
    if (showUpsell)
    {
      levelCompletedNode_.disableMenu();
      UpsellPopupHelper.showPopup(this, () => btnNextActual());
    }
    else
    {
      btnNextActual();
    }
  }
	
	public void btnNextActual()
	{
		// Leaving for the next level depends on consumeBar() succeeding; otherwise the menu stays
		// up and an out-of-gas popup is attached to it.
		if (@global.GAMEDATA.consumeBar())
		{
			this.hide();
			
			@global.MANAGER.gameClass().loadNextLevel();
			
			NSNotificationCenter.defaultCenter().postNotificationName("leaveLevel", this, null);
			NSNotificationCenter.defaultCenter().postNotificationName("nextLevel", this, null);
		}
		else
		{
			@global.GAMEMANAGER.addOutOfGasPopupToNode(this);
		}
	}
	
	public void btnChallengeFriend()
	{
		UIAlertView alert = (new UIAlertView()).initWithTitle("Oops!", "Not implemented yet!", null, "OK", null);
		
		alert.show();
	}
	
	/// <summary>
	/// Reloads under the draw lock so the old layout node is not drawn while being replaced.
	/// </summary>
	public void updateScreenSize(CGSize newSize)
	{
		@global.LOCK_DRAW();
		
		reloadMenu();
		
		@global.UNLOCK_DRAW();
	}
	
	public void cancelDisplayEndPanelIfNeeded()
	{
		if (displayingEndPanel_)
		{
			base.unschedule(new SEL("displayEndPanel"));
			
			displayingEndPanel_ = false;
		}
	}
	
	/// <summary>
	/// Reached from the timer set in showNow() and from the "PopupResume" notification. On the
	/// first pass, if verifyAndSggestReview() returns true, it only sets displayingPopup_ and
	/// returns. A later pass with displayingPopup_ already true skips that check and reveals the
	/// panel. The unschedule at the top makes the timed call fire only once.
	/// </summary>
	public void displayEndPanel()
	{
		base.unschedule(new SEL("displayEndPanel"));
		
		if (!displayingPopup_ && (@global.GAMEMANAGER.verifyAndSggestReview()))
		{
			displayingPopup_ = true;
			
			return;
		}
		
		displayingPopup_ = false;
		
		displayingEndPanel_ = false;
		
		CCBAnimationManager mgr = ((CCBAnimationManager) levelCompletedNode_.UserObject);
		
		mgr.runAnimationsForSequenceNamed("begin_2");
		
		// Each button fades in over 0.2 s after a 0.2 s delay, starting from the opacity 0 that
		// disableMenu() sets.
		levelCompletedNode_.btnSubmitScore_.runAction(CCSequence.actions(CCDelayTime.actionWithDuration(0.2F), new object[]{CCFadeIn.actionWithDuration(0.2F)}));
		
		if (levelCompletedNode_.appstoreButton_ != null)
		{
			levelCompletedNode_.appstoreButton_.runAction(CCSequence.actions(CCDelayTime.actionWithDuration(0.2F), new object[]{CCFadeIn.actionWithDuration(0.2F)}));
		}

		if (levelCompletedNode_.googleplayButton_ != null)
		{
			levelCompletedNode_.googleplayButton_.runAction(CCSequence.actions(CCDelayTime.actionWithDuration(0.2F), new object[]{CCFadeIn.actionWithDuration(0.2F)}));
		}
		
		// In the multiplayer layout the stars and best-time panels are left untouched.
		if (!mpMenu_)
		{
			updateStars();
			
			ccbBestTime_.setVisible(!timeImproved_);
			
			ccbNewBestTime_.setVisible(timeImproved_);
		}
		
		// Only one best-time animation plays: the "new best" one when the time improved, the plain
		// one otherwise.
		if (timeImproved_)
		{
			mgr = ((CCBAnimationManager) ccbNewBestTime_.UserObject);
			
			mgr.runAnimationsForSequenceNamed("begin");
			
			return;
		}
		
		mgr = ((CCBAnimationManager) ccbBestTime_.UserObject);
		
		mgr.runAnimationsForSequenceNamed("begin");
	}

	
	/// <summary>
	/// Run 0.5 s after show() through a delayed CCCallFunc. It places the emitter at the horizontal
	/// centre of the top edge of the screen. hideMenu() removes it.
	/// </summary>
	public void throwConfettis()
	{
		String textureName = Device.getFullFilePath("Particles/Confettis.plist");

        confettiPSystem_ = (CCParticleSystemQuad)CCParticleSystemQuad.particleWithFile(textureName);

        confettiPSystem_.PositionType = kCCPositionTypeRelative;

        base.addChild(confettiPSystem_, 1);
		
		var screenSize = Device.getScreenSize();

        confettiPSystem_.setPosition(new CGPoint(screenSize.width / 2, screenSize.height));
	}
	
	public void hideMenu()
	{
		if (confettiPSystem_ != null)
		{
			confettiPSystem_.removeFromParentAndCleanup(true);
			
			confettiPSystem_ = null;
		}
		
		levelCompletedNode_.disableMenu();
	}
	
	/// <summary>
	/// Acts only when the menu is hidden and show() has requested it, so repeated calls do nothing
	/// until the next show().
	/// </summary>
	public void showNow()
	{
		if ((!base.visible()) && pendingShow_)
		{
			((MotoXGame) @global.MANAGER.gameClass()).hudLayer().fadeOut();
			
			CCBAnimationManager mgr = ((CCBAnimationManager) levelCompletedNode_.UserObject);
			
			mgr.runAnimationsForSequenceNamed("begin");
			
			displayingEndPanel_ = true;
			
			// displayingEndPanel_ marks the timer as pending so cancelDisplayEndPanelIfNeeded()
			// knows to unschedule it.
			schedule(new SEL("displayEndPanel"), waitTime_);
			
			levelCompletedNode_.updateTimes();
			
			levelCompletedNode_.enableMenu();
			this.setVisible(true);

			pendingShow_ = false;
		}
	}
	
	/// <summary>
	/// Hides the stars and both best-time panels before showing, so displayEndPanel() reveals them
	/// fresh rather than leaving them from the previous level.
	/// </summary>
	public void show()
	{
		if (!base.visible())
		{
			if (!mpMenu_)
			{
				ccbBestTime_.setVisible(false);
				
				ccbNewBestTime_.setVisible(false);
				
				hideAllStars();
			}
			
			pendingShow_ = true;
			
			var action1 = CCDelayTime.actionWithDuration(0.5F);
			
			base.runAction(CCSequence.actions(action1, new object[]{CCCallFunc.actionWithTarget(this, new SEL("throwConfettis"))}));
			
			showNow();
		}
	}
	
	/// <summary>
	/// pendingShow_ is cleared even when already hidden, so a queued show cannot slip through
	/// later.
	/// </summary>
	public void hide()
	{
		if (base.visible())
		{
			((MotoXGame) @global.MANAGER.gameClass()).hudLayer().fadeIn();
			
			this.setVisible(false);
			
			hideMenu();
		}
		
		pendingShow_ = false;
	}
	
	/// <summary>
	/// Submit is offered when the new best beats the previous one or this is the first completion.
	/// For example, 12.30 against 14.00 gives true, while 14.00 against 14.00 depends on
	/// isFirstTime. Each label and its shadow copy gets the same two-decimal text.
	/// </summary>
	public void setBestTime(float bestTime, float prevBestTime, bool isFirstTime)
	{
		bool isBetter = bestTime < prevBestTime ? true : isFirstTime;
		
		levelCompletedNode_.btnSubmitScore_.IsEnabled = isBetter;
		
		levelCompletedNode_.btnSubmitScore_.Visible = isBetter;
		
		levelCompletedNode_.TimeTTF.String = NSString.stringWithFormat("%.2f", new object[]{@global.MANAGER.time()});
		
		ccbNewBestTime_.BestTimeTTF.String = NSString.stringWithFormat("%.2f", new object[]{bestTime});
		
		ccbBestTime_.BestTimeTTF.String = NSString.stringWithFormat("%.2f", new object[]{bestTime});
		
		ccbNewBestTime_.BestTimeOldTTF.String = NSString.stringWithFormat("%.2f", new object[]{prevBestTime});
		
		//Unity specific, Time and bestTime is set also for label shadows
		levelCompletedNode_.TimeTTF2.String = NSString.stringWithFormat("%.2f", new object[]{@global.MANAGER.time()});
		
		ccbNewBestTime_.BestTimeTTF2.String = NSString.stringWithFormat("%.2f", new object[]{bestTime});
		
		ccbBestTime_.BestTimeTTF2.String = NSString.stringWithFormat("%.2f", new object[]{bestTime});
		
		ccbNewBestTime_.BestTimeOldTTF2.String = NSString.stringWithFormat("%.2f", new object[]{prevBestTime});
	}
	
	public void setTime(float newTime, float ghostTime)
	{
	}

	/// <summary>
	/// Ignored while the menu is visible, so the best-time panel cannot switch while it is on
	/// screen.
	/// </summary>
	public void setTimeImproved(bool timeImproved)
	{
		if (base.visible())
		{
			return;
		}
		
		if (timeImproved)
		{
			ccbNewBestTime_.Visible = true;
			
			ccbBestTime_.Visible = false;
		}
		else
		{
			ccbNewBestTime_.Visible = false;
			
			ccbBestTime_.Visible = true;
		}
		
		timeImproved_ = timeImproved;
	}
	
	public void hideAllStars()
	{
		star1On_.setVisible(false);
		
		star1Off_.setVisible(false);
		
		star2On_.setVisible(false);
		
		star2Off_.setVisible(false);
		
		star3On_.setVisible(false);
		
		star3Off_.setVisible(false);
	}
	
	/// <summary>
	/// Stars 0, 1 and 2 light that many stars; any other value, including counts above three,
	/// lights all three. With no current level nothing changes.
	/// </summary>
	public void updateStars()
	{
		LevelInfo level = @global.GAMEDATA.currentLevel();
		
		if (level != null)
		{
			int stars = level.Stars;
			
			switch (stars)
			{
			case 0:
				star1On_.setVisible(false);
				
				star1Off_.setVisible(true);
				
				star2On_.setVisible(false);
				
				star2Off_.setVisible(true);
				
				star3On_.setVisible(false);
				
				star3Off_.setVisible(true);
				
				break;
			case 1:
				star1On_.setVisible(true);
				
				star1Off_.setVisible(false);
				
				star2On_.setVisible(false);
				
				star2Off_.setVisible(true);
				
				star3On_.setVisible(false);
				
				star3Off_.setVisible(true);
				
				break;
			case 2:
				star1On_.setVisible(true);
				
				star1Off_.setVisible(false);
				
				star2On_.setVisible(true);
				
				star2Off_.setVisible(false);
				
				star3On_.setVisible(false);
				
				star3Off_.setVisible(true);
				
				break;
			default:
				star1On_.setVisible(true);
				
				star1Off_.setVisible(false);
				
				star2On_.setVisible(true);
				
				star2Off_.setVisible(false);
				
				star3On_.setVisible(true);
				
				star3Off_.setVisible(false);
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Removes the "PopupResume" observer added in init().
	/// </summary>
	public override void dealloc()
	{
		NSNotificationCenter.defaultCenter().removeObserver(this);

    @global.CCLOG("Deallocating End Menu!");
	}
	
	/// <summary>
	/// The interface members forward to the base layer so EndMenuProtocol callers reach the CCLayer
	/// behaviour.
	/// </summary>
	void EndMenuProtocol.__removeFromParentAndCleanup(bool a)
	{
		base.__removeFromParentAndCleanup(a);
	}
	
	bool EndMenuProtocol.visible()
	{
		return base.visible();
	}

	public void removeFromParentAndCleanup(bool a)
	{
    base.__removeFromParentAndCleanup(a);
	}

	public void completedAnimationSequenceNamed(string name)
	{
	}
}
