/*
 * Generic mutable list of T built on the inherited items list, adding insert, remove, replace,
 * swap and sort operations. Sorting passes a user comparer plus extra data to List.Sort through
 * one static Comparison delegate. That delegate reads the comparer and data from static fields,
 * which sortUsingFunction sets just before the sort.
 */
using System;
using System.Collections.Generic;

[System.Diagnostics.DebuggerStepThrough]
[System.Diagnostics.DebuggerDisplay("{GetType()} Count={items.Count}")]
[System.Diagnostics.DebuggerTypeProxy(typeof(_ArrayDebugView))]
public class NSMutableArray<T> : NSArray<T> where T : class
{
	public new NSMutableArray<T> init()
	{
		return this;
	}

	public NSMutableArray() : base() { }
	

    protected NSMutableArray(int capacity) : base(capacity) { }
    
	internal NSMutableArray(IEnumerable<T> it) : base(it) { }

	public NSMutableArray<T> initWithCapacity(int capacity)
	{
		// Capacity is only raised, never lowered, so existing items stay in place.
		if(items.Capacity < capacity)
			items.Capacity = capacity;
		return this;
	}

	public new static NSMutableArray<T> arrayWithArray(NSArray<T> a)
	{
		return new NSMutableArray<T>(a.items);
	}

	public static NSMutableArray<T> arrayWithCapacity(int capacity)
	{
		return new NSMutableArray<T>(capacity);
	}

	public new static NSMutableArray<T> alloc() { return new NSMutableArray<T>(); }

	public new static NSMutableArray<T> array()
	{
		return new NSMutableArray<T>();
	}
	
	public int capacity()
	{
		return items.Capacity;
	}
	
	public void addObject(T value)
	{
		items.Add(value);
	}

	public void addObjectsFromArray(NSArray<T> array)
	{
		foreach (var value in array.items)
		{
			items.Add(value);
		}
	}

	public void insertObject(T value, int index)
	{
		items.Insert(index, value);
	}

	public void removeObject(T value)
	{
		items.Remove(value);
	}

	public void removeAllObjects()
	{
		items.Clear();
	}

	public void removeLastObject()
	{
		if (items.Count > 0)
		{
			items.RemoveAt(items.Count - 1);
		}
	}

	public void removeObjectAtIndex(int index)
	{
		items.RemoveAt(index);
	}
	
	public void replaceObjectAtIndex(int index, T withObject)
	{
		items[index] = withObject;
	}
	
	public void exchangeObjectAtIndex(int index, int withIndex)
	{
		// The two slots are swapped through a temporary; equal indexes leave the list unchanged.
		var temp = items[index];
		items[index] = items[withIndex];
		items[withIndex] = temp;
	}
	
	/// <summary>
	/// These statics exist once for each closed type T and keep the last comparer and data after
	/// the sort returns.
	/// </summary>
	static System.Func<T,T,object,int> cachedComparer;
	static object cachedComparerData;
	
	private static int SortFuncIMP(T a, T b)
	{
		// The comparer's result is used directly as the Comparison result: negative puts a first,
		// zero counts as equal, and positive puts b first.
		return (int)cachedComparer(a,b,cachedComparerData);
	}
	
	static System.Comparison<T> SortFunc = new System.Comparison<T>(SortFuncIMP);

	public void sortUsingFunction( Func<T,T,object,int> comparer, object data )
	{
		// Both fields must be set before Sort, because SortFunc reads them on every comparison.
		cachedComparer = comparer;
		cachedComparerData = data;
		items.Sort(SortFunc);
	}
	
}
