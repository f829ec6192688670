namespace MobileApi.WS.Models.Chat.HubModels
{
    public enum UserType
    {
        /// <summary>
        /// Android y iOS
        /// </summary>
        Mobile,

        /// <summary>
        /// Web Desktop
        /// </summary>
        Web
    }
}
