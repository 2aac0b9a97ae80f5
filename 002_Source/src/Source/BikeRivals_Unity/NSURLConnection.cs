public class NSURLConnection
{
}
