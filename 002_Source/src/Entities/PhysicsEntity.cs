/// <summary>
/// Groups named child entities in objectList_ and moves them as a unit. The group's position,
/// rotation and scale live in its own fields. When loaded, a rotation or scale change is applied to
/// each sprite, trigger and physics-object child as a delta angle or ratio, using the group
/// position. setObjectList links each child back through GroupEntity and removeObject unlinks it.
/// The class also merges child boundaries, flips children in a fixed three-pass order, marks
/// sprites for ghost playback and holds prefab and definition names.
/// </summary>
public class PhysicsEntity : Entity
{
    protected string class_;					// phyisics entity definition (_D_EGG_CRATE_, _D_PLATFORM_...)
    protected bool ignoreOcclusion_;			// used for resetting occlusion check afterwards
    // To hold this entity objects
    protected NSMutableDictionary objectList_;
    protected string prefabName_;
    protected CGPoint position_p;
    protected float rotation_p;				// cocos2d rotation
    protected float scale_p;				// cocos2d scale
    protected float anchorY_;				// used by some avatars such as Wizard

    // New ghost system properties
    protected bool hasGhost_;
    protected bool isAlias_;

    protected GhostRecorder ghostRecorder_;
    // Property synthesization

    public string Definition
    {
        get { return definition(); }
        set { setDefinition(value); }
    }
    public string definition() { return class_; }
    public void setDefinition(string definition) { class_ = definition; }

    public bool IgnoreOcclusion
    {
        get { return ignoreOcclusion(); }
        set { setIgnoreOcclusion(value); }
    }
    public bool ignoreOcclusion() { return ignoreOcclusion_; }
    public void setIgnoreOcclusion(bool ignoreOcclusion) { ignoreOcclusion_ = ignoreOcclusion; }

    public NSMutableDictionary ObjectList
    {
        get { return objectList(); }
        set { setObjectList(value); }
    }
    public NSMutableDictionary objectList() { return objectList_; }

    /// <summary>
    /// These return the group's own fields, which setPosition, setRotation and setScale maintain.
    /// </summary>
    public override CGPoint position() { return position_p; }
    public override float rotation() { return rotation_p; }
    public override float scale() { return scale_p; }

    public string PrefabName
    {
        get { return prefabName(); }
        set { setPrefabName(value); }
    }
    public string prefabName() { return prefabName_; }
    public void setPrefabName(string prefabName) { prefabName_ = prefabName; }

    public bool HasGhost
    {
        get { return hasGhost(); }
        set { setHasGhost(value); }
    }
    public bool hasGhost() { return hasGhost_; }
    public void setHasGhost(bool hasGhost) { hasGhost_ = hasGhost; }

    public bool IsAlias
    {
        get { return isAlias(); }
        set { setIsAlias(value); }
    }
    public bool isAlias() { return isAlias_; }
    public void setIsAlias(bool isAlias) { isAlias_ = isAlias; }

    public float AnchorY
    {
        get { return anchorY(); }
        set { setAnchorY(value); }
    }
    public float anchorY() { return anchorY_; }
    public void setAnchorY(float anchorY) { anchorY_ = anchorY; }

    public override object init()
    {
        if (base.init() != null)
        {
            // isPrefab treats the empty prefab name as "not a prefab".
            class_ = "";
            ignoreOcclusion_ = false;
            prefabName_ = "";

            rotation_p = 0;
            // Starting at 1 keeps the first scale ratio meaningful. Example: setScale(2) gives a
            // factor of 2.
            scale_p = 1.0f;

            anchorY_ = 0;
        }
        return this;
    }
    /// <summary>
    /// The first child's boundary seeds boundary_ and each later one is merged in. With no
    /// children, boundary_ keeps its old value.
    /// </summary>
    public void calculateBoundaries()
    {
        // Calculate the list of objects
        System.Collections.Generic.IEnumerator<object> enumerator = objectList_.objectEnumerator();
        Entity e;
        int posCount = 0;
        while ((e = (Entity)enumerator.nextObject()) != null)
        {
            if (posCount == 0)
            {
                boundary_ = e.boundary();
            }
            else
            {
                boundary_ = Geometry.mergeCGSquare(e.Boundary, boundary_);
            }
            posCount++;
        }
    }
    /// <summary>
    /// Does nothing, and does not call base.update.
    /// </summary>
    public override void update(float dt) { } // called each frame to update the entity.
    public override bool loadEntity()
    {
        return base.loadEntity();
    }
    /// <summary>
    /// Reloads first, then lets the base class refresh.
    /// </summary>
    public override void refreshEntity()
    {
        loadEntity();
        base.refreshEntity();
    }

    /// <summary>
    /// Clears the child's link to the group and removes it under its current Name, so the key must
    /// still match that name.
    /// </summary>
    public void removeObject(Entity entity)
    {
        if (objectList_ != null)
        {
            entity.GroupEntity = null;
            objectList_.removeObjectForKey(entity.Name);
            if (objectList_.count() == 0)
                objectList_ = null;
        }
    }
    /// <summary>
    /// Moves the entry to newName; the value is stored under newName whatever the entity's own Name
    /// currently is.
    /// </summary>
    public void updateObjectName(string oldName, string newName, Entity @object)
    {
        objectList_.removeObjectForKey(oldName);
        objectList_.setValue(@object, newName);
    }
    public Entity getObjectByName(string name)
    {
        if (objectList_ != null)
        {
            return (Entity)objectList_.objectForKey(name);
        }

        return null;
    }

    public virtual void TriggerActivate(object trigger)
    {
        @global.CCLOG("Trigger activated!");
    }

    public virtual void TriggerDeactivate(object trigger)
    {
        @global.CCLOG("Trigger deactivated!");
    }

    /// <summary>
    /// Runs three passes. First, joints and physics objects record their pre-flip state. Next,
    /// every entity that is not a joint is flipped. Last, the joints are flipped, after the bodies
    /// they connect have moved.
    /// </summary>
    public override void flip(CGPoint center, CGPoint axis)
    {
        System.Collections.Generic.IEnumerator<object> enumerator = objectList_.objectEnumerator();
        Entity e;
        while ((e = (Entity)enumerator.nextObject()) != null)
        {
            if (ObjectRTTID.isKindOfClass(e, typeof(PhysicsJoint)) ||
                ObjectRTTID.isKindOfClass(e, typeof(PhysicsObject)))
            {
                e.prepareFlip();
            }
        }

        enumerator = objectList_.objectEnumerator();
        while ((e = (Entity)enumerator.nextObject()) != null)
        {
            if (!ObjectRTTID.isKindOfClass(e, typeof(PhysicsJoint)))
            {
                e.flip(center, axis);
            }
        }
        enumerator = objectList_.objectEnumerator();
        while ((e = (Entity)enumerator.nextObject()) != null)
        {
            if (e is PhysicsJoint)
            {
                e.flip(center, axis);
            }
        }
    }

    /// <summary>
    /// Replaces the list and points each child's GroupEntity at this group; entities from a
    /// previous list keep their old link.
    /// </summary>
    public void setObjectList(NSMutableDictionary objectList)
    {
        objectList_ = objectList;
        System.Collections.Generic.IEnumerator<object> enumerator = objectList_.objectEnumerator();
        Entity e;
        while ((e = (Entity)enumerator.nextObject()) != null)
        {
            e.GroupEntity = this;
        }
    }
    public bool isPrefab()
    {
        return !NSString.isEqualToString(prefabName_, "");
    }
    public override void setPosition(CGPoint position)
    {
        position_p = position;
    }
    /// <summary>
    /// The delta is taken before the field changes. When unloaded, only the field is updated and
    /// children do not move. Example: going from 30 to 45 gives a delta of 15, so each child is
    /// repositioned by APPLY_ROT from the group position and its own rotation grows by 15.
    /// </summary>
    public override void setRotation(float rotation)
    {
        float deltaRotation = rotation - rotation_p;
        rotation_p = rotation;
        // Update the transformation of the component entities
        if (loaded_)
        {
            System.Collections.Generic.IEnumerator<object> enumerator = objectList_.objectEnumerator();
            Entity e;
            while ((e = (Entity)enumerator.nextObject()) != null)
            {
                if (ObjectRTTID.isKindOfClass(e, typeof(Sprite)) || ObjectRTTID.isKindOfClass(e, typeof(Trigger)) || ObjectRTTID.isKindOfClass(e, typeof(PhysicsObject)))
                {
                    CGPoint cp = ((CCNode)e).position();
                    @global.APPLY_ROT(position_p, ref cp, deltaRotation);
                    ((CCNode)e).setPosition(cp);
                    ((CCNode)e).setRotation(deltaRotation + ((CCNode)e).rotation());
                }
            }
        }
    }
    public override void setScale(float scale)
    {
        // The ratio to the previous scale is what gets applied to children. Example: going from 2
        // to 3 multiplies each child's scale by 1.5; a previous scale of 0 makes the division give
        // infinity or NaN.
        float scaleFactor = scale / scale_p;
        scale_p = scale;
        if (loaded_)
        {
            System.Collections.Generic.IEnumerator<object> enumerator = objectList_.objectEnumerator();
            Entity e;
            while ((e = (Entity)enumerator.nextObject()) != null)
            {
                if (ObjectRTTID.isKindOfClass(e, typeof(Sprite)) || ObjectRTTID.isKindOfClass(e, typeof(Trigger)) || ObjectRTTID.isKindOfClass(e, typeof(PhysicsObject)))
                {
                    CGPoint cp = ((CCNode)e).position();
                    @global.APPLY_SCALE(position_p, ref cp, scaleFactor);
                    ((CCNode)e).setPosition(cp);
                    ((CCNode)e).setScale(((CCNode)e).scale() * scaleFactor);
                }
            }
        }
    }

    /// <summary>
    /// The recorder is also kept in ghostRecorder_.
    /// </summary>
    public virtual GhostRecorder createGhostRecorder()
    {
        ghostRecorder_ = (GhostRecorder)GhostRecorder.RecorderWithEntity(this);
        return ghostRecorder_;
    }

    // Signals the entity that a ghost has been created
    public void reloadGhost()
    {
        // Go through objects and turn on ghost flags
        System.Collections.Generic.IEnumerator<object> enumerator = objectList_.objectEnumerator();
        Entity object_e;
        while ((object_e = (Entity)enumerator.nextObject()) != null)
        {
            if (object_e is Sprite)
                ((Sprite)object_e).setHasGhost(true);
        }
    }

    // Overridable methods, linked here to keep this class independent from
    // PhysicsObject and Group.
    // Triggers use this method to set other physicsEntity member variables
    public virtual void copyRelevantProperties(PhysicsEntity entity) { }
    // For use with the Trigger class.
    public virtual void genericAction() { }
}
