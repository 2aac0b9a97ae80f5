/*
 * Out-of-gas popup. It shows a countdown to the next gas bar and buttons to refill. It scales and
 * centers its three labels, registers for DID_FINISH_INAPP notifications, and refreshes the timer
 * label right away and then every 0.9 seconds. When a notification reports the refill product, it
 * calls the optional result block with true and removes itself. dealloc unregisters the observer.
 * watchVideo shows an alert and refills the tank immediately, with no purchase involved.
 */
using System;

public class OutOfGasPopup : CCLayer
{
    protected CCLabelBMFont instantRefillTTF_;
    protected CCLabelBMFont increaseGasTankTTF_;
    protected CCLabelBMFont askYourFriendsTTF_;
    
    protected CCLabelTTF timeLabel_;
    
    private System.Action<bool> block_;

	public void didLoadFromCCB() {
        ((CCNode)(this.instantRefillTTF_)).setScale(0.6f);
        this.instantRefillTTF_.setAlignment(UITextAlignment.Center);
        
        ((CCNode)(this.increaseGasTankTTF_)).setScale(0.6f);
        this.increaseGasTankTTF_.setAlignment(UITextAlignment.Center);
        
        ((CCNode)(this.askYourFriendsTTF_)).setScale(0.6f);
        this.askYourFriendsTTF_.setAlignment(UITextAlignment.Center);
        
        // Registration has to be undone in dealloc, where the observer is removed again.
        NSNotificationCenter.defaultCenter().addObserver(this, new SEL("inAppPurchased"), "DID_FINISH_INAPP", null);
        
        // This first call fills the label before the schedule's first 0.9-second tick.
        this.updateTimer();
        this.schedule(new SEL("updateTimer"), 0.9f);
    }

    public void updateTimer() {
        // Fills the %@ slot with the game data's remaining time for the next bar, passing false.
        this.timeLabel_.String = NSString.stringWithFormat("TIME UNTIL NEXT GAS BAR: %@",new object[]{@global.GAMEDATA.timeLeftForNextBar(false)});
    }

    public void closeButtonPressed() {
        this.removeFromParentAndCleanup(true);
    }

    public void setResBlock(System.Action<bool> block) {
        this.block_ = block;
    }

    public void askGas() {
        StdC._NYI();
    }

    public void watchVideo() {
        UIAlertView alert = new UIAlertView().initWithTitle("Oops!","Video ads are not implemented yet! Refilling for free.",null,"OK",null);
        alert.show();
        @global.GAMEDATA.refillTank();
    }

    public void instantRefill() {
        StdC._NYI();
    }

    public void inAppPurchased(NSNotification notificationData) {
        // Only a string object equal to the refill product identifier is handled; any other
        // purchase notification leaves the popup open.
        if(notificationData.@object() is string && NSString.isEqualToString((string)notificationData.@object(), "com.norronor.bikerivalsrefill")) {
            if(this.block_ != null) {
                this.block_(true);
            }

            this.removeFromParentAndCleanup(true);
        }
    }

    public override void dealloc () {
        NSNotificationCenter.defaultCenter().removeObserver(this);
    }

    public new static OutOfGasPopup node() {
        return (OutOfGasPopup) new OutOfGasPopup().init();
    }
}
