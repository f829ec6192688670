/*
 * Request base whose DeviceType and AppVersion are computed, not stored; the state variant adds a
 * Content string.
 */
using MobileApi.Comun;

namespace MobileApi.WS.Models
{
    public class BaseRequestModel
    {
        public string Language { get; set; }
        public string DeviceID { get; set; }
        /// <summary>
        /// Has no setter; each read calls CommonRepository again.
        /// </summary>
        public string DeviceType => CommonRepository.GetDevicePlatform();

        public string AppVersion => CommonRepository.GetAppVersion();
    }

    public class BaseRequestStateModel: BaseRequestModel
    {
        public string Content { get; set; }

        public BaseRequestStateModel()
        {
            Content = "";
        }
    }
}
