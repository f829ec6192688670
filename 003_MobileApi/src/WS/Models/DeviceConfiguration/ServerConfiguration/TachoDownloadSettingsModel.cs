/*
 * Holds tachograph download settings for a device: five file-type switches plus flags for full,
 * date range, since-last and day-count downloads. The error constructor only sets the message and
 * failure, so all flags stay false, the dates stay DateTime.MinValue and DaysAmmount stays 0.
 */
using System;

namespace MobileApi.WS.Models.DeviceConfiguration.ServerConfiguration
{
    public class TachoDownloadSettingsModel: BaseResultModel
    {
        public bool Trtp02 { get; set; }
        public bool Trtp03 { get; set; }
        public bool Trtp04 { get; set; }
        public bool Trtp05 { get; set; }
        public bool Trtp06 { get; set; }

        public bool FullDownload { get; set; }

        public bool TimeRangeDownload { get; set; }
        public DateTime TimeRangeFrom { get; set; }
        public DateTime TimeRangeTo { get; set; }

        public bool DownloadSinceLast { get; set; }

        public bool DownloadDaysAmmountSinceNow { get; set; }
        public int DaysAmmount { get; set; }

        public TachoDownloadSettingsModel(String errorMsg)
		{
            this.ErrorMessage = errorMsg;
            this.Success = false;
        }

        public TachoDownloadSettingsModel()
        {
        }
    }
}
