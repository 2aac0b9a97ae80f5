/*
 * Analytics calls reduced to log lines. Every method here is marked Conditional on TRACE, so when
 * that symbol is not defined, call sites and their argument evaluation are omitted. When TRACE is
 * defined, each public call formats one line through LogFlurry and writes it with NSLog. The timed
 * overloads log under the name logTimedEvent and do not use the timed flag.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;

// simplified version of the Flurry API with logging statements

public class FlurryAPI : NSObject
{
	static FlurryAPI()
	{
		// Runs once before first use; the called method is empty and itself conditional.
		InitFlurryLog();
	}
	
	[Conditional("TRACE")]
	private static void InitFlurryLog()
	{
	}
	
	[Conditional("TRACE")]
	static private void LogFlurry (string function, string message = null, NSDictionary parameters = null)
	{
		StringBuilder builder = new StringBuilder ();
		builder.Append (function);
		
		if (message != null) {
			// The message is wrapped in double quotes after one space.
			builder.Append (" \"").Append (message).Append ("\"");
		}
		
		if (parameters != null) {
			builder.Append (" (");
			
			// Each pair is followed by a space, so logEvent("Start", {level: 3}) prints
			// FlurryAPI.logEvent "Start" (level=3 ).
			foreach(string key in parameters.allKeys()) {
			    builder.Append(key).Append("=").Append (parameters.valueForKey(key)).Append (" ");
			}
			
			builder.Append (")");
		}
		
		NSObject.NSLog ("FlurryAPI." + builder.ToString ());
	}

	[Conditional("TRACE")]
	public static void logEvent (string eventId)
	{
		LogFlurry ("logEvent", eventId);
	}

	[Conditional("TRACE")]
	public static void logEvent (string eventId, bool timed)
	{
		LogFlurry ("logTimedEvent", eventId);
	}

	[Conditional("TRACE")]
	public static void logEvent(string eventId, NSDictionary parameters)
	{
	    LogFlurry ("logEvent", eventId, parameters);
	}
		
	[Conditional("TRACE")]
	public static void logEvent(string eventId, NSDictionary parameters, bool timed)
	{
	    LogFlurry ("logTimedEvent", eventId, parameters);
	}
	
	[Conditional("TRACE")]
	public static void endTimedEvent(string eventId, NSDictionary parameters)
	{
	    LogFlurry ("endTimedEvent", eventId, parameters);
	}
	
	[Conditional("TRACE")]
	public static void setAppVersion(string version)
	{
	    LogFlurry ("setAppVersion", version);
	}

	[Conditional("TRACE")]
	internal static void startSession (string apiKey)
	{
		LogFlurry ("startSession", apiKey);
	}
	
	[Conditional("TRACE")]
	internal static void endSession ()
	{
		LogFlurry ("endSession");
	}

	[Conditional("TRACE")]
	internal static void logError (string error, string message, Exception exception)
	{
		// The three parts are joined with spaces; a null part adds nothing to the concatenation.
		LogFlurry ("logError", error + " " + message + " " + exception);
	}
}
