/*
 * Keeps keyed collections in the NSDictionary style on top of a .NET Dictionary, whose internal
 * items field the mutable subclasses and the allKeys extension read and write directly. Factory
 * methods create an empty instance and hand it to an init method, which fills items and returns
 * the same instance for chaining. Lookups return null for absent keys, enumeration yields keys
 * only, and debugger proxies turn the entries into object pairs for display.
 */
using System.Collections.Generic;
using System.Diagnostics;

[DebuggerDisplay("{GetType()} Count={items.Count}")]
[DebuggerStepThrough]
[DebuggerTypeProxy(typeof(_DictionaryDebugView))]
public class NSMutableDictionary<T> : NSDictionary<T> where T : class {
	public NSMutableDictionary<T> init() {
		return this;
	}
	public NSMutableDictionary<T> initWithCapacity(int capacity) {
		return this;
	}
	public static NSMutableDictionary<T> dictionary() {
		return new NSMutableDictionary<T>();
	}
	public static NSMutableDictionary<T> dictionaryWithCapacity(int capacity) {
		return new NSMutableDictionary<T>();
	}
	
	public void setObject(T value, string key) {
		this.items[key] = value;
	}
	/// <summary>
	/// A null value removes the key rather than storing null, so objectForKey returns null in both
	/// cases.
	/// </summary>
	public void setValue(T value, string key) {
		if(value == null) {
			removeObjectForKey(key);
		} else {
			setObject(value, key);
		}
	}
	public void removeObjectForKey(string key) {
		this.items.Remove(key);
	}
	public void removeAllObjects() {
		this.items.Clear();
	}
}

[DebuggerDisplay("{GetType()} Count={items.Count}")]
[DebuggerStepThrough]
[DebuggerTypeProxy(typeof(_DictionaryDebugView))]
public class NSDictionary<K, T> : NSObject, IDictionaryDebugValues where T : class {
	/// <summary>
	/// initWithDictionary replaces this field with a new Dictionary built from the source's
	/// entries, so adding or removing keys in one does not reach the other, though the value
	/// objects are shared.
	/// </summary>
	internal Dictionary<K, T> items = new Dictionary<K, T>();
	
	public static NSDictionary<K, T> dictionary() {
		return new NSDictionary<K, T>();
	}
	public static NSDictionary<K, T> dictionaryWithObject(T value, K key) {
		return new NSDictionary<K, T>().initWithObject(value, key);
	}

	public static NSDictionary<K, T> dictionaryWithObjects(NSArray values, NSArray keys) {
		return new NSDictionary<K, T>().initWithObjects(values, keys);
	}

	public static NSDictionary<K, T> dictionaryWithObjectsAndKeys(params object[] objects) {
		return new NSDictionary<K, T>().initWithObjectsAndKeys(objects);
	}

	public NSDictionary<K, T> initWithObject(T value, K key) {
		items[key] = value;
		return this;
	}

	public NSDictionary<K, T> initWithDictionary(NSDictionary<K, T> a) {
		items = new Dictionary<K, T>(a.items);
		return this;
	}

	public NSDictionary<K, T> initWithObjects(NSArray values, NSArray keys) {
		// Walks the keys array, so values must hold at least keys.count() elements; each element
		// is cast to K or T, and a wrong type throws InvalidCastException.
		for(int i = 0; i < keys.count(); i++) {
			items[(K)keys.objectAtIndex(i)] = (T)values.objectAtIndex(i);
		}
		return this;
	}

	/// <summary>
	/// Discards any existing entries and stores the single pair; the third argument is a terminator
	/// placeholder and is not read.
	/// </summary>
	public NSDictionary<K, T> initWithObjectsAndKeys(T value, K key, object nullTerminator) {
		items = new Dictionary<K, T>();
		items[key] = value;
		return this;
	}

	public NSDictionary<K, T> initWithObjectsAndKeys(params object[] data) {
		if(data == null) return this;
		// Reads value-then-key pairs, and a trailing odd element such as a terminating null is
		// skipped: with five elements i takes 0 and 2, and element 4 is never read.
		for(int i = 0; i < data.Length - 1; i+=2) {
			var value = (T)data[i];
			var key = (K)data[i + 1];
			items[key] = value;
		}

		return this;
	}

	/// <summary>
	/// Returns the key collection's struct enumerator, so foreach over the dictionary yields keys;
	/// code that advances it through a helper must pass it by ref.
	/// </summary>
	public Dictionary<K, T>.KeyCollection.Enumerator GetEnumerator() {
		return items.Keys.GetEnumerator();
	}

	public Dictionary<K, T>.KeyCollection.Enumerator keyEnumerator() {
		return GetEnumerator();
	}

	public int count() {
		return items.Count;
	}
	
	public T objectForKey(K key) {
		// An absent key yields null instead of the KeyNotFoundException the indexer would throw; a
		// null key still throws ArgumentNullException from ContainsKey.
		if(!items.ContainsKey(key)) return null;
		return items[key];
	}

	public T valueForKey(K key) {
		return objectForKey(key);
	}

	public NSArray<T> allValues() {
		return new NSArray<T>(items.Values);
	}

	public KeyValuePair<object, object>[] __DebugProxyValues {
		get {
			// Copies the entries into a new array of object pairs in the dictionary's enumeration
			// order, for the debugger proxy to show.
			var r = new KeyValuePair<object, object>[items.Count];
			var i = 0;
			foreach(var si in items) {
				r[i++] = new KeyValuePair<object, object>(si.Key, si.Value);
			}
			return r;
		}
	}
}

public static class NSDictionaryExtensions {
	public static NSArray<K> allKeys<K, T>(this NSDictionary<K, T> dict) where K : class where T : class {
		return new NSArray<K>(dict.items.Keys);
	}
}

[DebuggerDisplay("{GetType()} Count={items.Count}")]
[DebuggerStepThrough]
[DebuggerTypeProxy(typeof(_DictionaryDebugView))]
public class NSMutableDictionary<K, T> : NSDictionary<K, T> where T : class {
	public NSMutableDictionary<K, T> init() {
		return this;
	}
	public NSMutableDictionary<K, T> initWithCapacity(int capacity) {
		return this;
	}
	public static NSMutableDictionary<K, T> dictionary() {
		return new NSMutableDictionary<K, T>();
	}
	public static NSMutableDictionary<K, T> dictionaryWithCapacity(int capacity) {
		return new NSMutableDictionary<K, T>();
	}
	
	public void setObject(T value, K key) {
		this.items[key] = value;
	}
	public void setValue(T value, K key) {
		if(value == null) {
			removeObjectForKey(key);
		} else {
			setObject(value, key);
		}
	}
	public void removeObjectForKey(K key) {
		this.items.Remove(key);
	}
	public void removeAllObjects() {
		this.items.Clear();
	}
}

internal class _ArrayDebugView {
	private IArrayDebugValues array;
	public _ArrayDebugView(IArrayDebugValues array) {
		this.array = array;
	}

	/// <summary>
	/// RootHidden makes the debugger list the array's elements directly under the object, not under
	/// a Values node.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
	public object[] Values {
		get {
			return array.__DebugProxyValues;
		}
	}
}

internal class _DictionaryDebugView {
	private IDictionaryDebugValues dictionary;
	public _DictionaryDebugView(IDictionaryDebugValues dictionary) {
		this.dictionary = dictionary;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
	public KeyValuePair<object, object>[] Values {
		get {
			return dictionary.__DebugProxyValues;
		}
	}
}

public interface IArrayDebugValues {
	object[] __DebugProxyValues { get; }
}

public interface IDictionaryDebugValues {
	KeyValuePair<object, object>[] __DebugProxyValues { get; }
}
