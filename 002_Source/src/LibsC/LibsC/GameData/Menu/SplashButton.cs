/*
 * A menu image item that scales itself to 1.1 while pressed and back to 1.0 when released,
 * applying the same scale to an optional attached sub-node before the base item handles the event.
 */
using cocos2d;


public class SplashButton : CCMenuItemImage
{
    protected CCNode subNode_;

    public CCNode SubNode
    {
        get { return (subNode()); }
        set { setSubNode(value); }
    }

    public CCNode subNode()
    {
        return subNode_;
    }

    public void setSubNode(CCNode subNode)
    {
        subNode_ = subNode;
    }

    public override void selected()
    {
        this.setScale(1.1f);
        if (SubNode != null)
        {
            SubNode.setScale(1.1f);
        }
        base.selected();
    }

    public override void unselected()
    {
        this.setScale(1.0f);
        if (SubNode != null)
        {
            SubNode.setScale(1.0f);
        }
        base.unselected();
    }
}
