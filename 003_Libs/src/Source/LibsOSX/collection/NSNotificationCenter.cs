/*
 * Keeps one shared registry that maps each notification name to a list of observer entries, each
 * an observer, a selector and an optional sender filter. Posting builds one NSNotification and
 * calls each matching entry's selector through ObjectRTTID.performSelector. It works on a copy of
 * the list, so handlers may add or remove observers during a post. Removal edits the live lists in
 * place.
 */
using System;
using System.Collections.Generic;

public class NSNotificationCenter : NSObject
{	
	[System.Diagnostics.DebuggerDisplay ("{Selector.FullName} on {Observer}")]
	struct ObserverInfo{
		public NSObject Observer;
		public SEL Selector;
		public object Object;
	}

	static NSNotificationCenter instance = new NSNotificationCenter ();

	Dictionary<string, List<ObserverInfo>> observers = new Dictionary<string, List<ObserverInfo>> ();
	
	[System.Diagnostics.DebuggerStepThrough]
	public static NSNotificationCenter defaultCenter ()
	{
		return instance;
	}
	
	public void addObserver (NSObject observer, SEL selector, string name, object @object)
	{
		if (!observers.ContainsKey (name))
			observers [name] = new List<ObserverInfo> ();
		// check if duplicate notification to prevent crash later
		for(int i = 0; i < observers[name].Count; i++)
		{
			// Senders are compared by reference and selectors by FullName, with two null selectors
			// counting as equal, so adding the same triple again is ignored.
			if (observers[name][i].Observer == observer && observers[name][i].Object == @object)
			{
				if ((selector == null && observers[name][i].Selector == null) || 
					(selector != null && observers [name] [i].Selector != null && observers[name][i].Selector.FullName == selector.FullName))
					{
						return;
					}
			}
		}
		observers [name].Add (new ObserverInfo (){ Observer = observer, Selector = selector, Object = @object });
	}
	
	public void postNotificationName (string name, object @object)
	{
		postNotificationName (name, @object, null);
	}
	
	public void postNotificationName (string name, object @object, NSDictionary userInfo)
	{
		id.NSLog ("NSNotificationCenter posted " + name);
		if (!observers.ContainsKey (name)) {
			return;
		}
		
		NSNotification notification = new NSNotification (name, @object, userInfo);
		
		//make a copy of the list because we might want to remove observers (which would be a modification problem for the array)
		List<ObserverInfo> observersForNotification = new List<ObserverInfo> (observers [name]);
		
		for (int i = 0; i < observersForNotification.Count; i++) {
			//wildcard object or exact match			
			if (observersForNotification [i].Object == @object || observersForNotification [i].Object == null) {
				NSObject obs = observersForNotification [i].Observer;
				ObjectRTTID.performSelector (obs, observersForNotification [i].Selector, (object)notification);
			}
		}
	}
	
	public void removeObserver (NSObject observer, string name, object @object)
	{
		
		if (name == null) {
			//unregister for all notifications
			removeObserver (observer);
			return;
		}
		
		if (!observers.ContainsKey (name))
			return;
		
		// A null observer with a name drops every entry for that name.
		if (observer == null) {
			if (name != null)
				observers [name].Clear ();
			return;
		}
		
		List<ObserverInfo> observersForName = observers [name];
		for (int i = 0; i < observersForName.Count; ++i) {
			if (observersForName [i].Observer == observer)
				if (@object == null || observersForName [i].Object == @object || observersForName [i].Object == null) {
					observersForName.RemoveAt (i);
					// Stepping back keeps the index on the element that shifted into the removed
					// slot.
					--i;
				}
		}
	}
	
	public void removeObserver (NSObject observer)
	{
		foreach (List<ObserverInfo> observersForName in observers.Values) {
			for (int i = 0; i < observersForName.Count; ++i) {
				if (observersForName [i].Observer == observer) {
					observersForName.RemoveAt (i);
					--i;
				}
			}
		}
	}
}
