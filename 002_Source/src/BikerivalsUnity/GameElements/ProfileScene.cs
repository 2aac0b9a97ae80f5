/*
 * Splash scene that measures frame rate. It stacks ten copies of the device splash image, rotated
 * by -90 degrees, at the window center. It then schedules nextScene to fire once after 2 seconds.
 * Each draw works out a clamped frame delta and adds it to a frame count and total time. nextScene
 * logs frames divided by total time and replaces itself with the scene given at creation.
 */
using System;

//----------------------------------------------------------------------
// ProfileScene
//----------------------------------------------------------------------
// decorate CCScene with profiling info
public class ProfileScene : CCScene
{
    protected CCScene _nextScene;
    
    private DateTime _lastUpdate;
    
    protected float _dt;
    protected bool _nextDeltaTimeZero;
    
    // FPS
    protected uint _frames;
    protected float _accumDt;
    
    public virtual object initWithNextScene(CCScene scene)
    {
        base.init();

        for( int i=0;i<10;i++) {
            CCSprite sprite = CCSprite.spriteWithFile(Device.getSplashScreen());
            sprite.setRotation(-90);

            sprite.setAnchorPoint(new CGPoint(0.5f, 0.5f));

            sprite.Position = new CGPoint(CCDirector.sharedDirector().winSize().width/2,
                                CCDirector.sharedDirector().winSize().height/2);
            this.addChild(sprite);
        }
        
        _nextScene = scene;
        
        // Interval 0, repeat 0 and delay 2 make nextScene fire a single time, two seconds after
        // the scene is set up.
        this.schedule(new SEL("nextScene"), 0, 0, 2.0f);
        
        return this;
    }
    
    public static CCScene sceneWithNextScene(CCScene scene)
    {
        CCScene retValue = (CCScene)new ProfileScene().initWithNextScene(scene);
        return retValue;
    }
    
    public void nextScene()
    {
        float frameRate = _frames / _accumDt;
        
        @global.CCLOG("ProfileScene frameRate: %f", frameRate);
        _frames = 0;           
        _accumDt = 0;
        CCDirector.sharedDirector().replaceScene( _nextScene );
    }
    
    // Calculates delta time since last time it was called
    public void calculateDeltaTime()
    {
        DateTime now;
        now = default(DateTime);
        if( StdC.gettimeofday( ref now, null) != 0 ) {
            @global.CCLOG("ProfileScene: error in gettimeofday");
            _dt = 0;
            return;
        }
        
        // _nextDeltaTimeZero is set nowhere in this class, so the zero-delta branch only runs if
        // other code sets it.
        if (_nextDeltaTimeZero) {
            _dt = 0;
            _nextDeltaTimeZero = false;
        } else {
            _dt = (float) (now - _lastUpdate).TotalSeconds;
            _dt = @global.MAX(0,_dt);
        }
        
        // Any gap above 0.2 s counts as one 60 Hz frame. This includes the first draw, where
        // _lastUpdate still holds the default DateTime.
        if((_dt > 0.2f)) _dt = 1.0f / 60.0f;
        
        _lastUpdate = now;
    }

    public override void draw()
    {
        this.calculateDeltaTime();
        base.draw();
        
        // Counting happens after the base draw, so nextScene averages over every frame drawn so
        // far.
        _frames++;
        _accumDt += _dt;
    }
}
