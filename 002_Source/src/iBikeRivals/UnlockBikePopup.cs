/*
 * Popup layer whose label is scaled and centred once its CCB file is loaded. Closing removes it
 * from its parent, and the buy action only shows an alert.
 */
using Foundation;
using CoreGraphics;
using CrossUIKit;
using SharpKit.JavaScript;

public class UnlockBikePopup : CCLayer
{
	protected CCLabelBMFont buyItNowTTF_;
	
	//- (void)didLoadFromCCB
	public void didLoadFromCCB()
	{
		buyItNowTTF_.setScale(0.7f);
		buyItNowTTF_.setAlignment(UITextAlignment.Center);
	}
	
	
	//-(void)closeButtonPressed
	public void closeButtonPressed()
	{
		this.removeFromParentAndCleanup(true);
	}
	
	//-(void)clickBuyBike
	public void clickBuyBike()
	{
		UIAlertView alert = new UIAlertView().initWithTitle("Not Implemented!", "BUY!", null, "OK", null);
		alert.show();
	}
}
