//----------------------------------------------------------------------
// ScissorTestNode
//----------------------------------------------------------------------
public class ScissorTestNode : CCNode
{
    /// <summary>
    /// Clip rectangle in points, with its origin at the bottom-left; visit multiplies each part by
    /// the content scale factor to get the pixel rectangle passed to glScissor.
    /// </summary>
    protected CGRect _clipRect;

    public CGRect ClipRect {
        get {
            return clipRect();
        }
        set {
            setClipRect(value);
        }
    }

    public CGRect clipRect()
    {
        return _clipRect;
    }

    public void setClipRect(CGRect clipRect)
    {
        _clipRect = clipRect;
    }

    public static object scissorNodeWithNode(CCNode clipNode)
    {
        return new ScissorTestNode().initWithNode(clipNode);
    }

    public virtual object initWithNode(CCNode clipNode)
    {
        if(base.init() != null){
            this.setClipNode(clipNode);
        }
        return this;
    }

    public static object scissorNodeWithRect(CGRect clipRect)
    {
        return new ScissorTestNode().initWithRect(clipRect);
    }

    public virtual object initWithRect(CGRect clipRect)
    {
        if(base.init() != null){
            _clipRect = clipRect;
        }
        return this;
    }

    /// <summary>
    /// Takes a one-time copy of clipNode's current bounds: position (100,50), size 200x40 and
    /// anchor (0.5,0.5) give left 0, bottom 30, rect (0,30,200,40). Later moves or resizes of
    /// clipNode are not tracked.
    /// </summary>
    public void setClipNode(CCNode clipNode)
    {
        CGPoint position = clipNode.Position;
        float left = position.x - clipNode.ContentSize.width * clipNode.AnchorPoint.x;
        float bottom = position.y - clipNode.ContentSize.height * clipNode.AnchorPoint.y;

        _clipRect = new CGRect (left, bottom, clipNode.ContentSize.width, clipNode.ContentSize.height);
    }

    public override void visit()
    {
        // A hidden node returns before enabling scissoring, so neither it nor its children draw.
        if(!this.Visible)
            return;

        // With a scale of 2, the rect (0,30,200,40) becomes a scissor box of (0,60,400,80).
        float scale = CCDirector.sharedDirector().contentScaleFactor();
        NSObject.glEnable(gl.GL_SCISSOR_TEST);
        NSObject.glScissor(_clipRect.origin.x * scale, _clipRect.origin.y * scale, _clipRect.size.width * scale, _clipRect.size.height * scale);

        // Children draw while the scissor test is on, so only their pixels inside the clip
        // rectangle appear.
        base.visit();

        NSObject.glDisable(13);
    }

    /// <summary>
    /// Leaves the clip rectangle unset; assign ClipRect or call setClipNode before the node is
    /// drawn.
    /// </summary>
    public new static ScissorTestNode node()
    {
        return (ScissorTestNode) new ScissorTestNode().init();
    }
}

//----------------------------------------------------------------------
// PlayerScoreCell
//----------------------------------------------------------------------
public class PlayerScoreCell : ScissorTestNode
{
    protected CCNode _dummy;
    protected FriendPhoto friendPhoto_;
    protected Panel _panel;
    protected CCLabelBMFont _text;

    public void setupForPlayerName(string name, int pos, float time)
    {
    }

    public void setupForMyselfWithName(string name, int pos, float time)
    {
    }
}
