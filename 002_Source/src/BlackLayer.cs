/// <summary>
/// A coloured layer that, once fadeOut() schedules update() every frame, loses opacity at 400 units
/// per second and removes itself when it drops below zero.
/// </summary>
public class BlackLayer : CCLayerColor
{
    public void update(float delta)
    {
        // Long frames are skipped rather than applied as one big jump.
        if (delta > 0.5f)
        {
            // it may mean a lag frame // 
            return;
        }

        int opacity = displayedOpacity();
        // At 60 fps the delta is about 1/60, giving a step of 6 after truncation, so full opacity
        // 255 fades in roughly 0.64 s.
        opacity -= (int)(delta * 400.0f);

        if (opacity < 0)
        {
            setOpacity(0);
            removeFromParentAndCleanup(true);
        }

        setOpacity((byte)opacity);
    }
    
    public void fadeOut()
    {
        schedule(new SEL("update"));
    }
    
    public static BlackLayer node()
    {
		return (BlackLayer)new BlackLayer().init();
	}
    
	public static BlackLayer layerWithColor(ccColor4B color)
    {
		return (BlackLayer)new BlackLayer().initWithColor(color);
	}
}
