/*
 * Stores the device's feature settings and its list of available states in a local SQLite
 * database, and compares a fresh login result against the stored settings to raise change
 * notifications. Most methods take a lock on dbController.DbLocker, open their own connection on
 * the static DbPath, read or write, and close it. On any exception they log through LogRepository
 * and return a fixed fallback value instead of throwing. Settings live as one DeviceSettings row
 * read with FirstOrDefault, so SaveDeviceSettings clears both tables before writing.
 * DevicesSettingsChanged builds a list of detected changes, saves the new token, settings and
 * configuration, and then hands the list to NotifyChanges, which logs and forwards each change.
 */
using MobileApi;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Tables;
using MobileApi.WS.Enums;
using MobileApi.WS.Models;
using MobileApi.WS.Models.DeviceConfiguration;
using MobileApi.WS.Models.DeviceConfiguration.ServerConfiguration;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

namespace MobileApi.SqLite.Repository
{
    public class DeviceSettingsRepository
    {
        /// <summary>
        /// Static, so every constructor call overwrites it for all instances; the code in this
        /// class always passes the same path it already holds.
        /// </summary>
        public static string DbPath;
        /// <summary>
        /// Tags every log entry written from this repository.
        /// </summary>
        public const LogContext _context = LogContext.DeviceSettingsRepository;

        public DeviceSettingsRepository(string dbPath)
        {
            DbPath = dbPath;
            dbController db =  new dbController(dbPath);
        }

        /// <summary>
        /// Replaces all stored settings and states with the model's contents; returns true only
        /// when the settings row and every state row were inserted.
        /// </summary>
        public bool SaveDeviceSettings(FeaturesVisibilitySettingsModel model)
        {
            var ret = false;

            try
            {
                lock (dbController.DbLocker)
                {
                    var devicesettings = new DeviceSettings(model);

                    using (var db = new SQLite.SQLiteConnection(DbPath, true))
                    {
                        // Both tables are emptied first so that only one settings row and the
                        // current state list remain; every getter here reads the first settings
                        // row it finds.
                        db.DeleteAll<DeviceSettings>();
                        db.DeleteAll<SettingsEstates>();
                        var affected = db.Insert(devicesettings);
                        // The second argument of sqlite-net's InsertAll runs the inserts in one
                        // transaction. If AvaliableStates is null, Select throws, the catch logs
                        // it and the method returns false.
                        var aff2 = db.InsertAll(model.AvaliableStates
                            .Select(x =>
                            {
                                return new SettingsEstates()
                                {
                                    State = x.State,
                                    HexColor = x.ColorHex
                                };
                            })
                            .ToList(), true);
                        // Example: with three states in the model, aff2 must be 3 and the settings
                        // insert must report at least one row for the result to be true.
                        ret = affected > 0 && aff2 == model.AvaliableStates.Count();

                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SaveDeviceSettings", ex);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Returns the first settings row, or null when the table is empty or the read fails, so
        /// callers must handle null.
        /// </summary>
        public DeviceSettings GetDeviceSettings()
        {
            DeviceSettings ret = null;

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLite.SQLiteConnection(DbPath, true))
                    {
                        var result = db.Table<DeviceSettings>().FirstOrDefault();

                        if (result != null)
                        {
                            ret = result;
                        }

                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetDeviceSettings", ex);
                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Casts each stored State value to the State enum and drops the hex color; the result is
        /// an empty list when the table is empty or on error.
        /// </summary>
        public List<State> GetAvailableStates()
        {
            var ret = new List<State>();

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLite.SQLiteConnection(DbPath, true))
                    {
                        List<SettingsEstates> result = db.Table<SettingsEstates>().ToList();

                        if (result != null)
                        {
                            ret = result.Select(x =>
                            {
                                return (State)x.State;
                            }).ToList();
                        }

                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetAvailableStates", ex);
                ret = new List<State>();
            }

            return ret;
        }

        /// <summary>
        /// Same read as GetAvailableStates but keeps each state's hex color by pairing the two in a
        /// SelectedStateModel.
        /// </summary>
        public List<SelectedStateModel> GetAvailableStatesModel()
        {
            var ret = new List<SelectedStateModel>();

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLite.SQLiteConnection(DbPath, true))
                    {
                        List<SettingsEstates> result = db.Table<SettingsEstates>().ToList();

                        if (result != null)
                        {
                            ret = result.Select(x =>
                            {
                                return new SelectedStateModel((State)x.State, x.HexColor);
                            }).ToList();
                        }

                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetAvailableStates", ex);
                ret = new List<SelectedStateModel>();
            }

            return ret;
        }

        /// <summary>
        /// Appends rows without clearing the table, so call DeleteStates first to replace the list.
        /// The result is true whenever no exception occurs, regardless of how many rows were
        /// inserted.
        /// </summary>
        public bool SaveAvailableStates(List<AvaliableStateModel> avaliableStates)
        {
            var ret = false;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLite.SQLiteConnection(DbPath, true))
                    {
                        // The insert count is not checked; only an exception makes the method
                        // return false.
                        var aff2 = db.InsertAll(avaliableStates
                            .Select(x =>
                            {
                                return new SettingsEstates()
                                {
                                    State = x.State,
                                    HexColor = x.ColorHex
                                };
                            })
                            .ToList(), true);

                        ret = true;

                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SaveAvailableStates", ex);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Removes every state row. Errors are logged and swallowed, so the caller cannot tell
        /// whether the delete happened.
        /// </summary>
        public void DeleteStates()
        {
            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLite.SQLiteConnection(DbPath, true))
                    {
                        db.DeleteAll<SettingsEstates>();

                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in DeleteStates", ex);
            }
        }

        /// <summary>
        /// Returns the inverse of LockDriverSelection. With no settings row or on error it returns
        /// true, so selection stays allowed by default.
        /// </summary>
        public bool ChangeDriverEnabled()
        {
            var ret = true;

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLite.SQLiteConnection(DbPath, true))
                    {
                        var result = db.Table<DeviceSettings>().FirstOrDefault();

                        if (result != null)
                        {
                            ret = !result.LockDriverSelection;
                        }

                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ChangeDriverEnabled", ex);
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Inverse of LockVehicleSelection, defaulting to true when there is no row or the read
        /// fails.
        /// </summary>
        public bool ChangeVehicleEnabled()
        {
            var ret = true;

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLite.SQLiteConnection(DbPath, true))
                    {
                        var result = db.Table<DeviceSettings>().FirstOrDefault();

                        if (result != null)
                        {
                            ret = !result.LockVehicleSelection;
                        }

                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ChangeVehicleEnabled", ex);
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Inverse of LockAliasSelection, defaulting to true when there is no row or the read
        /// fails.
        /// </summary>
        public bool ChangeAliasEnabled()
        {
            var ret = true;

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLite.SQLiteConnection(DbPath, true))
                    {
                        var result = db.Table<DeviceSettings>().FirstOrDefault();

                        if (result != null)
                        {
                            ret = !result.LockAliasSelection;
                        }

                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ChangeAliasEnabled", ex);
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// True unless the stored settings require Wi-Fi for tacho files; also true when there is
        /// no row or on error.
        /// </summary>
        public bool SendTachoFilesWithoutWiFiEnabled()
        {
            var ret = true;

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLite.SQLiteConnection(DbPath, true))
                    {
                        var result = db.Table<DeviceSettings>().FirstOrDefault();

                        if (result != null)
                        {
                            ret = !result.UseWifiOnlyForTachoFiles;
                        }

                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SendTachoFilesWithoutWiFiEnabled", ex);
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// True unless UseWifiOnly is set; also true when there is no row or on error.
        /// </summary>
        public bool SendFilesWithoutWiFiEnabled()
        {
            var ret = true;

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLite.SQLiteConnection(DbPath, true))
                    {
                        var result = db.Table<DeviceSettings>().FirstOrDefault();

                        if (result != null)
                        {
                            ret = !result.UseWifiOnly;
                        }

                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SendFilesWithoutWiFiEnabled", ex);
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// True unless UseWifiOnlyForDocumentsFiles is set; also true when there is no row or on
        /// error.
        /// </summary>
        public bool DownloadFilesWithoutWiFiEnabled()
        {
            var ret = true;

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLite.SQLiteConnection(DbPath, true))
                    {
                        var result = db.Table<DeviceSettings>().FirstOrDefault();

                        if (result != null)
                        {
                            ret = !result.UseWifiOnlyForDocumentsFiles;
                        }

                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in DownloadFilesWithoutWiFiEnabled", ex);
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Reads the current network profiles through Xamarin.Essentials rather than the database,
        /// so it takes no lock. Wi-Fi counts as available when it is one of the active profiles,
        /// and the method returns false on error.
        /// </summary>
        public bool IsWifiEnabled()
        {
            var ret = false;

            try
            {
                ret = Xamarin.Essentials.Connectivity.ConnectionProfiles.Contains(ConnectionProfile.WiFi);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in IsWifiEnabled", ex);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Returns 10000 when no settings row exists or the read fails. A stored value is returned
        /// as is, including zero or negative numbers.
        /// </summary>
        public int GetGpsFrecuency()
        {
            var ret = 10000;

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLite.SQLiteConnection(DbPath, true))
                    {
                        var result = db.Table<DeviceSettings>().FirstOrDefault();

                        if (result != null)
                        {
                            ret = result.GpsFrequency;
                        }

                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetGpsFrecuency", ex);

                ret = 10000;
            }

            return ret;
        }

        /// <summary>
        /// Unlike most flag getters here, this one defaults to false when there is no settings row
        /// or on error.
        /// </summary>
        public bool IsGpsEnabled()
        {
            bool ret = false;

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLite.SQLiteConnection(DbPath, true))
                    {
                        var result = db.Table<DeviceSettings>().FirstOrDefault();

                        if (result != null)
                        {
                            ret = result.GpsEnabled;
                        }

                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in IsGpsEnabled", ex);

                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Returns the stored LogOutEnabled value, defaulting to true when there is no row or on
        /// error.
        /// </summary>
        public bool IsLogOutEnabled()
        {
            bool ret = true;

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLite.SQLiteConnection(DbPath, true))
                    {
                        var result = db.Table<DeviceSettings>().FirstOrDefault();

                        if (result != null)
                        {
                            ret = result.LogOutEnabled;
                        }

                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SendTachoFilesWithoutWiFiEnabled", ex);
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Returns false only when a LogOut change was recorded. Any exception clears the list, so
        /// the method then returns true without notifying anyone. If actualSettings or the logged
        /// account is null, the comparisons below throw and take that path, and nothing is saved.
        /// </summary>
        public bool DevicesSettingsChanged(LoginResultModel loginResult, DeviceSettings actualSettings)
        {
            List<DeviceSettingsChanged> ret = new List<DeviceSettingsChanged>();
            try
            {
                // && binds tighter than ||, so the login is accepted when Success holds and either
                // AlreadyUsed is set or all five checks pass: not blacklisted, valid, not used by
                // another customer, has a contract, and has a driver or vehicle in force.
                if (loginResult != null &&
                    (loginResult.Success &&
                    (loginResult.AlreadyUsed ||
                    !loginResult.IsOnBlackList && loginResult.IsValid && !loginResult.AlreadyUsedInAnotherCustommer && loginResult.HasContract && loginResult.HasAnyDriverOrVehicleInForce)))
                {
                    // An accepted login also needs a driver or a vehicle whose ID is not -1;
                    // otherwise the token is cleared and the session is treated as logged out.
                    if ((loginResult.DeviceConfig.Driver != null && loginResult.DeviceConfig.Driver.ID != -1) ||
                       (loginResult.DeviceConfig.Vehicle != null && loginResult.DeviceConfig.Vehicle.ID != -1))
                    {
                        var mfs = loginResult.MainFeaturesSettings;

                        // The stored account supplies the assigned driver, vehicle and trailer
                        // that the login's configuration is compared against.
                        var lac = new LogedAccountRepository(DbPath).GetLoggedAccount();

                        var loginDriver = loginResult.DeviceConfig.Driver;
                        var configDriver = lac.AsignedDriver;
                        var loginVehicle = loginResult.DeviceConfig.Vehicle;
                        var configVehicle = lac.AsignedVehicle;
                        var loginTrailer = loginResult.DeviceConfig.Trailer;
                        var configTrailer = lac.AsignedTrailer;

                        //Driving type - Compare labour card
                        if (loginDriver != null && configDriver != null && !loginDriver.IsUnknown && !configDriver.IsUnknown && loginDriver.ID == configDriver.ID && loginDriver.Slot != configDriver.Slot)
                        {
                            // Three transitions count as an update that only needs a notice:
                            // stored Solo to new slot 0, stored slot 0 to new Solo, and stored
                            // Solo to new CoDriver. Example: stored SoloDriving and new CoDriver
                            // gives DriverSlotOnlyUpdate, while any other differing pair gives
                            // DriverSlot.
                            if ((configDriver.Slot == DrivingType.SoloDriving && (byte)loginDriver.Slot == 0) ||
                                (((byte)configDriver.Slot == 0 && loginDriver.Slot == DrivingType.SoloDriving ||
                                configDriver.Slot == DrivingType.SoloDriving && loginDriver.Slot == DrivingType.CoDriver)))
                            {
                                ret.Add(DeviceSettingsChanged.DriverSlotOnlyUpdate);
                            }
                            else
                            {
                                ret.Add(DeviceSettingsChanged.DriverSlot);
                            }

                        }

                        //Gps Frequency
                        if (actualSettings.GpsFrequency != mfs.GpsFrequency)
                        {
                            ret.Add(DeviceSettingsChanged.GpsSettings);
                        }

                        //Gps Enabled State
                        if (actualSettings.GpsEnabled != mfs.GpsEnabled)
                        {
                            ret.Add(DeviceSettingsChanged.GpsEnabledState);
                        }

                        //Driver, Vehicle or Trailer
                        if ((loginDriver == null ? -1 : loginDriver.ID) != (configDriver == null ? -1 : configDriver.ID) ||
                            (loginDriver?.Card == null ? -1 : loginDriver.Card.CardID) != (configDriver?.Card == null ? -1 : configDriver.Card.CardID) ||
                            (loginVehicle == null ? -1 : loginVehicle.ID) != (configVehicle == null ? -1 : configVehicle.ID) ||
                            (loginTrailer == null ? -1 : loginTrailer.ID) != (configTrailer == null ? -1 : configTrailer.ID))
                        {
                            ret.Add(DeviceSettingsChanged.DriverChanged);
                        }

                        //Main Menu Buttons
                        if (actualSettings.ChatEnabled != mfs.ChatEnabled ||
                            actualSettings.ZalsalorEnabled != mfs.ZalsalorEnabled ||
                            actualSettings.POIEnabled != mfs.POIEnabled ||
                            actualSettings.TripManagementEnabled != mfs.TripManagementEnabled ||
                            actualSettings.FilesDownloadEnabled != mfs.FilesDownloadEnabled ||
                            actualSettings.TachoAppEnabled != mfs.TachoAppEnabled ||
                            actualSettings.LogOutEnabled != mfs.LogOutEnabled ||
                            actualSettings.ClandestinosEnabled != mfs.ClandestinosEnabled)
                        {
                            ret.Add(DeviceSettingsChanged.MainMenuButtonsChanged);
                        }

                        // The saves come after every comparison so the checks above see the old
                        // state. They also come before NotifyChanges, so handlers and the GPS
                        // notice read the newly stored values.
                        new DeviceRepository(DbPath).SaveToken(loginResult.Token);
                        // SaveDeviceSettings clears and rewrites both settings tables, so the
                        // stored state list becomes the login's list.
                        new DeviceSettingsRepository(DbPath).SaveDeviceSettings(loginResult.MainFeaturesSettings);
                        new LogedAccountRepository(DbPath).SaveConfiguration(loginResult.DeviceConfig);
                        new DeviceRepository(DbPath).CheckIfSelectedStateIsValid(loginResult.MainFeaturesSettings.AvaliableStates);
                    }
                    else
                    {
                        // A null token is saved, so the device stops holding a valid session
                        // before the LogOut notice is sent.
                        new DeviceRepository(DbPath).SaveToken(null);
                        ret.Add(DeviceSettingsChanged.LogOut);
                    }
                }
                else
                {
                    new DeviceRepository(DbPath).SaveToken(null);
                    ret.Add(DeviceSettingsChanged.LogOut);
                }

                // Notifications are sent only when at least one change was found; Distinct keeps
                // each kind from being sent twice.
                if (ret.Count() > 0)
                {
                    NotifyChanges(ret.Distinct().ToList());
                }
            }
            catch (Exception ex)
            {
                ret = new List<DeviceSettingsChanged>();
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in DevicesSettingsChanged", ex);
            }

            // Equivalent to !ret.Contains(LogOut); a logout means the caller must not keep the
            // session.
            return ret.Contains(DeviceSettingsChanged.LogOut) ? false : true;
        }

        /// <summary>
        /// Walks the changes by their integer enum value, so notices go out in the declaration
        /// order of DeviceSettingsChanged rather than the order they were found. Each change writes
        /// a warning log and then calls CommonRepository.NotifyMobileApi with its matching
        /// AppHelperHandlerEnum.
        /// </summary>
        private void NotifyChanges(List<DeviceSettingsChanged> ret)
        {
            foreach (var change in ret.OrderBy(x => (int)x))
            {
                switch (change)
                {
                    case DeviceSettingsChanged.LogOut:
                        new LogRepository(DbPath).SaveLog(_context, LogType.Warning, "Token invalidated");
                        CommonRepository.NotifyMobileApi(new AppHelperHandlerModel(AppHelperHandlerEnum.TokenInvalidated));
                        break;
                    case DeviceSettingsChanged.DriverChanged:
                        new LogRepository(DbPath).SaveLog(_context, LogType.Warning, "Driver, Vehicle or Trailer changed");
                        CommonRepository.NotifyMobileApi(new AppHelperHandlerModel(AppHelperHandlerEnum.DriverInfoChanged));
                        break;
                    case DeviceSettingsChanged.DriverSlot:
                        new LogRepository(DbPath).SaveLog(_context, LogType.Warning, "Driver slot changed");
                        CommonRepository.NotifyMobileApi(new AppHelperHandlerModel(AppHelperHandlerEnum.DriverSlotChanged));
                        break;
                    case DeviceSettingsChanged.DriverSlotOnlyUpdate:
                        new LogRepository(DbPath).SaveLog(_context, LogType.Warning, "Driver slot changed driver now is first driver");
                        CommonRepository.NotifyMobileApi(new AppHelperHandlerModel(AppHelperHandlerEnum.DriverSlotChangedOnlyNotify));
                        break;
                    case DeviceSettingsChanged.GpsSettings:
                        new LogRepository(DbPath).SaveLog(_context, LogType.Warning, "Gps settings changed");
                        CommonRepository.NotifyMobileApi(new AppHelperHandlerModel(AppHelperHandlerEnum.GpsSettingsChanged));
                        break;
                    case DeviceSettingsChanged.GpsEnabledState:
                        new LogRepository(DbPath).SaveLog(_context, LogType.Warning, "Gps enabled state changed");
                        // Sends the GPS enabled flag read back from the database. When called from
                        // DevicesSettingsChanged, that read already sees the settings saved from
                        // the login result.
                        CommonRepository.NotifyMobileApi(new AppHelperHandlerModel(AppHelperHandlerEnum.GpsEnabledChanged, new DeviceSettingsRepository(DbPath).IsGpsEnabled()));
                        break;
                    case DeviceSettingsChanged.MainMenuButtonsChanged:
                        new LogRepository(DbPath).SaveLog(_context, LogType.Warning, "Main Menu Buttons Changed");
                        CommonRepository.NotifyMobileApi(new AppHelperHandlerModel(AppHelperHandlerEnum.MainMenuButtonsChanged));
                        break;
                }
            }
        }
    }
}
