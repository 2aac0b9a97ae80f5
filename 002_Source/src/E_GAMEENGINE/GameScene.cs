/*
 * A layer that drives the game camera. It holds the camera centre, zoom, roll angle and screen
 * shake, and each frame turns them into a CCCamera eye and centre, a rotation of the tagged game
 * layer and its own scale. setCameraPosition is the per-frame entry point: it eases zoom and
 * centre toward the active camera's targets and calls updateCamera. updateCamera first recomputes
 * the play boundary and hands it to the entity manager. One ICamera is active at a time, and
 * switching disables the old one before enabling the new one. draw renders the physics world's
 * debug data.
 */
using ns.util;
using System;

public class GameScene : CCLayer
{
    protected bool isRetinaEnabled;
    protected b2World world_;
    protected CGPoint point_;

    /// <summary>
    /// Time left on the current shake and its peak amplitude, set by shake.
    /// </summary>
    protected float shakeRemainingTime_;
    protected float shakePower_;

    public float CameraZoom
    {
        get { return cameraZoom(); }
        set { setCameraZoom(value); }
    }
    /// <summary>
    /// cameraZoom_ is stored halved. setCameraZoom(1) stores 0.5, the init default, and this getter
    /// returns 1 again.
    /// </summary>
    public float cameraZoom()
    {
        return this.cameraZoom_ * 2;
    }
    public void setCameraZoom(float cameraZoom)
    {
        this.cameraZoom_ = cameraZoom / 2;
    }
    /// <summary>
    /// upAngle_ is eased toward dstUpAngle_ in updateCamera.
    /// </summary>
    protected float upAngle_;
    protected float dstUpAngle_;
    protected CGPoint cameraCenter_;
    protected float cameraZoom_;
    protected ICamera activeCamera_;
    protected Camera mainCamera_;
    protected CGSquare playBoundary_;

    public CGSquare PlayBoundary
    {
        get { return playBoundary(); }
    }
    public CGSquare playBoundary()
    {
        return this.playBoundary_;
    }
    public Camera MainCamera
    {
        get { return mainCamera(); }
        set { setMainCamera(value); }
    }
    public Camera mainCamera()
    {
        return mainCamera_;
    }

    public ICamera ActiveCamera
    {
        get { return activeCamera(); }
        set { setActiveCamera(value); }
    }
    public ICamera activeCamera()
    {
        return activeCamera_;
    }
    public CGPoint CameraCenter
    {
        get { return cameraCenter(); }
        set { setCameraCenter(value); }
    }
    public CGPoint cameraCenter()
    {
        return this.cameraCenter_;
    }
    public void setCameraCenter(CGPoint cameraCenter)
    {
        this.cameraCenter_ = cameraCenter;
    }
    public float UpAngle
    {
        get { return upAngle(); }
        set { setUpAngle(value); }
    }
    public float upAngle()
    {
        return this.upAngle_;
    }
    public void setUpAngle(float upAngle)
    {
        upAngle_ = upAngle;
    }
    public override Object init()
    {
        if ((base.init()) != null)
        {
            this.world_ = @global.MANAGER.physics().world();
            this.cameraZoom_ = 0.5f;
            this.mainCamera_ = null;
            this.activeCamera_ = null;
            this.shakeRemainingTime_ = 0;
            this.upAngle_ = this.dstUpAngle_ = 0;
        }
        return this;
    }

    /// <summary>
    /// Doubling and then halving leaves half equal to the full size, scaled by 0.1 / cameraZoom_.
    /// Size 480x320 with cameraZoom_ 0.5 gives (96, 64). At angle 0 that makes transfMap (96, 64),
    /// so tl = p + (-96, 64) and br = p + (96, -64).
    /// </summary>
    public CGSquare getBoundaryAtPoint(CGPoint p, CGSize size)
    {
        size.width *= 2;
        size.height *= 2;

        CGPoint half = new CGPoint(size.width / 2, size.height / 2);
        half = NSObject.ccpMult(half, 0.1f / this.cameraZoom_);

        CGPoint transfMap = half;

        if (this.upAngle_ >= 0)
        {
            transfMap.y = (float)(half.y * StdC.cos(@global.CC_DEGREES_TO_RADIANS(this.upAngle_)) + half.x * StdC.sin(@global.CC_DEGREES_TO_RADIANS(this.upAngle_)));
            transfMap.x = (float)(-half.x * StdC.cos(@global.CC_DEGREES_TO_RADIANS(this.upAngle_)) - half.y * StdC.sin(@global.CC_DEGREES_TO_RADIANS(this.upAngle_)));

            transfMap.x = -transfMap.x;
        }
        else
        {
            transfMap.y = (float)(-half.y * StdC.cos(@global.CC_DEGREES_TO_RADIANS(this.upAngle_)) + half.x * StdC.sin(@global.CC_DEGREES_TO_RADIANS(this.upAngle_)));
            transfMap.y = -transfMap.y;
            transfMap.x = (float)(half.x * StdC.cos(@global.CC_DEGREES_TO_RADIANS(this.upAngle_)) - half.y * StdC.sin(@global.CC_DEGREES_TO_RADIANS(this.upAngle_)));
        }

        CGPoint tl = NSObject.ccpAdd(p, new CGPoint(-transfMap.x, transfMap.y));
        CGPoint br = NSObject.ccpAdd(p, new CGPoint(transfMap.x, -transfMap.y));

        return @global.CGSquareMake(tl, br);
    }
    /// <summary>
    /// Static, so the shake phase is shared by every GameScene and keeps advancing between shakes.
    /// </summary>
    static float randomAngleX = 0;
    static float randomAngleY = 0;

    private int kCCVertexAttribFlag_Position;

    public override void draw()
    {
        base.draw();

        ccGLEnableVertexAttribs((uint)kCCVertexAttribFlag_Position);

        world_.DrawDebugData();
    }

    public void updatePlayBoundary()
    {
        // The centre is stored ×10 (see setCameraPosition), so 0.1 brings it back to world units.
        this.playBoundary_ = this.getBoundaryAtPoint(NSObject.ccpMult(this.cameraCenter_, 0.1f), Device.getCurrentDeviceScreen());
        @global.MANAGER.EntityManager.PlayBoundary = this.playBoundary_;
    }
    public void updateCamera(CGPoint center, float zoom, float dt)
    {
        // Update the play boundaries, since the camera might have changed.
        this.updatePlayBoundary();

        CCCamera camera_ = this.camera();

        float X = center.x + 720;
        float Y = center.y + 240;

        if (this.shakeRemainingTime_ > 0)
        {
            float fullPower = this.shakePower_;
            float curPower = fullPower;

            // Over the last half second the power fades linearly, so power 8 with 0.25 s left
            // gives 4. The horizontal sway is a quarter of the vertical.
            if (this.shakeRemainingTime_ < 0.5f)
            {                           // Half second fades out.
                curPower = fullPower * (this.shakeRemainingTime_ / 0.5f);
            }

            randomAngleX += 0.7f;
            randomAngleY += 0.8f;

            b2Vec2 v = new b2Vec2((float)(StdC.sin(randomAngleX) * (curPower / 4)), (float)(StdC.cos(randomAngleY) * curPower));
            X += v.X;
            Y += v.Y;

            this.shakeRemainingTime_ -= dt;
        }

        camera_.setCenterX(X, Y, -1.0f);
        camera_.setEyeX(X, Y, 0.0f);

        // Moves 1/50 of the remaining angle per call, so target 10 from 0 gives 0.2.
        this.upAngle_ += (this.dstUpAngle_ - this.upAngle_) / 50.0f;

        // The up vector is 90° past upAngle_, so angle 0 gives (0, 1).
        CGPoint newUp = NSObject.ccpForAngle(@global.CC_DEGREES_TO_RADIANS(this.upAngle_) + 1.5707964f);
        camera_.setUpX(newUp.x, newUp.y, 0.0f);

        CCNode gameLayer = @global.MANAGER.rootGameLayer().getChildByTag(102);
        gameLayer.setRotation(this.upAngle_);

        // Final scale is zoom times the ratio of screen width to device screen width, times 0.75.
        float xAux = @global.MANAGER.getScreenSize().width / Device.getCurrentDeviceScreen().width;
        xAux *= 0.75f;

        this.setScale(zoom * xAux);
    }
    /// <summary>
    /// activeCamera_ must be set. Zoom and centre move toward their targets by the camera's
    /// smoothing factors. For example, speedZoom 2 aims at 1, and with zoomSmooth 0.1 from 0.5 the
    /// zoom becomes 0.55. The position is scaled by 10 into camera units.
    /// </summary>
    public void setCameraPosition(CGPoint position, bool hasDamping, float dt)
    {
        float zoomAimed = this.activeCamera_.speedZoom() / 2.0f;

        if (hasDamping == true)
        {
            this.cameraZoom_ += (zoomAimed - this.cameraZoom_) * this.activeCamera_.zoomSmooth();
        }
        else
        {
            this.cameraZoom_ = zoomAimed;
        }

        CGPoint posAimed = position;
        posAimed = NSObject.ccpMult(posAimed, 10);

        CGPoint curCenter = this.cameraCenter_;
        if (hasDamping == true)
        {
            curCenter.x = curCenter.x + (posAimed.x - curCenter.x) * this.activeCamera_.factorSmoothX();
            curCenter.y = curCenter.y + (posAimed.y - curCenter.y) * this.activeCamera_.factorSmoothY();

            this.cameraCenter_ = curCenter;
        }
        else
        {
            this.cameraCenter_ = posAimed;
        }

        CGPoint center = new CGPoint(this.cameraCenter_.x, this.cameraCenter_.y);
        this.updateCamera(center, this.cameraZoom_, dt);
    }
    public void setMainCamera(Camera mainCamera)
    {
        this.mainCamera_ = mainCamera;
        this.setActiveCamera(this.mainCamera_);
    }
    /// <summary>
    /// Null is allowed, and clears the active camera after disabling the old one.
    /// </summary>
    public void setActiveCamera(ICamera activeCamera)
    {
        if (this.activeCamera_ != null)
        {
            this.activeCamera_.disableCamera();
        }

        this.activeCamera_ = activeCamera;

        if (this.activeCamera_!= null)
        {
            this.activeCamera_.enableCamera();
        }
    }
    public void restoreMainCamera()
    {
        this.setActiveCamera(this.mainCamera_);
    }

    public override void setScaleX(float scaleX)
    {
        base.setScaleX(scaleX);
    }
    public override void setScaleY(float scaleY)
    {
        base.setScaleY(scaleY);
    }
    public override void setScale(float scale)
    {
        base.setScale(scale);
    }

    public void setCameraUpAngle(float angle)
    {
        this.dstUpAngle_ = angle;
    }
    public void shake(float power, float duration)
    {
        this.shakeRemainingTime_ = duration;
        this.shakePower_ = power;
    }
    /// <summary>
    /// Clears the shake and the roll, both current and target, and returns the camera up vector and
    /// the game layer rotation to upright.
    /// </summary>
    public void reset()
    {
        this.shakeRemainingTime_ = 0.0f;
        this.camera().setUpX(0, 1.0f, 0);
        this.dstUpAngle_ = this.upAngle_ = 0.0f;

        CCNode gameLayer = @global.MANAGER.rootGameLayer().getChildByTag(102);
        gameLayer.setRotation(0.0f);
    }
    public override void dealloc()
    {
        @global.CCLOG("DEALLOC GAMESCENE!!!");
    }

    public static GameScene node()
    {
        return (GameScene)(new GameScene()).init();
    }
    private void ccGLEnableVertexAttribs(uint a)
    {

    }
}
