/*
 * Pairs a ChatHandlerType with an untyped payload. The one-argument constructor stores a fresh
 * empty object instead of null, so HandlerObject is non-null unless set otherwise.
 */
using MobileApi.Comun.Enums;

namespace MobileApi.Comun.Models
{
    public class ChatViewHandler
    {
        public ChatHandlerType HandlerType { get; set; }
        public object HandlerObject { get; set; }

        public ChatViewHandler(ChatHandlerType handlerType, object handlerObject)
        {
            HandlerType = handlerType;
            HandlerObject = handlerObject;
        }

        public ChatViewHandler(ChatHandlerType handlerType)
        {
            HandlerType = handlerType;
            HandlerObject = new object();
        }
    }
}
