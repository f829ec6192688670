/*
 * Carries the ID of the chat message to mark as read.
 */
namespace MobileApi.WS.Models.Chat.HubModels
{
    public class ChatMarkMessageAsReadModel
    {
        public long ID { get; set; }

        public ChatMarkMessageAsReadModel()
        {
        }
    }

}
