/// <summary>
/// Top-level layer that hosts the game scene, centers it and resets its camera, and schedules a
/// per-frame update that runs the global manager's update while holding the entity lock. It also
/// loads parallax data from a level path and manages an optional tutorial overlay, posting
/// notifications so the HUD fades the opposite way to it.
/// </summary>
public class RootGameLayer : CCLayer
{
    protected GameScene gameScene_;

    protected Tutorial tutorial_;

    public GameScene GameScene {
        get { return gameScene(); }
    }

    public GameScene gameScene() {
        return gameScene_;
    }

    public override object init() {
        if (base.init() != null) {
            gameScene_ = global::GameScene.node();

            this.addChild(gameScene_);
            // Runs right after the scene is added so it starts centered with a neutral camera.
            this.zeroCamera();

            tutorial_ = null;

            this.schedule(new SEL("update"));
        }
        return (this);
    }

    //! <summary>Zeroes the camera on the game scene.</summary>
    public void zeroCamera() {
        CGPoint winCenter = @global.MANAGER.getScreenCenter();
        // With the scene at screen center, scene point (0, 0) appears in the middle of the screen.
        gameScene_.setPosition(new CGPoint(winCenter.x, winCenter.y));

        CCCamera cam = ((CCNode)gameScene_).camera();
        float cX, cY, cZ;
        cam.eyeX(out cX, out cY, out cZ);

        // Eye (0, 0, 1) looking at the origin; ParallaxSprite reads this eye's x and y, so its
        // camera offsets start at (0, 0).
        cam.setEyeX(0, 0, 1);
        cam.setCenterX(0, 0, 0);

        gameScene_.setScale(1);
    }

    //! <summary>Loads the parallax from a path.</summary>
    //! <param name="file">string - path to the file.</summary>
    public void loadParallax(string file) {

        string level_low_plist = NSString.stringWithFormat("%@/%@_low.plist",
            NSString.stringByDeletingLastPathComponent(file),
            NSString.stringByDeletingPathExtension(NSString.lastPathComponent(file)));

        file = level_low_plist;

        FileOperationsIOS.loadParallaxFrom(Device.getFullFilePath(file));
    }
    //! <summary>Unloads all parallax from container.</summary>
    public void unloadParallax() {
        @global.MANAGER.entityManager().clearParallax();
    }

    public void showGameLayer() {
        this.setVisible(true);
    }
    public void hideGameLayer() {
        this.setVisible(false);
    }



    public void update(float dt) {
        // The whole manager update runs inside the entity lock, so other code taking that lock
        // waits until a full frame's update finishes.
        @global.MANAGER.entityManager().entityLock().@lock();
        @global.MANAGER.update(dt);
        @global.MANAGER.entityManager().entityLock().unlock();
    }

    public void loadTutorial() {
        tutorial_ = Tutorial.node();
        this.addChild(tutorial_);
    }
    public void unloadTutorial() {
        if (tutorial_ != null) {
            tutorial_.removeFromParentAndCleanup(true);
            tutorial_ = null;
        }
    }

    public void showTutorial() {

        if (tutorial_ != null) {
            tutorial_.fadeIn();
            // The HUD fades out while the tutorial fades in, and the reverse happens in
            // hideTutorial; both do nothing when no tutorial is loaded.
            NSNotificationCenter.defaultCenter().postNotificationName("hud_fadeout", this, null);
        }
    }
    public void hideTutorial() {
        if (tutorial_ != null) {
            NSNotificationCenter.defaultCenter().postNotificationName("hud_fadein", this, null);
            tutorial_.fadeOut();
        }
    }

    public static RootGameLayer node() {
        return (RootGameLayer)(new RootGameLayer().init());
    }
}
