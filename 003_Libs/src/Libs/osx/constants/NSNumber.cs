/*
 * Boxes one bool, int, long, float or double in _rawNumber, chosen by the factory that built it,
 * and compares numbers of those kinds by value. The factories map Cocoa-style names onto the five
 * constructors; replaceValue and initWithFloat overwrite the box in place.
 */
using System;
using System.Globalization;

[System.Diagnostics.DebuggerDisplay ("(NSNumber) {_rawNumber}")]
public class NSNumber : NSValue
{
	/// <summary>
	/// Null only for an instance made by the parameterless constructor, until a value is set.
	/// </summary>
	internal object _rawNumber;
	
	public NSNumber ()
	{
		_rawNumber = null;
	}
	
	protected NSNumber (bool a)
	{
		_rawNumber = a;
	}

	protected NSNumber (int a)
	{
		_rawNumber = a;
	}
	protected NSNumber (long a)
	{
		_rawNumber = a;
	}
	protected NSNumber (float a)
	{
		_rawNumber = a;
	}
	protected NSNumber (double a)
	{
		_rawNumber = a;
	}

	public NSNumber initWithFloat (float a)
	{
		_rawNumber = a;
		return this;
	}

	public static NSNumber numberWithBool (bool a)
	{
		return new NSNumber (a);
	}

	public static NSNumber numberWithBool (int a)
	{
		// Any nonzero int, such as -3, stores true.
		return new NSNumber (a != 0);
	}

	public static NSNumber numberWithInt (int a)
	{
		return new NSNumber (a);
	}

	public static NSNumber numberWithInteger (int a)
	{
		return numberWithInt (a);
	}

	public static NSNumber numberWithInt (bool a)
	{
		// Stores an int 1 or 0, unlike numberWithBool, which stores a bool.
		return new NSNumber (a ? 1 : 0);
	}

	public static NSNumber numberWithUnsignedInt (uint a)
	{		
		// Values up to int.MaxValue stay int; 3000000000 exceeds it and is stored as a long, so no
		// value wraps negative.
		if (a <= int.MaxValue)
			return new NSNumber ((int)a);
		return new NSNumber ((long)a);
	}
	public static NSNumber numberWithUnsignedInteger (uint a)
	{		
		return numberWithUnsignedInt (a);
	}
	
	public static NSNumber numberWithLong (long a)
	{
		return new NSNumber (a);
	}

	public static NSNumber numberWithLongLong (long a)
	{
		return new NSNumber (a);
	}


	public static NSNumber numberWithFloat (float a)
	{
		return new NSNumber (a);
	}

	public static NSNumber numberWithDouble (double a)
	{
		return new NSNumber (a);
	}
	
	public void replaceValue (float a)
	{
		_rawNumber = a;
	}

	public void replaceValue (int a)
	{
		_rawNumber = a;
	}

	public string stringValue ()
	{
		// Invariant culture keeps the output stable, e.g. 1.5f gives "1.5" and a bool gives
		// "True".
		return Convert.ToString (_rawNumber, System.Globalization.CultureInfo.InvariantCulture);
	}
	
	public override string description ()
	{
		return stringValue ();
	}
	
	public override int GetHashCode ()
	{
		int hash = _rawNumber.GetHashCode ();
		return hash;
	}
	
	public override bool Equals (System.Object obj)
	{
		NSNumber n = obj as NSNumber;
		if (n == null)
			return false;
		
		// A bool equals only another bool; compared with a numeric kind it falls through to return
		// false.
		if (_rawNumber is bool && n._rawNumber is bool)
		{
			bool v0 = (bool)_rawNumber;
			bool v1 = (bool)n._rawNumber;
			return v0 == v1;
		}
		if (_rawNumber is int) {
			// Numeric kinds compare after C# promotion, so int 2 equals double 2.0 and long 7
			// equals float 7f.
			return n._rawNumber is int ? (int)_rawNumber == (int)n._rawNumber : n._rawNumber is float ? (int)_rawNumber == (float)n._rawNumber : n._rawNumber is long ? (int)_rawNumber == (long)n._rawNumber : n._rawNumber is double && (int)_rawNumber == (double)n._rawNumber;
		} else if (_rawNumber is long) {
			return n._rawNumber is int ? (long)_rawNumber == (int)n._rawNumber : n._rawNumber is float ? (long)_rawNumber == (float)n._rawNumber : n._rawNumber is long ? (long)_rawNumber == (long)n._rawNumber : n._rawNumber is double && (long)_rawNumber == (double)n._rawNumber;
		} else if (_rawNumber is float) {
			return n._rawNumber is int ? (float)_rawNumber == (int)n._rawNumber : n._rawNumber is float ? (float)_rawNumber == (float)n._rawNumber : n._rawNumber is long ? (float)_rawNumber == (long)n._rawNumber : n._rawNumber is double && (float)_rawNumber == (double)n._rawNumber;
		} else if (_rawNumber is double) {
			return n._rawNumber is int ? (double)_rawNumber == (int)n._rawNumber : n._rawNumber is float ? (double)_rawNumber == (float)n._rawNumber : n._rawNumber is long ? (double)_rawNumber == (long)n._rawNumber : n._rawNumber is double && (double)_rawNumber == (double)n._rawNumber;
		}
		return false;
	}
}
