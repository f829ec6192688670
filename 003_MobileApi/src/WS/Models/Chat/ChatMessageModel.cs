/*
 * Holds one chat message sent to the device, which is either text or picture bytes, with its date,
 * source and read flag.
 */
using System;
namespace MobileApi.WS.Models.Chat
{
    public class ChatMessageModel
    {
        public long ID { get; set; }
        public string Message { get; set; }
        public DateTime MessageDate { get; set; }
        public MessageSource Source { get; set; }
        public String TcUserName { get; set; }
        public Boolean MsgReaded { get; set; }
        public byte[] Picture { get; set; }

        /// <summary>
        /// True for any non-null Picture, even an empty array.
        /// </summary>
        public Boolean IsPicture { get {
                return this.Picture != null;
            }
        }

        public ChatMessageModel()
        {
        }
    }

}
