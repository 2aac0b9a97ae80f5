using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[System.Diagnostics.DebuggerDisplay("{GetType()} Count={items.Count}")]
[System.Diagnostics.DebuggerStepThrough]
[System.Diagnostics.DebuggerTypeProxy(typeof(_ArrayDebugView))]
public class NSArray<T> : NSObject, IArrayDebugValues where T : class
{
	internal System.Collections.Generic.List<T> items;

	public NSArray()
	{
		items = new System.Collections.Generic.List<T>();
	}

	protected NSArray(int capacity)
	{
		items = new System.Collections.Generic.List<T>(capacity);
	}
	
	#if !NO_GENERICS
	internal NSArray(System.Collections.Generic.IEnumerable<T> it)
	{
		items = new System.Collections.Generic.List<T>(it);
	}
	#endif

	public NSArray<T> initWithArray(NSArray<T> a)
	{
		items = new System.Collections.Generic.List<T>(a.items);
		return this;
	}

	public NSArray<T> initWithObjects(params T[] a)
	{
		items = new System.Collections.Generic.List<T>(a);
		return this;
	}

	public static NSArray<T> arrayWithArray(NSArray<T> a)
	{
		return new NSArray<T>(a.items);
	}

	public static NSArray<T> arrayWithObjects(params T[] a)
	{
		return new NSArray<T>(a);
	}

    public System.Collections.Generic.List<T>.Enumerator GetEnumerator()
    {
        return items.GetEnumerator();
    }

    
    public IEnumerable<T> objectEnumerator()
    {
        return items.AsEnumerable();
    }
    
    public IEnumerable<T> reverseObjectEnumerator()
    {
        return new ReverseEnum<T>(items);
    }
    
    public void makeObjectsPerformSelector(SEL sel)
    {
        foreach (object o in items)
        {
            NSObject n = o as NSObject;
            if (n != null) ObjectRTTID.performSelector(n, sel);
        }
    }
    
	public int count()
	{
		return items.Count();
	}

	public int Count
	{
		get { return items.Count(); }
	}

	public T objectAtIndex(int index)
	{
		return items[index];
	}

	public T objectAtIndex(uint index)
	{
		return items[(int)index];
	}

	public T lastObject()
	{
		if(items.Count > 0)
			return items[items.Count-1];
		return null;
	}

	public int indexOfObject(T obj)
	{
		return items.IndexOf(obj);
	}

	public bool containsObject(T obj)
	{
		return items.Contains(obj);
	}
	
    #region IArrayDebugValues Members

    public object[] __DebugProxyValues
    {
        get
        {
            return items.Cast<object>().ToArray();
        }
    }
    
    #endregion
}
