#define TRACE

using System.Collections.Generic;

public class StdC
{
	 /// <summary>
	 /// Random.Next returns 0 to int.MaxValue - 1, so RAND_MAX itself is never produced.
	 /// </summary>
	 public const int RAND_MAX = 0x7fffffff;
	
	/// <summary>
	/// Two separate generators: srandom seeds random(), while srand seeds rand() and arc4random().
	/// </summary>
	private static System.Random randomGenerator = new System.Random();
	private static System.Random randGenerator = new System.Random();
	/// <summary>
	/// Taken once at class init; later daylight-saving changes are not picked up.
	/// </summary>
	private static System.TimeSpan timeZoneOffset = System.DateTime.Now - System.DateTime.UtcNow;

	// These do not appear to be available on WP7; guard against them and provide a usable substitute
	private static string GetCurrentFunctionInfo(int stackLevel = 1)
	{
		// stackLevel of 1 is the parent level
		return "(Function name not available in release builds or on WP7)";
	}
	
	/// <summary>
	/// Conditional attributes are resolved in the calling file. Both files define TRACE, so calls
	/// here are kept, while calls from other files depend on their own symbols.
	/// </summary>
	[System.Diagnostics.Conditional("TRACE")]
	public static void _NYI()
	{
		id.Log("TODO: (NYI) Implement code in " + GetCurrentFunctionInfo(2));
	}

	[System.Diagnostics.Conditional("TRACE")]
	public static void _NYI(string message)
	{
		id.Log("TODO: " + message);
	}

	[System.Diagnostics.Conditional("TRACE")]
	public static void _TESTTHIS_()
	{
		id.Log("TODO: (TESTTHIS) Test code in " + GetCurrentFunctionInfo(2));
	}
	
	[System.Diagnostics.Conditional("DEBUG")]
	public static void assert(bool condition)
	{
		// assert is often used to stop program execution if a condition is not met, but just about nothing can be done
		// to actually make something happen here.
	}

	public static int abs (int a)
	{
		return System.Math.Abs(a);
	}

	public static float abs (float a)
	{
		return (float)System.Math.Abs(a);
	}

	public static float atan2(float y, float x)
	{
		return (float)System.Math.Atan2((double)y, (double)x);
	}

	public static float atan2f (float y, float x)
	{
		return (float)System.Math.Atan2((double)y, (double)x);
	}

	public static float atan (float x)
	{
		return (float)System.Math.Atan((double)x);
	}

	public static float atanf (float x)
	{
		return (float)System.Math.Atan((double)x);
	}
	
	public static float asinf (float a)
	{
		return (float)System.Math.Asin((double)a);
	}
	
	public static float acosf (float a)
	{
		return (float)System.Math.Acos((double)a);
	}
	
	public static float sqrt (float a)
	{
		return (float)System.Math.Sqrt((double)a);
	}

	public static float sqrtf (float a)
	{
		return (float)System.Math.Sqrt((double)a);
	}

	public static float sin (float a)
	{
		return (float)System.Math.Sin((double)a);
	}

	public static float sinf (float a)
	{
		return (float)System.Math.Sin((double)a);
	}

	public static float cos (float a)
	{
		return (float)System.Math.Cos((double)a);
	}

	public static float cosf (float a)
	{
		return (float)System.Math.Cos((double)a);
	}

	/// <summary>
	/// Powers 2 and 3 use plain multiplication instead of Math.Pow.
	/// </summary>
	public static float powf (float x, float y)
	{
		// the simple cases aren't well represented in Math.Pow.
		if (y == 2.0f) {
			return x * x;
		} else if (y == 3.0f) {
			return x * x * x;
		} else {
			return (float)System.Math.Pow((double)x, (double)y);
		}
	}
	
	public static float ceil (float a)
	{
		return (float)System.Math.Ceiling(a);
	}
	
	public static float ceilf (float a)
	{
		return (float)System.Math.Ceiling(a);
	}

	public static int floor (float a)
	{
		return (int)System.Math.Floor(a);
	}
	
	public static int floorf (float a)
	{
		return (int)System.Math.Floor(a);
	}
	
	/// <summary>
	/// fmodf(-7, 3) gives -1 and fmodf(7, -3) gives 1. A zero y gives NaN.
	/// </summary>
	public static float fmodf (float x, float y)
	{
		if (float.IsNaN(x))
			return x;
		if (float.IsNaN(y))
			return y;
		
		float result = x % y;
		
		if (float.IsNaN (result))
			return float.NaN;
	
		// per the C runtime libs, the result should match the numerator, x, in its sign.
		// see the doc page for fmod at http://msdn.microsoft.com/en-us/library/c6k97zd8%28v=vs.80%29.aspx
		if (x > 0 && result < 0) {
			result += (float)System.Math.Abs(y);
		} else if (x < 0 && result > 0) {
			result -= (float)System.Math.Abs(y);
		}
		
		return result;
	}

	public static float fmod (float x, float y)
	{
		// per the fmodf definition above, fmod will be the same
		return fmodf(x, y);
	}

	/// <summary>
	/// Splits toward zero: 3.7 gives intPart 3 and returns 0.7 (within float rounding).
	/// </summary>
	public static float modff (float x, out float intPart)
	{	
		// gets the integral portion (directly towards 0, in this case, since (int) does it: 0.01 becomes 0,
		// -0.01 becomes -0); the trick with Ceiling/Floor is the same as that used in floor/ceil, with
		// the caveat that assignments within parameters are not allowed, so those are written out
		// this way rather than functioning on intPart afterwards, as the C code indicates.
		float convertedInt = x > 0 ? (float) System.Math.Floor(x) : (float) System.Math.Ceiling(x);
		
		// if fractional part is desired, simply return the difference of x and its integral portion.
		// This works whether x is negative or positive, because it takes the sign of x and
		// maintains it for the difference of its two parts. e.g. -3.56: intPart == -3.0f, returned fractional
		// part will then be -3.56 - (-3.0f), or (-3.56 + 3.0), or -0.56!
		intPart = (int) convertedInt;
		return x - intPart;
	}

	public static float fabsf (float a)
	{
		return System.Math.Abs(a);
	}
	
	public static float fabs (float a)
	{
		return (float)System.Math.Abs(a);
	}
	
	public static float fmaxf (float a, float b)
	{
		return a > b ? a : b;
	}
	
	public static float fminf (float a, float b)
	{
		return a < b ? a : b;
	}
	
	public static bool isnan (float a)
	{
		return float.IsNaN(a);
	}
	
	public static float clampf (float value, float min, float max)
	{
		// the else if in the defintion guarantees equality of min and max to function properly in all cases
		if (min > max) {
			// Swapped bounds are accepted: clampf(15, 10, 0) returns 10.
			float tmp = min;
			min = max;
			max = tmp;
		}
		if (value < min) {
			return min;
		} else if (value > max) {
			return max;
		} else {
			return value;
		}
	}

	public static void srandom (int seed)
	{
		randomGenerator = new System.Random(seed);
	}

	public static void srand (int seed)
	{
		randGenerator = new System.Random(seed);	
	}

	public static int random ()
	{
		return randomGenerator.Next();
	}

	public static int rand ()
	{
		return randGenerator.Next();
	}

	public static uint arc4random ()
	{
		// Two draws are combined so the result can reach all 32 bits. It reads randGenerator, so
		// srand affects it.
		return (uint)(randGenerator.Next() ^ (randGenerator.Next() << 1));	
	}

	public static int strlen (string s)
	{
		return s.Length;
	}
	
	/// <summary>
	/// Counts seconds since 1970 in local wall time, truncated to int. The timeZone argument is
	/// ignored.
	/// </summary>
	public static int time (object timeZone)
	{
		// this is not entirely correct: strictly, it is supposed to be the number of seconds since the start of the
		// epoch in the given timezone, and (according to the Apple/NeXT Reference Library) this value is *already adjusted
		// with the time zone*. Behavior on Windows Phone 7 is the same... I get the same value (247218993) for this line
		// as for timeIntervalSinceReferenceDate on NSDate, so I assume NSDate is just using its own version of this.
		return (int) (System.DateTime.UtcNow.Add(timeZoneOffset) - new System.DateTime(1970, 1, 1)).TotalSeconds;
	}
	
	public static int gettimeofday (ref System.DateTime time, object timeZone)
	{
		// Local time, not UTC, always reported with status 0.
		time = System.DateTime.UtcNow.Add(timeZoneOffset);
		return 0; // this function returns a status code; returning 0 signals success conventionally
	}
}

// Could split these from the C funcs above, but it might pollute the namespace more. Got rid
// of the cc prefix from the method names, though, as per C# convention.
public class id : StdC
{
	static Dictionary<string, bool> alreadyLogged = new Dictionary<string, bool>();
	
	public id ()
	{
	}
	
	static id()
	{
		InitLogging();  // static ctors cannot have attributes, so this is a manual copy of the ConditionalAttribute above it
	}
	
	[System.Diagnostics.Conditional("TRACE")]
	private static void InitLogging()
	{
	}
	
	[System.Diagnostics.Conditional("TRACE")]
	public static void NSLog(string text)
	{
		// Writes to an attached debugger and to the Unity console.
		System.Diagnostics.Debugger.Log(0, "NSLog", text + "\n");
		UnityEngine.Debug.Log(text);
	}

	[System.Diagnostics.Conditional("TRACE")]
	public static void Log(string text)
	{
		NSLog(text);
	}
	
	public static void LogOnce(string text)
	{
		// Each distinct text is logged once per process. Null text throws ArgumentNullException.
		if (alreadyLogged.ContainsKey(text)) return;
		alreadyLogged.Add(text, true);
		Log(text);
	}
}
