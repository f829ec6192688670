/*
 * Adds no members and carries only the inherited driver ID, Numcli and message list.
 */
namespace MobileApi.WS.Models.Chat.HubModels
{
    public class ChatMarkMessagesListAsReadByDriverModel : ChatMarkMessagesListAsReadBaseModel
    {
    }
}
