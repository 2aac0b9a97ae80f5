//----------------------------------------------------------------------
// Panel
//----------------------------------------------------------------------
public class Panel : CCNode
{
    /// <summary>
    /// The four frame sprites and the fill layer are created by addFrame, which init calls once.
    /// </summary>
    protected CCSprite leftSideFrame_;
    protected CCSprite rightSideFrame_;
    protected CCSprite topFrame_;
    protected CCSprite bottomFrame_;
    protected CCLayerColor layerColor_;
    
    public override object init()
    {
        if(base.init() != null){
            this.addFrame();
        }
        return this;
    }
    
    /// <summary>
    /// Color and opacity are read from the fill layer only. Their setters write all five parts, so
    /// the parts stay in step.
    /// </summary>
    public ccColor3B color()
    {
        return this.layerColor_.Color;       
    }
    
    public void setColor(ccColor3B color)
    {
        this.leftSideFrame_.setColor( color );
        this.rightSideFrame_.setColor( color );
        this.topFrame_.setColor( color );
        this.bottomFrame_.setColor( color );
        this.layerColor_.setColor( color );
    }
    
    public void addFrame()
    {	
		// The menu sheet frames are added to the shared cache before the frame-name lookups below
		// need them.
		CCSpriteFrameCache.sharedSpriteFrameCache().addSpriteFramesWithFile("menusheet.plist");
        
		this.leftSideFrame_ = CCSprite.spriteWithSpriteFrameName ("frame_side.png");
		this.rightSideFrame_ = CCSprite.spriteWithSpriteFrameName("frame_side.png");
		this.topFrame_ = CCSprite.spriteWithSpriteFrameName("frame_top.png");
		this.bottomFrame_ = CCSprite.spriteWithSpriteFrameName("frame_top.png");
        
        // ------
        ccColor3B color =  new ccColor3B((byte)0,(byte)0,(byte)0);
        
        this.leftSideFrame_.Color = color;
        this.rightSideFrame_.Color = color;
        this.topFrame_.Color = color;
        this.bottomFrame_.Color = color;
        
        this.leftSideFrame_.Opacity = 255;
        this.rightSideFrame_.Opacity = 255;
        this.topFrame_.Opacity = 255;
        this.bottomFrame_.Opacity = 255;
        
        // An anchor of 0.995 puts nearly the whole left strip outside x = -topWidth/2, and the
        // right strip mirrors it.
        this.leftSideFrame_.AnchorPoint = new CGPoint (0.995f, 0.5f);
        this.rightSideFrame_.AnchorPoint = new CGPoint (1 - 0.995f, 0.5f);
        // The top strip hangs down from y = sideHeight/2 and is flipped; the bottom strip rises
        // from -sideHeight/2.
        this.topFrame_.AnchorPoint = new CGPoint (0.5f, 1.0f);
        this.bottomFrame_.AnchorPoint = new CGPoint (0.5f, 0.0f);
        
        this.rightSideFrame_.setFlipX (true);
        this.topFrame_.setFlipY (true);
        
        this.leftSideFrame_.Position = new CGPoint (-this.topFrame_.TextureRect.size.width / 2, 0);
        this.rightSideFrame_.Position = new CGPoint ( this.topFrame_.TextureRect.size.width / 2, 0);
        this.topFrame_.Position = new CGPoint (0, this.leftSideFrame_.TextureRect.size.height / 2);
        this.bottomFrame_.Position = new CGPoint (0, -this.leftSideFrame_.TextureRect.size.height / 2);
        
		this.addChild (this.leftSideFrame_);
		this.addChild (this.rightSideFrame_);
		this.addChild (this.topFrame_);
		this.addChild (this.bottomFrame_);
        
        this.layerColor_ = CCLayerColor.layerWithColor( new ccColor4B( (byte)0, (byte)0, (byte)0, (byte)255) );
        // For a 200x10 top texture and an 8x100 side texture, the fill is 200x80 and is centered
        // by the offset of half its size.
        CGSize size = new CGSize ( this.topFrame_.TextureRect.size.width, 
                                            this.leftSideFrame_.TextureRect.size.height - this.topFrame_.TextureRect.size.height * 2
                                );
        this.layerColor_.ContentSize = size;
        this.layerColor_.AnchorPoint = new CGPoint (0.5f, 0.5f);
        this.layerColor_.Position = new CGPoint (-size.width / 2 , -size.height / 2);
        this.addChild( this.layerColor_ );
    }
    
    /// <summary>
    /// This is the only way to scale a panel, because the setScale overrides below do nothing. It
    /// goes through base.setScaleX and base.setScaleY. For an unscaled size of 216x120, a request
    /// of 432x60 gives scaleX 2 and scaleY 0.5.
    /// </summary>
    public void setFrameSize(CGSize size)
    {
        CGPoint pointSize = this.frameSizeIgnoreScale();
        
        base.setScaleY( size.height / pointSize.y );
        base.setScaleX( size.width / pointSize.x );
    }
    
    /// <summary>
    /// The unscaled size is the top width plus two side widths by the side height plus two top
    /// heights. With the textures above that is 216x120.
    /// </summary>
    public CGPoint frameSizeIgnoreScale()
    {
        float width, height;
        
        width = this.topFrame_.textureRect().size.width;
        height = this.topFrame_.textureRect().size.height;
        
        float widthLeft, heightLeft;
        
        widthLeft = this.leftSideFrame_.textureRect().size.width;
        heightLeft = this.leftSideFrame_.textureRect().size.height;
        
        return new CGPoint (width + widthLeft * 2, heightLeft + height * 2);
    }
    
    /// <summary>
    /// The same sum as frameSizeIgnoreScale, multiplied by the panel's current scale on each axis.
    /// </summary>
    public CGPoint frameSize()
    {
        float width, height;
        
        width = this.topFrame_.textureRect().size.width;
        height = this.topFrame_.textureRect().size.height;
        
        float widthLeft, heightLeft;
        
        widthLeft = this.leftSideFrame_.textureRect().size.width;
        heightLeft = this.leftSideFrame_.textureRect().size.height;
        
        return new CGPoint( (width + widthLeft * 2) * this.scaleX() , 
                                        (heightLeft + height * 2) * this.scaleY());
    }
    

    public byte opacity()
    {            
        return this.layerColor_.Opacity;
    }
    
    public void setOpacity(byte opacity)
    {
        this.leftSideFrame_.setOpacity( opacity );
        this.rightSideFrame_.setOpacity( opacity );
        this.topFrame_.setOpacity( opacity );
        this.bottomFrame_.setOpacity( opacity );
        this.layerColor_.setOpacity( opacity );
    }

    /// <summary>
    /// The three overrides swallow direct scale changes, so the panel keeps the scale setFrameSize
    /// gave it.
    /// </summary>
    public override void setScale(float scale)
    {
        // do nothing
    }
    
    public override void setScaleX(float scale)
    {
        // do nothing
    }

    public override void setScaleY(float scale)
    {
        // do nothing
    }

    public byte Opacity {
        get {
            return opacity();
        }
        set {
            setOpacity(value);
        }
    }

    // ------
    public new static Panel node()
    {
        return (Panel) new Panel().init();
    }
}
