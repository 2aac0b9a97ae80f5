/*
 * Base bike entity that holds tunable riding parameters and a nitro gauge, and tints the shared
 * global color while nitro burns. init applies defaults and registers the bike with the running
 * game through setMoto. consumeNitro drains the gauge, shakes the scene and pulls the green and
 * blue channels of global.globalColor_ down. update raises those channels back to 1 while
 * nitroRecover_ is set. Speed, rotation, killing and body access are virtual stubs that return
 * neutral values. sndidForTag maps a contact's tag and sub-tag to a wheel-hit sound id.
 */
using CCTouch = UITouch;
using CCTouchDelegate = CCStandardTouchDelegate;
using CCTouchDelegateProtocol = CCStandardTouchDelegate;
using CCSize = CGSize;
using CCPoint = CGPoint;
using CCColor3B = ccColor3B;

public class Bike : PhysicsEntity
{

	/// <summary>
	/// Initial value of speedLimit_ set by init.
	/// </summary>
	public const float MAX_LIMITED_SPEED = 127.0f;
	public const float MIN_HEAD_KILL_SPEED = 40.0f;
	/// <summary>
	/// Initial value of maxWheelieSpeed_ set by init.
	/// </summary>
	public const float MAX_SPEED = 168.0f;
	/// <summary>
	/// Gauge units drained per second by consumeNitro before scaling by nitroPerformance_.
	/// </summary>
	public const float NITRO_CONSUME_RATE = 0.4f;
	public const float NITRO_ICE_POWER = 0.5f;
	public const float NITRO_MIDAIR_POWER = 0.3f;
	/// <summary>
	/// Exposed as a getter that always yields 1.2, so it reads like the constants above.
	/// </summary>
	public static float NITRO_POWER //1.2f
	{
		get
		{
			return 1.2f;
		}
	}

	protected bool backGround_ = false;
	protected bool frontGround_ = false;
	protected bool justLeftGround_ = false;

	public bool JustLeftGround
	{
		get
		{
			return this.justLeftGround();
		}
	}

	public bool justLeftGround()
	{
		return this.justLeftGround_;
	}

	protected float prevRpm_ = 0.0f;
	protected float rpm_ = 0.0f;
	protected float rpmTarget_ = 0.0f;
	protected float rpmRecover_ = 0.0f;
	protected float load_ = 0.0f;
	protected float release_ = 0.0f;

	private FMOD.Channel engineSound_;

	protected bool headHit_ = false;
	protected bool dead_ = false;

	protected float speedLimit_ = 0.0f;

	public float SpeedLimit
	{
		get
		{
			return this.speedLimit();
		}
		set
		{
			this.setSpeedLimit(value);
		}
	}

	public float speedLimit()
	{
		return this.speedLimit_;
	}

	public void setSpeedLimit(float speedLimit)
	{
		this.speedLimit_ = speedLimit;
	}

	protected float forceScale_ = 0.0f;

	public float ForceScale
	{
		get
		{
			return this.forceScale();
		}
		set
		{
			this.setForceScale(value);
		}
	}

	public float forceScale()
	{
		return this.forceScale_;
	}

	public void setForceScale(float forceScale)
	{
		this.forceScale_ = forceScale;
	}

	protected float tilt_ = 0.0f;

	public float Tilt
	{
		get
		{
			return this.tilt();
		}
		set
		{
			this.setTilt(value);
		}
	}

	public float tilt()
	{
		return this.tilt_;
	}

	public void setTilt(float tilt)
	{
		this.tilt_ = tilt;
	}

	protected float nitroPerformance_ = 0.0f;

	public float NitroPerformance
	{
		get
		{
			return this.nitroPerformance();
		}
		set
		{
			this.setNitroPerformance(value);
		}
	}

	public float nitroPerformance()
	{
		return this.nitroPerformance_;
	}

	public void setNitroPerformance(float nitroPerformance)
	{
		this.nitroPerformance_ = nitroPerformance;
	}

	protected float burnoutSpeed_ = 0.0f;

	public float BurnoutSpeed
	{
		get
		{
			return this.burnoutSpeed();
		}
		set
		{
			this.setBurnoutSpeed(value);
		}
	}

	public float burnoutSpeed()
	{
		return this.burnoutSpeed_;
	}

	public void setBurnoutSpeed(float burnoutSpeed)
	{
		this.burnoutSpeed_ = burnoutSpeed;
	}

	protected float geyserPower_ = 0.0f;

	public float GeyserPower
	{
		get
		{
			return this.geyserPower();
		}
		set
		{
			this.setGeyserPower(value);
		}
	}

	public float geyserPower()
	{
		return this.geyserPower_;
	}

	public void setGeyserPower(float geyserPower)
	{
		this.geyserPower_ = geyserPower;
	}

	protected float maxWheelieSpeed_ = 0.0f;

	public float MaxWheelieSpeed
	{
		get
		{
			return this.maxWheelieSpeed();
		}
		set
		{
			this.setMaxWheelieSpeed(value);
		}
	}

	public float maxWheelieSpeed()
	{
		return this.maxWheelieSpeed_;
	}

	public void setMaxWheelieSpeed(float maxWheelieSpeed)
	{
		this.maxWheelieSpeed_ = maxWheelieSpeed;
	}

	protected float nitro_ = 0.0f;

	public float Nitro
	{
		get
		{
			return this.nitro();
		}
		set
		{
			this.setNitro(value);
		}
	}

	public float nitro()
	{
		return this.nitro_;
	}

	public void setNitro(float nitro)
	{
		this.nitro_ = nitro;
	}

	protected bool usingNitro_ = false;

	public bool UsingNitro
	{
		get
		{
			return this.usingNitro();
		}
		set
		{
			this.setUsingNitro(value);
		}
	}

	public virtual bool usingNitro()
	{
		return this.usingNitro_;
	}

	public virtual void setUsingNitro(bool usingNitro)
	{
		this.usingNitro_ = usingNitro;
	}

	/// <summary>
	/// While true, update moves the green and blue channels of the global color up toward 1, and
	/// clears this flag once both reach 1.
	/// </summary>
	protected bool nitroRecover_;

	protected CCNode explosionAnimationNode_ = null;

	protected bool willExplode_;

	public bool WillExplode
	{
		get
		{
			return this.willExplode();
		}
		set
		{
			this.setWillExplode(value);
		}
	}

	public bool willExplode()
	{
		return this.willExplode_;
	}

	public void setWillExplode(bool willExplode)
	{
		this.willExplode_ = willExplode;
	}

	protected bool exploded_;

	public bool Exploded
	{
		get
		{
			return this.exploded();
		}
	}

	public bool exploded()
	{
		return this.exploded_;
	}

	protected CCPositionType kCCPositionTypeRelative;

	public bool Dead
	{
		get
		{
			return this.dead();
		}
	}

	public bool dead()
	{
		return this.dead_;
	}

	public override object init()
	{
        // Defaults are applied and the bike is registered as the game's moto only when base.init
        // returns non-null; this is returned in either case.
        if (base.init() != null)
        {
            this.rpm_ = (this.prevRpm_ = 0.0f);
            this.rpmRecover_ = 1f;
            this.load_ = 0.5f;
            this.release_ = 0f;
            this.speedLimit_ = Bike.MAX_LIMITED_SPEED;
            this.forceScale_ = 1.0f;
            this.tilt_ = 1.0f;
            this.nitroPerformance_ = 1.0f;
            this.burnoutSpeed_ = 1.0f;
            this.geyserPower_ = 1.0f;
            this.nitro_ = 0.0f;
            this.maxWheelieSpeed_ = Bike.MAX_SPEED;
            this.usingNitro_ = false;
            ((MotoXGame)global.MANAGER.gameClass()).setMoto(this);
        }
        return this;
	}

	/// <summary>
	/// Each frame during recovery, dt is added to green and blue, each clamped at 1; for example g
	/// = 0.7 with dt = 0.1 becomes 0.8. The base update runs afterwards in every case.
	/// </summary>
	public override void update(float dt)
	{
		if (this.nitroRecover_)
		{
			if (global.globalColor_.g < 1.0f)
			{
				global.globalColor_.g = global.globalColor_.g + dt;
			}
			if (global.globalColor_.g > 1.0f)
			{
				global.globalColor_.g = 1.0f;
			}
			if (global.globalColor_.b < 1.0f)
			{
				global.globalColor_.b = global.globalColor_.b + dt;
			}
			if (global.globalColor_.b > 1.0f)
			{
				global.globalColor_.b = 1.0f;
			}
			if (global.globalColor_.g >= 1.0f && global.globalColor_.b >= 1.0f)
			{
				this.nitroRecover_ = false;
			}
		}
		base.update(dt);
	}

	public override bool loadEntity()
	{
		var gameLogic = global.MANAGER.gameClass().GameLogic;
		// The explosion node is fetched from the game logic before the base load runs, and
		// unloadEntity removes it again.
		this.explosionAnimationNode_ = gameLogic.loadExplosionAnimation();
		return base.loadEntity();
	}

	public override void unloadEntity()
	{
		// The node is only set once loadEntity has run, so it can still be null here.
		if (this.explosionAnimationNode_ != null)
        {
            this.explosionAnimationNode_.removeFromParentAndCleanup(true);
        }
		base.unloadEntity();
	}

    /// <summary>
    /// True when either wheel's ground flag is set.
    /// </summary>
    public bool touchingGround()
	{
		return (this.backGround_ || this.frontGround_);
	}

	public virtual float getBikeRotation()
	{
		return 0f;
	}

	public override bool deleteFromWorld(bool forced)
	{
		// Bike sounds are released only if the entity was loaded; base deletion runs regardless.
		if (this.loaded_)
		{
			global.MANAGER.soundManager().unloadSoundsBike();
		}
		return base.deleteFromWorld(forced);
	}

	public virtual bool Kill(object @object)
	{
		return false;
	}

	public virtual void setKillPoint(b2Vec2 point)
	{
	}

	public virtual float getSpeed()
	{
		return 0f;
	}

	/// <summary>
	/// Empties the gauge and restores the red channel of the shared color; no base reset is called.
	/// </summary>
	public override void reset()
	{
		this.nitro_ = 0.0f;
		global.globalColor_.r = 1.0f;
	}

	public virtual bool hasNitro()
	{
		return this.nitro_ > 0.0f;
	}

	public void refillNitro()
	{
		this.nitro_ = 1.0f;
	}

	/// <summary>
	/// Drain is dt * 0.4 * (2 - nitroPerformance_): with performance 1 and dt 0.5 the gauge loses
	/// 0.2, and with performance 1.5 it loses 0.1. If the gauge goes below zero it is clamped to 0
	/// and false is returned, with no shake or tint. Otherwise the scene shakes, and green and blue
	/// each drop by dt (the divisor is 1), floored at 0.7.
	/// </summary>
	public virtual bool consumeNitro(float dt)
	{
		this.nitro_ -= dt * (Bike.NITRO_CONSUME_RATE * (2.0f - ((this.nitroPerformance_))));
		if (this.nitro_ < 0.0f)
		{
			this.nitro_ = 0.0f;
			return false;
		}
        global.MANAGER.gameScene().shake(5f, 0.5f);
		float c = 0f;
		float a = 0.7f;
		float b = 1f;
		c = b;
		global.globalColor_.g = global.globalColor_.g - dt / b;
		if (global.globalColor_.g < a)
		{
			global.globalColor_.g = a;
		}
		global.globalColor_.b = global.globalColor_.b - dt / c;
		if (global.globalColor_.b < a)
		{
			global.globalColor_.b = a;
		}
		return true;
	}

	/// <summary>
	/// Adds quantity scaled by nitroPerformance_ and caps the gauge at 1; for example, 0.5 at
	/// performance 1.2 adds 0.6. There is no lower clamp.
	/// </summary>
	public void addNitro(float quantity)
	{
		this.nitro_ += quantity * ((this.nitroPerformance_));
		if (this.nitro_ > 1.0f)
		{
			this.nitro_ = 1.0f;
		}
	}

	/// <summary>
	/// Tag 1 maps sub-tags 2 and 3 to Rock and 1 and 5 to Wood, and anything else to Ground. Tag 0
	/// maps sub-tag 1 to Rock and every other sub-tag to Wood. Tag 7 is Ice, and any other tag
	/// falls through to Ground.
	/// </summary>
	public string sndidForTag(int tag, int subTag)
	{
		if (tag == 1)
		{
			switch (subTag)
			{
			case 2:
			case 3:
				return "/WheelHit/Rock";
			case 1:
			case 5:
				return "/WheelHit/Wood";
			default:
				return "/WheelHit/Ground";
			}
		}
		else
		{
			if (tag == 0)
			{
				switch (subTag)
				{
				case 0:
					return "/WheelHit/Wood";
				case 1:
					return "/WheelHit/Rock";
				default:
					return "/WheelHit/Wood";
				}
			}
			else if (tag == 7)
			{
				return "/WheelHit/Ice";
			}
		}
		return "/WheelHit/Ground";
	}

	/// <summary>
	/// Returns null here; callers get a physics body only from an override.
	/// </summary>
	public virtual b2Body getBikeBody()
	{
		return null;
	}

	/// <summary>
	/// Static shorthand that forwards its four components unchanged to global.ccc4f.
	/// </summary>
	public static ccColor4F ccc4f(float a, float b, float c, float d)
	{
		return global.ccc4f(a, b, c, d);
	}

}
