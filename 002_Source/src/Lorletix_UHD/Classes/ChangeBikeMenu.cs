/*
 * A menu layer that shows the selected bike's frame and a button that opens the shop.
 * didLoadFromCCB registers the button, draws the current frame and starts the animateIn sequence.
 * selectBike loads the shop sheet and popup, adds it as a child, and disables buttons here and on
 * a MenuLayer parent. shopClosed re-enables them and redraws the frame with a pop-in. While on
 * stage, the layer takes touches itself and drives the button's selected, unselected and activate
 * states.
 */
using System;
using drarinia.CocosSharp;
using drarinia.CocosBuilder;

public class ChangeBikeMenu : MenuLayer
{
        protected CCLabelBMFont changeBikeText_;
        protected CCMenu bikeMenu_;
        protected MenuItem changeBikeMenuItem_;
        protected CCNode bikeFrameNode_;

        public MenuItem ChangeBikeMenuItem { get { return changeBikeMenuItem(); } set { setChangeBikeMenuItem(value); } }

        public MenuItem changeBikeMenuItem()
        {
            return changeBikeMenuItem_;
        }
        public void setChangeBikeMenuItem(MenuItem  changeBikeMenuItem)
        {
            changeBikeMenuItem_ = changeBikeMenuItem;
        }

        public CCNode BikeFrameNode { get { return bikeFrameNode(); } set { setBikeFrameNode(value); } }

        public CCNode bikeFrameNode()
        {
            return bikeFrameNode_;
        }
        public void setBikeFrameNode(CCNode  bikeFrameNode)
        {
            bikeFrameNode_ = bikeFrameNode;
        }

        public override void onEnter()
        {
            base.onEnter();
            // Priority -1001 is one below the scroller's -1000, so the dispatcher offers touches
            // here first. With swallowing on, touches this layer claims go no further.
            CocosExtensions.addTargetedDelegate(CocosExtensions.touchDispatcher(CCDirector.sharedDirector()), this, -1001, true);
        }

        public override void onExit()
        {
            base.onExit();
            // Removing on exit keeps the dispatcher from holding this layer once it leaves the
            // stage.
            CocosExtensions.touchDispatcher(CCDirector.sharedDirector()).removeDelegate(this);
        }

        public void didLoadFromCCB()
        {
            CocosExtensions.setAlignment(changeBikeText_, UITextAlignment.Center);
            // Doubles whatever scale the loaded file set.
            changeBikeText_.Scale = changeBikeText_.Scale * 2.0f;

            addButton(changeBikeMenuItem_);

            updateBikeFrame(false);

            // The CCB animation manager is expected in UserObject; the cast fails if anything else
            // is stored there.
            CCBAnimationManager animationManager = ((CCBAnimationManager)(UserObject));
            animationManager.runAnimationsForSequenceNamed("animateIn");
        }

        public void updateBikeFrame(bool animate)
        {
            // Clears the previous frame so only one bike sprite is shown.
            bikeFrameNode_.removeAllChildren();

            ContentConfig config = @global.GAMEDATA.contentConfig();
            BikeId selectedBike = config.selectedBike();

            CCSprite bikeFrame = CCSprite.spriteWithFile(config.getBikeFrameTexture(selectedBike));
            bikeFrameNode_.addChild(bikeFrame);

            if (animate)
            {
                // Pop-in from scale 1.5, transparent and rotated 25 degrees. CCSpawn runs the
                // scale, fade and rotation together over 0.3 s.
                bikeFrame.setScale(1.5f);
                bikeFrame.setOpacity((byte)0);
                bikeFrame.setRotation(25.0f);

                bikeFrame.runAction(CCSpawn.actions(CCScaleTo.actionWithDuration(0.3f, 1.0f),
                    CCFadeIn.actionWithDuration(0.3f),
                    CCRotateTo.actionWithDuration(0.3f, 0.0f)));
            }
            else
            {
                // Quiet variant: waits 0.1 s, then fades in over 0.1 s.
                bikeFrame.setOpacity((byte)0);
                bikeFrame.runAction(CCSequence.actions(CCDelayTime.actionWithDuration(0.1f), CCFadeIn.actionWithDuration(0.1f)));
            }
        }

        public void selectBike(System.Object target)
        {
            // Disable touches on lower layers
            if(ObjectRTTID.isKindOfClass(Parent, typeof(MenuLayer)))
            {
                ((MenuLayer)Parent).disableAllButtons();
            }

            // Load textures and sprites

            NSDate time = NSDate.date();

            CCSpriteFrameCache.sharedSpriteFrameCache().addSpriteFramesWithFile("ShopSheet_hd.plist");

            // Elapsed time is taken as timeIntervalSinceNow of the start date, which is negative
            // for a past date.
            double interval = time.timeIntervalSinceNow();
            @global.CCLOG("Load spritesheet time: %f", interval);

            time = NSDate.date();

            ShopPopup popup = (ShopPopup)CCBReader.nodeGraphFromFile("ShopMenu.ccbi");

            interval = time.timeIntervalSinceNow();
            @global.CCLOG("Load CCBi time: %f", interval);

            addChild(popup);

            popup.Target = this;

            // Own buttons are disabled too, so nothing beneath the popup reacts until shopClosed.
            disableAllButtons();
        }

        public void shopClosed()
        {
            // The parent receives enableAllButtons by selector, without the type check that
            // selectBike used.
            ObjectRTTID.performSelector(Parent, new SEL("enableAllButtons"));

            updateBikeFrame(true);

            enableAllButtons();
        }

        public bool containsTouch(UITouch touch)
        {
            CGPoint location = touch.locationInView(touch.view());
            location = CCDirector.sharedDirector().convertToGL(location);
            CGPoint local = changeBikeMenuItem_.convertToNodeSpace(location);

            // The initializer replaces the computed origin with zero, so the test covers (0,0) to
            // the item's content size in its own node space.
            return NSObject.CGRectContainsPoint(new CGRect
                (changeBikeMenuItem_.Position.x - changeBikeMenuItem_.ContentSize.width * changeBikeMenuItem_.AnchorPoint.x,
                 changeBikeMenuItem_.Position.y - changeBikeMenuItem_.ContentSize.height * changeBikeMenuItem_.AnchorPoint.y,
                 changeBikeMenuItem_.ContentSize.width,
                 changeBikeMenuItem_.ContentSize.height) { origin = CGPoint.Zero }, local);
        }

        public override bool ccTouchBegan(UITouch touch, UIEvent @event)
        {
            // Touches outside the button are left for other delegates.
            if (!containsTouch(touch)) return false;

            changeBikeMenuItem_.selected();

            return true;
        }

        public override void ccTouchEnded(UITouch touch, UIEvent @event)
        {
            // The button activates only if the touch ends inside it and is unselected either way,
            // so dragging off cancels the press.
            bool wasInside = containsTouch(touch);

            if (wasInside)
            {
                changeBikeMenuItem_.activate();
            }

            changeBikeMenuItem_.unselected();
        }

        public static ChangeBikeMenu node()
        {
            return ((ChangeBikeMenu)(new ChangeBikeMenu()).init());
        }
}
