/*
 * Mutable form of the untyped NSDictionary, adding set, remove and clear on the shared items map.
 * It shadows the factory methods so they return NSMutableDictionary. The casts on inherited init
 * results hold because those methods return this.
 */
using System.Collections.Generic;
using System.Linq;

[System.Diagnostics.DebuggerStepThrough]
[System.Diagnostics.DebuggerDisplay("{GetType()} Count={items.Count}")]
[System.Diagnostics.DebuggerTypeProxy(typeof(_DictionaryDebugView))]
public class NSMutableDictionary : NSDictionary
{
	public new NSMutableDictionary init()
	{
		return this;
	}

	public NSMutableDictionary initWithCapacity(int capacity)
	{
		// The capacity argument is ignored.
		return this;
	}

	public new NSMutableDictionary initWithDictionary(NSDictionary<object> a)
	{
		base.initWithDictionary(a);
		return this;
	}

	public static new NSMutableDictionary dictionary()
	{
		return new NSMutableDictionary();
	}

	public static new NSMutableDictionary dictionaryWithObject(object value, string key)
	{
		return (NSMutableDictionary) new NSMutableDictionary().initWithObject(value, key);
	}

	public static new NSMutableDictionary dictionaryWithDictionary(NSDictionary<object> a)
	{
		return new NSMutableDictionary().initWithDictionary(a);
	}

	public static new NSMutableDictionary dictionaryWithObjects(NSArray values, NSArray keys)
	{
		return (NSMutableDictionary) new NSMutableDictionary().initWithObjects(values, keys);
	}

	public static new NSMutableDictionary dictionaryWithObjectsAndKeys(params object[] objectsAndKeys)
	{
		return (NSMutableDictionary) new NSMutableDictionary().initWithObjectsAndKeys(objectsAndKeys);
	}

	public static NSMutableDictionary dictionaryWithCapacity(int capacity)
	{
		return new NSMutableDictionary().initWithCapacity(capacity);
	}

	public void setObject(object value, string key)
	{
		items[key] = value;
	}

	public override void setValue(object value, string key)
	{
		// Passing a null value removes the key instead of storing null, whereas setObject stores
		// null as given.
		if (value == null)
		{
			removeObjectForKey(key);
			return;
		}

		setObject(value, key);
	}

	public void removeObjectForKey(string key)
	{
		// Removing a key that is absent does nothing.
		items.Remove(key);
	}
	

	public void removeAllObjects()
	{
		items.Clear();
	}

	public IEnumerator<object> objectEnumerator()
	{
		return items.Values.AsEnumerable().GetEnumerator();
	}

	public new NSMutableDictionary initWithContentsOfFile(string path)
	{
		var d = NSDictionary.dictionaryWithContentsOfFile(path);
		// If loading fails, initWithDictionary(null) leaves this instance empty rather than
		// returning null.
		initWithDictionary(d);
		return this;
	}

	public static new NSMutableDictionary dictionaryWithContentsOfFile(string path)
	{
		var d = NSDictionary.dictionaryWithContentsOfFile(path);
		// Unlike initWithContentsOfFile, this factory passes a failed load on as null.
		if (d == null)
			return null;
		return dictionaryWithDictionary(d);
	}
}
