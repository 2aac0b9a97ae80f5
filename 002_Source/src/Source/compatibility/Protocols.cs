/*
 * Interfaces and one struct through which game, menu, touch, camera, download, popup and score
 * code call one another without depending on concrete classes. UnityGame uses the score interface
 * to request embed variables at startup.
 */
using System;
using System.Collections.Generic;

public interface ButtonDelegate
{
	void buttonClicked(CCMenuItem button);
	void buttonSelected(CCMenuItem button);
	void buttonUnselected(CCMenuItem button);
}

public interface CCBAnimationManagerDelegate
{
	void completedAnimationSequenceNamed(string name);
}

public interface CCTouchOneByOneDelegate
{
	bool ccTouchBegan(UITouch touch, UIEvent @event);
	void ccTouchMoved(UITouch touch, UIEvent @event);
	void ccTouchEnded(UITouch touch, UIEvent @event);
}

/// <summary>
/// Holds two corner points; nothing here requires end to lie above or to the right of origin.
/// </summary>
public struct CGSquare
{
	public CGPoint origin;
	public CGPoint end;
}

public interface DownloadHandlerDelegate
{
	/// <summary>
	/// Spelled didDowloadDataToPath, and implementers must match this spelling exactly or the
	/// interface is not implemented.
	/// </summary>
	void didDowloadDataToPath(string path);
	void downloadFailed(int errorCode);
	void writeFileFailed();
	void connectionFailed();
}

public interface EndMenuProtocol
{
	void updateScreenSize(CGSize newSize);
	void show();
	void hide();
	void hideMenu();
	void setBestTime(float bestTime, float prevBestTime, bool isFirstTime);
	void setTime(float newTime, float ghostTime);
	/// <summary>
	/// This name is separate from any removeFromParentAndCleanup a node class has, so an
	/// implementing node must define it as well.
	/// </summary>
	void __removeFromParentAndCleanup(bool cleanup);
	bool visible();
	bool TimeImproved { get; set; }
	void setWaitTime(float time);
}

public interface GameProtocol
{
	object init();
	void dealloc();
	void updateScreenSize(CGSize newSize);
	void createHud();
	void destroyHud();
	void createPauseMenu();
	void destroyPauseMenu();
	void displayPauseMenu();
	void hideMenus();
	/// <summary>
	/// Receives both the new and the previous state, so an implementer can react to a specific
	/// transition such as pause to play.
	/// </summary>
	void simulationStateWillChange(SimulationState newState, SimulationState prevState);
	void gameStateWillChange(GameState newState, GameState prevState);
	void update(float dt);
	void reset();
	void levelLoaded(string levelName);
	void processSoundContactsFrom(PhysicsObject entityA, PhysicsObject entityB);
	void loadNextLevel();
	void exitToMenu();
	void saveLevelInfo(NSMutableDictionary saveData);
	void loadLevelInfo(NSMutableDictionary loadData, string fileName);
	void doPendingWork();
	GameLogic GameLogic { get; }
}

public interface GhostController
{
	NSMutableArray getExtraGhostData(PhysicsEntity physicsEntity);
	void setExtraGhostData(NSMutableArray ghostData);
	void update(float dt);
	void setGhostSprites(NSMutableArray ghostSprites);
}

public interface ICamera
{
	float speedZoom();
	float factorSmoothX();
	float factorSmoothY();
	void disableCamera();
	void enableCamera();
	float zoomSmooth();
}

/// <summary>
/// Posting and launching each come in three overloads that add a level and then a name.
/// getEmbedVariables hands its string-keyed dictionary back through a callback rather than a return
/// value, and that dictionary may be null.
/// </summary>
public interface INorronorAPIWrapper
{
	void postHighscore(int score);
	void postHighscore(int score, int level);
	void postHighscore(int score, int level, string name);
	void launchHighscores();
	void launchHighscores(int level);
	void launchHighscores(int level, string name);
	void getEmbedVariables(Action<Dictionary<string, object>> callback);
}

public interface IPhysicsEntity
{
	b2Body body();
}

public interface MCMenuTouchReceiver
{
	bool ccTouchBegan(UITouch touch, UIEvent @event);
	void ccTouchMoved(UITouch touch, UIEvent @event);
	void ccTouchEnded(UITouch touch, UIEvent @event);
	void ccTouchCancelled(UITouch touch, UIEvent @event);
}

public interface MainLayerDelegate
{
	void loadMainMenu();
	void unloadMainMenu();
	void loadLevelSelectionMenu();
	void unloadLevelSelectionMenu();
	void loadPackSelectionMenu();
	void unloadPackSelectionMenu();
	void loadMultiplayerMenu();
	void unloadMultiplayerMenu();
	void unloadCurrentMenu();
	/// <summary>
	/// Returns object, so callers must cast before using the result.
	/// </summary>
	object addChild(CCNode child, int z);
}

public interface MountableObject
{
	void setMountShift(CGPoint objectStartPos);
	void setPose(CGPoint pos, float angle);
	void setMountingObject(PhysicsObject mountingObject);
	void setOpacity(float opacity);
	float opacity();
}

public interface MultiplayerBarProtocol
{
	bool load(CCNode parent);
	bool unload();
	void setY(float y);
	int index();
	void disable();
	void enable();
}

public interface PopupProtocol
{
	bool load();
	void display();
	/// <summary>
	/// Typed object, so both implementers and callers must cast it to its real type.
	/// </summary>
	object Delegate { get; set; }
	string Text { get; set; }
}
