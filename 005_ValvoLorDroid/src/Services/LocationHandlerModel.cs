/*
 * Pairs a LocationHandlerEnum event kind with an untyped payload; the one-argument constructor
 * supplies a plain new object, so HandlerObject is never null when built that way.
 */
using MobileApi.Comun.Enums;

namespace ValvoLor.Droid.Services
{
    public class LocationHandlerModel
    {
        public LocationHandlerEnum HandlerEnum { get; set; }
        public object HandlerObject { get; set; }

        public LocationHandlerModel(LocationHandlerEnum handlerEnum, object handlerObject)
        {
            HandlerEnum = handlerEnum;
            HandlerObject = handlerObject;
        }

        public LocationHandlerModel(LocationHandlerEnum handlerEnum)
        {
            HandlerEnum = handlerEnum;
            HandlerObject = new object();
        }
    }
}
