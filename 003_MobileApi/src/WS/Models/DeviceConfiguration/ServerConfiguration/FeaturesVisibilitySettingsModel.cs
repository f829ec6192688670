/*
 * Holds server feature switches and device settings sent to the client, with BaseResultModel
 * status. A successful instance starts with GPS off and a frequency of 60. The error constructor
 * records the message, marks failure and forces a group of feature flags off.
 */
using System;
using System.Collections.Generic;

namespace MobileApi.WS.Models.DeviceConfiguration.ServerConfiguration
{
    public class FeaturesVisibilitySettingsModel: BaseResultModel
    {
        public Boolean TachoAppEnabled { get; set; }
        public Boolean LogOutEnabled { get; set; }
        public Boolean ClandestinosEnabled { get; set; }
        public Boolean POIEnabled { get; set; }
        public Boolean FilesDownloadEnabled { get; set; }
        public Boolean DocumentsUploaderEnabled { get; set; }
        public Boolean TripManagementEnabled { get; set; }
        public Boolean ZalsalorEnabled { get; set; }
        public Boolean DriverPostingEnabled { get; set; }
        public Boolean FleetDocumentsEnabled { get; set; }
        public Boolean ChatEnabled { get; set; }
        public Boolean UseWifiOnly { get; set; }
        public Boolean UseWifiOnlyForTachoFiles { get; set; }
        public Boolean UseWifiOnlyForDocumentsFiles { get; set; }
        public Boolean GpsEnabled { get; set; }
        public Int32 GpsFrequency { get; set; }
        public List<AvaliableStateModel> AvaliableStates { get; set; }
        public Boolean LockDriverSelection { get; set; }
        public Boolean LockVehicleSelection { get; set; }
        public Boolean LockAliasSelection { get; set; }
        public Boolean DriverLicenceControlMode { get; set; }

        public FeaturesVisibilitySettingsModel()
        {
            this.GpsEnabled = false;
            this.GpsFrequency = 60;
        }

        /// <summary>
        /// This does not chain to the parameterless constructor, so GpsFrequency is 0 here rather
        /// than 60. AvaliableStates stays null, as it does in both constructors.
        /// </summary>
        public FeaturesVisibilitySettingsModel(String errorMsg)
		{
            this.ErrorMessage = errorMsg;
            this.Success = false;
            // A single chained assignment: a C# assignment yields its value, so false flows right
            // to left into every listed flag. Flags not listed, such as the lock settings, keep
            // their default false.
            this.FilesDownloadEnabled =
            this.DocumentsUploaderEnabled =
            this.GpsEnabled =
            this.DocumentsUploaderEnabled =
            this.UseWifiOnly =
            this.UseWifiOnlyForDocumentsFiles =
            this.TripManagementEnabled =
            this.ZalsalorEnabled =
            this.DriverPostingEnabled =
            this.FleetDocumentsEnabled =
            this.ChatEnabled = false;
        }
    }
}
