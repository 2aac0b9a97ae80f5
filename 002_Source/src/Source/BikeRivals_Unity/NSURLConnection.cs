// No network in this build: a connection tells its delegate on the next frame that it failed, unless cancelled first.
public class NSURLConnection
{
	bool cancelled_;

	public NSURLConnection initWithRequest(NSURLRequest request, NSURLConnectionDelegate @delegate)
	{
		// The failure is queued rather than raised at once, so the caller gets the connection back
		// and can still cancel it.
		XnaTaskQueue.RunOnMainThread(() => {
			if (!cancelled_)
				@delegate.connection(this, NSError.errorWithDomain("NSURLErrorDomain", -1009, null));
		});
		return this;
	}

	public void cancel()
	{
		// This only has an effect before the queued failure runs.
		cancelled_ = true;
	}
}

public interface NSURLConnectionDelegate
{
	void connection(NSURLConnection connection, NSError error);
}

public interface NSURLConnectionDataDelegate
{
}
