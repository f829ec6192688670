/*
 * Carries one page of chat history back to the client, with success and error reporting from
 * BaseResultModel. The success constructor allows more paging. Both error constructors pass the
 * message, and the exception if given, to the base and report that there are no more messages.
 */
using System;
using System.Collections.Generic;

namespace MobileApi.WS.Models.Chat
{
    public class ChatHistoryModel : BaseResultModel
    {
        public List<ChatMessageModel> Messages { get; set; }
        public Boolean ThereAreMoreMsgsToLoad { get; set; }
        public Int32 LastPictureId { get; set; }

        public ChatHistoryModel()
        {
            this.Success = true;
            Messages = new List<ChatMessageModel>();
            ThereAreMoreMsgsToLoad = true;
            // Every constructor sets -1 here, so an unset picture id is -1 rather than 0.
            LastPictureId = -1;
        }

        public ChatHistoryModel(string errorMessage) : base(errorMessage)
        {
            Messages = new List<ChatMessageModel>();
            ThereAreMoreMsgsToLoad = false;
            LastPictureId = -1;
        }

        public ChatHistoryModel(string errorMessage, Exception ex) : base(errorMessage, ex)
        {
            Messages = new List<ChatMessageModel>();
            ThereAreMoreMsgsToLoad = false;
            LastPictureId = -1;
        }
    }

}
