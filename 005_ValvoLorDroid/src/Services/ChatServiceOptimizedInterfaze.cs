/*
 * Registered as a Xamarin.Forms dependency, so shared code can reach the Android chat service
 * through ChatServiceOptimizedInterface. Every call goes through ChatServiceOptimized.GetInstance,
 * which may start the service and block for 500 ms.
 */
using ValvoLor.Services;

[assembly: Xamarin.Forms.Dependency(typeof(ValvoLor.Droid.Services.ChatServiceOptimizedInterfaze))]
namespace ValvoLor.Droid.Services
{
    public class ChatServiceOptimizedInterfaze : ChatServiceOptimizedInterface
    {
        /// <summary>
        /// GetInstance never returns null, so this check always passes. The method starts a
        /// reconnect waiter when the connection isn't Connected and always turns notifications on.
        /// </summary>
        public void StartService()
        {
            var service = ChatServiceOptimized.GetInstance();

            if (service != null)
            {
                if (!service.IsSignalREnabled())
                {
                    service.WaitToConect(MobileApi.Comun.Enums.CharWaiterType.Reconnect);
                }

                service.ChangeNotificationEnabled(true);
            }
        }

        public void MarkMessagesAsRead(MobileApi.WS.Models.Chat.HubModels.ChatMarkMessagesListAsReadByDriverModel messages)
        {
            ChatServiceOptimized.GetInstance().MarkMessagesAsRead(messages);
        }

        public void SendMessage(MobileApi.WS.Models.Chat.HubModels.ChatMessageFromMobileModel message)
        {
            ChatServiceOptimized.GetInstance().SendMessage(message);
        }

        public void ChangeNotificationEnabled(bool notificationEnabled)
        {
            ChatServiceOptimized.GetInstance().ChangeNotificationEnabled(notificationEnabled);
        }
    }
}
