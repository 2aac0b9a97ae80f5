/*
 * Gives a character-set type and a mutable string in the NSObject style. The static newline and
 * whitespace sets are plain char arrays shared by every caller, and an instance set keeps its
 * members in a HashSet filled from a string. NSMutableString wraps a StringBuilder, and init or
 * initWithCapacity must create it before appendString or the string conversion is used.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class NSCharacterSet {
	HashSet<char> chars = new HashSet<char>();

	public static char[] newlineCharacterSet() {
		return _newlineCharacterSet;
	}
	public static char[] whitespaceCharacterSet() {
		return _whitespaceCharacterSet;
	}

	public object initWithCharactersInString(string s) {
		// Duplicate characters collapse into one member, and a second call adds to the existing
		// set rather than replacing it.
		for(int i = 0; i < s.Length; i++) chars.Add(s[i]);
		return this;
	}
	public static object characterSetWithCharactersInString(string s) {
		return new NSCharacterSet().initWithCharactersInString(s);
	}

	public bool characterIsMember(char c) {
		return chars.Contains(c);
	}
	
	// static
	
	static char[] _newlineCharacterSet = new char[] { '\r', '\n' };
	static char[] _whitespaceCharacterSet = new char[] { ' ', '\t', '\r', '\n' };
}

public class NSMutableString : NSObject {
	private StringBuilder builder;
	
	#region NSMutableString overrides

	public override object init() {
		this.builder = new StringBuilder();
		return this;
	}

	public NSMutableString initWithCapacity(int capacity) {
		base.init();
		this.builder = new StringBuilder(capacity);
		return this;
	}

	public void appendString(string s) {
		this.builder.Append(s);
	}

	public static implicit operator string(NSMutableString s) { return s.builder.ToString(); }

	#endregion NSMutableString overrides
}
