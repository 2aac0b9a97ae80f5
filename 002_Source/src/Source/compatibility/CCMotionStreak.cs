// A fading trail behind a moving node: nothing is drawn, so it keeps nothing.
public class CCMotionStreak : CCNode
{

	/// <summary>
	/// Every argument is ignored; the result is a plain initialized node.
	/// </summary>
	public static CCMotionStreak streakWithFade(float fade, float minSeg, float stroke, ccColor3B color, string path)
	{
		return (CCMotionStreak)new CCMotionStreak().init();
	}

	public void setColor(ccColor3B a) {}
}
