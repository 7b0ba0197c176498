// Stand-in for push notifications: nothing is registered or sent.
using VelviNia.Foundation;

namespace VelviNia.Foundation
{
    public class OneSignalManager
    {
        public OneSignalManager(string appId, string gcmSenderId, CloudClient cloudClient) { }
    }
}

public class NotificationManager
{
    public static NotificationManager CreateInstance(FacebookClient facebookClient) { return new NotificationManager(); }
}

public class AskForNotificationManager
{
    [Synetro.ConfigProvider("AskForNotificationConfig")]
    public class AskForNotificationConfig
    {
    }

    public interface IAskForNotificationManagerProvider
    {
        AskForNotificationConfig Config { get; }
        OneSignalManager OneSignalManager { get; }
    }

    public AskForNotificationManager(IAskForNotificationManagerProvider provider) { }
}
