/*
 * Runs a looping credits screen. didLoadFromCCB sets screen-dependent spacing and schedules
 * update, show builds a layer of fading-in text and images stacked downward, and update moves that
 * layer every frame. While a finger is down, drags shift a target y. Otherwise the target drifts
 * upward at a steady rate plus a decaying flick speed, and the layer eases halfway toward the
 * target each frame, wrapping to the other end when it passes either limit. close removes the
 * popup and re-enables buttons on Target.
 */
using System;
using drarinia.CocosSharp;
using drarinia.CocosBuilder;

public class CreditsPopup : CCLayer
{
        protected CGSize s_;

        protected float lineDistance_;

        /// <summary>
        /// Stacking cursor: the y for the next item inside scrollingLayer_, decreasing as items are
        /// added. update uses its final value to find the scroll end.
        /// </summary>
        protected float yTextPos_;
        protected CCLayer scrollingLayer_;
        protected bool touchingScreen_;
        protected System.Object target_;

        protected CGPoint lastPosition_;
        protected CGPoint touchLocation_;

        protected float scrollSpeed_;

        /// <summary>
        /// dstTextPos_ is where the layer heads and currentTextPos_ is where it is. Each frame
        /// current moves half the remaining gap: from 0 toward 100 it goes 50, then 75.
        /// </summary>
        protected float dstTextPos_;
        protected float currentTextPos_;
        protected float speedFix_;

        protected CCSprite closeSprite_;
        protected BasicButton menuItemClose_;

        public System.Object Target { get { return target(); } set { setTarget(value); } }

        public System.Object target()
        {
            return target_;
        }
        public void setTarget(System.Object target)
        {
            target_ = target;
        }

        public void didLoadFromCCB()
        {
            s_ = @global.MANAGER.getScreenSize();

            // the speed will be different on ihpone and ipad. so we fix it
            speedFix_ = Device.isRetinaEnabled() ? 0.5f : 1.0f;

            // Vertical gap between entries, scaled through Device.iPadYToThisDevice.
            lineDistance_ = Device.iPadYToThisDevice(40.0f);

            menuItemClose_.addImage(closeSprite_);

            yTextPos_ = 0.0f;
            dstTextPos_ = 0.0f;
            currentTextPos_ = 0.0f;

            // update runs every frame from here on and reads scrollingLayer_, which show creates
            // through buildScrollingText.
            schedule(new SEL("update"));
        }

        public void show()
        {
            buildScrollingText();
        }

        public void close()
        {
            // Target is read after the popup leaves the tree. It receives enableAllButtons and is
            // then cleared, so it is called once.
            CCNode_Extensions.removeFromParentAndCleanup((CCNode)this, true);

            if (Target != null)
            {
                ObjectRTTID.performSelector(Target, new SEL("enableAllButtons"));
                Target = null;
            }
        }

        public CCSprite addImage(string frameName)
        {
            CCSprite image = CCSprite.spriteWithSpriteFrameName(frameName);
            scrollingLayer_.addChild(image, 2);
            // Anchored at top center so the image hangs below the cursor. The cursor then drops by
            // the gap plus the texture height.
            image.setAnchorPoint(new CGPoint(0.5f, 1.0f));
            image.setPosition(new CGPoint(0.0f, yTextPos_));
            yTextPos_ -= lineDistance_ + image.textureRect().size.height;

            // Starts transparent and fades in over 0.3 s.
            image.Opacity = (byte)0;
            image.runAction(CCFadeIn.actionWithDuration(0.3f));

            return image;
        }

        public void addText(string text, ccColor3B color, float scale)
        {
            // Font size is 30 on retina and 40 otherwise, times scale: scale 0.9 without retina
            // gives 36.
            float h = 30.0f;

            if (!Device.isRetinaEnabled())
            {
                h = 40.0f;
            }

            h *= scale;

            // Uses a fixed 2000 by 70 box with bottom alignment. Unlike images, only lineDistance_
            // is subtracted afterwards, whatever the label's height.
            CCLabelTTF label = CCLabelTTF.labelWithString(text, "edo sz.ttf", h, new CGSize(2000.0f, 70.0f), UITextAlignment.Center);
            label.setVerticalAlignment(CCVerticalTextAlignment.Bottom);
            label.setColor(color);

            scrollingLayer_.addChild(label, 2);
            label.setPosition(new CGPoint(0.0f, yTextPos_));

            label.Opacity = (byte)0;
            label.runAction(CCFadeIn.actionWithDuration(0.3f));

            yTextPos_ -= lineDistance_;
        }

        public void addLine()
        {
            yTextPos_ -= lineDistance_;
        }

        public void buildScrollingText()
        {
            scrollingLayer_ = CCLayer.node();
            // Starts at screen center, but update overwrites the y with currentTextPos_ on the
            // next frame.
            scrollingLayer_.setPosition(new CGPoint(s_.width / 2.0f, s_.height / 2.0f));

            addChild(scrollingLayer_, 2);

            addText("- Developed by -", ccColor3B.ccWHITE, 1.0f);

            // Horizontal offset for the side-by-side images, halved on retina before device
            // scaling.
            float xDiff = Device.iPadXToThisDevice(250.0f / (Device.isRetinaEnabled() ? 2.0f : 1.0f));

            CCSprite profusionSprite = addImage("profusionArt.png");
            profusionSprite.Position = new CGPoint(-xDiff, profusionSprite.Position.y);

            // The second image sits at +xDiff beside the first, vertically centered on it.
            // Restoring the cursor cancels addImage's drop, so the pair takes one row.
            float tempTextPos = yTextPos_;
            CCSprite miniSprite = addImage("norronorArt.png");
            miniSprite.AnchorPoint = new CGPoint(0.5f, 0.5f);
            miniSprite.Position = new CGPoint(xDiff, profusionSprite.Position.y - profusionSprite.TextureRect.size.height / 2.0f);

            yTextPos_ = tempTextPos;

            addText("- BLA BLA BLA -", ccColor3B.ccWHITE, 1.0f);
            addText("TODO -", ccColor3B.ccWHITE, 0.9f);
        }

        public override void ccTouchesBegan(NSSet touches, UIEvent @event)
        {
            UITouch touch = (UITouch)((NSSet<System.Object>)touches).anyObject();
            CGPoint location = touch.locationInView(touch.view());
            // Stored in GL coordinates so moves compute deltas in the same space. Zeroing the
            // speed stops any earlier flick.
            lastPosition_ = CCDirector.sharedDirector().convertToGL(location);

            scrollSpeed_ = 0.0f;

            touchingScreen_ = true;
        }

        public override void ccTouchesMoved(NSSet touches, UIEvent @event)
        {
            UITouch touch = (UITouch)((NSSet<System.Object>)touches).anyObject();
            touchLocation_ = touch.locationInView(touch.view());
            touchLocation_ = CCDirector.sharedDirector().convertToGL(touchLocation_);
            CGPoint diff = NSObject.ccpSub(touchLocation_, lastPosition_);
            lastPosition_ = touchLocation_;

            // The last per-move delta is kept as the flick speed that update uses after release.
            scrollSpeed_ = diff.y;

            dstTextPos_ += scrollSpeed_;
        }

        public override void ccTouchesEnded(NSSet touches, UIEvent @event)
        {
            touchingScreen_ = false;
        }

        public void update(float dt)
        {
            // automatic scrolling when not touching the screen
            if (!touchingScreen_)
            {
                // The target becomes the layer's current y plus the flick speed plus a steady
                // upward drift, scaled by device and speedFix_.
                dstTextPos_ = scrollingLayer_.Position.y + scrollSpeed_ + Device.iPadYToThisDevice(2.5f) * speedFix_;
                // Speed shrinks by a twentieth each frame, so 20 becomes 19, then 18.05, and a
                // flick fades out.
                scrollSpeed_ -= scrollSpeed_ / 20.0f;
            }

            // move the text towards the destination
            currentTextPos_ += (dstTextPos_ - currentTextPos_) / 2.0f;
            scrollingLayer_.setPosition(new CGPoint(scrollingLayer_.Position.x, currentTextPos_));

            // yTextPos_ is negative after building, so the upper limit is the stacked height plus
            // the screen height. The lower limit is fixed at -80.
            float maxTextPos = -yTextPos_ + s_.height;
            float minTextPos = -80.0f;

            // looping the animation
            if (currentTextPos_ < minTextPos)
            {
                // Setting current and target together jumps straight to the other end instead of
                // easing across the range.
                currentTextPos_ = (dstTextPos_ = maxTextPos);
                scrollingLayer_.setPosition(new CGPoint(scrollingLayer_.Position.x, dstTextPos_));
            }
            else if (currentTextPos_ > maxTextPos)
            {
                currentTextPos_ = (dstTextPos_ = minTextPos);
                scrollingLayer_.setPosition(new CGPoint(scrollingLayer_.Position.x, dstTextPos_));
            }
        }

        public override void dealloc()
        {
            @global.CCLOG("Credits deallocating!");

            // Unloads the credits sprite frames and texture from the shared caches when the popup
            // is freed.
            CCSpriteFrameCache.sharedSpriteFrameCache().removeSpriteFramesFromFile("CreditsSheet.plist");
        
            CCTextureCache.sharedTextureCache().removeTextureForKey("CreditsSheet.png");
        }

        public static CreditsPopup node()
        {
            return ((CreditsPopup)(new CreditsPopup()).init());
        }
}
