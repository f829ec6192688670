/*
 * Moves data from an older on-device SQLite database into the current app database and then
 * removes the old file. GetAndroidDbDataAndSave looks for the old file at a fixed path. It reads
 * the first account, device info and settings rows plus every pending location. For each record
 * found, it replaces the matching current table with a converted row. Locations are appended only
 * when device info was also found. The old file is deleted once the account and device inserts,
 * where attempted, have succeeded; otherwise it stays and the outcome is logged.
 */
using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.WS.Enums;
using SQLite;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValvoLor.Droid.Services;
using static OldTables;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ValvoLor.Droid.Migration
{
    public class AndroidMigration
    {
        /// <summary>
        /// Public and static, so GetOldDbPath picks up any change to this name.
        /// </summary>
        public static string OldDbName = "qualanexMobile.db";
        private const LogContext _context = LogContext.Migration;
        /// <summary>
        /// A new DBPathService resolves the path on every access.
        /// </summary>
        private static string DbPath => new DBPathService().GetDataBasePath();

        public string GetOldDbPath()
        {
            // A fixed app-private directory joined with OldDbName; it is not derived from the
            // runtime's data directory.
            string BaseDir = "/data/user/0/com.qualanex/databases";
            string path = Path.Combine(BaseDir, OldDbName);

            return path;
        }

        /// <summary>
        /// Returns false both when the file is absent and when the check throws; only the second
        /// case is logged.
        /// </summary>
        private bool AndroidStudioDbExists()
        {
            bool exists = false;

            try
            {
                if (System.IO.File.Exists(GetOldDbPath()))
                {
                    exists = true;
                }
              
            }
            catch (System.Exception ex)
            {
                exists = false;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in AndroidStudioDbExists", ex);
            }

            return exists;
        }

        public void GetAndroidDbDataAndSave() {
            try
			{
                // Without the old file the current database is left alone. That is also the state
                // after a successful run deletes the file.
                if (AndroidStudioDbExists())
                {
                    new LogRepository(DbPath).SaveLog(_context, LogType.Info, "Is a Version update old db exists");

                    account lastAccount;
                    deviceInfo lastDeviceInfo;
                    List<pendingLocations> lastSavedLocations;
                    settings lastSettings;
                   

                    // All old data is read and its connection closed before the current database
                    // is opened, so only one connection is open at a time.
                    using (SQLiteConnection cnnA = new SQLiteConnection(GetOldDbPath())) 
                    {
                        // Only the first row of account, device info and settings is used; any
                        // further rows are ignored.
                        lastAccount = cnnA.Table<account>().FirstOrDefault();
                        lastDeviceInfo = cnnA.Table<deviceInfo>().FirstOrDefault();
                        lastSavedLocations = cnnA.Table<pendingLocations>().ToList();
                        lastSettings = cnnA.Table<settings>().FirstOrDefault();
                        cnnA.Close();
                    }
                    
                    // Locations alone trigger nothing: at least one of the three single-row
                    // records must exist.
                    if (lastAccount != null || lastDeviceInfo != null || lastSettings != null)
                    {
                        // Flags start true, so a record missing from the old database does not
                        // block deleting the file.
                        bool accountFlag = true;
                        bool devicesFlag = true;
                        bool settingsFlag = true;

                        using (SQLiteConnection cnn = new SQLiteConnection(DbPath))
                        {

                            if (lastAccount != null)
                            {
                                // The current table is emptied first, leaving the migrated row as
                                // the only account.
                                cnn.DeleteAll<LogedAccount>();

                                // Field-by-field copy of the old account; the migrated driver
                                // always takes slot Driver1.
                                LogedAccount LogedAccount = new LogedAccount()
                                {
                                    //LogedAccount
                                    User = lastAccount.user,
                                    Password = lastAccount.password,
                                    Client = lastAccount.client,
                                    Token = lastAccount.token,
                                    CompanyName = lastAccount.assignedCompanyName,
                                    Numcli = lastAccount.numcli,
                                    UserId = lastAccount.userId,
                                    DeviceAlias = lastAccount.deviceAlias,
                                    AsignedTrailerID = lastAccount.assignedTrailerID,
                                    AsignedTrailerLabel = lastAccount.assignedTrailerName,
                                    AsignedVehicleCanHaveTrailer = lastAccount.assignedVehicleCanHaveTrailer,
                                    AsignedVehicleID = lastAccount.assignedVehicleID,
                                    AsignedVehicleIsUnknown = lastAccount.assignedVehicleIsUnknown,
                                    AsignedVehicleLabel = lastAccount.assignedVehicleName,
                                    AssignedDriverID = lastAccount.assignedDriverID,
                                    AssignedDriverIdIdentificador = lastAccount.assignedDriverIdIdentificador,
                                    AssignedDriverIdentificadorFormated = lastAccount.assignedDriverIdentificadorFormated,
                                    AssignedDriverIsUnknown = lastAccount.assignedDriverIsUnknown,
                                    AssignedDriverName = lastAccount.assignedDriverName,
                                    AssignedDriverHasCardVerification = lastAccount.assignedDriverHasCardVerification,
                                    AssignedDriverHasPassword = lastAccount.assignedDriverHasPassword,
                                    AssignedDriverPassword = lastAccount.assignedDriverPassword,
                                    AssignedDriverSlot = (byte)DriverCard.Enums.DriverCardSlot.Driver1,
                                    DriverCardCardID = lastAccount.assignedDriverCardID,
                                    DriverCardCardNumber = lastAccount.assignedDriverCardName,
                                    //Team Configuration Not set on Old DataBase
                                    AsignedTeamDriverID = -1,
                                    AsignedTeamDriverIdentifier = string.Empty,
                                    AsignedTeamDriverName = string.Empty,
                                    AsignedTeamDriverSlot = (byte)DriverCard.Enums.DriverCardSlot.Undefined
                                };

                              
                                // Insert returns the number of rows added, so any value above zero
                                // counts as success.
                                var result = cnn.Insert(LogedAccount);
                                accountFlag = result > 0;
                            }

                            if (lastDeviceInfo != null)
                            {
                                cnn.DeleteAll<DeviceInformation>();
                                // StateColor is read as a packed ARGB integer. Without an account
                                // it is 0, so every channel, alpha included, is 0.
                                var HexColor = new Android.Graphics.Color(lastAccount != null ? lastAccount.StateColor : 0);
                                // Each 0–255 channel is scaled to the 0–1 range
                                // Xamarin.Forms.Color expects, for example 255 to 1.0 and 128 to
                                // about 0.502, before ToHex builds the stored string.
                                var colorForms = new Xamarin.Forms.Color(HexColor.R / 255.0, HexColor.G / 255.0, HexColor.B / 255.0, HexColor.A / 255.0);


                                // Manufacturer and model come from the current device through
                                // Xamarin.Essentials, not from the old record. Alias and state
                                // fall back to an empty string and 0 when there is no account.
                                DeviceInformation di = new DeviceInformation() 
                                {
                                    DeviceAlias = lastAccount !=null? lastAccount.deviceAlias : string.Empty,
                                    DeviceSN = lastDeviceInfo.DeviceId,
                                    IdDevice = lastDeviceInfo.IdDevice,
                                    ManuFacturer = DeviceInfo.Manufacturer,
                                    Model = DeviceInfo.Model,
                                    State = lastAccount != null ? lastAccount.state : 0,
                                    StateHex = colorForms.ToHex()
                                };
                                var result = cnn.Insert(di);
                                devicesFlag = result > 0;
                            }

                            if (lastSettings != null)
                            {
                                // The current settings table is emptied so the migrated row
                                // becomes the only one.
                                cnn.DeleteAll<DeviceSettings>();

                                // Alias lock, document upload, licence control and driver posting
                                // are fixed values rather than copied. The driver and vehicle
                                // locks are the inverse of the old can-change flags.
                                DeviceSettings ds = new DeviceSettings() 
                                {
                                    //device settings
                                    LockAliasSelection = false,
                                    ChatEnabled = lastSettings.mChatEnabled,
                                    DocumentsUploaderEnabled = true,
                                    DriverLicenceControlMode= true,
                                    DriverPostingEnabled = true,
                                    FilesDownloadEnabled = lastSettings.mFilesDownloadEnabled,
                                    FleetDocumentsEnabled = lastSettings.mFleetDocsEnabled,
                                    GpsEnabled = lastSettings.mLocalizationEnabled,
                                    GpsFrequency = (int)lastSettings.mGpsFrequency,
                                    ZalsalorEnabled = lastSettings.mZalsalorEnabled,
                                    LockDriverSelection = !lastSettings.mCanChangeDriver,
                                    LockVehicleSelection = !lastSettings.mCanChangeVehicle,
                                    POIEnabled = lastSettings.mAddPOIEnabled,
                                    TripManagementEnabled = lastSettings.mTripManagementEnabled,
                                    UseWifiOnly = lastSettings.mUseWifiOnly,
                                    UseWifiOnlyForDocumentsFiles = lastSettings.mUseWifiOnlyForDocs,
                                    UseWifiOnlyForTachoFiles = lastSettings.mUseWifiOnlyForDocs
                                };
                                
                                var result = cnn.Insert(ds);
                                settingsFlag = result > 0;
                            }

                            // Locations need device info for IdDevice. They are appended without
                            // clearing the table, so existing saved locations stay.
                            if (lastSavedLocations != null && lastSavedLocations.Count() > 0 && lastDeviceInfo != null)
                            {
                                var LocationsTORestore = (from x in lastSavedLocations
                                                          select new SavedLocations { 
                                                              // Each old location becomes one row stamped with the
                                                              // current app version. A null old IdDevice becomes
                                                              // -1, driver slot and odometer stay null, the
                                                              // comment is empty and IsPoi is false.
                                                              Accuracy = x.accuracy,
                                                              Altitude = x.altitude,
                                                              AppVersion = CommonRepository.GetAppVersion(),
                                                              SpeedAccuracy = x.speedAccuracy,
                                                              Comment = string.Empty,
                                                              DistanceSinceLast = x.distanceSinceLast,
                                                              DriverSlot = null,
                                                              IdDevice = lastDeviceInfo.IdDevice !=null ? (int)lastDeviceInfo.IdDevice : -1,
                                                              IdDriver = x.IdDriver,
                                                              IdTrailer = x.IdTrailer,
                                                              IdVehicle = x.IdVehicle,
                                                              IsPoi = false,
                                                              Latitude = x.latitude,
                                                              LocationTimeUTC = x.locationTime,
                                                              Longitude =  x.longitude,
                                                              Odometer = null,
                                                              ProviderName = x.providerName,
                                                              Speed = x.speed,
                                                              State = (State)x.state

                                                          }).ToList();
                                // Location inserts feed no flag. Only an exception stops the run
                                // here, and that skips the deletion below.
                                cnn.InsertAll(LocationsTORestore);

                            }
                            cnn.Close();
                        }
                       
                        if (accountFlag && devicesFlag )
                        {
                            new LogRepository(DbPath).SaveLog(_context, LogType.Info, "All data restored from old version");
                            // Once the file is deleted, later runs stop at the existence check.
                            File.Delete(GetOldDbPath());
                        }
                        else
                        {
                            // The old file is kept, so the next call repeats the migration and
                            // clears and refills the single-row tables again.
                            new LogRepository(DbPath).SaveLog(_context, LogType.Info, "Imposible to restore data from old version");
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception ends the run and is only logged. Rows already inserted stay,
                // because each insert commits on its own with no surrounding transaction.
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetAndroidDbDataAndSave", ex);
            }
        }
    }
}
