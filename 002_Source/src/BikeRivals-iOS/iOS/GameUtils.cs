/// <summary>
/// Static helpers for the cocos2d UI layer. They build an NSInvocation from a target and selector,
/// strip a string prefix, wrap a sprite in a tappable menu item, and shorten a display name so it
/// fits a length limit.
/// </summary>
public class GameUtils : NSObject
{
/// <summary>
/// The method signature comes from the target's class, so the selector must name an instance method
/// of that class. Arguments are left unset, so the caller fills them before invoking.
/// </summary>
public static NSInvocation createInvocationForSelector(SEL selector, object target)
{
	NSMethodSignature signature;
	NSInvocation invocation;
	
	signature = ObjectRTTID.instanceMethodSignatureForSelector(ObjectRTTID.@class(target), selector);
	invocation = NSInvocation.invocationWithMethodSignature(signature);
	invocation.setTarget(target);
	invocation.setSelector(selector);
	
	return invocation;
}
	    
/// <summary>
/// Example: ripPrefix("bike_red", "bike_") returns "red". A string that lacks the prefix comes back
/// unchanged.
/// </summary>
public static string ripPrefix(string str, string prefix)
{
	if((bool)NSString.hasPrefix(str, prefix))
	{
		return (string)NSString.substringFromIndex(str, NSString.length(prefix));
	}
	return str;
}
	      
public static CCMenuItem createButton(CCSprite spriteButton, object target, SEL selector)
{
	
	CCMenuItemSprite item = CCMenuItemSprite.itemWithNormalSprite(spriteButton, null, target, selector);
	// On Retina screens the item's content size is doubled in width and height.
	if(Device.isRetinaEnabled())
	{		
		item.setContentSize(new CGSize(item.contentSize().width*2,item.contentSize().height*2));
	}
	
	// The item takes over the sprite's position, and the sprite moves to (0,0) inside the item so
	// the two do not add their offsets together.
	item.setPosition(spriteButton.position());
	spriteButton.setPosition(new CGPoint(0,0));
	item.setAnchorPoint(new CGPoint(0.5f,0.5f));
	return item;

}
public static void doubleTTFSize(CCLabelTTF labelTTF)
{
	StdC._NYI();
	return;
}

/// <summary>
/// Keeps only the first and last space-separated words and drops any middle words; a single word
/// comes back as it is. Example: a first word of 9 characters and a last word of 8 gives 17 &gt;
/// 15, so the result is the first word, a space, the last word's initial and a period.
/// </summary>
public static string CanonicalName(string name)
{

    NSArray components =  NSString.componentsSeparatedByString(name," ");
    int count = components.count();
    string firstName = (string)components.objectAtIndex(0);
    string lastName;
    int lengthFirst = NSString.length(firstName);
    
    if(count == 1) 
    {
        return firstName;
    }
    
    lastName = (string)components.objectAtIndex(count-1);
    int lengthLast = NSString.length(lastName);
    
    if (lengthFirst + lengthLast > 15) 
    {
        return NSString.stringWithFormat("%@ %C.",firstName, (int)NSString.characterAtIndex(lastName, 0));
    }
    return NSString.stringWithFormat("%@ %@",firstName,lastName);
}
}
