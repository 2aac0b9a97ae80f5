public class NSURLRequest
{
}
