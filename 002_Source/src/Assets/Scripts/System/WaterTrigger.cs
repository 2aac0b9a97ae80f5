/*
 * Makes a trigger area behave as a body of fluid. loadEntity creates a Box2D buoyancy controller
 * and a Waves child that draws the surface. Each update eases the fill level toward a target,
 * moves the body to match, and drives underwater sound depth and bubbles. Bodies that touch the
 * trigger join the controller in addContact and leave it in removeContact, while PreSolve disables
 * every contact so nothing collides with the fluid. offset_ is the filled fraction of the height,
 * and the controller surface, the body position and the wave drawing all read it. setFluidType
 * presets only reach the controller through loadEntity.
 */
using Microsoft.Xna.Framework;

public class WaterTrigger : Trigger
{
    /// <summary>
    /// Counts the seconds the tracked head has spent in the fluid. Bubbles appear only in the first
    /// 5 seconds, and the count returns to 0 on exit and on reset.
    /// </summary>
    protected float underwaterTime_;
    protected Waves waves_;
    protected FluidType fluidType_;
    protected float drawDamping_;
    protected float drawDiffusion_;
    protected b2BuoyancyController controller;
    /// <summary>
    /// The level that reset restores. Only setOffset changes it, not the gradual drift in update.
    /// </summary>
    protected float baseOffset_;
    /// <summary>
    /// Filled fraction of the height: 1 puts the surface at the top edge and 0 at the bottom (see
    /// updateDrawOffset).
    /// </summary>
    protected float offset_;
    /// <summary>
    /// World y of the fluid surface, passed to the controller as its offset.
    /// </summary>
    protected float drawOffset_;
    protected float density_;
    protected float linearDrag_;
    protected float angularDrag_;
    /// <summary>
    /// Largest change to offset_ allowed in one update.
    /// </summary>
    protected float offsetChangeSpeed_;
    protected float destinationOffset_;
    /// <summary>
    /// Holds the entity with tag -1 and subtag 0 that is currently in the fluid; it drives sound
    /// depth and bubbles.
    /// </summary>
    protected PhysicsObject headDiving_;

    public float Offset
    {
        get { return offset(); }
        set { setOffset(value); }
    }
    public float offset()
    {
        return offset_;
    }
    public float DestinationOffset
    {
        get { return destinationOffset(); }
        set { setDestinationOffset(value); }
    }
    public float destinationOffset()
    {
        return destinationOffset_;
    }
    public void setDestinationOffset(float destinationOffset)
    {
        destinationOffset_ = destinationOffset;
    }
    public float OffsetChangeSpeed
    {
        get { return offsetChangeSpeed(); }
        set { setOffsetChangeSpeed(value); }
    }
    public float offsetChangeSpeed()
    {
        return offsetChangeSpeed_;
    }
    public void setOffsetChangeSpeed(float offsetChangeSpeed)
    {
        offsetChangeSpeed_ = offsetChangeSpeed;
    }
    public float Density
    {
        get { return density(); }
        set { setDensity(value); }
    }
    public float density()
    {
        return density_;
    }
    public void setDensity(float density)
    {
        density_ = density;
    }
    public float LinearDrag
    {
        get { return linearDrag(); }
        set { setLinearDrag(value); }
    }
    public float linearDrag()
    {
        return linearDrag_;
    }
    public void setLinearDrag(float linearDrag)
    {
        linearDrag_ = linearDrag;
    }
    public float AngularDrag
    {
        get { return angularDrag(); }
        set { setAngularDrag(value); }
    }
    public float angularDrag()
    {
        return angularDrag_;
    }
    public void setAngularDrag(float angularDrag)
    {
        angularDrag_ = angularDrag;
    }
    public FluidType FluidType
    {
        get { return fluidType(); }
        set { setFluidType(value); }
    }
    public float DrawDamping
    {
        get { return drawDamping(); }
        set { setDrawDamping(value); }
    }
    public float drawDamping()
    {
        return drawDamping_;
    }
    public float DrawDiffusion
    {
        get { return drawDiffusion(); }
        set { setDrawDiffusion(value); }
    }
    public float drawDiffusion()
    {
        return drawDiffusion_;
    }
    /// <summary>
    /// The defaults match the water preset in setFluidType. parent() must already be set, because
    /// the trigger reorders itself inside it with z 0.
    /// </summary>
    public override object init()
    {
        if (base.init() != null)
        {
            this.offset_ = 1;
            this.baseOffset_ = this.offset_;
            this.density_ = 1;
            this.angularDrag_ = 1;
            this.linearDrag_ = 1;
            this.objtag_ = 2;
            this.drawDamping_ = 0.99f;
            this.drawDiffusion_ = 0.9f;
            this.offsetChangeSpeed_ = 0.001f;
            this.destinationOffset_ = this.offset_;
            this.headDiving_ = null;
            this.waves_ = null;
            this.underwaterTime_ = 0;
            this.fluidType_ = FluidType.FLUID_WATER;
            this.z_ = 1;
            this.parent().reorderChild(this, 0);
        }
        return this;
    }
    public override void draw()
    {
        base.draw();
    }
    /// <summary>
    /// Does nothing until loadEntity has created waves_.
    /// </summary>
    public override void update(float dt)
    {
        if (this.waves_ != null)
        {
            this.waves_.update(dt);

            // The level moves 1% of the remaining gap per update, capped at offsetChangeSpeed_.
            // For example, offset 1 and target 0.5 give -0.005, which is clamped to -0.001, so the
            // new offset is 0.999. A gap of 0.05 gives 0.0005, which is taken as it is, so the
            // level eases in at the end.
            float dOffset = this.destinationOffset_ - this.offset_;
            dOffset *= 0.01f;

            if (StdC.fabsf(dOffset) > this.offsetChangeSpeed_)
            {
                if (dOffset > 0)
                {
                    dOffset = this.offsetChangeSpeed_;
                }
                else
                {
                    dOffset = -this.offsetChangeSpeed_;
                }
            }

            this.offset_ += dOffset;
            this.updateWaterLevel();

            // Moves the body down by the empty part of the height. With height 10 and offset 0.8
            // the centre sits at y - 2, so centre + height/2 = y + 3, which matches drawOffset_.
            this.body_.SetTransform(new b2Vec2(this.position_p.x, this.position_p.y - this.height_ * (1 - this.offset_)), 0.0f);

            if (this.headDiving_ != null)
            {
                b2Body body = this.headDiving_.body();

                float headBody = body.GetPosition().Y;

                // World y of the surface, computed the same way as the body top above.
                float water = this.position_p.y - this.height_ * (1 - this.offset_) + this.height_ / 2;

                float distToWater = water - headBody;

                // Depth below the surface beyond 0.5 units is clamped to 0..15 and normalised. A
                // head 8 units down gives (8 - 0.5) / 15 = 0.5.
                if (distToWater < 0.5f)
                {
                   // head above water, no sound
                   global.MANAGER.soundManager().setDepth(0.0f);
                }
                else
                {
                    distToWater -= 0.5f;
                    distToWater = StdC.clampf(distToWater, 0.0f, 15.0f);
                    float norm = distToWater / 15;

                    global.MANAGER.soundManager().setDepth(norm);
                }

                // Bubbles are added only for water, not for acid or lava.
                if (this.fluidType_ == FluidType.FLUID_WATER)
                {
                    this.underwaterTime_ += dt;
                    if (this.underwaterTime_ < 5)
                    {
                        this.waves_.addBubble(global::Entity.b2VectorToccp(body.GetPosition()));
                    }
               }
            }
        }
    }

    /// <summary>
    /// Clears and destroys the controller if one exists. controller is then set to null, so a
    /// second call does nothing.
    /// </summary>
    public void destroyController()
    {
        b2World world = global.MANAGER.physics().World;

        if (this.controller != null)
        {
            this.controller.Clear();
            world.DestroyController(this.controller);
            this.controller = null;
        }
    }

    /// <summary>
    /// Half-extent is the radius for circles and half the height otherwise. The surface is then
    /// that far below the centre plus offset_ times the full extent.
    /// </summary>
    public void updateDrawOffset()
    {
        float up;
        if (shape_ == TriggerShape.TSHAPE_CIRCLE)
        {
            up = this.radius_;
        }
        else
        {
            up = this.height_ / 2;
        }
        this.drawOffset_ = this.position_p.y - up + this.offset_ * up * 2;
    }
    /// <summary>
    /// Order matters. drawOffset_ is refreshed before the definition reads it, any old controller
    /// is destroyed before a new one is made, and body_ is read only after base.loadEntity returns.
    /// </summary>
    public override bool loadEntity()
    {
        b2World world = global.MANAGER.physics().World;

        // Create a new buoyancy controller.
        b2BuoyancyControllerDef cDef = new b2BuoyancyControllerDef();
        this.updateDrawOffset();
        cDef.offset = this.drawOffset_;
        cDef.density = this.density_;
        cDef.linearDrag = this.linearDrag_;
        cDef.angularDrag = this.angularDrag_;

        destroyController();

        this.controller = (b2BuoyancyController)world.CreateController(cDef);

        // The view rectangle is the trigger's bounds scaled by 10 into drawing units and centred
        // on position_p. The column count is half the width, so width 20 gives 10 columns.
        CGRect viewRect = new CGRect(position_p.x * 10 - width_ * 10 / 2, position_p.y * 10 - height_ * 10 / 2, width_ * 10, height_ * 10);

        this.waves_ = (Waves)(new Waves()).initWithBounds(viewRect, (int)(width_ / 2), drawDamping_, drawDiffusion_);

        this.waves_.setOffset(this.offset_);
        this.waves_.setFluidType(this.fluidType_);

        this.addChild(waves_);

        bool ret = base.loadEntity();

        b2Fixture f = body_.GetFixtureList();
        // A non-sensor fixture gets PreSolve calls from Box2D, and those disable each contact, so
        // bodies pass through but contacts still begin and end.
        f.SetSensor(false);

        return ret;
    }
    /// <summary>
    /// The waves and the controller are released before the base unload runs.
    /// </summary>
    public override void unloadEntity()
    {
        this.waves_.removeFromParentAndCleanup(true);
        this.waves_ = null;
        destroyController();
        base.unloadEntity();
    }
    public override void PreSolve(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB, b2Manifold oldManifold)
    {
        contact.SetEnabled(false);
    }
    /// <summary>
    /// Treats fixtureB as the other object and expects its user data to be an Entity.
    /// </summary>
    public override void addContact(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB)
    {
        Entity otherEntity = (Entity)fixtureB.GetUserData();

        b2Body otherBody = fixtureB.GetBody();

        controller.AddBody(otherBody);

        b2WorldManifold worldManifold = new b2WorldManifold();

        contact.GetWorldManifold(worldManifold);

        b2Vec2 contactPoint = worldManifold.points[0];

        // The splash strength is speed / 50 clamped to 0.4..1, so speed 30 gives 0.6 and speed 10
        // gives 0.4. The x position is measured from the left edge and scaled by 10 to match the
        // wave view rectangle.
        float leftBoundary = this.position_p.x - this.width_ / 2;
        float speed = otherBody.GetLinearVelocity().Length();
        float factor = (speed/50.0f);

        if (factor < 0.4f)
            factor = 0.4f;
        else if (factor > 1.0f)
            factor = 1.0f;

        this.waves_.makeSplashAt((contactPoint.X - leftBoundary) * 10, factor);

        // Entities tagged -1 get extra handling. Subtag 0 becomes the tracked head and plays a
        // sound and posts a notification chosen by fluid type. In lava, a subtag 2 entity whose
        // group entity has not exploded marks that group to explode.
        if (otherEntity.tag() == -1)
        {
            if (otherEntity.subtag() == 0)
            {
                this.headDiving_ = (PhysicsObject)otherEntity;

                if (this.fluidType_ != FluidType.FLUID_LAVA)
                {
                    global.MANAGER.soundManager().playSound("/WaterDeath", 1.0f);

                    if (this.fluidType_ == FluidType.FLUID_WATER)
                    {
                        NSNotificationCenter.defaultCenter().postNotificationName("a_drowned", this, null);
                    }
                    else if (this.fluidType_ == FluidType.FLUID_ACID)
                    {
                        NSNotificationCenter.defaultCenter().postNotificationName("a_intoxicated", this, null);
                    }
                }
                else
                {
                    global.MANAGER.soundManager().playSound("/LavaDive", 1.0f);
                    NSNotificationCenter.defaultCenter().postNotificationName("a_terminator", this, null);
                }
            }

            if (this.fluidType_ == FluidType.FLUID_LAVA)
            {
                Bike bikeEntity = (Bike)((PhysicsObject)otherEntity).groupEntity();

                if (otherEntity.subtag() == 2 && !bikeEntity.exploded())
                {
                    bikeEntity.setWillExplode(true);
                }
            }
        }
        base.addContact(contact, fixtureA, fixtureB);
    }
    public override void removeContact(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB)
    {
        Entity otherEntity = (Entity)(fixtureB.GetUserData());

        // The controller can be null after destroyController, so this is checked before removing
        // the body.
        if (controller != null)
        {
            b2Body otherBody = fixtureB.GetBody();
            this.controller.RemoveBody(otherBody);
        }

        // Stops head tracking and silences the underwater depth effect.
        if (otherEntity.tag() == -1 && otherEntity.subtag() == 0)
        {
            this.headDiving_ = null;
            this.underwaterTime_ = 0.0f;

            global.MANAGER.soundManager().setDepth(0.0f);
        }

        base.removeContact(contact, fixtureA, fixtureB);
    }

    /// <summary>
    /// Overwrites density, drag, damping and diffusion, so any custom values must be set after the
    /// fluid type. While loaded, these reach neither the controller nor waves_ until loadEntity
    /// runs again.
    /// </summary>
    public void setFluidType(FluidType fluidType)
    {
        this.fluidType_ = fluidType;

        if (this.fluidType_ == FluidType.FLUID_WATER || this.fluidType_ == FluidType.FLUID_ACID)
        {
            this.density_ = 1;
            this.linearDrag_ = 1;
            this.angularDrag_ = 1;
            this.drawDamping_ = 0.99f;
            this.drawDiffusion_ = 0.9f;
        }
        else if (this.fluidType_ == FluidType.FLUID_LAVA)
        {
            this.density_ = 1.5f;
            this.linearDrag_ = 5;
            this.angularDrag_ = 5;
            this.drawDamping_ = 0.96f;
            this.drawDiffusion_ = 0.8f;
        }
    }
    public FluidType fluidType()
    {
        return this.fluidType_;
    }


    /// <summary>
    /// Once loaded, the change also goes to the live waves.
    /// </summary>
    public void setDrawDiffusion(float drawDiffusion)
    {
        this.drawDiffusion_ = drawDiffusion;

        if (this.loaded_)
        {
            this.waves_.setDiffusion(this.drawDiffusion_);
        }
    }
    public void setDrawDamping(float drawDamping)
    {
        this.drawDamping_ = drawDamping;

        if (this.loaded_)
        {
            this.waves_.setDamping(this.drawDamping_);
        }
    }

    /// <summary>
    /// Ignores the argument and keeps the fluid unrotated.
    /// </summary>
    public override void setRotation(float rotation)
    {
        this.rotation_p = 0;
    }

    /// <summary>
    /// Needs waves_ and controller, so it is only valid while loaded.
    /// </summary>
    public void updateWaterLevel()
    {
        this.waves_.setOffset(this.offset_);
        this.updateDrawOffset();

        controller.offset = drawOffset_;
    }
    /// <summary>
    /// Sets the target to the same value so update does not drift, and stores it as the level that
    /// reset returns to.
    /// </summary>
    public void setOffset(float offset)
    {
        this.offset_ = offset;
        this.destinationOffset_ = this.offset_;

        if (this.loaded_)
        {
            this.updateWaterLevel();
        }
        this.baseOffset_ = offset;
    }
    /// <summary>
    /// Clears the underwater timer and restores the level from the last setOffset.
    /// </summary>
    public override void reset()
    {
        this.underwaterTime_ = 0.0f;
        this.setOffset(this.baseOffset_);
        base.reset();
    }
}
