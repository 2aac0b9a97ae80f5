/// <summary>
/// Barrel that explodes when hit hard enough or when told to. PostSolve sums contact impulses, and
/// genericAction can also set willExplode_. The next update deactivates the barrel body, hides the
/// sprite through an action and asks game logic to explode at the barrel's position with damage_.
/// If playerContacts_ is above zero, it also posts a kill notification and marks the bike to
/// explode. exploded_ then blocks further triggers until reset. The explosion animation node is
/// taken from game logic at load and removed on unload.
/// </summary>
public class ExplosiveBarrel : PhysicsEntity, CCBAnimationManagerDelegate
{
    protected PhysicsObject barrelObject_;
    protected Sprite barrelSprite_;
    protected bool willExplode_;
    protected bool exploded_;
    protected int playerContacts_;
    protected int explosionZ_;
    protected float minPressure_;
    protected float damage_;
    protected CCNode explosionAnimationNode_;
    protected CCLabelBMFont explosionText_;


    #region WillExplode

    public bool WillExplode
    {
        get { return this.willExplode(); }
        set { this.setWillExplode(value); }
    }

    public bool willExplode()
    {
        return this.willExplode_;
    }

    public void setWillExplode(bool willExplode)
    {
        this.willExplode_ = willExplode;
    }

    #endregion

    #region MinPressure

    /// <summary>
    /// Threshold that PostSolve compares against the summed contact impulse; init sets it to 500.
    /// </summary>
    public float MinPressure
    {
        get { return this.minPressure(); }
        set { this.setMinPressure(value); }
    }

    public float minPressure()
    {
        return this.minPressure_;
    }

    public void setMinPressure(float minPressure)
    {
        this.minPressure_ = minPressure;
    }

    #endregion

    #region Damage

    /// <summary>
    /// Passed to explodeAt in update; init sets it to 1.
    /// </summary>
    public float Damage
    {
        get { return this.damage(); }
        set { this.setDamage(value); }
    }

    public float damage()
    {
        return this.damage_;
    }

    public void setDamage(float damage)
    {
        this.damage_ = damage;
    }

    #endregion

    #region ExplosionZ

    /// <summary>
    /// Z order applied to the explosion animation node in copyRelevantProperties; init sets it to
    /// 4.
    /// </summary>
    public int ExplosionZ
    {
        get { return this.explosionZ(); }
        set { this.setExplosionZ(value); }
    }

    public int explosionZ()
    {
        return this.explosionZ_;
    }

    public void setExplosionZ(int explosionZ)
    {
        this.explosionZ_ = explosionZ;
    }

    #endregion

    public override object init()
    {
        if (base.init() != null)
        {
            @global.CCLOG("Initializing ExplosiveBarrel!");

            this.exploded_ = false;
            this.willExplode_ = false;

            this.explosionAnimationNode_ = null;

            this.playerContacts_ = 0;

            this.minPressure_ = 500.0f;
            this.damage_ = 1.0f;
            this.explosionZ_ = 4;
        }

        return this;
    }

    /// <summary>
    /// Copies tuning only from another barrel; any other entity type is ignored. The animation
    /// node's z order is refreshed only if that node is already loaded.
    /// </summary>
    public override void copyRelevantProperties(PhysicsEntity entity)
    {
        if (!ObjectRTTID.isKindOfClass(entity, typeof(ExplosiveBarrel)))
        {
            return;
        }

        this.minPressure_ = ((ExplosiveBarrel)entity).minPressure();
        this.damage_ = ((ExplosiveBarrel)entity).damage();
        this.explosionZ_ = ((ExplosiveBarrel)entity).explosionZ();

        if (this.explosionAnimationNode_ != null)
        {
            this.explosionAnimationNode_.setZOrder(this.explosionZ_);
        }

    }

    /// <summary>
    /// barrelObject_ is dereferenced by update once an explosion is pending, while a missing sprite
    /// is only logged here and null-checked wherever it is used.
    /// </summary>
    public  void loadExplosiveBarrel()
    {
        this.barrelSprite_ = (Sprite) this.getObjectByName("barrelSprite");
        this.barrelObject_ = (PhysicsObject)this.getObjectByName("barrelObject");

        GameLogic gameLogic = @global.MANAGER.gameClass().GameLogic;

        this.explosionAnimationNode_ = gameLogic.loadExplosionAnimation();

        if (this.barrelSprite_ != null)
        {
            @global.CCLOG("Barrel sprite loaded %@!", this);
        }
        else
        {
            @global.CCLOG("Barrel sprite not found %@!", this);
        }
    }

    public override bool loadEntity()
    {
        this.loadExplosiveBarrel();

        bool ret = (base.loadEntity());


        return ret;
    }

    /// <summary>
    /// The node is detached from its parent before base unload, and the field is cleared either way
    /// so later calls see null.
    /// </summary>
    public override void unloadEntity()
    {    
        @global.CCLOG("Unload Barrel");

        if (this.explosionAnimationNode_ != null)
        {
            this.explosionAnimationNode_.removeFromParentAndCleanup(true);
        }

        this.explosionAnimationNode_ = null;

        base.unloadEntity();
    }

    /// <summary>
    /// Animation delegate callback. After the runExplosion sequence ends the animation node is
    /// hidden; other sequence names are ignored.
    /// </summary>
    public void completedAnimationSequenceNamed(string name)
    {
        if (NSString.isEqualToString(name, "runExplosion"))
        {
            this.explosionAnimationNode_.Visible = false;
        }
    }

    public void hideBarrel()
    {
        if (this.barrelSprite_ != null)
        {
            this.barrelSprite_.setSpriteVisible(false);
        }
    }

    /// <summary>
    /// Runs once per trigger: willExplode_ is cleared and exploded_ is set at the end, so later
    /// frames skip this block.
    /// </summary>
    public override void update(float dt)
    {
        if (this.willExplode_)
        {
            b2Body body = this.barrelObject_.body();
            b2Vec2 pos = this.barrelObject_.body().GetPosition();

            MotoXGame game = (MotoXGame)@global.MANAGER.GameClass;


            if (this.playerContacts_ > 0)
            {
                NSMutableArray pos2 = NSMutableArray.arrayWithObjects(NSNumber.numberWithFloat(pos.X), NSNumber.numberWithFloat(pos.Y), null);
                NSNotificationCenter.defaultCenter().postNotificationName("kill", pos2, null);
                Bike bike = game.moto();
                bike.setWillExplode(true);
            }

            // Body changes happen here rather than in PostSolve because Box2D locks the world
            // during its contact callbacks.
            body.SetActive(false);
            if (this.barrelSprite_ != null)
            {
                this.barrelSprite_.runAction(CCCallFunc.actionWithTarget(this, new SEL("hideBarrel")));
            }

            GameLogic gameLogic = game.gameLogic();
            gameLogic.explodeAt(pos, this.damage_, this.explosionAnimationNode_);

            this.willExplode_ = false;
            this.exploded_ = true;

        }
    }

    /// <summary>
    /// Counts contacts whose fixtureB user data is an entity tagged -1; update reads this count to
    /// decide whether to post kill. addContact and removeContact must come in pairs for the count
    /// to return to zero, and reset also zeroes it.
    /// </summary>
    public override void addContact(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB)
    {
        Entity entity = (Entity)(fixtureB.GetUserData());

        if (entity.tag() == -1)
        {
            this.playerContacts_++;
        }
    }

    public override void removeContact(b2Contact contact, b2Fixture fixtureA, b2Fixture fixtureB)
    {
        Entity entity = (Entity)(fixtureB.GetUserData());

        if (entity.tag() == -1)
        {
            this.playerContacts_--;
        }
    }

    /// <summary>
    /// Example: two manifold points with normal impulses 300 and 250 sum to 550, which is above the
    /// default 500, so willExplode_ is set. Each term is the length of the unit normal scaled by
    /// that point's impulse. Skipped once the barrel has exploded or an explosion is already
    /// pending.
    /// </summary>
    public override void PostSolve(b2Contact contact, b2ContactImpulse impulse)
    {
        if (this.exploded_ || this.willExplode_) return;

        int count = contact.GetManifold().pointCount;

        float maxPressure = 0.0f;
        b2Vec2 totalImpulse = new b2Vec2(0, 0);

        b2WorldManifold worldManifold = new b2WorldManifold();

        contact.GetWorldManifold(worldManifold);

        for (int i = 0; i < count; ++i)
        {
            b2Vec2 iv = worldManifold.normal * impulse.normalImpulses[i];
            totalImpulse += iv;

            maxPressure += iv.Length();
        }

        if (maxPressure > this.minPressure_)
        {
            this.willExplode_ = true;
        }
    }

    public override void rewind(int steps)
    {
    }

    public object duplicate()
    {
        return this;
    }

    /// <summary>
    /// Triggers an explosion from outside the contact path; ignored once exploded_ is set.
    /// </summary>
    public override void genericAction()
    {
        if (!this.exploded_)
        {
            
            this.willExplode_ = true;
        }
    }

    /// <summary>
    /// Lets the barrel explode again by showing the sprite and clearing both flags and the contact
    /// count.
    /// </summary>
    public override void reset()
    {
        if (this.barrelSprite_ != null)
        {
            this.barrelSprite_.setSpriteVisible(true);
        }
        
        this.exploded_ = false;
        this.willExplode_ = false;

        this.playerContacts_ = 0;

        if (this.explosionText_ != null)
        {
            this.explosionText_.removeFromParentAndCleanup(true);
        }
    }
}
