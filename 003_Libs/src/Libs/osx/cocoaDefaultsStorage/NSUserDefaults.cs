/*
 * Keeps key-value settings in an in-memory dictionary held by one shared static instance, which
 * loads them from a single PlayerPrefs string when it is built. Setters and remove only change the
 * dictionary; nothing is saved until synchronize encodes the whole dictionary as JSON and saves
 * it. Typed getters rewrap the raw stored values, so an NSNumber goes in as its boxed raw number
 * and comes back out as a new NSNumber.
 */
using System;
using System.Collections.Generic;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

public class NSUserDefaults : NSObject
{
	/// <summary>
	/// Holds raw values such as bool, int, string or a nested Dictionary&lt;string, object&gt;;
	/// NSNumber and NSMutableDictionary arguments are unwrapped before they are stored.
	/// </summary>
	Dictionary<string, System.Object> defaults;

	/// <summary>
	/// Built when the class is first used, so the saved JSON is read only at that point.
	/// </summary>
	static NSUserDefaults instance = new NSUserDefaults ();

	public override void setValue (object value, string property)
	{
		if (value is NSNumber)
			this.setObject ((NSNumber)value, property);
		else if (value is string)
			this.setObject ((string)value, property);
		else if (value is NSMutableDictionary)
			this.setObject ((NSMutableDictionary)value, property);
		else
			StdC._NYI ();
	}

	[System.Diagnostics.DebuggerStepThrough]
	public static NSUserDefaults standardUserDefaults ()
	{
		return instance;
	}

	private NSUserDefaults ()
	{
		defaults = new Dictionary<string, System.Object> ();
		// Without the saved key the dictionary starts empty; with it, the JSON root must decode to
		// an object, because any other root fails the cast.
		if (UnityEngine.PlayerPrefs.HasKey ("NSUserDefaults"))
			defaults = (Dictionary<string, System.Object>)_decode (JsonNode.Parse (UnityEngine.PlayerPrefs.GetString ("NSUserDefaults")));
	}

	// kept in PlayerPrefs as JSON: a dictionary as an object, any other value as a string "Type:value"
	static JsonNode _encode (object value)
	{
		if (value is Dictionary<string, object>) {
			JsonObject o = new JsonObject ();
			foreach (var kv in (Dictionary<string, object>)value)
				o [kv.Key] = _encode (kv.Value);
			return o;
		}
		if (value == null)
			return null;
		// Non-dictionary values become "TypeName:text" in invariant culture, e.g. int 5 gives
		// "Int32:5" and true gives "Boolean:True"; a DateTime is written as its ToBinary long so
		// its kind survives.
		string s = value is DateTime ? ((DateTime)value).ToBinary ().ToString () : Convert.ToString (value, CultureInfo.InvariantCulture);
		return JsonValue.Create (value.GetType ().Name + ":" + s);
	}

	static object _decode (JsonNode node)
	{
		if (node is JsonObject) {
			Dictionary<string, object> d = new Dictionary<string, object> ();
			foreach (var kv in (JsonObject)node)
				d [kv.Key] = _decode (kv.Value);
			return d;
		}
		if (node == null)
			return null;
		string s = node.GetValue<string> ();
		// Splits only at the first colon, so "String:a:b" yields type "String" and value "a:b".
		string type = s.Substring (0, s.IndexOf (':')), value = s.Substring (type.Length + 1);
		if (type == "DateTime")
			return DateTime.FromBinary (long.Parse (value));
		// The type name is resolved as System.<name>, e.g. "Int32" back to an int; a name outside
		// the System namespace resolves to null.
		return Convert.ChangeType (value, Type.GetType ("System." + type), CultureInfo.InvariantCulture);
	}
	
	public void setBool (bool _saveData, string key)
	{
		defaults [key] = _saveData;
	}

	public void setInteger (int _saveData, string key)
	{
		defaults [key] = _saveData;
	}

	public void setObject (NSMutableDictionary _saveData, string key)
	{
		Dictionary<string, System.Object> saveData = _NSCollectionConverter.DictionaryWithNSDictionary (_saveData);
		defaults [key] = saveData;
	}

	public void setObject (bool _saveData, string key)
	{
		defaults [key] = _saveData;
	}

	public void setObject (NSNumber _saveData, string key)
	{
		// Stores the boxed raw value rather than the NSNumber, so it encodes as "Int32:..." and
		// numberForKey can rebuild it.
		defaults [key] = _saveData._rawNumber;
	}

	public void setObject (string _saveData, string key)
	{
		defaults [key] = _saveData;
	}

	public void setObject (Dictionary<string, object> data, string key)
	{
		defaults [key] = data;
	}

	public void remove (string key)
	{
		if (defaults.ContainsKey (key)) {
			defaults.Remove (key);
		}
	}

	public void removeObjectForKey (string key)
	{
		remove (key);
	}

	public NSMutableDictionary dictionaryForKey (string key)
	{
		if (!defaults.ContainsKey (key))
			return null;
		// The stored value must be a dictionary; any other value makes this cast throw.
		Dictionary<string, object> values = (Dictionary<string, object>)defaults [key];
		return _NSCollectionConverter.NSDictionaryWithDictionary (values);
	}

	public T objectForKey<T> (string key) where T : class
	{
		if (!defaults.ContainsKey (key))
			return null;
		// A value of another type yields null rather than throwing.
		T result = defaults [key] as T;
		return result;
	}

	public bool boolForKey (string key)
	{
		NSNumber n = numberForKey (key);
		if (n == null)
			return false;
		return n.boolValue ();
	}

	public int integerForKey (string key)
	{
		NSNumber n = numberForKey (key);
		if (n == null)
			return 0;
		return n.intValue ();
	}

	public string stringForKey (string key)
	{
		return this.objectForKey<string> (key);
	}

	public NSNumber numberForKey (string key)
	{
		if (!defaults.ContainsKey (key))
			return null;
		object rawInput = defaults [key];
		// Only the five raw number kinds are rewrapped; strings, dictionaries and missing keys
		// give null, which boolForKey and integerForKey turn into false and 0.
		if (rawInput is int) {
			return NSNumber.numberWithInt ((int)rawInput);
		} else if (rawInput is long) {
			return NSNumber.numberWithLong ((long)rawInput);
		} else if (rawInput is float) {
			return NSNumber.numberWithFloat ((float)rawInput);
		} else if (rawInput is double) {
			return NSNumber.numberWithDouble ((double)rawInput);
		} else if (rawInput is bool) {
			return NSNumber.numberWithBool ((bool)rawInput);
		}
		return null;
	}

	public void synchronize ()
	{
		UnityEngine.PlayerPrefs.SetString ("NSUserDefaults", _encode (defaults).ToJsonString ());
		UnityEngine.PlayerPrefs.Save ();
	}
}
