/*
 * Plays a particle system anchored at a child sprite named "particleStart" and restarts it at
 * random intervals. loadEntity only schedules loadParticleSystem, which runs on the next tick,
 * unschedules itself, loads the .plist named by particleFile_ if that file exists, and picks the
 * first interval. update then keeps the emitter on the reference sprite. Whenever the interval
 * runs out, update restarts the emission, draws a new interval and recentres the entity's
 * boundary. setParticleFile discards the current system and loads the new file immediately.
 */
using System.Security.Cryptography;


//	Class that creates 2D Particle Effects

public class ParticleEffect : PhysicsEntity
{
	public static float ARRAY_NOT_FOUND 
	{
		get 
		{
			return -1;
		}
	}
	
	public float TimeMin 
	{
		get 
		{
			return timeMin ();
		}
		set 
		{
			setTimeMin (value);
		}
	}
	
	public float TimeMax 
	{
		get 
		{
			return timeMax ();
		}
		set 
		{
			setTimeMax (value);
		}
	}
	
	public string ParticleFile 
	{
		get 
		{
			return particleFile ();
		}
		set 
		{
			setParticleFile (value);
		}
	}
	protected CCParticleSystemQuad particleSystem_;
	protected Sprite startRefSprite_;
	protected float timeRemaining_;
	protected float timeMin_;
	protected float timeMax_;
	protected bool particleLoaded_;
	protected string particleFile_;
	protected CCPositionType kCCPositionTypeRelative;
	public float timeMin ()
	{
		return timeMin_;
	}
	
	public void setTimeMin (float timeMin)
	{
		timeMin_ = timeMin;
	}
	
	public float timeMax ()
	{
		return timeMax_;
	}
	
	public void setTimeMax (float timeMax)
	{
		timeMax_ = timeMax;
	}
	
	public string particleFile ()
	{
		return particleFile_;
	}
	
	public override object init ()
	{
		if (base.init () != null) {
			@global.CCLOG ("Initializing ParticleEffect!");
			startRefSprite_ = null;
			particleFile_ = "ShortCircuit.plist";
			particleLoaded_ = false;
			// The default restart interval is 3 to 5 seconds; copyRelevantProperties can copy
			// other bounds from another effect.
			timeMin_ = 3;
			timeMax_ = 5;
		}
		return this;
	}
	
	public void generateNewTime ()
	{
		timeRemaining_ = 1;
		float dif = timeMax_ - timeMin_;
		// rand() % 100 gives 0 to 99, so the interval lies between min and min + 0.99 × (max −
		// min). With 3 and 5 and a draw of 50, the interval is 3 + 0.5 × 2 = 4.
		timeRemaining_ = timeMin_ + (StdC.rand () % 100) / 100f * dif;
	}
	
	public void loadParticleSystem ()
	{
		startRefSprite_ = (Sprite)getObjectByName ("particleStart");
		// The reference sprite only marks position and angle, so it is kept invisible.
		startRefSprite_.setVisible (false);
		startRefSprite_.setOpacity (0);
		// An existing system is reused; only a missing one is loaded.
		if (particleSystem_ == null) 
		{
			string fullKey = particleFile_;
			// A missing file or an empty name leaves particleLoaded_ false, and update then does
			// nothing.
			if (Device.fileExists (fullKey) && !NSString.isEqualToString (particleFile_, "")) 
			{
				particleSystem_ = (CCParticleSystemQuad)CCParticleSystemQuad.particleWithFile (fullKey);
				particleSystem_.PositionType = kCCPositionTypeRelative;
				addChild (particleSystem_);
				particleLoaded_ = true;
			} 
			else 
			{
				particleLoaded_ = false;
			}
		}
		if (particleLoaded_) 
		{
			// Initial placement uses the sprite position times 10 and its rotation plus 90. update
			// later uses the inner sprite's position and its negated rotation plus 90.
			particleSystem_.setPosition (NSObject.ccpMult (startRefSprite_.Position, 10));
			particleSystem_.setAngle (startRefSprite_.rotation () + 90);
		}
		// Unscheduling makes the call scheduled by loadEntity run only once.
		unschedule (new SEL ("loadParticleSystem"));
		generateNewTime ();
	}
	
	public void copyRelevantProperties (object entity)
	{
		// Only the min and max times are copied, and only from another ParticleEffect; other
		// objects are ignored.
		if (!entity.isKindOfClass (typeof(ParticleEffect)))
		{
			return;
		}
		ParticleEffect entityToCopy = (ParticleEffect)entity;
		this.timeMin_ = entityToCopy.TimeMin;
		this.timeMax_ = entityToCopy.TimeMax;
	}
	public override void update (float dt)
	{
		base.update (dt);
		if (!particleLoaded_) {
			return;
		}
		particleSystem_.setPosition (startRefSprite_.sprite ().Position);
		particleSystem_.setAngle (-startRefSprite_.sprite ().rotation () + 90);
		// A negative timer restarts the emission and draws a new interval, so each burst begins
		// after a random wait.
		if (timeRemaining_ < 0) {
			particleSystem_.resetSystem ();
			generateNewTime ();	//Optimization of boundaries - center on sprite start place
		CGPoint tmpPoint = NSObject.ccpMult (startRefSprite_.sprite ().Position, 0.1f);
		CGPoint topLeft = tmpPoint;
			float diffRect = 15;
		// The boundary is a square 15 units either side of the position scaled by 0.1. For
		// example, a position of (300, 200) gives corners (15, 35) and (45, 5).
		topLeft = NSObject.ccpAdd (topLeft, new CGPoint (-diffRect, diffRect));
		CGPoint bottomRight = tmpPoint;
			bottomRight = NSObject.ccpAdd (bottomRight, new CGPoint (diffRect, -diffRect));
			boundary_ = @global.CGSquareMake (topLeft, bottomRight);
		}
		timeRemaining_ -= dt;
	}

	public override bool loadEntity ()
	{
		@global.CCLOG ("Load ParticleEffect... %@", this);
		schedule (new SEL ("loadParticleSystem"));
		return base.loadEntity ();
	}
	
	public override void unloadEntity ()
	{
		// The system is removed from its parent before the base unload runs.
		if (particleSystem_ != null) 
		{
			particleSystem_.removeFromParentAndCleanup (true);
			particleSystem_ = null;
		}
		base.unloadEntity ();
	}

	public override void dealloc ()
	{
		@global.CCLOG ("DEALLOC CALLED FOR PARTICLE EFFECT");
	}
	public void setParticleFile (string particleFile)
	{
		particleFile_ = particleFile;
		// Drops the old system so that loadParticleSystem builds one from the new file right away;
		// this also requires "particleStart" to exist.
		if (particleSystem_ != null) 
		{
			particleSystem_.removeFromParentAndCleanup (true);
			particleSystem_ = null;
		}
		particleLoaded_ = false;
		loadParticleSystem ();
	}
	
	public override void reset ()
	{
	}		
}
