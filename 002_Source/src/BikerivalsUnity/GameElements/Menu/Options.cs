/*
 * Options popup layer. Once its CocosBuilder layout is loaded, it adds the title, rescales the
 * dirt bands and labels for the display, and fades in crossed-out icons for music or sound that
 * are already off. The music, sound, Facebook and restore buttons change settings through the
 * global sound manager, game manager or transaction manager, and update the popup's own flags and
 * labels to match. isMuted_ and isMusicEnabled_ are read from the sound manager once at load and
 * then flipped locally on each toggle. close removes the popup and asks the object stored in
 * Target to re-enable its buttons.
 */
using System;

public class OptionsPopup : CCLayer
{
    public CCLayer dirtBandsNode_;
    protected CCSprite dirtBandLeft_;
    protected CCSprite dirtBandCenter_;
    protected CCSprite dirtBandRight_;

    protected CCSprite closeSprite_;
    protected BasicButton menuItemClose_;

    public CCSprite disabledMusicSprite_;
    public CCSprite disabledSoundSprite_;

    protected CCLabelBMFont restorePurchasesBMFont_;
    protected CCLabelBMFont facebookBMFont_;

    /// <summary>
    /// The object that opened the popup; close sends it enableAllButtons and then clears this
    /// reference.
    /// </summary>
    protected object target_;

    protected bool isMuted_;
    protected bool isMusicEnabled_;

    public CCNode pauseSpriteNode_;
    public CCLabelBMFont versionText_;

    public object Target {
        get {
            return target();
        }
        set {
            setTarget(value);
        }
    }

    public object target() {
        return (target_);
    }

    public void setTarget(object target) {
        target_ = target;
    }

    /// <summary>
    /// Runs after the CocosBuilder reader has filled the outlet fields, so every sprite and label
    /// used here must already be assigned.
    /// </summary>
    public void didLoadFromCCB() {
        CCSprite title = CCSprite.spriteWithFile("opt_title.png");

        pauseSpriteNode_.addChild(title);

        CGSize screenSize = Device.getScreenSize();
        // The scale is taken against a 960-point-wide reference. A 1920-wide screen gives 2, so
        // the dirt bands below are multiplied by 4, and a 480-wide screen gives 0.5, so they are
        // multiplied by 1.
        float resolutionScale = screenSize.width / 960;

        //fix the retina display
        if (!Device.isRetinaEnabled ()) {
            dirtBandLeft_.Scale /= 2;
            dirtBandRight_.Scale /= 2;
            dirtBandCenter_.Scale /= 2;
            // Non-retina displays halve the dirt bands and enlarge the labels by 2.5; retina
            // displays keep the bands and enlarge the labels by 2.0.
            restorePurchasesBMFont_.setScale (restorePurchasesBMFont_.scale () * 2.5f);
            facebookBMFont_.setScale (facebookBMFont_.scale () * 2.5f);
        }
        else {
            restorePurchasesBMFont_.setScale (restorePurchasesBMFont_.scale () * 2.0f);
            facebookBMFont_.setScale (facebookBMFont_.scale () * 2.0f);
        }


        restorePurchasesBMFont_.setAlignment (UITextAlignment.Center);
        // Detaches the label's parent node, with the label still inside it, from the scene;
        // passing false keeps their actions and schedules.
        restorePurchasesBMFont_.parent ().removeFromParentAndCleanup (false);

        facebookBMFont_.setAlignment (UITextAlignment.Center);
        facebookBMFont_.parent ().removeFromParentAndCleanup (false);
        
        dirtBandsNode_.Scale *= 2.0f * resolutionScale;

        this.isMuted_ = @global.MANAGER.soundManager ().isSFXMuted (); 
        if (this.isMuted_) {
            this.disabledSoundSprite_.setVisible (true);
            
            this.disabledSoundSprite_.setOpacity (0);
            // The icon starts fully transparent, waits 0.2 s and then fades in over 0.3 s; the
            // trailing null ends the action list.
            this.disabledSoundSprite_.runAction (CCSequence.actions (CCDelayTime.actionWithDuration (0.2f), CCFadeIn.actionWithDuration(0.3f), null));
        }


        this.isMusicEnabled_ = @global.MANAGER.soundManager ().enabledMusic (); 
        if (this.isMusicEnabled_ == false) {
            this.disabledMusicSprite_.setVisible (true);

            this.disabledMusicSprite_.setOpacity (0);
            this.disabledMusicSprite_.runAction (CCSequence.actions (CCDelayTime.actionWithDuration (0.2f), CCFadeIn.actionWithDuration(0.3f), null));
        }

        // The label shows Logout only while the multiplayer system reports a Facebook login.
        if(@global.GAMEMANAGER.multiplayerSystem ().loginState () == LoginState.LS_LOGGEDIN_FB)
            facebookBMFont_.setString ("Facebook\nLogout");
        else
            facebookBMFont_.setString ("Login With\nFacebook");
    }

    public void show() {
        
    }

    public void close() {
        @global.MANAGER.soundManager ().playSound ("/Menu/Click");
        // Cleanup is true, so this popup's actions and schedules stop as it leaves the scene.
        this.removeFromParentAndCleanup(true);
        
        if(target() != null){
            // The selector is sent by name, so the target must have an enableAllButtons method.
            ObjectRTTID.performSelector(target(), new SEL("enableAllButtons"));
            this.Target = null;
        }
    }

    public void musicToggleBtn() {

        isMusicEnabled_ = !isMusicEnabled_;
        // The crossed-out music icon is visible only while music is disabled, which is the
        // opposite sense to the sound icon below.
        this.disabledMusicSprite_.setVisible (!isMusicEnabled_);
                
        @global.MANAGER.soundManager ().setEnabledMusic (isMusicEnabled_);
        @global.MANAGER.soundManager ().playSound ("/Menu/Click");
    }
    
    public void soundToggleBtn() {

        isMuted_ = !this.isMuted_;
        // Here the flag means muted, so the icon shows when it is true.
        this.disabledSoundSprite_.setVisible (isMuted_);

        @global.MANAGER.soundManager ().setMuteSFX (isMuted_);
        @global.MANAGER.soundManager ().playSound ("/Menu/Click");

    }

    public void facebookBtn() {

        if(@global.GAMEMANAGER.multiplayerSystem ().loginState () == LoginState.LS_LOGGEDIN_FB){
            @global.GAMEMANAGER.facebookLogout();
            facebookBMFont_.setString ("Login With\nFacebook");
            return;
        }
        
        // This popup is passed as the login delegate. The label changes only in facebookDidLogin,
        // so a failed login leaves "Login With Facebook" in place.
        @global.GAMEMANAGER.facebookLogin (this);

    }

    public void facebookDidLogin(object obj){
        @global.CCLOG ("Facebook login success :)");
        facebookBMFont_.setString ("Facebook\nLogout");
    }

    public void facebookFailedLogin(object obj){
        @global.CCLOG ("Facebook login failed :(");
    }

    public void restoreBtn() {
                
        TransactionManager.restoreAllProducts ();
    }

    #region Memory management

    public override void dealloc ()
    {
        @global.CCLOG ("Deallocating options popup");

        pauseSpriteNode_.removeFromParentAndCleanup(true);

        // Releases the title texture that didLoadFromCCB loaded through spriteWithFile.
        CCTextureCache.sharedTextureCache().removeTextureForKey("opt_title.png");
    }
    #endregion

    public static new OptionsPopup node()
    {
        return (OptionsPopup) (new OptionsPopup().init());
    }
}
