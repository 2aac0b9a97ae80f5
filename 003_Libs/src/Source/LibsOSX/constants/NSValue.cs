/*
 * Boxes an arbitrary object in _rawValue. The type strings are ignored, and value<T> stores a
 * boxed copy of a value-type argument rather than a reference to it.
 */
using UnityEngine;

public class NSValue : NSObject
{
	internal object _rawValue;
	
	public NSValue()
	{
		_rawValue = null;
	}
	
	internal NSValue(object o)
	{
		_rawValue = o;
	}
	
	public static NSValue valueWithPointer (object o)
	{
		return new NSValue (o);
	}

    public static NSValue valueWithCGPoint (CGPoint o)
	{
		return new NSValue (o);
	}
	
	public static NSValue valueWithCGSize (CGSize o)
	{
        return new NSValue(o);
    }
	
	public static NSValue value(object o, string type)
	{
		return new NSValue (o);
	}
	public static NSValue value<T> ( ref T o, string type)
	{
		return new NSValue (o);
	}	
}
