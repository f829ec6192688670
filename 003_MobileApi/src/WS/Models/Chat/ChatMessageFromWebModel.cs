/*
 * Carries a chat message sent from the web side, along with its NumCli, driver, user and travel
 * ids.
 */
using System;
namespace MobileApi.WS.Models.Chat
{
    public class ChatMessageFromWebModel
    {
        public Int32 NumCli { get; set; }
        public Int32 DriverID { get; set; }
        public Int32 UserID { get; set; }
        public Int32 TravelID { get; set; }
        public String Message { get; set; }

        public ChatMessageFromWebModel()
        {
        }
    }
}
