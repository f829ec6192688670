namespace MobileApi.WS.Models.Chat
{
    public class ChatNotReadMsgsModel : BaseResultModel
    {
        public int Count { get; set; }
    }
}
