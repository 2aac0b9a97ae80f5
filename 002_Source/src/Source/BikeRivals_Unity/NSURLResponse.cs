public class NSURLResponse
{

}

public class NSHTTPURLResponse : NSURLResponse
{
}
