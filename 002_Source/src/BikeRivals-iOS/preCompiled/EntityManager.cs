/// <summary>
/// Keeps the list of game entities and keeps the scene graph and the physics-entity list in step as
/// entities are added and removed. It also drives per-frame updates, replay rewind and forward, and
/// occlusion, which hides each entity whose boundary misses the play boundary. Parallax sprites are
/// handled apart: occlusion skips them, and they have their own clear, update and reset calls.
/// Reference properties queue up through addReferenceProperty and are resolved together later.
/// setGameScene must run before addEntity, because adding an entity also adds it as a child of that
/// scene.
/// </summary>
public class EntityManager : NSObject {
	
		
/// <summary>
/// Holds the PhysicsEntity members of entities_; addEntity, removeEntity and clearAllEntities
/// change it alongside entities_.
/// </summary>
protected NSMutableArray prefabsList_;
public NSMutableArray PrefabsList { get { return prefabsList(); } set { setPrefabsList(value); } }
public NSMutableArray prefabsList() { return prefabsList_; }
public void setPrefabsList( NSMutableArray prefabsList)
{
	prefabsList_ = prefabsList;
}



/// <summary>
/// Every added entity in insertion order; resolveCameraReference moves the camera to the end.
/// </summary>
protected NSMutableArray entities_;

protected NSMutableArray parallaxLayers_;

/// <summary>
/// After clearAllEntities this points at the same array as entities_.
/// </summary>
protected NSMutableArray workingEntities_;
public NSMutableArray WorkingEntities { get { return workingEntities(); } set { setWorkingEntities(value); } }
public NSMutableArray workingEntities() { return workingEntities_; }
public void setWorkingEntities( NSMutableArray workingEntities)
{
	workingEntities_ = workingEntities;
}


/// <summary>
/// Null until the first addReferenceProperty call, and null again after clearReferenceProperties.
/// </summary>
protected NSMutableArray referenceProperties_;

protected int loadOffset_;
public int LoadOffset { get { return loadOffset(); } set { setLoadOffset(value); } }
public int loadOffset() { return loadOffset_; }
public void setLoadOffset( int loadOffset)
{
	loadOffset_ = loadOffset;
}



protected CCLayer gameScene_;
public CCLayer GameScene { get { return gameScene(); } set { setGameScene(value); } }
public CCLayer gameScene() { return gameScene_; }
public void setGameScene( CCLayer gameScene)
{
	gameScene_ = gameScene;
}


protected NSLock entityLock_;
public NSLock EntityLock { get { return entityLock(); } set { setEntityLock(value); } }
public NSLock entityLock() { return entityLock_; }
public void setEntityLock( NSLock entityLock)
{
	entityLock_ = entityLock;
}


/// <summary>
/// Rectangle that each loaded entity's boundary is tested against during occlusion.
/// </summary>
protected CGSquare playBoundary_;
public CGSquare PlayBoundary { get { return playBoundary(); } set { setPlayBoundary(value); } }
public CGSquare playBoundary() { return playBoundary_; }


	    
public override object init()
{
	if(base.init() != null) 
	{
		prefabsList_ = new NSMutableArray().init();
		entities_ = new NSMutableArray().init();
		parallaxLayers_ = new NSMutableArray().init();
		referenceProperties_ = null;
		loadOffset_ =  0;
		entityLock_ = ObjectExtensions.init<NSLock>(new NSLock());
	}
	return this;
}



/// <summary>
/// The entity joins the scene at its own z order.
/// </summary>
public void addEntity( Entity entity )
{
	if(entity is PhysicsEntity) 
	{
		prefabsList_.addObject(entity);
	}
	
	entities_.addObject(entity);
	gameScene_.addChild(entity,entity.z());
	
}

public void removeEntity( Entity entity)
{
	if(entity is PhysicsEntity) 
	{
		prefabsList_.removeObject(entity);
	}
	
	entities_.removeObject(entity);
	entity.deleteFromWorld(false);
	entity.removeFromParentAndCleanup(true);
}

/// <summary>
/// Walks entities_ in reverse, collecting parallax sprites and taking them out of the world and the
/// scene.
/// </summary>
public void clearParallax()
{
	NSMutableArray parallaxArray;
	
	parallaxArray = new NSMutableArray().init();    
	
	foreach(Entity e in entities_.reverseObjectEnumerator())
	{
		if(e is ParallaxSprite)
		{
		    parallaxArray.addObject(e);
		    e.deleteFromWorld(true);
		    e.removeFromParentAndCleanup(true);
		}
	}
	
	// Removal from entities_ happens in this second pass, so the array is not changed while it is
	// being enumerated.
	if(parallaxArray != null) 
	{
		foreach(Entity e in parallaxArray)
		    entities_.removeObject(e);
	}

	
	parallaxArray.removeAllObjects();
}

/// <summary>
/// Every entity except parallax sprites is taken out of the world and the scene. Survivors are
/// gathered in reverse order, so [A, P1, B, P2] leaves [P2, P1], and entities_ and workingEntities_
/// both end up as that new array.
/// </summary>
public void clearAllEntities()
{
	NSMutableArray et;
	   et = new NSMutableArray().init();
	   foreach(Entity e in entities_.reverseObjectEnumerator())
	   {
	       if(e is ParallaxSprite)
	       {
	           et.addObject(e);
	           continue;
	       }
	       
	       if(e is PhysicsEntity) 
	       {
	            prefabsList_.removeObject(e);
	       }
	       
	       e.deleteFromWorld(true);
	       
	       e.removeFromParentAndCleanup(true);
	       
	   }
	   
	       entities_.removeAllObjects();
	       entities_ = et;
	       workingEntities_ = entities_;
}

public NSMutableArray getEntities()
{
	return entities_;
}

/// <summary>
/// Searches entities_ rather than prefabsList_ and returns the first PhysicsObject whose Name
/// matches. Returns null when nothing matches.
/// </summary>
public Entity prefabObjectByName( string entityName)
{
	if(entities_ != null) 
	{
		
	    foreach(Entity entity in entities_)
	    {
	        if(entity is PhysicsObject && NSString.isEqualToString(entity.Name,entityName))
	        {
	            return entity;
	        }
	    }
	    
	    return null;
		
	}
	
	return null;
	
}

/// <summary>
/// A PhysicsEntity uses its own ignoreOcclusion flag and never its group's; any other entity uses
/// its group's flag. An entity that is not ignoring occlusion and is not loaded keeps its current
/// visibility. Otherwise it is visible only when its boundary overlaps the play boundary.
/// </summary>
public void updateOcclusion(Entity entity)
{
	bool ioc = false;
	PhysicsEntity entityGroup = entity.GroupEntity;
	
	if(entity is PhysicsEntity)
	{
	    if(((PhysicsEntity)entity).ignoreOcclusion())
	    {
	        entity.setVisible(true);
	        ioc = true;
	    }
	}
	else if(entityGroup != null)
	{
	    if(entityGroup.ignoreOcclusion())
        {
            ioc = true;
            entity.setVisible(true);
        }
	}
	
	if(!ioc && entity.loaded())
	{
		CGSquare entityBoundary = entity.boundary();
		if(!Geometry.Geometry_AABBTest(ref entityBoundary, ref playBoundary_))
		{
		    entity.setVisible(false);
		    return;
		}    
		
		entity.setVisible(true);
	}
}

/// <summary>
/// Parallax sprites are left out, so their visibility is never changed here.
/// </summary>
public void updateOcclusion()
{
    if(entities_ != null)
    {
        
     foreach(Entity e in entities_)
     {
         if(!ObjectRTTID.isKindOfClass(e,typeof(ParallaxSprite)))
         {
             updateOcclusion(e);
         }
     }
    
    }
}

public void updateParallax(float dt)
{
	if(entities_!=null) {

    foreach(Entity e in entities_)
    {
        if(e is ParallaxSprite)
        {
        	  e.update(dt);
        }
    }}
}

/// <summary>
/// Updates every entity in list order, parallax sprites included.
/// </summary>
public void update(float dt)
{
	if(entities_ != null) {
    foreach(Entity e in entities_)
    {
       	  e.update(dt);
    }}
}

/// <summary>
/// Occlusion is rechecked right after each entity moves, since its boundary may have changed.
/// </summary>
public void rewind(int steps)
{
    if(entities_ != null) {
    foreach(Entity e in entities_)
    {
        e.rewind(steps);
        updateOcclusion(e);
    }}
}

public void forward(int steps)
{
    if(entities_ != null) {
    foreach(Entity e in entities_)
    {
        e.forward(steps);
        updateOcclusion(e);
    }}

}

/// <summary>
/// Non-parallax entities are unloaded and reloaded before their reset. Occlusion runs in a second
/// pass, only after every entity has been reset.
/// </summary>
public void reset()
{
    if(entities_ != null) {
        
        foreach(Entity e in entities_)
        {
        	if(!ObjectRTTID.isKindOfClass(e,typeof(ParallaxSprite)))
        	{
        	       e.unloadEntity();
        	       e.loadEntity();
        	}
        	   e.reset();
        }
        
        foreach(Entity e in entities_)
        {
        	if(!ObjectRTTID.isKindOfClass(e,typeof(ParallaxSprite)))
        	   {
        	       updateOcclusion(e);
        	   }
        }
        
    }
}

public void resetParallax()
{
    if(entities_ != null) {
        
        foreach(Entity e in entities_)
        {
        	if(e is ParallaxSprite)
        	{
        	   e.reset();
        	}
        }
        
    
    }
}

/// <summary>
/// Creates the list on first use.
/// </summary>
public void addReferenceProperty( Property refProperty)
{
	if(referenceProperties_ == null)
	{
		referenceProperties_ = new NSMutableArray().init();
	}
	referenceProperties_.addObject(refProperty);
}

public void solveReferenceProperties()
{
	if(referenceProperties_ == null)
	{
		return;
	}
	if(referenceProperties_ != null) {
	foreach(Property p in referenceProperties_)
	{
		p.solveReferences();
	}
	}
}

public void clearReferenceProperties()
{
    if(referenceProperties_ != null)
        referenceProperties_.removeAllObjects();
	referenceProperties_ = null;
}

/// <summary>
/// Moves the scene's main camera to the end of entities_, so each update, rewind and forward pass
/// handles it after every other entity. If it was not in the list, it is simply appended.
/// </summary>
public void resolveCameraReference()
{
	Camera camera;
	
	camera = @global.MANAGER.gameScene().mainCamera();
	
	if(camera == null)
	{
		return;
	}
	
	camera.updateCurrentFollowEntity();
	entities_.removeObject(camera);
	entities_.addObject(camera);
}

public void setPlayBoundary( CGSquare playBoundary)
{
	playBoundary_ = playBoundary;
}

}
