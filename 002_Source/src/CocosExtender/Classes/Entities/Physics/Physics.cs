/*
 * Owns the Box2D world for the game together with a step counter. init records the screen size and
 * zeroes the counters; initPhysics must then build the world with gravity (0, -60), iteration
 * counts, the contact listener, a debug drawer with no flags set, and an empty ground body. step
 * advances the world by the fixed timeStep_, ignoring dt, and eases fixSteps_ toward the target
 * given to setFixSteps. rewind and forward only move the counter between 0 and the last stepped
 * count, leaving the world untouched, while resetPhysics destroys and rebuilds everything.
 */
using Box2D.Common;
using Box2D.Dynamics;
using Box2D.Framework;

public class Physics : NSObject
{
    protected b2World _world;
    protected b2Body _groundBody;
    /// <summary>
    /// Highest reachable step, set to step_ on every step, so stepping after a rewind lowers it.
    /// </summary>
    protected int step_;
    protected int maxStep_;
    /// <summary>
    /// Eased toward targetFixSteps_ by step; setFixSteps writes the target, not this field.
    /// </summary>
    protected float fixSteps_;
    protected float targetFixSteps_;
    protected int velocityIterations_;
    protected int positionIterations_;
    protected float timeStep_;
    protected float gameTime_;

    protected b2DebugDraw _debugDraw;
    protected CGSize _screenSize;
    protected NSLock lock_;

    //! <summary>The physics world of game.</summary>
    public b2World World {
        get { return world(); }
    }

    public b2World world() {
        return _world;
    }
    //! <summary>The Ground body where joints, edges will be attached.</summary>
    public b2Body GroundBody {
        get { return groundBody(); }
    }

    public b2Body groundBody() {
        return _groundBody;
    }
    //! <summary>Timestep for box2d.</summary>
    public float TimeStep {
        get { return timeStep(); }
        set { setTimeStep(value); }
    }

    public float timeStep() {
        return timeStep_;
    }

    public void setTimeStep(float timeStep) {
        timeStep_ = timeStep;
    }

    public int VelocityIterations {
        get { return velocityIterations(); }
        set { setVelocityIterations(value); }
    }

    public int velocityIterations() {
        return velocityIterations_;
    }

    public void setVelocityIterations(int velocityIterations) {
        velocityIterations_ = velocityIterations;
    }

    public int PositionIterations {
        get { return positionIterations(); }
        set { setPositionIterations(value); }
    }

    public int positionIterations() {
        return positionIterations_;
    }

    public void setPositionIterations(int positionIterations) {
        positionIterations_ = positionIterations;
    }

    //! <summary>Lock used for stepping and updating the world.</summary>

    public NSLock Lock {
        get { return @lock(); }
    }

    public NSLock @lock() {
        return lock_;
    }
    //! <summary>Current step.</summary>

    public int Step {
        get { return step(); }
        set { setStep(value); }
    }

    public int step() {
        return step_;
    }

    public void setStep(int step) {
        step_ = step;
    }

    //! <summary>Timesteps to fixed.</summary>

    public float FixSteps {
        get { return fixSteps(); }
        set { setFixSteps(value); }
    }

    public float fixSteps() {
        return fixSteps_;
    }
    //! <summary>Timesteps to fixed.</summary>

    public float TargetFixSteps {
        get { return targetFixSteps(); }
        set { setTargetFixSteps(value); }
    }

    public float targetFixSteps() {
        return targetFixSteps_;
    }

    public void setTargetFixSteps(float targetFixSteps) {
        targetFixSteps_ = targetFixSteps;
    }

    public override object init() {
        if (base.init() != null) {
            _screenSize = CCDirector.sharedDirector().winSize();

            step_ = 0;
            fixSteps_ = 0;
            targetFixSteps_ = 0;
        }
        return (this);
    }

    public virtual void initPhysics() {
        b2Vec2 gravity;
        gravity = new b2Vec2(0.0f, -60.0f);

        velocityIterations_ = 20;
        positionIterations_ = 10;
        timeStep_ = @global.DEFAULT_TIMESTEP;
        _world = new b2World(gravity, true);

        _world.SetContinuousPhysics(false);

        _world.SetContactListener(contactManager);

        // Debug drawing at scale 10; createGround likewise divides the screen width by 10.
        _debugDraw = new GLESDebugDraw(10.0f);
        _world.SetDebugDraw(_debugDraw);

        // No flags are set, so the debug drawer draws nothing until flags are given.
        uint flags = 0;

        _debugDraw.SetFlags(flags);

        // A default body definition, so the ground body is static and has no shape until
        // createGround adds one.
        b2BodyDef groundBodyDef = new b2BodyDef();
        _groundBody = _world.CreateBody(groundBodyDef);

        step_ = 0;
    }


    public void setGravity(b2Vec2 newGravity) { _world.SetGravity(newGravity); }
    public b2Vec2 gravity() { return _world.GetGravity(); }

    

    #region NEW

    /// <summary>
    /// Created with the object, so it exists before initPhysics registers it, and the same instance
    /// is reattached after every resetPhysics.
    /// </summary>
    protected ContactManager contactManager = new ContactManager();

    #endregion


    public void resetPhysics() {
        // The listener is detached before the body and world are destroyed so Box2D's teardown
        // does not fire EndContact into entities.
        _world.SetContactListener(null);
        _world.DestroyBody(_groundBody);
        _world._cpp_destructor_();

        step_ = 0;
        targetFixSteps_ = fixSteps_ = 0;

        this.initPhysics();
    }
    public bool step(float dt) {
        // Uses the fixed timeStep_, not dt, so each call advances the simulation by the same
        // amount whatever the frame time.
        _world.Step(timeStep_, velocityIterations_, positionIterations_);

        step_++;
        maxStep_ = step_;
        // Moves one twentieth of the remaining gap per step: from 0 toward 10 the values run 0.5,
        // 0.975, 1.43 and so on.
        fixSteps_ += ((targetFixSteps_ - fixSteps_) / (20));

        return (true);
    }
    public bool rewind(int steps) {
        // Clamps at 0 and returns false when the request overshoots; the world state is not
        // changed.
        step_ -= steps;
        if (step_ < 0) {

            step_ = 0;

            return (false);
        }
        return (true);
    }
    public bool forward(int steps) {
        // Clamps at maxStep_ and returns false on overshoot.
        step_ += steps;
        if (step_ > maxStep_) {

            step_ = maxStep_;

            return (false);
        }
        return (true);
    }
    public void resetStep() {
        step_ = 0;
        fixSteps_ = 0;
        targetFixSteps_ = 0;
    }
    public void createGround() {
        // Define the ground box shape.

        b2PolygonShape groundBox = new b2PolygonShape();
        // bottom
        groundBox.SetAsEdge(new b2Vec2(-_screenSize.width / 10 / 2, 0), new b2Vec2(_screenSize.width / 10 / 2, 0));
        // Edge along y 0 spanning the screen width divided by 10, centered on x 0: a 1024-wide
        // screen gives -51.2 to 51.2. Needs initPhysics to have created the ground body.
        _groundBody.CreateFixture(groundBox, 0);
    }
    public void setFixSteps(float fixSteps) {
        // Sets only the target; fixSteps_ catches up gradually in step.
        targetFixSteps_ = fixSteps;

    }
}
