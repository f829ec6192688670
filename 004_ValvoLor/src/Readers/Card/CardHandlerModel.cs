/*
 * Pairs a CardHandlerEnum value with an untyped payload object; the one-argument constructor
 * supplies a new empty Object, so HandlerObject starts non-null unless null is passed explicitly.
 */
using System;

namespace ValvoLor.Readers.Card
{
    public class CardHandlerModel
    {
        public CardHandlerEnum HandlerType { get; set; }
        public Object HandlerObject { get; set; }

        public CardHandlerModel(CardHandlerEnum handlerType, Object handlerObject)
        {
            this.HandlerType = handlerType;
            this.HandlerObject = handlerObject;
        }

        public CardHandlerModel(CardHandlerEnum handlerType)
        {
            this.HandlerType = handlerType;
            this.HandlerObject = new Object();
        }
    }
}
