/*
 * Implements a static Box2D sensor region that counts overlapping entities whose tag matches
 * collideTag_ and runs a configured action when the first one enters. The physics contact
 * callbacks feed AddTriggerContact and RemoveTriggerContact, which call Activate and Deactivate.
 * Those two methods only set isEnabled_ and pendingAction_; update then performs the work for
 * action_ on later frames and clears pendingAction_ once it is done. Slow motion, distance sound
 * and speed-gated sound can stay pending over many frames. A cooldown in timeAllowEnable_ defers
 * re-activation after each activation, and loadEntity, unloadEntity and refreshEntity create and
 * destroy the physics body.
 */
using System;
public class Trigger : Entity, MountableObject, IPhysicsEntity
{
    /// <summary>
    /// True from Activate until Deactivate, or until the boundary action resets it. The action
    /// branches read it to tell an enter from a leave.
    /// </summary>
    protected bool isEnabled_;
    /// <summary>
    /// Set when a contact arrives during the cooldown. Update activates once the cooldown runs out,
    /// and losing the last contact before then cancels it.
    /// </summary>
    protected bool enablePending_;
    /// <summary>
    /// A configured flag that ACTION_MOTOR passes to the joints. It is separate from isEnabled_,
    /// which follows the contacts.
    /// </summary>
    protected bool enable_;
    /// <summary>
    /// Number of matching contacts currently open. RemoveTriggerContact never takes it below zero.
    /// </summary>
    protected int numContacts_;
    /// <summary>
    /// Tag an entity must carry to count. The default of 99 matches every entity.
    /// </summary>
    protected int collideTag_;
    /// <summary>
    /// Entities that touched since the last boundary pass. addContact appends to it, removeContact
    /// does not remove from it, and only processBoundaryTouch clears it.
    /// </summary>
    protected NSMutableArray touchedEntities_;
    protected CGPoint mountShift_;
    protected PhysicsObject mountingObject_;
    protected CGPoint currentMountShift_;
    protected b2Vec2 size_;
    protected float radius_;
    protected float width_;
    protected float height_;
    protected float camZoom_;
    protected float smooth_;
    protected float vRayValue_;
    protected float xOffset_;
    protected float speed_;
    /// <summary>
    /// Cooldown length copied into timeAllowEnable_ on each Activate; init sets it to 2.5.
    /// </summary>
    protected float triggerTime_;
    /// <summary>
    /// Seconds left before a new contact may activate the trigger directly. Update counts it down.
    /// </summary>
    protected float timeAllowEnable_;
    protected float speedChange_;
    protected float waterOffset_;
    protected float acceleration_;
    protected CGPoint position_p;
    protected float rotation_p;
    protected b2Body body_;	
    /// <summary>
    /// Set by Activate or Deactivate and read by update, which runs the branch for action_ and
    /// clears the flag when that action is finished.
    /// </summary>
    protected bool pendingAction_;
    protected object entity_;	
    protected string sendEvent_;
    protected string leaveEvent_;
    protected TriggerAction action_;
    protected TriggerShape shape_;
    protected TriggerSoundType soundType_;
    protected string soundEvent_;
    protected float speedTrigger_;
    protected float shakePower_;
    protected float shakeDuration_;
    protected float timestep_;
    protected float time_;
    protected bool kill_;
    /// <summary>
    /// Targets of the disable, enable, motor, water and generic actions.
    /// </summary>
    protected NSMutableArray objects_;
    private FMOD.Studio.EventInstance soundInstance_;
    public float Radius
    {
        get { return radius(); }
        set { setRadius(value); }
    }

    public float radius()
    {
        return radius_;
    }

    public float Width
    {
        get { return width(); }
        set { setWidth(value); }
    }

    public float width()
    {
        return width_;
    }

    public float Height
    {
        get { return height(); }
        set { setHeight(value); }
    }
        
    public float height()
    {
        return height_;
    }

    public override CGPoint position()
    {
        return position_p;
    }
	
    public override float rotation()
    {
        return rotation_p;
    }

    public object Entity
    {
        get { return entity(); }
        set { setEntity(value); }
    }

    public object entity()
    {
        return entity_;
    }

    public string SendEvent
    {
        get { return sendEvent(); }
        set { setSendEvent(value); }
    }

    public string sendEvent()
    {
        return sendEvent_;
    }

    public void setSendEvent(string sendEvent)
    {
        sendEvent_ = sendEvent;
    }

    public string LeaveEvent
    {
        get { return leaveEvent(); }
        set { setLeaveEvent(value); }
    }

    public string leaveEvent()
    {
        return leaveEvent_;
    }

    public void setLeaveEvent(string leaveEvent)
    {
        leaveEvent_ = leaveEvent;
    }

    public TriggerAction Action
    {
        get { return action(); }
        set { setAction(value); }
    }

    public void setAction(TriggerAction action)
    {
        action_ = action;
    }

    public TriggerShape Shape
    {
        get { return shape(); }
        set { setShape(value); }
    }

    public TriggerShape shape()
    {
        return shape_;
    }

    public void setShape(TriggerShape shape)
    {
        shape_ = shape;
    }

    public b2Body Body
    {
        get { return body(); }
    }

    public b2Body body()
    {
        return body_;
    }

    public float Zoom
    {
        get { return zoom(); }
        set { setZoom(value); }
    }

    public float zoom()
    {
        return camZoom_;
    }

    public void setZoom(float zoom)
    {
        camZoom_ = zoom;
    }

    public float Smooth
    {
        get { return smooth(); }
        set { setSmooth(value); }
    }

    public float smooth()
    {
        return smooth_;
    }

    public void setSmooth(float smooth)
    {
        smooth_ = smooth;
    }

    public float VRayValue
    {
        get { return vRayValue(); }
        set { setVRayValue(value); }
    }

    public float vRayValue()
    {
        return vRayValue_;
    }

    public void setVRayValue(float vRayValue)
    {
        vRayValue_ = vRayValue;
    }

    public float XOffset
    {
        get { return xOffset(); }
        set { setXOffset(value); }
    }

    public float xOffset()
    {
        return xOffset_;
    }

    public void setXOffset(float xOffset)
    {
        xOffset_ = xOffset;
    }

    public int CollideTag
    {
        get { return collideTag(); }
        set { setCollideTag(value); }
    }

    public int collideTag()
    {
        return collideTag_;
    }

    public void setCollideTag(int collideTag)
    {
        collideTag_ = collideTag;
    }

    public int NumContacts
    {
        get { return numContacts(); }
        set { setNumContacts(value); }
    }

    public int numContacts()
    {
        return numContacts_;
    }

    public void setNumContacts(int numContacts)
    {
        numContacts_ = numContacts;
    }

    public bool Kill
    {
        get { return kill(); }
        set { setKill(value); }
    }

    public bool kill()
    {
        return kill_;
    }

    public void setKill(bool kill)
    {
        kill_ = kill;
    }

    public bool Enable
    {
        get { return enable(); }
        set { setEnable(value); }
    }

    public bool enable()
    {
        return enable_;
    }

    public void setEnable(bool enable)
    {
        enable_ = enable;
    }

    public float Speed
    {
        get { return speed(); }
        set { setSpeed(value); }
    }

    public float speed()
    {
        return speed_;
    }

    public void setSpeed(float speed)
    {
        speed_ = speed;
    }

    public NSMutableArray Objects
    {
        get { return objects(); }
        set { setObjects(value); }
    }

    public NSMutableArray objects()
    {
        return objects_;
    }

    public float Timestep
    {
        get { return timestep(); }
        set { setTimestep(value); }
    }

    public float timestep()
    {
        return timestep_;
    }

    public void setTimestep(float timestep)
    {
        timestep_ = timestep;
    }

    public float Time
    {
        get { return time(); }
        set { setTime(value); }
    }

    public float time()
    {
        return time_;
    }

    public void setTime(float time)
    {
        time_ = time;
    }

    public float WaterOffset
    {
        get { return waterOffset(); }
        set { setWaterOffset(value); }
    }

    public float waterOffset()
    {
        return waterOffset_;
    }

    public void setWaterOffset(float waterOffset)
    {
        waterOffset_ = waterOffset;
    }

    public float SpeedChange
    {
        get { return speedChange(); }
        set { setSpeedChange(value); }
    }

    public float speedChange()
    {
        return speedChange_;
    }

    public void setSpeedChange(float speedChange)
    {
        speedChange_ = speedChange;
    }

    public float ShakePower
    {
        get { return shakePower(); }
        set { setShakePower(value); }
    }

    public float shakePower()
    {
        return shakePower_;
    }

    public void setShakePower(float shakePower)
    {
        shakePower_ = shakePower;
    }

    public float ShakeDuration
    {
        get { return shakeDuration(); }
        set { setShakeDuration(value); }
    }

    public float shakeDuration()
    {
        return shakeDuration_;
    }

    public void setShakeDuration(float shakeDuration)
    {
        shakeDuration_ = shakeDuration;
    }

    public float Acceleration
    {
        get { return acceleration(); }
        set { setAcceleration(value); }
    }

    public float acceleration()
    {
        return acceleration_;
    }

    public void setAcceleration(float acceleration)
    {
        acceleration_ = acceleration;
    }

    public TriggerSoundType SoundType
    {
        get { return soundType(); }
        set { setSoundType(value); }
    }

    public TriggerSoundType soundType()
    {
        return soundType_;
    }

    public void setSoundType(TriggerSoundType soundType)
    {
        soundType_ = soundType;
    }

    public string SoundEvent
    {
        get { return soundEvent(); }
        set { setSoundEvent(value); }
    }

    public string soundEvent()
    {
        return soundEvent_;
    }

    public void setSoundEvent(string soundEvent)
    {
        soundEvent_ = soundEvent;
    }

    public float SpeedTrigger
    {
        get { return speedTrigger(); }
        set { setSpeedTrigger(value); }
    }

    public float speedTrigger()
    {
        return speedTrigger_;
    }

    public void setSpeedTrigger(float speedTrigger)
    {
        speedTrigger_ = speedTrigger;
    }

    public PhysicsObject MountingObject
    {
        get { return mountingObject(); }
        set { setMountingObject(value); }
    }

    public PhysicsObject mountingObject()
    {
        return mountingObject_;
    }

    public void setMountingObject(PhysicsObject mountingObject)
    {
        mountingObject_ = mountingObject;
    }

    public override object init()
    {
        z_ = 10;
        
        if (base.init() != null)
        {
            z_ = 10;
            shape_ = TriggerShape.TSHAPE_CIRCLE;
            sendEvent_ = "";
            leaveEvent_ = "";
            action_ = TriggerAction.ACTION_NOACTION;
            isEnabled_ = false;
            numContacts_ = 0;
            triggerTime_ = 2.5f;
            timeAllowEnable_ = 0;
            body_ = null;
            pendingAction_ = enable_ = false;
            rotation_p = 0;
            width_ = 10.0f;
            height_ = 10.0f;
            camZoom_ = 1.0f;
            smooth_ = 0.03f;
            objtag_ = 3;
            // 99 is the match-any value tested in addContact and removeContact.
            collideTag_ = 99;
            xOffset_ = 15.0f;
            speed_ = 5.0f;
            vRayValue_ = 130.0f;
            touchedEntities_ = new NSMutableArray().init();
            objects_ = new NSMutableArray().init();
            kill_ = false;
            objsubtag_ = 99;
            // Target physics steps per second for slow motion. Against the 60 baseline, 120 halves
            // both the time scale and the sound pitch.
            timestep_ = 120.0f;
            time_ = 0.0f;
            waterOffset_ = 1.0f;
            speedChange_ = 0.1f;
            shakeDuration_ = 2.5f;
            shakePower_ = 6.0f;
            acceleration_ = 0.0f;
            soundType_ = TriggerSoundType.TSOUNDTYPE_PLAY;
            soundEvent_ = null;
            speedTrigger_ = 0.0f;
        }

        return this;
    }

    /// <summary>
    /// Runs the boundary action on each entity that touched the trigger, casting every element to
    /// PhysicsObject and skipping those flagged dontFadeOut. Loaded entities with no group fade out
    /// and unload. Grouped entities tagged -1, on a trigger with kill_ set, post the kill
    /// notification and stop the main camera from following.
    /// </summary>
    public void processBoundaryTouch()
    {
        if (touchedEntities_ != null)
        {
            foreach (PhysicsObject po in touchedEntities_)
            {
                if (!po.dontFadeOut())
                {
                    if (po.Loaded && po.groupEntity() == null)
                    {
                        PhysicsObject obj = (PhysicsObject)po;
                        // Joints anchored to the object are unloaded before the object itself
                        // fades out.
                        NSMutableArray ja = obj.jointAnchors();

                        if (ja != null)
                        {	
                            foreach (JointAnchor j in ja)
                            {
                                PhysicsJoint joint = j.joint();
                                joint.unloadEntity();	
                            }
                        }	
					
                        obj.fadeOutAndUnload();
                    }
                    else if ((po.groupEntity() != null) && (po.tag() == -1) && kill_)
                    {
                        // The notification goes out only while playing, but the camera follow is
                        // cleared in any game state.
                        if (@global.MANAGER.gameState() == GameState.GAMESTATE_PLAYING)
                        {
                            NSNotificationCenter.defaultCenter().postNotificationName("kill", (object)null, (NSDictionary)null);
                        }
                        Camera c = @global.MANAGER.gameScene().mainCamera();	
                        c.setFollowEntity(null);
                    }
                }
            }
        }

        // Emptying the list means each entity is handled once per touch; a later contact adds it
        // again.
        touchedEntities_.removeAllObjects();
    }

    /// <summary>
    /// Scheduled callback that ends slow motion after time_. Deactivating lets the
    /// ACTION_SLOWMOTION branch ramp back to 60 steps per second, and the 10-second cooldown defers
    /// any new contact in that window. The callback unschedules itself, so each schedule fires it
    /// once.
    /// </summary>
    public void disableSlowMotion()
    {
        if (isEnabled_)
        {
            Deactivate();
            timeAllowEnable_ = 10.0f;
        }

        unschedule(new SEL("disableSlowMotion"));
    }

    public override void update(float dt)
    {
        base.update(dt);

        // While the cooldown runs, a deferred enable waits; on the first frame after it reaches
        // zero or less, the deferred Activate fires. Example: Activate sets 2.5, so a contact that
        // arrives 1 second later is activated about 1.5 seconds after that.
        if (timeAllowEnable_ > 0)
        {
            timeAllowEnable_ -= dt;
        }
        else if (enablePending_)
        {
            // No contact body is passed, so a group entity receives null in TriggerActivate.
            Activate(null);
            enablePending_ = false;
        }

        // Each branch below clears pendingAction_ when its work is done. A branch that leaves the
        // flag set runs again on the next frame.
        if (pendingAction_)
        {
            // Unloads every loaded target. For physics objects, the joints anchored to them are
            // unloaded first, as in processBoundaryTouch.
            if (action_ == TriggerAction.ACTION_DISABLE)
            {
                if (objects_ != null)
                {
                    foreach (Entity entity in objects_)
                    {
	
                        if (entity.Loaded)
                        {
                            if ((entity) is PhysicsObject)
                            {
                                NSMutableArray ja =
                                    ((PhysicsObject)entity).jointAnchors();

                                if (ja != null)
                                {
                                    foreach (JointAnchor j in ja)
                                    {
                                        PhysicsJoint joint = j.joint();
                                        joint.unloadEntity();
                                    }
                                }
                            }

                            entity.unloadEntity();
                        }
                    }
                }


                pendingAction_ = false;
            }
            else if (action_ == TriggerAction.ACTION_ENABLE)
            {
                // Loads only targets that are not loaded yet, so repeated activations leave loaded
                // ones alone.
                if (objects_ != null)
                {
                    foreach (Entity entity in objects_)
                    {
                        if (!entity.Loaded)
                        {
                            entity.loadEntity();
                        }
                    }
                }

                pendingAction_ = false;
            }
            else if (action_ == TriggerAction.ACTION_SENDEVENT)
            {
                // Posts sendEvent_ on enter or leaveEvent_ on leave, with this trigger as sender.
                // If the trigger has already left and leaveEvent_ is empty, the flag stays set and
                // the next enter posts sendEvent_.
                if (isEnabled_)
                {
                    NSNotificationCenter.defaultCenter().postNotificationName(sendEvent_, this, null);

                    pendingAction_ = false;
                }
                else if (!NSString.isEqualToString(leaveEvent_, ""))
                {
                    NSNotificationCenter.defaultCenter().postNotificationName(leaveEvent_, this, null);
                    pendingAction_ = false;
                }
            }
            else if (action_ == TriggerAction.ACTION_CAMERA)
            {
                // Copies this trigger's camera settings into the main camera once per activation.
                // Deactivate queues nothing for this action, so the values stay after leaving.
                Camera camera = @global.MANAGER.gameScene().mainCamera();

                camera.setReferenceZoom(camZoom_);
                camera.setVRayValue(vRayValue_);
                camera.setZoomSmooth(smooth_);
                camera.setXOffset(xOffset_);

                pendingAction_ = false;
            }
            else if (action_ == TriggerAction.ACTION_SHAKE)
            {
                GameScene gameScene = @global.MANAGER.gameScene();
                gameScene.shake(shakePower_, shakeDuration_);
                pendingAction_ = false;
            }
            else if (action_ == TriggerAction.ACTION_BOUNDARY)
            {
                if (touchedEntities_.count() > 0)
                {
                    processBoundaryTouch();
                }	

                // The state is reset directly instead of through Deactivate, so no leave event is
                // posted and the group entity is not told. With the cooldown at zero, the next
                // contact activates again at once.
                timeAllowEnable_ = 0;
                isEnabled_ = false;

                pendingAction_ = false;
            }
            else if (action_ == TriggerAction.ACTION_MOTOR)
            {
                if (objects_ != null)
                {
                    foreach (Entity entity in objects_)
                    {
                        if ((entity) is PhysicsJoint)
                        {

                            // An acceleration of 0 is passed to the joints as 9999.
                            float a = acceleration_;

                            if (acceleration_ == 0.0f)
                            {
                                a = 9999;
                            }

                            ((PhysicsJoint)entity).setMotorTriggerAction(enable_, speed_, a);
                        }
                    }
                }

                pendingAction_ = false;
            }
            else if (action_ == TriggerAction.ACTION_SLOWMOTION)
            {
                // ts is the current number of physics steps per second, for example 60 for a 1/60
                // time step.
                float ts = 1.0f / @global.MANAGER.physics().timeStep();

                if (isEnabled_)
                {
                    // While the trigger is entered, ts rises by (timestep_ - 60) / 50 per frame
                    // and is capped at timestep_. With timestep_ at 120 it climbs by 1.2 a frame
                    // and reaches 120 after 50 frames. The flag stays set, so this runs every
                    // frame.
                    ts += (timestep_ - 60.0f) / 50.0f;

                    if (ts > timestep_)
                    {
                        ts = timestep_;
                    }

                    if (time_ > 0.0f)
                    {
                        // The delay is time_ scaled by 60/timestep_ because the scheduler itself
                        // runs at 60/ts. At full slow motion with timestep_ 120 and time_ 4, a
                        // delay of 2 scaled seconds lasts about 4 real seconds.
                        schedule(new SEL("disableSlowMotion"), time_ * (60.0f / timestep_));
                    }
                }
                else
                {
                    // After leaving, ts moves a tenth of the way back to 60 each frame (120, 114,
                    // 108.6, ...). Once it is below 61 it snaps to 60, which ends the action.
                    ts += (60.0f - ts) / 10.0f;

                    if (ts < 61.0f)
                    {
                        pendingAction_ = false;
                        ts = 60.0f;
                    }
                }

                // The same ts drives the physics step, the sound pitch and the scheduler time
                // scale; at ts 120 both pitch and time scale are 0.5.
                @global.MANAGER.physics().setTimeStep(1.0f / ts);
                @global.MANAGER.soundManager().setPitch(60.0f / ts);
                CCDirector.sharedDirector().scheduler().setTimeScale(60.0f / ts);
            }
            else if (action_ == TriggerAction.ACTION_WATER)
            {
                if (objects_ != null)
                {
                    foreach (Entity entity in objects_)
                    {
                        if ((entity) is WaterTrigger)
                        {
                            WaterTrigger wt = (WaterTrigger)entity;
                            wt.setDestinationOffset(waterOffset_);
                            // Maps speedChange_ from 0..1 onto 0.0005..0.005. The default of 0.1
                            // gives 0.00095.
                            float speedChange = 0.0005f + 0.0045f * speedChange_;
                            wt.setOffsetChangeSpeed(speedChange);
                        }
                    }
                }

                pendingAction_ = false;
            }
            else if (action_ == TriggerAction.ACTION_SOUND)
            {
                if (soundType_ == TriggerSoundType.TSOUNDTYPE_PLAY)
                {
                    // Reads the first touched entity, so this branch depends on touchedEntities_
                    // holding at least one entry.
                    PhysicsObject touchedEntity = (PhysicsObject)touchedEntities_.objectAtIndex(0);

                    if (touchedEntity.loaded())
                    {
                        // The sound plays only when that entity moves faster than speedTrigger_.
                        // Otherwise the action stays pending and the speed is tested again each
                        // frame.
                        if (speedTrigger_ < b2Vec2_Extensions.Length(touchedEntity.body().GetLinearVelocity()))
                        {
                            @global.MANAGER.soundManager().playSound(soundEvent_,1.0f);
                            pendingAction_ = false;
                        }
                    }
                }
                else if (soundType_ == TriggerSoundType.TSOUNDTYPE_STOP)
                {
                    // Stops the event's instance with fade-out if the sound manager returns one;
                    // the action finishes either way.
                    FMOD.Studio.EventInstance instance;
                    @global.MANAGER.soundManager().getSoundInstance(soundEvent_, out instance);

                    if (instance != null)
                    {
                        instance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    }

                    pendingAction_ = false;
                }
                else if (soundType_ == TriggerSoundType.TSOUNDTYPE_DISTANCE)
                {

                    // The first pass creates and starts the instance, and later passes adjust or
                    // end it.
                    if (!soundInstance_.isValid())
                    {
                        // not valid
                        @global.MANAGER.soundManager().createSoundInstance(soundEvent_, out soundInstance_);

                        if (soundInstance_ != null)
                        {
                            soundInstance_.start();
                        }
                    }
                    else
                    {
                        // valid
                        if (isEnabled_)
                        {
                            CGPoint camCenter = @global.MANAGER.gameScene().cameraCenter();
                            // position_p is multiplied by 10 before comparing it with the camera
                            // center. Volume falls off linearly to zero at 1000 units: a distance
                            // of 250 gives 0.75, and anything beyond 1000 gives 0.
                            CGPoint dif = NSObject.ccpSub(camCenter, NSObject.ccpMult(position_p, 10.0f));
                            float dist = NSObject.ccpLength(dif);

                            float maxDist = 1000;
                            float vol = (maxDist - dist) / maxDist;

                            if (dist > maxDist)
                                vol = 0.0f;

                            if (soundInstance_ != null)
                            {
                                soundInstance_.setVolume(vol);
                            }
                        }
                        else
                        {
                            // On leave, the instance is stopped with fade-out and released, which
                            // ends the action. While the trigger is entered the flag stays set, so
                            // the volume follows the camera every frame.
                            if (soundInstance_ != null)
                            {
                                soundInstance_.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                            }

                            if (soundInstance_ != null)
                            {
                                soundInstance_.release();
                            }

                            pendingAction_ = false;
                        }
                    }
                }
            }
            else if (action_ == TriggerAction.ACTION_GENERIC)
            {
                if (objects_ != null)
                {
                    foreach (Entity entity in objects_)
                    {
                        // Only PhysicsEntity targets receive genericAction; other entries are
                        // skipped.
                        if ((entity) is PhysicsEntity)
                        {
                            ((PhysicsEntity)entity).genericAction();
                        }
                    }
                }
                pendingAction_ = false;
            }

        }
    }

    /// <summary>
    /// Stores the position and, if the body exists, moves the body there while keeping rotation_p,
    /// converted from degrees to radians.
    /// </summary>
    public override void setPosition(CGPoint position)
    {
        position_p = position;

        if (body_ != null)
        {
            body_.SetTransform(ccpTob2Vector(position), @global.CC_DEGREES_TO_RADIANS(rotation_p));
        }
    }

    /// <summary>
    /// Keeps the body's current position and changes only its angle.
    /// </summary>
    public override void setRotation(float rotation)
    {
        rotation_p = rotation;

        if (body_ != null)
        {
            body_.SetTransform(body_.GetPosition(), @global.CC_DEGREES_TO_RADIANS(rotation));
        }
    }

    /// <summary>
    /// Marks the trigger as entered and starts the cooldown from triggerTime_. pendingAction_ is
    /// set for every action except ACTION_NOACTION, and the contact body is passed on to the group
    /// entity if there is one.
    /// </summary>
    public virtual void Activate(object contactBody)
    {
        isEnabled_ = true;
        timeAllowEnable_ = triggerTime_;

        if ((action_ != TriggerAction.ACTION_NOACTION) ||
            (action_ == TriggerAction.ACTION_SENDEVENT) ||
            (action_ == TriggerAction.ACTION_CAMERA) ||
            (action_ == TriggerAction.ACTION_SHAKE) ||
            (action_ == TriggerAction.ACTION_BOUNDARY) ||
            (action_ == TriggerAction.ACTION_BOUNDARY))
        {
            pendingAction_ = true;
        }
		
        if (groupEntity_ != null)
        {
            PhysicsEntity e = groupEntity_;
            e.TriggerActivate(contactBody);
        }
    }

    /// <summary>
    /// Only ACTION_SENDEVENT with a non-empty leaveEvent_ needs a fresh pass here. Slow motion and
    /// distance sound are still pending from the enter and react to isEnabled_ turning false on
    /// their own.
    /// </summary>
    public virtual void Deactivate()
    {
        isEnabled_ = false;

        if ((action_ == TriggerAction.ACTION_SENDEVENT) && !NSString.isEqualToString(leaveEvent_, ""))
        {
            pendingAction_ = true;
        }

        if (groupEntity_ != null)
        {
            PhysicsEntity e = groupEntity_;
            e.TriggerDeactivate(this);
        }
    }

    /// <summary>
    /// Every matching contact is counted, but only one arriving while the trigger is not enabled
    /// can activate it. During the cooldown that activation is deferred to update through
    /// enablePending_.
    /// </summary>
    public void AddTriggerContact(object contactObject)
    {
        numContacts_ += 1;

        if (!isEnabled_)
        {
            if (timeAllowEnable_ > 0)
            {
                enablePending_ = true;
            }
            else
            {
                Activate(contactObject);
            }
        }
    }

    /// <summary>
    /// Leaving is signalled only when the count drops from 1 to 0. A removal at 0 is ignored, so
    /// the count cannot go negative.
    /// </summary>
    public void RemoveTriggerContact()
    {
        if (numContacts_ >= 1)
        {
            numContacts_ -= 1;

            if (numContacts_ == 0)
            {
                if (isEnabled_)
                {
                    Deactivate();
                }
                else if (enablePending_)
                {
                    enablePending_ = false;
                }
            }
        }
    }

    public override void addContact(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB)
    {
        // fixtureB's user data is read as the other entity, and fixtureA as the trigger's own
        // side.
        Entity entity = (Entity)fixtureB.GetUserData();

        if ((collideTag_ == entity.tag()) || (collideTag_ == 99))
        {
            touchedEntities_.addObject(entity);
            AddTriggerContact(entity);
        }

        // The group entity receives every contact, including ones the tag check filtered out.
        if (groupEntity_ != null) {
            groupEntity_.addContact(contact, fixtureA, fixtureB);
        }
    }

    public override void removeContact(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB)
    {
        Entity entity = (Entity)fixtureB.GetUserData();

        if ((collideTag_ == entity.tag()) || (collideTag_ == 99))
        {
            RemoveTriggerContact();
        }

        if (groupEntity_ != null)
        {
            groupEntity_.removeContact(contact, fixtureA, fixtureB);
        }
    }

    public override void PreSolve (b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB, b2Manifold oldManifold)
    {
        if (groupEntity_ != null) {
            groupEntity_.PreSolve(contact, fixtureA, fixtureB, oldManifold);
        }
    }

    /// <summary>
    /// Computes an axis-aligned rectangle with origin at the top-left and end at the bottom-right,
    /// ignoring rotation. A circle of radius 5 at (10, 10) gives origin (5, 15) and end (15, 5); a
    /// box uses half of width_ and height_ the same way.
    /// </summary>
    public void updateBoundaries()
    {
        CGSquare boundary;

        if (shape_ == TriggerShape.TSHAPE_CIRCLE)
        {
            boundary.origin = NSObject.ccpSub(position_p, new CGPoint(radius_, -radius_));
            boundary.end = NSObject.ccpAdd(position_p, new CGPoint(radius_, -radius_));
        }
        else
        {
            boundary.origin = new CGPoint(position_p.x - (width_ / 2.0f), position_p.y + (height_ / 2.0f));
            boundary.end = new CGPoint(position_p.x + (width_ / 2.0f), position_p.y - (height_ / 2.0f));
        }

        boundary_ = boundary;
    }

    /// <summary>
    /// Builds a static body at position_p with one sensor fixture shaped by shape_. A sensor
    /// reports contacts without a collision response, and the fixture's user data points back at
    /// this trigger.
    /// </summary>
    public override bool loadEntity()
    {
        updateBoundaries();

        b2World world = @global.MANAGER.physics().world();

        b2BodyDef bd = new b2BodyDef();
        bd.type = b2BodyType.b2_staticBody;
        bd.position = ccpTob2Vector(position_p);
        bd.angle = @global.CC_DEGREES_TO_RADIANS(rotation_p);

        b2FixtureDef fixtureDef = new b2FixtureDef();

        if (shape_ == TriggerShape.TSHAPE_CIRCLE)
        {
            b2CircleShape circle = new b2CircleShape();
            circle.m_radius = radius_;
            fixtureDef.shape = circle;
        }
        else
        {
            b2PolygonShape square = new b2PolygonShape();
            square.SetAsBox(width_ / 2.0f, height_ / 2.0f);
            fixtureDef.shape = square;
        }

        fixtureDef.userData = this;

        body_ = world.CreateBody(bd);
        b2Fixture fixture = body_.CreateFixture(fixtureDef);
        fixture.SetSensor(true);

        base.loadEntity();

        // Cleared after loading, so the first contact after a load or reload activates at once.
        timeAllowEnable_ = 0;

        return true;
    }

    /// <summary>
    /// Setting body_ to null makes setPosition, setRotation and setPose store their values without
    /// touching a destroyed body.
    /// </summary>
    public override void unloadEntity()
    {
        b2World world = @global.MANAGER.physics().world();

        if (body_ != null)
        {
            world.DestroyBody(body_);
            body_ = null;
        }

        base.unloadEntity();
    }

    /// <summary>
    /// Rebuilds the body so changes to shape, size or position take effect; does nothing while
    /// unloaded.
    /// </summary>
    public override void refreshEntity()
    {
        if (!loaded_)
        {
            return;
        }

        unloadEntity();
        loadEntity();

        base.refreshEntity();
    }

    /// <summary>
    /// Clears the cooldown, then stops and releases any valid distance-sound instance.
    /// </summary>
    public override void reset()
    {
        timeAllowEnable_ = 0;

		if (soundInstance_ != null && soundInstance_.isValid())
		{
			soundInstance_.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			soundInstance_.release();
		}

        base.reset();
    }

    public override bool deleteFromWorld(bool forced)
    {
        b2World world = @global.MANAGER.physics().world();

        if (body_ != null)
        {
            world.DestroyBody(body_);
        }

        return base.deleteFromWorld(forced);
    }

    public TriggerAction action()
    {
        return action_;
    }

    /// <summary>
    /// Values below 0.01, including zero and negatives, fall back to 100, so setWidth(0) gives 100.
    /// The body picks up the new size only after refreshEntity or a reload; setHeight and setRadius
    /// follow the same rule.
    /// </summary>
    public void setWidth(float width)
    {
        width_ = width;

        if (width_ < 0.01f)
        {
            width_ = 100;
        }
    }

    public void setHeight(float height)
    {
        height_ = height;

        if (height_ < 0.01f)
        {
            height_ = 100;
        }
    }

    public void setRadius(float radius)
    {
        radius_ = radius;

        if (radius_ < 0.01f)
        {
            radius_ = 100;
        }
    }

    /// <summary>
    /// Each non-null entity is also appended to objects_, which makes it a target of the list-based
    /// actions. A null only clears entity_.
    /// </summary>
    public void setEntity(object entity)
    {
        entity_ = entity;

        if (entity_ != null)
        {
            objects_.addObject(entity_);
        }
    }

    /// <summary>
    /// Replaces the whole list, including anything added through setEntity.
    /// </summary>
    public void setObjects(NSMutableArray objects)
    {
        objects_ = objects;
    }

    /// <summary>
    /// Stores the offset from the mounted object's start position to this trigger. setPose uses it
    /// to keep the trigger at the same spot relative to that object.
    /// </summary>
    public void setMountShift(CGPoint objectStartPos)
    {
        mountShift_ = NSObject.ccpSub(position_p, objectStartPos);
        currentMountShift_ = mountShift_;
    }

    /// <summary>
    /// Opacity is ignored here, and opacity() reports 0.
    /// </summary>
    public void setOpacity(float opacity)
    {
    }

    public float opacity()
    {
        return 0;
    }

    /// <summary>
    /// Places the body relative to the mounted object's pose: currentMountShift_ is rotated by
    /// -angle and added to pos. For example, a shift of (2, 0) with angle pi/2 gives an offset of
    /// (0, -2). The body angle is the negative of angle minus rotation_p in radians. Does nothing
    /// while unloaded.
    /// </summary>
    public void setPose(CGPoint pos, float angle)
    {
        if (body_ == null)
        {
            return;
        }

        CGPoint shiftRot = currentMountShift_;
        CGPoint p;
        p.x = (float)(shiftRot.x * Math.Cos(-angle) - shiftRot.y * Math.Sin(-angle));
        p.y = (float)(shiftRot.y * Math.Cos(-angle) + shiftRot.x * Math.Sin(-angle));

        CGPoint pos2 = NSObject.ccpAdd(pos, p);
        float angle2 = angle - @global.CC_DEGREES_TO_RADIANS(rotation_p);

        body_.SetTransform(ccpTob2Vector(pos2), -angle2);
    }
}
