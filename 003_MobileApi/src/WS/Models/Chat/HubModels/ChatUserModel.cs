/*
 * Describes a chat participant by NumCli, driver ID, a UserType value and a token string.
 */
namespace MobileApi.WS.Models.Chat.HubModels
{
    public class ChatUserModel
    {
        public int NumCli { get; set; }
        public int DriverID { get; set; }
        public UserType Type { get; set; }
        public string Token { get; set; }
    }
}
