using System.Collections.Generic;

namespace MobileApi.Comun.Models
{
    public class ChatConversationLogModel
    {
        public List<string> LogLines { get; set; }
        public string When { get; set; }
        public int MessagesCount { get; set; }
    }
}
