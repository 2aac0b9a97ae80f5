/// <summary>
/// A layer with fields for labels, sprites, a menu, condition nodes and flags, whose only behaviour
/// here is the node() factory that constructs and initializes an instance. No field is assigned in
/// this class, so after node() every reference is null and every bool is false.
/// </summary>
public class BikePanel : CCLayer
{
	public const float STAT_BAR_SPACE = 10f;

    protected object target_;

    protected CCLabelTTF bikeName_;
    protected CCLabelTTF bikeDescription_;
    protected string bikeNameString_;

    protected CCLabelBMFont selectButtonBMFont_;

    protected CCLabelTTF topSpeedTTF_;
    protected CCLabelTTF accelTTF_;
    protected CCLabelTTF handlingTTF_;
    protected CCLabelTTF nitroTTF_;

    protected BikeId bikeId_;
    protected string iapId_;

    protected CCNode bikeNode_;
    protected CCSprite bikeSprite_;

    protected string bikeImageFile_;

    protected bool loaded_;

    protected MenuItem selectButton_;
    protected XMenu selectMenu_;

    protected CCNode conditionsNode_;
    protected CCNode obj1Node_;
    protected CCNode obj2Node_;
    protected CCNode obj3Node_;

    /// <summary>
    /// Three parallel check sprites, matched with the three objective labels and obj nodes below.
    /// </summary>
    protected CCSprite check1Sprite_;
    protected CCSprite check2Sprite_;
    protected CCSprite check3Sprite_;

    protected CCLabelBMFont objetive1BMFont_;
    protected CCLabelBMFont objetive2BMFont_;
    protected CCLabelBMFont objetive3BMFont_;
    protected CCLabelBMFont objectivesTitle_;

    protected bool unlocked_;

    protected CCLabelTTF priceTagLabel_;
    protected CCSprite priceTagSprite_;

	public static BikePanel node()
	{
        // The cast relies on init() returning the instance itself.
        return (BikePanel)new BikePanel().init();
	}
}
