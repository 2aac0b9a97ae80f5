/*
 * Holds one string and reads it as an unsigned hexadecimal number.
 */
using System;

public class NSScanner
{    
	string text;
	public object initWithString (string text)
	{
		this.text = text;
		return this;
	}
	
	internal static NSScanner scannerWithString(string text)
	{
		return (NSScanner) new NSScanner().initWithString (text);
	}

	internal void scanHexInt(ref uint result)
	{
		if (text.StartsWith ("0x") || text.StartsWith ("0X")) 
		{
			text = text.Substring (2);
		}
		// An optional 0x or 0X prefix is stripped first, and the string is changed in place; if
		// parsing fails, TryParse sets result to 0.
		uint.TryParse (text, System.Globalization.NumberStyles.HexNumber, null, out result);
	}
}
