/*
 * Chat message sent from a mobile device, holding a token, a device ID, driver and client numbers,
 * message text and a photo.
 */
namespace MobileApi.WS.Models.Chat.HubModels
{
    public class ChatMessageFromMobileModel
    {
        public string Token { get; set; }
        public string DevID { get; set; }
        public int DriverID { get; set; }
        public int NumCli { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// The photo travels as a raw byte array inside the model.
        /// </summary>
        public byte[] Foto { get; set; }
    }
}
