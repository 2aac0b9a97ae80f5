/*
 * Holds the game configuration dictionary and applies its values to the physics world, the game
 * class and the parallax layer through the global manager. readGameConfig loads a plist by file
 * name, sets the GL clear colour from that name, stores the dictionary and prepares resources;
 * loadGameConfig then applies physics, resources, game class and parallax in that order. The
 * physics setters and setGameClass write into gameConfig_ under the keys the loaders read and also
 * apply the value live. Those setters need gameConfig_ to exist, so readGameConfig or
 * loadDefaultGameConfig must run first.
 */
using System;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

public class Config : NSObject {
	// Tags
	protected bool devMode_; // If we are debugging the game
	protected bool basicMode_; // If we are using the basic render functions
	/// <summary>
	/// True while a parallax layer is loaded; updateParallax uses it so load and unload happen once
	/// per change.
	/// </summary>
	protected bool drawParallax_; // Parallax flag
	protected int currentLevel_; // Id for the current level
	
	//world
	protected NSDictionary gameConfig_; // Stores current GameConfig data

    // Accessors
	public bool DrawParallax {
		get { return this.drawParallax(); }
		set { this.setDrawParallax(value); }
	}
	
	public bool drawParallax() {
		return this.drawParallax_;
	}
	
	public void setDrawParallax(bool drawParallax) {
		this.drawParallax_ = drawParallax;
	}
	
	public bool DevMode {
		get { return this.devMode(); }
		set { this.setDevMode(value); }
	}
	
	public bool devMode() {
		return this.devMode_;
	}
	
	public void setDevMode(bool devMode) {
		this.devMode_ = devMode;
	}
	
	public bool BasicMode {
		get { return this.basicMode(); }
		set { this.setBasicMode(value); }
	}
	
	public bool basicMode() {
		return this.basicMode_;
	}
	
	public void setBasicMode(bool basicMode) {
		this.basicMode_ = basicMode;
	}

	public int CurrentLevel {
		get { return this.currentLevel(); }
		set { this.setCurrentLevel(value); }
	}

	public int currentLevel() {
		return this.currentLevel_;
	}
	
	public void setCurrentLevel(int currentLevel) {
		this.currentLevel_ = currentLevel;	
	}

	// Interface
	public override object init() {
		// Only the three flags are reset; currentLevel_ keeps its default of zero and gameConfig_
		// stays null until a config is read or defaults are loaded.
		if(base.init() != null) {
			this.drawParallax_ = false;
			this.devMode_ = false;
			this.basicMode_ = false;
		}
	
		return this;
	}

	/// <summary>
	/// The clear colour is set before the load result is checked, so it changes even when reading
	/// fails; on failure gameConfig_ keeps its previous contents and false is returned.
	/// </summary>
	public bool readGameConfig(string path) {
		NSDictionary gameConfig = Encryption.DictionaryWithContentsOfFile(Device.getFullFilePath(path));

		// Change the color
		string lastComponent = NSString.lastPathComponent( path );

		// Only the last path component is compared, so a directory prefix does not matter; each
		// colour byte is divided by 255 to give the 0 to 1 range glClearColor takes.
		if ( NSString.isEqualToString( lastComponent, "GameConfig_T1.plist" ) )
		{
			// light brown
			NSObject.glClearColor( 206.0f / 255.0f, 154.0f / 255.0f, 119.0f / 255.0f, 255.0f / 255.0f );
		}
		else if ( NSString.isEqualToString( lastComponent, "GameConfig_T2.plist" ) )
		{
			// yellow
			NSObject.glClearColor( 254.0f / 255.0f, 213.0f / 255.0f, 77.0f / 255.0f, 255.0f / 255.0f );
		}
		else if ( NSString.isEqualToString( lastComponent, "GameConfig_T3.plist" ) )
		{
			// blue
			NSObject.glClearColor( 26.0f / 255.0f, 113.0f / 255.0f, 165.0f / 255.0f, 255.0f / 255.0f );
		}
		else
		{
			// maroon
			NSObject.glClearColor( 47.0f / 255.0f, 10.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f );
		}

		if(gameConfig != null) {
			this.gameConfig_ = gameConfig;
			this.prepareResources();
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Each key is optional: a missing one leaves that physics setting as it is.
	/// </summary>
	public void loadPhysics() {
		NSNumber pGY = (NSNumber)NSDictionary_Extentions.objectForKey( this.gameConfig_, "gy" );
		NSNumber pVIter = (NSNumber)NSDictionary_Extentions.objectForKey( this.gameConfig_, "viter" );
		NSNumber pPIter = (NSNumber)NSDictionary_Extentions.objectForKey( this.gameConfig_, "piter" );
		NSNumber pTS = (NSNumber)NSDictionary_Extentions.objectForKey( this.gameConfig_, "ts" );

		if(pGY != null) {
			this.setGravityY(pGY.floatValue());	
		}

		if(pVIter != null) {
			this.setVIter(pVIter.intValue());
		}
		
		if(pPIter != null) {
			this.setPIter(pPIter.intValue());
		}

		if(pTS != null) {
			this.setTimeStep(pTS.floatValue());
		}
	}
	
	public void loadParallax() {
		string pLax = (string)NSDictionary_Extentions.objectForKey( this.gameConfig_, "laxpath" );
		
		// A non-empty path is cut to its file name; null goes on to updateParallax and unloads any
		// loaded parallax.
		if ( !NSString.isEqualToString( pLax, "" ) && pLax != null )
		{
			pLax = NSString.lastPathComponent( pLax );
		}
		
		this.updateParallax(pLax);
	}
	
	public void unloadParallax() {
		this.updateParallax(null);
	}
	
	public void loadGameClass() {
		string pClass = (string)NSDictionary_Extentions.objectForKey( this.gameConfig_, "cgame" );

		if(pClass != null) {
			this.setGameClass(pClass);
		}
	}

	public void prepareResources() {
		NSMutableArray resources = NSMutableArray.arrayWithArray( (NSArray)NSDictionary_Extentions.objectForKey( this.gameConfig_, "GameResources" ) );
		
		if(resources != null) {
			@global.CCLOG("Resources count is: %d", resources.count());
			@global.MANAGER.resourceManager().setResourcesArray(resources);
		}
	}

	public void loadResources() {
	}
	
	
	public void loadTags() {
	}
	
	/// <summary>
	/// Physics comes first and parallax last; prepareResources runs here again even when
	/// readGameConfig already called it.
	/// </summary>
	public void loadGameConfig() {
		this.loadPhysics();
		this.prepareResources();
		this.loadGameClass();
		this.loadParallax();
	}

	/// <summary>
	/// An existing dictionary is kept and only the default keys are overwritten: gravity -60, 20
	/// velocity and 10 position iterations, the default time step, music on and an empty game class
	/// name.
	/// </summary>
	public void loadDefaultGameConfig() {
		@global.CCLOG("Loading default config");
		if(this.gameConfig_ == null) {
			this.gameConfig_ = new NSMutableDictionary();
		}
		this.setGravityY(-60);
		this.setVIter(20);
		this.setPIter(10);
		this.setTimeStep(@global.DEFAULT_TIMESTEP);
		this.setMusicEnabled(true);
		this.setGameClass("");
	}
	
	public void setGravityY(float gy) {
		this.gameConfig_.setValue( NSNumber.numberWithFloat( gy ), "gy" );
		b2World world = @global.MANAGER.physics().World;
		world.SetGravity( new b2Vec2( 0.0f, gy ) );
	}

	public void setVIter(int vIter) {
		this.gameConfig_.setValue( NSNumber.numberWithInt( vIter ), "viter" );
		@global.MANAGER.physics().VelocityIterations = vIter;
	}

	public void setPIter(int pIter) {
		this.gameConfig_.setValue( NSNumber.numberWithInt( pIter ), "piter" );
		@global.MANAGER.physics().PositionIterations = pIter;
	}

	public void setTimeStep(float timeStep) {
		this.gameConfig_.setValue( NSNumber.numberWithFloat( timeStep ), "ts" );
		@global.MANAGER.physics().TimeStep = timeStep;
	}

	/// <summary>
	/// Only changes of state act: a new path while a parallax is already shown is ignored, so
	/// switching files needs a call with null first.
	/// </summary>
	public void updateParallax(string parallaxFilePath) {
		if(parallaxFilePath != null) {
			if(!this.drawParallax_) {
				@global.MANAGER.rootGameLayer().loadParallax(parallaxFilePath);
				this.drawParallax_ = true;
			}
		}
		else {
			if(this.drawParallax_) {
				@global.MANAGER.rootGameLayer().unloadParallax();
				this.drawParallax_ = false;
			}
		}
	}
	
	/// <summary>
	/// The name is stored even when no class matches it, and the current game class is released in
	/// both cases; a new one is created only when the lookup succeeds, which the return value
	/// reports.
	/// </summary>
	public bool setGameClass(string gameClassName) {
		Type gameClass = NSObject.NSClassFromString(gameClassName);
		this.gameConfig_.setValue(gameClassName, "cgame");
	
		if(gameClass != null ) {
			@global.MANAGER.deallocGameClass();
			@global.MANAGER.initGameClass(gameClass);
			return true;
		}
	
		@global.MANAGER.deallocGameClass();	
		return false;
	}
	
	public void setMusicEnabled(bool musicEnabled) {
		this.gameConfig_.setValue( NSNumber.numberWithBool( musicEnabled ), "music" );
	}
	
	/// <summary>
	/// A missing music key counts as disabled.
	/// </summary>
	public bool isMusicEnabled() {
		NSNumber pMusic = (NSNumber)NSDictionary_Extentions.objectForKey( this.gameConfig_, "music" );
		return ( pMusic != null && pMusic.boolValue() );
	}

	/// <summary>
	/// Returns the stored path as is, not cut to its file name as loadParallax does.
	/// </summary>
	public string parallaxFile() {
		return (string)this.gameConfig_.valueForKey("laxpath");
	}

	public string gameClass() {
		return (string)NSDictionary_Extentions.objectForKey( this.gameConfig_, "cgame" );
	}
}
