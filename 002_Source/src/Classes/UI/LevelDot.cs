/*
 * Map marker for one level, made of a frame, a coloured marker, three stars and a number label,
 * with a pass-through menu for touches. setLevelNumber maps a global level number to a pack and
 * level entry in GAMEDATA and applies that entry's stars and lock state. levelSelected asks the
 * delegate whether touches are allowed before asking it to start the level. setPosition transforms
 * every position it receives before storing it.
 */
using System;
using Microsoft.Xna.Framework;
using CocosSharp;public class LevelDot : CCNode
{
	protected CCSprite _frame;
	protected CCSprite _marker;
    
	protected CCSprite _star1;
	protected CCSprite _star2;
	protected CCSprite _star3;
	
	protected CCLabelBMFont _levelNum;
    public int Number { get{ return number(); } set{ setNumber(value); } }
    
    protected CCStandardTouchDelegate_optional _delegate;
    public CCStandardTouchDelegate_optional Delegate { get{ return @delegate(); } set{ setDelegate(value); } }
    
    protected int _number;
    
    public int number()
    {
        return _number;
    }
    
    public void setNumber(int number)
    {
        _number = number;
    }
    
    
    protected LevelInfo _info;
    
    protected MCMenuPassTouch _menu;
    
    public CCStandardTouchDelegate_optional @delegate()
    {
        return _delegate;
    }
    
    public override void dealloc()
    {
        _info = null;

    }
    
    public void setLevelNumber(int number)
    {
        _levelNum.String = NSString.stringWithFormat("%d", number);
        
        // The number is drawn at half scale at a fixed offset of (29, 11) inside the dot.
        _levelNum.Scale = 0.5f;
        _levelNum.Position = new CGPoint(29,11);
        
        // Levels are numbered from 1 in packs of 30. Example: 31 gives (30 / 30) = pack 1 and
        // level 1, read at index 0; 30 gives pack 0 and level 30, read at index 29.
        var packid = (int)Math.Floor((float)((number-1) / 30));
        var levelid = number - 30 * packid;
        
        var levelsArray = @global.GAMEDATA.packWithPackID((PackID)packid).levels();
        _info = (LevelInfo)((NSArray<object>)levelsArray).objectAtIndex(levelid-1);
        
		this.setStarNumber(_info.Stars);
        this.setLocked(_info.Locked);
        
        // Number is set after the info lookup; levelSelected checks it before starting a level.
        this.Number = number;
    }
    
    public void hideAllStars()
    {
		_star1.Visible = false;
		_star2.Visible = false;
		_star3.Visible = false;
    }
    
    /// <summary>
    /// Locking hides the stars, frame, number and marker. Unlocking shows the frame, number and
    /// marker again and tints the marker red, but the stars come back only through setStarNumber.
    /// </summary>
    public void setLocked(bool locked)
    {
        if(locked)
        {
            hideAllStars();
            _frame.Visible = false;
            _levelNum.Visible = false;
            _marker.Visible = false;
            
            _marker.Color = ccColor3B.ccWHITE;
        }
        else
        {
            _frame.Visible = true;
            _levelNum.Visible = true;
            _marker.Visible = true;
            _marker.Color = ccColor3B.ccRED;
        }
    }
    
    /// <summary>
    /// Values outside 0–3 change nothing and keep whatever stars are visible.
    /// </summary>
    public void setStarNumber(int number)
    {
        switch(number)
        {
            case 1:
            _star1.Visible = true;
            _star2.Visible = false;
            _star3.Visible = false;
            break;
            
            case 2:
            _star1.Visible = true;
            _star2.Visible = true;
            _star3.Visible = false;
            break;
            
            case 3:
            _star1.Visible = true;
            _star2.Visible = true;
            _star3.Visible = true;
            break;
            
            case 0:
            hideAllStars();
            break;
            
            default:
            break;
        }
    }
    
    /// <summary>
    /// Subtracts the marker's position, divides by 1.11 and adds (25, 16). Example with the marker
    /// at the origin: (111, 111) becomes (125, 116). The null checks cover calls made before
    /// _marker is set.
    /// </summary>
    public override void setPosition(CGPoint position)
    {
        var pos_ = position;
        pos_ = new CGPoint(pos_.x - ((_marker == null) ? 0 : _marker.Position.x), pos_.y - ((_marker == null) ? 0 : _marker.Position.y));
        
        pos_ = new CGPoint(pos_.x / 1.11f + 25f, pos_.y / 1.11f + 16f);
        
        base.setPosition(pos_);
    }
    
    /// <summary>
    /// Asks the delegate's canTouch through an invocation and reads its bool result; a level starts
    /// only when that is true and the level is unlocked.
    /// </summary>
    public void levelSelected(object level)
    {
        if(_delegate == null)
            return;
        
        NSInvocation invocation = NSInvocation.invocationWithMethodSignature(((NSObject)_delegate).methodSignatureForSelector(new SEL("canTouch")));
        invocation.setTarget(_delegate);
        invocation.setSelector(new SEL("canTouch"));
        invocation.invoke();
        bool canSelect = false;
		
        invocation.getReturnValue(out canSelect);
        
        if(_delegate != null && !_info.Locked)
        {
            if(canSelect)
            {
                // The click plays for any allowed, unlocked dot, even one numbered above 30, which
                // then returns without starting a level.
                @global.MANAGER.soundManager().playSound("/Menu/Click", 1.0f);
                
                if(_number > 30)
                    return;
                
                // The number is boxed in an NSNumber for the startLevelWithNumber selector.
                ObjectRTTID.performSelector(_delegate, new SEL("startLevelWithNumber"), NSNumber.numberWithInt(_number));
            }
        }
    }
    
    /// <summary>
    /// The menu gets the same delegate, so the dot and its menu report to one object.
    /// </summary>
    public void setDelegate(CCStandardTouchDelegate_optional newDelegate)
    {
        _delegate = newDelegate;
        _menu.Delegate = newDelegate;
    }
    
    /// <summary>
    /// Returns the marker's x and half of its y.
    /// </summary>
    public CGPoint centerPos()
    {
        return new CGPoint(_marker.Position.x, _marker.Position.y * 0.5f);
    }
    
    /// <summary>
    /// Enabling and disabling only toggle touch on the pass-through menu.
    /// </summary>
    public void enable()
    {
        _menu.TouchEnabled = true;
    }
    
    public void disable()
    {
        _menu.TouchEnabled = false;
    }
    
    public static LevelDot node()
    {
        return (LevelDot)(new LevelDot()).init();
    }
    
    public MCMenuPassTouch Menu { get {return _menu; } }
    public CCSprite Marker { get {return _marker; } }
    public LevelDot()
    {
    }
}
