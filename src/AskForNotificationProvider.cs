/*
 * Supplies the notification-prompt manager with two things: its config, read from the
 * configuration manager on each access, and the OneSignal manager, fetched from the manager
 * repository.
 */
using VelviNia.Foundation;
using VelviNia;


public class AskForNotificationProvider : AskForNotificationManager.IAskForNotificationManagerProvider
{
    AskForNotificationManager.AskForNotificationConfig AskForNotificationManager.IAskForNotificationManagerProvider.Config
    {
        get
        {
            return Tactile.ConfigurationManager.Get<AskForNotificationManager.AskForNotificationConfig>();
        }
    }

    public OneSignalManager OneSignalManager
    {
        get
        {
            return ManagerRepository.Get<OneSignalManager>();
        }
    }
}
