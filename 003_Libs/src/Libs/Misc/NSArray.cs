using System;
using System.Collections.Generic;
using System.Linq;

[System.Diagnostics.DebuggerStepThrough]
[System.Diagnostics.DebuggerDisplay("{GetType()} Count={items.Count}")]
[System.Diagnostics.DebuggerTypeProxy(typeof(_ArrayDebugView))]
public class NSArray : NSArray<object>
{
	public NSArray() : base() { }
	
	protected NSArray(int capacity)
	{
		items = new List<object>(capacity);
	}

#if !NO_GENERICS
	internal NSArray(IEnumerable<object> enumerable) : base(enumerable) { }
#endif
	
	internal NSArray(System.Collections.IEnumerable enumerable):base(enumerable.Cast<object>()) { }

	public NSArray init() { return this; }

	public NSArray initWithArray(NSArray<object> array)
	{
		items = new List<object>(array.items);
		return this;
	}

	public NSArray initWithObjects(params object[] objects)
	{
		items = new List<object>(objects);
		
		if (items.Count > 0 && items[items.Count - 1] == null)
			items.RemoveAt(items.Count - 1);

		return this;
	}

	public static NSArray arrayWithArray(NSArray<object> array)
	{
		return new NSArray(array.items);
	}
	
	public static NSArray arrayWithObjects(params object[] objects)
	{
		NSArray arr = new NSArray();
		return arr.initWithObjects(objects);
	}
	
	
	public static NSArray arrayWithObject(object @object)
	{
		var arr = new NSArray(1);
		arr.items.Add(@object);
		return arr;
	}

	public NSArray initWithObjects(object[] array, int length)
	{
		items = new List<object>(array.Take(length));
		return this;
	}
	
	
	public NSMutableArray mutableCopy()
	{
		return NSMutableArray.arrayWithArray(this);
	}

	public static NSArray arrayWithContentsOfFile( string path )
	{
		return new NSArray().initWithContentsOfFile(path);
	}

	public NSArray initWithContentsOfFile( string path )
	{
		try
		{
			var data = NSData.dataWithContentsOfFile(path);
			if(data == null)
				return null;
	
			var r = NSPropertyListReader_binary1.propertyListFromData(data);
			return r as NSArray;
		}
		catch(System.Exception exc)
		{
			id.Log("EXCEPTION: " + exc.Message);
			return null;
		}
	}

	public bool writeToFile( string path, bool atomically )
	{
		return NSFileManager.defaultManager().createFileAtPath(path, NSPropertyListWriter_binary1.dataFromPropertyList(this), null);
	}
}
