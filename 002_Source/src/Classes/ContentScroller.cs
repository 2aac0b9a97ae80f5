/*
 * Shows a vertically scrollable list. Nodes passed to addToContent are stacked top-down inside an
 * inner content node, which touch drags move up and down and which springs back when released
 * beyond its rest range. After the items are added, contentChangesFinished must run to lift the
 * stack into view and to record the rest position that ccTouchEnded and the scroll-back methods
 * measure against. setContentSize caches the scroller's vertical bounds, which visit uses through
 * isNodeVisible to draw only the content children that overlap them. Touches arrive only between
 * enableTouch and disableTouch, and color and opacity cascade by multiplying with the parent's
 * displayed values.
 */
using System;
using drarinia.CocosSharp;

public class ContentScroller : CCNode, CCTouchOneByOneDelegate, CCRGBAProtocol
{
        protected bool dragging_;
        protected CGPoint lastPosition_;
        protected CGPoint beginPosition_;
        protected float scrollSpeed_;
        /// <summary>
        /// Y at which the next added item's top edge is placed. It starts at 0 and only decreases,
        /// since items stack downward.
        /// </summary>
        protected float lastStuffY_;
        protected CCNode content_;
        
        /// <summary>
        /// Vertical bounds of the scroller in its parent's coordinates. setContentSize caches them
        /// and isNodeVisible reads them.
        /// </summary>
        protected float _bottom;
        protected float _top;

        /// <summary>
        /// Content position recorded by contentChangesFinished. The scroll limits and scroll-back
        /// targets are offsets from its y.
        /// </summary>
        protected CGPoint restPosition_;

        // RGBA protocols ivars

        protected byte _displayedOpacity, _realOpacity;

        /// <summary>
        /// Real values are what setColor and setOpacity store. Displayed values are those
        /// multiplied with the parent's displayed values.
        /// </summary>
        protected ccColor3B _displayedColor, _realColor;

        protected bool _cascadeOpacity, _cascadeColor;

        // End RGBA protocols ivars

        public override System.Object init()
        {
            base.init();

            _cascadeColor = true;
            _cascadeOpacity = true;

            // The single inner node that holds all list items; moving it scrolls everything at
            // once.
            content_ = (CCNode)(new CCNode()).init();
            addChild(content_);

            resetContent();

            return this;
        }

        public void enableTouch()
        {
            // Registers at priority -1000 with swallowing on, so a touch this node claims in
            // ccTouchBegan is not passed to lower-priority delegates.
            CocosExtensions.addTargetedDelegate(CocosExtensions.touchDispatcher(CCDirector.sharedDirector()), this, -1000, true);
        }

        public void disableTouch()
        {
            CocosExtensions.touchDispatcher(CCDirector.sharedDirector()).removeDelegate(this);
        }

        public void removeFromParentAndCleanup(bool cleanup)
        {
            // Unregisters from the touch dispatcher before leaving the tree, so the node gets no
            // touches while detached.
            disableTouch();

            removeAllChildrenWithCleanup(true);

            base.__removeFromParentAndCleanup(cleanup);
        }

        public override void dealloc()
        {
            content_ = null;
        }

        public void addToContent(CCNode stuffToAdd)
        {
            // Anchor (0, 1) puts the item's top-left corner at (0, lastStuffY_), so each item
            // hangs below the previous one.
            stuffToAdd.AnchorPoint = new CGPoint(0.0f, 1.0f);
            stuffToAdd.Position = new CGPoint(0.0f, lastStuffY_);
            content_.addChild(stuffToAdd);
        
            // A gap of 15 divided by the content scale factor follows each item. For example, with
            // factor 1, items 100 high go at y 0, -115 and -230.
            float stuffHeight = stuffToAdd.ContentSize.height + 15.0f / @global.CC_CONTENT_SCALE_FACTOR();
            lastStuffY_ -= stuffHeight;
        
            // Width is taken from the most recent item, while height accumulates each item plus
            // its gap.
            content_.setContentSize(new CGSize(stuffToAdd.ContentSize.width, content_.ContentSize.height + stuffHeight));
        }

        public void resetContent()
        {
            // Width is kept, while height, position and the stacking cursor return to zero so
            // items can be rebuilt. restPosition_ stays unchanged until the next
            // contentChangesFinished.
            content_.removeAllChildrenWithCleanup(true);
            content_.Position = CGPoint.Zero;
            content_.setContentSize(new CGSize(content_.ContentSize.width, 0.0f));
            lastStuffY_ = 0.0f;
        }

        public override void setContentSize(CGSize contentSize)
        {
            base.setContentSize(contentSize);
        
            CGPoint position = Position;
            // Bottom edge in parent space, derived from Position and the anchor. These bounds
            // reflect Position at the time of this call and are not recomputed when the node moves
            // later.
            _bottom = position.y - ContentSize.height * AnchorPoint.y;
            _top = _bottom + ContentSize.height;
        }

        public void contentChangesFinished()
        {
            // Items sit at negative y below the content origin. Raising the content by the
            // scroller's height puts the first item's top at the scroller's top edge. Each call
            // shifts it again, so it belongs once, after the items are added.
            content_.Position = new CGPoint(content_.Position.x, content_.Position.y + ContentSize.height);

            restPosition_ = content_.Position;
        }

        public bool isNodeVisible(CCNode node)
        {
            // content_ is excluded because the test is for its children.
            if (node == content_)
            {
                return false;
            }

            // Sums positions only, ignoring scale, rotation and the anchor offsets of content_ and
            // the scroller, to get the node's y in the scroller's parent space.
            CGPoint nodePos = NSObject.ccpAdd(node.Position, NSObject.ccpAdd(content_.Position, Position));

            float nodeYBottom = nodePos.y - node.ContentSize.height * node.AnchorPoint.y;
            float nodeYTop = nodeYBottom + node.ContentSize.height;

            // Only vertical overlap is tested, and touching edges count as visible. For example,
            // with bounds 0..400, a node spanning 350..450 is visible.
            bool nodeVisible = (((_bottom <= nodeYTop) && (_top >= nodeYBottom)));

            return nodeVisible;
        }

        public void scrollBackToTop()
        {
            // Eases back to rest over 0.25 s with an overshoot. It is used when content is left
            // below rest.
            content_.runAction(CCEaseBackOut.actionWithAction(CCMoveTo.actionWithDuration(0.25f, new CGPoint(content_.Position.x, restPosition_.y))));
        }

        public void scrollBackToBottom()
        {
            // The target is rest plus the overflow height. For example, content 1000 high in a
            // 400-high view ends at rest + 600, showing the last items.
            content_.runAction(CCEaseBackOut.actionWithAction(CCMoveTo.actionWithDuration(0.25f, new CGPoint(content_.Position.x, restPosition_.y + content_.ContentSize.height - ContentSize.height))));
        }

        /// <summary>
        /// Replaces the normal traversal. It applies this node's transform, then content_'s
        /// transform by hand, and visits content_'s children directly so that those outside the
        /// scroller's bounds are skipped. The scroller's own child list is not walked here, so
        /// content_ is reached only through this code.
        /// </summary>
        public override void visit()
        {
            // quick return if not visible. children won't be drawn.
            if (!_visible)
            {
                return;
            }

            kmGLPushMatrix();

            if (_grid != null && _grid.Active)
            {
                _grid.beforeDraw();
            }

            transform();

            if (content_._children != null)
            {
                kmGLPushMatrix();

                content_.transform();
        
                // Children must be sorted by z order: the first loop stops at the first
                // non-negative z, and the second continues from that index.
                content_.sortAllChildren();
                NSMutableArray<CCNode> childList = content_._children;
        
                uint i = 0;

                // draw children zOrder < 0
                for (; i < childList.count(); i++)
                {
                    CCNode child = childList.objectAtIndex(i);

                    if (child.zOrder() >= 0)
                    {
                        break;
                    }
                    if (isNodeVisible(child))
                    {
                        child.visit();
                    }
                }

                // The scroller's own draw runs between the negative and non-negative z children,
                // inside content_'s transform.
                draw();

                // draw children zOrder >= 0
                for (; i < childList.count(); i++)
                {
                    CCNode child = childList.objectAtIndex(i);
                    if (isNodeVisible(child))
                    {
                        child.visit();
                    }
                }

                kmGLPopMatrix();
            }
            else
            {
                draw();
            }

            _orderOfArrival = 0;

            if (_grid != null && _grid.Active)
            {
                _grid.afterDraw(this);
            }

            kmGLPopMatrix();
        }

        public bool containsTouch(UITouch touch)
        {
            CGPoint location = touch.locationInView(touch.view());
            location = CCDirector.sharedDirector().convertToGL(location);
            CGPoint local = base.convertToNodeSpace(location);

            // The object initializer replaces the computed origin with zero, so the point is
            // tested against (0,0)-(width,height) in this node's local space.
            return NSObject.CGRectContainsPoint(new CGRect(Position.x - ContentSize.width * AnchorPoint.x, Position.y - ContentSize.height * AnchorPoint.y, ContentSize.width, ContentSize.height) { origin = CGPoint.Zero }, local);
        }

        public bool ccTouchBegan(UITouch touch, UIEvent @event)
        {
            // Returning false leaves touches outside the scroller to other delegates; only claimed
            // touches get the moved and ended calls.
            if (!containsTouch(touch)) return false;

            // Stops any running scroll-back so the drag starts from where the content currently
            // is.
            content_.stopAllActions();

            dragging_ = true;
        
            CGPoint location = touch.locationInView(touch.view());
            location = CCDirector.sharedDirector().convertToGL(location);
        
            lastPosition_ = location;
            beginPosition_ = location;
        
            scrollSpeed_ = 0.0f;

            return true;
        }

        public void ccTouchMoved(UITouch touch, UIEvent @event)
        {
            CGPoint location = touch.locationInView(touch.view());
            location = CCDirector.sharedDirector().convertToGL(location);
        
            // Previous y minus current y. Subtracting it makes the content follow the finger: a
            // move from y 300 to 320 gives -20 and raises the content by 20.
            float diff = lastPosition_.y - location.y;
        
            content_.Position = new CGPoint(content_.Position.x, content_.Position.y - diff);
            lastPosition_ = location;
        
            scrollSpeed_ = diff;
        }

        public void ccTouchEnded(UITouch touch, UIEvent @event)
        {
            dragging_ = false;

            // Overflow of content over the view. When the content is shorter, peek falls back to
            // the view height as the allowed upward travel. For example, content 1000 in a 400
            // view allows y from rest to rest + 600.
            int diff = (int)(content_.ContentSize.height - ContentSize.height);
            int peek = (int)(diff > 0 ? diff : ContentSize.height);

            // Below rest means dragged down past the first item, and above rest + peek means
            // dragged up past the end. Positions in between stay where they were released.
            if (content_.Position.y < restPosition_.y)
            {
                scrollBackToTop();
            }
            else
            {
                if (content_.Position.y > restPosition_.y + peek)
                {
                    scrollBackToBottom();
                }
            }
        }

        public byte opacity()
        {
            return _realOpacity;
        }

        public override byte displayedOpacity()
        {
            return _displayedOpacity;
        }

        public void setOpacity(byte opacity)
        {
            // Sets both the real and the displayed value. With cascading, the displayed value is
            // then recomputed from the parent's displayed opacity, or from 255 when the parent
            // lacks the RGBA protocol.
            _displayedOpacity = _realOpacity = opacity;
        
            if (_cascadeOpacity)
            {
                byte parentOpacity = 255;

                if (_parent is CCRGBAProtocol)
                {
                    parentOpacity = ((CCRGBAProtocol)_parent).displayedOpacity();
                }

                updateDisplayedOpacity(parentOpacity);
            }
        }

        public ccColor3B color()
        {
            return _realColor;
        }

        public override ccColor3B displayedColor()
        {
            return _displayedColor;
        }

        public void setColor(ccColor3B color)
        {
            // Same pattern as setOpacity, with white as the neutral parent color.
            _displayedColor = _realColor = color;

            if (_cascadeColor)
            {
                ccColor3B parentColor = ccColor3B.ccWHITE;

                if (_parent is CCRGBAProtocol)
                {
                    parentColor = ((CCRGBAProtocol)_parent).displayedColor();
                }

                updateDisplayedColor(parentColor);
            }
        }

        public override void updateDisplayedOpacity(byte parentOpacity)
        {
            // Scales by the parent's fraction and truncates: real 200 with parent 128 gives 100.
            _displayedOpacity = (byte)(_realOpacity * parentOpacity / 255.0f);

            if (_cascadeOpacity)
            {
                // Copies the child list and forwards the new displayed opacity to each direct
                // child that implements the RGBA protocol. The cascade stops at children that do
                // not.
                CCNode[] pArrayData = _children.items.ToArray();
                uint count = (uint)_children.count();

                CCRGBAProtocol item;

                for (uint i = 0; i < count; i++)
                {
                    item = pArrayData[i] as CCRGBAProtocol;

                    if (item != null)
                    {
                        item.updateDisplayedOpacity(_displayedOpacity);
                    }
                }
            }
        }

        public override void updateDisplayedColor(ccColor3B parentColor)
        {
            // Each channel is scaled by the parent's channel over 255 and truncated: real 255 with
            // parent 128 gives 128.
            _displayedColor.r = (byte)(_realColor.r * parentColor.r / 255.0f);
            _displayedColor.g = (byte)(_realColor.g * parentColor.g / 255.0f);
            _displayedColor.b = (byte)(_realColor.b * parentColor.b / 255.0f);

            if (_cascadeColor)
            {
                for (uint index = 0; index < _children.count(); index++)
                {
                    CCNode item = _children.objectAtIndex(index);

                    CCRGBAProtocol itemRgbaProt = item as CCRGBAProtocol;

                    if (itemRgbaProt != null)
                    {
                        itemRgbaProt.updateDisplayedColor(_displayedColor);
                    }
                }
            }
        }

        public byte Opacity { get { return opacity(); } set { setOpacity(value); } }

        public ccColor3B Color { get { return color(); } set { setColor(value); } }

        public static ContentScroller node()
        {
            return ((ContentScroller)(new ContentScroller()).init());
        }
}
