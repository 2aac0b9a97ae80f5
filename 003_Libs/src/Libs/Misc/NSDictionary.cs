/*
 * Untyped, string-keyed dictionary with Objective-C-style init and factory methods over the
 * inherited items map. It also loads a dictionary from a binary property-list file, returning null
 * when that load fails. Each init method fills items and returns this, so the static factories can
 * chain new NSDictionary().initX(...).
 */
using System;
using System.Collections;
using System.Collections.Generic;

[System.Diagnostics.DebuggerStepThrough]
[System.Diagnostics.DebuggerDisplay("{GetType()} Count={items.Count}")]
[System.Diagnostics.DebuggerTypeProxy(typeof(_DictionaryDebugView))]
public class NSDictionary : NSDictionary<object>
{
	public NSDictionary init()
	{
		return this;
	}

	public NSDictionary initWithDictionary(NSDictionary<object> a)
	{
		// A null source gives an empty dictionary. initWithContentsOfFile relies on this when the
		// load fails.
		if (a == null)
			items = new Dictionary<string, object>();
		else
			items = new Dictionary<string, object>(a.items);
		return this;
	}

	public NSDictionary initWithObject(object value, string key)
	{
		items[key] = value;
		return this;
	}

	public NSDictionary initWithObjects(NSArray values, NSArray keys)
	{
		// The keys array sets the loop length, so values needs at least as many entries. Each key
		// must be a string, or the cast throws.
		for (int n = 0; n < keys.count(); n++)
		{
			items[(string)keys.objectAtIndex(n)] = values.objectAtIndex(n);
		}
		return this;
	}

	public NSDictionary initWithObjects(object[] values, string[] keys, int length)
	{
		for (int n = 0; n < length; n++)
		{
			items[keys[n]] = values[n];
		}
		return this;
	}

	public NSDictionary initWithObjectsAndKeys(params object[] data)
	{
		if (data == null)
			return this;

		// Items are read as value-then-key pairs. A trailing odd element is ignored, and a pair
		// whose key is not a string is skipped. For example, (1,"a",2,"b",3) gives a:1 and b:2 and
		// drops the 3. A repeated key keeps the later value.
		for (int i = 0; i < data.Length - 1; i += 2)
		{
			object o = data[i];
			var k = data[i + 1] as string;
			if (k != null)
			{
				items[k] = o;
			}
		}

		return this;
	}

	public static NSDictionary dictionary()
	{
		return new NSDictionary();
	}

	public static NSDictionary dictionaryWithObject(object value, string key)
	{
		return new NSDictionary().initWithObject(value, key);
	}

	public static NSDictionary dictionaryWithDictionary(NSDictionary<object> a)
	{
		return new NSDictionary().initWithDictionary(a);
	}

	public static NSDictionary dictionaryWithObjects(NSArray values, NSArray keys)
	{
		return new NSDictionary().initWithObjects(values, keys);
	}

	public static NSDictionary dictionaryWithObjectsAndKeys(params object[] objectsAndKeys)
	{
		return new NSDictionary().initWithObjectsAndKeys(objectsAndKeys);
	}

	public NSArray allKeys()
	{
		return new NSArray((IEnumerable)items.Keys);
	}

	public NSArray allValues()
	{
		return new NSArray((IEnumerable<object>)items.Values);
	}

	public static NSDictionary dictionaryWithContentsOfFile(string path)
	{
		try
		{
			// Null is returned when the file yields no data, when the root object is not an
			// NSDictionary, or when an exception occurs, which is logged.
			var data = NSData.dataWithContentsOfFile(path);
			if (data == null)
				return null;

			var r = NSPropertyListReader_binary1.propertyListFromData(data);
			return r as NSDictionary;
		}
		catch (System.Exception exc)
		{
			id.Log("EXCEPTION: " + exc.Message);
			return null;
		}
	}

	public NSDictionary initWithContentsOfFile(string path)
	{
		var d = dictionaryWithContentsOfFile(path);
		initWithDictionary(d);
		return this;
	}
}
