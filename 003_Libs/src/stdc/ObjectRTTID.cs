/*
 * Emulates Objective-C runtime calls on .NET objects through reflection: class checks, key-value
 * style property setting and selector dispatch. A SEL splits a selector string at its first colon
 * into a method name and a parameter tail. GetMethod resolves that name on the receiver's type and
 * caches the MethodInfo, the owner type and the parameter count on the SEL itself;
 * respondsToSelector and both performSelector overloads then read that cache. NSInvocation gathers
 * a target, a selector and an argument list and sends them through performSelector, while the
 * main-thread and delayed variants hand the call to XnaTaskQueue and NSTimer.
 */
using Microsoft.Xna.Framework;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Reflection.Emit;
using System.Linq;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Globalization;


public static class ObjectRTTID {

	public static Type @class(this object @this) {
		return @this.GetType ();
	}

	/// <summary>
	/// A null receiver reports false; otherwise subclasses and implemented interfaces also match.
	/// </summary>
	public static bool isKindOfClass (this object @this, Type type)
	{
		if (@this == null) {
			return false;
		}
		return type.IsInstanceOfType(@this);
	}
	
	public static bool isMemberOfClass (this object @this, Type type)
	{
		if (@this == null) {
			return false;
		}
		// Only the exact runtime type matches, so a subclass instance gives false here but true
		// from isKindOfClass.
		return type.Equals(@this.GetType());
	}
			
	/// <summary>
	/// Looks the target up in three steps: a property with the exact name, then the name with its
	/// first letter upper-cased, then a one-parameter method named set plus that name. For
	/// "opacity" it tries opacity, then Opacity, then setOpacity; if none is found the call returns
	/// without doing anything.
	/// </summary>
	public static void setValue (this object @this, object value, string property) 
	{
		MethodInfo baseSetter = null;
		
		PropertyInfo propInfo = @this.GetType().GetProperty(property);
		if (propInfo == null) {
			var newName = "" + Char.ToUpper(property[0]) + property.Substring(1);
			propInfo = @this.GetType().GetProperty(newName);

			if (propInfo == null) {
				var setter = @this.GetType().GetMethod("set" + newName);
				if (setter != null) {
					if (setter.GetParameters() != null && setter.GetParameters().Length == 1) {
						baseSetter = setter;
					}
				}
			}

		}
		
		if (propInfo == null && baseSetter == null) {
			return;
		}
					
		// NSNumber and NSValue wrappers are replaced by their stored raw contents before
		// conversion, so the type switch below sees the wrapped value.
		if (value is NSNumber) {
			value = ((NSNumber)value)._rawNumber;
		}
		if (value is NSValue) {
			value = ((NSValue)value)._rawValue;
		}
		
		Type propType = null;

		if (propInfo != null) {				
			propType = propInfo.PropertyType;					
		} else if (baseSetter != null) {
			var parameters = baseSetter.GetParameters();
			if (parameters != null && parameters.Length > 0) {
				propType = parameters[0].ParameterType;
			}
		}
		
		// Only float, int, uint, bool, byte and enum targets are converted, using the invariant
		// culture so a string "1.5" parses the same in every locale; any other type receives the
		// value unchanged and must already be assignable.
		object obj = value;
		if (propType == typeof (float)) {
			obj = Convert.ToSingle( value, CultureInfo.InvariantCulture );
		} else if (propType == typeof (int)) {
			obj = Convert.ToInt32( value, CultureInfo.InvariantCulture );
		} else if (propType == typeof (uint)) {
			obj = Convert.ToUInt32( value, CultureInfo.InvariantCulture );
		} else if (propType == typeof (bool)) {	
			obj = Convert.ToBoolean( value, CultureInfo.InvariantCulture );
		} else if (propType == typeof (byte)) {	
			obj = Convert.ToByte( value, CultureInfo.InvariantCulture );	
		} else if (propType.IsEnum) {
			// Enum.ToObject takes the numeric value, so an int 2 becomes the enum member whose
			// value is 2.
			obj = Enum.ToObject(propType, value);
		}
		
		if (propInfo != null) {
			propInfo.SetValue(@this, obj, null);
		}
		else if (baseSetter != null) {
			baseSetter.Invoke(@this, new object[] { obj } );
		}
	}

	/// <summary>
	/// Unlike setValue, only the exact property name is tried, and a missing property yields null.
	/// </summary>
	public static object getValue(this object @this, string property) 
	{	
		PropertyInfo propInfo = @this.GetType().GetProperty(property);
		if (propInfo == null) {
			return null;
		}
		return propInfo.GetValue(@this, null);
	}
	
	/// <summary>
	/// An NSValue receiver is unwrapped to its raw value before the cast; any other receiver is
	/// cast directly, so a mismatched T throws InvalidCastException.
	/// </summary>
	public static void getValue<T> (this object @this, out T value) {
		if (@this is NSValue) {
			value = (T)((NSValue)@this)._rawValue;
		} else {
			value = (T)@this;
		}
	}

	public static IMP methodForSelector(this object @this, SEL sel) {
		StdC._NYI();
		return null;
	}
	
	[DebuggerStepThrough]
	static MethodInfo GetMethod(object @this, SEL sel) {
		var type = @this.GetType();
		if (sel._cachedType != type) {			
			sel._cachedType = type;									
			try {
				sel._cachedMethod = type.GetMethod(sel.MethodName);
			} catch (AmbiguousMatchException) {
				//theres a performance overhead here searching all methods.  fallback to manual search
				var allMethods = type.GetMethods();
				id.Log("PERFORMANCE WARNING: performSelector, doing full search as multiple methods on '"+@this.GetType().Name+" are named "+sel.MethodName);
				foreach (var m in allMethods) {
					if (m.Name == sel.MethodName) {
						var tokenCount = sel.ParameterNames.Count(c => c == ':');
						if (tokenCount == m.GetParameters().Length) {
							sel._cachedMethod = m;						
							break;
						}		
				}
				}
			}
			// The count comes from the resolved method rather than the selector and is 0 when
			// nothing was found.
			sel._cachedNumParameters = sel._cachedMethod != null ? sel._cachedMethod.GetParameters().Count() : 0;
		}
		
		return sel._cachedMethod;
	}
	
	public static bool respondsToSelector (this object @this, SEL sel) {	
		// A null receiver or selector answers false without touching the cache.
		if (@this == null || sel == null) {
			return false;
		}
		return GetMethod(@this, sel) != null;
	}
	
	[DebuggerStepThrough]
	public static object performSelector (this object @this, SEL sel) {			
		var method = GetMethod(@this, sel);		
		if (method == null) {
			id.Log("WARNING: performSelector, Method '"+@this.GetType().Name+"."+sel.FullName+"' not found.");
		}
		if (method == null) {
			return null;
		}
		
		var parameters = sel._cachedNumParameters;
		if (parameters != 0) {
			id.Log("WARNING: performSelector, Method '" + @this.GetType ().Name + "." + sel.FullName + "' not given enough parameters so passing null.");
			if (parameters == 1) {
				return method.Invoke(@this, new object[] { null });
			} else if (parameters == 2) {
				return method.Invoke(@this, new object[] { null, null });
			}			
		}
		return method.Invoke(@this, null);
	}
		
	[DebuggerStepThrough]
	public static object performSelector (this object @this, SEL sel, params object[] args) {
		if (@this == null || sel == null) {
			id.Log("WARNING: performSelector called on null object");
			return null;
		}
		var method = GetMethod(@this, sel);
		if (method == null) {
			id.Log("WARNING: performSelector, Method '"+@this.GetType().Name+"."+sel.FullName+"' not found.");			
		}
		if (method == null) {
			return null;
		}
		
		var parameters = sel._cachedNumParameters;
		if (parameters > args.Length) {
			id.Log("WARNING: performSelector, given different number of parameters than expected for '"+@this.GetType().Name+"."+sel.FullName+"'");			
		}
		
		if (parameters == 0) {
			return method.Invoke(@this, null);
		}
		return method.Invoke(@this, args);	
	}	
	
	public static void performSelectorOnMainThread (this object @this, SEL sel, params object[] args) {
		// The call is queued and runs during the next XnaTaskQueue.Update, so no result comes back
		// to the caller; it throws at once if no queue has been created.
		XnaTaskQueue.RunOnMainThread(delegate {
			@this.performSelector(sel, args);
		});
	}
	
	public static void performSelectorWithObjectAfterDelay(this object @this, SEL sel, object argument, float delay ) {	
		NSTimer.scheduledTimerWithTimeInterval(delay, @this, sel, argument, false);
	}
	
	public static NSMethodSignature instanceMethodSignatureForSelector(this Type type, SEL selector)
	{
		return new NSMethodSignature(selector);
	}

	/// <summary>
	/// Requires a public parameterless constructor; Activator.CreateInstance both allocates and
	/// constructs, so there is no separate uninitialized step.
	/// </summary>
	public static object alloc(this Type type) 
	{
		return Activator.CreateInstance(type);
	}
}

[DebuggerDisplay("SEL={FullName}")]
public class SEL {	
	string fullName;
	string methodName;
	string parameters;
	internal MethodInfo _cachedMethod;
	internal Type _cachedType;
	/// <summary>
	/// Valid only while _cachedType matches the receiver type last passed to GetMethod.
	/// </summary>
	internal int _cachedNumParameters;
	
	public string FullName { get { return fullName; }}
	
	public string MethodName { [DebuggerStepThrough] get { return methodName; }}
	
	public string ParameterNames { get {  return parameters; } }

	[DebuggerStepThrough]
	public SEL (string selector ) {
		fullName = selector;
		var idx = selector.IndexOf (':');
		if (idx >= 0) {
			methodName = fullName.Substring (0, idx);
			parameters = fullName.Substring (idx);
		} else {
			methodName = selector;
			parameters = "";
		}
	}
	
	/// <summary>
	/// The copy starts with an empty cache, so its first lookup resolves again.
	/// </summary>
	public SEL (SEL selector) {
		fullName = selector.fullName;
		methodName = selector.methodName;
		parameters = selector.parameters;
	}

}

public class IMP { }

public class NSMethodSignature : NSObject
{
	public SEL Selector;

	public NSMethodSignature(SEL selector)
	{
		this.Selector = selector;
	}
}

public class NSInvocation : NSObject
{
	public static NSInvocation invocationWithMethodSignature(NSMethodSignature sig)
	{
		return new NSInvocation() { sig = sig };
	}

	#region target
	public object target()
	{
		return _target;
	}
	public void setTarget(object target)
	{
		this._target = target;
	}
	public object Target
	{
		get { return target(); }
		set { setTarget(value); }
	}
	#endregion target

	public void setSelector(SEL selector)
	{
		var _ = sig;
		this.selector = selector;
	}
	public SEL Selector
	{
		set { setSelector(value); }
	}

	#region setArguments
	public void setArgument(ref int argument, int atIndex)
	{
		setArgument((object)argument, atIndex);
	}
	public void setArgument(ref float argument, int atIndex)
	{
		setArgument((object)argument, atIndex);
	}
	public void setArgument(ref bool argument, int atIndex)
	{
		setArgument((object)argument, atIndex);
	}
	public void setArgument(ref string argument, int atIndex)
	{
		setArgument((object)argument, atIndex);
	}
	public void setArgument<T>(ref T argument, int atIndex) where T : class
	{
		setArgument((object)argument, atIndex);
	}
	/// <summary>
	/// Follows Objective-C argument numbering: index 0 sets the target, index 1 sets the selector,
	/// and indices 2 and up fill the method arguments.
	/// </summary>
	public void setArgument(object argument, int atIndex)
	{
		if (atIndex == 0)
		{
			setTarget(argument);
			return;
		}
		else if (atIndex == 1)
		{
			setSelector((SEL)argument);
			return;
		}
		else if (atIndex < 2)
		{
			return;
		}
		
		atIndex -= 2;
		// The list is padded with nulls as needed, so setting index 4 first leaves args as [null,
		// null, value], because index 4 maps to slot 2.
		while (args.Count < atIndex + 1)
		{
			args.Add(null);
		}
		args[atIndex] = argument;
	}
	#endregion setArguments

	public void retainArguments()
	{
		foreach (var val in args)
		{
			val.retain();
		}
	}

	public void invoke()
	{
		// Sends the arguments collected by setArgument through performSelector and keeps the
		// result for getReturnValue.
		returnValue = ObjectRTTID.performSelector(_target, selector, args.ToArray());
	}
	public void getReturnValue(out object o)
	{
		o = returnValue;
	}
	public void getReturnValue(out bool o)
	{
		// Unboxes the stored result, so a null or non-bool result makes this cast throw.
		o = (bool)returnValue;
	}

	#region privateVars
	object _target;
	SEL selector;
	NSMethodSignature sig;
	object returnValue;
	List<object> args = new List<object>();
	#endregion privateVars
}

public class Ivar {
	public FieldInfo Field;
}
