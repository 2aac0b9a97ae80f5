/*
 * Runs timers from one static list that Update advances by each frame's delta, calling a timer's
 * selector on its target once its elapsed time reaches the interval. Scheduling adds a timer to
 * the list; invalidate and _removeTimer take timers out of it.
 */
using System;
using System.Collections.Generic;


public class NSTimer : NSObject
{
	internal double Interval;
	internal object target;
	internal SEL selector;
	internal object userInfo;
	internal bool repeats;
	internal bool _isValid = true;

	internal double elapsedTime;

	static List<NSTimer> timers = new List<NSTimer> ();
	
	private NSTimer ()
	{
		
	}

	internal static void Update (float deltaT)
	{	
		//Operate Timers using a copy of the list because invalidate() may indirectly modify the list
		List<NSTimer> updateList = new List<NSTimer> (timers);
		for (int i = 0; i < updateList.Count; ++i) {
			NSTimer t = updateList [i];
			if (t.isValid ()) {
				// Each step adds at most one interval, so an interval of 1 with a delta of 3 fires
				// once, not three times.
				t.elapsedTime += deltaT>t.Interval?t.Interval:deltaT;

				if (t.elapsedTime >= t.Interval) {
					ObjectRTTID.performSelector (t.target, t.selector, t.userInfo);
					if (t.repeats) {
						// Keeps the overshoot, e.g. 1.2 elapsed on a 1.0 interval leaves 0.2
						// toward the next firing.
						t.elapsedTime -= t.Interval;		
					} else {
						t.invalidate ();		
					}
				}
			}
		}	
	}

	public static NSTimer scheduledTimerWithTimeInterval (double interval, object target, SEL selector, object userInfo, bool repeats)
	{
		NSTimer n = new NSTimer (){ Interval = interval, target = target, selector = selector, userInfo = userInfo, repeats = repeats };
		timers.Add(n);
		
		return n;
	}
	
	public bool isValid ()
	{
		return _isValid;
	}

	public void invalidate ()
	{		
		_isValid = false;
		for (int i = 0; i < timers.Count; ++i) {
			if (timers [i] == this) {				
				timers.RemoveAt (i);				
				break;
			}
		}
	}

	public static void _removeTimer (Object target)
	{
		for(int i = 0; i < timers.Count;)
		{
			if (timers [i].target == target) {
				timers.RemoveAt (i);				
			} else {
				i++;
			}
		}
		
	}

}
