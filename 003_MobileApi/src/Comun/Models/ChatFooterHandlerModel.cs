using MobileApi.Comun.Enums;

namespace MobileApi.Comun.Models
{
    public class ChatFooterHandlerModel
    {
        public ChatHandlerType HandlerType { get; set; }
        public object HandlerObject { get; set; }

        public ChatFooterHandlerModel(ChatHandlerType handlerType, object handlerObject)
        {
            HandlerType = handlerType;
            HandlerObject = handlerObject;
        }

        public ChatFooterHandlerModel(ChatHandlerType handlerType)
        {
            HandlerType = handlerType;
            HandlerObject = new object();
        }
    }
}
