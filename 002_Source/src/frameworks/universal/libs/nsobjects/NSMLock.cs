/// <summary>
/// A lock type whose lock and unlock methods do nothing.
/// </summary>
public class NSLock
{
	public void @lock ()
	{
	}
	
	public void unlock ()
	{
	}
}
