/*
 * Orders two NSNumbers by their values converted to double; if either converts to NaN, neither
 * comparison holds and the result is NSOrderedSame.
 */
using UnityEngine;

public static class NSNumberExtensions
{
	public static NSComparisonResult compare (this NSNumber a, NSNumber b)
	{
		double valA = ObjectExtensions.doubleValue (a);
		double valB = ObjectExtensions.doubleValue (b);
		if (valA < valB) {
			return NSComparisonResult.NSOrderedAscending;
		} else if (valA > valB) {
			return NSComparisonResult.NSOrderedDescending;
		} else
			return NSComparisonResult.NSOrderedSame;
	}
}
