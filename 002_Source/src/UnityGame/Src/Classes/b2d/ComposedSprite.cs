/// <summary>
/// Keeps the named child sprites in objectList_ in step with one physics entity's depth and tint.
/// setZ moves every child by the change from the last group z, so the children keep their order
/// relative to each other. setColor tints all children and stores the color for color() and
/// copyRelevantProperties.
/// </summary>
public class ComposedSprite : PhysicsEntity
{
    protected int lastZ_;
    protected ccColor3B color_;

    public ccColor3B Color
    {
        get { return this.color(); }
        set { this.setColor(value); }
    }
    public ccColor3B color()
    {
        return this.color_;
    }

    public override object init()
    {
        if ((base.init())!=null)
        {
            @global.CCLOG("Initializing ComposedSprite!");

            this.lastZ_ = 0;
            this.color_ = ccColor3B.ccWHITE;
        }

        return this;
    }

    public override bool loadEntity()
    {
        @global.CCLOG("Load Composed Sprite... %@", this);

        return (base.loadEntity());
    }

    public override void unloadEntity()
    {
        base.unloadEntity();
    }

    /// <summary>
    /// Only another ComposedSprite is copied from. Its z and color go through setZ and setColor so
    /// the children are updated as well.
    /// </summary>
    public override void copyRelevantProperties(PhysicsEntity entity)
    {
        if (!ObjectRTTID.isKindOfClass(entity, typeof(ComposedSprite)))
        {
            return;
        }

        this.setZ(entity.z());
        this.setColor(((ComposedSprite)entity).color());
    }

    /// <summary>
    /// Example: with lastZ_ 0 and children at z 1 and 3, setZ(5) gives 6 and 8, and a later setZ(2)
    /// shifts them by -3 to 3 and 5. lastZ_ is written after the loop because the loop needs the
    /// old value. Each entry must be a Sprite or the cast throws.
    /// </summary>
    public override void setZ(int z)
    {
        if (this.objectList_ != null)
        {
            foreach (string name in this.objectList_)
            {
                Sprite sprite = (Sprite)this.objectList_.objectForKey(name);

                sprite.updateZ(sprite.z() + (z - this.lastZ_));
            }
        }

        this.lastZ_ = z;

        base.setZ(z);
    }

    public void setColor(ccColor3B color)
    {
        if (this.objectList_ != null)
        {
            foreach (string name in this.objectList_)
            {
                Sprite sprite = (Sprite)this.objectList_.objectForKey(name);

                sprite.setColor(color);
            }
        }

        this.color_ = color;
    }
}
