// A fading trail behind a moving node: keeps its fade time, segment length, stroke width, colour and texture; not drawn.
public class CCMotionStreak : CCNode
{
	protected float fade_, minSeg_, stroke_;
	protected ccColor3B color_;
	protected CCTexture2D texture_;

	public static CCMotionStreak streakWithFade(float fade, float minSeg, float stroke, ccColor3B color, string path)
	{
		var streak = (CCMotionStreak)new CCMotionStreak().init();
		streak.fade_ = fade;
		streak.minSeg_ = minSeg;
		streak.stroke_ = stroke;
		streak.color_ = color;
		streak.texture_ = CCTextureCache.sharedTextureCache().addImage(path);
		return streak;
	}

	public void setColor(ccColor3B a) { color_ = a; }
}
