/*
 * Extends the shared mark-as-read model with one more field, an integer UserID.
 */
namespace MobileApi.WS.Models.Chat.HubModels
{
    public class ChatMarkMessagesListAsReadByTCUserModel : ChatMarkMessagesListAsReadBaseModel
    {
        public int UserID { get; set; }
    }
}
