/*
 * Pack selection menu built around a rotating wheel. Dragging turns nodeWheel_. After release the
 * wheel coasts on a decaying spin speed and then eases toward the center of whichever of three
 * 120-degree sectors it is in: 0 for trials, 120 for neon city, 240 for apocalypse. Entering a new
 * sector plays the old pack's leave animation. When that finishes, completedAnimationSequenceNamed
 * plays the enter animation for the newly selected pack. While a button reports itself selected
 * through the ButtonDelegate callbacks, the wheel stops moving, until a drag of more than 5 points
 * cancels the press. playPack records the pack and, behind a loading screen, hands off to the
 * level selection menu through delegate_.
 */
using System;



/// <summary>
/// Pack select.
/// </summary>
//----------------------------------------------------------------------
public class PackSelect : MenuLayer, CCBAnimationManagerDelegate, ButtonDelegate
{
    protected CCMenu menuPacks_;
    protected CCNode nodeWheel_;
    protected PackID selectedPackID;
    /// <summary>
    /// Its value doesn't gate update or the touch handlers; the wheel logic uses touching_,
    /// spinSpeed_ and selectedButton_.
    /// </summary>
    protected bool animating_;
    protected bool touching_;
    protected CGPoint lastPosition_;
    protected CGPoint beginPosition_;
    /// <summary>
    /// The degrees per frame subtracted from the wheel rotation; the sign gives the direction.
    /// </summary>
    protected float spinSpeed_;

    protected CCSprite spriteSplashBack_;
    protected CCSprite spriteArrow_;

    protected MenuItem menuItemBack_;

    protected CCNode nodeLava_;

    protected CCLayer hologram_;
    protected CCSprite planet_;

    protected XMenu xMenu_;

    protected MenuItem btnPlaySplash_;
	protected MenuItem bigAreaClick_;

    protected CCLabelTTF playTextTTF_;

    protected MenuItem selectedButton_;
	
    /// <summary>
    /// Static, so every PackSelect instance shares one frame counter for the planet flicker.
    /// </summary>
    private static int x = 0;

    public override object init ()
    {
        @global.CCLOG("INIT PACK SELECT");

        if(base.init() != null){
            // Touch is switched on so that the ccTouches handlers below receive input.
            this.setTouchEnabled(true);
        }
        return this;
    }

    public void didLoadFromCCB() {
        
        @global.CCLOG("Pack Menu didLoadFromCCB");

        CCBAnimationManager anim = (CCBAnimationManager)this.UserObject;
        // Registering as delegate makes the animation manager report finished sequences to
        // completedAnimationSequenceNamed.
        anim.Delegate = this;
        this.animateEnterCurrentPack (PackID.PACK_TRIALS);

        // schedule updater
        this.schedule (new SEL ("update"));

        this.planet_ = (CCSprite)this.hologram_.getChildByTag (1);
        
        // Cleanup is true, so the label's actions stop before it is re-parented onto the play
        // button.
        this.playTextTTF_.removeFromParentAndCleanup (true);
        this.btnPlaySplash_.addChild (playTextTTF_);
         
        this.bigAreaClick_.Delegate = this;
        this.btnPlaySplash_.Delegate = this;
        this.xMenu_.Delegate = this;

        this.bigAreaClick_.setContentSize(new CGSize (200, 200));
        
        if (!Device.isRetinaEnabled ()) {
            // On non-retina screens the tap area's position and scale are doubled to match the
            // layout.
            this.bigAreaClick_.Position = NSObject.ccpMult (this.bigAreaClick_.Position, 2.0f);
            this.bigAreaClick_.Scale *= 2;
        }
    }
    
    public override void update (float delta)
    {
		// The counter is checked before the increment: the first dim comes on the fifth frame,
		// then every fourth frame the planet drops to opacity 155 for one frame.
		if (PackSelect.x == 4) {
			planet_.setOpacity(155);
			PackSelect.x = 0;
		} else {
			planet_.setOpacity(255);
		}

		PackSelect.x++;

        // While a button is held, this return skips spinning, wrapping and snapping, but the
        // flicker above still runs.
        if(this.selectedButton_ != null)
            return;

        // The speed loses a twentieth each frame, for example 10, then 9.5, then 9.025.
        this.spinSpeed_-= (this.spinSpeed_ / 20);

        this.nodeWheel_.Rotation -= this.spinSpeed_;
        
        float rotation = this.nodeWheel_.Rotation;
        
        // A single correction keeps the rotation within 0 to 360. A value of exactly 360 is left
        // as it is.
        if(rotation > 360){
            this.nodeWheel_.Rotation = rotation - 360;
        }else if(rotation < 0){
            this.nodeWheel_.Rotation = rotation + 360;
        }
        
        rotation = this.nodeWheel_.Rotation;
        
        float falvo = 0;

        // The trials sector wraps around zero, so its target is 0 below 60 degrees and 360 from
        // 300 up; snapping then takes the short way, for example 350 heads to 360.
        if( rotation >= 300 || rotation < 60 ){
            
            if(rotation < 60)
                falvo = 0;
            else if( rotation >= 300 )
                falvo = 360;

            if( this.selectedPackID != 0) {
                // The leave animation is started here. The matching enter animation comes later,
                // from completedAnimationSequenceNamed.
                this.animateLeaveCurrentPack(this.selectedPackID);
                this.selectedPackID = PackID.PACK_TRIALS;
            }
        }
        else if( rotation >= 60 && rotation < 180 )
        {
            falvo = 120;
            
            if(this.selectedPackID != PackID.PACK_NEONCITY) {
                this.animateLeaveCurrentPack(this.selectedPackID);
                this.selectedPackID = PackID.PACK_NEONCITY;
            }
        }
        else 
        {
            falvo = 240;
            
            if(this.selectedPackID != PackID.PACK_APOCALYPSE) {
                this.animateLeaveCurrentPack(this.selectedPackID);
                this.selectedPackID = PackID.PACK_APOCALYPSE;
            }
        }
        
        // While a finger is down, the wheel follows the drag and does not snap.
        if (this.touching_)
            return;
        
        float multi = 20;
        
        // Moves a twentieth of the remaining distance each frame, for example from 100 toward 120
        // the first step reaches 101.
        this.nodeWheel_.Rotation += (falvo - this.nodeWheel_.Rotation) / multi;
    }


    public void animateLeaveCurrentPack(PackID pack) {
        CCBAnimationManager anim = (CCBAnimationManager)this.UserObject;
        
        string selAnimation = null;
        
        // Any pack not listed leaves selAnimation null, and no animation runs.
        switch(pack){
        case PackID.PACK_TRIALS:
            selAnimation = "LeavePack1"; break;
        case PackID.PACK_APOCALYPSE:
            selAnimation = "LeavePack2"; break;
        case PackID.PACK_NEONCITY:
            selAnimation = "LeavePack3";

            // Neon city also drives the hologram's own animation manager.
            CCBAnimationManager holo_anim = (CCBAnimationManager)this.hologram_.UserObject;
            holo_anim.runAnimationsForSequenceNamed("endHologram");
            break;
        }
        
        if(selAnimation != null)
            anim.runAnimationsForSequenceNamed(selAnimation);
    }

    public void animateEnterCurrentPack(PackID pack) {
        CCBAnimationManager anim = (CCBAnimationManager)this.UserObject;
        
        string selAnimation = null;
        
        switch(pack){
        case PackID.PACK_TRIALS:
            selAnimation = "EnterPack1"; break;
        case PackID.PACK_APOCALYPSE:
            selAnimation = "EnterPack2"; break;
        case PackID.PACK_NEONCITY:
            selAnimation = "EnterPack3";

            CCBAnimationManager holo_anim = (CCBAnimationManager)(this.hologram_.UserObject);
            holo_anim.runAnimationsForSequenceNamed("beginHologram");
        break;
        }
        
        if(selAnimation != null)
            anim.runAnimationsForSequenceNamed(selAnimation);
    }


    public void completedAnimationSequenceNamed(string name){
        
        @global.CCLOG ("Animation finished!: %@", name);
        // Only the first five characters are compared, so any sequence whose name starts with
        // "Leave" is matched.
        string leave = NSString.substringWithRange (name, new NSRange (0, 5));

        if (NSString.isEqualToString (leave, "Leave")) {
            // This uses the pack selected when the leave animation ends, which may differ from the
            // one selected when it began.
            this.animateEnterCurrentPack(this.selectedPackID);
        }

    }
    
    public override void ccTouchesBegan (NSSet touches, UIEvent @event)
    {
        this.touching_ = true;

        UITouch  touch = (UITouch)touches.anyObject();
        CGPoint location = touch.locationInView( touch.view());
        location = CCDirector.sharedDirector().convertToGL(location);
        this.lastPosition_ = this.beginPosition_ = location;
        // A new touch stops any coasting.
        this.spinSpeed_ = 0;
    }
    
    public override void ccTouchesMoved (NSSet touches, UIEvent @event)
    {
        UITouch  touch = (UITouch)touches.anyObject();
        CGPoint location = touch.locationInView( touch.view());
        location = CCDirector.sharedDirector().convertToGL(location);
        
        // Moves are scaled down by 6. Dragging 30 points to the right gives dx = -5, which turns
        // the wheel by +5, and the same value becomes the release momentum.
        float dx = (this.lastPosition_.x - location.x) / 6;

        if(this.selectedButton_ == null){  
            this.nodeWheel_.Rotation -= dx;
            // Only the last move's value carries over as momentum after the finger lifts.
            this.spinSpeed_ = dx;
        } else {
            this.spinSpeed_ = 0;
        }


        this.lastPosition_ = location;

        // Measured from where the touch began, so a press survives small jitter of up to 5 points.
        if(Math.Abs(this.beginPosition_.x - location.x) > 5 && this.selectedButton_ != null) {
            this.selectedButton_.deselect();
            this.selectedButton_ = null;
               
            // Applies the whole drag since the touch began in one step, so the wheel catches up
            // with the finger. For example, from 100 to 112 gives ddx = -2.
            float ddx = (this.beginPosition_.x - location.x) / 6;      
            this.nodeWheel_.Rotation -= ddx;
        }
    }
    
    public override void ccTouchesEnded (NSSet touches , UIEvent @event)
    {
        // Only the snapping resumes; spinSpeed_ keeps whatever the last move gave it.
        this.touching_ = false;
    }

    /// <summary>
    /// playPack1 to playPack3 switch menus at once, with no loading screen and no validClick check.
    /// </summary>
    public void playPack1() {
        @global.CCLOG ("Play Pack 1");
        
        @global.GAMEDATA.setCurrentPackByID (PackID.PACK_TRIALS);
        this.delegate_.unloadPackSelectionMenu();
        this.delegate_.loadLevelSelectionMenu();
    }

    public void playPack2() {
        @global.CCLOG ("Play Pack 2");
        
        @global.GAMEDATA.setCurrentPackByID (PackID.PACK_APOCALYPSE);
        this.delegate_.unloadPackSelectionMenu();
        this.delegate_.loadLevelSelectionMenu();
    }

    public void playPack3() {
        @global.CCLOG ("Play Pack 3");
        
        @global.GAMEDATA.setCurrentPackByID (PackID.PACK_NEONCITY);
        this.delegate_.unloadPackSelectionMenu();
        this.delegate_.loadLevelSelectionMenu();
    }


    public void playPack(object target) {
        // Returns early, without changing the pack, when the menu item reports an invalid click.
        if (!((MenuItem)target).validClick ()) {
            @global.CCLOG("Invalid click!");
            return;
        }

        @global.CCLOG("Play Pack %d", (int)this.selectedPackID + 1);

        @global.GAMEDATA.setCurrentPackByID (this.selectedPackID);

        LoadingScreen loadingScreen = LoadingScreen.node ();
        // Z-order 20 places the loading screen above the menu contents.
        this.addChild (loadingScreen, 20);

        // The handler is set before displayLoadingScreen is called. Once the screen is shown it
        // swaps the menus and then removes the loading screen.
        loadingScreen.LoadScreenDisplayedHandler = () => {
            this.delegate_.unloadPackSelectionMenu();
            this.delegate_.loadLevelSelectionMenu ();

            loadingScreen.removeFromParentAndCleanup (true);
        };

        loadingScreen.displayLoadingScreen ();
    }

    public void clickBack() {
        this.delegate_.unloadPackSelectionMenu();
        this.delegate_.loadMainMenu();
    }
    
    public void buttonClicked (CCMenuItem button)
    {
        @global.CCLOG("buttonClicked");
    }
    
    public void buttonSelected (CCMenuItem button)
    {
        @global.CCLOG("buttonSelected");
        
        // Storing the button freezes the wheel in update and ccTouchesMoved until it is unselected
        // or a drag cancels it.
        this.selectedButton_ = (MenuItem)button;
    }
    
    public void buttonUnselected (CCMenuItem button)
    {
        @global.CCLOG("buttonUnselected");
        
        this.selectedButton_ = null;
    }
    
    #region Memory management
    
    public override void willLeaveMenu ()
    {
        CCBAnimationManager anim = (CCBAnimationManager)this.UserObject;
        
        // Clears the animation delegate so that finished sequences no longer call back into this
        // layer once it has left the menu.
        anim.Delegate = null;
    }

    public override void dealloc()
    {
        @global.CCLOG("[Dealloc] PackSelect");
    }

    #endregion

    public new static PackSelect node()
    {
        return (PackSelect)new PackSelect().init();
    }
}
