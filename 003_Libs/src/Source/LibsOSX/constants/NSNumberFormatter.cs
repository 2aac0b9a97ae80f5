/*
 * Ignores the style setting. Parsing uses the current culture and yields 0 for unparsable text;
 * floats and doubles format in general form and other numbers as grouped integers, e.g. 1234567 as
 * "1,234,567" under en-US.
 */
using System;
using UnityEngine;

public class NSNumberFormatter
{
	public NSNumberFormatter init ()
	{
		return this;
	}

	public void setNumberStyle (NSNumberFormatterStyle style)
	{
	}

	public NSNumber numberFromString (string text)
	{
		double v = 0;
		Double.TryParse (text, out v);
		return NSNumber.numberWithDouble (v);
	}

	public string stringFromNumber (NSNumber number)
	{
		if (number._rawNumber is float)
			return string.Format ("{0:G}", number.floatValue ());
		if (number._rawNumber is double)
			return string.Format ("{0:G}", number.doubleValue ());
		return string.Format ("{0:N0}", number.intValue ());
	}
}

public enum NSNumberFormatterStyle {
	NSNumberFormatterDecimalStyle = 1,
}
