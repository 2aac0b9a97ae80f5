// A particle emitter that keeps its settings and whether it is emitting; no particles are simulated or drawn.
public class CCParticleSystemQuad : CCNode
{
	public float Life;
	public float EndSize;
	public float LifeVar;
	public float Speed;
	public ccColor4F StartColor;
	public ccColor4F EndColor;

	public CCPositionType PositionType;
	
	/// <summary>
	/// Separate storage from Life, LifeVar and StartColor, so writing one of these leaves the other
	/// unchanged.
	/// </summary>
	public float life;
	public float lifeVar;
	public ccColor4F startColor;

	protected string file_;
	/// <summary>
	/// Starts true, so a new system counts as emitting until stopSystem; resetSystem sets it back.
	/// </summary>
	protected bool active_ = true;
	
	/// <summary>
	/// Returns object, so callers must cast; the file name is kept only for the _describe text.
	/// </summary>
	internal static object particleWithFile(string particleFile) 
	{
		var system = (CCParticleSystemQuad)new CCParticleSystemQuad().init();
		system.file_ = particleFile;
		return system;
	}

	internal void setAngle(float a) {}
	internal void stopSystem() { active_ = false; }
	internal void resetSystem() { active_ = true; }
	internal bool active() { return active_; }

	internal override void _describe(System.Text.StringBuilder sb)
	{
		base._describe(sb);
		sb.Append(" file=").Append(file_).Append(active_ ? " active" : "");
	}
}

public enum CCPositionType
{
	kCCPositionTypeRelative,
	
}
