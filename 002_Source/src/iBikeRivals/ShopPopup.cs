using System;
using CoreGraphics;
using Foundation;
using CrossUIKit;

/// <summary>
/// The three ButtonDelegate callbacks have empty bodies, so routing buttons to this popup triggers
/// no action.
/// </summary>
public class ShopPopup : CCLayer, ButtonDelegate
{
	public const float STAT_BAR_SPACE = 10.0f;
	
	protected CGSize s_;
	protected object target_;

	protected CCNode conditionsNode_;
	protected CCNode obj1Node_;
	protected CCNode obj2Node_;
	protected CCNode obj3Node_;

	protected CCSprite check1Sprite_;
	protected CCSprite check2Sprite_;
	protected CCSprite check3Sprite_;

	protected CCLabelBMFont objetive1BMFont_;
	protected CCLabelBMFont objetive2BMFont_;
	protected CCLabelBMFont objetive3BMFont_;
	protected CCLabelBMFont objectivesTitle_;

	protected CCLabelTTF topSpeedTTF_;
	protected CCLabelTTF accelTTF_;
	protected CCLabelTTF handlingTTF_;
	protected CCLabelTTF nitroTTF_;

	protected CCSprite statSpriteSpeed_;
	protected CCSprite statSpriteAccel_;
	protected CCSprite statSpriteHandling_;
	protected CCSprite statSpriteNitro_;

	// Array of shop items
	protected NSArray shopArray_;
	
	protected NSMutableArray bikeInfoArray_;

	// Index into the array of shop items, points to the item displayed in the middle
	protected int currentBike_;
	// Index into the array of bike IDs, points to the bike in the middle
	protected int selectedBikeId_;
	
	protected CCLabelTTF productTitle_;
	
	// Bike to display
	protected CCNode bikeNode_;

	// Bike to display
	protected CCSprite testBike_;

	// Current Bike offset from center
	protected float bikeOffset_;
	protected float bikeOffsetUsed_;

	// Number of bikes to display
	protected int bikeCount_;

	// Close Button
	protected BasicButton menuItemClose_;
	
	protected CCSprite spriteCross_;

	// Select Button
	protected MenuItem selectButton_;
	// Label of the Select Button
	protected CCLabelBMFont selectButtonBMFont_;

	// Shop UI buttons, the select and back button
	protected BasicButton selectedButton_;
	
	protected CCLabelTTF priceTagLabel_;
	protected CCSprite priceTagSprite_;

	// Used for scrolling
	protected CGPoint lastPosition_;
	protected CGPoint beginPosition;
	protected bool dragging_;
	protected float scrollSpeed_;

	// The menu used to swallow touches
	protected CCMenu menuSwallowTouches_;

	/// <summary>
	/// This public field is separate from the protected target_; assigning one leaves the other
	/// unchanged.
	/// </summary>
	public object Target;

	public void buttonClicked(CCMenuItem button)
	{
	}

	public void buttonSelected(CCMenuItem button)
	{
	}

	public void buttonUnselected(CCMenuItem button)
	{
	}

	/// <summary>
	/// ShopPopup does not override init, so this runs the CCLayer init only.
	/// </summary>
	public static ShopPopup node()
	{
		return (ShopPopup)new ShopPopup().init();
	}
}

/// <summary>
/// Holds per-bike display state. No accessors are exposed, so only this class and subclasses can
/// read these fields.
/// </summary>
public class BikeInfo : NSObject
{
	protected CCNode node_;
	protected float angle_;
	protected bool loading_;
}
