/*
 * Requests an unread chat message count, carrying only the driver id.
 */
namespace MobileApi.WS.Models.Chat
{
    public class GetChatNotReadMsgsCountModel : BaseRequestModel
    {
        public int DriverID { get; set; }
        public GetChatNotReadMsgsCountModel()
        {
        }
    }
}
