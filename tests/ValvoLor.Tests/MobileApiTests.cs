using System;
using System.IO;
using System.Linq;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.WS.Enums;
using MobileApi.WS.Models;
using MobileApi.WS.Models.DeviceConfiguration;
using MobileApi.WS.Models.DeviceConfiguration.ServerConfiguration;
using SQLite;
using Xunit;

namespace ValvoLor.Tests
{
    public class MobileApiTests : IDisposable
    {
        readonly string db = Path.Combine(Path.GetTempPath(), $"mobileapi-{Guid.NewGuid():N}.db");

        public void Dispose() => File.Delete(db);

        void LogIn()
        {
            new DeviceRepository(db).SetDeviceInfo(new DeviceInformation { IdDevice = 5, DeviceSN = "SN5" });
            var accounts = new LogedAccountRepository(db);
            accounts.SetLoggedAccount(new LoginResultModel { Token = "TOKEN", Numcli = 42 }, "CIF", "user", "pass");
            var config = new DeviceConfigModel();
            config.Driver = new SelectedDriverModel { ID = 7, Name = "Ana", IsUnknown = false, Slot = DrivingType.CoDriver };
            config.TeamDriver = new TeamDriverModel { ID = 8, Name = "Luis", Slot = DrivingType.Driver };
            accounts.SaveConfiguration(config);
        }

        [Fact]
        public void OfflineLocationsAndPoisComeBackWithSlotAndOdometer()
        {
            var repo = new LocationsRepository(db);
            repo.SaveOfflineLocation(new OptimicedLocationModel { Latitude = 40.4, DriverSlot = DrivingType.CoDriver });
            repo.SaveOfflinePoi(new OptimicedAddPOIModel { Latitude = 41.1, Description = "gate", Odometer = 123456 });

            var location = Assert.Single(repo.GetOfflineLocations());
            Assert.Equal(DrivingType.CoDriver, location.DriverSlot);
            var poi = Assert.Single(repo.GetOfflinePois());
            Assert.Equal(("gate", 123456), (poi.Description, poi.Odometer.Value));

            repo.DeleteOfflineLocations(1);
            Assert.Empty(repo.GetOfflineLocations());
            Assert.Single(repo.GetOfflinePois());
        }

        [Fact]
        public void LoggedAccountGivesBackDriverAndSendsTheDriversSlot()
        {
            LogIn();
            var common = new CommonRepository(db);

            Assert.Equal((42, 7, "Ana", "SN5"), (common.GetNumcli(), common.GetDriverId(), common.GetDriverName(), common.GetSerialNumber()));
            Assert.Equal((byte)DrivingType.CoDriver, new LogedAccountRepository(db).GetUserConfigurationToSave().DriverSlot);

            Assert.True(common.IsValidToken());
            common.InvalidateToken();
            Assert.False(common.IsValidToken());
        }

        [Fact]
        public void SelectedStateTakesTheServersColour()
        {
            LogIn();
            new DeviceSettingsRepository(db).SaveAvailableStates(new[] { new AvaliableStateModel { State = (int)State.Driving, ColorHex = "#123456" } }.ToList());
            new DeviceRepository(db).SaveDeviceState(new SelectedStateModel(State.Driving, "#FFFFFF"));

            var state = new CommonRepository(db).GetSelectedState();

            Assert.Equal((State.Driving, "#123456"), (state.State, state.HexColor));
        }

        [Fact]
        public void PendingFilesAreKeptUntilDeleted()
        {
            var repo = new SavedFilesRepository(db);
            repo.SaveFile(new SavedFilesModel { FileName = "a.ddd", FileType = SavedFileType.TachoDriver, FileContent = new byte[] { 1, 2, 3 } });
            repo.SaveFile(new SavedFilesModel { FileName = "b.jpg", FileContent = new byte[] { 9 } });

            var a = repo.GetSavedFiles().Single(x => x.FileName == "a.ddd");
            Assert.Equal(new byte[] { 1, 2, 3 }, a.FileContent);
            repo.DeleteFile(a);
            Assert.Equal(1, repo.GetSavedFilesCount());
        }

        [Fact]
        public void LogKeepsThreeDaysAndSurvivesDeletingTheData()
        {
            new LogRepository(db).SaveLog(LogContext.App, LogType.Warning, "recent");
            using (var conn = new SQLiteConnection(db, true))
                conn.Insert(new LogModel { Date = DateTime.UtcNow.AddDays(-LogRepository.LogSavingDays - 1), Context = LogContext.App, Type = LogType.Error, Description = "old" });
            LogIn();

            new CommonRepository(db).DeleteAllTablesData();

            var log = new LogRepository(db);
            Assert.Contains(log.GetLogList(), x => x.Description == "recent" && x.Type == LogType.Warning);
            Assert.DoesNotContain(log.GetLogList(), x => x.Description == "old");
            Assert.Contains(";WARNING;App;recent;", System.Text.Encoding.UTF8.GetString(log.GetCsvLogFile()));
            Assert.Null(new LogedAccountRepository(db).GetLoggedAccount());
        }
    }
}
