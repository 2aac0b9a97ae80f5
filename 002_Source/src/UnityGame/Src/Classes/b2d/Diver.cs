/// <summary>
/// Ragdoll diver entity driven by touch. loadEntity first looks up the torso and the named revolute
/// and distance joints. The first touch frees the diver by unloading the holder joint, and later
/// touches while diving switch to a roll pose with torso input rotation on. Releasing a touch
/// leaves the roll pose. reset clears diving_, turns input rotation off and leaves the roll pose.
/// </summary>
public class Diver : PhysicsEntity
{
    protected Entity torsoObject_;
    protected PhysicsRevoluteJoint elbowRev_;
    protected PhysicsRevoluteJoint kneeRev_;
    protected PhysicsRevoluteJoint waistRev_;
    protected PhysicsRevoluteJoint shoulderRev_;
    protected PhysicsRevoluteJoint ankleRev_;
    protected PhysicsRevoluteJoint headRev_;

    protected PhysicsDistanceJoint diverHolder_;
    protected PhysicsDistanceJoint waistDistJoint_;
    protected PhysicsDistanceJoint shoulderDistJoint_;

    protected bool diving_;
    protected bool roll_;

    public override object init()
    {
        if (base.init() != null)
        {
            @global.CCLOG("Initializing Diver!");

            this.setTouchEnabled(true);
            this.diving_ = false;
        }


        return this;
    }

    /// <summary>
    /// Each name must resolve to an object of the cast type or the cast throws. The pose and action
    /// methods read these fields, so this must run before any touch is handled.
    /// </summary>
    public void LoadDiverParts()
    {
        this.torsoObject_ = this.getObjectByName("torsoBody");
        this.elbowRev_ = (PhysicsRevoluteJoint)this.getObjectByName("revJointElbow");
        this.kneeRev_ = (PhysicsRevoluteJoint)this.getObjectByName("revJointKnee");
        this.waistRev_ = (PhysicsRevoluteJoint)this.getObjectByName("revJointWaist");
        this.shoulderRev_ = (PhysicsRevoluteJoint)this.getObjectByName("revJointShoulder");
        this.ankleRev_ = (PhysicsRevoluteJoint)this.getObjectByName("revJointAnkle");
        this.headRev_ = (PhysicsRevoluteJoint)this.getObjectByName("revJointHead");
        this.diverHolder_ = (PhysicsDistanceJoint)this.getObjectByName("DJoint01");
        this.waistDistJoint_ = (PhysicsDistanceJoint)this.getObjectByName("waistDistJoint");
        this.shoulderDistJoint_ = (PhysicsDistanceJoint)this.getObjectByName("shoulderDistJoint");


        @global.CCLOG("Object: %@", this.torsoObject_);
        @global.CCLOG("Joint: %@", this.elbowRev_);
        @global.CCLOG("Joint: %@", this.kneeRev_);
        @global.CCLOG("Joint: %@", this.waistRev_);
        @global.CCLOG("Joint: %@", this.shoulderRev_);
        @global.CCLOG("Joint: %@", this.ankleRev_);
        @global.CCLOG("Joint: %@", this.headRev_);
        @global.CCLOG("Joint: %@", this.diverHolder_);
        @global.CCLOG("Joint: %@", this.waistDistJoint_);
        @global.CCLOG("Joint: %@", this.shoulderDistJoint_);

    }

    public override bool loadEntity()
    {
        this.LoadDiverParts();

        return base.loadEntity();
    }

    /// <summary>
    /// Guarded by roll_, so repeated calls change nothing. It sets torso rotation power 10,
    /// shortens the waist and shoulder distance joints, and raises the shoulder's max limit and the
    /// elbow's min limit; unsetRollPose puts these back.
    /// </summary>
    public void setRollPose()
    {
        if (this.roll_)
        {
            return;
        }

        ((PhysicsObject)this.torsoObject_).setRotPower(10);
        this.waistDistJoint_.setLength(0.0776f);
        this.shoulderDistJoint_.setLength(0f);

        float angle;

        angle = 124.5783f;
        this.shoulderRev_.setMaxLimit(angle);

        angle = 81.94f;
        this.elbowRev_.setMinLimit(angle);

        this.roll_ = true;
    }

    /// <summary>
    /// Returns early unless a roll pose is active, so reset can call it at any time. It restores
    /// rotation power 6 and the longer joint lengths, and gives the elbow and the shoulder each a
    /// single angle as both min and max.
    /// </summary>
    public void unsetRollPose()
    {

        if (!this.roll_)
        {
            return;
        }

        ((PhysicsObject)this.torsoObject_).setRotPower(6);
        this.waistDistJoint_.setLength(11.8311f);
        this.shoulderDistJoint_.setLength(7.891736f);

        float angle;

        angle = -1.078767f;
        this.elbowRev_.setMaxLimit(angle);
        this.elbowRev_.setMinLimit(angle);

        angle = 6.800086f;
        this.shoulderRev_.setMaxLimit(angle);
        this.shoulderRev_.setMinLimit(angle);

        this.roll_ = false;
    }

    /// <summary>
    /// The first call after init or reset sets diving_ and unloads diverHolder_. Every later call,
    /// while diving_ stays true, enters the roll pose and turns on torso input rotation.
    /// </summary>
    public void setAction()
    {
        if (this.diving_)
        {
            this.setRollPose();
            ((PhysicsObject)this.torsoObject_).setInputRotation(true);
        }
        else
        {
            this.diving_ = true;

            this.diverHolder_.unloadEntity();
        }
    }

    /// <summary>
    /// Only leaves the roll pose; diving_ stays true, so the next touch rolls again.
    /// </summary>
    public void unsetAction()
    {
        this.unsetRollPose();
    }

    public override void reset()
    {
        this.diving_ = false;
        ((PhysicsObject)this.torsoObject_).setInputRotation(false);
        this.unsetRollPose();
    }

    public override void ccTouchesBegan(NSSet touches, UIEvent @event)
    {
        this.setAction();        
    }

    public override void ccTouchesEnded(NSSet touches, UIEvent @event)
    {
        this.unsetAction();        
    }
}
