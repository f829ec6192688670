/*
 * Pairs a handler kind taken from AppHelperHandlerEnum with an untyped payload object. The
 * one-argument constructor leaves the payload null, so readers must null-check it before casting.
 */
using MobileApi.Comun.Enums;

namespace MobileApi.Comun.Models
{
    public class AppHelperHandlerModel
    {
        public AppHelperHandlerEnum HandlerType { get; set; }
        public object HandlerObject { get; set; }

        public AppHelperHandlerModel(AppHelperHandlerEnum handlerType, object handlerObject)
        {
            HandlerType = handlerType;
            HandlerObject = handlerObject;
        }

        public AppHelperHandlerModel(AppHelperHandlerEnum handlerType)
        {
            HandlerType = handlerType;
            HandlerObject = null;
        }
    }
}
