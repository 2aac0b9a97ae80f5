/// <summary>
/// Enlarges the item by 1.1 while selected, then divides that back out when unselected.
/// </summary>
public class MenuItemImageScaler : CCMenuItemImage
{
	public override void selected()
	{
		setScale((scale())* 1.1f);
		base.selected();
	}
    
	public override void unselected()
	{
		setScale( (scale())*(1/1.1f));
		base.unselected();
	}
}
