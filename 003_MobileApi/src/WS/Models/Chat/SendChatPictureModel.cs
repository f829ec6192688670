/*
 * Sends a picture into chat, carrying the raw bytes and a name along with NumCli and the driver
 * id.
 */
namespace MobileApi.WS.Models.Chat
{
    public class SendChatPictureModel : BaseRequestModel
    {
        public int NumCli { get; set; }
        public int DriverID { get; set; }
        public string PictureMessageName { get; set; }
        public byte[] Picture { get; set; }
        public SendChatPictureModel()
        {
        }
    }

}
