/*
 * Abstract base for the mark-as-read models, with a driver ID, Numcli and a list of messages to
 * mark.
 */
using System.Collections.Generic;

namespace MobileApi.WS.Models.Chat.HubModels
{
    public abstract class ChatMarkMessagesListAsReadBaseModel
    {
        public int DriverID { get; set; }
        public int Numcli { get; set; }
        /// <summary>
        /// The list is not created here, so it stays null until it is assigned.
        /// </summary>
        public List<ChatMarkMessageAsReadModel> Messages { get; set; }
    }
}
