 
/// <summary>
/// A menu that registers for targeted touches at priority int.MinValue, which cocos2d serves before
/// any higher value, and swallows the touches it claims.
/// </summary>
public class CCPriorityMenu : CCMenu
{
	public static CCPriorityMenu menuWithItems(CCMenuItem item, params object[] __args)
	{
		// With null args, initWithItems receives a null enumerator.
		var enumerator = __args != null ? __args.GetEnumerator () : null;
		var result = (CCPriorityMenu)new CCPriorityMenu().initWithItems(item, enumerator).autorelease();
		return result;
	}
	
	public override void registerWithTouchDispatcher ()
	{
		CCTouchDispatcher.sharedDispatcher ().addTargetedDelegate (this, int.MinValue, true);
	}
}
