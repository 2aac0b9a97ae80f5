using UnityEngine;
using System.Collections.Generic;
#if UNITY_STANDALONE
using Box2dSharp;
#else
using Box2D.XNA;
#endif


public class GhostRecorder : NSObject
{
	protected NSMutableArray recordingSprites_;
	protected PhysicsEntity recordingEntity_;

	public NSMutableArray RecordingSprites
	{
		get{ return recordingSprites(); }
		set{ setRecordingSprites(value); }
	}
	
	public NSMutableArray recordingSprites ()
    {return recordingSprites_;}
	
	public void setRecordingSprites (NSMutableArray recordingSprites)
    { recordingSprites_ = recordingSprites;}
	
	public PhysicsEntity RecordingEntity
	{
		get{ return recordingEntity(); }
	}
	
    public PhysicsEntity recordingEntity ()
    {return recordingEntity_;}
	
	
	public static object RecorderWithEntity (PhysicsEntity physicsEntity)
    {
		return new GhostRecorder().initWithEntity(physicsEntity);
	}
	
	public virtual object initWithEntity (PhysicsEntity physicsEntity)
    {
		if(init () != null)
		{
			recordingSprites_ = (NSMutableArray)(new NSMutableArray()).init();

			recordGhostSprites(physicsEntity);
		}
		
		return this;
	}

	public void recordGhostSprites (PhysicsEntity physicsEntity)
	{
		recordingEntity_ = physicsEntity;
		
		IEnumerator<object> enumerator = physicsEntity.objectList().objectEnumerator();
		
		Entity child;
		
		while((child = (Entity)enumerator.nextObject()) != null)
		{
			if(child is Sprite)
			{
				RecordState type = ((Sprite )child).recordable();
				
				if(type != RecordState.RECORD_NO)
				{
					((Sprite )child).setHasGhost(true);
					SpriteGhost ghost = ((Sprite )child).ghostSprite();
					
					recordingSprites_.addObject(ghost);
					ghost.IsReference = type == RecordState.RECORD_RELATIVE;
				}
			}
		}
	}
	
	public void swapBuffers()
	{
		if(recordingSprites_ != null)
		{
			foreach(SpriteGhost ghost in recordingSprites_)
			{
				ghost.swapBuffers();
			}
		}
	}
	
	public bool saveToFile(string fileName)
	{
		/// [time, bike, {file, scale, frames} per sprite]: what GhostEntity.loadGhost reads
		NSMutableArray ghost = (NSMutableArray)(new NSMutableArray()).init();
		
		ghost.addObject(NSNumber.numberWithFloat(global.MANAGER.time()));
		ghost.addObject(NSNumber.numberWithInt((int)((GameData)global.GAMEDATA).contentConfig().selectedBike()));
		
		foreach(SpriteGhost ghostSprite in recordingSprites_)
		{
			NSMutableDictionary bodyItem = (NSMutableDictionary)(new NSMutableDictionary()).init();
			
			bodyItem.setObject(ghostSprite.frame(), "file");
			bodyItem.setObject(NSNumber.numberWithFloat(ghostSprite.scale()), "scale");
			bodyItem.setObject(ghostSprite.getRecordedFrames(), "frames");
			
			ghost.addObject(bodyItem);
		}
		
		string ghostPath = NSString.stringByAppendingFormat(Device.documentsDirectory(), "/%@", new object[]{fileName});
		
		return ghost.writeToFile(ghostPath, true);
	}
}
