/// <summary>
/// Turns a trigger area into the game scene's active camera when something enters it, and hands
/// control back to the main camera when it empties. Contact counting, the cooldown and the call
/// order of Activate and Deactivate come from Trigger; this class adds the camera switch to both.
/// Each call to setPosition rebuilds a screen-sized rectangle around the position plus
/// centerOffset_, shrunk by zoom_. In play simulation, and only after enableCamera, update sends
/// that same point to the scene as the camera position each frame.
/// </summary>
public class CameraClassic : Trigger, ICamera
{
    protected bool cameraActive_;
    protected GameScene gameScene_;
    protected CGSquare cameraBoundary_;
    protected float zoom_;
    protected float zoomSmooth_;
    protected float smoothX_;
    protected float smoothY_;
    protected CGPoint centerOffset_;

    public float Zoom
    {
        get { return zoom(); }
        set { setZoom(value); }
    }

    public float zoom()
    {
        return zoom_;
    }

    public void setZoom(float zoom)
    {
        zoom_ = zoom;
    }

    public float ZoomSmooth
    {
        get { return zoomSmooth(); }
        set { setZoomSmooth(value); }
    }

    public float zoomSmooth()
    {
        return zoomSmooth_;
    }

    public void setZoomSmooth(float zoomSmooth)
    {
        zoomSmooth_ = zoomSmooth;
    }

    public float SmoothX
    {
        get { return smoothX(); }
        set { setSmoothX(value); }
    }

    public float smoothX()
    {
        return smoothX_;
    }

    public void setSmoothX(float smoothX)
    {
        smoothX_ = smoothX;
    }

    public float SmoothY
    {
        get { return smoothY(); }
        set { setSmoothY(value); }
    }

    public float smoothY()
    {
        return smoothY_;
    }

    public void setSmoothY(float smoothY)
    {
        smoothY_ = smoothY;
    }

    public CGPoint CenterOffset
    {
        get { return centerOffset(); }
        set { setCenterOffset(value); }
    }

    public CGPoint centerOffset()
    {
        return centerOffset_;
    }

    public void setCenterOffset(CGPoint centerOffset)
    {
        centerOffset_ = centerOffset;
    }

    public override object init()
    {
        if (base.init() != null)
        {
            gameScene_ = @global.MANAGER.gameScene();
            zoom_ = 1.0f;
            zoomSmooth_ = 0.1f;
            smoothX_ = 0.05f;
            smoothY_ = 0.05f;
            // The camera starts inactive, so update leaves the scene camera alone until
            // enableCamera is called.
            cameraActive_ = false;
            centerOffset_ = new CGPoint(0f, 0f);
        }

        return this;
    }

    public float factorSmoothX()
    {
        return smoothX_;
    }

    public float factorSmoothY()
    {
        return smoothY_;
    }

    public void disableCamera()
    {
        cameraActive_ = false;
    }

    public void enableCamera()
    {
        cameraActive_ = true;
    }

    public override void Activate(object contactBody)
    {
        // The camera is registered before the base logic sets isEnabled_ and queues the pending
        // action.
        gameScene_.setActiveCamera(this);
        base.Activate(contactBody);
    }

    public override void Deactivate()
    {
        gameScene_.restoreMainCamera();
        base.Deactivate();
    }

    public void updateBoundary()
    {
        CGSize srn = Device.getCurrentDeviceScreen();
        // Half-extents in world units are the screen size divided by 10, by 2 and by zoom_. A
        // 1920x1080 screen at zoom 1 gives 96 by 54; at zoom 2 it gives 48 by 27.
        srn = new CGSize(srn.width / 10.0f / 2.0f / zoom_, srn.height / 10.0f / 2.0f / zoom_);

        // Origin is the top-left corner (x minus half-width, y plus half-height) and end is the
        // bottom-right, the same layout Trigger.updateBoundaries uses.
        cameraBoundary_.origin = NSObject.ccpAdd(NSObject.ccpAdd(position_p, centerOffset_), new CGPoint(-srn.width, srn.height));
        cameraBoundary_.end = NSObject.ccpAdd(NSObject.ccpAdd(position_p, centerOffset_), new CGPoint(srn.width, -srn.height));

        // After this, the inherited boundary_ holds the camera rectangle instead of the circle or
        // box that updateBoundaries computes.
        boundary_ = cameraBoundary_;
    }

    public override void update(float dt)
    {
        if (@global.MANAGER.simulation() == SimulationState.SIMULATION_PLAY && cameraActive_)
        {
            CGPoint p = NSObject.ccpAdd(position_p, centerOffset_);
            gameScene_.setCameraPosition(p, true, dt);
        }

        base.update(dt);
    }
	
    public override void setPosition(CGPoint position)
    {
        // This does not move body_. It only stores the position and rebuilds the camera rectangle.
        position_p = position;
        updateBoundary();
    }

    public float speedZoom()
    {
        return zoom_;
    }
}
