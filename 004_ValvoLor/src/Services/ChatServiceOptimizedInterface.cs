/*
 * Chat service contract: it starts the service, sends a message, marks a list of messages as read
 * and switches notifications on or off.
 */
using MobileApi.WS.Models.Chat.HubModels;

namespace ValvoLor.Services
{
    public interface ChatServiceOptimizedInterface
    {
        void SendMessage(ChatMessageFromMobileModel message);
        void MarkMessagesAsRead(ChatMarkMessagesListAsReadByDriverModel messages);
        void StartService();
        void ChangeNotificationEnabled(bool notificationEnabled);
    }
}
