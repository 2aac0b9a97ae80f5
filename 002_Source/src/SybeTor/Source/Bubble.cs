/*
 * A sprite that, once autoUpdate schedules its per-frame update, rises 25 units per second and
 * removes itself when its lifetime runs out or it comes within 5 units of its Waves' water level,
 * so Waves must be set first.
 */
using System;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using cocos2d;


public class Bubble : CCSprite {
	protected float bubbleTime_;
	protected Waves waves_; // String parent for springs

	public Waves Waves {
        get { return this.waves(); }
        set { this.setWaves(value); }
    }

	public Waves waves() {
        return this.waves_;
    }

    public void setWaves(Waves waves) {
        this.waves_ = waves;
    }
	
	public void autoUpdate() {
		this.schedule(new SEL("update"));
		// CCRANDOM_0_1 yields 0 to 1, so the lifetime is 4 to 6 seconds.
		this.bubbleTime_ = 4.0f + ( 2.0f * @global.CCRANDOM_0_1() );
	}
	
	public void update( float delta ) {
		this.Position = new CGPoint( this.Position.x, this.Position.y + delta * 25.0f );
		this.bubbleTime_ -= delta;
		
		if( this.bubbleTime_ < 0.0f || this.Position.y > this.waves_.getWaterLevelY() - 5.0f ) {
			this.removeFromParentAndCleanup( true );
		}
	}
	
	public static Bubble spriteWithSpriteFrameName( string name ) {
		return (Bubble)new Bubble().initWithSpriteFrameName( name );
	}
}
