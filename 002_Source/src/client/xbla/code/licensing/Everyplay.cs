/// <summary>
/// A shared singleton whose capture() returns a new Capture on each call; that Capture never
/// reports recording, and its start and stop calls do nothing.
/// </summary>
public class Everyplay
{
	static Everyplay instance = new Everyplay();

	internal static Everyplay sharedInstance ()
	{
		return instance;
	}

	public class Capture
	{
		internal bool isRecording ()
		{
			return false;
		}
		
		internal void startRecording ()
		{
		}
		
		internal void stopRecording ()
		{
		}
	}
	
	internal Capture capture ()
	{
		return new Capture();
	}
}

public interface EveryplayDelegate
{
}
