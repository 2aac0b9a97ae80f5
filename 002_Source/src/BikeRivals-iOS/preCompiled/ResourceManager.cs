/// <summary>
/// Loads and unloads textures, sprite sheets, animations and sounds through the cocos2d caches and
/// the sound manager. resourcesArray_ holds the texture file names at index 0 and the sprite sheet
/// base names at index 1. Named animations are kept in a dictionary, and a prefab alias map lets
/// fullPathForPrefab fall back to another plist. Sprite sheets must be loaded before animations,
/// because animation frames are looked up in the sprite frame cache. A color shader and its u_color
/// uniform location are fetched lazily and cached.
/// </summary>
public class ResourceManager : NSObject
{
	
	protected NSMutableArray resourcesArray_;
public NSMutableArray ResourcesArray { get { return resourcesArray(); } set { setResourcesArray(value); } }
public NSMutableArray resourcesArray() { return resourcesArray_; }
public void setResourcesArray( NSMutableArray resourcesArray)
{
	resourcesArray_ = resourcesArray;
}


/// <summary>
/// Null until loadAnimation runs, and null again after unloadAnimations.
/// </summary>
protected NSMutableDictionary animationList_;

protected CCGLProgram shaderProgram_;

protected int colorLocation_;

/// <summary>
/// Maps an alias name to a reference prefab name; null until the first setPrefabAlias.
/// </summary>
protected NSMutableDictionary prefabAlias_;

private int kCCShader_Position_uColor;
	 	    
public override object init()
{
	if(base.init() != null) 
	{
		animationList_ = null;
		shaderProgram_ = null;
		prefabAlias_ = null;
	}
	return this;
}

public string prefabAlias( string alias)
{
	return (string)prefabAlias_.objectForKey(alias);
}

/// <summary>
/// A later call with the same alias overwrites the earlier reference. Always returns true.
/// </summary>
public bool setPrefabAlias( string prefabAlias , string reference)
{
	if(prefabAlias_ == null)
	{
		prefabAlias_ = new NSMutableDictionary().init();
	}
	
	prefabAlias_.setObject(reference,prefabAlias);
	return true;
}

/// <summary>
/// Tries "&lt;name&gt;.plist" first, then the aliased name. Example: if "crate.plist" is not found
/// and crate is an alias of "box", it returns the path of "box.plist". If the alias target is also
/// missing, it returns null without logging.
/// </summary>
public string fullPathForPrefab(string prefabName)
{
	string prefabFileName = NSString.stringByAppendingString(prefabName, ".plist");
	string resolvedPath = Device.getFullFilePath(prefabFileName);
	if(resolvedPath == null)
	{
		string newReference = prefabAlias(prefabName);
		if(newReference!=null)
		{
			string aliasFileName = NSString.stringByAppendingString(newReference, ".plist");
			resolvedPath = Device.getFullFilePath(aliasFileName);
			return resolvedPath;
		}
		
		@global.CCLOG("ERROR: PREFAB NOT RESOLVED!!!");
		return null;
	}
	return resolvedPath;
}


/// <summary>
/// The shader and the color uniform location are fetched together on the first call and reused
/// afterwards.
/// </summary>
public CCGLProgram getShader()
{
	if(shaderProgram_==null)
	{
	    shaderProgram_ = CCShaderCache.sharedShaderCache().programForKey(kCCShader_Position_uColor);
	    colorLocation_ = NSObject.glGetUniformLocation(shaderProgram_.Program, "u_color");
	}
	return shaderProgram_;
}

/// <summary>
/// Makes sure the shader has been fetched, so colorLocation_ holds a looked-up value.
/// </summary>
public int getColorLocation()
{
	if(shaderProgram_ == null)
	{
		this.getShader();
	}
	return colorLocation_;
}

/// <summary>
/// Adds each texture file named at index 0 to the texture cache. Does nothing when no resources
/// array is set.
/// </summary>
public void loadTextures()
{
	@global.CCLOG("Loading Textures");
	NSArray texturesArray = resourcesArray_==null?null:(NSArray)resourcesArray_.objectAtIndex(0);
	if(texturesArray != null) 
	{
		foreach(string filename in texturesArray)
		{
		    CCTextureCache.sharedTextureCache().addImage(filename);
		}
	}
	@global.CCLOG("Done.");
	
}

public void unloadTextures()
{
	@global.CCLOG("Unloading Textures");
	NSArray texturesArray = resourcesArray_==null?null:(NSArray)resourcesArray_.objectAtIndex(0);
	if(texturesArray!=null) 
	{
		foreach(string t in texturesArray)
		{
		    CCTextureCache.sharedTextureCache().removeTextureForKey(t);
		}
    }
	@global.CCLOG("Done.");
}

/// <summary>
/// Each base name at index 1 gets ".plist" appended and is resolved to a full path before loading.
/// </summary>
public void loadSpriteSheets()
{
	
	@global.CCLOG("Loading Spritesheet");
	NSArray spriteSheetsArray = (NSArray)resourcesArray_.objectAtIndex(1);
	if( spriteSheetsArray != null)
	{
		foreach(string filename in spriteSheetsArray)
		{
	        string plistFilename = NSString.stringByAppendingString(filename, ".plist");
			CCSpriteFrameCache.sharedSpriteFrameCache().addSpriteFramesWithFile(Device.getFullFilePath(plistFilename));
		}
	}
	@global.CCLOG("Done.");
}

/// <summary>
/// Loads only when animations.plist is found.
/// </summary>
public void loadAnimations()
{
	string animFilepath = Device.getFullFilePath("animations.plist");
	if(animFilepath != null) 
	{
		loadAnimation(animFilepath);
	}
}

public void unloadAnimations()
{
	if(animationList_ != null)
		animationList_.removeAllObjects();
	animationList_ = null;

}

public CCAnimation animationByName( string animationName)
{
	return (CCAnimation)animationList_.objectForKey(animationName);
}

/// <summary>
/// Merges into the existing dictionary, so a name already loaded is replaced by a later file's
/// entry. Each entry gives a "frames" list of sprite frame names and an "fps" value; the frame
/// delay is 1/fps, so 12 fps gives about 0.083 s.
/// </summary>
public void loadAnimation(string animationFilePath) 
{
	@global.CCLOG("Animation file path: %@", animationFilePath);
	
	if(animationList_ == null)
	{
		animationList_ = new NSMutableDictionary().init();
	}
	NSMutableDictionary nAnimList = NSMutableDictionary.dictionaryWithContentsOfFile(animationFilePath);
    
    NSArray keys = nAnimList.allKeys();
    if(keys != null) 
    {
	    foreach(string key in keys)
	    {
	        bool correctFrames = true;
	        @global.CCLOG("Loading animation %@...", (key));
	        NSMutableDictionary animDict = (NSMutableDictionary)nAnimList.objectForKey(key);
	        NSArray framesArray = (NSArray)animDict.objectForKey("frames");
	        int fps = ObjectExtensions.intValue(animDict.valueForKey("fps"));
	        
	        NSMutableArray animFrames;
	        animFrames = NSMutableArray.array();
	        
	        if((framesArray != null))
	        {	
				foreach(string frame in framesArray)
				{
					CCSpriteFrame spriteFrame = (CCSpriteFrame)CCSpriteFrameCache.sharedSpriteFrameCache().spriteFrameByName(frame);

				    // One missing frame stops the loop and the whole animation is skipped. An
				    // entry with no frames list is still stored, with no frames.
				    if(spriteFrame == null)
				    {
				        correctFrames = false;
				        break;
				    }
				    @global.CCLOG("    > Frame Name: %@", frame);
				    animFrames.addObject(spriteFrame);
				}
	        }
	        if(correctFrames)
	        {
	            CCAnimation animation = (CCAnimation)CCAnimation.animationWithSpriteFrames(animFrames, 1.0f/fps);
	            animationList_.setObject(animation,key);
	        }else {
				@global.CCLOG("Frames for animation '%@' not found", key);
			}
	    }
    }
}

public void unloadSpriteSheets()
{
	@global.CCLOG("Unloading Spritesheet");
	NSArray spriteSheetsArray = resourcesArray_==null?null:(NSArray)resourcesArray_.objectAtIndex(1);
	if(spriteSheetsArray != null)
	{
		foreach(string filename in spriteSheetsArray)
		{
	        string plistFilename = NSString.stringByAppendingString(filename, ".plist");
			@global.CCLOG("Unload Spritesheet: %@", plistFilename);
			CCSpriteFrameCache.sharedSpriteFrameCache().removeSpriteFramesFromFile(Device.getFullFilePath(plistFilename));
		}
	}
	@global.CCLOG("Done.");
}

/// <summary>
/// Delegates to the sound manager held by the global manager.
/// </summary>
public void loadSounds()
{
	@global.MANAGER.soundManager().loadSoundSystem();
	@global.MANAGER.config();
}
public void unloadSounds()
{
	@global.MANAGER.soundManager().unloadSoundSystem();
}
}
