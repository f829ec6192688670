/*
 * Reads and writes this device's local record, its login token and its selected state in a SQLite
 * database at a path shared by every instance. Each method that touches the database takes the
 * lock in dbController.DbLocker and opens its own connection. Each catches its own exceptions,
 * logs them through LogRepository and returns a fallback value instead of rethrowing. The
 * DeviceInformation table is kept to one row: SetDeviceInfo clears it before inserting, and every
 * reader takes the first row. CheckIfSelectedStateIsValid chooses a state from the server's list
 * and passes it to SaveDeviceState, which then tells the app that the state changed.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Tables;
using MobileApi.WS.Enums;
using MobileApi.WS.Models;
using MobileApi.WS.Models.DeviceConfiguration.ServerConfiguration;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

namespace MobileApi.SqLite.Repository
{
    public class DeviceRepository
    {
        /// <summary>
        /// This is static, so all instances share one path and the most recently constructed
        /// repository decides it. Every method and each LogRepository created for error logging
        /// uses this path.
        /// </summary>
        public static string DbPath;
        /// <summary>
        /// This is passed as the log context with every error this class records.
        /// </summary>
        public const LogContext _context = LogContext.FenveToRepository;

        #region Constructor
        public DeviceRepository(string dbPath)
        {
            DbPath = dbPath;
            dbController dbController = new dbController(dbPath);
        }
        #endregion

        /// <summary>
        /// Indica si es el primer login de la aplicación o no
        /// </summary>
        public bool IsFirstLog()
        {
            // It starts as true so that a failed read is treated as a first login, which the catch
            // below also sets.
            bool toReturn = true;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (SQLiteConnection conn = new SQLiteConnection(DbPath, true))
                    {
                        // Any DeviceInformation row means the device has been set up before, and
                        // an empty table means first login.
                        toReturn = conn.Table<DeviceInformation>().FirstOrDefault() == null;
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in IsFirstLog", ex);
                toReturn = true;
            }
            return toReturn;
        }

        /// <summary>
        /// Devuelve la información del dispositivo actual
        /// </summary>
        public DeviceInformation GetDeviceInfo()
        {
            try
            {
                lock (dbController.DbLocker)
                {
                    using (SQLiteConnection conn = new SQLiteConnection(DbPath, true))
                    {
                        // FirstOrDefault returns null when the table is empty, and HasToChangeId
                        // relies on that null.
                        DeviceInformation toReturn = conn.Table<DeviceInformation>().FirstOrDefault();
                        conn.Close();
                        return toReturn;
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetDeviceInfo", ex);
                // A read error also gives null, so callers cannot tell an error from an empty
                // table.
                return null;
            }
        }

        /// <summary>
        /// Builds a placeholder record without touching the database. IdDevice -1 is the value
        /// HasToChangeId treats as needing a new id. Manufacturer and Model come from the
        /// Xamarin.Essentials DeviceInfo of the running device.
        /// </summary>
        public static DeviceInformation GetUnknownDeviceInfo()
        {
            return new DeviceInformation
            {
                DeviceAlias = "UnknownAlias",
                DeviceSN = "UnknownSerialNumber",
                Id = -1,
                IdDevice = -1,
                ManuFacturer = DeviceInfo.Manufacturer,
                Model = DeviceInfo.Model,
                State = 0
            };
        }

        /// <summary>
        /// Actualiza o inserta la información del dispositivo
        /// </summary>
        public bool SetDeviceInfo(DeviceInformation newInfo)
        {
            bool toReturn = false;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (SQLiteConnection conn = new SQLiteConnection(DbPath, true))
                    {
                        // Deleting every row first keeps the table to a single record, so the
                        // FirstOrDefault reads in the other methods return this one.
                        conn.DeleteAll<DeviceInformation>();
                        toReturn = conn.Insert(newInfo) >= 0;
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SetDeviceInfo", ex);
                toReturn = false;
            }

            return toReturn;
        }

        #region Token
        /// <summary>
        /// Indica el token y el DeviceSN del dispositivo
        /// </summary>
        public TokenModel GetToken()
        {
            // This stays null unless both the device row and the account row exist.
            TokenModel toReturn = null;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (SQLiteConnection conn = new SQLiteConnection(DbPath, true))
                    {
                        DeviceInformation deviceInfo = conn.Table<DeviceInformation>().FirstOrDefault();
                        LogedAccount logedAccount = conn.Table<LogedAccount>().FirstOrDefault();

                        if (deviceInfo != null && logedAccount != null)
                        {
                            // DeviceID is filled from the serial number DeviceSN, not from the
                            // numeric IdDevice.
                            toReturn = new TokenModel
                            {
                                DeviceID = deviceInfo.DeviceSN,
                                Token = logedAccount.Token
                            };
                        }

                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetToken", ex);
                toReturn = null;
            }
            return toReturn;
        }

        /// <summary>
        /// Guarda el token
        /// </summary>
        /// <param name="Token">Token que recibimos desde el servidor</param>
        public bool SaveToken(string Token)
        {
            bool toReturn = false;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (SQLiteConnection conn = new SQLiteConnection(DbPath, true))
                    {
                        LogedAccount logedAccount = conn.Table<LogedAccount>().FirstOrDefault();
                        // Only an existing account row is updated. With no row, the token is not
                        // stored and false is returned.
                        if (logedAccount != null)
                        {
                            logedAccount.Token = Token;
                            // Update returns the number of affected rows, so exactly one means the
                            // token was written.
                            toReturn = conn.Update(logedAccount) == 1;
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SaveToken", ex);
                toReturn = false;
            }
            return toReturn;
        }

        #endregion

        /// <summary>
        /// Guarda y actualiza el alias de dispositivo del dispositivo
        /// </summary>
        /// <param name="deviceAlias">Alias de dispositivo introducido por el usuario</param>
        public bool SaveDeviceAlias(string deviceAlias)
        {
            bool toReturn = false;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (SQLiteConnection conn = new SQLiteConnection(DbPath, true))
                    {
                        DeviceInformation deviceInformation = conn.Table<DeviceInformation>().FirstOrDefault();
                        // With no device row, the alias is not stored and false is returned.
                        if (deviceInformation != null)
                        {
                            deviceInformation.DeviceAlias = deviceAlias;
                            // The update count is not checked here, so true only means the call
                            // finished without throwing.
                            conn.Update(deviceInformation);
                            toReturn = true;
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SaveDeviceAlias", ex);
                toReturn = false;
            }
            return toReturn;
        }

        /// <summary>
        /// Guarda el estado del dispositivo, recibe el estado seleccionado desde la tabla y el color en hex correspondiente al estado
        /// </summary>
        /// <param name="state">Estado del dispositivo que mandará los eventos del dispositivo seleccionado y el color correspondiente al estado</param>
        public bool SaveDeviceState(SelectedStateModel state)
        {
            bool toReturn = false;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (SQLiteConnection conn = new SQLiteConnection(DbPath, true))
                    {
                        DeviceInformation deviceInformation = conn.Table<DeviceInformation>().FirstOrDefault();
                        if (deviceInformation != null)
                        {
                            // The enum is stored as its int value, with the hex colour kept next
                            // to it for display.
                            deviceInformation.State = (int)state.State;
                            deviceInformation.StateHex = state.HexColor;
                            conn.Update(deviceInformation);
                            toReturn = true;
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SaveDeviceState", ex);
                toReturn = false;
            }

            //Notificando a la aplicacion para que actualice la tabla de estado
            CommonRepository.NotifyMobileApi(
                new AppHelperHandlerModel(AppHelperHandlerEnum.StateChanged)
            );

            // The StateChanged notification above sits outside the try, so it is sent even when
            // the save failed or threw. This return value reflects only the save.
            return toReturn;
        }

        /// <summary>
        /// Revisa si el estado seleccionado está en la lista de estados del servidor
        /// </summary>
        /// <param name="AvaliableStates">Estados disponibles en el servidor</param>
        public void CheckIfSelectedStateIsValid(List<AvaliableStateModel> AvaliableStates)
        {
            try
            {
                // If the current selection comes back null, reading its State in the lambdas below
                // throws. The catch then logs it and nothing is saved.
                SelectedStateModel actualState = new CommonRepository(DbPath).GetSelectedState();
                // Server states are converted to the local model by casting their int State to the
                // State enum. A null list throws inside Select and is caught.
                List<SelectedStateModel> avaliableStatesLocal = AvaliableStates.Select(x => new SelectedStateModel((State)x.State, x.ColorHex)).ToList();
                // Fallback order: keep the current state if the server still lists it, else use
                // Disposition if listed, else the first listed state, else a default
                // SelectedStateModel when the list is empty. Example: current state missing and
                // the list is [Disposition, other] gives Disposition.
                SelectedStateModel newState = avaliableStatesLocal.FirstOrDefault(x => x.State == actualState.State) != null
                    ? avaliableStatesLocal.FirstOrDefault(x => x.State == actualState.State) 
                    : avaliableStatesLocal.FirstOrDefault(x => x.State == State.Disposition) != null
                    ? avaliableStatesLocal.FirstOrDefault(x => x.State == State.Disposition)
                    : avaliableStatesLocal.FirstOrDefault() != null ? avaliableStatesLocal.FirstOrDefault() : new SelectedStateModel();

                // This saves even when the state is unchanged, so the StateChanged notification
                // fires on every check.
                SaveDeviceState(newState);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in CheckIfSelectedStateColorIsValid", ex);
            }
        }

        #region Device ID
        /// <summary>
        /// Indica si hay que pedir un nuevo ID para el dispositivo
        /// </summary>
        public bool HasToChangeId()
        {
            bool toReturn = true;
            try
            {
                DeviceInformation deviceInfo = GetDeviceInfo();
                // True only when a device row exists and its IdDevice is null or -1, for example
                // after storing GetUnknownDeviceInfo. With no row, GetDeviceInfo gives null and
                // this returns false.
                toReturn = deviceInfo != null && (deviceInfo.IdDevice == null || deviceInfo.IdDevice == -1);
            }
            catch (Exception ex)
            {
                // GetDeviceInfo already catches its own errors, so this branch covers only
                // failures outside that call.
                toReturn = true;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in DeviceIdIsValid", ex);
            }

            return toReturn;
        }

        /// <summary>
        /// Cambia el Id que identifica al dispositivo en la base de datos
        /// </summary>
        public bool ChangeDeviceId(int idDevice)
        {
            bool toReturn = false;
            try
            {
                lock (dbController.DbLocker)
                {
                    using (SQLiteConnection conn = new SQLiteConnection(DbPath, true))
                    {
                        DeviceInformation deviceInfo = conn.Table<DeviceInformation>().FirstOrDefault();
                        // With no device row, the id is not changed and false is returned. The
                        // using block still disposes the connection even though Close is only
                        // called inside this branch.
                        if (deviceInfo != null)
                        {
                            deviceInfo.IdDevice = idDevice;
                            // Success is decided by comparing the update count with zero. An
                            // exception goes to the catch and gives false.
                            toReturn = conn.Update(deviceInfo) >= 0;
                            conn.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                toReturn = false;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ChangeDeviceId", ex);
            }

            return toReturn;
        }
        #endregion
    }
}
