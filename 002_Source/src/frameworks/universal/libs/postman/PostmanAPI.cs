/// <summary>
/// Push-message service entry points whose bodies are empty; PostmanDelegate is an empty interface
/// used as the startWithDelegate argument.
/// </summary>
public class Postman
{
    internal static void setSandBox (bool p)
    {
    }
    
    internal static void setLaunchOptions (NSDictionary launchOptions)
    {
    }
    
    internal static void setShowBadge (bool p)
    {
    }

    internal static void didReceiveRemoteNotification (NSDictionary userInfo)
    {
    }
    
    internal static void startWithDelegate (PostmanDelegate @delegate)
    {
    }

    internal static void setRemoteNotificationToken (NSData deviceToken)
    {
    }
    
    internal static void dismissBoard ()
    {
    }

    internal static bool showUrgentBoard ()
    {
        // Returns false on every call.
        return false;
    }
    
}

public interface PostmanDelegate
{
}
