/*
 * Wraps a DateTime and converts it to and from counts of seconds measured from the Unix epoch,
 * from a fixed reference date, or from now. A new date starts at DateTime.Now through init.
 */
using System;
using UnityEngine;

public class NSDate : NSObject
{
	internal DateTime dateTime;
	static DateTime referenceDate = new DateTime (2001, 1, 1);
	static DateTime reference1970Date = new DateTime (1970, 1, 1);

	public static NSDate date()
	{
		return (NSDate)new NSDate().init();
	}
	
	public static NSDate distantPast ()
	{
		NSDate date = NSDate.date ();
		// Tick zero is DateTime.MinValue, earlier than any other value.
		date.dateTime = new DateTime (0);
		return date;
	}

	public static NSDate dateWithTimeInterval (double interval, NSDate date)
	{
		// Adds the interval to the other date's seconds since the epoch, so a null date throws.
		return dateWithTimeIntervalSince1970 (date.timeIntervalSince1970() + interval);
	}

	public static NSDate dateWithTimeIntervalSince1970 (double interval)
	{
		NSDate date = NSDate.date ();
		return date.initWithTimeIntervalSince1970 (interval);
	}

	public override object init ()
	{
		dateTime = DateTime.Now;
		return this;
	}
	public NSDate initWithTimeIntervalSinceReferenceDate (double interval)
	{
		// One second is 10,000,000 ticks, so 1.5 s becomes 15,000,000 ticks; the cast cuts off any
		// fraction smaller than one tick.
		long ticks = (long)(interval * 10000000);
		dateTime = referenceDate + new TimeSpan (ticks);
		return this;
	}
	
	public NSDate initWithTimeIntervalSince1970 (double interval)
	{
		long ticks = (long)(interval * 10000000);
		dateTime = reference1970Date + new TimeSpan (ticks);
		return this;
	}
	
	public double timeIntervalSinceReferenceDate ()
	{
		return (dateTime - referenceDate).TotalSeconds;
	}

	public double timeIntervalSince1970 ()
	{
		return (dateTime - new DateTime (1970,1,1)).TotalSeconds;
	}

	public double timeIntervalSinceNow ()
	{
		return (dateTime - DateTime.Now).TotalSeconds;
	}

	public static double sTimeIntervalSinceReferenceDate ()
	{
		return (DateTime.Now - referenceDate).TotalSeconds;
	}

	public double timeIntervalSinceDate (NSDate otherDate)
	{
		if (otherDate == null)
			return 0.0;
		return (dateTime - otherDate.dateTime).TotalSeconds;
	}


}
