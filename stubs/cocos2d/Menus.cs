// Stand-in for cocos2d's menus (CCMenu, CCMenuItem, CCMenuItemSprite, CCMenuItemImage): hit-testing and target + selector.
using System.Text;

// A layer of menu items; takes touches first (targeted, menu priority, swallowing) and tracks the item under the finger.
public class CCMenu : CCLayer
{
	public const int kCCMenuTouchPriority = -128;

	protected CCMenuItem selectedItem_;
	protected bool tracking_;

	public static CCMenu menuWithItems(CCMenuItem item, params object[] items)
	{
		return (CCMenu)new CCMenu().initWithItems(item, items != null ? items.GetEnumerator() : null);
	}

	public static new CCMenu node() { return (CCMenu)new CCMenu().init(); }

	public override object init() { return initWithItems(null, null); }

	// items follow the first one until a null
	public virtual object initWithItems(CCMenuItem item, System.Collections.IEnumerator items)
	{
		base.init();
		isTouchEnabled_ = true;
		CGSize s = CCDirector.sharedDirector().winSize();
		position_ = new CGPoint(s.width / 2, s.height / 2);
		if (item != null)
			addChild(item);
		while (item != null && items != null && items.MoveNext() && items.Current != null)
			addChild((CCMenuItem)items.Current);
		return this;
	}

	public override void registerWithTouchDispatcher() { CCTouchDispatcher.sharedDispatcher()._addHandler(this, kCCMenuTouchPriority, true, true); }

	public CCMenuItem itemForTouch(UITouch touch)
	{
		CGPoint location = CCDirector.sharedDirector().convertToGL(touch.locationInView(touch.view()));
		foreach (CCNode child in _children.items.ToArray()) {
			var item = child as CCMenuItem;
			if (item == null || !item._visible || !item.isEnabled())
				continue;
			CGPoint local = item.convertToNodeSpace(location);
			CGRect r = item.rect();
			r.origin = CGPoint.Zero;
			if (CGRectContainsPoint(r, local))
				return item;
		}
		return null;
	}

	public override bool ccTouchBegan(UITouch touch, UIEvent @event)
	{
		if (tracking_ || !_visible)
			return false;
		for (CCNode c = _parent; c != null; c = c._parent)
			if (!c._visible)
				return false;
		selectedItem_ = itemForTouch(touch);
		if (selectedItem_ == null)
			return false;
		selectedItem_.selected();
		tracking_ = true;
		return true;
	}

	public override void ccTouchMoved(UITouch touch, UIEvent @event)
	{
		CCMenuItem item = itemForTouch(touch);
		if (item == selectedItem_)
			return;
		if (selectedItem_ != null)
			selectedItem_.unselected();
		selectedItem_ = item;
		if (selectedItem_ != null)
			selectedItem_.selected();
	}

	public override void ccTouchEnded(UITouch touch, UIEvent @event)
	{
		tracking_ = false;
		if (selectedItem_ == null)
			return;
		CCMenuItem item = selectedItem_;
		selectedItem_ = null;
		item.unselected();
		item.activate();
	}

	public override void ccTouchCancelled(UITouch touch, UIEvent @event)
	{
		tracking_ = false;
		if (selectedItem_ != null)
			selectedItem_.unselected();
		selectedItem_ = null;
	}

	// leaving the stage drops the touch being tracked
	public override void onExit()
	{
		ccTouchCancelled(null, null);
		base.onExit();
	}
}

// Activating calls target.selector, with the item as argument when the method takes one.
public class CCMenuItem : CCNode
{
	protected object target_;
	protected SEL selector_;
	protected bool isEnabled_ = true, isSelected_;

	public override object init() { return initWithTarget(null, null); }

	public virtual object initWithTarget(object target, SEL selector)
	{
		base.init();
		anchorPoint_ = new CGPoint(0.5f, 0.5f);
		target_ = target;
		selector_ = selector;
		isEnabled_ = true;
		isSelected_ = false;
		return this;
	}

	public void setTarget(object target, SEL selector)
	{
		target_ = target;
		selector_ = selector;
	}

	public virtual void selected() { isSelected_ = true; }
	public virtual void unselected() { isSelected_ = false; }

	public virtual void activate()
	{
		if (isEnabled_ && target_ != null && selector_ != null)
			target_.performSelector(selector_, this);
	}

	public bool isEnabled() { return isEnabled_; }
	public virtual void setIsEnabled(bool enabled) { isEnabled_ = enabled; }
	public bool IsEnabled { get { return isEnabled(); } set { setIsEnabled(value); } }
	public bool IsSelected { get { return isSelected_; } }

	// the item's area in its parent's space
	public CGRect rect()
	{
		return new CGRect(position_.x - contentSize_.width * anchorPoint_.x, position_.y - contentSize_.height * anchorPoint_.y,
			contentSize_.width, contentSize_.height);
	}

	internal override void _describe(StringBuilder sb)
	{
		base._describe(sb);
		if (selector_ != null)
			sb.Append(" selector=").Append(selector_.FullName);
		if (!isEnabled_)
			sb.Append(" disabled");
	}
}

// An item drawn with one of three images (normal, selected, disabled), which are its children.
public class CCMenuItemSprite : CCMenuItem, CCRGBAProtocol
{
	protected CCNode normalImage_, selectedImage_, disabledImage_;

	public static CCMenuItemSprite itemFromNormalSprite(CCNode normal, CCNode selected, CCNode disabled, object target, SEL selector)
	{
		return (CCMenuItemSprite)new CCMenuItemSprite().initFromNormalSprite(normal, selected, disabled, target, selector);
	}

	public static CCMenuItemSprite itemWithNormalSprite(CCNode normal, CCNode selected, object target, SEL selector)
	{
		return itemFromNormalSprite(normal, selected, null, target, selector);
	}

	public virtual object initFromNormalSprite(CCNode normal, CCNode selected, CCNode disabled, object target, SEL selector)
	{
		initWithTarget(target, selector);
		setNormalImage(normal);
		setSelectedImage(selected);
		setDisabledImage(disabled);
		return this;
	}

	public object initWithNormalSprite(CCNode normal, CCNode selected, CCNode disabled, object target, SEL selector)
	{
		return initFromNormalSprite(normal, selected, disabled, target, selector);
	}

	CCNode replaceImage(CCNode old, CCNode image)
	{
		if (old != null)
			removeChild(old, true);
		if (image != null) {
			addChild(image);
			image.setAnchorPoint(CGPoint.Zero);
		}
		return image;
	}

	public void setNormalImage(CCNode image)
	{
		normalImage_ = replaceImage(normalImage_, image);
		if (image != null)
			setContentSize(image.contentSize());
		updateImagesVisibility();
	}
	public void setSelectedImage(CCNode image) { selectedImage_ = replaceImage(selectedImage_, image); updateImagesVisibility(); }
	public void setDisabledImage(CCNode image) { disabledImage_ = replaceImage(disabledImage_, image); updateImagesVisibility(); }

	void updateImagesVisibility()
	{
		CCNode shown = !isEnabled_ && disabledImage_ != null ? disabledImage_ : isSelected_ && isEnabled_ && selectedImage_ != null ? selectedImage_ : normalImage_;
		foreach (CCNode image in new[] { normalImage_, selectedImage_, disabledImage_ })
			if (image != null)
				image.setVisible(image == shown);
	}

	public override void selected() { base.selected(); updateImagesVisibility(); }
	public override void unselected() { base.unselected(); updateImagesVisibility(); }
	public override void setIsEnabled(bool enabled) { base.setIsEnabled(enabled); updateImagesVisibility(); }

	// colour and opacity are the images'
	public byte opacity() { return normalImage_ is CCRGBAProtocol ? ((CCRGBAProtocol)normalImage_).opacity() : (byte)255; }
	public void setOpacity(byte opacity)
	{
		foreach (CCNode image in new[] { normalImage_, selectedImage_, disabledImage_ })
			if (image is CCRGBAProtocol)
				((CCRGBAProtocol)image).setOpacity(opacity);
	}
	public byte Opacity { get { return opacity(); } set { setOpacity(value); } }
	public ccColor3B color() { return normalImage_ is CCRGBAProtocol ? ((CCRGBAProtocol)normalImage_).color() : ccColor3B.ccWHITE; }
	public void setColor(ccColor3B color)
	{
		foreach (CCNode image in new[] { normalImage_, selectedImage_, disabledImage_ })
			if (image is CCRGBAProtocol)
				((CCRGBAProtocol)image).setColor(color);
	}
	public ccColor3B Color { get { return color(); } set { setColor(value); } }
	public override byte displayedOpacity() { return opacity(); }
	public override ccColor3B displayedColor() { return color(); }
}

/// <summary>
/// This adds nothing in this stub; in cocos2d this class adds factories that load the normal,
/// selected and disabled images from image files.
/// </summary>
public class CCMenuItemImage : CCMenuItemSprite
{
}
