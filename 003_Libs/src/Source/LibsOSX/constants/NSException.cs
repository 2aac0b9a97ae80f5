/*
 * Builds System.Exceptions whose message is "name: reason". raise logs one and throws it;
 * exceptionWithName logs, calls StdC._NYI and returns one unthrown. userInfo is ignored.
 */
using System;

public class NSException : System.Exception
{
	NSException (string name, string reason) : 
		base (name + ": " + reason)
	{
	}
	
	public static NSException exceptionWithName (string name, string reason, object userInfo = null)
	{
		id.Log ("Possible exception: " + name + " " + reason);
		StdC._NYI ();
		return new NSException (name, reason);
	}

	public static void raise (string name, string reason, object userInfo = null) 
	{
		id.Log ("EXCEPTION: " + name + " " + reason);
		throw new NSException (name, reason);
	}
}
