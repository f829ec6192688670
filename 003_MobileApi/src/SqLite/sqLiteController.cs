/*
 * Prepares the SQLite schema and gathers a snapshot of stored data. Constructing dbController
 * opens the file under the static DbLocker and creates any missing tables in count-driven stages.
 * After releasing the lock, it writes a log row through LogRepository if a table was newly
 * created. AllSqLiteTables reads the device, settings, account and location tables through their
 * repositories and serialises them together as indented JSON.
 */
using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace MobileApi.SqLite
{
    public class dbController
    {
        #region Contructor
        private const LogContext _context = LogContext.dbController;
        private const int _dbVersion = 3;
        string DbPath;
        /// <summary>
        /// Static and public, so every dbController instance, and any other code that locks it,
        /// shares one lock; here it is held only while tables are created.
        /// </summary>
        public static object DbLocker = new object();
        public dbController(string dbPath)
        {
            try
            {
                DbPath = dbPath;

                var AddLog = false;
                lock (DbLocker)
                {
                    // With storeDateTimeAsTicks, DateTime columns are written as tick counts.
                    using (SQLiteConnection conn = new SQLiteConnection(dbPath, storeDateTimeAsTicks: true))
                    {
                        // Tablas de este fichero (sqlite_sequence incluida); TableMappings son las de todo el proceso
                        Func<int> tablesCount = () => conn.ExecuteScalar<int>("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table'");
                        //Verify if DataBase is new
                        if (tablesCount() == 0)
                        {
                            // On an empty file the first stage below always runs and overwrites
                            // AddLog with its own results.
                            AddLog = true;
                        }
                        // The minus one discounts sqlite_sequence. Worked through for a new file:
                        // a count of 0 gives -1 < 4, and four tables plus sqlite_sequence make 5.
                        // Then 4 < 6 adds two (7), 6 < 7 adds one (8), and 7 < 8 adds the last
                        // (9). A file that already holds all eight tables skips every stage.
                        if (tablesCount() - 1 < 4)
                        {
                            // CreateTable returns Created only for a new table. For an existing
                            // one, sqlite-net adds any missing columns and returns Migrated, so
                            // false here means the table already existed, and its debug line then
                            // reads Fail.
                            var resultDeviceInformation = conn.CreateTable<DeviceInformation>() == CreateTableResult.Created;
                            var resultLogedAccount = conn.CreateTable<LogedAccount>() == CreateTableResult.Created;
                            var resultLogModel = conn.CreateTable<LogModel>() == CreateTableResult.Created;
                            var resultSavedLocations = conn.CreateTable<SavedLocations>() == CreateTableResult.Created;
                            AddLog = resultDeviceInformation || resultLogedAccount || resultLogModel || resultSavedLocations;
                            System.Diagnostics.Debug.WriteLine("Tables created: DeviceInformation, LogedAccount, LogModel, SavedLocations");
                            System.Diagnostics.Debug.WriteLine($"  DeviceInformation {(resultDeviceInformation ? "Ok" : "Fail")}");
                            System.Diagnostics.Debug.WriteLine($"  LogedAccount {(resultLogedAccount ? "Ok" : "Fail")}");
                            System.Diagnostics.Debug.WriteLine($"  LogModel {(resultLogModel ? "Ok" : "Fail")}");
                            System.Diagnostics.Debug.WriteLine($"  SavedLocations {(resultSavedLocations ? "Ok" : "Fail")}");
                        }
                        if (tablesCount() - 1 < 6)
                        {
                            var resultSettingsEstates = conn.CreateTable<SettingsEstates>() == CreateTableResult.Created;
                            var resultDeviceSettings = conn.CreateTable<DeviceSettings>() == CreateTableResult.Created;
                            // Later stages OR into AddLog so that an earlier creation is not lost.
                            AddLog = resultSettingsEstates || resultDeviceSettings || AddLog;
                            System.Diagnostics.Debug.WriteLine($"Tables created: SettingsEstates, DeviceSettings ");
                            System.Diagnostics.Debug.WriteLine($"  SettingsEstates {(resultSettingsEstates ? "Ok" : "Fail")}");
                            System.Diagnostics.Debug.WriteLine($"  DeviceSettings {(resultDeviceSettings ? "Ok" : "Fail")}");
                        }
                        if (tablesCount() - 1 < 7)
                        {
                            var resultSavedFilesModel = conn.CreateTable<SavedFilesModel>() == CreateTableResult.Created;
                            AddLog = resultSavedFilesModel || AddLog;
                            System.Diagnostics.Debug.WriteLine($"Tables created: SavedFilesModel ");
                            System.Diagnostics.Debug.WriteLine($"  SavedFilesModel {(resultSavedFilesModel ? "Ok" : "Fail")}");
                        }
                        if (tablesCount() - 1 < 8)
                        {
                            var resultFenveTos = conn.CreateTable<FenveTos>() == CreateTableResult.Created;
                            AddLog = resultFenveTos || AddLog;
                            System.Diagnostics.Debug.WriteLine($"Tables created: FenveTos ");
                            System.Diagnostics.Debug.WriteLine($"  FenveTos {(resultFenveTos ? "Ok" : "Fail")}" );
                        }
                        conn.Close();
                    }
                }

                // The log row is written only when a table was created, and outside the lock.
                if (AddLog)
                {
                    var _r = new LogRepository(DbPath);
                    _r.SaveLog(LogContext.dbController, LogType.Info, "Sqlite Tables created");
                }
            }
            catch (Exception ex)
            {
                // Any failure opening the file, creating tables or logging is only written to
                // debug output; the constructor still completes.
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
        }
        #endregion

    }

    #region Clandestinos Class
    public class AllSqLiteTables
    {
        public DeviceInformation DeviceInformation { get; set; }
        public DeviceSettings DeviceSettings { get; set; }
        public LogedAccount LogedAccount { get; set; }
        public List<SavedLocations> SavedLocations { get; set; }

        /// <summary>
        /// Four separate repository reads on the same path, in this order; each property holds
        /// whatever its repository returns.
        /// </summary>
        public AllSqLiteTables(string DbPath)
        {
            DeviceInformation = new DeviceRepository(DbPath).GetDeviceInfo();
            DeviceSettings = new DeviceSettingsRepository(DbPath).GetDeviceSettings();
            LogedAccount = new LogedAccountRepository(DbPath).GetLoggedAccountDataBase();
            SavedLocations = new LocationsRepository(DbPath).GetDBLocations();
        }

        public string GetJson()
        {
            // Nulls are kept, so a null result still appears in the JSON as a key with a null
            // value.
            return JsonConvert.SerializeObject(this, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });
        }
    }
    #endregion
}
