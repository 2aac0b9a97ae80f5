/// <summary>
/// Keeps a target object behind the Target property, which wraps target and setTarget, and node
/// creates and initialises a panel. The button, menu, sprite and label fields are declared for
/// login choices, but no method here assigns them.
/// </summary>
public class LoginPanel : CCLayer
{
	
	
	
	protected object target_;
	protected Panel panel_;
	private LoadingScreen loadingScreen_;
	
	
	protected CCScale9Sprite btnLoginFB_;
	
	protected CCScale9Sprite btnLoginGuest_;
	
	protected CCMenu menuGuestLogin_;
	protected CCMenu menuFBLogin_;
	
	
	protected CCSprite guestHeadSprite_;
	protected CCSprite facebookFSprite_;
	
	
	protected CCLabelTTF bottomText_;
	protected CCLabelBMFont _guestLabel;
	protected CCLabelBMFont _fbLabel;
	
	
	
	public object Target
	{
		get { return target(); }
		set { setTarget(value); }
	}
	
	public object target()
	{
		return target_;
	}
	public void setTarget(object target)
	{
		
		target_ = target;
	}
	
	
	
	
	
	
	
	
	public static LoginPanel node()
	{
		return (LoginPanel)((LoginPanel)new LoginPanel()).init();
	}
}
