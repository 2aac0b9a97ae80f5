/*
 * One world page of level selection: a background image plus a layer of anchor nodes read from a
 * CCB file, both named in the world info dictionary. load turns each anchor into a LevelDot wired
 * to the selection menu, and unload removes them again. While loaded, the dots also give the
 * positions for friend markers.
 */
using CoreGraphics;
using Foundation;
using CrossUIKit;
using SharpKit.JavaScript;

public class WorldPanel : CCNode
{
	protected CCLayer _anchorsLayer;
	protected LevelSelectionMenu _delegate;
	protected bool _isLoaded;
	protected bool _isIPad;
	protected NSMutableArray _dots;
	protected int _firstLevelIndex;

	//-(id)initWithInfo:(NSDictionary *)worldInfo delegate:(LevelSelectionMenu *)delegate
	public virtual object initWithInfo(NSDictionary worldInfo, LevelSelectionMenu @delegate)
	{
		if(base.init() != null)
		{
			_delegate = @delegate;

			AnchorPoint = CGPoint.Zero;

			string image = (string)worldInfo.objectForKey<object>("image");
			@global.CCLOG("Loading image: %@", image);
			CCSprite sprite = CCSprite.spriteWithFile(image);
			sprite.Position = CGPoint.Zero;
			sprite.AnchorPoint = CGPoint.Zero;
			base.addChild(sprite);

			_isIPad = false;

			// Small fix for the iPhone5 WorldPanel background height
			sprite.ScaleY = 0.94f;
			// ContentSize takes the sprite's unscaled size, so it keeps the image's full height
			// even though the sprite is drawn at 0.94 of it.
			ContentSize = new CGSize(((CCNode)sprite).ContentSize.width, ((CCNode)sprite).ContentSize.height);

			@global.CCLOG("[worldInfo objectForKey:@\"ccbFile\"]: %@", worldInfo.objectForKey<object>("ccbFile"));
			// Small hack to balance frame between 960, 1136, 2048 and 2440 versions
			CCBReader.setPositionMultiplier(1);
			_anchorsLayer = (CCLayer)CCBReader.nodeGraphFromFile((string)worldInfo.objectForKey<object>("ccbFile"));
			CCBReader.setPositionMultiplier(Device.positionMultiplier());
		    	
			_isLoaded = false;
			_visible = false;

			_dots = new NSMutableArray().init();
		}
	   
		return this;
	}
	
	//- (void)dealloc
	public override void dealloc()
	{
		_dots = null;
		_delegate = null;
		_anchorsLayer = null;
	}

	//- (void)load
	public void load()
	{
		// The flag keeps repeated loads from creating a second set of dots.
		if(_isLoaded == true) return;
		_isLoaded = true;
		
		createLevels();

		_visible = true;	
	}

	//- (void)unload	
	public void unload()
	{
		if(_isLoaded == false) return;
		
		if( _dots != null )
		{
			foreach( LevelDot dot in _dots)
			{
				this.removeChild(dot);
			}
			_dots.removeAllObjects();
		}
		
		_isLoaded = false;
		_visible = false;
	}

	//-(void)createLevels
	public void createLevels()
	{
		foreach( CCNode node in _anchorsLayer.Children)
		{
			LevelDot dot = (LevelDot)CCBReader.nodeGraphFromData(_delegate.getLevelDotData(), this, CCDirector.sharedDirector().winSize());
			float multX = 1.0f;
			// init sets _isIPad to false, so multY is 0.94, matching the background's vertical
			// scale.
			float multY = _isIPad ? 1.0f : 0.94f;
			CGPoint pos = node.Position;
                	
			pos = new CGPoint(pos.x*multX, pos.y*multX*multY);
			                
			CGSize screenSize = CCDirector.sharedDirector().winSize();
			// For example, an anchor at (100, 200) becomes (100, 188) after scaling, then (420,
			// 756) with a 320 by 568 window, before the conversion from pixels to points.
			pos = NSObject.ccpAdd(pos, new CGPoint(screenSize.width, screenSize.height));
                
			pos = @global.CC_POINT_PIXELS_TO_POINTS(pos);
			                
			dot.Delegate = _delegate;
			dot.Position = new CGPoint(pos.x, pos.y);
			// The anchor's tag becomes the dot's level number.
			dot.setLevelNumber(node.Tag);
			base.addChild(dot);
			_dots.addObject(dot);
		}
	}
	
	//-(CGPoint)getPositionOfDotWithIndex:(int)i
	public CGPoint getPositionOfDotWithIndex(int i)
	{
		// The level index is shifted up by one and down by _firstLevelIndex before lookup; with
		// _firstLevelIndex at 0, index 2 reads the dot at position 3.
		i += 1;
		i -= _firstLevelIndex;
		if( i >= 0 && i < _dots.count() )
		{
			LevelDot dot = (LevelDot)_dots.objectAtIndex(i);

			float multY = _isIPad ? 1.0f : 0.94f;
			CGPoint pos = dot.Position;
			pos = new CGPoint(pos.x, pos.y*multY + 35);
			
			return NSObject.ccpAdd(pos, dot.centerPos());
		}
	
		// (-1, -1) signals an index outside the loaded dots, including when none are loaded.
		return new CGPoint(-1, -1);
	}

	//-(BOOL)isLoaded
	public bool isLoaded()
	{
		return _isLoaded;
	}

	//-(int)getDotCount
	public int getDotCount()
	{
		return _dots.count();
	}

	//-(void)enableDots
	public void enableDots()
	{
		if( _dots != null )
		{
			foreach( LevelDot dot in _dots)
			{
				dot.enable();
			}	
		}
	}

	//-(void)disableDots
	public void disableDots()
	{
		if( _dots != null )
		{
			foreach( LevelDot dot in _dots)
			{
				dot.disable();
			}			
		}
	}

	//-(void)addFriendMarker:(LevelFriend *)marker levelIndex:(int)levelIndex existingFriendsCount:(int)existingFriendsCount
	public void addFriendMarker(LevelFriend marker, int levelIndex, int existingFriendsCount)
	{
		// Each further friend on a level gets a lower z-order and a larger offset; the third
		// marker (count 2) goes at z 198, shifted by twice FRIEND_OFFSET.
		addChild(marker, 200 - existingFriendsCount);
		CGPoint position = getPositionOfDotWithIndex(levelIndex);
		CGPoint offset = NSObject.ccpMult(@global.FRIEND_OFFSET, existingFriendsCount);
		marker.Position = NSObject.ccpAdd(position, offset);
	}

	public NSMutableArray Dots
	{
		get { return _dots; }
	}
}
