/*
 * Builds and runs the heads-up display for a level: time, best time and level labels, pause and
 * restart buttons in one menu, a nitro meter child layer and, in multiplayer mode, a badge showing
 * retries left. initForMP creates every node and must run before update, updateScreenSize, the
 * fades or input handling, since they all use those nodes. Touch and key input share two flags:
 * tapToStartPhysics_ holds physics off until the first input, and waitingTapToRetry_ turns the
 * next tap or a retry key into reload. The "hud_fadein" and "hud_fadeout" notifications show or
 * hide the HUD and turn menu input on or off.
 */
using System;
using CocosSharp;
using Microsoft.Xna.Framework;
using ObjCRuntime;
using UIKit;

public class HudLayer : CCLayer
{
	protected CCSprite pausePlaySprite_;
	protected CCSprite restartSprite_;
	protected CCSprite bgTimeSprite_;
	
	protected CCMenuItemSprite btnPausePlay_;
	protected CCMenuItemSprite btnRestart_;
	
	protected CCMenu hudMenu;
	
	protected CCLabelBMFont timeLabel_;
	protected CCLabelTTF bestTimeLabel_;
	protected CCLabelBMFont timeValueLabel_;
	protected CCLabelBMFont levelNumberLabel_;
	
	/// <summary>
	/// Cached screen size; updateScreenSize replaces it, and every position in this class is
	/// derived from it.
	/// </summary>
	protected CGSize s_;
	
	protected CCSprite tapRetryLabel_;
	/// <summary>
	/// Set by setTapToRetry and cleared by removeTapToRetryIndicator; while true, a touch or a
	/// retry key calls reload.
	/// </summary>
	protected bool waitingTapToRetry_;
	
	protected CCSprite splashSprite_;
	
	/// <summary>
	/// True after init and after each retryLevel; the next touch or key starts physics and clears
	/// it.
	/// </summary>
	protected bool tapToStartPhysics_;
	
	protected NitroLayer nitroLayer_;
	
	/// <summary>
	/// Multiplayer mode, fixed at initForMP; it decides whether reload spends retries and whether
	/// the retry badge exists.
	/// </summary>
	protected bool mp_;
	
	/// <summary>
	/// Created only when mp_ is true, so anything reading it must first check mp_.
	/// </summary>
	protected CCLabelTTF labelRetryCountTTF_;
	
	
	// Getters/Setters
	
	public bool TapToStartPhysics
	{
		// The property just forwards to the method pair below, so both ways of access read the
		// same field.
		get { return tapToStartPhysics(); }
		set { setTapToStartPhysics(value); }
	}
	
	public bool tapToStartPhysics()
	{
		return tapToStartPhysics_;
	}
	
	public void setTapToStartPhysics(bool tapToStartPhysics)
	{
		tapToStartPhysics_ = tapToStartPhysics;
	}
	
	// Static methods
	
	public static object HudMP(bool mp)
	{
		// initForMP returns this typed as object, so callers must cast the result back to
		// HudLayer.
		return (new HudLayer()).initForMP(mp);
	}
	
	// Instance methods
	
	public virtual object initForMP(bool mp)
	{
		// When init returns null, all setup is skipped but this is still returned.
		if (this.init() != null)
		{
			global.CCLOG("Initializing Hud Layer!");
			
			s_ = global.MANAGER.getScreenSize();
			mp_ = mp;
			
			// Creating the images
			
			bgTimeSprite_ = CCSprite.spriteWithSpriteFrameName("bghud_time.png");

			pausePlaySprite_ = CCSprite.spriteWithSpriteFrameName("hud_pause.png");
			restartSprite_ = CCSprite.spriteWithSpriteFrameName("hud_reset.png");
			
			// The tap is bound by selector name to the pause method below, so renaming either
			// method breaks the button.
			btnPausePlay_ = CCMenuItemSprite.itemWithNormalSprite(pausePlaySprite_, null, this, new SEL("pause"));
			
			btnRestart_ = CCMenuItemSprite.itemWithNormalSprite(restartSprite_, null, this, new SEL("reload"));
			
			// The item list ends with null, the same way every action list in this file does.
			hudMenu = CCMenu.menuWithItems(btnPausePlay_, btnRestart_, null);
			
			// Z-order 99 keeps the time background beneath the labels, which are added at 100.
			this.addChild(bgTimeSprite_, 99);
		
			int fontSize = 35;
			
			timeValueLabel_ = (CCLabelBMFont)CCLabelBMFont.labelWithString("0", "edo.fnt");

			timeValueLabel_.setAlignment(UITextAlignment.kCCTextAlignmentLeft);

			this.addChild(timeValueLabel_, 100);
			timeValueLabel_.setPosition(global.MANAGER.getScreenCenter());
			timeValueLabel_.setAnchorPoint(new CGPoint(0, 0.47f));
			timeValueLabel_.setColor(new ccColor3B(255, 255, 255));
			
			// Init all the labels for time, levels and best time
			timeValueLabel_.setScale(0.7f);
		
			timeLabel_ = (CCLabelBMFont)CCLabelBMFont.labelWithString("TIME: ", "edo.fnt");
			
			timeLabel_.setAnchorPoint(new CGPoint(1, 0.5f));
			timeLabel_.setScale(0.7f);

			this.addChild(timeLabel_, 100);
			
			// The first value of fontSize is replaced before use; the best-time font is scaled
			// from an iPad size through Device.
			fontSize = (int)Device.iPadXToThisDevice(23);
			
			var dim = new CGSize(200, 100);
			var alignment = UITextAlignment.kCCTextAlignmentCenter;
			
			bestTimeLabel_ = CCLabelTTF.labelWithString("", "edo sz.ttf", fontSize, dim, alignment);
			bestTimeLabel_.setVerticalAlignment(CCVerticalTextAlignment.kCCVerticalTextAlignmentTop);
			bestTimeLabel_.setColor(new ccColor3B(184, 194, 198));
			
			this.addChild(bestTimeLabel_, 100);
			
			if (Device.isRetinaEnabled())
			{
				// Retina devices draw this label at half scale.
				bestTimeLabel_.setScale(0.5f);
			}
			
			// We use that dirty + operator so the formatted string is evaluated before the call is made
			levelNumberLabel_ = (CCLabelBMFont)CCLabelBMFont.labelWithString("LEVEL: " + (global.GAMEDATA.currentLevelID() + 1), "edo.fnt");
			
			levelNumberLabel_.setAnchorPoint(new CGPoint(1, 0));
			levelNumberLabel_.setScale(0.7f);
			this.addChild(levelNumberLabel_, 100);
			
			this.addChild(hudMenu);
			
			// Call update screen size to put everything in place
			updateScreenSize(s_);
			
			tapRetryLabel_ = null;
			
			splashSprite_ = null;
			
			this.setTouchEnabled(true);
			this.setIsKeyboardEnabled(true);
			// Physics stays stopped until the first touch or key press after the HUD appears.
			tapToStartPhysics_ = true;
			
			nitroLayer_ = NitroLayer.node();
			
			this.addChild(nitroLayer_);
			nitroLayer_.updatePosition(s_);
			
			if (mp_)
			{
				var retryNotif = CCSprite.spriteWithSpriteFrameName("notif_circle.png");
				
				this.addChild(retryNotif);
				// Anchored top-centre at the screen's top edge, so the badge hangs down; with a
				// restart sprite 100 wide, its x is 80.
				retryNotif.Position = new CGPoint(restartSprite_.TextureRect.size.width * 0.8f, s_.height);
				retryNotif.AnchorPoint = new CGPoint(0.5f, 1.0f);
				retryNotif.Scale = 0.7f;
				
				
				var retryCount = global.GAMEMANAGER.multiplayerSystem().retryCount();
				labelRetryCountTTF_ = CCLabelTTF.labelWithString(NSString.stringWithFormat("%d", retryCount), "edo sz", 25);
				labelRetryCountTTF_.setHorizontalAlignment(UITextAlignment.kCCTextAlignmentCenter);
				labelRetryCountTTF_.setVerticalAlignment(CCVerticalTextAlignment.kCCVerticalTextAlignmentTop);
				
				retryNotif.addChild(labelRetryCountTTF_);
				// Places the count at 60% of the badge texture's width and height, inside the
				// badge.
				labelRetryCountTTF_.Position = new CGPoint(retryNotif.TextureRect.size.width * 0.6f, retryNotif.TextureRect.size.height * 0.6f);
				
			}
			
			// Both observers are removed in dealloc.
			NSNotificationCenter.defaultCenter().addObserver(this, new SEL("fadeIn"), "hud_fadein", null);
			NSNotificationCenter.defaultCenter().addObserver(this, new SEL("fadeOut"), "hud_fadeout", null);
		}
		
		return this;
	}
	
	public void pause()
	{
		global.CCLOG("Pause requested!");
		
		// The simulation is paused before the game class, cast to GameProtocol, is asked to show
		// the pause menu.
		global.MANAGER.pauseSimulation();
		
		(global.MANAGER.gameClass() as GameProtocol).displayPauseMenu();
	}
	
	public void reload()
	{
		global.CCLOG("Reload requested!");
		
		// Single player retries at once; multiplayer must spend a retry or get approval first.
		if (!mp_)
		{
			retryLevel();
		}
		else
		{
			// Physics is frozen while the retry decision is made, so the world does not move
			// during a prompt.
			global.MANAGER.setPhysicsRunning(false);
			
			if(global.GAMEMANAGER.multiplayerSystem().consumeRetry())
			{
				retryLevel();
			}
			else
			{
				// With no retries left, the multiplayer system decides: true retries, false
				// resumes the physics stopped above.
				global.GAMEMANAGER.multiplayerSystem().processOutOfRetries((res) =>
				                              	{
				                              		if (res)
				                              		{
				                              			retryLevel();
				                              		}
				                              		else
				                              		{
				                              			global.MANAGER.setPhysicsRunning(true);
				                              		}
				                              	}
				                          , this);
			}
		}
	}
	
	public void updateRetryCounter()
	{
		// Reads labelRetryCountTTF_, which exists only in multiplayer; both callers check mp_
		// first.
		var retryCount = global.GAMEMANAGER.multiplayerSystem().retryCount();
		(labelRetryCountTTF_).String = NSString.stringWithFormat("%d", retryCount);
	}
	
	public void retryLevel()
	{
		if (mp_)
		{
			// Refreshes the badge after reload has spent a retry.
			updateRetryCounter();
		}
		(global.MANAGER.gameClass() as GameProtocol).hideMenus();
		
		NSNotificationCenter.defaultCenter().postNotificationName("fadeOut", this, null);
		
		// The world is reset and the simulation restarted, but physics is then switched off, so
		// the new run waits for a tap.
		global.MANAGER.resetWorld();
		global.MANAGER.startSimulation();
		removeTapToRetryIndicator();
		
		global.MANAGER.setPhysicsRunning(false);
		
		global.MANAGER.rootGameLayer().showTutorial();
		
		// Re-arms the start-on-tap flag, which ccTouchesBegan and ccKeyDown then consume.
		tapToStartPhysics_ = true;
		
		NSNotificationCenter.defaultCenter().postNotificationName("a_restart", this, null);
	}
	
	public void removeTapToRetryIndicator()
	{
		waitingTapToRetry_ = false;
		
		// The splash is removed only together with the label, because makeTextSplash creates it
		// only after the label is shown.
		if (tapRetryLabel_ != null)
		{
			tapRetryLabel_.removeFromParentAndCleanup(true);
			tapRetryLabel_ = null;
			
			if (splashSprite_ != null)
			{
				splashSprite_.removeFromParentAndCleanup(true);
				splashSprite_ = null;
			}
		}
	}
	
	
	public void update(float dt)
	{
		
		// Shows the running time with two decimals, so 12.345 becomes "12.35".
		timeValueLabel_.setString(NSString.stringWithFormat("%.2f", global.MANAGER.time()));
		
		// Casts the game class to MotoXGame to feed the player bike's nitro and the frame time to
		// the nitro meter.
		Bike bikePlayer = (global.MANAGER.gameClass() as MotoXGame).Moto;
		
		float nitro = bikePlayer.nitro();
		
		nitroLayer_.updateLevel(nitro, dt);
	}
	
	public void setBestTime(float bestTime)
	{
		// With a best time, the label shows e.g. "Best: 3.50" and the background moves down to 96%
		// height to make room; otherwise the label is empty and the background returns to 98%.
		if (bestTime > 0)
		{
			bestTimeLabel_.setString(NSString.stringWithFormat("Best: %.2f", bestTime));
			
			bgTimeSprite_.Position = new CGPoint(s_.width * 0.49f, s_.height * 0.96f);
		}
		else
		{
			bestTimeLabel_.setString("");
			
			bgTimeSprite_.Position = new CGPoint(s_.width * 0.49f, s_.height * 0.98f);
		}
		
	}
	
	public void updateScreenSize(CGSize newSize)
	{
		s_ = newSize;
		
		global.CCLOG("Size: %f,%f", s_.width, s_.height);
		global.CCLOG("Pos: %f,%f", this.Position.x, this.Position.y);
		
		// The menu is centred, so the button positions below are offsets from the screen centre.
		hudMenu.setPosition(new CGPoint(s_.width / 2, s_.height / 2));
		
		// Size used for menu entries
		CGSize sizechk = pausePlaySprite_.TextureRect.size;
		CGSize sizerestart = restartSprite_.TextureRect.size;
		
		// Initially the label is at the center of the screen in case it's not updated
		CGPoint timeLabelPos = new CGPoint(s_.width * 0.5f, s_.height * 0.96f);
		
		CGPoint bestTimeLabelPos = new CGPoint(s_.width / 2, s_.height * 0.92f);
		
		CGPoint levelNumberLabelPos = new CGPoint(s_.width * 0.98f, s_.height * 0.01f);
		
		// Pause goes to the top-right corner and restart to the top-left; on a 1024x768 screen
		// with a 64x64 sprite, pause sits at (480, 352) from centre, screen point (992, 736).
		btnPausePlay_.Position = new CGPoint(s_.width / 2 - sizechk.width / 2, s_.height / 2 - sizechk.height / 2);
		btnRestart_.Position = new CGPoint(-s_.width / 2 + sizerestart.width / 2, s_.height / 2 - sizerestart.height / 2);
		
		bgTimeSprite_.Position = new CGPoint(s_.width * 0.49f, s_.height * 0.98f);
		
		timeLabel_.setPosition(timeLabelPos);
		// Both labels share one point; "TIME: " is anchored at its right edge and the value at its
		// left, so the text reads on as one line.
		timeValueLabel_.setPosition(timeLabelPos);
		
		bestTimeLabel_.setPosition(bestTimeLabelPos);
		
		// Anchored bottom-right, the level label sits in the lower-right corner at 98% width and
		// 1% height.
		levelNumberLabel_.setPosition(levelNumberLabelPos);
	}
	
	public override void draw()
	{
		
	}
	
	public void cleanupHud()
	{
		// Stops actions already running on these nodes, so a new fade does not mix with an
		// unfinished one; the menu itself is not included.
		pausePlaySprite_.cleanup();
		restartSprite_.cleanup();
		
		timeValueLabel_.cleanup();
		timeLabel_.cleanup();
		bestTimeLabel_.cleanup();
		
		bgTimeSprite_.cleanup();
		
		levelNumberLabel_.cleanup();
	}
	
	public void fadeOut()
	{
		cleanupHud();
		
		global.CCLOG("Disable buttons called!");
		
		float fadeTime = 0.1f;
		CCSprite pausePlaySprite = pausePlaySprite_;
		// Each node fades for 0.1 seconds and is then hidden.
		pausePlaySprite.runAction(CCSequence.actions(CCFadeOut.actionWithDuration(fadeTime), CCHide.action(), null));
		
		CCSprite restartSprite = restartSprite_;
		restartSprite.runAction(CCSequence.actions(CCFadeOut.actionWithDuration(fadeTime), CCHide.action(), null));
		
		CCLabelBMFont timeValueLabel = timeValueLabel_;
		timeValueLabel.runAction(CCSequence.actions(CCFadeOut.actionWithDuration(fadeTime), CCHide.action(), null));
		
		CCLabelBMFont timeLabel = timeLabel_;
		timeLabel.runAction(CCSequence.actions(CCFadeOut.actionWithDuration(fadeTime), CCHide.action(), null));
		
		CCLabelTTF bestTimeLabel = bestTimeLabel_;
		bestTimeLabel.runAction(CCSequence.actions(CCFadeOut.actionWithDuration(fadeTime), CCHide.action(), null));
		
		CCSprite bgTimeSprite = bgTimeSprite_;
		bgTimeSprite.runAction(CCSequence.actions(CCFadeOut.actionWithDuration(fadeTime), CCHide.action(), null));
		
		CCLabelBMFont levelNumberLabel = levelNumberLabel_;
		levelNumberLabel.runAction(CCSequence.actions(CCFadeOut.actionWithDuration(fadeTime), CCHide.action(), null));
		
		// Turning off menu touch also blocks the P and R keys, since ccKeyDown checks
		// hudMenu.IsTouchEnabled.
		hudMenu.setTouchEnabled(false);
	}
	
	public void fadeIn()
	{
		cleanupHud();
		
		global.CCLOG("Enable buttons called!");
		
		float fadeTime = 0.1f;
		CCSprite pausePlaySprite = pausePlaySprite_;
		// Nodes are made visible first so the fade-in can be seen.
		pausePlaySprite.runAction(CCSequence.actions(CCShow.action(),  CCFadeIn.actionWithDuration(fadeTime), null));
		
		CCSprite restartSprite = restartSprite_;
		restartSprite.runAction(CCSequence.actions(CCShow.action(),  CCFadeIn.actionWithDuration(fadeTime), null));
		
		CCLabelBMFont timeValueLabel = timeValueLabel_;
		timeValueLabel.runAction(CCSequence.actions(CCShow.action(), CCFadeIn.actionWithDuration(fadeTime), null));
		
		CCLabelBMFont timeLabel = timeLabel_;
		timeLabel.runAction(CCSequence.actions(CCShow.action(), CCFadeIn.actionWithDuration(fadeTime), null));
		
		CCLabelTTF bestTimeLabel = bestTimeLabel_;
		bestTimeLabel.runAction(CCSequence.actions(CCShow.action(), CCFadeIn.actionWithDuration(fadeTime), null));
		
		CCSprite bgTimeSprite = bgTimeSprite_;
		bgTimeSprite.runAction(CCSequence.actions(CCShow.action(), CCFadeIn.actionWithDuration(fadeTime), null));
		
		CCLabelBMFont levelNumberLabel = levelNumberLabel_;
		levelNumberLabel.runAction(CCSequence.actions(CCShow .action(), CCFadeIn.actionWithDuration(fadeTime), null));
		
		hudMenu.setTouchEnabled(true);
		
		if (mp_)
		{
			// The retry count may have changed while the HUD was hidden, so the badge is
			// refreshed.
			updateRetryCounter();
		}
	}
	
	public override void ccTouchesBegan(NSSet touches, UIEvent @event)
	{
		// The first touch starts physics; the tutorial is hidden only when the simulation is not
		// paused.
		if (tapToStartPhysics_)
		{
			global.MANAGER.setPhysicsRunning(true);
			
			tapToStartPhysics_ = false;
			
			if (global.MANAGER.simulation() != SimulationState.SIMULATION_PAUSE)
			{
				global.MANAGER.rootGameLayer().hideTutorial();
			}
		}
		// This is checked separately, so a single touch can both start physics and trigger a
		// retry.
		if (waitingTapToRetry_)
		{
			if (global.MANAGER.simulation() != SimulationState.SIMULATION_PAUSE)
			{
				reload();
			}
		}
	}
	
	public override bool ccKeyDown(NSEvent @event)

	{
		// P pauses and R reloads only for a new key press (not a repeat) while the menu accepts
		// input; the work runs on the main thread and the key is consumed.
		if (@event.characters().lowercaseString() == "p" && !@event.IsARepeat && hudMenu.IsTouchEnabled)
		{
			XnaTaskQueue.RunOnMainThread(delegate
				                             	{
				                             		pause();
				                             	}
				                            );
			return true;
		}
		
		if (@event.characters().lowercaseString() == "r" && !@event.IsARepeat && hudMenu.IsTouchEnabled)
		{
			XnaTaskQueue.RunOnMainThread(delegate
				                             	{
				                             		reload();
				                             	}
				                            );
			return true;
		}
			
		// When start-on-tap is armed, any key except code 53 starts physics, without hiding the
		// tutorial as a touch does.
		if (tapToStartPhysics_ && @event.keyCode() != 53)
		{
			global.MANAGER.setPhysicsRunning(true);
			
			tapToStartPhysics_ = false;
			
			return true;
		} 
			
		if (waitingTapToRetry_)
		{
			if (global.MANAGER.simulation() != SimulationState.SIMULATION_PAUSE)
			{
				
				// While waiting to retry and not paused, only key codes 49 and 36 trigger reload.
				if (@event.keyCode() == 49 || @event.keyCode() == 36)
				{
					reload();
					
					return true;
				}
			}
		}
		
		return false;
	}
	
	public void makeTextSplash()
	{
		float scf = 1;
		
		scf = CCDirector.sharedDirector().contentScaleFactor();
		
		// Pulses between 1.03 and 1.00 of the base size, divided by the content scale factor; at
		// factor 2 that is 0.515 and 0.5.
		CCScaleTo to1 = (CCScaleTo)CCScaleTo.actionWithDuration(0.3f, (float)1.03f/scf);
		CCScaleTo to2 = (CCScaleTo)CCScaleTo.actionWithDuration(0.3f, (float)1.00f/scf);
		
		CCEaseSineInOut ease1 = CCEaseSineInOut.actionWithAction(to1);
		CCEaseSineInOut ease2 = CCEaseSineInOut.actionWithAction(to2);
		
		CCSprite tapRetryLabel = tapRetryLabel_;
		// Expects tapRetryLabel_ to exist; this method runs as the last step of the sequence
		// started in setTapToRetry.
		tapRetryLabel.runAction(CCRepeatForever.actionWithAction(CCSequence.actions(ease1, ease2, null)));
		
		//Splash Sprite 
		
		splashSprite_ = CCSprite.spriteWithSpriteFrameName("dirt1.png");
		// Z-order 0 puts the darkened splash behind the label, which is added at 1, at the same
		// quarter-height point.
		this.addChild(splashSprite_, 0);
		splashSprite_.setColor(ccColor3B.ccBLACK);
		splashSprite_.setOpacity(225);
		splashSprite_.setPosition(new CGPoint(s_.width / 2, s_.height / 4));
		splashSprite_.setScale(0.98f);
		
		(splashSprite_).runAction(CCSpawn.actions(CCScaleTo.actionWithDuration(0.02f, 1), null));
		
	}

	
	public void setTapToRetry()
	{	
		// Only a lost game shows the prompt; otherwise the retry flag stays unset.
		if (global.MANAGER.gameState() != GameState.GAMESTATE_LOST)
		{
			return;
		}
		
		float scf = 1;
		
		scf = CCDirector.sharedDirector().contentScaleFactor();
		
		waitingTapToRetry_ = true;

		{
			tapRetryLabel_ = CCSprite.spriteWithFile("textSpaceToRetry.png");
			
			this.addChild(tapRetryLabel_, 1);
			
			tapRetryLabel_.setColor(new ccColor3B(254,237,94));
			
			tapRetryLabel_.setPosition(new CGPoint(s_.width / 2, s_.height / 4));
			
			tapRetryLabel_.setAnchorPoint(new CGPoint(0.5f, 0.5f));

			if (tapRetryLabel_ is CCLabelTTF)
			{				
				( tapRetryLabel_ as CCLabelTTF).setVerticalAlignment(CCVerticalTextAlignment.kCCVerticalTextAlignmentTop);    
			}
		
			// The label starts at twice its base size and shrinks back: at factor 2 it goes from
			// 1.0 to 0.5.
			tapRetryLabel_.setScale(2/scf);
			
			// Fade-in and shrink run together for 0.1 seconds, then after a 0.05 second pause
			// makeTextSplash is called by selector.
			tapRetryLabel_.runAction(CCSequence.actions(CCSpawn.actions(CCFadeIn.actionWithDuration(0.05f), CCScaleTo.actionWithDuration(0.1f, 1/scf), null), CCDelayTime.actionWithDuration(0.05f), CCCallFunc.actionWithTarget(this, new SEL("makeTextSplash")), null));
		}
	}
	
	public void setTapToRetryInSecs(float seconds)
	{
		// Nothing is scheduled once the prompt is already waiting.
		if (!waitingTapToRetry_)
		{
			this.runAction(CCSequence.actions(CCDelayTime.actionWithDuration(seconds), CCCallFunc.actionWithTarget(this, new SEL("setTapToRetry")), null));
		}
	}
	
	public override void dealloc()
	{
		// Unregisters the notification observers so the notifications no longer reach this layer
		// once it is freed.
		NSNotificationCenter.defaultCenter().removeObserver(this);
		
		nitroLayer_.removeFromParentAndCleanup(true);
		
		global.CCLOG("Deallocating Hud Layer!");
	}
	
	
	
	public static HudLayer node()
	{
		// Runs init only, so none of the setup in initForMP happens here.
		HudLayer layer = (HudLayer)(new HudLayer()).init();
		return layer;
	}

}
