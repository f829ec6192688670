/*
 * Keeps the device's feature switches, Wi-Fi-only transfer options, GPS settings and selection
 * locks as one SQLite row, either blank or copied from a server FeaturesVisibilitySettingsModel.
 * The copying constructor turns the server model into a storable row, and reading rows back uses
 * the parameterless one.
 */
using MobileApi.WS.Models.DeviceConfiguration.ServerConfiguration;
using SQLite;

namespace MobileApi.SqLite.Tables
{
    [Table(nameof(DeviceSettings))]
    public class DeviceSettings
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public bool POIEnabled { get; set; }
        public bool FilesDownloadEnabled { get; set; }
        public bool DocumentsUploaderEnabled { get; set; }
        public bool TachoAppEnabled { get; set; }
        public bool LogOutEnabled { get; set; }
        public bool ClandestinosEnabled { get; set; }
        public bool TripManagementEnabled { get; set; }
        public bool ZalsalorEnabled { get; set; }
        public bool DriverPostingEnabled { get; set; }
        public bool FleetDocumentsEnabled { get; set; }
        public bool ChatEnabled { get; set; }
        public bool UseWifiOnly { get; set; }
        public bool UseWifiOnlyForTachoFiles { get; set; }
        public bool UseWifiOnlyForDocumentsFiles { get; set; }
        public bool GpsEnabled { get; set; }
        /// <summary>
        /// Plain integer copied from the server model; no unit or range is enforced here.
        /// </summary>
        public int GpsFrequency { get; set; }
        public bool LockDriverSelection { get; set; }   
        public bool LockVehicleSelection { get; set; }  
        public bool LockAliasSelection { get; set; }  
        public bool DriverLicenceControlMode { get; set; }  

        /// <summary>
        /// Parameterless constructor that sqlite-net needs to create instances when it reads rows;
        /// it leaves every flag false and GpsFrequency at 0.
        /// </summary>
        public DeviceSettings()
        { }
        /// <summary>
        /// Copies all twenty settings properties from the server model; Id is not set and stays 0.
        /// The model must not be null, since the first read of it would throw
        /// NullReferenceException.
        /// </summary>
        public DeviceSettings(FeaturesVisibilitySettingsModel model)
        {
            TripManagementEnabled = model.TripManagementEnabled;
            ZalsalorEnabled = model.ZalsalorEnabled;
            DriverPostingEnabled = model.DriverPostingEnabled;
            FleetDocumentsEnabled = model.FleetDocumentsEnabled;
            ChatEnabled = model.ChatEnabled;
            UseWifiOnly = model.UseWifiOnly;
            UseWifiOnlyForTachoFiles = model.UseWifiOnlyForTachoFiles;
            UseWifiOnlyForDocumentsFiles = model.UseWifiOnlyForDocumentsFiles;
            GpsEnabled = model.GpsEnabled;
            GpsFrequency = model.GpsFrequency;
            LockDriverSelection = model.LockDriverSelection;
            LockVehicleSelection = model.LockVehicleSelection;
            LockAliasSelection = model.LockAliasSelection;
            DriverLicenceControlMode = model.DriverLicenceControlMode;
            POIEnabled = model.POIEnabled;
            FilesDownloadEnabled = model.FilesDownloadEnabled;
            DocumentsUploaderEnabled = model.DocumentsUploaderEnabled;
            TachoAppEnabled = model.TachoAppEnabled;
            LogOutEnabled = model.LogOutEnabled;
            ClandestinosEnabled = model.ClandestinosEnabled;
        }
    }
}
