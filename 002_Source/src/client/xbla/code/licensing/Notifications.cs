/// <summary>
/// Push notification hooks with empty bodies: token sending, registration, unregistration and the
/// received, registered and failed callbacks all return without doing anything.
/// </summary>
public class Notifications
{
    public void attemptToSendGCMToken ()
    {
    }
    
    public void registerPushNotifications ()
    {
    } 

    public void unregisterPushNotifications ()
    {
    } 

    public void didReceiveRemoteNotification (NSDictionary userInfo)
    {
    }
    
    public void didRegisterForRemoteNotificationsWithDeviceToken (NSData deviceToken)
    {
    }
    
    public void didFailToRegisterForRemoteNotificationsWithError (NSError error)
    {
    }
}
