/*
 * Keyed archiving stores an object's fields in a string-keyed dictionary and keeps that dictionary
 * in NSUserDefaults, under the name that follows the "NSUserDefaults:" path prefix. To archive,
 * the object encodes itself into a fresh coder, and the result is saved and synchronized. To
 * unarchive, the dictionary is loaded, the type is created with its parameterless constructor, and
 * initWithCoder reads the values back.
 */
using System;
using System.Collections.Generic;

internal class _NSKeyedCoder : NSObject, NSCoder {
	internal Dictionary<string, object> plist = new Dictionary<string, object>();
	
	public void encodeBool(bool value, string name) {
		plist[name] = value;
	}
	public void encodeInt(int value, string name) {
		plist[name] = value;
	}
	public void encodeFloat(float value, string name) {
		plist[name] = value;
	}
	public void encodeDouble(double value, string name) {
		plist[name] = value;
	}
	public void encodeObject(object value, string name) {
		// Objects pass through _NSCollectionConverter on the way in and back through
		// UnconvertValue when decoded, while the scalar encoders store boxed values as they are.
		plist[name] = _NSCollectionConverter.ConvertValue(value);
	}

	public bool containsValueForKey(string name) {
		return this.plist.ContainsKey(name);
	}
	
	public bool decodeBoolForKey(string name) {
		// Decoding unboxes the stored value, so the type must match its encoder: an int read with
		// decodeFloatForKey throws InvalidCastException. An absent key throws
		// KeyNotFoundException, which checking containsValueForKey first avoids.
		return (bool)plist[name];
	}
	public int decodeIntForKey(string name) {
		return (int)(plist[name]);
	}
	public float decodeFloatForKey(string name) {
		return (float)(plist[name]);
	}
	public double decodeDoubleForKey(string name) {
		return (double)(plist[name]);
	}
	public object decodeObjectForKey(string name) {
		return _NSCollectionConverter.UnconvertValue(plist[name]);
	}
}

public static class NSKeyedArchiver {
	public static NSData archivedDataWithRootObject(NSDictionary root) {
		StdC._NYI();
		return null;
	}
	
	public static void archiveRootObject(NSCoding root, string path) {
		// Paths without the prefix return without doing anything; "NSUserDefaults:save1" is stored
		// under the defaults key "save1".
		if(!path.StartsWith("NSUserDefaults:"))
			return;
		
		path = path.Substring("NSUserDefaults:".Length);
		
		_NSKeyedCoder coder = new _NSKeyedCoder();
		root.encodeWithCoder(coder);
		
		NSUserDefaults.standardUserDefaults().setObject(coder.plist, path);
		NSUserDefaults.standardUserDefaults().synchronize();
	}
}

public static class NSKeyedUnarchiver {
	public static Type unarchiveObjectWithFile<Type>(string path) where Type : class, NSCoding, new() {
		if(!path.StartsWith("NSUserDefaults:"))
			return null;
		
		path = path.Substring("NSUserDefaults:".Length);
		
		_NSKeyedCoder coder = new _NSKeyedCoder();
		coder.plist = NSUserDefaults.standardUserDefaults().objectForKey<Dictionary<string, object>>(path);
		// Returns null when nothing is stored under the key, as it does when the prefix is
		// missing.
		if(coder.plist == null) return null;
		
    	Type r = new Type();
		r.initWithCoder(coder);
		return r;
	}
}

public interface NSCoding {
	void encodeWithCoder(NSCoder coder);
	object initWithCoder(NSCoder coder);
}

public interface NSCoder {
	void encodeBool(bool value, string name);
	void encodeInt(int value, string name);
	void encodeFloat(float value, string name);
	void encodeDouble(double value, string name);
	void encodeObject(object value, string name);
	bool containsValueForKey(string name);
	bool decodeBoolForKey(string name);
	int decodeIntForKey(string name);
	float decodeFloatForKey(string name);
	double decodeDoubleForKey(string name);
	object decodeObjectForKey(string name);
}
