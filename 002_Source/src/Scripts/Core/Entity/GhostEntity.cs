using UnityEngine;
#if UNITY_STANDALONE
using Box2dSharp;
#else
using Box2D.XNA;
#endif


public  class GhostEntity : NSObject
{
	protected NSMutableArray ghostSprites_;
	protected NSMutableArray oldGhostSprites_;
	protected float time_;
	
	protected bool hasRecordedGhost_;
	
	public float Time
	{
		get { return time(); }
	}
	
	public float time()
	{
		return time_;
	}

	public bool HasRecordedGhost
	{
		get { return hasRecordedGhost(); }
	}
	
    public bool hasRecordedGhost ()
    {return hasRecordedGhost_;}
	
	
	public static object GhostFromFile(string ghostFile)
	{
		return new GhostEntity().initWithFile(ghostFile);
	}
	
	public virtual object initWithFile(string ghostFile)
	{
		if( init () != null)
		{
			time_ = 99999.0f; /// default time to complete level if none defined
			hasRecordedGhost_ = false;
			
			ghostSprites_ = (NSMutableArray)(new NSMutableArray()).init();
			
			if(ghostFile != null) loadGhost(ghostFile);
		}
		
		return this;
	}
	
	

	public void loadGhost(string ghostFile)
	{				
		string baseDir = Device.documentsDirectory();
		
		string ghostPath = NSString.stringByAppendingFormat(baseDir, "/%@", new object[]{ghostFile});
		
		/// Read the <path>/ghostname.plist file
		NSMutableArray ghost = (NSMutableArray)NSArray.arrayWithContentsOfFile(ghostPath);
		
		if(ghost != null)
		{
			hasRecordedGhost_ = true;
		}
		else return;
		
		int index = 0;
		
		/// read the contents of the file, item per index
		if(ghost != null)
		{
			foreach(object item in ghost)
			{
				if(index == 0)
				{
					time_ = item.floatValue();
				}
				else if(index == 1)
				{
					if(!item.isKindOfClass(typeof(NSNumber)))
					{
						/// eventual crash
						time_ = 99999.0f;
						hasRecordedGhost_ = false;
						return;
					}
					
					int ghostBike = item.intValue();
					
					/// sending ghost to load the equivalent resource
					
					((GameData)global.GAMEDATA).contentConfig().updateGhostBikeResourceState((BikeId)ghostBike);
				}
				else
				{
					/// reading general info {blabla}
					
					if(item.isKindOfClass(typeof(string)) || item.isKindOfClass(typeof(NSArray)))continue;
					
					NSMutableDictionary bodyItem = (NSMutableDictionary)item;
					SpriteGhost spriteGhost = SpriteGhost.node();
					
					string file = (string)(bodyItem.objectForKey("file"));
					float scale = bodyItem.objectForKey("scale").floatValue();
					
					spriteGhost.setScale(scale);
					spriteGhost.setSpriteSheet(true);
					spriteGhost.setFrame(file);
					
					NSMutableArray frames = (NSMutableArray)bodyItem.objectForKey("frames");
					
					if(frames != null) spriteGhost.setFrames(frames);

					spriteGhost.setState(SpriteGhostState.GHOST_PLAYING);
					spriteGhost.updateTexture();
					
					spriteGhost.loadEntity();
					
					ghostSprites_.addObject(spriteGhost);
				}
				index++;
			}
		}
	}
	
	public void update(float dt)
	{
	
	}
	
	public void updateWithRecordedGhost(GhostRecorder recordedGhost)
	{
		if(ghostSprites_ != recordedGhost.recordingSprites())
		{
			oldGhostSprites_ = ghostSprites_;
			ghostSprites_ = recordedGhost.recordingSprites();
		}
		
		time_ = global.MANAGER.time();
		
		if(ghostSprites_ != null)
		{
			foreach(SpriteGhost ghost in ghostSprites_)
			{
				ghost.stopRecording();
				ghost.setState(SpriteGhostState.GHOST_RECORDING_AND_PLAYING);
			}
		}
		
		hasRecordedGhost_ = true;
	}

	public void clearOldGhost ()
    {
		if(oldGhostSprites_ == null) return;
		
		if(oldGhostSprites_ != null)
		{
			foreach(SpriteGhost ghost in oldGhostSprites_)
			{
				ghost.scheduleDeletion();
			}
		}
		
		oldGhostSprites_ = null;
	}
}
