/// <summary>
/// A node built through its factory, which runs init and casts; setEmiter ignores its argument.
/// </summary>
public class LavaEffect : CCNode
{
	public static LavaEffect node()
	{
		return new LavaEffect().init () as LavaEffect;
	}
	
	public void setEmiter(CCNode a)
	{
	}

}
