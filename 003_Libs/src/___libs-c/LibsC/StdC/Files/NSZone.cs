/*
 * Converts loosely typed values to numbers and booleans as NSNumber and NSString accessors do, and
 * makes retain, release, autorelease and init return or ignore the object. Numeric accessors first
 * pass the value through fixup, which unwraps an NSNumber and cuts a string down to its leading
 * numeric text. Then number parses what remains with the invariant culture.
 */
using System;

public class NSZone {
}

public class NSAutoreleasePool {
}

public static class ObjectExtensions {
	private static object fixup(object o) {
		if(o is NSNumber) return (o as NSNumber)._rawNumber;
		if(o is string) {
			// we need to cut off any '14 years old' type values
			var os = (string)o;
			if(os.Length > 0) {
				int i = 0;
				// Stops at the first character that is not a digit, '-', '.', 'e' or 'E': "14
				// years old" gives "14", and a string made only of those characters comes back
				// whole.
				for(i = 0; i < os.Length; i++) {
					char c = os[i];
					if(
						Char.IsDigit(c) ||
						c == '-' || c == '.' || c == 'e' || c == 'E'
						) continue;
					break;
				}
				if(i < os.Length) return os.Substring(0, i);
				else return o;
			}
		}
		return o;
	}
	
	// a string gives its leading number as NSString does: zero when it has none, cut to a whole number where one is asked for
	private static object number(object o, bool whole) {
		var f = fixup(o);
		if(!(f is string)) return f;
		double d;
		if(!double.TryParse((string)f, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d)) return 0.0;
		return whole ? Math.Truncate(d) : d;
	}
	
	/// <summary>
	/// Strings are truncated before conversion, so "3.9" gives 3, while a boxed double 3.7 goes to
	/// Convert.ToInt32 as it is and rounds to 4.
	/// </summary>
	public static int intValue(this object o) { if(o == null) return 0; return Convert.ToInt32(number(o, true), System.Globalization.CultureInfo.InvariantCulture); }
	public static uint uintValue(this object o) { if(o == null) return 0; return Convert.ToUInt32(number(o, true), System.Globalization.CultureInfo.InvariantCulture); }
	public static uint unsignedIntegerValue(this object o) { return o.uintValue(); }
	public static long longValue(this object o) { if(o == null) return 0; return Convert.ToInt64(number(o, true), System.Globalization.CultureInfo.InvariantCulture); }
	public static long longLongValue(this object o) { if(o == null) return 0; return Convert.ToInt64(number(o, true), System.Globalization.CultureInfo.InvariantCulture); }
	public static ulong ulongValue(this object o) { if(o == null) return 0; return Convert.ToUInt64(number(o, true), System.Globalization.CultureInfo.InvariantCulture); }
	/// <summary>
	/// "yes" and "no" match in any case. Other strings lose leading whitespace, signs and zeros,
	/// and are true only if one of YyTt or 1-9 then comes first, so "007" is true and "0" and
	/// "-0.5" are false. Non-strings go through Convert.ToBoolean.
	/// </summary>
	public static bool boolValue(this object o) { if(o == null) return false; if(o is string && ((string)o).ToLowerInvariant() == "no") return false; if(o is string && ((string)o).ToLowerInvariant() == "yes") return true; if(o is string) { var s = ((string)o).TrimStart().TrimStart('+', '-').TrimStart('0'); return s.Length > 0 && "YyTt123456789".IndexOf(s[0]) >= 0; } return Convert.ToBoolean(fixup(o), System.Globalization.CultureInfo.InvariantCulture); }
	public static float floatValue(this object o) { if(o == null) return 0; return Convert.ToSingle(number(o, false), System.Globalization.CultureInfo.InvariantCulture); }
	public static double doubleValue(this object o) { if(o == null) return 0; return Convert.ToDouble(number(o, false), System.Globalization.CultureInfo.InvariantCulture); }
	
	public static object pointerValue(this object o) { return o; }
	
	public static T init<T>(this T o) { return o; }
	public static void release<T>(this T o) {  }
	public static T retain<T>(this T o) { return o; }
	public static T autorelease<T>(this T o) { return o; }

	/// <summary>
	/// NSCopying types get copyWithZone(null); a string is returned as the same instance.
	/// </summary>
	public static T copy<T>(this T o) where T : NSCopying { return (T)o.copyWithZone(null); }
	public static string copy(this string o) { return o; } // C# strings are considered immutable, so we skip this for performance
	public static T copyWithZone<T>(this T o, object zone) { return o; }

	/// <summary>
	/// Uses the receiver's Equals, so a null receiver throws NullReferenceException.
	/// </summary>
	public static bool isEqual(this object o, object other) { return o.Equals(other); }
}

public interface NSCopying {
	object copyWithZone(NSZone zone);
}
