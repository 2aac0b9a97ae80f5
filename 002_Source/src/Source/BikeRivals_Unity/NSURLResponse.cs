/// <summary>
/// Response types; the HTTP status code stays 0 unless a subclass assigns the protected field.
/// </summary>
public class NSURLResponse
{

}

public class NSHTTPURLResponse : NSURLResponse
{
	protected int statusCode_;

	public int statusCode()
	{
		return statusCode_;
	}
}
