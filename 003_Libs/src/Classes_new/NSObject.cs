/*
 * Gives C# code NS-, CG- and cocos2d-style helpers as members of one base class: point vector
 * math, parsing numbers out of strings into points, sizes and rects, 2D affine transforms,
 * reflection lookups for fields and types, localization settings, and an emulated GL matrix stack
 * drawn through Unity's immediate-mode GL. Subclasses inherit the instance hooks (init, dealloc,
 * description, isEqual) and can call the public static helpers without a class prefix. The static
 * constructor sets the culture fields first and then seeds the matrix stack with identity. The
 * matrix functions share the static stack array and top index, and those that change the top
 * matrix reapply it to Unity's GL. glBindTexture creates and activates a shared material, and
 * glCCQuadPointer's quads are drawn with it.
 */
#define TRACE

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using UnityEngine;

public class NSObject : id
{
    public const int kVK_Return = 36;
    public const int kVK_Space = 49;
    public const int kVK_Escape = 53;

    /// <summary>
    /// Threshold below which ccpAngle and ccpAngleSigned snap their result to exactly 0, absorbing
    /// float noise left by normalizing and by acos or atan2.
    /// </summary>
    private const float kCGPointEpsilon = (float) 1E-6;

    // Cocos2d things:
	public const ccDeviceOrientation CCDeviceOrientationLandscapeLeft = ccDeviceOrientation.kCCDeviceOrientationLandscapeLeft;
    public const ccDeviceOrientation CCDeviceOrientationLandscapeRight = ccDeviceOrientation.kCCDeviceOrientationLandscapeRight;

	/// <summary>
	/// ReadNextFloat uses this string to decide where a number continues, and numberCharsArray to
	/// find where it starts, so both must hold the same characters or the two scans disagree.
	/// </summary>
	private const string numberChars = "0123456789.-";

	public const string UIApplicationDidBecomeActiveNotification = "UIApplicationDidBecomeActiveNotification";
	public const string UIApplicationWillResignActiveNotification = "UIApplicationWillResignActiveNotification";
	public const string UIApplicationWillTerminateNotification = "UIApplicationWillTerminateNotification";
	public const string UIDeviceOrientationDidChangeNotification = "UIDeviceOrientationDidChangeNotification";
	public const UIUserInterfaceIdiom UIUserInterfaceIdiomPhone = UIUserInterfaceIdiom.UIUserInterfaceIdiomPhone;
	public const UIUserInterfaceIdiom UIUserInterfaceIdiomPad = UIUserInterfaceIdiom.UIUserInterfaceIdiomPad;
	public const NSSearchPathDirectory NSDocumentDirectory = NSSearchPathDirectory.NSDocumentDirectory;
	public const NSSearchPathDirectory NSCachesDirectory = NSSearchPathDirectory.NSCachesDirectory;
	public const NSSearchPathDomainMask NSUserDomainMask = NSSearchPathDomainMask.NSUserDomainMask;
	public const NSComparisonResult NSOrderedAscending = NSComparisonResult.NSOrderedAscending;
	public const NSComparisonResult NSOrderedSame = NSComparisonResult.NSOrderedSame;
	public const NSComparisonResult NSOrderedDescending = NSComparisonResult.NSOrderedDescending;
	public const int NSNotFound = -1;
	public const uint NSUIntegerMax = uint.MaxValue;
	public const uint NSUIntegerMin = 0;
	public const int NSIntegerMax = int.MaxValue;
	public const int NSIntegerMin = int.MinValue;
	public const int NSAtomicWrite = 123;
	public const NSStringEncoding NSUTF8StringEncoding = NSStringEncoding.NSUTF8StringEncoding;
	public const NSNumberFormatterStyle NSNumberFormatterDecimalStyle = NSNumberFormatterStyle.NSNumberFormatterDecimalStyle;
	public const string NSInvalidArgumentException = "NSInvalidArgumentException";
	public const string kEAGLColorFormatRGBA8 = "kEAGLColorFormatRGBA8";
	public const string kEAGLColorFormatRGB565 = "kEAGLColorFormatRGB565";

	/// <summary>
	/// Set only by dealloc and read back through _hackIsDisposed; nothing in this class clears it
	/// again.
	/// </summary>
	protected bool _isDisposed;

	public static NSMutableArray ccArrayNew(int capacity) { return NSMutableArray.arrayWithCapacity(capacity); }
	public static NSMutableArray<T> ccArrayNew<T>(int capacity) where T : class { return NSMutableArray<T>.arrayWithCapacity(capacity); }
	/// <summary>
	/// These two bodies are empty, so calls to them leave the array unchanged.
	/// </summary>
	public static void ccArrayFree<T>(NSArray<T> a) where T : class { }
	public static void ccArrayDoubleCapacity<T>(NSMutableArray<T> a) where T : class { }
	public static void ccArrayInsertObjectAtIndex<T>(NSMutableArray<T> a, T o, uint i) where T : class { a.insertObject(o, (int) i); }
	public static void ccArrayRemoveObjectAtIndex<T>(NSMutableArray<T> a, uint i) where T : class { a.removeObjectAtIndex((int) i); }
	/// <summary>
	/// A negative result from indexOfObject wraps in the default unchecked context, so -1 comes
	/// back as uint.MaxValue, the same value as NSUIntegerMax.
	/// </summary>
	public static uint ccArrayGetIndexOfObject<T>(NSMutableArray<T> a, T o) where T : class { return (uint) a.indexOfObject(o); }
	public static void ccArrayRemoveAllObjects<T>(NSMutableArray<T> a) where T : class { a.removeAllObjects(); }
	public static bool ccArrayContainsObject<T>(NSMutableArray<T> a, T o) where T : class { return a.containsObject(o); }
	public static void ccArrayAppendObject<T>(NSMutableArray<T> a, T o) where T : class { a.addObject(o); }

	public string cocos2dVersion() { return @global.cocos2dVersion(); }

	public static CGPoint ccpAdd(CGPoint a, CGPoint b) { return new CGPoint(a.x + b.x, a.y + b.y); }
	public static CGPoint ccpSub(CGPoint a, CGPoint b) { return new CGPoint(a.x - b.x, a.y - b.y); }
	public static CGPoint ccpMult(CGPoint a, float b) { return new CGPoint(a.x * b, a.y * b); }
	public static float ccpDot(CGPoint a, CGPoint b) { return a.x * b.x + a.y * b.y; }
	
	/// <summary>
	/// ccpLengthSQ below skips the square root, so compare squared lengths when only ordering
	/// matters.
	/// </summary>
	public static float ccpLength(CGPoint v) { return StdC.sqrtf(v.x * v.x + v.y * v.y); }
	public static float ccpLengthSQ(CGPoint v) { return v.x * v.x + v.y * v.y; }
	
	/// <summary>
	/// Divides by the length, so a zero vector gives 1/0 = infinity and each component becomes 0 *
	/// infinity = NaN.
	/// </summary>
	public static CGPoint ccpNormalize(CGPoint v) { return ccpMult(v, 1.0f / ccpLength(v)); }
	/// <summary>
	/// alpha 0 gives a and 1 gives b; e.g. a=(0,0), b=(10,4), alpha=0.25 gives (2.5,1); values
	/// outside 0..1 extrapolate along the line.
	/// </summary>
	public static CGPoint ccpLerp(CGPoint a, CGPoint b, float alpha) { return new CGPoint(a.x + alpha * (b.x - a.x), a.y + alpha * (b.y - a.y)); }
	
	public static float ccpDistance(CGPoint a, CGPoint b) { return ccpLength(ccpSub(a, b)); }
	
	public static CGPoint ccpNeg(CGPoint a) { return new CGPoint(-a.x, -a.y); }
	public static CGPoint ccpFromSize(CGSize a) { return new CGPoint(a.width, a.height); }
	
	/// <summary>
	/// Unsigned angle in radians, 0..pi, from acos of the dot of the unit vectors; e.g. (1,0) and
	/// (0,2) normalize to (1,0) and (0,1), the dot is 0 and the result is pi/2.
	/// </summary>
	public static float ccpAngle(CGPoint a, CGPoint b) {
		float result = StdC.acosf(ccpDot(ccpNormalize(a), ccpNormalize(b)));
		if (StdC.fabs(result) < kCGPointEpsilon)
			return 0.0f;
		return result;
	}
	
	public static float ccpAngleSigned(CGPoint a, CGPoint b) {
		CGPoint a2 = ccpNormalize(a);
		CGPoint b2 = ccpNormalize(b);
		// The cross term gives the sine and the dot gives the cosine, so atan2 returns -pi..pi,
		// positive when b lies counterclockwise from a with x right and y up; e.g. a=(1,0),
		// b=(0,1) gives pi/2, and swapping them gives -pi/2.
		float angle = StdC.atan2f(a2.x * b2.y - a2.y * b2.x, ccpDot(a2, b2));
		if (StdC.fabs(angle) < kCGPointEpsilon)
			return 0.0f;
		return angle;
	}
	
	/// <summary>
	/// Shifts v into pivot-relative coordinates, applies the 2D rotation matrix, then shifts back;
	/// e.g. v=(2,1), pivot=(1,1), angle=pi/2: r=(1,0) rotates to about (0,1), and the result is
	/// about (1,2).
	/// </summary>
	public static CGPoint ccpRotateByAngle(CGPoint v, CGPoint pivot, float angle) { 
		CGPoint r = ccpSub(v, pivot);
		// The old x is kept because r.x is overwritten before the r.y formula needs its previous
		// value.
		var x = r.x;
		var cosa = StdC.cosf(angle);
		var sina = StdC.sinf(angle);
		r.x = x * cosa - r.y * sina;
		r.y = x * sina + r.y * cosa;
		r = ccpAdd(r, pivot);
		return r;
	}
	
	public static CGPoint ccpForAngle(float a) { return new CGPoint(StdC.cosf(a), StdC.sinf(a)); }
	/// <summary>
	/// atan2 returns -pi..pi, so ccpToAngle(ccpForAngle(a)) gives back a only when a already lies
	/// in that range.
	/// </summary>
	public static float ccpToAngle(CGPoint v) { return StdC.atan2f(v.y, v.x); }
	
	/// <summary>
	/// Multiplies the points as complex numbers: v1 is rotated by v2's angle and scaled by v2's
	/// length; e.g. v1=(1,0), v2=(0,1) gives (0,1).
	/// </summary>
	public static CGPoint ccpRotate(CGPoint v1, CGPoint v2) { return new CGPoint(v1.x * v2.x - v1.y * v2.y, v1.x * v2.y + v1.y * v2.x); }
	/// <summary>
	/// Each axis is tested separately with a strict less-than, so a difference exactly equal to
	/// epsilon counts as unequal.
	/// </summary>
	public static bool ccpFuzzyEqual(CGPoint a, CGPoint b, float epsilon) {
		return System.Math.Abs(a.x - b.x) < epsilon && System.Math.Abs(a.y - b.y) < epsilon;
	}
	
	/// <summary>
	/// Scales v2 by dot(v1,v2)/|v2|^2; e.g. v1=(3,4), v2=(2,0) gives 6/4 = 1.5 times v2 = (3,0); a
	/// zero v2 divides by zero.
	/// </summary>
	public static CGPoint ccpProject(CGPoint v1, CGPoint v2) { return ccpMult(v2, ccpDot(v1, v2) / ccpDot(v2, v2)); }

	/// <summary>
	/// The drawing primitives have empty bodies and draw nothing.
	/// </summary>
	public static void ccDrawLine(CGPoint a, CGPoint b) { }
	public static void ccDrawPoint(CGPoint a) { }
	public static void ccDrawPoly(CGPoint[] a, int b, bool c) { }
	
	// NSObject things:
	public NSObject ()
	{
	}
	
	private static char[] numberCharsArray = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '.', '-' };
	
	// A utility mainly used for CGPointFromString and CGSizeFromString derivatives; takes a
	// string (or substring) of a given length, and parses for the next float, then returns it
	// and assigns the index after the last encountered point (so it can be called multiple
	// times to get the next segments.
	public static float ReadNextFloat(string text, ref int startIndex)
	{
		// Once a previous call found no number it leaves startIndex at -1, so every later call in
		// the same sequence returns 0 without scanning.
		if (startIndex < 0) {
			return 0;
		}
		startIndex = text.IndexOfAny(numberCharsArray, startIndex);
		if (startIndex < 0) {
			return 0;
		}
		
		int offset = 0;
		// The run is taken as is, so a run such as "1.2.3" or a lone "-" is passed whole and makes
		// Convert.ToSingle throw a FormatException.
		while ((startIndex + offset) < text.Length && numberChars.IndexOf(text[startIndex + offset]) >= 0) {
			++offset;
		}
		
		// The invariant culture keeps '.' as the decimal separator whatever CurrentCulture is set
		// to, matching numberChars.
		float value = System.Convert.ToSingle(text.Substring(startIndex, offset), System.Globalization.CultureInfo.InvariantCulture);
		
		// Leaves startIndex just past the number so the next call resumes there; e.g. "{3.5, -2}"
		// yields 3.5 with startIndex 4, then -2 with startIndex 8.
		startIndex = startIndex + offset;
		return value;
	}
	
	/// <summary>
	/// Reads the first two numbers in order, whatever brackets or separators surround them; a
	/// missing number reads as 0, so "{7}" gives (7, 0).
	/// </summary>
	public static CGPoint CGPointFromString(string text)
	{
		int i = 0;
		// C# evaluates arguments left to right, so the first number read becomes x and the second
		// becomes y.
		return new CGPoint(ReadNextFloat(text, ref i), ReadNextFloat(text, ref i));
	}
	
	public static CGSize CGSizeFromString(string text)
	{
		int i = 0;
		return new CGSize(ReadNextFloat(text, ref i), ReadNextFloat(text, ref i));
	}
	
	/// <summary>
	/// Reads four numbers in order, as x, y, width and height; e.g. "{{1,2},{3,4}}" gives origin
	/// (1,2) and size (3,4).
	/// </summary>
	public static CGRect CGRectFromString(string text)
	{
		int i = 0;
		return new CGRect(ReadNextFloat(text, ref i), ReadNextFloat(text, ref i),
		                  ReadNextFloat(text, ref i), ReadNextFloat(text, ref i));
	}
	
	/// <summary>
	/// Exact float comparison with no tolerance; ccpFuzzyEqual is the tolerant form for values
	/// produced by arithmetic.
	/// </summary>
	public static bool CGPointEqualToPoint(CGPoint a, CGPoint b)
	{
		return (a.x == b.x) && (a.y == b.y);
	}
	
	public static bool CGSizeEqualToSize(CGSize a, CGSize b)
	{
		return (a.width == b.width) && (a.height == b.height);
	}
	
	public static bool CGRectEqualToRect(CGRect a, CGRect b)
	{
		return CGPointEqualToPoint(a.origin, b.origin) && CGSizeEqualToSize(a.size, b.size);
	}
	
	public static bool CGRectContainsPoint(CGRect r, CGPoint p)
	{
		// per Apple docs, for rectangles with non-standard orientations, need to ensure origin is in lower left, but only for tests
		float minimumXInRect = System.Math.Min(r.origin.x, r.origin.x + r.size.width);
		// Both bounds are inclusive, and min/max handles negative sizes; e.g. origin x 10 with
		// width -4 spans 6..10, so x=6 and x=10 both count as inside.
		float maximumXInRect = System.Math.Max(r.origin.x, r.origin.x + r.size.width);
		
		// out of horizontal bounds?
		if (p.x < minimumXInRect || p.x > maximumXInRect) {
			return false;
		}
		
		float minimumYInRect = System.Math.Min(r.origin.y, r.origin.y + r.size.height);
		float maximumYInRect = System.Math.Max(r.origin.y, r.origin.y + r.size.height);
		
		// out of vertical bounds?
		if (p.y < minimumYInRect || p.y > maximumYInRect) {
			return false;
		}
		
		// point is within horizontal and vertical bounds, so it is also within the rectangle
		return true;
	}
	
	public static CGRect CGRectApplyAffineTransform(CGRect rect, CGAffineTransform transform)
	{
		// barebones test, as no transforms alter these values at the moment
		if (transform.a != 1.0f || transform.b != 0.0f || transform.c != 0.0f || transform.d != 1.0f)
		{
			StdC._NYI("CGRectApplyAffineTransform");
		}
		
		// Only tx and ty reach the result: they shift the origin, and the size is returned
		// unchanged; e.g. origin (1,2) with tx=5, ty=-1 gives (6,1).
		return new CGRect(rect.origin.x + transform.tx, rect.origin.y + transform.ty,
		                  rect.size.width, rect.size.height);
	}
	
	public static CGPoint CGPointApplyAffineTransform(CGPoint point, CGAffineTransform transform)
	{
		return CGPointApplyAffineTransform(point, ref transform);
	}
	
	public static CGPoint CGPointApplyAffineTransform(CGPoint point, ref CGAffineTransform transform)
	{
		// x' = col1.X*x + col1.Y*y + translation.X and y' = col2.X*x + col2.Y*y + translation.Y;
		// e.g. col1=(2,0), col2=(0,3), translation=(1,1) maps (4,5) to (9,16).
		CGPoint t = new CGPoint(
			transform.col1.X * point.x + transform.col1.Y * point.y + transform.translation.X,
			transform.col2.X * point.x + transform.col2.Y * point.y + transform.translation.Y);
		return t;
	}
	
	public static CGAffineTransform CGAffineTransformIdentity {
		get {
			// A new value is built on each read, so changing the returned transform never affects
			// later reads.
			return new CGAffineTransform(1, 0, 0, 1, 0, 0);
		}
	}
	
	public static CGAffineTransform CGAffineTransformMake(float a, float b, float c, float d, float tx, float ty)
	{
		return new CGAffineTransform(a, b, c, d, tx, ty);
	}
	
	public static CGAffineTransform CGAffineTransformTranslate(CGAffineTransform m, float x, float y)
	{
		CGPoint t;
		// The new translation is (x,y) pushed through all of m, its existing translation included,
		// while the linear entries go back in the same col1.X, col2.X, col1.Y, col2.Y order.
		t = NSObject.CGPointApplyAffineTransform(new CGPoint(x, y), ref m);
		CGAffineTransform r = new CGAffineTransform(m.col1.X, m.col2.X, m.col1.Y, m.col2.Y, t.x, t.y);
		return r;
	}
	
	public static CGAffineTransform CGAffineTransformRotate(CGAffineTransform m, float angleInRadians)
	{
		// StdC.cos and sin take radians; e.g. pi/2 gives entries of about (0,1,-1,0), and the
		// result is that rotation multiplied by m with the rotation on the left.
		float cos = StdC.cos(angleInRadians);
		float sin = StdC.sin(angleInRadians);
		CGAffineTransform result = new CGAffineTransform(cos, sin, -sin, cos, 0.0f, 0.0f);
		return result * m;
	}
	
	public static CGAffineTransform CGAffineTransformScale(CGAffineTransform m, float x, float y)
	{
		// The col1.X and col2.X entries are scaled by x and the col1.Y and col2.Y entries by y,
		// while the translation is copied unchanged.
		return new CGAffineTransform(x * m.col1.X, x * m.col2.X, y * m.col1.Y, y * m.col2.Y,
		                             m.translation.X, m.translation.Y);
	}
	
	public static CGAffineTransform CGAffineTransformInvert(CGAffineTransform m)
	{
		CGAffineTransform result;
		CGAffineTransformInvert(out result, ref m);
		return result;
	}
	
	// taken from: http://svn.boost.org/svn/boost/trunk/boost/numeric/ublas/matrix.hpp
	public static void CGAffineTransformInvert(out CGAffineTransform B, ref CGAffineTransform m)
	{
		// Inverts the 2x2 part through its determinant, then sets the translation to minus that
		// inverse applied to m's translation; e.g. a=d=2, b=c=0, translation (4,6) gives 0.5 on
		// the diagonal and translation (-2,-3), which maps (6,8) back to (1,1).
		B = new CGAffineTransform();
		
	    // cache the elements of m into clearly named variables
	    float a = m.col1.X;
	    float b = m.col2.X;
	    float c = m.col1.Y;
	    float d = m.col2.Y;
	    
	    // determinant
	    float determinant = a * d - b * c;
	    // A zero determinant is left at 0 rather than inverted, so every entry of B comes out zero
	    // instead of infinite.
	    if (determinant != 0)
	        determinant = 1.0f / determinant;

	    B.col1.X = determinant * d;
	    B.col2.X = -determinant * b;

	    B.col1.Y = -determinant * c;
	    B.col2.Y = determinant * a;
	
	    B.translation.X = -(B.col1.X * m.translation.X + B.col1.Y * m.translation.Y);
	    B.translation.Y = -(B.col2.X * m.translation.X + B.col2.Y * m.translation.Y);
	}
	
	public static CGAffineTransform CGAffineTransformConcat(CGAffineTransform m, CGAffineTransform m2)
	{
		// Delegates to the * operator with m on the left, so that operator decides which transform
		// applies first.
		return m * m2;
	}
	
	public static void CGAffineToGL(ref CGAffineTransform t, out Microsoft.Xna.Framework.Matrix m)
	{
		// Places the 2D transform into a 4x4 XNA matrix with z passing through unchanged: the
		// linear entries fill the top-left 2x2 and the translation sits in the fourth row, the
		// row-vector layout that XNA matrices use.
		m = new Microsoft.Xna.Framework.Matrix(t.col1.X, t.col2.X, 0, 0,
			t.col1.Y, t.col2.Y, 0, 0,
			0,        0,        1, 0,
			t.translation.X, t.translation.Y, 0, 1);
	}
	
	public static int glGetUniformLocation(int a, string b)
	{
		return 0;
	}

	public Ivar class_getInstanceVariable (Type type, string name)
	{
		// DeclaredOnly restricts the search to fields declared on type itself, so inherited fields
		// are not found and the result is null.
		FieldInfo field = type.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField);
		if (field == null) return null;
		return new Ivar { Field = field };
	}

	public void object_setIvar (object target, Ivar ivar, object value)
	{
		// FieldInfo.SetValue throws when value cannot be assigned to the field's type.
		ivar.Field.SetValue (target, value);
	}
	
	public string encode (Type type)
	{
		string full = type.FullName;
		if (full.StartsWith("System.")) {
			StdC._NYI();
			switch (full) {
			case "System.Int32":
				return "i";
			}
		}
		return type.Name;
	}
	
	public static CGPoint NSPointFromCGPoint(CGPoint p) { return p; }
	
	public static NSArray NSSearchPathForDirectoriesInDomains(NSSearchPathDirectory directory, NSSearchPathDomainMask domainMask, bool expandTilde)
	{
		// Only the document directory in the user domain maps to this one-element path array;
		// expandTilde is not read.
		if (directory == NSDocumentDirectory && domainMask == NSUserDomainMask)
		{
			return NSArray.arrayWithObjects("isostore:Content");
		}
		StdC._NYI();
		return NSArray.arrayWithObjects("NSSearchPathForDirectoriesInDomains_TODO:");
    }
	
	public virtual object init() {
		// Returns the same instance, so derived init overrides can chain through base.init() and
		// return its result.
		return this;
	}

	public virtual void dealloc()
    {
		// Overrides must call base.dealloc() for _hackIsDisposed to report true afterwards.
		_isDisposed = true;
    }

    public object zone()
    {
        return null;
    }

    public bool _hackIsDisposed()
    {
        return _isDisposed;
    }
	
	public virtual object copyWithZone(NSZone zone)
	{
		StdC._NYI();
		return this;
	}
	
	public static T allocWithZone<T>(NSZone zone) where T : new() {
		if (default(T) != null) return default(T);
		return new T();
	}
	
	public virtual int retainCount()
	{
		// Returns the constant 1 here, however many references to the object exist.
		return 1;
	}
	
	public virtual string description()
	{
		return GetType().ToString();
	}
	
	public override string ToString()
	{
		// ToString routes through description, so overriding description also changes string
		// formatting and debugger display.
		return description();
	}
	
	public virtual bool isEqual(object other)
	{
		// Falls back to object.Equals, which is reference equality unless a subclass overrides
		// Equals.
		return Equals(other);
	}
	
	/// <summary>
	/// Conditional("DEBUG") removes these calls, argument evaluation included, from builds without
	/// DEBUG; with DEBUG they only break into an attached debugger and never throw or log, and
	/// message and args are not read.
	/// </summary>
	[Conditional("DEBUG")]
	public static void NSAssert(bool condition)
	{
		if (!condition && Debugger.IsAttached)
			Debugger.Break();
	}
	
	[Conditional("DEBUG")]
	public static void NSAssert(bool condition, string message)
	{
		if (!condition && Debugger.IsAttached)
			Debugger.Break();
	}
	
	/// <summary>
	/// Breaks on a null object; a bool argument binds to the bool overload instead, so this one
	/// applies only to reference checks.
	/// </summary>
	[Conditional("DEBUG")]
	public static void NSAssert(object notNull, string message)
	{
		if (notNull == null && Debugger.IsAttached)
			Debugger.Break();
	}
	
	[Conditional("DEBUG")]
	public static void NSAssert(bool condition, string message, params object[] args)
	{
		if (!condition && Debugger.IsAttached)
			Debugger.Break();
	}

	[Conditional("DEBUG")]
	public static void NSAssert(object notNull, string message, params object[] args)
	{
		if (notNull == null && Debugger.IsAttached)
			Debugger.Break();
	}

	[Conditional("DEBUG")]
	public static void NSAssert1(bool condition, string message, object arg1)
	{
		if (!condition && Debugger.IsAttached)
			Debugger.Break();
	}
	
	/// <summary>
	/// Holds one handler at a time: each set replaces the previous one, and null turns notification
	/// off.
	/// </summary>
	static Action<Exception> uncaughtExceptionHandler = null;
	
	public static void NSSetUncaughtExceptionHandler(Action<Exception> handler)
	{
		uncaughtExceptionHandler = handler;
	}
	
	internal static void NotifyUncaughtException(Exception exception)
	{
		// Nothing happens when no handler is set; the handler runs on the caller's thread, and
		// anything it throws propagates to the caller.
		if (uncaughtExceptionHandler != null)
		{
			uncaughtExceptionHandler(exception);
		}
	}

	static NSObject()
	{
		// The culture is set before _glInit, and this runs before the first use of any static
		// member, so CurrentLanguage is filled in before any caller can read it.
		CurrentCulture = CultureInfo.CurrentUICulture;
		_glInit();
	}
	
	public static CultureInfo CurrentCulture {
		get { return culture;}
		// Also refreshes the two lower-case name fields; e.g. fr-FR gives "fr" and "fr-fr", while
		// a null value throws at the name lookup after culture has already been replaced.
		set {
			culture = value;
			CurrentLanguage = culture.TwoLetterISOLanguageName.ToLowerInvariant();
			CurrentCultureName = culture.Name.ToLowerInvariant();
		}
	}

	static CultureInfo culture;
	/// <summary>
	/// Public fields: assigning them directly does not change culture, so they only follow
	/// CurrentCulture when it is set through the property.
	/// </summary>
	public static string CurrentLanguage;
	public static string CurrentCultureName;
	static System.Resources.ResourceManager resourceMan;
	static readonly Dictionary<string, string> stringOverrides = new Dictionary<string, string>();
	
	public static void LoadLocalizedResources(string resourcesName, Assembly assembly)
	{
		// Replaces any earlier manager; building a ResourceManager only records the base name and
		// assembly, and resources are located on the first lookup.
		resourceMan = new System.Resources.ResourceManager(resourcesName, assembly);
	}
	
	public static void SetStringOverride(string text, string overrideText)
	{
		// The indexer overwrites any existing override for the same text instead of throwing,
		// while a null text throws ArgumentNullException.
		stringOverrides[text] = overrideText;
	}
	
	public static NSRange NSMakeRange(int location, int length)
	{
		return new NSRange(location, length);
	}

	public virtual void setValue(object value, string property) 
    {
		ObjectRTTID.setValue(this, value, property);
	}
	
	// in NSObject so you can call it just like with Cocoa Touch classes (i.e. you don't need to specify the class name as well)
	public static void cancelPreviousPerformRequestsWithTarget(object @this)
	{
		NSTimer._removeTimer(@this);
	}
	
	public NSMethodSignature methodSignatureForSelector(SEL selector)
	{
		return new NSMethodSignature(selector);
	}
	
	public static SEL NSSelectorFromString(string name)
	{
		// Null or empty names give null, and NSStringFromSelector maps null back to "", so an
		// empty name round-trips to "".
		if (string.IsNullOrEmpty(name)) return null;
		return new SEL(name);
	}
	
	public static string NSStringFromSelector(SEL sel)
	{
		if (sel == null) return "";
		return sel.FullName;
	}

	public static Type NSClassFromString(string name)
	{
		// Searches the loaded assemblies in the order AppDomain returns them and takes the first
		// match; the name must include its namespace, and assemblies not yet loaded are not
		// searched.
		Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
		foreach (Assembly assembly in assemblies) {
			Type t = assembly.GetType(name);
			if (t != null) return t;
		}
		id.Log("NSClassFromString: can't find type named " + name);
		return null;
	}

	private static int top = 0;
	/// <summary>
	/// stack[top] is the current matrix; glPushMatrix copies it into the next slot, so the nesting
	/// depth is bounded by the 16 array entries.
	/// </summary>
	internal static Matrix4x4[] stack = new Matrix4x4[16];

	private static int matrixMode = 121;
	/// <summary>
	/// Created on the first glBindTexture call and reused by every later one.
	/// </summary>
	private static Material mainMaterial = null;
	
	private static void _glInit() {
		glLoadIdentity();
	}
	
	public static void glLoadIdentity() {
		// Every change to stack[top] is mirrored into Unity's GL by the same PopMatrix,
		// PushMatrix, MultMatrix sequence, so Unity's GL state follows the emulated top matrix.
		stack[top] = Matrix4x4.identity;
		UnityEngine.GL.PopMatrix();
		UnityEngine.GL.PushMatrix();
		UnityEngine.GL.MultMatrix(stack[top]);
	}

	public static void glTranslatef(float x, float y, float z) {
		// Post-multiplies, so the move happens in the current local frame; e.g. after
		// glScalef(2,2,1), glTranslatef(1,0,0) moves points 2 units in the parent frame.
		glMultMatrixf(Matrix4x4.TRS(new Vector3(x, y, z), Quaternion.identity, Vector3.one));
	}
	public static void glRotatef(float a, float x, float y, float z) {
		if (x != 0 || y != 0 || z != 1)
			StdC._NYI();
		// a is in degrees, because Quaternion.AngleAxis takes degrees.
		glMultMatrixf(Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(a, new Vector3(x, y, z)), Vector3.one));
	}
	public static void glScalef(float x, float y, float z) {
		glMultMatrixf(Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(x, y, z)));
	}
	
	public static void glMultMatrixf(Matrix4x4 m) {
		// Multiplies with m on the right, so m acts first on vertices, before the matrices already
		// on the stack.
		var result = stack[top] * m;
		stack[top] = result;
		UnityEngine.GL.PopMatrix();
		UnityEngine.GL.PushMatrix();
		UnityEngine.GL.MultMatrix(stack[top]);
	}

	public static void glPushMatrix() {
		// Only the managed stack changes here: the copied matrix equals the one Unity's GL already
		// holds, so no GL call is needed.
		stack[top + 1] = stack[top];
		top++;
	}
	
	public static void glPopMatrix() {
		// Must be paired with an earlier glPushMatrix; afterwards the restored matrix is reapplied
		// to Unity's GL.
		top--;
		UnityEngine.GL.PopMatrix();
		UnityEngine.GL.PushMatrix();
		UnityEngine.GL.MultMatrix(stack[top]);
	}
	
	public static Matrix4x4 glGetMatrix() {
		return stack[top];
	}
	
	public static int glGetMatrixStackCurDepth() {
		// Depth counts from 1, so a fresh stack reports 1.
		return top + 1;
	}

	public static void glMatrixMode(int a) {
		// no-op
	}
	
	public static void glViewport(float a, float b, float c, float d) {
	}
	
	public static void glScissor(float a, float b, float c, float d) {
	}
	
	public static void gluLookAt(float x, float y, float z, float x1, float y1, float z1, float x2, float y2, float z2) {
		// Only the eye's x and y are used, moving the view by (-x, -y); the z, target and up
		// arguments have no effect.
		glTranslatef(-x, -y, 0);
	}
	
	public static void glOrthof(float a, float b, float c, float d, float e, float f) {
	}
	
	public static void gluPerspective(float a, float b, float c, float d) {
	}
	
	/// <summary>
	/// Empty bodies: enable, blend, depth, hint and clear-colour calls change no state.
	/// </summary>
	public static void glEnable(int a) { }
	public static void glBlendFunc(int a, int b) { }
	public static void glDisable(int a) { }
	public static void glClearDepthf(float a) { }
	public static void glDepthFunc(int a) { }
	public static void glHint(int a, int b) { }
	public static void glClearColor(float r, float g, float b, float a) { }

	public static void glEnableClientState(int a)
	{
		// no-op
	}

	public static void glDisableClientState(int a)
	{
		// no-op
	}

	public static void glDrawArrays(int a, int b, int c)
	{
	}

	public static void glVertexPointer(int a, int b, int c, float[] d)
	{
	}

	public static void glColorPointer(int a, int b, int c, byte[] d)
	{
	}

	public static void glBindTexture(int a, object b)
	{
		// The target a is not read; b must be a Unity Texture or the cast throws, and SetPass(0)
		// activates the material for the immediate-mode quads drawn next.
		if (mainMaterial == null) {
			mainMaterial = new Material(Shader.Find ("Sprites/Default"));
		}
		mainMaterial.mainTexture = (Texture) b;
		mainMaterial.SetPass(0);
	}

	internal static UnityEngine.Color UnityColorFromCocos(ccColor4B c)
	{
		// Maps each 0..255 channel to 0..1; e.g. (255,128,0,255) gives (1, about 0.502, 0, 1).
		return new UnityEngine.Color(c.r / 255.0f, c.g / 255.0f, c.b / 255.0f, c.a / 255.0f);
	}

	/// <summary>
	/// Draws with whatever material glBindTexture last passed to SetPass; the corners go out in bl,
	/// br, tr, tl order, counterclockwise when bl is bottom-left and y points up.
	/// </summary>
	public static void glCCQuadPointer(ref ccV3F_C4B_T2F_Quad a) {
		var quad = a;
		GL.Begin(GL.QUADS);   
		GL.Color(UnityColorFromCocos(quad.bl.colors));
		// Colour and texture coordinate are set before each Vertex3 because Unity GL attaches the
		// latest values to the next vertex; v is flipped, so a v of 0 becomes 1.
		GL.TexCoord2 (quad.bl.texCoords.u, 1.0f - quad.bl.texCoords.v);
		GL.Vertex3(quad.bl.vertices.x, quad.bl.vertices.y, quad.bl.vertices.z);
		GL.Color(UnityColorFromCocos(quad.br.colors));
		GL.TexCoord2 (quad.br.texCoords.u, 1.0f - quad.br.texCoords.v);
		GL.Vertex3(quad.br.vertices.x, quad.br.vertices.y, quad.br.vertices.z);
		GL.Color(UnityColorFromCocos(quad.tr.colors));
		GL.TexCoord2 (quad.tr.texCoords.u, 1.0f - quad.tr.texCoords.v);
		GL.Vertex3(quad.tr.vertices.x, quad.tr.vertices.y, quad.tr.vertices.z);
		GL.Color(UnityColorFromCocos(quad.tl.colors));
		GL.TexCoord2 (quad.tl.texCoords.u, 1.0f - quad.tl.texCoords.v);
		GL.Vertex3(quad.tl.vertices.x, quad.tl.vertices.y, quad.tl.vertices.z);
		GL.End();
	}
}

public enum NSSearchPathDirectory
{
	NSDocumentDirectory = 9,
	NSCachesDirectory = 13,
	/// <summary>
	/// The unprefixed members are aliases with the same numeric values, so either name compares
	/// equal.
	/// </summary>
	DocumentDirectory = NSDocumentDirectory,
	CachesDirectory = NSCachesDirectory,
}

public enum NSSearchPathDomainMask
{
	NSUserDomainMask = 1,
	/// <summary>
	/// Alias of NSUserDomainMask with the same value.
	/// </summary>
	User = NSUserDomainMask,
}
