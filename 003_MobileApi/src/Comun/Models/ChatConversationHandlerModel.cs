using MobileApi.Comun.Enums;

namespace MobileApi.Comun.Models
{
    public class ChatConversationHandlerModel
    {
        public ChatConversationHandlerType HandlerType { get; set; }
        public object HandlerObject { get; set; }

        public ChatConversationHandlerModel(ChatConversationHandlerType handlerType, object handlerObject)
        {
            HandlerType = handlerType;
            HandlerObject = handlerObject;
        }

        public ChatConversationHandlerModel(ChatConversationHandlerType handlerType)
        {
            HandlerType = handlerType;
            HandlerObject = new object();
        }
    }
}
