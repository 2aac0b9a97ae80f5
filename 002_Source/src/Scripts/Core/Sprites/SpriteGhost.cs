using UnityEngine;
using System.Linq;
#if UNITY_STANDALONE
using Box2dSharp;
#else
using Box2D.XNA;
#endif



public class SpriteGhost : Entity
{
	protected CCSprite sprite_;
	protected string textureFile_;
	
	protected bool spriteSheet_;
	
	protected bool ghostRecording_;
	protected bool haltRecordingASAP_;
	
	protected string sheet_;
	protected string frame_;
	protected SpriteGhostState state_;
	protected int frameSkip_;
	
	protected bool isReference_;
	
	protected NSMutableArray bufferArray1_;
	protected NSMutableArray bufferArray2_;
	
	protected NSMutableArray framesPtr_;
	protected NSMutableArray recordingFramesPtr_;
	
	protected bool recording_;
	
	protected CGPoint position_p;
	protected float rotation_p;
	protected float scale_p;
	protected bool flipX_;
	protected bool flipY_;
	
	protected float anchorX_;
	protected float anchorY_;
	
	public string TextureFile
	{
		get { return textureFile(); }
		set { setTextureFile(value); }
	}

	public string textureFile()
	{
		return textureFile_;
	}

	public override CGPoint position()
	{
		return position_p;
	}
	public override float rotation()
	{
		return rotation_p;
	}

    public override float scale ()
    {return scale_p;}
    public override void setScale (float scale)
    { scale_p = scale;}

	public bool FlipImageX
	{
		get { return flipImageX(); }
		set { setFlipImageX(value); }
	}
	
	public bool flipImageX()
	{
		return flipX_;
	}

	public bool FlipImageY
	{
		get { return flipImageY(); }
		set { setFlipImageY(value); }
	}
	
	public bool flipImageY()
	{
		return flipY_;
	}
	
	public bool SpriteSheet
	{
		get { return spriteSheet(); }
		set { setSpriteSheet(value); }
	}
		
	public bool spriteSheet()
	{
		return spriteSheet_;
	}
	
	public string Sheet
	{
		get { return sheet(); }
		set { setSheet(value); }
	}
    public string sheet ()
    {return sheet_;}
    public void setSheet (string sheet)
    { sheet_ = sheet;}
	
	public string Frame
	{
		get { return frame(); }
		set { setFrame(value); }
	}
    public string frame ()
    {return frame_;}
    public void setFrame (string frame)
    { frame_ = frame;}
	
	public float AnchorX
	{
		get { return anchorX(); }
		set { setAnchorX(value); }
	}
	
	public float anchorX()
	{
		return anchorX_;
	}
	
	public float AnchorY
	{
		get { return anchorY(); }
		set { setAnchorY(value); }
	}
	
	public float anchorY()
	{
		return anchorY_;
	}

	public SpriteGhostState State
	{
		get { return state(); }
		set { setState(value); }
	}
    public SpriteGhostState state ()
    {return state_;}

	public CCSprite Sprite
    {
		get{ return sprite(); }
		set{ setSprite(value); }
	}
    public CCSprite sprite ()
    {return sprite_;}
    public void setSprite (CCSprite sprite)
    { sprite_ = sprite;}
	
	public bool IsReference
	{
		get{ return isReference(); }
		set{ setIsReference(value); }
	}
    public bool isReference ()
    {return isReference_;}
    public void setIsReference (bool isReference)
    { isReference_ = isReference;}
	
	public override object init()
	{
		z_ = -5;
		
		if(base.init() != null)
		{
			sprite_ = null;
			flipX_ = flipY_ = false;
			
			spriteSheet_ = false;
			
			sheet_ = frame_ = "";
			
			anchorX_ = 0.5f;
			anchorY_ = 0.5f;
			
			ghostRecording_ = true;
			haltRecordingASAP_ = false;
			
			bufferArray1_ = ((NSMutableArray)(new NSMutableArray()).init());
			bufferArray2_ = ((NSMutableArray)(new NSMutableArray()).init());
			
			framesPtr_ = bufferArray1_;
			recordingFramesPtr_ = bufferArray2_;
			
			IsReference = false;
			state_ = SpriteGhostState.GHOST_RECORDING;
			
			frameSkip_ = 10;
			
			base.setVisible(false); /// Body recording sprites defaults to visible NO
		}
		
		return this;
	}
	
	public float getNumRecorderFramesForStep (int step, bool detailed)
	{
		float numRecFrs = step/10.0f;
		
		if(detailed == false)
		{
			return ((int)numRecFrs < numRecFrs) ? (int)numRecFrs+1 : (int)numRecFrs;
		}
		
		return numRecFrs;
	}

    public override void update(float dt)
	{		
		if(isReference_==true) return;
		
		int step = global.MANAGER.physics().step();
		
		/// recording...
		if(ghostRecording_ && state_ != SpriteGhostState.GHOST_PLAYING)
		{
			int total = (int)recordingFramesPtr_.count();
			int numRecFrs = (int)getNumRecorderFramesForStep(step, false);

			if(numRecFrs < total)
			{
				NSRange range = new NSRange();
				range.location = numRecFrs;
				range.length = total-numRecFrs;
				
				recordingFramesPtr_.removeObjectsInRange(range);
			}
			
			if(frameSkip_ == 10)
			{
				NSArray frame = NSArray.arrayWithObjects(new object[]{(object)NSNumber.numberWithFloat(position_p.x), (object)NSNumber.numberWithFloat(position_p.y), (object)NSNumber.numberWithFloat(rotation_p), null});
				recordingFramesPtr_.addObject(frame);
				frameSkip_ = 0;
				
				if(haltRecordingASAP_){
					ghostRecording_ = false; haltRecordingASAP_ = false;}
			}
			
			frameSkip_++;
		}
		
		if((int)state_ != (int)SpriteGhostState.GHOST_RECORDING)
		{
			updateGhostPose(step);
		}
	}
	
	public void updateGhostPose (int step)
	{
		step--;
		
		if(step<0)
		{
			step = 0;
		}
		
		step -= (int)global.MANAGER.physics().fixSteps();
		
		if(step<0) step = 0;
		
		float numRecFrs = getNumRecorderFramesForStep(step, true);
		
		int total = framesPtr_.count();
		
		if(total-1 > numRecFrs)
		{
			if(numRecFrs > (int)numRecFrs)
			{
				/** Step hasn't recorded yet **/
				
				float remainder = numRecFrs - (int)numRecFrs;
				
				int from = (int)numRecFrs;
				int to = (int)numRecFrs+1;
				
				NSArray fromFrame = (NSArray)framesPtr_.objectAtIndex(from);
				NSArray toFrame = (NSArray)framesPtr_.objectAtIndex(to);
				
				/// [frame.p.x, frame.p.y, frame.angle];
				
				CGPoint fromPos = new CGPoint(fromFrame.objectAtIndex(0).floatValue(), fromFrame.objectAtIndex(1).floatValue());
				CGPoint toPos = new CGPoint(toFrame.objectAtIndex(0).floatValue(), toFrame.objectAtIndex(1).floatValue());
				
				float fromAngle = fromFrame.objectAtIndex(2).floatValue();
				float toAngle = toFrame.objectAtIndex(2).floatValue();
				
				sprite_.setPosition(ccpMult(ccpAdd(fromPos, ccpMult(ccpSub(toPos, fromPos), remainder)), 10.0f));
				sprite_.setRotation(fromAngle + (toAngle-fromAngle)*remainder);
				
				return;
			}
			/// Step has already recorded
			
			{
			NSArray frame = (NSArray)framesPtr_.objectAtIndex((int)numRecFrs);
			
			CGPoint fromPos = new CGPoint(frame.objectAtIndex(0).floatValue(), frame.objectAtIndex(1).floatValue());
			float fromAngle = frame.objectAtIndex(2).floatValue();
			
			sprite_.setPosition(ccpMult(fromPos, 10.0f)); /// scale by 10.0f
			sprite_.setRotation(fromAngle);
			}
		}
	}
	
	public void updateTexture()
	{
		if(sprite_!=null)
		{
			removeChild(sprite_, true); /// Remove the sprite allocated by loading
		};

		if(spriteSheet_)
		{
			if(!NSString.isEqualToString(frame_, ""))
			{
				sprite_ = CCSprite.spriteWithSpriteFrame(
					CCSpriteFrameCache.sharedSpriteFrameCache().spriteFrameByName(frame_));
			}
			else
			{
				sprite_ = CCSprite.spriteWithFile("notexture.png");
			}
		}
		else
		{			
			string realFile = textureFile_;
			
			if(NSString.isEqualToString(textureFile_, ""))
			{
				realFile = "notexture.png";
			}
			
			string path2 = Device.fileExistsInBundle(realFile);
			
			if(path2 == null) return;
			
			sprite_ = CCSprite.spriteWithFile(path2);
		}
		
		sprite_.setAnchorPoint(new CGPoint(anchorX_, anchorY_));
				
		addChild(sprite_, -1);
		
		sprite_.setPosition(ccpMult(position_p, 10.0f));
		
		float res = 1.0f;
		
		if(Device.isRetinaEnabled()) res = 2.0f;
		
		sprite_.setScale(scale_p*res);
		sprite_.setRotation(-rotation_p);
		sprite_.setFlipX(flipX_);
		sprite_.setFlipY(flipY_);
		sprite_.setOpacity(100);
	}
	
	public void setTextureFile (string textureFile)
    {
		textureFile_ = NSString.lastPathComponent(textureFile);
	}
	
	public void setTextureFrame (string frameName)
    {
		setSpriteSheet(true);
		frame_ = frameName;
		if(loaded_)updateTexture();
	}

	public void setFlipImageX(bool flipX)
	{
		flipX_ = flipX;
		if(sprite_ != null) sprite_.setFlipX(flipX);
	}
	
	public void setFlipImageY(bool flipY)
	{
		flipY_ = flipY;
		if(sprite_ != null) sprite_.setFlipY(flipY);
	}
	
	public override bool loadEntity()
	{
		updateTexture();
		if(ghostRecording_==false) ghostRecording_ = true;
		
		updateGhostPose(0);
		
		return base.loadEntity();
	}
	
	public void setSpriteVisible (bool visible)
    {
		if(sprite_!=null) sprite_.setVisible(visible);
	}
	
	public void swapBuffers ()
    {
		if(framesPtr_ == bufferArray1_)
		{
			framesPtr_ = bufferArray2_;
			recordingFramesPtr_ = bufferArray1_;
		}
		else
		{
			framesPtr_ = bufferArray1_;
			recordingFramesPtr_ = bufferArray2_;
		}
	}
	
	public override void reset ()
    {
		frameSkip_ = 10;
		sprite_.setFlipX(flipX_);
	}
	
	public override void setPosition (CGPoint position)
    {position_p = position;}
	public override void setRotation (float rotation)
    {rotation_p = rotation;}

	public void setSpriteSheet (bool spriteSheet)
    {
		spriteSheet_ = spriteSheet;
		
		if(loaded_) updateTexture();
	}
	
	public void setAnchorX(float anchorX)
	{
		anchorX_ = anchorX;
		if(sprite_ != null) sprite_.setAnchorPoint(new CGPoint(anchorX_, anchorY_));
	}
	
	public void setAnchorY(float anchorY)
	{
		anchorY_ = anchorY;
		if(sprite_ != null) sprite_.setAnchorPoint(new CGPoint(anchorX_, anchorY_));
	}
	
	public NSMutableArray getRecordedFrames ()
    {
		return recordingFramesPtr_;
	}
	
	public void setFrames(NSMutableArray frames)
	{
		framesPtr_ = frames;
	}
	
	public void stopRecording()
	{
		haltRecordingASAP_ = true;
	}
	
	public override void setVisible(bool visible)
	{
	}
	
	public void setState (SpriteGhostState state)
    {
		state_ = state;
		if((int)state_ != (int)SpriteGhostState.GHOST_RECORDING)
		{
			base.setVisible(true);
		}
	}
	
	public void selfDelete()
	{
		global.MANAGER.entityManager().removeEntity(this);
	}

	public void scheduleDeletion ()
    {
		base.schedule(new SEL("selfDelete"));
	}
	
	public static SpriteGhost node()
	{
		return ((SpriteGhost)((new SpriteGhost()).init()));
	}
}
