using System;

/// <summary>
/// Tables of the database of the app's previous version (qualanexMobile.db), read once by AndroidMigration
/// to carry the account, the device, the settings and the pending locations over to the new database.
/// </summary>
public static class OldTables
{
    public class account
    {
        public string user { get; set; }
        public string password { get; set; }
        public string client { get; set; }
        public string token { get; set; }
        public int numcli { get; set; }
        public int userId { get; set; }
        public string deviceAlias { get; set; }
        public string assignedCompanyName { get; set; }
        public int assignedTrailerID { get; set; }
        public string assignedTrailerName { get; set; }
        public int assignedVehicleID { get; set; }
        public string assignedVehicleName { get; set; }
        public bool assignedVehicleCanHaveTrailer { get; set; }
        public bool assignedVehicleIsUnknown { get; set; }
        public int assignedDriverID { get; set; }
        public string assignedDriverIdIdentificador { get; set; }
        public string assignedDriverIdentificadorFormated { get; set; }
        public string assignedDriverName { get; set; }
        public bool assignedDriverIsUnknown { get; set; }
        public bool assignedDriverHasCardVerification { get; set; }
        public bool assignedDriverHasPassword { get; set; }
        public string assignedDriverPassword { get; set; }
        public int assignedDriverCardID { get; set; }
        public string assignedDriverCardName { get; set; }
        public int state { get; set; }
        public int StateColor { get; set; }
    }

    public class deviceInfo
    {
        public string DeviceId { get; set; }
        public int? IdDevice { get; set; }
    }

    public class settings
    {
        public bool mChatEnabled { get; set; }
        public bool mFilesDownloadEnabled { get; set; }
        public bool mFleetDocsEnabled { get; set; }
        public bool mLocalizationEnabled { get; set; }
        public long mGpsFrequency { get; set; }
        public bool mZalsalorEnabled { get; set; }
        public bool mCanChangeDriver { get; set; }
        public bool mCanChangeVehicle { get; set; }
        public bool mAddPOIEnabled { get; set; }
        public bool mTripManagementEnabled { get; set; }
        public bool mUseWifiOnly { get; set; }
        public bool mUseWifiOnlyForDocs { get; set; }
    }

    public class pendingLocations
    {
        public double latitude { get; set; }
        public double longitude { get; set; }
        public double altitude { get; set; }
        public double accuracy { get; set; }
        public double speed { get; set; }
        public double? speedAccuracy { get; set; }
        public double distanceSinceLast { get; set; }
        public string providerName { get; set; }
        public DateTime locationTime { get; set; }
        public int state { get; set; }
        public int? IdDriver { get; set; }
        public int? IdVehicle { get; set; }
        public int? IdTrailer { get; set; }
    }
}
