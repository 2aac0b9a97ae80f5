// Stand-in for cocos2d's value types, enums and protocols (ccTypes.h, CCProtocols.h, CCTouchDelegateProtocol.h).

public struct ccColor3B
{
	public byte r, g, b;

	public static readonly ccColor3B ccWHITE = new ccColor3B(255, 255, 255);
	public static readonly ccColor3B ccBLACK = new ccColor3B(0, 0, 0);
	public static readonly ccColor3B ccRED = new ccColor3B(255, 0, 0);

	public ccColor3B(byte r, byte g, byte b)
	{
		this.r = r;
		this.g = g;
		this.b = b;
	}
}

public struct ccColor4B
{
	public byte r, g, b, a;

	public ccColor4B(byte r, byte g, byte b, byte a)
	{
		this.r = r;
		this.g = g;
		this.b = b;
		this.a = a;
	}
}

public struct ccColor4F
{
	public float r, g, b, a;
}

public struct ccBlendFunc
{
	public int src, dst;

	public ccBlendFunc(int src, int dst)
	{
		this.src = src;
		this.dst = dst;
	}
}

public struct ccVertex3F
{
	public float x, y, z;
}

public struct ccTex2F
{
	public float u, v;
}

public struct ccV3F_C4B_T2F
{
	public ccVertex3F vertices;
	public ccColor4B colors;
	public ccTex2F texCoords;
}

public struct ccV3F_C4B_T2F_Quad
{
	public ccV3F_C4B_T2F tl, bl, tr, br;
}

public enum ccDeviceOrientation
{
	/// <summary>
	/// Only the two landscape values exist here, numbered 0 and 1. Cocos2d also has portrait values
	/// and sets each to the matching UIDeviceOrientation value.
	/// </summary>
	kCCDeviceOrientationLandscapeLeft,
	kCCDeviceOrientationLandscapeRight,
}

public enum CCVerticalTextAlignment
{
	/// <summary>
	/// Cocos2d has a center value between these two, so Bottom there is 2, not 1.
	/// </summary>
	kCCVerticalTextAlignmentTop,
	kCCVerticalTextAlignmentBottom,
	UITextAlignmentTop = kCCVerticalTextAlignmentTop,
	Bottom = kCCVerticalTextAlignmentBottom,
	CCVerticalTextAlignmentBottom = kCCVerticalTextAlignmentBottom,
}

// touches delivered as a set (CCLayer's ccTouches*)
public interface CCStandardTouchDelegate
{
	void ccTouchesBegan(NSSet touches, UIEvent @event);
	void ccTouchesMoved(NSSet touches, UIEvent @event);
	void ccTouchesEnded(NSSet touches, UIEvent @event);
	void ccTouchesCancelled(NSSet touches, UIEvent @event);
}

public interface CCStandardTouchDelegate_optional
{
}

public interface CCDirectorDelegate
{
}
