/// <summary>
/// Holds named integer constants for actions, bitmap-font labels, menus and menu items, plus a
/// struct of four unsigned integers.
/// </summary>
public enum CCAction_enum0
{
	kCCActionTagInvalid = -1
}

public enum CCLabelBMFont_enum0
{
	kCCBMFontMaxChars = 2048
}

internal struct ABCDStruct
{
	public uint A;
	public uint B;
	public uint C;
	public uint D;
}

internal enum CCMenu_enum0
{
	kDefaultPadding = 5
}

internal enum CCMenuItem_enum0
{
	kCurrentItem = -1061138431
}

internal enum CCMenuItem_enum1
{
	kZoomActionTag = -1061138430
}
