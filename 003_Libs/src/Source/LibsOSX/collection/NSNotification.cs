/*
 * Immutable record of one posted notification's name, sender object and user info, readable
 * through Cocoa-style methods and through properties.
 */
using System;

public class NSNotification : NSObject
{
	private string _name;
	private object _object;
	private NSDictionary _userInfo;
	
	/// <summary>
	/// Any argument may be null; none is checked.
	/// </summary>
	public NSNotification (string name, object @object, NSDictionary userInfo)
	{
		this._name = name;
		this._object = @object;
		this._userInfo = userInfo;
	}
	
	public string name ()
	{
		return _name;
	}
	
	public object @object ()
	{
		return _object;
	}
	
	public NSDictionary userInfo ()
	{
		return _userInfo;
	}
	
	public NSDictionary UserInfo{
		get { return _userInfo; }
	}
	
	public object Object{
		get { return _object; }
	}
	
	public string Name{
		get { return _name; }
	}
}
