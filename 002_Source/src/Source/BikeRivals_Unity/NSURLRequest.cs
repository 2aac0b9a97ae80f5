/// <summary>
/// Request that only records its URL; initWithURL returns the same object for chaining.
/// </summary>
public class NSURLRequest
{
	protected NSURL url_;

	public NSURLRequest initWithURL(NSURL url)
	{
		url_ = url;
		return this;
	}
}
