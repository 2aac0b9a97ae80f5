/*
 * Extends a cocos2d menu so that, after the menu handles each single touch itself, the same touch
 * is also passed to an optional delegate as a one-element set through the plural "ccTouches..."
 * selectors. The delegate is held untyped, and each callback is looked up at run time, so it only
 * needs the selectors it wants.
 */
using CoreGraphics;
using CrossUIKit;
using Foundation;
using SharpKit.JavaScript;

public class XMenu : CCMenu
{
	protected object delegate_;
	
	public object Delegate
	{
		get
		{
			return @delegate();
		}

		set
		{
			setDelegate(value);
		}
	}

	//-(id)init
	public override object init()
	{
		base.init();
	
		return this;
	}
	
	public object @delegate()
	{
		return delegate_;
	}

	public void setDelegate(object @delegate)
	{
		delegate_ = @delegate;
	}

	//- (BOOL)ccTouchBegan:(UITouch *)touch withEvent:(UIEvent *)event;
	public override bool ccTouchBegan(UITouch touch, UIEvent @event)
	{
		// The base menu decides whether the touch is claimed; the delegate is told afterwards and
		// cannot change that result.
		bool r = base.ccTouchBegan(touch, @event);
	
		if( delegate_ != null && ObjectRTTID.respondsToSelector(delegate_, new SEL("ccTouchesBegan")))
		{
			ObjectRTTID.performSelector(delegate_, new SEL("ccTouchesBegan"), NSSet.setWithObject(touch), @event);
		}
		
		return r;
	}
	
	//- (void)ccTouchMoved:(UITouch *)touch withEvent:(UIEvent *)event;
	public override void ccTouchMoved(UITouch touch, UIEvent @event)
	{
		base.ccTouchMoved(touch, @event);
		
		if( delegate_ != null && ObjectRTTID.respondsToSelector(delegate_, new SEL("ccTouchesMoved")))
		{
			ObjectRTTID.performSelector(delegate_, new SEL("ccTouchesMoved"), NSSet.setWithObject(touch), @event);
		}
	}
	
	//- (void)ccTouchEnded:(UITouch *)touch withEvent:(UIEvent *)event;
	public override void ccTouchEnded(UITouch touch, UIEvent @event)
	{
		base.ccTouchEnded(touch, @event);
		
		if( delegate_ != null && ObjectRTTID.respondsToSelector(delegate_, new SEL("ccTouchesEnded")))
		{
			ObjectRTTID.performSelector(delegate_, new SEL("ccTouchesEnded"), NSSet.setWithObject(touch), @event);
		}
	}
}
