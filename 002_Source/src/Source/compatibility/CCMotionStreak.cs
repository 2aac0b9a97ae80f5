public class CCMotionStreak : CCNode
{

	public void setColor(ccColor3B a) {}
}
