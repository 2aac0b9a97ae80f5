/*
 * Singleton hub of the engine. initEngine creates the sound, resource, physics, entity and config
 * managers, the root game layer and the accelerometer feed, and must run before update. Each
 * frame, update steps physics and entities in play mode, advances one recorded frame in replay
 * mode, runs occlusion, and then updates the optional game class. The simulation moves between
 * stop, play, pause and replay through the start, pause and stop calls and resetWorld. On old
 * devices, physics, entities and the game class each run twice per frame.
 */
using System;
using System.Diagnostics;


/// <summary>
/// sharedManager creates one instance. copyWithZone, retain, release and autorelease all leave that
/// instance in place, and retainCount reports int.MaxValue.
/// </summary>
public class Manager : NSObject
{
	protected Physics physics_;
	public Physics Physics { get { return physics(); } }
public Physics physics() { return physics_; }


protected EntityManager entityManager_;
public EntityManager EntityManager { [DebuggerStepThrough] get { return entityManager(); } }
[DebuggerStepThrough]
public EntityManager entityManager() { return entityManager_; }


protected RootGameLayer rootGameLayer_;
public RootGameLayer RootGameLayer { [DebuggerStepThrough] get { return rootGameLayer(); } }
[DebuggerStepThrough]
public RootGameLayer rootGameLayer() { return rootGameLayer_; }


protected SimulationState simulation_;
public SimulationState Simulation { get { return simulation(); } }
public SimulationState simulation() { return simulation_; }


protected GameProtocol gameClass_;
public GameProtocol GameClass { get { return gameClass(); } }
public GameProtocol gameClass() { return gameClass_; }


protected GameState gameState_;
public GameState GameState { get { return gameState(); } set { setGameState(value); } }
public GameState gameState() { return gameState_; }


protected float time_;
public float Time { get { return time(); } set { setTime(value); } }
public float time() { return time_; }
public void setTime( float time)
{
	time_ = time;
}


protected ResourceManager resourceManager_;
public ResourceManager ResourceManager { get { return resourceManager(); } }
public ResourceManager resourceManager() { return resourceManager_; }


protected SoundManager soundManager_;
public SoundManager SoundManager { get { return soundManager(); } }
public SoundManager soundManager() { return soundManager_; }


protected CCLayer topLayer_;
public CCLayer TopLayer { get { return topLayer(); } }
public CCLayer topLayer() { return topLayer_; }


/// <summary>
/// When false, play mode still updates entities but takes no physics steps, so time_ does not
/// advance.
/// </summary>
protected bool physicsRunning_;
public bool PhysicsRunning { get { return physicsRunning(); } set { setPhysicsRunning(value); } }
public bool physicsRunning() { return physicsRunning_; }
public void setPhysicsRunning( bool physicsRunning)
{
	physicsRunning_ = physicsRunning;
}


protected CMMotionManager motionManager_;
public CMMotionManager MotionManager { get { return motionManager(); } }
public CMMotionManager motionManager() { return motionManager_; }


protected object baseConfig_;

protected Config config_;
public Config Config { [DebuggerStepThrough] get { return config(); } }
[DebuggerStepThrough]
public Config config() { return config_; }


protected UIDeviceOrientation orientation_;
public UIDeviceOrientation Orientation { get { return orientation(); } }
public UIDeviceOrientation orientation() { return orientation_; }
/// <summary>
/// Only the two landscape orientations are stored; any other orientation leaves the last landscape
/// value in place.
/// </summary>
public void orientationChanged(NSNotification notification)
{
	UIDeviceOrientation orientation = UIDevice.currentDevice().orientation();
	if(orientation == UIDeviceOrientation.UIDeviceOrientationLandscapeLeft || orientation == UIDeviceOrientation.UIDeviceOrientationLandscapeRight)
		orientation_ = orientation;
}



/// <summary>
/// When true, physics, entities and the game class are each updated twice per frame with the same
/// dt.
/// </summary>
protected bool isOldDevice_;

public override object init()
{
	if(base.init() != null) 
	{
		simulation_ = SimulationState.SIMULATION_STOP;
		physicsRunning_ = true;
		isOldDevice_ = Device.isOldDevice();
		orientation_ = UIDeviceOrientation.UIDeviceOrientationLandscapeRight;
	}
	return this;
}
/// <summary>
/// Order matters here: the root game layer must exist before the entity manager is given its game
/// scene.
/// </summary>
public virtual void initEngine( CCLayer topLayer)
{
	NSObject.glClearColor(0.0f, 0.0f, 0.0f, 1.0f);
	SplineUtils.InitMatrix();
	soundManager_ = (SoundManager)new SoundManager().init();
	
	resourceManager_ = (ResourceManager)new ResourceManager().init();
	
	physics_ = (Physics)new Physics().init();
	physics_.initPhysics();
	
	entityManager_ = (EntityManager)new EntityManager().init();
	
	rootGameLayer_ = RootGameLayer.node();
	topLayer.addChild(rootGameLayer_);
	
	topLayer_ = topLayer;
	
	CCSprite sp = CCSprite.spriteWithFile("norronor.png");
	sp.setPosition(new CGPoint(5,5));
	sp.setAnchorPoint(new CGPoint(0,0));
	// The very large z order draws this sprite above the other children of the root layer.
	rootGameLayer_.addChild(sp,999999999);
	
	entityManager_.setGameScene(rootGameLayer_.GameScene);
	
	config_ = (Config)new Config().init();
	
	motionManager_ = ObjectExtensions.init<CMMotionManager>(new CMMotionManager());
    // One sixtieth of a second, which is about 60 accelerometer updates per second.
    motionManager_.AccelerometerUpdateInterval = 0.016666668f;
	if(motionManager_.IsAccelerometerAvailable)
	{
		motionManager_.startAccelerometerUpdates();
	}
	
	UIDevice.currentDevice().beginGeneratingDeviceOrientationNotifications();
    // The observer is registered by the selector name "orientationChanged", so that method must
    // keep its name.
    NSNotificationCenter.defaultCenter().addObserver(this,new SEL("orientationChanged"),"UIDeviceOrientationDidChangeNotification",null);

	
	time_ = 0.0f;
	gameState_ = GameState.GAMESTATE_RUNNING;
}

public void update( float dt)
{
	soundManager_.update();
	
	if(simulation_ == SimulationState.SIMULATION_PLAY)
	{
	
		bool stepped = false;
			if(physicsRunning_)	
			{
				if (!isOldDevice_) 
				{
					stepped = physics_.step(dt);
				} 
				else 
				{
					// On old devices, stepped keeps only the second step's result.
					stepped = (physics_.step(dt));
					stepped = (physics_.step(dt));
	            }
			}
	        
	        // After a win, time_ stops advancing.
	        if(gameState_ != GameState.GAMESTATE_WIN) 
	        {
	            if(stepped) 
	            {
	                // Example: with a time step of 1/60, time_ grows by 1/60 per stepped frame, or
	                // by 2/60 on an old device.
	                time_ += physics_.timeStep();
	                if(isOldDevice_) 
	                {
	                    time_ += physics_.timeStep();
	                }
	            }
	        }
	    
	    if (!isOldDevice_) 
	    {
	        entityManager_.update(dt);
	    } 
	    else 
	    {
	        entityManager_.update(dt);
	        entityManager_.update(dt);
	    }
	
	
	} else if(simulation_ == SimulationState.SIMULATION_REPLAY) 
	{
	    // Replay runs no physics; entities move forward one recorded frame and the step counter
	    // rises by one.
	    entityManager_.forward(1);
	    physics_.setStep(physics_.step()+1);
	}
	
	// Occlusion runs here only in play mode; in replay, forward already updates it for each
	// entity.
	if(simulation_ == SimulationState.SIMULATION_PLAY) 
	{
	    entityManager_.updateOcclusion();
	}
	// The game class is updated in every simulation state, including stop and pause.
	if(gameClass_ != null) 
	{
		
		if(!isOldDevice_) 
	    {
	        gameClass_.update(dt);
	    } 
	    else 
	    {
	        gameClass_.update(dt);
	        gameClass_.update(dt);
	    }
	}
	
}
public GameScene gameScene()
{
	return rootGameLayer_.GameScene;
}

public CGSquare getPlayBoundary()
{
	return rootGameLayer_.GameScene.PlayBoundary;
}

public CGPoint getScreenCenter()
{
	CGSize s;
	s = CCDirector.sharedDirector().winSize();
	CGPoint center = new CGPoint(s.width/2.0f,s.height/2.0f);
	
	return center;
}

public CGSize getScreenSize()
{
	CGSize screenSize;
	screenSize =  Device.getScreenSize();
	return screenSize;
}

public virtual void initGameClass( Type c)
{
	gameClass_ = (GameProtocol) ((GameProtocol)ObjectRTTID.alloc(c)).init();
}


/// <summary>
/// Notifies the game class with the new and the old state before the change; setting the same state
/// does nothing.
/// </summary>
public void setGameState( GameState gameState)
{
	if(gameState != gameState_)
	{
		if (gameClass_ != null)
			gameClass_.gameStateWillChange(gameState, gameState_);
		gameState_ = gameState;
	}
}

public void startSimulation()
{
	simulation_ = SimulationState.SIMULATION_PLAY;
}

public void pauseSimulation()
{
	simulation_ = SimulationState.SIMULATION_PAUSE;
}

public void stopSimulation()
{
	physics_.resetStep();
	simulation_ = SimulationState.SIMULATION_STOP;
}

public void resetWorld()
{
	@global.MANAGER.config().loadPhysics();
	// Only a playing simulation keeps running through a reset; every other state is stopped.
	if(simulation_ == SimulationState.SIMULATION_STOP || simulation_ == SimulationState.SIMULATION_PAUSE || simulation_ == SimulationState.SIMULATION_REPLAY) 
	{
	    stopSimulation();
	}
	entityManager_.reset();
	if(gameClass_ != null) 
	{
	    gameClass_.reset();
	}
	
	soundManager_.reset();
	time_ = 0.0f;
	rootGameLayer_.GameScene.reset();
	physics_.resetStep();
	@global.globalColor_ = @global.ccc4FFromccc3B(ccColor3B.ccWHITE);
}
public void levelLoaded(string levelName)
{
	time_ = 0.0f;
	entityManager_.resetParallax();
	if(gameClass_ != null) 
	{
	    gameClass_.levelLoaded(levelName);
	}
}
/// <summary>
/// Only hides the layer; it stays in the scene tree.
/// </summary>
public void detachRootGameLayer()
{
	rootGameLayer_.setVisible(false);
}

public void attachRootGameLayer()
{
	rootGameLayer_.setVisible(true);
}

public void deallocGameClass()
{
	if(gameClass_!=null)
	    gameClass_.dealloc();
	gameClass_ = null;
}



private static Manager sharedManager_;
/// <summary>
/// Double-checked locking: the second null test inside the lock stops two threads from both
/// creating an instance.
/// </summary>
public static Manager sharedManager()
{
	if( sharedManager_ == null )
	{
	   lock (typeof(Manager))
		{
		if( sharedManager_ == null )
			{
			   sharedManager_ = (Manager)new Manager().init();
			}
		}
	}
	return sharedManager_;
}

/// <summary>
/// Hands out storage only while no instance exists; after that it returns null.
/// </summary>
public static object allocWithZone(NSZone zone)
{
	lock (typeof(Manager))
	{
		if( sharedManager_ == null )
		{
			sharedManager_ = NSObject.allocWithZone<Manager>(zone);
			return sharedManager_;
		}
	}
	return null;
}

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
}


public object autorelease()
{
	return this;
}

}
