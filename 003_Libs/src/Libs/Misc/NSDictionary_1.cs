/*
 * Generic string-keyed map of T, backed by a Dictionary, with Objective-C-style accessors.
 * Enumerating it with foreach yields keys, not values. Lookups return null instead of throwing
 * when the key is null or missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[System.Diagnostics.DebuggerStepThrough]
[System.Diagnostics.DebuggerDisplay("{GetType()} Count={items.Count}")]
[System.Diagnostics.DebuggerTypeProxy(typeof(_DictionaryDebugView))]
public class NSDictionary<T> : NSObject, IDictionaryDebugValues where T : class
{
	internal Dictionary<string, T> items = new Dictionary<string, T>();

	public NSDictionary() { }
	
	public NSDictionary<T> initWithDictionary(NSDictionary<T> a)
	{
		items = new Dictionary<string, T>(a.items);
		return this;
	}

	/// <summary>
	/// The current contents are replaced by a single entry, and the third argument is never read.
	/// </summary>
	public NSDictionary<T> initWithObjectsAndKeys(T value, string key, object nullTerminator)
	{
		items = new Dictionary<string, T>();
		items[key] = value;
		return this;
	}

    public Dictionary<string, T>.KeyCollection.Enumerator GetEnumerator()
    {
		return items.Keys.GetEnumerator();
    }
	
	public Dictionary<string, T>.ValueCollection Values { get { return items.Values; } }
	public Dictionary<string, T>.KeyCollection Keys { get { return items.Keys; } }
	
	public _NSDictionaryKeyEnumerator<string, T> keyEnumerator()
	{
		return new _NSDictionaryKeyEnumerator<string,T>(GetEnumerator());
	}

	public int count() { return items.Count; }

	public int Count { get { return items.Count(); } }

	public T __objectForKey(string key)
	{
		// Both checks return null, so a missing key and a null key are not told apart from a
		// stored null.
		if (key == null)
			return null;
		if (!items.ContainsKey(key))
			return null;
		return items[key];
	}
	
	public T valueForKey(string key)
	{
		// Keys starting with "@" go to StdC._NYI before the plain lookup. The key must not be null
		// here, because StartsWith is called before the null check in __objectForKey.
		if(key.StartsWith("@"))
			StdC._NYI();
		return __objectForKey(key);
	}
	

	public NSArray<string> allKeys()
	{
		return new NSArray<string>(items.Keys);
	}

	public NSArray<T> allValues()
	{
		return new NSArray<T>(items.Values);
	}
	
	public void getObjects(object[] values, object[] keys)
	{
		// Both arrays need at least count() slots. They are filled in the dictionary's enumeration
		// order, so the same index pairs a key with its value.
		int n = 0;
		foreach (var kvp in items)
		{
			keys[n] = kvp.Key;
			values[n] = kvp.Value;
			n++;
		}
	}
	
    #region IDictionaryDebugValues Members

    public KeyValuePair<object, object>[] __DebugProxyValues
    {
        get
        {
            // for debugging purposes, untyped objects are useful
            KeyValuePair<object, object>[] validItems = new KeyValuePair<object, object>[items.Count];
            int idx = 0;
            foreach (var kvp in items)
            {
                validItems[idx++] = new KeyValuePair<object, object>(kvp.Key, kvp.Value);
            }
            return validItems;
        }
    }
    #endregion
}
