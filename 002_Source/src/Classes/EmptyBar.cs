/*
 * A placeholder multiplayer bar that shows one line of text on a gray panel. initWithText stores
 * the text. load builds the panel and label and attaches the bar to a given parent, and unload
 * detaches it. loaded_ makes each call act only when it changes state. setY moves the whole bar
 * vertically.
 */
using System;
using drarinia.CocosSharp;

public class EmptyBar : CCLayer, MultiplayerBarProtocol
{
        protected int index_;
        protected Panel panel_;
        protected bool loaded_;
        protected CCLabelTTF textTTF_;
        protected string text_;

        public int Index { get { return index(); } set { setIndex(value); } }

        public int index()
        {
            return index_;
        }
        public void setIndex(int index)
        {
            index_ = index;
        }

        public bool Loaded { get { return loaded(); } }

        public bool loaded()
        {
            return loaded_;
        }

        public static System.Object EmptyBarWithText(string text)
        {
            return new EmptyBar().initWithText(text);
        }

        public virtual System.Object initWithText(string text)
        {
            // Fields are set only when the base init returns non-null; Index goes through the
            // property setter.
            if (base.init() != null)
            {
                loaded_ = false;
                Index = 0;
                text_ = text;
            }

            return this;
        }

        public bool load(CCNode parent)
        {
            CGSize screenSize = CCDirector.sharedDirector().winSize();

            // A second load without an unload returns false and builds nothing.
            if (loaded_)
            {
                return false;
            }

            loaded_ = true;

            float width = screenSize.width * 0.75f;

            // SIZE
            CGPoint barSize = new CGPoint(width, 85.0f);

            panel_ = (Panel)new Panel().init();
            // The frame is three quarters of the screen width by 85 high. The position set next is
            // half of each: (width / 2, -42.5).
            panel_.setFrameSize(new CGSize(barSize.x, barSize.y));

            // POSITION
            panel_.setPosition(new CGPoint(width / 2.0f, -42.5f));

            // COLOR
            panel_.setColor(new ccColor3B(68, 68, 68));
            // Dark gray at opacity 200 out of 255, so the panel is partly see-through.
            panel_.setOpacity(200);

            addChild(panel_);

            // Challenge name
            textTTF_ = CCLabelTTF.labelWithString(text_, "edo sz.ttf", 18.0f * Device.positionMultiplier(), new CGSize(400.0f, 50.0f), UITextAlignment.Center);
            textTTF_.setAnchorPoint(new CGPoint(0.5f, 0.5f));
            textTTF_.setVerticalAlignment(CCVerticalTextAlignment.Bottom);
            // The label is centered on the panel's position.
            textTTF_.Position = panel_.Position;
            addChild(textTTF_);

            // The bar adds itself to parent only after its own children exist.
            parent.addChild(this);
            
            return true;
        }

        public bool unload()
        {
            if (!loaded_)
            {
                return false;
            }

            loaded_ = false;

            // Detaches with cleanup. A later load rebuilds a new panel and label.
            CCNode_Extensions.removeFromParentAndCleanup((CCNode)this, true);

            return true;
        }

        public void setY(float y)
        {
            Position = new CGPoint(Position.x, y);
        }

        public void disable()
        {
        }

        public void enable()
        {
        }

        public override void dealloc()
        {
            @global.CCLOG("======================================= Empty Challenge deallocated =======================================");
        }

        public static EmptyBar node()
        {
            return ((EmptyBar)(new EmptyBar()).init());
        }
}
