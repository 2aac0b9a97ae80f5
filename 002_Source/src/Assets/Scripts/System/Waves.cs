/*
 * Simulates and draws a one-dimensional fluid surface as _count column heights spread across a
 * bounding rectangle. Each update runs a Verlet step over two height buffers, smooths them with
 * diffuse, and adds a random bump to keep the surface moving. draw builds a triangle strip mesh
 * once, then rewrites its vertex positions and colours from _h2 every frame. offset_ sets the base
 * fill height as a fraction of the bounds height, and the owning trigger sets it. One splash node
 * graph is loaded once and shared by all instances through static fields.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

public class Waves : CCNode, CCBAnimationManagerDelegate
{
    protected CGRect _bounds;
    protected float _diffusion;
    protected float _damping;
    protected float offset_;
    /// <summary>
    /// Number of surface columns. diffuse reads _h2[1] and dx divides by _count - 1, so at least 2
    /// are needed.
    /// </summary>
    protected int _count;
    /// <summary>
    /// _h2 holds the current heights and _h1 the previous ones; vertlet swaps the two arrays.
    /// </summary>
    protected float[] _h1;
    protected float[] _h2;
    protected FluidType fluidType_;
    protected float warmFactor_;
    protected float lavaBlowTimer_;
    protected NSMutableArray splashArray_;
    protected NSMutableArray lavaBlowArray_;
    protected float bubbleDelay_;
    private static CCNode s_SplashNode;
    private static CCBAnimationManager s_SplashAnimationManager;
    private Mesh fillMesh_;

    public FluidType FluidType
    {
       get { return fluidType (); }
       set { setFluidType (value); }
    }
    public FluidType fluidType()
    {
        return fluidType_;
    }
    public void setFluidType(FluidType fluidType)
    {
        fluidType_ = fluidType;
    }
    public float Diffusion
    {
       get { return diffusion (); }
       set { setDiffusion (value); }
    }
    public float diffusion()
    {
        return _diffusion;
    }
    public void setDiffusion(float diffusion)
    {
        _diffusion = diffusion;
    }
    public float Damping
    {
       get { return damping (); }
       set { setDamping (value); }
    }
    public float damping()
    {
        return _damping;
    }
    public void setDamping(float damping)
    {
        _damping = damping;
    }
    public float Offset
    {
        get { return offset(); }
        set { setOffset(value); }
    }
    public float offset()
    {
        return offset_;
    }
    public virtual Object initWithBounds(CGRect bounds, int count, float damping, float diffusion)
    {
        if ((base.init()) != null)
        {
            _bounds = bounds;
            _count = count;
            _damping = damping;
            _diffusion = diffusion;
            _h1 = b2.b2Alloc<float>(_count);
            _h2 = b2.b2Alloc<float>(_count);

            this.fluidType_ = FluidType.FLUID_WATER;
            this.warmFactor_ = 0.0f;

            this.lavaBlowTimer_ = 1.5f;

            this.lavaBlowArray_ = (new NSMutableArray()).init();
            this.splashArray_ = (new NSMutableArray()).init();

            this.bubbleDelay_ = 0.1f;

            // The splash graph is loaded by the first instance only and kept for all later ones.
            if (Waves.s_SplashNode == null)
            {
                string splashFile = Device.getFullFilePath("WaterSplash.ccbi");
                Waves.s_SplashNode = CCBReader.nodeGraphFromFile(splashFile, this);
                Waves.s_SplashAnimationManager = (CCBAnimationManager)Waves.s_SplashNode.UserObject;
            }
        }
        return this;
    }
    public override void dealloc()
    {
        b2.b2Free<float[]>(ref _h1);
        b2.b2Free<float[]>(ref _h2);
    }
    /// <summary>
    /// Writes next = 2 * current - previous into _h1 and then swaps, so _h2 becomes the new heights
    /// and _h1 the old current ones. For example, previous 1 and current 3 give 5.
    /// </summary>
    public void vertlet()
    {
        int i;

        for (i = 0; i < _count; i++)
        {
            _h1[i] = (float)(2 * _h2[i] - _h1[i]);
        }

        float[] buf = this._h2;
        this._h2 = this._h1;
        this._h1 = buf;
    }
    /// <summary>
    /// Blends a column with the mean of its neighbours and then damps it. With diff 0.9, damp 0.99,
    /// neighbours 0 and curr 10, the result is 9 * 0.99 = 8.91.
    /// </summary>
    private static float diffuse(float diff, float damp, float prev, float curr, float next)
    {
        return (curr * diff + (prev + next) * 0.5f * (1.0f - diff)) * damp;
    }
    /// <summary>
    /// The locals carry the values from before this pass, so columns updated earlier do not feed
    /// their neighbours. The first column uses itself as prev and the last uses itself as next.
    /// </summary>
    public void diffuse()
    {
        float prev = _h2[0];
        float curr = _h2[0];
        float next = _h2[1];
        _h2[0] = Waves.diffuse(_diffusion, _damping, prev, curr, next);

        for (int i = 1; i < _count - 1; i++)
        {
            prev = curr;
            curr = next;
            next = _h2[i + 1];
            _h2[i] = Waves.diffuse(_diffusion, _damping, prev, curr, next);
        }

        prev = curr;
        curr = next;
        _h2[_count - 1] = Waves.diffuse(_diffusion, _damping, prev, curr, next);
    }
    /// <summary>
    /// Spacing that puts the first and last columns on the rectangle's edges. Width 200 with 11
    /// columns gives 20.
    /// </summary>
    public float dx()
    {
        return _bounds.size.width / (_count - 1);
    }
    public void update(float delta)
    {
        this.vertlet ();
        this.diffuse ();
        if (_count > 2)
        {
            // i ranges from 1 to _count - 2, so i - 1 and i + 1 stay in range. d is a multiple of
            // 0.05 from 0 to 0.95.
            int i = StdC.rand() % (_count - 2) + 1;
            float d = (float)(StdC.rand() % 20 / 20.0f);
            _h2[i - 1] += d / 2;
            _h2[i] += d;
            _h2[i + 1] += d / 2;
        }

        if (this.fluidType_ == FluidType.FLUID_LAVA)
        {
        }
        else if (this.fluidType_ == FluidType.FLUID_WATER)
        {
            if (this.splashArray_ != null)
            {
                foreach (CCNode node in this.splashArray_)
                {
                }
            }

            if (this.bubbleDelay_ > 0.0f)
            {
                this.bubbleDelay_ -= delta;
            }
        }
    }
    /// <summary>
    /// Scales below 0.3 are skipped, larger ones are capped at 2 and then doubled on retina. The
    /// sprite is anchored at its bottom centre, flipped at random, and removeBlowAnim runs when its
    /// animation ends.
    /// </summary>
    public void runExplosionAnim(CGPoint pos, float angle, float scale)
    {
        if (scale < 0.3f)
            return;
        if (scale > 2)
            scale = 2;
        if (Device.isRetinaEnabled())
            scale *= 2;

        CCAnimation anim = global.MANAGER.resourceManager().animationByName("lava_blow");
        if (anim == null) return;

        CCSprite lavaBlow = (CCSprite)(new CCSprite()).init();
        lavaBlow.setColor(new ccColor3B(255, 255, 255));
        this.addChild(lavaBlow, -10);

        if ((StdC.rand() % 2) == 1)
            lavaBlow.setFlipX(true);

        lavaBlow.setAnchorPoint(new CGPoint(0.5f, 0.0f));
        lavaBlow.setVisible(true);
        lavaBlow.setPosition(pos);
        lavaBlow.setRotation(angle);
        lavaBlow.setScale(scale);

        CCSprite node = lavaBlow;

        node.runAction(CCSequence.actions(CCShow.action(),
                                                CCAnimate.actionWithAnimation(anim),
                                                CCHide.action(),
                                                CCCallFunc.actionWithTarget(this, new SEL("removeBlowAnim")),
                                                null));

        // Add to array so we can clear it afterwards (the animation node ending, might be a little
        // out-of-synch).
        this.lavaBlowArray_.addObject(lavaBlow);
    }
    /// <summary>
    /// Drops the oldest entry, so it relies on the animations ending in the order they started.
    /// </summary>
    public void removeBlowAnim()
    {
        this.lavaBlowArray_.removeObjectAtIndex(0);
    }
    /// <summary>
    /// The mesh is built on the first draw: two vertices per column (even index at the bottom edge,
    /// odd index at the surface) and two triangles per gap. Three columns give 6 vertices and 4
    /// triangles. Indices are shorts, so 2 * _count must fit.
    /// </summary>
    public override void draw()
    {
        // Create mesh.
        if (this.fillMesh_ == null)
        {
            string filePath = "notexture.png";

            CCTexture2D texture = CCTextureCache.sharedTextureCache().addImage(filePath);

            this.fillMesh_ = (Mesh)(new Mesh()).initWithTexture(texture);
            this.addChild(this.fillMesh_);

            this.fillMesh_.clear();
            this.fillMesh_.reserveVertexes(this._count * 2);

            for (short i = 0; i < this._count - 1; i++)
            {
                this.fillMesh_.pushTriangle((short)(2 * i), (short)(2 * i + 1), (short)(2 * i + 2));
                this.fillMesh_.pushTriangle((short)(2 * i + 1), (short)(2 * i + 3), (short)(2 * i + 2));
            }
        }

        float stepX = this.dx();
        float height = this._bounds.size.height * this.offset_;
        VertexPositionColorTexture topPoint, botPoint;

        for (int i = 0; i < this._count; i++)
        {
            float x = i * stepX;

            this.fillMesh_.getVertex(out topPoint, (short)(2 * i));
            this.fillMesh_.getVertex(out botPoint, (short)(2 * i + 1));

            topPoint.Position = new Vector3(x + _bounds.origin.x, _bounds.origin.y, 0);
            // Surface height is the base fill plus this column's wave height.
            botPoint.Position = new Vector3(x + _bounds.origin.x, height + _h2[i] + _bounds.origin.y, 0);

            // The bottom colour is tinted by globalColor_. The surface alpha is 200 plus the wave
            // height, clamped to 0..255.
            topPoint.Color.R = (byte)(10 * global.globalColor_.r);
            topPoint.Color.G = (byte)(44 * global.globalColor_.g);
            topPoint.Color.B = (byte)(88 * global.globalColor_.b);
            topPoint.Color.A = 255;

            botPoint.Color.R = 0;
            botPoint.Color.G = (byte)(107 * global.globalColor_.g);
            botPoint.Color.B = 156;
            botPoint.Color.A = (byte)StdC.clampf(200 + _h2[i], 0, 255);

            this.fillMesh_.setVertex(topPoint, (short)(2 * i));
            this.fillMesh_.setVertex(botPoint, (short)(2 * i + 1));
        }
    }
    public void setOffset(float offset)
    {
        this.offset_ = offset;
    }
    public void addBubble(CGPoint point)
    {
    }
    public void makeSplashAt(float x, float intensity)
    {
    }
    /// <summary>
    /// Same base fill height that draw uses, without the wave offsets.
    /// </summary>
    public float getWaterLevelY()
    {
        return this._bounds.origin.y + this._bounds.size.height * this.offset_;
    }
    /// <summary>
    /// Each finished "begin" sequence removes the oldest splash, in first-in, first-out order.
    /// </summary>
    public void completedAnimationSequenceNamed(string name)
    {
        if (NSString.isEqualToString(name, "begin"))
        {
            CCLayer child = (CCLayer)this.splashArray_.objectAtIndex(0);

            child.removeFromParentAndCleanup(true);
            this.splashArray_.removeObjectAtIndex(0);
        }
    }
}
