// Stand-in for cocos2d's node classes (CCNode, CCScene, CCLayer, CCLayerColor, CCCamera): a headless scene graph.
using System.Globalization;
using System.Linq;
using System.Text;

public class CCNode : NSObject
{
	// children sorted by z (equal z: order of arrival); never null
	protected internal NSMutableArray<CCNode> _children = new NSMutableArray<CCNode>();
	protected internal CCNode _parent;
	protected internal bool _visible = true;
	protected internal CCGridBase _grid;
	protected internal int _orderOfArrival;
	protected internal int zOrder_, tag_ = (int)CCNode_enum0.kCCNodeTagInvalid;
	protected internal bool isRunning_, ignoreAnchorPointForPosition_;
	protected CGPoint anchorPoint_;
	protected object userData_, userObject_;
	protected CCCamera camera_;

	public static CCNode node() { return (CCNode)new CCNode().init(); }

	// scenes and layers: the whole screen, placed by their corner
	protected object initScreenSized()
	{
		base.init();
		ignoreAnchorPointForPosition_ = true;
		anchorPoint_ = new CGPoint(0.5f, 0.5f);
		contentSize_ = CCDirector.sharedDirector().winSize();
		return this;
	}

	// ---- geometry

	public virtual CGPoint position() { return position_; }
	public virtual void setPosition(CGPoint position) { position_ = position; }
	public CGPoint Position { get { return position(); } set { setPosition(value); } }
	protected CGPoint position_;

	public virtual float rotation() { return rotation_; }
	public virtual void setRotation(float rotation) { rotation_ = rotation; }
	public float Rotation { get { return rotation(); } set { setRotation(value); } }
	protected float rotation_;

	public virtual float scale() { return scaleX_; }
	public virtual void setScale(float scale) { scaleX_ = scaleY_ = scale; }
	public virtual void setScaleX(float scaleX) { scaleX_ = scaleX; }
	public virtual void setScaleY(float scaleY) { scaleY_ = scaleY; }
	public float scaleX() { return scaleX_; }
	public float scaleY() { return scaleY_; }
	public float Scale { get { return scale(); } set { setScale(value); } }
	public float ScaleX { get { return scaleX(); } set { setScaleX(value); } }
	public float ScaleY { get { return scaleY(); } set { setScaleY(value); } }
	protected float scaleX_ = 1, scaleY_ = 1;

	public virtual void setVisible(bool visible) { _visible = visible; }
	public bool visible() { return _visible; }
	public bool Visible { get { return visible(); } set { setVisible(value); } }

	public virtual void setContentSize(CGSize contentSize) { contentSize_ = contentSize; }
	public CGSize contentSize() { return contentSize_; }
	public CGSize ContentSize { get { return contentSize(); } set { setContentSize(value); } }
	protected CGSize contentSize_;

	public virtual void setAnchorPoint(CGPoint anchorPoint) { anchorPoint_ = anchorPoint; }
	public CGPoint AnchorPoint { get { return anchorPoint_; } set { setAnchorPoint(value); } }
	public CGPoint anchorPointInPoints() { return new CGPoint(contentSize_.width * anchorPoint_.x, contentSize_.height * anchorPoint_.y); }

	public void setTag(int tag) { tag_ = tag; }
	public int Tag { get { return tag_; } set { setTag(value); } }
	public int zOrder() { return zOrder_; }

	public object userData() { return userData_; }
	public void setUserData(object data) { userData_ = data; }
	public object UserObject { get { return userObject_; } set { userObject_ = value; } }

	public CCNode parent() { return _parent; }
	public CCNode Parent { get { return parent(); } }
	public NSMutableArray<CCNode> children() { return _children; }
	public NSMutableArray<CCNode> Children { get { return children(); } }

	public CCCamera camera() { return camera_ ?? (camera_ = new CCCamera()); }

	// RGBA cascade hooks (the RGBA subclasses answer for real)
	public virtual ccColor3B displayedColor() { return ccColor3B.ccWHITE; }
	public virtual byte displayedOpacity() { return 255; }
	public virtual void updateDisplayedColor(ccColor3B parentColor) { }
	public virtual void updateDisplayedOpacity(byte parentOpacity) { }

	// ---- children

	public virtual object addChild(CCNode child) { return addChild(child, child.zOrder_, child.tag_); }
	public virtual object addChild(CCNode child, int z) { return addChild(child, z, child.tag_); }
	public virtual object addChild(CCNode child, int z, int tag)
	{
		// Nothing checks the child here; cocos2d asserts that the child is non-nil and has no
		// parent yet before adding it.
		child.tag_ = tag;
		insertChild(child, z);
		child._parent = this;
		if (isRunning_)
			child.onEnter();
		return this;
	}

	void insertChild(CCNode child, int z)
	{
		child.zOrder_ = z;
		int i = 0;
		while (i < _children.count() && _children.objectAtIndex(i).zOrder_ <= z)
			i++;
		_children.insertObject(child, i);
	}

	public void reorderChild(CCNode child, int z)
	{
		_children.removeObject(child);
		insertChild(child, z);
	}

	public void sortAllChildren()
	{
		_children.items = _children.items.OrderBy(c => c.zOrder_).ToList();
	}

	public CCNode getChildByTag(int tag)
	{
		foreach (CCNode child in _children)
			if (child.tag_ == tag)
				return child;
		return null;
	}

	public virtual void removeChild(CCNode child, bool cleanup)
	{
		if (child == null || !_children.containsObject(child))
			return;
		_children.removeObject(child);
		child._parent = null;
		if (isRunning_)
			child.onExit();
		if (cleanup)
			child.cleanup();
	}

	public virtual void removeAllChildrenWithCleanup(bool cleanup)
	{
		foreach (CCNode child in _children.items.ToArray())
			removeChild(child, cleanup);
	}

	public void removeFromParentAndCleanup(bool cleanup) { __removeFromParentAndCleanup(cleanup); }

	// the plain cocos behaviour, for game classes that hide removeFromParentAndCleanup
	public void __removeFromParentAndCleanup(bool cleanup)
	{
		if (_parent != null)
			_parent.removeChild(this, cleanup);
	}

	// the port ends a node's life here: cleanup deallocs it (once) unless the node opts out
	public bool hackDisableDeallocOnCleanup;
	bool deallocated_;

	public virtual void cleanup()
	{
		stopAllActions();
		unscheduleAllSelectors();
		foreach (CCNode child in _children.items.ToArray())
			child.cleanup();
		if (!hackDisableDeallocOnCleanup && !deallocated_) {
			deallocated_ = true;
			dealloc();
		}
	}

	// ---- stage (the scheduler and the actions skip nodes that are not running)

	public virtual void onEnter()
	{
		foreach (CCNode child in _children.items.ToArray())
			child.onEnter();
		isRunning_ = true;
	}

	public virtual void onExit()
	{
		isRunning_ = false;
		foreach (CCNode child in _children.items.ToArray())
			child.onExit();
	}

	// ---- scheduler and actions

	public void schedule(SEL selector) { schedule(selector, 0); }
	public void schedule(SEL selector, float interval) { CCScheduler.sharedScheduler().scheduleSelector(selector, this, interval); }
	public void unschedule(SEL selector) { CCScheduler.sharedScheduler().unscheduleSelector(selector, this); }
	public void scheduleUpdate() { CCScheduler.sharedScheduler().scheduleUpdateForTarget(this); }
	public void unscheduleAllSelectors() { CCScheduler.sharedScheduler().unscheduleAllForTarget(this); }

	public CCAction runAction(CCAction action) { CCActionManager.shared.addAction(action, this); return action; }
	public void stopAllActions() { CCActionManager.shared.removeAllActionsFromTarget(this); }
	public int numberOfRunningActions() { return CCActionManager.shared.numberOfRunningActionsInTarget(this); }

	// ---- transforms: x' = a x + c y + tx (points; rotation in degrees, clockwise)

	public CGAffineTransform nodeToParentTransform()
	{
		float r = -rotation_ * (float)System.Math.PI / 180f, cos = StdC.cosf(r), sin = StdC.sinf(r);
		float a = cos * scaleX_, b = sin * scaleX_, c = -sin * scaleY_, d = cos * scaleY_;
		CGPoint ap = anchorPointInPoints(), p = position_;
		if (ignoreAnchorPointForPosition_)
			p = ccpAdd(p, ap);
		return new CGAffineTransform(a, b, c, d, p.x - (a * ap.x + c * ap.y), p.y - (b * ap.x + d * ap.y));
	}

	public CGAffineTransform nodeToWorldTransform()
	{
		CGAffineTransform t = nodeToParentTransform();
		for (CCNode p = _parent; p != null; p = p._parent)
			t = t * p.nodeToParentTransform();
		return t;
	}

	public CGPoint convertToNodeSpace(CGPoint worldPoint) { return CGPointApplyAffineTransform(worldPoint, CGAffineTransformInvert(nodeToWorldTransform())); }
	public CGPoint convertToWorldSpace(CGPoint nodePoint) { return CGPointApplyAffineTransform(nodePoint, nodeToWorldTransform()); }

	// ---- drawing through the port's GL emulation

	public static void kmGLPushMatrix() { glPushMatrix(); }
	public static void kmGLPopMatrix() { glPopMatrix(); }

	public void transform()
	{
		CGPoint ap = anchorPointInPoints(), p = position_;
		if (ignoreAnchorPointForPosition_)
			p = ccpAdd(p, ap);
		glTranslatef(p.x, p.y, 0);
		if (rotation_ != 0)
			glRotatef(-rotation_, 0, 0, 1);
		if (scaleX_ != 1 || scaleY_ != 1)
			glScalef(scaleX_, scaleY_, 1);
		if (camera_ != null)
			camera_.locate();
		if (ap.x != 0 || ap.y != 0)
			glTranslatef(-ap.x, -ap.y, 0);
	}

	public virtual void draw() { }

	public virtual void visit()
	{
		if (!_visible)
			return;
		// _grid is never consulted here; cocos2d wraps an active grid's beforeDraw and afterDraw
		// around the node's transform and drawing.
		kmGLPushMatrix();
		transform();
		int i = 0;
		for (; i < _children.count() && _children.objectAtIndex(i).zOrder_ < 0; i++)
			_children.objectAtIndex(i).visit();
		draw();
		for (; i < _children.count(); i++)
			_children.objectAtIndex(i).visit();
		kmGLPopMatrix();
	}

	// ---- the `screen` printer's line for this node: class, world position, size (subclasses add theirs)

	internal virtual void _describe(StringBuilder sb)
	{
		CGPoint w = _parent != null ? _parent.convertToWorldSpace(position_) : position_;
		sb.Append(GetType().Name).Append(string.Format(CultureInfo.InvariantCulture, " pos=({0:0.#},{1:0.#}) size=({2:0.#}x{3:0.#})",
			w.x, w.y, contentSize_.width, contentSize_.height));
		if (tag_ != (int)CCNode_enum0.kCCNodeTagInvalid)
			sb.Append(" tag=").Append(tag_);
		if (scaleX_ != 1 || scaleY_ != 1)
			sb.Append(string.Format(CultureInfo.InvariantCulture, " scale=({0:0.##},{1:0.##})", scaleX_, scaleY_));
		if (rotation_ != 0)
			sb.Append(string.Format(CultureInfo.InvariantCulture, " rot={0:0.#}", rotation_));
	}

	internal static void _print(CCNode node, int depth, System.IO.TextWriter w)
	{
		if (!node._visible)
			return;
		var sb = new StringBuilder(new string(' ', 2 * depth));
		node._describe(sb);
		w.WriteLine(sb.ToString());
		foreach (CCNode child in node._children.items.ToArray())
			_print(child, depth + 1, w);
	}
}

public static class CCNode_Extensions
{
	public static void removeFromParentAndCleanup(CCNode node, bool cleanup) { node.__removeFromParentAndCleanup(cleanup); }
}

// Nobody sets a grid in this game; the type is here for the nodes that test for one.
public class CCGridBase : NSObject
{
	public bool Active;
	/// <summary>
	/// Both hooks do nothing in this stub; in cocos2d they capture the node's drawing into the
	/// grid's texture and draw it back through the grid.
	/// </summary>
	public void beforeDraw() { }
	public void afterDraw(CCNode target) { }
}

// A node's camera: eye/center/up; when placed anywhere but the default it looks at the node from the eye.
public class CCCamera : NSObject
{
	float eyeX_, eyeY_, eyeZ_ = 1, centerX_, centerY_, centerZ_, upX_, upY_ = 1, upZ_;

	public void setEyeX(float x, float y, float z) { eyeX_ = x; eyeY_ = y; eyeZ_ = z; }
	public void setCenterX(float x, float y, float z) { centerX_ = x; centerY_ = y; centerZ_ = z; }
	public void setUpX(float x, float y, float z) { upX_ = x; upY_ = y; upZ_ = z; }
	public void eyeX(out float x, out float y, out float z) { x = eyeX_; y = eyeY_; z = eyeZ_; }

	internal void locate()
	{
		gluLookAt(eyeX_, eyeY_, eyeZ_, centerX_, centerY_, centerZ_, upX_, upY_, upZ_);
	}
}

public class CCScene : CCNode
{
	public override object init() { return initScreenSized(); }

	public static new CCScene node() { return (CCScene)new CCScene().init(); }
}

public class CCLayer : CCNode, CCStandardTouchDelegate, CCTouchOneByOneDelegate
{
	protected bool isTouchEnabled_, isKeyboardEnabled_;

	public override object init() { return initScreenSized(); }

	public static new CCLayer node() { return (CCLayer)new CCLayer().init(); }

	public virtual void ccTouchesBegan(NSSet touches, UIEvent @event) { }
	public virtual void ccTouchesMoved(NSSet touches, UIEvent @event) { }
	public virtual void ccTouchesEnded(NSSet touches, UIEvent @event) { }
	public virtual void ccTouchesCancelled(NSSet touches, UIEvent @event) { }

	public virtual bool ccTouchBegan(UITouch touch, UIEvent @event) { return false; }
	public virtual void ccTouchMoved(UITouch touch, UIEvent @event) { }
	public virtual void ccTouchEnded(UITouch touch, UIEvent @event) { }
	public virtual void ccTouchCancelled(UITouch touch, UIEvent @event) { }

	public virtual bool ccKeyDown(NSEvent @event) { return false; }

	// standard delegate by default (menus and others register targeted)
	public virtual void registerWithTouchDispatcher() { CCTouchDispatcher.sharedDispatcher()._addHandler(this, 0, false, false); }

	public void setIsTouchEnabled(bool enabled)
	{
		if (isTouchEnabled_ == enabled)
			return;
		isTouchEnabled_ = enabled;
		if (isRunning_) {
			if (enabled)
				registerWithTouchDispatcher();
			else
				CCTouchDispatcher.sharedDispatcher().removeDelegate(this);
		}
	}
	public void setTouchEnabled(bool enabled) { setIsTouchEnabled(enabled); }
	public bool IsTouchEnabled { get { return isTouchEnabled_; } set { setIsTouchEnabled(value); } }
	public bool TouchEnabled { get { return isTouchEnabled_; } set { setIsTouchEnabled(value); } }

	public void setIsKeyboardEnabled(bool enabled)
	{
		isKeyboardEnabled_ = enabled;
		if (isRunning_)
			CCTouchDispatcher.sharedDispatcher()._setKeyboardDelegate(this, enabled);
	}

	public override void onEnter()
	{
		if (isTouchEnabled_)
			registerWithTouchDispatcher();
		if (isKeyboardEnabled_)
			CCTouchDispatcher.sharedDispatcher()._setKeyboardDelegate(this, true);
		base.onEnter();
	}

	public override void onExit()
	{
		if (isTouchEnabled_)
			CCTouchDispatcher.sharedDispatcher().removeDelegate(this);
		if (isKeyboardEnabled_)
			CCTouchDispatcher.sharedDispatcher()._setKeyboardDelegate(this, false);
		base.onExit();
	}
}

// A layer filled with one colour, drawn as an untextured quad.
public class CCLayerColor : CCLayer, CCRGBAProtocol
{
	protected ccColor3B color_;
	protected byte opacity_;

	public static CCLayerColor layerWithColor(ccColor4B color) { return (CCLayerColor)new CCLayerColor().initWithColor(color); }

	public override object init() { return initWithColor(new ccColor4B(0, 0, 0, 0)); }

	public virtual object initWithColor(ccColor4B color)
	{
		base.init();
		color_ = new ccColor3B(color.r, color.g, color.b);
		opacity_ = color.a;
		return this;
	}

	public ccColor3B color() { return color_; }
	public virtual void setColor(ccColor3B color) { color_ = color; }
	public ccColor3B Color { get { return color(); } set { setColor(value); } }
	public byte opacity() { return opacity_; }
	public virtual void setOpacity(byte opacity) { opacity_ = opacity; }
	public byte Opacity { get { return opacity(); } set { setOpacity(value); } }
	public override byte displayedOpacity() { return opacity_; }
	public override ccColor3B displayedColor() { return color_; }

	public override void draw()
	{
		var c = new ccColor4B(color_.r, color_.g, color_.b, opacity_);
		float w = contentSize_.width, h = contentSize_.height;
		var quad = new ccV3F_C4B_T2F_Quad();
		quad.bl.vertices.x = quad.tl.vertices.x = 0;
		quad.br.vertices.x = quad.tr.vertices.x = w;
		quad.bl.vertices.y = quad.br.vertices.y = 0;
		quad.tl.vertices.y = quad.tr.vertices.y = h;
		quad.bl.colors = quad.br.colors = quad.tl.colors = quad.tr.colors = c;
		glBindTexture(gl.GL_TEXTURE_2D, null);
		glCCQuadPointer(ref quad);
	}

	internal override void _describe(StringBuilder sb)
	{
		base._describe(sb);
		sb.Append(" color=(").Append(color_.r).Append(',').Append(color_.g).Append(',').Append(color_.b).Append(") opacity=").Append(opacity_);
	}
}

public class CCColorLayer : CCLayerColor
{
}
