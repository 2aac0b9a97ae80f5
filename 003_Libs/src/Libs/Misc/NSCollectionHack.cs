/*
 * Converts between this library's NS collection objects and plain .NET values, in both directions.
 * ConvertValue turns NSNumber, NSDate, NSDictionary, NSArray, NSSet and GKAchievement values into
 * raw numbers, DateTime and string-keyed Dictionary objects. Arrays, sets and achievements are
 * tagged with a marker key so UnconvertValue can rebuild the right type from the dictionary. The
 * dictionary and list helpers call these per element and recurse through nested containers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class _NSCollectionConverter
{
	internal static object UnconvertValue( object value )
	{
		if(value == null) return null;
		
		// Numbers and dates are wrapped; strings pass through; any type not matched here is
		// returned unchanged.
		if(value is int)
			value = NSNumber.numberWithInt((int)value);
		else if(value is float)
			value = NSNumber.numberWithFloat((float)value);
		else if(value is long)
			value = NSNumber.numberWithLong((long)value);
		else if(value is bool)
			value = NSNumber.numberWithBool((bool)value);
		else if(value is System.DateTime)
			return new NSDate(){dateTime=(System.DateTime)value};
		else if(value is string)
			value = value as string;
		else if(value is Dictionary<string,object>)
		{
			// A dictionary carrying one of the marker keys is rebuilt as the tagged type instead
			// of an NSMutableDictionary.
			if((value as Dictionary<string,object>).ContainsKey("__ns_hack_set__"))
			{
				// Converting the whole dictionary first unconverts each element, and the marker
				// entry is then dropped so it is not added as a member.
				var dict = NSDictionaryWithDictionary((Dictionary<string,object>)value);
				dict.removeObjectForKey("__ns_hack_set__");
				var set = NSMutableSet.setWithCapacity(dict.count());
				foreach(object o in dict.Values)
					set.addObject(o);
				return set;
			}
			else if((value as Dictionary<string,object>).ContainsKey("__ns_hack_array__"))
			{
				// The remaining values are appended in the order the rebuilt dictionary enumerates
				// them.
				var dict = NSDictionaryWithDictionary((Dictionary<string,object>)value);
				dict.removeObjectForKey("__ns_hack_array__");
				var arr = NSMutableArray.arrayWithCapacity(dict.count());
				foreach(object o in dict.Values)
					arr.addObject(o);
				return arr;
			}
			else if((value as Dictionary<string,object>).ContainsKey("__ns_hack_type__") &&
			        (value as Dictionary<string,object>)["__ns_hack_type__"] as string == "GKAchievement")
			{
				var a = new GKAchievement().initWithIdentifier((value as Dictionary<string,object>)["id"] as string);
				// This unbox only succeeds if the stored value is a boxed float.
				a.percentComplete = (float)(value as Dictionary<string,object>)["percentComplete"];
				return a;
			}
			else
			{
				// Any untagged dictionary becomes an NSMutableDictionary, with its values
				// unconverted recursively.
				value = NSDictionaryWithDictionary((Dictionary<string,object>)value);
			}
		}
		else if(value is double)
		{
			value = NSNumber.numberWithDouble((double)value);
		}
		return value;
	}
	
	internal static object ConvertValue( object value )
	{
		if(value == null) return null;
		
		// NSMutableArray, NSMutableDictionary and NSMutableSet also match these checks because
		// they derive from the tested types.
		if(value is NSNumber) value = (value as NSNumber)._rawNumber;
		else if(value is NSDate) value = (value as NSDate).dateTime;
		else if(value is string) value = value as string;
		else if(value is NSDictionary)
			value = DictionaryWithNSDictionary((value as NSDictionary));
		else if(value is NSArray)
		{
			// An array becomes a dictionary keyed by its zero-padded index plus the array marker;
			// for example, ["a","b"] becomes {"000000":"a","000001":"b","__ns_hack_array__":null}.
			var l = ArrayWithNSArray(value as NSArray);
			var newValue = new Dictionary<string,object>(l.Count + 1);
			for (int i = 0; i < l.Count; i++)
			{
				newValue.Add(i.ToString("000000"),l[i]);
			}
			newValue.Add("__ns_hack_array__",null);
			value = newValue;
		}
		else if(value is NSSet)
		{
			// A set is flattened through allObjects and encoded like an array, but it carries the
			// set marker instead.
			var l = ArrayWithNSArray((value as NSSet).allObjects());
			var newValue = new Dictionary<string,object>(l.Count + 1);
			for (int i = 0; i < l.Count; i++)
			{
				newValue.Add(i.ToString("000000"),l[i]);
			}
			newValue.Add("__ns_hack_set__",null);
			value = newValue;
		}
		else if(value is GKAchievement)
		{
			var a = value as GKAchievement;
			// The type tag, the identifier and the percentage are the only fields kept for an
			// achievement.
			var newValue = new Dictionary<string,object>();
			newValue["__ns_hack_type__"] = "GKAchievement";
			newValue["id"] = a.Identifier;
			newValue["percentComplete"] = a.PercentComplete;
			value = newValue;
		}
		
		return value;
	}
	
	internal static NSMutableDictionary NSDictionaryWithDictionary( Dictionary<string,object> data )
	{
		var dict = NSMutableDictionary.dictionaryWithCapacity(data.Count);
		foreach(string k in data.Keys)
		{
			object o = data[k];
			// Each value is unconverted before it is stored, so nested containers are rebuilt too;
			// a null value is stored as null.
			o = UnconvertValue(o);
			dict.setObject(o,k);
		}
		
		return dict;
	}
	
	internal static Dictionary<string,object> DictionaryWithNSDictionary( NSDictionary data )
	{
		var dict = new Dictionary<string,object>();
		foreach(string k in data.allKeys())
		{
			object o = NSDictionary_Extentions.objectForKey<object>(data, k);
			// Each value is converted recursively, so the result contains only plain .NET values
			// and marker-tagged dictionaries.
			o = ConvertValue(o);
			dict[k] = o;
		}
		
		return dict;
	}
	
	internal static NSMutableArray NSArrayWithArray( List<object> data )
	{
		var arr = NSMutableArray.arrayWithCapacity(data.Count);
        foreach (object o in data)
        {
			object no = UnconvertValue(o);
			arr.addObject(no);
		}
		return arr;
	}
	
	internal static List<object> ArrayWithNSArray( NSArray data )
	{	
		var arr = new List<object>();
        foreach (object o in data)
		{
			object no = ConvertValue(o);
			arr.Add(no);
		}
		return arr;
	}
	
}
