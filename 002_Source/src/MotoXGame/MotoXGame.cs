/*
 * Runs one play session of the bike game. init builds the game logic, HUD, pause menu and end
 * menu, marks the game as running and subscribes levelFinished to the "levelwin" notification.
 * levelLoaded must then run with a bike set, because it creates the ghost recorder and ghost
 * entity that update, levelFinished and doPendingWork use. A finished run that beats the stored
 * ghost time only flags the ghost; doPendingWork writes it later, when the player moves on through
 * loadNextLevel, exitToMenu or reset. dealloc unsubscribes and tears the layers down.
 */
using System;
using System.Security.Cryptography;

public class MotoXGame : NSObject, GameProtocol
{
	public Bike Moto 
	{
		get 
		{
			return moto ();
		}
		set 
		{
			setMoto (value);
		}
	}
	
	/// <summary>
	/// Set in init from the game manager's mode. It selects the HUD and pause-menu variants and how
	/// the ghost file is named, and decides whether doPendingWork saves game data.
	/// </summary>
	protected bool mp_;			//Multiplayer mode switch

	protected Bike moto_;
	protected GhostRecorder ghostRecord_;
	protected GhostEntity ghostEntity_;
	/// <summary>
	/// In single player this is "g_" followed by the level name; in multiplayer it is the pending
	/// challenge id, or "new_challenge" when that id is null.
	/// </summary>
	protected string ghostFileName_;
	/// <summary>
	/// Raised by levelFinished after a faster run and cleared by doPendingWork once the recorder
	/// has been saved.
	/// </summary>
	protected bool pendingSaveGhost_;
	
	public GameLogic GameLogic 
	{
		get 
		{
			return gameLogic ();
		}
		set 
		{
			setGameLogic (value);
		}
	}
	protected GameLogic gameLogic_;

	public HudLayer HudLayer 
	{
		get 
		{
			return hudLayer ();
		}
	}
	protected HudLayer hudLayer_;
	
	public object EndMenu 
	{
		get 
		{
			return endMenu ();
		}
	}

	protected PauseMenu pauseMenu_;
	protected EndMenuProtocol endMenu_;
	public Bike moto ()
	{
		return moto_;
	}
	
	public void setMoto (Bike moto)
	{
		moto_ = moto;
	}
	
	public GameLogic gameLogic ()
	{
		return gameLogic_;
	}
	
	public void setGameLogic (GameLogic gameLogic)
	{
		gameLogic_ = gameLogic;
	}
	
	public HudLayer hudLayer ()
	{
		return hudLayer_;
	}
	
	public object endMenu ()
	{
		return endMenu_;
	}
	
	public override object init ()
	{
		if (base.init () != null) {
			@global.CCLOG ("Initializing game class!");
			pendingSaveGhost_ = false;
			moto_ = null;
			gameLogic_ = (GameLogic)new GameLogic ().init ();
			mp_ = false;
			// Any mode other than single player counts as multiplayer.
			if (GameManager.sharedGameManager ().gameMode () != GameMode.GM_SINGLEPLAYER)
				mp_ = true;

			// mp_ must be set before these three calls, because createHud, createPauseMenu and
			// createEndMenu all depend on the mode.
			createHud ();
			createPauseMenu ();
			createEndMenu ();
			@global.MANAGER.setGameState (GameState.GAMESTATE_RUNNING);
			// levelFinished is driven by the "levelwin" notification rather than by a direct call.
			NSNotificationCenter.defaultCenter ().addObserver (this, new SEL ("levelFinished"), "levelwin", null);
			ContentConfig contentCfg = @global.GAMEDATA.contentConfig ();
			contentCfg.updateCurrentBikeResourceState ();
			@global.MANAGER.soundManager ().loadBank ("Gameplay.bank");
		}
		return this;
	}
	
	public void levelLoaded (string levelName)
	{
		// Without a bike nothing is prepared, so any earlier ghost objects stay in place.
		if (moto_ == null)
			return;

		gameLogic_.reset ();
		gameLogic_.updateCurrentBike (moto_);
		bool useGhost = true;
		if (!mp_)
			ghostFileName_ = NSString.stringWithFormat ("g_%@", levelName);
		else
		{
			mp_ = true;
			string challengeId = GameManager.sharedGameManager ().multiplayerSystem ().pendingChallenge ()._id;
			if (challengeId == null)
			{
				challengeId = "new_challenge";
				// A challenge without an id has no stored ghost, so GhostFromFile gets null
				// instead of a file name, while recordings still go to "new_challenge".
				useGhost = false;
			}
			ghostFileName_ = challengeId;
		}
			
		ghostRecord_ = moto_.createGhostRecorder ();
		if (useGhost)
			ghostEntity_ = (GhostEntity)GhostEntity.GhostFromFile (ghostFileName_);
		else
			ghostEntity_ = (GhostEntity)GhostEntity.GhostFromFile (null);
		
		// The HUD's best time is the ghost's time, or -1 when no ghost was recorded.
		if (ghostEntity_.hasRecordedGhost ()) 
		{
			hudLayer_.setBestTime (ghostEntity_.time ());
		} 
		else 
		{
			hudLayer_.setBestTime (-1);
		}
	}
	
	public void levelFinished (NSNotification notification)
	{
		// A run is kept only if the manager's time beats the ghost's time; the file itself is
		// written later by doPendingWork.
		if (@global.MANAGER.time () < ghostEntity_.time ()) 
		{
			ghostEntity_.updateWithRecordedGhost (ghostRecord_);
			pendingSaveGhost_ = true;
		}
		// This is checked before the state is set to win below, so repeated "levelwin"
		// notifications play the finish sound only once.
		if (@global.MANAGER.gameState () != GameState.GAMESTATE_WIN) 
		{
			@global.CCLOG ("Play Level Win Sound!!! :)");
			@global.MANAGER.soundManager ().playSound ("/Finish", 1f);
		}
		// These two posts come from the bike's final state: dead at the finish, and nitro above
		// 0.99.
		if (moto_.dead ()) 
		{
			NSNotificationCenter.defaultCenter ().postNotificationName ("a_afterLife", this, null);
		}
		if (moto_.nitro () > .99f) 
		{
			NSNotificationCenter.defaultCenter ().postNotificationName ("a_fullyCharged", this, null);
		}
		
		@global.MANAGER.setGameState (GameState.GAMESTATE_WIN);
		Camera defCam = @global.MANAGER.gameScene ().mainCamera ();
		// The camera stops following the bike once the level is won.
		defCam.setFollowEntity (null);
		gameLogic_.updateLevelInfo ();
		// An NSNumber sent as the notification object sets the end menu's wait time; any other
		// object leaves the wait time unchanged.
		NSNumber waitTime = notification.Object as NSNumber;
		if (waitTime != null)	
			endMenu_.setWaitTime (waitTime.floatValue ());

		displayEndMenu ();
	}
	
	public void updateScreenSize (CGSize newSize)
	{
		// The null checks cover the destroy methods, which clear these fields.
		if (hudLayer_ != null) 
		{
			hudLayer_.updateScreenSize (newSize);
		}
		if (pauseMenu_ != null) 
		{
			pauseMenu_.updateScreenSize (newSize);	
		}
		if (endMenu_ != null) 
		{
			endMenu_.updateScreenSize (newSize);
		}
	}

	// HUD LAYER
	// Controls the whole HUD layer of the game

	public void createHud ()
	{
		RootGameLayer rgl = @global.MANAGER.rootGameLayer ();
		hudLayer_ = (HudLayer)HudLayer.HudMP (mp_);
		// Z-order 50 keeps the HUD below the pause and end menus, which are added at 51.
		rgl.addChild (hudLayer_, 50);
	}

	public void destroyHud ()
	{
		hudLayer_.removeFromParentAndCleanup (true);
		hudLayer_ = null;
	}

	public void createPauseMenu ()
	{
		pauseMenu_ = (PauseMenu)PauseMenu.PauseMenuMP (mp_);
		@global.MANAGER.rootGameLayer ().addChild (pauseMenu_, 51);
	}
	
	public void destroyPauseMenu ()
	{
		pauseMenu_.removeFromParentAndCleanup (true);
		pauseMenu_ = null;
	}
	
	public void displayPauseMenu ()
	{
		pauseMenu_.show ();
	}
	
	public void hideMenus ()
	{
		pauseMenu_.hide ();
		endMenu_.hide ();
	}

	//END MENU - After level finished
	public void createEndMenu ()
	{
		if (GameManager.sharedGameManager ().gameMode () == GameMode.GM_SINGLEPLAYER) 
		{
			// global:: selects the EndMenu type, because this class has its own EndMenu property.
			endMenu_ = global::EndMenu.node ();
		}
		else 
		{
			endMenu_ = EndMenuMP.node ();
		}
		@global.MANAGER.rootGameLayer ().addChild ((CCNode)endMenu_, 51);
	}
	
	public void destroyEndMenu ()
	{
		endMenu_.__removeFromParentAndCleanup (true);
		endMenu_ = null;
	}
	
	public void displayEndMenu ()
	{
		endMenu_.show ();
	}
	
	public void hideEndMenu ()
	{
		endMenu_.hide ();
	}

	
// UPDATE LOGIC

	public void simulationStateWillChange (SimulationState newState, SimulationState prevState)
	{
	}
	public void gameStateWillChange (GameState newState, GameState prevState)
	{
		// Only moves into or out of the lost state touch the HUD: entering it passes 0.5 to
		// setTapToRetryInSecs, and leaving it removes the indicator.
		if ((prevState != GameState.GAMESTATE_LOST) && (newState == GameState.GAMESTATE_LOST)) 
		{
			hudLayer_.setTapToRetryInSecs (0.5f);
		}
		else if ((prevState == GameState.GAMESTATE_LOST) && (newState != GameState.GAMESTATE_LOST)) 
		{
			hudLayer_.removeTapToRetryIndicator ();
		}
	}
	public void loadNextLevel ()
	{
		// Removes the game scene's child tagged 100, if there is one, before pending work is saved
		// and play resumes.
		CCNode endMenuBackground = @global.MANAGER.gameScene ().getChildByTag (100);
		if (endMenuBackground != null) 
		{
			endMenuBackground.removeFromParentAndCleanup (true);
		}
		doPendingWork ();
		@global.MANAGER.setGameState (GameState.GAMESTATE_RUNNING);
	}
	
	public void exitToMenu ()
	{
		CCNode endMenuBackground = @global.MANAGER.gameScene ().getChildByTag (100);
		if (endMenuBackground != null) 
		{
			endMenuBackground.removeFromParentAndCleanup (true);
		}
		doPendingWork ();
        // After pending data is saved, leaving the level is handed to whichever observer listens
        // for "leaveLevel".
        NSNotificationCenter.defaultCenter ().postNotificationName ("leaveLevel", this, null);
    }
	
	public void reloadCurrentLevel (bool useCheckpoint)
	{
	}


	/// <summary>
	/// Called every frame; it needs levelLoaded to have created the ghost entity first.
	/// </summary>
	public void update (float dt)
	{
		hudLayer_.update (dt);
		gameLogic_.update (dt);
		ghostEntity_.update (dt);
	}
	
	public void reset ()
	{
		gameLogic_.reset ();
		// Pending ghost and game data are written before the state goes back to running.
		doPendingWork ();
		@global.MANAGER.setGameState (GameState.GAMESTATE_RUNNING);
		if (endMenu_.visible ()) 
		{
			endMenu_.hide ();
		}
	}
	
	public void doPendingWork ()
	{	
		if (!mp_)
		{
		// Multiplayer runs do not save game data here.
		@global.GAMEDATA.saveData ();
		}
		if (pendingSaveGhost_) 
		{
			// The recorder is written to the chosen file first. Its buffers are then swapped and
			// the ghost's old data cleared, after which the HUD receives the new best time.
			ghostRecord_.saveToFile (ghostFileName_);
			ghostRecord_.swapBuffers ();
			pendingSaveGhost_ = false;
			ghostEntity_.clearOldGhost ();
			if (ghostEntity_.hasRecordedGhost ()) 
			{
				hudLayer_.setBestTime (ghostEntity_.time ());
			}
		}
	}

	public void processSoundContactsFrom (PhysicsObject entityA, PhysicsObject entityB)
	{
		gameLogic_.processSoundContactsFrom (entityA, entityB);	
	}
	
	public void saveLevelInfo  (NSMutableDictionary saveData)
	{
		// Writes the three star times in order under "times"; loadLevelInfo reads them back by
		// index.
		NSMutableArray times = new NSMutableArray ().init ();
		times.addObject (NSNumber.numberWithFloat (gameLogic_.star1Time ()));
		times.addObject (NSNumber.numberWithFloat (gameLogic_.star2Time ()));
		times.addObject (NSNumber.numberWithFloat (gameLogic_.star3Time ()));
		saveData.setObject (times, "times");
	}
	
	public void loadLevelInfo (NSMutableDictionary loadData, string fileName)
	{
		NSArray times = (NSArray)((NSDictionary<object>)loadData).objectForKey<object> ("times");
		// A missing "times" entry leaves the logic's times unchanged; a present one must hold at
		// least three numbers.
		if (times != null) 
		{
			gameLogic_.setLevelTime1 (((NSArray<object>)times).objectAtIndex (0).floatValue (), 
			                         ((NSArray<object>)times).objectAtIndex (1).floatValue (), 
			                         ((NSArray<object>)times).objectAtIndex (2).floatValue ());
		}
	}

	public override void dealloc ()
	{
		// Unsubscribes first, so no "levelwin" notification reaches levelFinished during teardown.
		NSNotificationCenter.defaultCenter ().removeObserver (this);
		gameLogic_.removeSplashMessages ();
		gameLogic_.dealloc ();
		gameLogic_ = null;
		destroyHud ();
		destroyPauseMenu ();
		destroyEndMenu ();
		@global.CCLOG ("Deallocating game class!");
	}
}
