/// <summary>
/// Two static methods that take a string and do nothing.
/// </summary>
public class TestFlight
{
    internal static void takeOff (string p)
    {
    }
    
    internal static void setDeviceIdentifier (string p)
    {
    }
}
