using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.WS.Enums;
using SQLite;
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Essentials;

namespace MobileApi.Comun
{
    /// <summary>
    /// Lo común a toda la app: datos del dispositivo y de la cuenta logada, y el aviso (MobileApiHandler) que la
    /// app escucha para enterarse de los cambios que vienen de MobileApi.
    /// </summary>
    public class CommonRepository
    {
        string DbPath;
        public const LogContext _context = LogContext.MobileApi;

        public CommonRepository(string dbPath)
        {
            DbPath = dbPath;
            new dbController(dbPath);
        }

        #region Eventos
        public static EventHandler<AppHelperHandlerModel> MobileApiHandler;

        public static void NotifyMobileApi(AppHelperHandlerModel model)
        {
            try
            {
                if (MobileApiHandler != null)
                    MobileApiHandler(new object(), model);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Device
        public static bool HasInternet()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }

        public static string GetAppVersion()
        {
            return AppInfo.VersionString;
        }

        public static string GetLenguaje()
        {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }

        public static DeviceType GetDeviceType()
        {
            return DeviceInfo.Platform == DevicePlatform.iOS ? DeviceType.Ios : DeviceType.Android;
        }

        public static string GetDevicePlatform()
        {
            return DeviceInfo.Platform.ToString();
        }

        public static string GetDeviceModel()
        {
            return DeviceInfo.Model;
        }

        public static bool IsTablet()
        {
            return DeviceInfo.Idiom == DeviceIdiom.Tablet;
        }

        /// <summary>
        /// Pantallas de baja densidad: los marcos de un píxel se pintan sin relleno.
        /// </summary>
        public static bool IsLowQuality()
        {
            return DeviceDisplay.MainDisplayInfo.Density < 2;
        }

        public static ScreenOrientation DeviceOrientation()
        {
            switch (DeviceDisplay.MainDisplayInfo.Orientation)
            {
                case DisplayOrientation.Landscape:
                    return ScreenOrientation.Horizontal;
                case DisplayOrientation.Portrait:
                    return ScreenOrientation.Vertical;
                default:
                    return ScreenOrientation.NotAllocated;
            }
        }

        public static int BatteryLevel()
        {
            return (int)Math.Round(Battery.ChargeLevel * 100);
        }

        /// <summary>
        /// Datos del dispositivo guardados, o los de un dispositivo desconocido si aún no se ha logado.
        /// </summary>
        DeviceInformation GetDeviceInformation()
        {
            return new DeviceRepository(DbPath).GetDeviceInfo() ?? DeviceRepository.GetUnknownDeviceInfo();
        }

        public string GetSerialNumber()
        {
            return GetDeviceInformation().DeviceSN;
        }

        public int GetDeviceId()
        {
            return GetDeviceInformation().IdDevice ?? -1;
        }

        public string GetDeviceAlias()
        {
            return GetDeviceInformation().DeviceAlias;
        }

        /// <summary>
        /// Estado seleccionado en el dispositivo, con el color que el servidor da a ese estado.
        /// </summary>
        public SelectedStateModel GetSelectedState()
        {
            SelectedStateModel result = new SelectedStateModel();
            try
            {
                lock (dbController.DbLocker)
                {
                    using (var conn = new SQLiteConnection(DbPath, true))
                    {
                        var deviceInfo = conn.Table<DeviceInformation>().FirstOrDefault();
                        if (deviceInfo != null)
                        {
                            var estate = conn.Table<SettingsEstates>().FirstOrDefault(x => x.State == deviceInfo.State);
                            result = new SelectedStateModel((State)deviceInfo.State, estate != null ? estate.HexColor : deviceInfo.StateHex);
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                result = new SelectedStateModel();
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetSelectedState", ex);
            }
            return result;
        }
        #endregion

        #region Account
        public int GetNumcli()
        {
            var account = new LogedAccountRepository(DbPath).GetLoggedAccount();
            return account != null ? account.Numcli : -1;
        }

        public int GetDriverId()
        {
            var account = new LogedAccountRepository(DbPath).GetLoggedAccount();
            return account != null && account.AsignedDriver != null ? account.AsignedDriver.ID : -1;
        }

        public string GetDriverName()
        {
            var account = new LogedAccountRepository(DbPath).GetLoggedAccount();
            return account != null && account.AsignedDriver != null && account.AsignedDriver.Name != null ? account.AsignedDriver.Name : string.Empty;
        }

        /// <summary>
        /// Nombre con el que se envía una foto del chat: cliente, conductor y el id que sigue al último mensaje.
        /// </summary>
        public string GetPictureTextForChat(int lastMessageId)
        {
            return string.Format("IMG_{0}_{1}_{2}.jpg", GetNumcli(), GetDriverId(), lastMessageId + 1);
        }

        public bool IsValidToken()
        {
            var token = new DeviceRepository(DbPath).GetToken();
            return token != null && !string.IsNullOrEmpty(token.Token);
        }

        public void InvalidateToken()
        {
            new DeviceRepository(DbPath).SaveToken(null);
        }

        /// <summary>
        /// Borra los datos de todas las tablas menos el log. Con showExitPopUp avisa a la app
        /// (ShowNotificationOnMaster) para que muestre su aviso de salida.
        /// </summary>
        public bool DeleteAllTablesData(bool showExitPopUp = false)
        {
            bool result = false;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (var conn = new SQLiteConnection(DbPath, true))
                    {
                        conn.DeleteAll<DeviceInformation>();
                        conn.DeleteAll<LogedAccount>();
                        conn.DeleteAll<SavedLocations>();
                        conn.DeleteAll<SettingsEstates>();
                        conn.DeleteAll<DeviceSettings>();
                        conn.DeleteAll<SavedFilesModel>();
                        conn.DeleteAll<FenveTos>();
                        result = true;
                        conn.Close();
                    }
                }
                new LogRepository(DbPath).SaveLog(_context, LogType.Info, "All tables data deleted");
            }
            catch (Exception ex)
            {
                result = false;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in DeleteAllTablesData", ex);
            }

            if (showExitPopUp)
                NotifyMobileApi(new AppHelperHandlerModel(AppHelperHandlerEnum.ShowNotificationOnMaster));

            return result;
        }
        #endregion
    }
}
