/*
 * Extension methods give Cocos2D and NextStep-style types extra calls: a description dispatcher
 * that turns any object into text, plus node, timer and layer helpers that forward to existing
 * methods with fixed arguments.
 */
using System;

// some Cocos2D Extension methods
public static class NextStepExtensions
{
	#region Description

	public static string description(this System.Type type)
	{
		return type.ToString();
	}
	
	/// <summary>
	/// Checks the runtime type in order: a string comes back unchanged, an NSObject uses its own
	/// description, a Type goes to the Type overload, and anything else uses ToString; a null
	/// argument reaches obj.ToString() and throws.
	/// </summary>
	public static string description(this System.Object obj)
	{
		if (obj is string)
			return (string)obj;
		if (obj is NSObject)
			return ((NSObject)obj).description();
		// The cast makes overload resolution pick the Type version; without it this method would
		// call itself without end.
		if (obj is System.Type)
			return description((System.Type)obj);
		return obj.ToString();
	}
	
	#endregion

	#region CCNode

	public static void removeAllChildren(this CCNode node)
	{
		// Always passes cleanup as true.
		node.removeAllChildrenWithCleanup(true);
	}
	
	public static void removeChild(this CCNode node, CCNode child)
	{
		node.removeChild(child, true);
	}
	
	public static void performBlock (this NSObject node, System.Action action, double delay)
	{
		// Schedules a one-shot timer (repeats is false) that calls the action's Invoke after delay
		// seconds.
		NSTimer.scheduledTimerWithTimeInterval (delay, action, new SEL ("Invoke"), null, false);
	}
	
	public static void writeToFile(this NSMutableDictionary a, string b, bool c)
	{
	}
	
	public static void setRootViewController(this UIWindow a, UIViewController b)
	{
	}

	public static object initWithRootViewController (this UINavigationController a, UIViewController b)
	{
		return a;
	}

	public static UIViewController visibleViewController (this UINavigationController a)
	{
		return null;
	}

	// UIDevice
	
	internal static void beginGeneratingDeviceOrientationNotifications (this UIDevice device)
	{
	}
	
	internal static UIDeviceOrientation orientation (this UIDevice device)
	{
		return UIDeviceOrientation.PortraitUpsideDown;
	}

	internal static void removeSpriteFramesFromFile(this CCSpriteFrameCache a, string b)
	{
		StdC._NYI("CCSpriteFrameCache.removeSpriteFramesFromFile");
	}

	internal static void setTouchEnabled(this CCLayer a, bool b)
	{
		a.setIsTouchEnabled (b);
	}

	internal static void setTouchSwallow(this CCMenu a, bool b)
	{
		StdC._NYI("CCMenu.setTouchSwallow");
	}

	internal static void removeObjectsInArray(this NSMutableArray a, NSArray b)
	{
	}

	#endregion
}
