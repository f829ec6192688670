/*
 * Token check result for a device: the token, validity, blacklist flag and any error message.
 */
namespace MobileApi.WS.Models
{
    public class TokenModel
    {
        public string Token { get; set; }
        public string DeviceID { get; set; }

        public bool IsValid { get; set; }
        public bool IsOnBlackList { get; set; }
        public string ErrorMessage { get; set; }
    }
}
