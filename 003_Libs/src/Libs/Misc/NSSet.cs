/*
 * Set of class instances, stored as the keys of a Dictionary whose bool values are always true.
 * Duplicates collapse by the key comparer's equality, and the constructor drops null entries. The
 * untyped NSSet adds factories, membership lookup and a mutable copy.
 */
using System.Collections.Generic;
using System.Linq;

[System.Diagnostics.DebuggerStepThrough]
[System.Diagnostics.DebuggerDisplay("{GetType()} Count={items.Count}")]
[System.Diagnostics.DebuggerTypeProxy(typeof(_ArrayDebugView))]
public class NSSet<T> : NSObject where T : class
{
	internal Dictionary<T, bool> items = new Dictionary<T, bool>();
	
	internal NSSet() { }

	protected NSSet(IEnumerable<T> objects)
	{
		items = new Dictionary<T, bool>();

		foreach (var i in objects)
		{
			// Nulls are skipped, so setWithObject(null) yields an empty set.
			if(i != null)
				items[i] = true;
		}
	}

	public static NSSet<T> setWithObjects(params T[] objects)
	{
		return new NSSet<T>(objects);
	}

	public Dictionary<T, bool>.KeyCollection.Enumerator GetEnumerator()
	{
		return items.Keys.GetEnumerator();
	}

	public IEnumerable<T> objectEnumerator()
	{
		return items.Keys.AsEnumerable();
	}

	public object anyObject()
	{
		var e = items.GetEnumerator();
		// An empty set returns null; otherwise the first key in enumeration order is returned.
		if (!e.MoveNext())
			return null;

		return e.Current.Key;
	}
	
	public bool containsObject(T o) { return items.ContainsKey(o); }
	
	public int count() { return items.Count; }
	
	/// <summary>
	/// The keys are copied into a new NSArray, so later changes to the set do not affect it.
	/// </summary>
	public NSArray allObjects() { return new NSArray(items.Keys); }
}

[System.Diagnostics.DebuggerTypeProxy(typeof(_ArrayDebugView))]
[System.Diagnostics.DebuggerDisplay("{GetType()} Count={items.Count}")]
[System.Diagnostics.DebuggerStepThrough]
public class NSSet : NSSet<object>
{
	internal NSSet() : base() { }
	internal NSSet(IEnumerable<object> enumerable) : base(enumerable) { }

	public static NSSet setWithArray(NSArray<object> array)
	{
		return new NSSet((IEnumerable<object>)array.items);
	}
	
	public static NSSet setWithObjects(params object[] objects)
	{
		return new NSSet((IEnumerable<object>)objects);
	}
	
	public static NSSet setWithObject( object @object )
	{
		return new NSSet(new object[]{@object});
	}

	public object member(object @object)
	{
		if(!items.ContainsKey(@object))
			return null;
		// The argument itself is returned, not the stored key it compared equal to.
		return @object;
	}
	
	
	public NSMutableSet mutableCopy()
	{
		// The keys are copied into a new NSMutableSet, so edits to the copy leave this set
		// unchanged.
		return new NSMutableSet(objectEnumerator());
	}
}
