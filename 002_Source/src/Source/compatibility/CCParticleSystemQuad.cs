public class CCParticleSystemQuad : CCNode
{
	public float Life;
	public float EndSize;
	public float LifeVar;
	public float Speed;
	public ccColor4F StartColor;
	public ccColor4F EndColor;

	public CCPositionType PositionType;
	
	public float life;
	public float lifeVar;
	public ccColor4F startColor;
	
	internal static object particleWithFile(string particleFile) 
	{
		return new CCParticleSystemQuad().init();
	}

	internal void setAngle(float a) {}
	internal void stopSystem() {}
	internal void resetSystem() {}
	internal bool active() { return false; }

}

public enum CCPositionType
{
	kCCPositionTypeRelative,
	
}
