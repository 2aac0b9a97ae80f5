/// <summary>
/// Holds texture parameter fields and supplies extension methods that map cocos2d calls onto the
/// engine's own API. Director accessors return the shared touch dispatcher, the shared scheduler or
/// the OpenGL view. setZOrder reorders through the parent, and addTargetedDelegate registers a
/// handler directly. setTexParameters, setAlignment, setDisplayStats, setDelegate and
/// setEnableFallbackSuffixes have empty bodies, and the search-path calls report
/// not-yet-implemented.
/// </summary>
public class ccTexParams
{
	public int minFilter;
	public int magFilter;
	public int wrapS;
	public int wrapT;

	public ccTexParams ()
	{
	}
	
	public ccTexParams (int minFilter, int magFilter, int wrapS, int wrapT)
	{
	}
}

public static partial class CocosExtensions
{
    public static void setTexParameters(this CCTexture2D a, ref ccTexParams b) { }
	/// <summary>
	/// With a parent, the parent reorders the child; without one, the value is only stored in
	/// zOrder_.
	/// </summary>
	public static void setZOrder(this CCNode a, int b) { if (a._parent != null) a._parent.reorderChild(a, b); else a.zOrder_ = b; }
    
	public static void setAlignment(this CCLabelBMFont a, UITextAlignment b) {}
	
	// CCDirector

	public static CCTouchDispatcher touchDispatcher(this CCDirector a)
	{
		return CCTouchDispatcher.sharedDispatcher();
	}
	
	public static CCScheduler scheduler(this CCDirector a)

	{
		return CCScheduler.sharedScheduler();
	}
	
	// CCScheduler

	public static void setTimeScale(this CCScheduler a, float b)
	{
		a.timeScale_ = b;
	}
	
	// CCNode
	
	public static void schedule(this CCNode a, SEL b, float c, float d, float e)
	{
		// Only the selector and the first float reach schedule; the last two floats are dropped.
		a.schedule(b, c);
	}
	
	// CCColorLayer
	
	public static byte displayedOpacity(this CCColorLayer a)
	{
		return a.Opacity;
	}
	
	// CCDirector
	
	public static EAGLView view(this CCDirector a)
	{
		return a.OpenGLView;
	}

	// CCTouchDispatcher
	
	public static void addTargetedDelegate(this CCTouchDispatcher a, CCTouchOneByOneDelegate b, int c, bool d)
	{
		// Passes the three arguments on, followed by a fixed true.
		a._addHandler(b, c, d, true);
	}
	
	// CCFileUtils

	public static void setEnableFallbackSuffixes (this CCFileUtils a, bool b)
	{
	}

	public static NSArray searchPath (this CCFileUtils a)
	{
		StdC._NYI ();
		// Always returns a new empty array.
		return NSMutableArray.array ();
	}
	
	public static void setSearchPath (this CCFileUtils a, NSArray b)
	{
		StdC._NYI ();
	}
	
	/// <summary>
	/// Works on any object: an NSArray is indexed, and anything else, null included, yields null.
	/// </summary>
	public static object objectAtIndex (this object a, int b)
	{
		if (a is NSArray)
			return ((NSArray)a).objectAtIndex(b);
		return null;
	}
	
	public static void setView (this CCDirector a, EAGLView b)
	{
		a.setOpenGLView (b);
	}
	
	public static void setDisplayStats (this CCDirector a, bool b)
	{
	}

	public static void setDelegate(this CCDirector a, CCDirectorDelegate b)
	{
	}

}

// Classes

public class CCShaderCache
{
	/// <summary>
	/// Created eagerly; sharedShaderCache always returns this one object.
	/// </summary>
	static CCShaderCache instance = new CCShaderCache();
	internal static CCShaderCache sharedShaderCache ()
	{
		return instance;
	}

	/// <summary>
	/// The key is ignored and each call returns a new program.
	/// </summary>
	internal CCGLProgram programForKey (int i)
	{
		return new CCGLProgram ();
	}
}

public class CCGLProgram
{
	/// <summary>
	/// Never assigned in the shown code, so it stays 0.
	/// </summary>
	internal int Program;

	public void use()
	{
	}
	
    public void setUniformsForBuiltins ()
    {
    }
}
