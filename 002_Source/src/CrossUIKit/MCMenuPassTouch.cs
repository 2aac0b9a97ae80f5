// A menu that also passes the touches it takes to its Delegate (the level map keeps scrolling over a level dot).
public class MCMenuPassTouch : CCMenu
{
	public CCStandardTouchDelegate_optional Delegate { get; set; }

	void passTouch(string selector, UITouch touch, UIEvent @event)
	{
		if (Delegate != null && ObjectRTTID.respondsToSelector(Delegate, new SEL(selector)))
			ObjectRTTID.performSelector(Delegate, new SEL(selector), NSSet.setWithObject(touch), @event);
	}

	public override bool ccTouchBegan(UITouch touch, UIEvent @event)
	{
		bool claimed = base.ccTouchBegan(touch, @event);
		if (claimed)
			passTouch("ccTouchesBegan", touch, @event);
		return claimed;
	}

	public override void ccTouchMoved(UITouch touch, UIEvent @event)
	{
		base.ccTouchMoved(touch, @event);
		passTouch("ccTouchesMoved", touch, @event);
	}

	public override void ccTouchEnded(UITouch touch, UIEvent @event)
	{
		base.ccTouchEnded(touch, @event);
		passTouch("ccTouchesEnded", touch, @event);
	}

	public override void ccTouchCancelled(UITouch touch, UIEvent @event)
	{
		base.ccTouchCancelled(touch, @event);
		passTouch("ccTouchesCancelled", touch, @event);
	}
}
