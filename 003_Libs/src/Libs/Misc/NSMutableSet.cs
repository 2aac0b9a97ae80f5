/*
 * Mutable form of the untyped NSSet that edits the inherited key-to-true map directly. Adding an
 * object that is already present leaves a single entry.
 */
using System.Collections.Generic;

[System.Diagnostics.DebuggerStepThrough]
[System.Diagnostics.DebuggerDisplay("{GetType()} Count={items.Count}")]
[System.Diagnostics.DebuggerTypeProxy(typeof(_ArrayDebugView))]
public class NSMutableSet : NSSet
{
	public NSMutableSet() : base() { }
	internal NSMutableSet(IEnumerable<object> enumerable) : base(enumerable) { }
	
	
	public static NSMutableSet set()
	{
		return new NSMutableSet();
	}
	
	public static NSMutableSet setWithCapacity(int capacity)
	{
		return new NSMutableSet().initWithCapacity(capacity);
	}

	public static NSMutableSet setWithArray(NSArray<object> array)
	{
		return new NSMutableSet(array.items);
	}
	
	public NSMutableSet initWithCapacity(int capacity)
	{
		// The capacity argument is ignored.
		return this;
	}
	
	public void addObject(object value)
	{
		// Unlike the constructor, this does not filter null; the Dictionary indexer rejects a null
		// key.
		items[value] = true;
	}

	public void addObjectsFromArray(NSArray array)
	{
		foreach (var value in array.items)
		{
			items[value] = true;
		}
	}

	public void removeObject(object value)
	{
		items.Remove(value);
	}

	public void removeAllObjects()
	{
		items.Clear();
	}
	
	public void minusSet(NSSet set)
	{
		// Objects of the other set that are not present here are skipped.
		foreach(var o in set)
		{
			items.Remove(o);
		}
	}
}
