/// <summary>
/// Holds an error's code, domain and user info, set once by the factory and exposed both as public
/// fields and as read-only properties.
/// </summary>
[System.Diagnostics.DebuggerDisplay ("(NSError) {code} {domain}")]
public class NSError : NSObject
{
	public int code;
	public string domain;
	public NSDictionary userInfo;
	
	NSError (string domain, int errorCode, NSDictionary userInfo)
	{
		this.domain = domain;
		this.code = errorCode;
		this.userInfo = userInfo;
	}
	
	public static NSError errorWithDomain (string domain, int errorCode, NSDictionary userInfo)
	{
		return new NSError (domain, errorCode, userInfo);
	}

	public override string description ()
	{
		// For code 4 in domain "IO" this gives "(NSError) 4 IO"; localizedDescription returns the
		// same text.
		return "(NSError) " + code + " " + domain;
	}
	
	public string localizedDescription ()
	{
		return description ();
	}

    public int Code
    {
        get
        {
            return code;
        }
    }
    public string Domain
    {
        get
        {
            return domain;
        }
    }
    public NSDictionary UserInfo
    {
        get
        {
            return userInfo;
        }
    }
}
