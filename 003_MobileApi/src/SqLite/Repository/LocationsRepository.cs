/*
 * Stores device positions and points of interest in the SavedLocations table while offline and
 * reads them back as web-service models for upload. Both kinds share one table and are told apart
 * by IsPoi, so the size cap checked by CanSaveOflineLocation counts them together while reads and
 * deletes handle each kind separately. Every method opens a fresh SQLiteConnection under the
 * dbController.DbLocker lock, and errors are logged and replaced with a neutral result. The delete
 * methods take the count the caller sent and clear rows only if the table still holds exactly that
 * many, so nothing is cleared if rows were added after the read. GetLocationInfo separately builds
 * the current position header from the first device row and the first logged-account row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Tables;
using MobileApi.WS.Models;
using SQLite;

namespace MobileApi.SqLite.Repository
{
    /// <summary>
    ///     Locations repository with data access methods
    /// </summary>
    public class LocationsRepository
    {
        public const LogContext _context = LogContext.LocationsRepository;
        /// <summary>
        /// Static, so the most recently constructed repository decides the file that every instance
        /// uses.
        /// </summary>
        public static string DbPath;
        /// <summary>
        /// A combined limit on stored location and POI rows. CanSaveOflineLocation compares against
        /// it; the save methods do not.
        /// </summary>
        public const int MAXOFFLINELOCATIONS = 7000;

        public LocationsRepository(string dbPath)
        {
            DbPath = dbPath;
            dbController dbc = new dbController(DbPath);
        }

        public GetLocationModel GetLocationInfo()
        {
            GetLocationModel position = null;

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLiteConnection(DbPath))
                    {
                        // Only the first row of each table is used; if either one is missing the
                        // method returns null rather than a partial model.
                        DeviceInformation deviceInfo = db.Table<DeviceInformation>().FirstOrDefault();
                        LogedAccount logedAccount = db.Table<LogedAccount>().FirstOrDefault();
                        if (deviceInfo != null && logedAccount != null)
                        {
                            LogedAccountClass logedAccountClass = new LogedAccountClass(logedAccount);

                            // An unknown driver becomes a null id and a null slot. A trailer
                            // counts as absent when it is null or its ID is -1, and a vehicle
                            // counts as absent when it is null or IsUnknown. The stored device
                            // state is cast to WS.Enums.State.
                            position = new GetLocationModel()
                            {
                                AppVersion = CommonRepository.GetAppVersion(),
                                IdDevice = (int)deviceInfo.IdDevice,
                                IdDriver = (logedAccountClass.AsignedDriver.IsUnknown ? (int?)null : logedAccountClass.AsignedDriver.ID),
                                IdTrailer = (logedAccountClass.AsignedTrailer != null && logedAccountClass.AsignedTrailer.ID != -1 ? logedAccountClass.AsignedTrailer.ID : (int?)null),
                                IdVehicle = (logedAccountClass.AsignedVehicle != null && !logedAccountClass.AsignedVehicle.IsUnknown ? logedAccountClass.AsignedVehicle.ID : (int?)null),
                                State = (WS.Enums.State)deviceInfo.State,
                                DriverSlot = (logedAccountClass.AsignedDriver.IsUnknown ? (WS.Models.DeviceConfiguration.DrivingType?)null : logedAccountClass.AsignedDriver.Slot),
                            };
                        }
                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                position = null;
                new LogRepository(DbPath).SaveLog(LogContext.LocationsRepository, LogType.Error, "Error in GetLocationInfo", ex);
            }
            return position;
        }

        public bool CanSaveOflineLocation() 
        {
            int offlineLocationsCount = 0;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLiteConnection(DbPath))
                    {
                        // Counts every stored row, POIs included.
                        offlineLocationsCount = db.Table<SavedLocations>().Count();
                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // When the count fails the total is treated as zero, so the method answers true
                // and saving is allowed.
                offlineLocationsCount = 0;
                new LogRepository(DbPath).SaveLog(LogContext.LocationsRepository, LogType.Error, "Error in GetOfflineLocationsCount", ex);
            }

            // With 6999 rows stored this is true; with 7000 it is false.
            return offlineLocationsCount < MAXOFFLINELOCATIONS;
        }


        public List<OptimicedLocationModel> GetOfflineLocations()
        {
            List<OptimicedLocationModel> locations = new List<OptimicedLocationModel>();

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLiteConnection(DbPath))
                    {
                        // Only non-POI rows are read. ToList runs the filtered query first, so the
                        // mapping into OptimicedLocationModel happens in memory. DriverSlot stays
                        // null when unset; otherwise its stored value is cast to DrivingType.
                        locations = db.Table<SavedLocations>().Where(x => !x.IsPoi).ToList().Select(x => new OptimicedLocationModel()
                        {
                            Accuracy = x.Accuracy,
                            Altitude = x.Altitude,
                            AppVersion = x.AppVersion,
                            SpeedAccuracy = x.SpeedAccuracy,
                            DistanceSinceLast = x.DistanceSinceLast,
                            DriverSlot = x.DriverSlot == null ? (WS.Models.DeviceConfiguration.DrivingType?)null : (WS.Models.DeviceConfiguration.DrivingType)x.DriverSlot.GetValueOrDefault(),
                            IdDevice = x.IdDevice,
                            IdDriver = x.IdDriver,
                            IdTrailer = x.IdTrailer,
                            IdVehicle = x.IdVehicle,
                            Latitude = x.Latitude,
                            Longitude = x.Longitude,
                            LocationTimeUTC = x.LocationTimeUTC,
                            ProviderName = x.ProviderName,
                            Speed = x.Speed,
                            State = x.State
                        }).ToList();
                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                locations = new List<OptimicedLocationModel>();
                new LogRepository(DbPath).SaveLog(LogContext.LocationsRepository, LogType.Error, "Error in GetOfflineLocations", ex);
            }
            return locations;
        }

        public List<OptimicedAddPOIModel> GetOfflinePois()
        {
            List<OptimicedAddPOIModel> locations = new List<OptimicedAddPOIModel>();

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLiteConnection(DbPath))
                    {
                        // Same pattern for POI rows, with Comment mapped to Description and
                        // Odometer carried over.
                        locations = db.Table<SavedLocations>().Where(x => x.IsPoi).ToList().Select(x => new OptimicedAddPOIModel()
                        {
                            Accuracy = x.Accuracy,
                            Altitude = x.Altitude,
                            AppVersion = x.AppVersion,
                            SpeedAccuracy = x.SpeedAccuracy,
                            DistanceSinceLast = x.DistanceSinceLast,
                            DriverSlot = x.DriverSlot == null ? (WS.Models.DeviceConfiguration.DrivingType?)null : (WS.Models.DeviceConfiguration.DrivingType)x.DriverSlot.GetValueOrDefault(),
                            Description = x.Comment,
                            IdDevice = x.IdDevice,
                            IdDriver = x.IdDriver,
                            IdTrailer = x.IdTrailer,
                            IdVehicle = x.IdVehicle,
                            Latitude = x.Latitude,
                            Longitude = x.Longitude,
                            LocationTimeUTC = x.LocationTimeUTC,
                            Odometer = x.Odometer,
                            ProviderName = x.ProviderName,
                            Speed = x.Speed,
                            State = x.State
                        }).ToList();
                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                locations = new List<OptimicedAddPOIModel>();
                new LogRepository(DbPath).SaveLog(LogContext.LocationsRepository, LogType.Error, "Error in GetOfflinePois", ex);
            }
            return locations;
        }

        public System.Collections.Generic.List<MobileApi.SqLite.Tables.SavedLocations> GetDBLocations()
        {
            System.Collections.Generic.List<MobileApi.SqLite.Tables.SavedLocations> locations = new List<SavedLocations>();

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLiteConnection(DbPath))
                    {
                        // Returns the raw table rows of both kinds, without mapping.
                        locations = db.Table<SavedLocations>().ToList();
                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                locations = new System.Collections.Generic.List<MobileApi.SqLite.Tables.SavedLocations>();
                new LogRepository(DbPath).SaveLog(LogContext.LocationsRepository, LogType.Error, "Error in GetDBLocations", ex);
            }
            return locations;
        }

        public bool SaveOfflineLocation(OptimicedLocationModel model)
        {
            bool saved = false;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLiteConnection(DbPath))
                    {
                        // The model becomes a table row through the SavedLocations constructor;
                        // the row limit is not checked here.
                        SavedLocations data = new SavedLocations(model);
                        // Compared with >= 0, so any completed insert counts as saved, including a
                        // return of 0; only an exception yields false.
                        saved = db.Insert(data) >= 0;
                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                saved = false;
                new LogRepository(DbPath).SaveLog(LogContext.LocationsRepository, LogType.Error, "Error in SaveOfflineLocation", ex);
            }
            return saved;
        }

        public bool SaveOfflinePoi(OptimicedAddPOIModel model)
        {
            bool saved = false;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLiteConnection(DbPath))
                    {
                        // Goes into the same table as ordinary locations, through the
                        // SavedLocations constructor that takes a POI model; the result follows
                        // the same >= 0 rule.
                        SavedLocations data = new SavedLocations(model);
                        saved = db.Insert(data) >= 0;
                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                saved = false;
                new LogRepository(DbPath).SaveLog(LogContext.LocationsRepository, LogType.Error, "Error in SaveOfflineLocation", ex);
            }
            return saved;
        }

        public bool DeleteOfflineLocations(int sentCount)
        {
            bool deleted = false;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLiteConnection(DbPath))
                    {
                        // The count and the delete run under one lock, so no other code that takes
                        // DbLocker can add a row between them. With 120 rows sent and 120 still
                        // stored, all are cleared and the result is true. With 125 stored because
                        // five arrived since the read, the && short-circuits, nothing is deleted
                        // and false is returned. A sentCount of 0 with no stored rows also returns
                        // false, since Delete removes nothing.
                        deleted = db.Table<SavedLocations>().Count(x => !x.IsPoi) == sentCount && db.Table<SavedLocations>().Delete(x => !x.IsPoi) > 0;
                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                deleted = false;
                new LogRepository(DbPath).SaveLog(LogContext.LocationsRepository, LogType.Error, "Error in DeleteOfflineLocations", ex);
            }
            return deleted;
        }

        public bool DeleteOfflinePois(int sentCount)
        {
            bool deleted = false;

            try
            {
                lock (dbController.DbLocker)
                {
                    using (var db = new SQLiteConnection(DbPath))
                    {
                        // The same count-then-delete rule, applied to POI rows only; ordinary
                        // locations are untouched.
                        deleted = db.Table<SavedLocations>().Count(x => x.IsPoi) == sentCount && db.Table<SavedLocations>().Delete(x => x.IsPoi) > 0;
                        db.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                deleted = false;
                new LogRepository(DbPath).SaveLog(LogContext.LocationsRepository, LogType.Error, "Error in DeleteOfflineLocations", ex);
            }
            return deleted;
        }
    }

}
