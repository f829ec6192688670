/*
 * Saves the driver, vehicle and trailer chosen on a device, with an optional driver slot and a
 * Portugal event flag.
 */
using System;

namespace MobileApi.WS.Models.DeviceConfiguration.UserConfiguration
{
	public class SaveUserConfigurationModel
	{
        public Int32 SelectedDriverID { get; set; }
        public Int32 SelectedVehicleID { get; set; }
        public Int32 SelectedTrailerID { get; set; }
        public Int32 Numcli { get; set; }
        public String DeviceID { get; set; }
        /// <summary>
        /// DeviceUtcTime and AppVersion are read-only and recomputed on every read, so they show
        /// the time of serialization.
        /// </summary>
        public DateTime DeviceUtcTime
        {
            get
            {
                return DateTime.UtcNow;
            }
        }
        public String AppVersion
        {
            get
            {
                return global::MobileApi.Comun.CommonRepository.GetAppVersion();
            }
        }
        /// <summary>
        /// Nullable, so a missing slot is null instead of 0.
        /// </summary>
        public Byte? DriverSlot { get; set; }
        public Boolean HasToSendPortugalEvent { get; set; }

        
		public SaveUserConfigurationModel()
		{
            HasToSendPortugalEvent = false;
		}
	}
}
