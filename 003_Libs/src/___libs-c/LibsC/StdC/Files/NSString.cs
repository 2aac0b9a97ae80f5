/*
 * Gives .NET strings the NSString method set through extension methods, and adds NSRange for
 * positions and lengths. Most methods map straight onto String or Path calls, and the path helpers
 * accept both slash kinds but join with backslashes. Comparisons turn an int result into
 * NSComparisonResult. stringWithFormat rewrites printf-style specifiers into composite-format
 * placeholders, then calls string.Format with the invariant culture, caching each rewrite that
 * does not depend on its arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

public class NSRange {
	public int location;
	public int length;

	public NSRange() {
		location = -1; // NSNotFound
		length = 0;
	}

	internal NSRange(int location, int length) {
		this.location = location;
		this.length = length;
	}
}

public static class NSString {
	public static string stringWithString(string str) {
		return str;
	}

	// these strings come with liftime problems
	public static string stringWithUTF8String(string s) {
		return s;
	}
	
	public static int length(this string a) {
		if(a == null) return 0;
		return a.Length;
	}
	
	public static char characterAtIndex(this string a, int i) {
		return a[i];
	}

	public static bool isEqualToString(this string a, string b) {
		return a == (string)b;
	}

	public static bool isEqual(this string a, string b) {
		return a == (string)b;
	}

	public static string stringByAppendingString(this string a, string b) {
		return (string)a + (string)b;
	}

	public static string stringByAppendingFormat(this string a, string format, params object[] args) {
		return (string)a + stringWithFormat(format, args);
	}

	public static string stringByTrimmingCharactersInSet(this string a, char[] characters) {
		return a.Trim(characters);
	}

	public static string stringByPaddingToLength(this string a, int length, string withString, int startingAtIndex) {
		// Never shortens: a string already at or past length is returned as it is. Otherwise
		// withString repeats from startingAtIndex, so "ab" padded to 5 with "xy" from index 1
		// gives "abyxy".
		if(a.Length >= length) return a;
		StdC._TESTTHIS_();
		var sb = new StringBuilder(a);
		var i = startingAtIndex;
		while(sb.Length < length) {
			sb.Append(withString[i % withString.Length]);
			i++;
		}
		return sb.ToString();
	}
	
	public static string[] componentsSeparatedByCharactersInSet(this string a, char[] characters) {
		return a.Split(characters);
	}

	public static bool characterIsMember(this char[] characterSet, char character) {
		return characterSet.Contains(character);
	}

	public static bool hasPrefix(this string value, string prefix) {
		return value.StartsWith(prefix);
	}

	public static bool hasSuffix(this string value, string suffix) {
		return value.EndsWith(suffix);
	}

	public static string pathWithComponents(NSArray components) {
		var sa = components.items.Cast<string>().ToArray();
		if(sa.Length == 0) return "";
		return string.Join("\\", sa);
	}

	public static string pathExtension(this string a) {
		string ext = Path.GetExtension(a);
		if(ext.StartsWith(".")) ext = ext.Substring(1);
		return ext;
	}

	public static string lastPathComponent(this string a) { // hopefully also iOS/Win
		// Both separators first become the platform's own, so "a\b/c.txt" gives "c.txt" on any OS.
		return Path.GetFileName(a.Replace('\\',Path.DirectorySeparatorChar).Replace('/',Path.DirectorySeparatorChar));
	}

	public static NSArray pathComponents(this string a) {
		return new NSArray(a.Split(new char[] { '\\', '/' }));
	}

	public static string stringByDeletingPathExtension(this string a) {
		var i = a.LastIndexOf('.');
		// Cuts at the last dot anywhere in the string, so "a.b/c" gives "a"; with no dot the
		// string comes back unchanged.
		if(i < 0) return a;
		return a.Substring(0, i);
	}
	
	public static string stringByAppendingPathExtension(this string a, string extension) {
		return a + "." + extension;
	}
	
	public static string stringByAppendingPathComponent(this string a, string b) {
		// A null or empty side returns the other; otherwise a backslash joins them and doubled
		// backslashes collapse, so "dir\" plus "a.txt" gives "dir\a.txt".
		if(string.IsNullOrEmpty(a)) return b;
		if(string.IsNullOrEmpty(b)) return a;
		
		// hopefully this'll work on mac/ios/win ...
		return (a + '\\' + b).Replace("\\\\", "\\");
	}

	public static string stringByDeletingLastPathComponent(this string a) {
		return Path.GetDirectoryName(a);
	}

	public static string stringByReplacingOccurrencesOfString(this string self, string target, string replacement) {
		return self?.Replace(target, replacement);
	}

	public static string stringByReplacingCharactersInRange(this string self, NSRange range, string replacement) {
		// Keeps the text before location and after location+length: "hello" with range (1, 3) and
		// "ipp" gives "hippo".
		return self.Substring(0, range.location) + replacement + self.Substring(range.location + range.length);
	}
	
	public static NSArray componentsSeparatedByString(this string a, string separator) {
		return new NSArray(a.Split(new string[]{ separator }, StringSplitOptions.None));
	}

	public static string capitalizedString(this string a) {
		var r = new StringBuilder(a);
		for(int i = 0; i < r.Length; i++) {
			// Raises the first character and every character after whitespace, leaving the rest as
			// it is: "hello wORLD" gives "Hello WORLD".
			if(i == 0 || Char.IsWhiteSpace(r[i-1])) {
				r[i] = Char.ToUpper(r[i]);
			}
		}
		return r.ToString();
	}

	public static string lowercaseString(this string a) {
		return a.ToLower();
	}

	public static string uppercaseString(this string a) {
		return a.ToUpper();
	}

	public static string substringToIndex(this string a, int i) {
		return a.Substring(0, i);
	}

	public static string substringFromIndex(this string a, int i) {
		return a.Substring(i);
	}

	public static string substringWithRange(this string a, NSRange r) {
		return a.Substring(r.location, r.length);
	}

	public static int indexOfString(this string a, string substr) {
		return a.IndexOf(substr);
	}
	public static NSRange rangeOfString(this string @this, string other) {
		// A null or empty search string counts as not found, giving location -1 and length 0;
		// "hello" searched for "ll" gives (2, 2).
		var i = string.IsNullOrEmpty(other) ? -1 : @this.IndexOf(other);
		return new NSRange(i >= 0 ? i : -1, i >= 0 ? other.Length : 0);
	}

	public static int hash(this string a) {
		return a.GetHashCode();
	}

	
	#region compare
	
	public static NSComparisonResult compare(this string a, string b) {
		return a.compare(b, NSSearchOptions.NSLiteralSearch);
	}

	public static NSComparisonResult compare(this string a, string b, NSSearchOptions options) {
		int i = 0;
		// Option 0 and NSLiteralSearch use string.Compare, which is culture-sensitive;
		// NSNumericSearch uses the digit-run comparison, and other options are logged and fall
		// back to string.Compare.
		if(options == 0 || options == NSSearchOptions.NSLiteralSearch) {
			// NSLiteralSearch
			i = string.Compare(a, b);
		} else {
			if(options == NSSearchOptions.NSNumericSearch) {
				i = _numericCompare(a, b);
			} else {
				id.Log("WARNING: unimplemented comparison type "+options);
				StdC._NYI();
				i = string.Compare(a, b);
			}
		}
		if(i < 0) return NSComparisonResult.NSOrderedAscending;
		if(i > 0) return NSComparisonResult.NSOrderedDescending;
		return NSComparisonResult.NSOrderedSame;
	}
	
	public static NSComparisonResult caseInsensitiveCompare(this string a, string b) {
		int i = string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
		if(i < 0) return NSComparisonResult.NSOrderedAscending;
		if(i > 0) return NSComparisonResult.NSOrderedDescending;
		return NSComparisonResult.NSOrderedSame;
	}
	
	private static int _numericCompare(string a, string b) {
		// Null on either side falls back to ordinal comparison. Where both strings sit on a digit,
		// whole digit runs are compared by length after dropping leading zeros, then ordinally, so
		// "file9" sorts before "file10" because "9" is shorter than "10". Other characters compare
		// by code. If one string runs out, the one with more left sorts later, so "ab" sorts
		// before "abc".
		if(a == null || b == null) return string.CompareOrdinal(a, b);
		int i = 0, j = 0;
		while(i < a.Length && j < b.Length) {
			if(a[i] >= '0' && a[i] <= '9' && b[j] >= '0' && b[j] <= '9') {
				int si = i, sj = j;
				while(i < a.Length && a[i] >= '0' && a[i] <= '9') i++;
				while(j < b.Length && b[j] >= '0' && b[j] <= '9') j++;
				string na = a.Substring(si, i - si).TrimStart('0');
				string nb = b.Substring(sj, j - sj).TrimStart('0');
				if(na.Length != nb.Length) return na.Length - nb.Length;
				int c = string.CompareOrdinal(na, nb);
				if(c != 0) return c;
			} else {
				if(a[i] != b[j]) return a[i] - b[j];
				i++; j++;
			}
		}
		return (a.Length - i) - (b.Length - j);
	}
	
	#endregion

	public static string stringWithContentsOfFile(string path, NSStringEncoding encoding, out NSError error) {
		error = null;
		// error is always set to null and the file is read as UTF-8 whatever encoding is passed; a
		// missing file yields null.
		return NSFileManager.defaultManager()._readFileAsString(path);
	}


	// NSFormatting overrides

	private const string formattingExpression = @"%(?<width>(-?0?)(?<decimals>\d*(\.\d*)?))(?<type>(l?(@|p|d|D|d|i|u|U|x|X|f|e|d|c|C|s)))";
	private static Regex formattingRegex = new Regex(formattingExpression);
	private static Dictionary<string, string> formatCache = new Dictionary<string, string>();
	
	public static string stringWithFormat(string format, params object[] args) {

		var args2 = args;
		int argNum = 0;
		bool isSimpleFormat = true;

		// A cached format skips the regex, so the argument fix-up below runs only for formats that
		// are never cached.
		if(formatCache.ContainsKey(format)) {
			format = formatCache[format];
		} else {
			var simpleFormat = format;
			format = formattingRegex.Replace(format, m => {
				// An NSObject argument under any specifier other than "%@" is replaced with 0 in
				// the args array itself. That format is then left out of the cache, because its
				// rewrite depended on the arguments.
				if(args2[argNum] is NSObject && m.Value != "%@") {
					// fix up args
					isSimpleFormat = false;
					args2[argNum] = 0;
				}
				// Each specifier becomes the next positional placeholder: "%02d" gives "{0:00}",
				// and "%.2f" as the second specifier gives "{1:0.00}"; other widths and precisions
				// get no format part.
				var r = "{" + (argNum++);
				if(m.Groups["width"].Value == "02") r += ":00";
				if(m.Groups["decimals"].Value == ".0") r += ":0";
				if(m.Groups["decimals"].Value == ".1") r += ":0.0";
				if(m.Groups["decimals"].Value == ".2") r += ":0.00";
				return r + "}";
			});
			if(isSimpleFormat) formatCache[simpleFormat] = format;
		}
		
		// C# doesn't have the same number cast issue as objc, fix it here...
		for(int i = 0; i < args2.Length; i++) { 
			// Boxed enums become ints so they print as numbers rather than as enum names.
			if(args2[i] is Enum) args2[i] = (int)args2[i];
		}

		format = format.Replace("%%", "%");

        try {
			// If string.Format throws, the exception is logged and the rewritten format comes back
			// without the arguments filled in.
			format = string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args2);
        } catch(Exception ex) {
            id.Log(ex.ToString());
        }
		return format;
	}
}

public enum NSStringEncoding {
	NSUTF8StringEncoding = 4,
}

public enum NSSearchOptions {
	NSLiteralSearch = 2,
	NSNumericSearch = 64,
}

public enum NSComparisonResult {
	NSOrderedAscending = -1,
	NSOrderedSame,
	NSOrderedDescending,
}
