using System;
using System.Collections.Generic;
using System.Linq;

[System.Diagnostics.DebuggerStepThrough]
[System.Diagnostics.DebuggerDisplay("{GetType()} Count={items.Count}")]
[System.Diagnostics.DebuggerTypeProxy(typeof(_ArrayDebugView))]
public class NSMutableArray : NSArray, NSCopying
{
	public NSMutableArray() : base() { }
	

    protected NSMutableArray(int capacity) : base(capacity) { }
    
	#if !NO_GENERICS
	internal NSMutableArray(IEnumerable<object> it) : base(it) { }
	#endif

	public NSMutableArray init()
	{
		return this;
	}

	public NSMutableArray initWithCapacity(int capacity)
	{
		if(items.Capacity < capacity)
			items.Capacity = capacity;
		return this;
	}

	public NSMutableArray initWithArray(NSArray<object> array)
	{
		return (NSMutableArray)base.initWithArray(array);
	}

	public NSMutableArray initWithObjects(params object[] objects)
	{
		return (NSMutableArray)base.initWithObjects(objects);
	}

	public static NSMutableArray array()
	{
		return new NSMutableArray();
	}

	public static NSMutableArray arrayWithArray(NSArray<object> array)
	{
		return new NSMutableArray(array.items);
	}

	public static NSMutableArray arrayWithObjects(params object[] objects)
	{
		var v = new NSMutableArray();
		return v.initWithObjects(objects);
	}

	public static NSMutableArray arrayWithObject(object @object)
	{
		var v = array();
		v.addObject(@object);
		return v;
	}

	public static NSMutableArray arrayWithCapacity(int capacity)
	{
		return new NSMutableArray(capacity);
	}
	

	public void addObject(object value)
	{
		items.Add(value);
	}

	public void addObjectsFromArray(NSArray array)
	{
		foreach (var value in array.items)
		{
			items.Add(value);
		}
	}

	public void insertObject(object value, int index)
	{
		items.Insert(index, value);
	}

	public void removeObject(object value)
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

	public void removeObjectsInRange(NSRange range)
	{
		items.RemoveRange(range.location, range.length);
	}
	
	public void replaceObjectAtIndex(int index, object withObject)
	{
		items[index] = withObject;
	}
	
	static System.Func<object,object,object,NSComparisonResult> cachedComparer;
	static object cachedComparerData;
	
	private static int SortFuncIMP(object a, object b)
	{
		return (int)cachedComparer(a,b,cachedComparerData);
	}
	
	static System.Comparison<object> SortFunc = new System.Comparison<object>(SortFuncIMP);

	public void sortUsingFunction( Func<object,object,object,NSComparisonResult> comparer, object data )
	{
		cachedComparer = comparer;
		cachedComparerData = data;
		items.Sort(SortFunc);
	}
	
	public NSArray sortedArrayUsingFunction( System.Func<object,object,object,NSComparisonResult> comparer, object data )
	{
		var sortedArray = arrayWithArray(this);
		sortedArray.sortUsingFunction(comparer,data);
		return sortedArray;
	}
    
    #region Overrides

    public new System.Collections.IEnumerable objectEnumerator()
    {
        return items.AsEnumerable();
    }


    public new System.Collections.IEnumerable reverseObjectEnumerator()
    {
        return new ReverseEnum(items);
    }
    
    #endregion

    public override object copyWithZone(NSZone zone)
	{
		return new NSMutableArray(items);
	}
}
