/*
 * Wraps the mobile back end's HTTP actions for a fleet and driver app, turning request models into
 * JSON posts and JSON replies back into result models. Most public methods serialize their model
 * with Newtonsoft.Json and send it through Post or a multipart helper, which builds the address
 * from ServiceConstants.BASE_URL, a controller folder and an action. They deserialize the reply
 * only on 200 OK. Every request that goes out carries a "token" header, normally the device token
 * read from the SQLite store at DbPath. On a 401, most callers run RenewToken, which swaps the
 * shared HttpClient and logs in again, and then still return null. Failures are logged to the same
 * store and turned into null or false results rather than thrown.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Text;
using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.WS.Models;
using MobileApi.WS.Models.DeviceConfiguration;
using MobileApi.WS.Models.DeviceConfiguration.UserConfiguration;
using MobileApi.WS.Models.FleetManagement;
using MobileApi.WS.Models.FileDownlod;
using System.Threading;
using Newtonsoft.Json;
using MobileApi.WS.Models.CardsExpensesInvoices;
using MobileApi.WS.Models.DriverScheduleData;
using MobileApi.WS.Models.Chat;
using MobileApi.WS.Models.Bases;

namespace MobileApi.WS
{
    /// <summary>
    /// Instances keep no per-request state. Each call builds its repositories from DbPath anew and
    /// reads the token for each request. It sends through whatever HttpClient _client holds at that
    /// moment, so a RenewToken triggered by one call changes the client used by every later call on
    /// the same instance.
    /// </summary>
    public class MobileApi
    {

        /// <summary>
        /// Single transport for every request of this instance. RenewToken replaces it with a new
        /// client that has a 30-second timeout and disposes the previous one, which is why the
        /// field cannot be readonly.
        /// </summary>
        private HttpClient _client;

        /// <summary>
        /// Static, so every constructor call overwrites it for all instances. Creating a second
        /// MobileApi with another path redirects the logging, token reads and account reads of the
        /// first instance to that path as well.
        /// </summary>
        private static string DbPath;

        #region Constants
        /// <summary>
        /// Log context constant with the same value as the LogContext.MobileApi passed to each
        /// SaveLog call in this class.
        /// </summary>
        public const LogContext _context = LogContext.MobileApi;
        /// <summary>
        /// Form-data part name given to the JSON metadata part in PostFiles, PostFile and
        /// PostFileWithoutToken, so the server can tell the model apart from the binary parts.
        /// </summary>
        public const string FILE_INFO_MODEL_NAME = "fileInfoModel";
        /// <summary>
        /// Form-data part name given to each binary file part in the multipart helpers. When
        /// PostFiles sends several files, every file part shares this name and the parts differ
        /// only by their FileName.
        /// </summary>
        public const string FILE_BODY_MODEL_NAME = "file";
        /// <summary>
        /// Device identifier that UnautoricedSendLog writes into the caller's model and that
        /// PostFileWithoutToken puts into its header, in place of the stored device data.
        /// </summary>
        private const string UnauthoricedDevice = "5320";
        /// <summary>
        /// Token text paired with UnauthoricedDevice in the TokenModel header built by
        /// PostFileWithoutToken; no other method sends it.
        /// </summary>
        private const string UnauthoricedToken = "UNAUTHORIZED_TOKEN_PLACEHOLDER";
        #endregion

        /// <summary>
        /// Stores the database path in the static DbPath and creates the first HttpClient with the
        /// library's default timeout of 100 seconds. Only after a RenewToken call does the instance
        /// switch to a client with a 30-second timeout.
        /// </summary>
        public MobileApi(string dbPath)
        {
            DbPath = dbPath;
            _client = new HttpClient();
        }

        /// <summary>
        /// Posts credentials to Account/Login and returns the deserialized LoginResultModel, which
        /// may describe a refused login, so the caller has to inspect its flags as well as Success.
        /// Returns null on a non-200 status, on a null body or on any exception. A 401 also
        /// triggers RenewToken, but the login itself is not sent again.
        /// </summary>
        public async Task<LoginResultModel> Login(LoginModel model)
        {
            LoginResultModel ret = null;

            try
            {
                // Unlike every other request here, null properties are dropped from this JSON.
                // Unset optional fields of LoginModel are therefore missing from the body rather
                // than sent as explicit nulls.
                var json = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                var wsResult = await Post("Account", "Login", json);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {

                    // The body is read only on 200. A body holding the JSON literal null gives ret
                    // == null, which skips both checks below and is returned as null.
                    ret = JsonConvert.DeserializeObject<LoginResultModel>(wsResult.Content);

                    // Failure reported by the server: ErrorMessage goes to the log and the model
                    // is returned unchanged. The early return yields the same value as falling
                    // through to the end.
                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in Login", ret.ErrorMessage);
                        return ret;
                    }

                    // A reply that passed the Success check can still refuse the device. Unless
                    // AlreadyUsed is true, any one of blacklisted, not valid, used by another
                    // customer, no contract, or no driver or vehicle in force is logged. Example:
                    // AlreadyUsed false, IsValid true and HasContract false is logged; AlreadyUsed
                    // true skips the log whatever the other flags say.
                    if (ret != null && !ret.AlreadyUsed && (ret.IsOnBlackList || !ret.IsValid || ret.AlreadyUsedInAnotherCustommer || !ret.HasContract || !ret.HasAnyDriverOrVehicleInForce))
                    {
                        // Logs the requested user and the raw response JSON, so the refusing flag
                        // can be read from the log later. The null-conditional guards against a
                        // null model.
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Login response succes but login failed RequestUser: {model?.User}", $"ResponseModel: {wsResult.Content}");

                        return ret;
                    }
                }
                else
                {
                    // Any non-200 result is logged by the text of its status code. That includes
                    // the HttpResponse Post builds with no arguments when it is offline or fails.
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in Web Service Response", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        // Renewal only refreshes the client and the stored state for later calls.
                        // ret stays null, so the caller sees a failed login and has to retry.
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in Login", ex);

                // ret is cleared because it may already hold the deserialized reply when a later
                // step, such as a log write or RenewToken, throws.
                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Logs in again with the account and device data stored locally. Returns whatever
        /// DeviceSettingsRepository.DevicesSettingsChanged reports for the reply compared with the
        /// settings read before the call. Returns false when the account, device or settings row is
        /// missing, or when the status is not 200 or the body is null. Post catches its own errors,
        /// so this catch covers the repository reads, serialization, deserialization and
        /// DevicesSettingsChanged.
        /// </summary>
        public async Task<bool> RenewToken()
        {
            var ret = false;

            try
            {
                // The client is replaced before anything else, even when the stored data later
                // proves missing, so every call after a renewal attempt uses a fresh client with a
                // 30-second timeout. The old client is disposed only after the swap, so _client
                // never refers to a disposed instance.
                var oldClient = _client;
                _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
                oldClient?.Dispose();

                // The three reads below come from the local SQLite store. If any of them returns
                // null, no request is sent and the method returns false.
                var loginAccountToSend = new LogedAccountRepository(DbPath).GetLoggedAccount();

                var device = new DeviceRepository(DbPath).GetDeviceInfo();

                var firstSettings = new DeviceSettingsRepository(DbPath).GetDeviceSettings();

                if (loginAccountToSend != null && device != null && firstSettings != null)
                {
                    // The request is rebuilt from stored values instead of a caller's LoginModel.
                    // App version, language and platform come from CommonRepository. Unlike Login,
                    // nulls are kept, so missing fields are sent explicitly as null.
                    var model = JsonConvert.SerializeObject(
                        new LoginModel
                        {
                            AppVersion = CommonRepository.GetAppVersion(),
                            Client = loginAccountToSend.Client,
                            DeviceID = device.DeviceSN,
                            Language = CommonRepository.GetLenguaje(),
                            Manufacturer = device.ManuFacturer,
                            Model = device.Model,
                            SystemVersion = device.DeviceVersion,
                            Platform = CommonRepository.GetDeviceType().ToString(),
                            Password = loginAccountToSend.Password,
                            User = loginAccountToSend.User
                        }, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                    // This goes through Post like any other call. RenewToken does not react to a
                    // 401 on its own request, so a rejected renewal returns false instead of
                    // recursing.
                    var wsResult = await Post("Account", "RenewToken", model);

                    if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                    {
                        var result = JsonConvert.DeserializeObject<LoginResultModel>(wsResult.Content);

                        if (result != null)
                        {
                            // The reply is not returned to the caller. DevicesSettingsChanged
                            // receives the new reply and the settings captured before the request,
                            // and its boolean becomes the return value.
                            ret = new DeviceSettingsRepository(DbPath).DevicesSettingsChanged(result, firstSettings);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception after the client swap marks the stored token invalid before the
                // error is logged, even when the failure was local, such as a failed repository
                // read.
                new CommonRepository(DbPath).InvalidateToken();
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error Renewing Token", ex);
            }

            return ret;
        }

        /// <summary>
        /// Posts the filter model to DeviceConfiguration/GetAvailableDrivers and returns the
        /// deserialized list. Unlike most calls here, it does not look at Success, so a reply with
        /// Success false is returned with no error log entry. A non-200 status returns null, and a
        /// 401 first runs RenewToken.
        /// </summary>
        public async Task<DriversListModel> GetDrivers(GetDriversModel model)
        {
            DriversListModel ret = null;

            try
            {
                // NullValueHandling.Include, used by this and the following requests, writes every
                // null property explicitly, so the server always sees the full shape of the model.
                var json = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("DeviceConfiguration", "GetAvailableDrivers", json);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<DriversListModel>(wsResult.Content);
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetDrivers)}", wsResult.HttpStatusCode.ToString());

                    // Renewal does not repeat this request. The caller receives null and must call
                    // again to use the new client and token.
                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetDrivers", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Same flow as GetDrivers against DeviceConfiguration/GetAvailableVehicles. The list is
        /// returned whenever the status is 200 and Success is not inspected; a non-200 status or an
        /// exception gives null.
        /// </summary>
        public async Task<VehicleListModel> GetVehicles(GetVehiclesModel model)
        {
            VehicleListModel ret = null;

            try
            {
                var json = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("DeviceConfiguration", "GetAvailableVehicles", json);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<VehicleListModel>(wsResult.Content);
                }
                else
                {
                    // The message embeds the method name through nameof, so renaming the method
                    // also changes the text written to the log.
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetVehicles)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetVehicles", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Fetches trailers from DeviceConfiguration/GetAvailableTrailers with the same handling as
        /// GetDrivers. A reply without a Success check is returned as soon as it deserializes.
        /// </summary>
        public async Task<TrailerListModel> GetTrailers(GetTrailerModel model)
        {
            TrailerListModel ret = null;

            try
            {
                var json = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("DeviceConfiguration", "GetAvailableTrailers", json);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    // A JSON body that does not fit TrailerListModel throws here and is caught
                    // below, so the caller gets null just as for a network failure.
                    ret = JsonConvert.DeserializeObject<TrailerListModel>(wsResult.Content);
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetTrailers)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetTrailers", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Parameterless overload that takes its model from
        /// LogedAccountRepository.GetUserConfigurationToSave and posts it to
        /// DeviceConfiguration/SaveConfiguration. Returns the server's result, including one with
        /// Success false after its ErrorMessage is logged. Returns null on a non-200 status or on
        /// any exception.
        /// </summary>
        public async Task<SaveUserConfigResultModel> SaveUserConfiguration()
        {
            SaveUserConfigResultModel ret = null;

            try
            {
                // If the repository throws, the catch below returns null without contacting the
                // server. If it returns null, SerializeObject produces the JSON text null, and
                // that text is still posted.
                var model = new LogedAccountRepository(DbPath).GetUserConfigurationToSave();

                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("DeviceConfiguration", "SaveConfiguration", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<SaveUserConfigResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SaveUserConfiguration", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(SaveUserConfiguration)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SaveUserConfiguration", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Overload that posts a caller-built SaveUserConfigurationModel to the same
        /// DeviceConfiguration/SaveConfiguration action. Its log entries use the same texts as the
        /// parameterless overload, so the log alone does not show which overload failed.
        /// </summary>
        public async Task<SaveUserConfigResultModel> SaveUserConfiguration(SaveUserConfigurationModel model)
        {
            SaveUserConfigResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("DeviceConfiguration", "SaveConfiguration", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<SaveUserConfigResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SaveUserConfiguration", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(SaveUserConfiguration)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SaveUserConfiguration", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Posts a configuration built by GetUserConfigurationToLiberateDevice to the same
        /// SaveConfiguration action that SaveUserConfiguration uses; only the repository method
        /// that builds the model differs. hasToSendPortugalEvent defaults to false and is passed
        /// straight to that repository method; this class does not read it otherwise.
        /// </summary>
        public async Task<SaveUserConfigResultModel> LiberateDeviceAndUser(bool hasToSendPortugalEvent = false)
        {
            SaveUserConfigResultModel ret = null;

            try
            {
                var model = new LogedAccountRepository(DbPath).GetUserConfigurationToLiberateDevice(hasToSendPortugalEvent);

                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("DeviceConfiguration", "SaveConfiguration", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<SaveUserConfigResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in LiberateDeviceAndUser", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(LiberateDeviceAndUser)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        // After a 401 the liberation request is not sent again, so a null return
                        // means nothing was confirmed by the server.
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in LiberateDeviceAndUser", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Posts one location to LocationServices/SaveLocationById and returns the BaseResultModel.
        /// A reply with Success false is logged and returned; a non-200 status or any exception
        /// gives null.
        /// </summary>
        public async Task<BaseResultModel> SaveLocation(OptimicedLocationModel model)
        {
            BaseResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("LocationServices", "SaveLocationById", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<BaseResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SaveLocation", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(SaveLocation)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SaveLocation", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Sends many locations in one request to LocationServices/SaveLocationsListById. An empty
        /// list still sends a request with an empty array. A null list is sent as a null Locations
        /// property, because nulls are included.
        /// </summary>
        public async Task<BaseResultModel> SaveLocationList(List<OptimicedLocationModel> model)
        {
            BaseResultModel ret = null;

            try
            {
                // The list is wrapped rather than sent bare, so the JSON body is an object with a
                // Locations array instead of a top-level array.
                var modelToSend = JsonConvert.SerializeObject(new OptimicedLocationsListModel
                {
                    Locations = model
                }, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("LocationServices", "SaveLocationsListById", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<BaseResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SaveLocationList", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(SaveLocationList)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SaveLocationList", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Sends many points of interest in one request to LocationServices/SavePoisListById. The
        /// wrapper OptimicedPoiListModel also names its list property Locations, so the JSON key
        /// matches SaveLocationList even though the items are OptimicedAddPOIModel.
        /// </summary>
        public async Task<BaseResultModel> SavePoiList(List<OptimicedAddPOIModel> model)
        {
            BaseResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(new OptimicedPoiListModel
                {
                    Locations = model
                }, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("LocationServices", "SavePoisListById", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<BaseResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SavePoiList", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(SavePoiList)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SavePoiList", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Asks Account/GetServiceVersion for the server version and returns the model on any 200
        /// reply without checking Success. A non-200 status, being offline or an exception gives
        /// null.
        /// </summary>
        public async Task<GetServiceVersionModel> GetServiceVersion()
        {
            GetServiceVersionModel ret = null;

            try
            {
                // DeviceID and Language are fixed to "t" instead of being read from the device
                // store, so building this body needs no stored device row. Post still reads the
                // token header from the store.
                var modelToSend = JsonConvert.SerializeObject(new BaseRequestModel { DeviceID = "t", Language = "t" }, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("Account", "GetServiceVersion", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<GetServiceVersionModel>(wsResult.Content);
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetServiceVersion)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetServiceVersion", ex);

                ret = null;
            }

            return ret;
        }



        /// <summary>
        /// Posts the alias model to DeviceConfiguration/SaveDeviceAlias. The returned
        /// BaseResultModel carries Success and ErrorMessage, and the message is logged when Success
        /// is false.
        /// </summary>
        public async Task<BaseResultModel> SaveDeviceAlias(SaveDeviceAliasModel model)
        {
            BaseResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("DeviceConfiguration", "SaveDeviceAlias", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<BaseResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SaveDeviceAlias", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(SaveDeviceAlias)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SaveDeviceAlias", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Requests the trip list from FleetManagement/GetAvaliableTrips. Unlike the
        /// DeviceConfiguration list calls, it checks the Success flag of the list model and logs a
        /// false value before returning the model, so callers still receive its ErrorMessage.
        /// </summary>
        public async Task<AvaliableTripsListModel> GetAvaliableTrips(GetAvaliableTripsModel model)
        {
            AvaliableTripsListModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FleetManagement", "GetAvaliableTrips", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<AvaliableTripsListModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetAvaliableTrips", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetAvaliableTrips)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetAvaliableTrips", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Reports a cargo as loaded through FleetManagement/SetCargoLoaded. It shares
        /// DeclareCargoLoadModel with SetCargoUnloaded; only the action name in the address differs
        /// between the two calls.
        /// </summary>
        public async Task<BaseResultModel> SetCargoLoaded(DeclareCargoLoadModel model)
        {
            BaseResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FleetManagement", "SetCargoLoaded", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<BaseResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SetCargoLoaded", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(SetCargoLoaded)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SetCargoLoaded", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Counterpart of SetCargoLoaded. Posts the same model type to
        /// FleetManagement/SetCargoUnloaded, with identical logging, renewal and null handling.
        /// </summary>
        public async Task<BaseResultModel> SetCargoUnloaded(DeclareCargoLoadModel model)
        {
            BaseResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FleetManagement", "SetCargoUnloaded", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<BaseResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SetCargoUnloaded", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(SetCargoUnloaded)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SetCargoUnloaded", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Lists cargos through FleetManagement/GetAvaliableCargos and returns
        /// AvailableCargosListModel. A reply with Success false is logged and still returned.
        /// </summary>
        public async Task<AvailableCargosListModel> GetAvaliableCargos(GetAvaliableCargosModel model)
        {
            AvailableCargosListModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FleetManagement", "GetAvaliableCargos", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<AvailableCargosListModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetAvaliableCargos", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetAvaliableCargos)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetAvaliableCargos", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Fetches one cargo's details from FleetManagement/GetCargoDetails. A non-200 status,
        /// being offline or an exception each ends in null; a 401 first runs RenewToken.
        /// </summary>
        public async Task<CargoDetailsModel> GetCargoDetails(GetCargoDetailsModel model)
        {
            CargoDetailsModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FleetManagement", "GetCargoDetails", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<CargoDetailsModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetCargoDetails", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetCargoDetails)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetCargoDetails", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Takes the same GetAvaliableTripsModel as GetAvaliableTrips, but calls the
        /// GetAvaliableTripsWithIncidences action and deserializes into
        /// AvaliableTripsWithIncidencesListModel, checking Success the same way.
        /// </summary>
        public async Task<AvaliableTripsWithIncidencesListModel> GetAvaliableTripsWithIncidences(GetAvaliableTripsModel model)
        {
            AvaliableTripsWithIncidencesListModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FleetManagement", "GetAvaliableTripsWithIncidences", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<AvaliableTripsWithIncidencesListModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetAvaliableTripsWithIncidences", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetAvaliableTripsWithIncidences)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetAvaliableTripsWithIncidences", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Uploads several files and their info model as one multipart request through PostFiles to
        /// FleetManagement/UploadFleetFiles. A null files list makes PostFiles fail and return its
        /// blank response. That result is then handled by the non-200 branch here.
        /// </summary>
        public async Task<BaseResultModel> SendFleetFiles(FleetManagementFilesInfoModel model, List<FileWithName> files)
        {
            BaseResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                // The JSON built above becomes the metadata part of the form, named
                // FILE_INFO_MODEL_NAME, not the whole request body.
                var wsResult = await PostFiles("FleetManagement", "UploadFleetFiles", files, modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<BaseResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SendFleetFiles", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(SendFleetFiles)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SendFleetFiles", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Uploads one log file with its DocumentFileModel to FilesUploader/UploadLog through
        /// PostFile, using the stored device token. UnautoricedSendLog sends to the same action
        /// with fixed credentials instead.
        /// </summary>
        public async Task<BaseResultModel> SendLog(DocumentFileModel model, FileWithName file)
        {
            BaseResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await PostFile("FilesUploader", "UploadLog", file, modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<BaseResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SendLog", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(SendLog)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SendLog", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Uploads a log without the stored session. The model's DeviceID and the token header are
        /// both set from the class constants, and PostFileWithoutToken does not read the device
        /// token. A reply with Success false is logged and returned; a non-200 status or an
        /// exception gives null.
        /// </summary>
        public async Task<BaseResultModel> UnautoricedSendLog(DocumentFileModel model, FileWithName file)
        {
            BaseResultModel ret = null;

            try
            {
                // This writes into the caller's model object. After the call its DeviceID holds
                // UnauthoricedDevice, so a caller reusing the model for a normal upload must set
                // the field again.
                model.DeviceID = UnauthoricedDevice;

                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await PostFileWithoutToken("FilesUploader", "UploadLog", file, modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<BaseResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in UnautoricedSendLog", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(UnautoricedSendLog)}", wsResult.HttpStatusCode.ToString());

                    // A 401 still runs RenewToken, which logs in with the stored account. That
                    // does not change the fixed header this method sends, so calling it again
                    // sends the same constants.
                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in UnautoricedSendLog", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Synchronous variant of SendLog. It blocks the calling thread until PostFile finishes and
        /// ignores the response, so the caller learns nothing about the status and no renewal
        /// happens on a 401.
        /// </summary>
        public void SendLogCSV(DocumentFileModel model, FileWithName file)
        {
            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                // Task.Run moves the async upload onto the thread pool, and .Result waits for it.
                // PostFile catches its own errors, so the wait normally completes with a response
                // even when the upload fails.
                var wsResult = Task.Run(() => PostFile("FilesUploader", "UploadLog", file, modelToSend)).Result;

            }
            catch (Exception ex)
            {
                // Entries from this method use the same text as SendLog, so the log does not show
                // which of the two failed.
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SendLog", ex);
            }
        }

        /// <summary>
        /// Posts a RequestNewS3Model to FileDownload/GetRequestS3GpsReport and returns the
        /// S3ResultModel. RequestS3ReportState queries the state through the separate
        /// ChecktS3GpsReport action.
        /// </summary>
        public async Task<S3ResultModel> RequestNoTachographDocument(RequestNewS3Model model)
        {
            S3ResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FileDownload", "GetRequestS3GpsReport", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<S3ResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in RequestNoTachographDocument", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(RequestNoTachographDocument)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in RequestNoTachographDocument", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Posts an S3RequestModel to FileDownload/ChecktS3GpsReport and returns the
        /// S3ResponseModel. A reply with Success false is logged and returned, so the caller can
        /// still read its fields.
        /// </summary>
        public async Task<S3ResponseModel> RequestS3ReportState(S3RequestModel model)
        {
            S3ResponseModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FileDownload", "ChecktS3GpsReport", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<S3ResponseModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in RequestS3ReportState", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(RequestS3ReportState)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in RequestS3ReportState", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Gets the documentation file list from FileDownload/GetDocumentationFilesList. Success is
        /// not inspected, so the model is returned on any 200 reply with no error log entry.
        /// </summary>
        public async Task<DocumentationFilesToDownloadModel> GetDocumentationFilesList(GetDocumentationFilesListModel model)
        {
            DocumentationFilesToDownloadModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FileDownload", "GetDocumentationFilesList", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<DocumentationFilesToDownloadModel>(wsResult.Content);
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetDocumentationFilesList)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetDocumentationFilesList", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Downloads raw file bytes from FileDownload/GetFile through DownloadFile. The result is
        /// the body on 200 and null otherwise. The caller gets no status and RenewToken is not
        /// called, so a 401 looks the same as being offline.
        /// </summary>
        public async Task<byte[]> GetFile(GetFileModel model)
        {
            // Declared without a value. Both the try and the catch assign it before the return,
            // which satisfies the compiler's definite-assignment rule.
            byte[] ret;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                ret = await DownloadFile("FileDownload", "GetFile", modelToSend);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetFile", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Asks FileDownload/SendFileViaEmail to mail a file. Only the JSON model is sent; no file
        /// bytes travel with this request.
        /// </summary>
        public async Task<BaseResultModel> SendFileViaEmail(SendFileViaEmailModel model)
        {
            BaseResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FileDownload", "SendFileViaEmail", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<BaseResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SendFileViaEmail", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(SendFileViaEmail)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SendFileViaEmail", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Saves a single point of interest through LocationServices/SavePOIById. SavePoiList sends
        /// many models of the same type in one request to a different action.
        /// </summary>
        public async Task<BaseResultModel> AddPOI(OptimicedAddPOIModel model)
        {
            BaseResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("LocationServices", "SavePOIById", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<BaseResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in AddPOI", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(AddPOI)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in AddPOI", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Uploads a picture through PostFile to FilesUploader/UploadPicture with the same two-part
        /// form as SendLog. The file goes under FILE_BODY_MODEL_NAME and the DocumentFileModel JSON
        /// under FILE_INFO_MODEL_NAME.
        /// </summary>
        public async Task<BaseResultModel> SendPicture(DocumentFileModel model, FileWithName file)
        {
            BaseResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await PostFile("FilesUploader", "UploadPicture", file, modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<BaseResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SendPicture", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(SendPicture)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SendPicture", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Returns contract file info from FileDownload/GetContractFileInfo as
        /// FileWithInfoDownloadPreviewModel. Success is not checked, so any 200 reply is returned
        /// as deserialized.
        /// </summary>
        public async Task<FileWithInfoDownloadPreviewModel> GetContractFileInfo(GetDriverPostingFileInfoModel model)
        {
            FileWithInfoDownloadPreviewModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FileDownload", "GetContractFileInfo", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<FileWithInfoDownloadPreviewModel>(wsResult.Content);
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetContractFileInfo)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetContractFileInfo", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Same request model and result type as GetContractFileInfo, sent to the GetSalaryFileInfo
        /// action with the same handling and no Success check.
        /// </summary>
        public async Task<FileWithInfoDownloadPreviewModel> GetSalaryFileInfo(GetDriverPostingFileInfoModel model)
        {
            FileWithInfoDownloadPreviewModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FileDownload", "GetSalaryFileInfo", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<FileWithInfoDownloadPreviewModel>(wsResult.Content);
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetSalaryFileInfo)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetSalaryFileInfo", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Uses GetDriverPostingFileInfoModel like the contract and salary calls but deserializes
        /// into FileToDownloadPreviewModel. Success is not checked here either.
        /// </summary>
        public async Task<FileToDownloadPreviewModel> GetManualFormFileInfo(GetDriverPostingFileInfoModel model)
        {
            FileToDownloadPreviewModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FileDownload", "GetManualFormFileInfo", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<FileToDownloadPreviewModel>(wsResult.Content);
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetManualFormFileInfo)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetManualFormFileInfo", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Fetches file info from FileDownload/GetA1FileInfo with the same request model and result
        /// type as GetManualFormFileInfo.
        /// </summary>
        public async Task<FileToDownloadPreviewModel> GetA1FileInfo(GetDriverPostingFileInfoModel model)
        {
            FileToDownloadPreviewModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FileDownload", "GetA1FileInfo", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<FileToDownloadPreviewModel>(wsResult.Content);
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetA1FileInfo)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetA1FileInfo", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Asks FileDownload/GenerateFile for a document and returns its bytes through
        /// DownloadFile, with the same outcomes as GetFile. It returns bytes on 200 and null on any
        /// other status, when offline or on an exception, with no token renewal.
        /// </summary>
        public async Task<byte[]> GenerateFile(GenerateFileModel model)
        {
            byte[] ret;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                ret = await DownloadFile("FileDownload", "GenerateFile", modelToSend);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GenerateFile", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Requests manual-form files from the FileDownload/GetManulaFormFilesList action. The log
        /// texts carry the method name GetAustriaManualForm, not the action name, so search the log
        /// by the method name.
        /// </summary>
        public async Task<ManualFormFilesToDownloadModel> GetAustriaManualForm(GetDriverPostingFileInfoModel model)
        {
            ManualFormFilesToDownloadModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FileDownload", "GetManulaFormFilesList", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<ManualFormFilesToDownloadModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetAustriaManualForm", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetAustriaManualForm)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetAustriaManualForm", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Posts a GetDriverSchedulerExtendedDataModel to
        /// DriverScheduleData/GetDriverSchedulerDataBlock1AndBlock2. The reply's Success flag is
        /// logged when false and the model is returned either way.
        /// </summary>
        public async Task<DriverSchedulerDataModelBlock1AndBlock2> GetDriverSchedulerBlock1and2(GetDriverSchedulerExtendedDataModel model)
        {
            DriverSchedulerDataModelBlock1AndBlock2 ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("DriverScheduleData", "GetDriverSchedulerDataBlock1AndBlock2", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<DriverSchedulerDataModelBlock1AndBlock2>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetDriverSchedulerBlock1and2", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetDriverSchedulerBlock1and2)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetDriverSchedulerBlock1and2", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Posts a GetDriverSchedulerDataModel, not the extended model used by the block call, to
        /// DriverScheduleData/GetDriverSchedulerData, with the usual Success logging.
        /// </summary>
        public async Task<DriverSchedulerDataModel> GetDriverSchedulerData(GetDriverSchedulerDataModel model)
        {
            DriverSchedulerDataModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("DriverScheduleData", "GetDriverSchedulerData", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<DriverSchedulerDataModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetDriverSchedulerData", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetDriverSchedulerData)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetDriverSchedulerData", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Reads chat history from Chat/GetChatHistory. A null result covers a non-200 status,
        /// being offline and exceptions alike, so it says nothing about whether any messages exist.
        /// </summary>
        public async Task<ChatHistoryModel> GetChatHistory(GetChatHistoryModel model)
        {
            ChatHistoryModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("Chat", "GetChatHistory", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<ChatHistoryModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetChatHistory", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetChatHistory)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetChatHistory", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Posts to Chat/GetChatNotReadMsgsCount and returns ChatNotReadMsgsModel. A null return
        /// means the count could not be obtained, not that it is zero.
        /// </summary>
        public async Task<ChatNotReadMsgsModel> GetChatUnreadMsgsCount(GetChatNotReadMsgsCountModel model)
        {
            ChatNotReadMsgsModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("Chat", "GetChatNotReadMsgsCount", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<ChatNotReadMsgsModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetChatUnreadMsgsCount", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetChatUnreadMsgsCount)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetChatUnreadMsgsCount", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Queries CardsMovementsInvoices/GetAvaliableExpenses. The method name speaks of movements
        /// while the action and models speak of expenses; both refer to this one request.
        /// </summary>
        public async Task<AvaliableExpensesModel> GetAvaliableMovementsList(GetAvaliableExpensesModel model)
        {
            AvaliableExpensesModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("CardsMovementsInvoices", "GetAvaliableExpenses", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<AvaliableExpensesModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetAvaliableMovementsList", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetAvaliableMovementsList)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetAvaliableMovementsList", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Same request and result types as GetAvaliableMovementsList, sent to the
        /// GetAvaliableExpensesOffLine action. It still needs a connection, because Post sends
        /// nothing when HasInternet is false.
        /// </summary>
        public async Task<AvaliableExpensesModel> GetAvaliableMovementsListOfline(GetAvaliableExpensesModel model)
        {
            AvaliableExpensesModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("CardsMovementsInvoices", "GetAvaliableExpensesOffLine", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<AvaliableExpensesModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetAvaliableMovementsListOfline", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetAvaliableMovementsListOfline)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetAvaliableMovementsListOfline", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Uploads one ticket file with its ExpenseTicketModel to
        /// CardsMovementsInvoices/UploadExpenseTicket through the single-file multipart helper,
        /// using the stored token.
        /// </summary>
        public async Task<BaseResultModel> SendMovementTicket(ExpenseTicketModel model, FileWithName file)
        {
            BaseResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await PostFile("CardsMovementsInvoices", "UploadExpenseTicket", file, modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<BaseResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SendMovementTicket", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(SendMovementTicket)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SendMovementTicket", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Uploads one file with its DigitalFileInfoModel to FilesUploader/UploadDigitalFile
        /// through PostFile. The reply is handled like every other upload.
        /// </summary>
        public async Task<BaseResultModel> SendFile(DigitalFileInfoModel model, FileWithName file)
        {
            BaseResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await PostFile("FilesUploader", "UploadDigitalFile", file, modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<BaseResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SendFile", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(SendFile)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SendFile", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Sends a BaseRequestStateModel as plain JSON to FilesUploader/UploadBaseModelState.
        /// Although the controller is FilesUploader, this request uses Post, not a multipart form.
        /// </summary>
        public async Task<BaseResultModel> SendDataBaseState(BaseRequestStateModel model)
        {
            BaseResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FilesUploader", "UploadBaseModelState", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<BaseResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SendDataBaseState", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(SendDataBaseState)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SendDataBaseState", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Posts a BaseRequestModel to Account/GetUsersGpsByDevice and returns
        /// BaseResultUsersMobileModel. A reply with Success false is logged and returned.
        /// </summary>
        public async Task<BaseResultUsersMobileModel> GetUsersGpsByDevice(BaseRequestModel model)
        {
            BaseResultUsersMobileModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("Account", "GetUsersGpsByDevice", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<BaseResultUsersMobileModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetUsersGpsByDevice", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetUsersGpsByDevice)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetUsersGpsByDevice", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Uses its own request type, GetDriverPostingCovidFileInfoModel, against
        /// FileDownload/GetPostingCovid. The PostingCovidResponseDataModel reply is logged when
        /// Success is false.
        /// </summary>
        public async Task<PostingCovidResponseDataModel> GetPostingCovid(GetDriverPostingCovidFileInfoModel model)
        {
            PostingCovidResponseDataModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FileDownload", "GetPostingCovid", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<PostingCovidResponseDataModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetPostingCovid", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetPostingCovid)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetPostingCovid", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Calls FileDownload/GetHasToReadDriverCard with a CardLoginRequestModel. A null return
        /// means the question went unanswered, so the caller should not read it as a negative
        /// answer.
        /// </summary>
        public async Task<CardLoginResultModel> HasToReadDriverCard(CardLoginRequestModel model)
        {
            CardLoginResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FileDownload", "GetHasToReadDriverCard", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<CardLoginResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in HasToReadDriverCard", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(HasToReadDriverCard)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in HasToReadDriverCard", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Asks DeviceConfiguration/GetDeviceId for the device record and returns
        /// DeviceResultModel. The header still carries whatever GetToken returns from the store at
        /// that moment.
        /// </summary>
        public async Task<DeviceResultModel> GetDeviceId(BaseRequestModel model)
        {
            DeviceResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("DeviceConfiguration", "GetDeviceId", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<DeviceResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetDeviceId", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetDeviceId)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetDeviceId", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Posts GetDriverIMIPostingFileInfoModel to
        /// FileDownload/GetImiManualFormMultiplesByCountryCertificates and returns
        /// ImiCertificatesFilesToDownloadModel, with the usual Success logging.
        /// </summary>
        public async Task<ImiCertificatesFilesToDownloadModel> GetImiManualFormMultiplesByCountryCertificates(GetDriverIMIPostingFileInfoModel model)
        {
            ImiCertificatesFilesToDownloadModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FileDownload", "GetImiManualFormMultiplesByCountryCertificates", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<ImiCertificatesFilesToDownloadModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetImiManualForm", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    // The texts here are fixed strings naming GetImiManualForm rather than nameof
                    // results, so log searches for this call must use that shorter name.
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in Web Service Response on GetImiManualForm", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetImiManualForm", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Posts SendChatPictureModel as JSON to Chat/SendChatPicture rather than through the
        /// multipart helpers. Any picture content has to travel inside the serialized properties of
        /// that model.
        /// </summary>
        public async Task<BaseResultModel> SendChatPicture(SendChatPictureModel model)
        {
            BaseResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("Chat", "SendChatPicture", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<BaseResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SendChatPicture", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(SendChatPicture)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SendChatPicture", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Reports a document as read and accepted through FileDownload/SetFileReadedAndAccepted. A
        /// null result means the server did not confirm the acknowledgement.
        /// </summary>
        public async Task<BaseResultModel> SetFileReadedAndAccepted(SetDocummentReaddedModel model)
        {
            BaseResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FileDownload", "SetFileReadedAndAccepted", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<BaseResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SetFileReadedAndAccepted", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(SetFileReadedAndAccepted)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SetFileReadedAndAccepted", ex);

                ret = null;
            }

            return ret;
        }



        /// <summary>
        /// Posts ClandestinesCheckRequestModelWS to ClandestinesCheck/GetClandestinesList and
        /// returns ClandestinesCheckResultModelWS. A reply with Success false is logged and still
        /// returned.
        /// </summary>
        public async Task<ClandestinesCheckResultModelWS> GetClandestinesList(ClandestinesCheckRequestModelWS model)
        {
            ClandestinesCheckResultModelWS ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("ClandestinesCheck", "GetClandestinesList", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<ClandestinesCheckResultModelWS>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetClandestinesList", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetClandestinesList)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetClandestinesList", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Saves one entry through ClandestinesCheck/SaveClandestine. Handling matches
        /// GetClandestinesList, but the result is a plain BaseResultModel.
        /// </summary>
        public async Task<BaseResultModel> SaveClandestine(SaveClandestinesCheckRequestModelWS model)
        {
            BaseResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("ClandestinesCheck", "SaveClandestine", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<BaseResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SaveClandestine", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(SaveClandestine)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SaveClandestine", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Reuses DocumentationFilesToDownloadModel, like GetDocumentationFilesList, for
        /// FileDownload/GetClandestinesDocumentationDriverFilesList. Success is not checked.
        /// </summary>
        public async Task<DocumentationFilesToDownloadModel> GetClandestinesDocumentationDriverFilesList(BaseRequestModel model)
        {
            DocumentationFilesToDownloadModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("FileDownload", "GetClandestinesDocumentationDriverFilesList", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<DocumentationFilesToDownloadModel>(wsResult.Content);
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(GetClandestinesDocumentationDriverFilesList)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in GetClandestinesDocumentationDriverFilesList", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Posts SendClandestinosToPoliceWS to the ClandestinesCheck/SandClandestines action. The
        /// action string is part of the address, so it has to stay exactly as written.
        /// </summary>
        public async Task<BaseResultModel> SandClandestines(SendClandestinosToPoliceWS model)
        {
            BaseResultModel ret = null;

            try
            {
                var modelToSend = JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include });

                var wsResult = await Post("ClandestinesCheck", "SandClandestines", modelToSend);

                if (wsResult.HttpStatusCode == HttpStatusCode.OK)
                {
                    ret = JsonConvert.DeserializeObject<BaseResultModel>(wsResult.Content);

                    if (ret != null && ret.Success == false)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SandClandestines", ret.ErrorMessage);
                        return ret;
                    }
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Web Service Response on {nameof(SandClandestines)}", wsResult.HttpStatusCode.ToString());

                    if (wsResult.HttpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        await RenewToken();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, "Error in SandClandestines", ex);

                ret = null;
            }

            return ret;
        }

        #region Private
        /// <summary>
        /// Shared JSON transport for most public methods. It builds the address, serializes the
        /// stored device token into the token header, and sends only when
        /// CommonRepository.HasInternet is true. It returns an HttpResponse with the status code
        /// and fills Content only on 200. When offline or on any exception, it returns an
        /// HttpResponse built with no arguments.
        /// </summary>
        private async Task<HttpResponse> Post(string folder, string call, string json)
        {
            try
            {
                // Every call is logged at Info level first, including calls that are then not sent
                // because the device is offline.
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Info, $"Calling WS. Method: {folder}\\{call}");

                var webCallUrlServiceString = ServiceConstants.BASE_URL;

                // The Uri built here is thrown away. Its only effect is that an address the Uri
                // parser rejects throws into the catch below and is logged with the folder and
                // action.
                new Uri(System.IO.Path.Combine(webCallUrlServiceString, folder, call)); //Esto es por si falla exige una cadena con http://

                // Path.Combine puts the platform's directory separator between segments that do
                // not already end in one. Example: BASE_URL B, folder Account and call Login give
                // B/Account/Login where the separator is a slash.
                var address = System.IO.Path.Combine(webCallUrlServiceString, folder, call);

                // StringContent sets the Content-Type to application/json with a UTF-8 charset for
                // the serialized model.
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                HttpResponseMessage response = null;

                // The token object from the device store is sent as JSON text in a custom header,
                // not as a bearer token. If GetToken returns null, the header value is the text
                // null.
                var tokenHeader = JsonConvert.SerializeObject(new DeviceRepository(DbPath).GetToken());

                var result = new HttpResponse();

                // When HasInternet is false, no request is made and the blank HttpResponse created
                // above is returned as is.
                if (CommonRepository.HasInternet())
                {
                    response = await PostWithToken(address, content, tokenHeader);
                    // The status is copied from every reply, but bodies of non-200 replies are
                    // never read, so server error text does not reach the caller.
                    result = new HttpResponse(response.StatusCode);

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        result.Content = await response.Content.ReadAsStringAsync();
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // Errors from building the address, reading the token and sending end here, so
                // public methods receive a blank response instead of an exception.
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Post. Method: {folder}\\{call}", ex);

                return new HttpResponse();
            }
        }

        /// <summary>
        /// Multipart variant for several files. It adds one octet-stream part per file, each named
        /// FILE_BODY_MODEL_NAME with the file's own name as FileName, then the JSON model as the
        /// final part named FILE_INFO_MODEL_NAME. The token header, offline check and result shape
        /// match Post.
        /// </summary>
        private async Task<HttpResponse> PostFiles(string folder, string call, List<FileWithName> files, string json)
        {
            try
            {
                new Uri(System.IO.Path.Combine(ServiceConstants.BASE_URL, folder, call)); //Esto es por si falla exige una cadena con http://
                var address = System.IO.Path.Combine(ServiceConstants.BASE_URL, folder, call);

                var formData = new MultipartFormDataContent();

                // A null list throws here and is caught below. An empty list sends a form that
                // holds only the JSON part.
                foreach (var file in files)
                {
                    var fileContent = new ByteArrayContent(file.File);

                    fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                    {
                        Name = FILE_BODY_MODEL_NAME,
                        FileName = file.Name
                    };

                    // Each file part gets its own MediaTypeHeaderValue. PostFile shares one
                    // instance because it has a single file part.
                    fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    formData.Add(fileContent);
                }

                // The JSON part is added after all file parts, so it is always the last part of
                // the form.
                var fileInfoModelJson = new StringContent(json, Encoding.UTF8, "application/json");

                // No FileName is set on the JSON part, so it is sent as an ordinary form field
                // rather than a file.
                fileInfoModelJson.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                {
                    Name = FILE_INFO_MODEL_NAME
                };

                formData.Add(fileInfoModelJson);

                HttpResponseMessage response = null;

                var tokenHeader = JsonConvert.SerializeObject(new DeviceRepository(DbPath).GetToken());

                var result = new HttpResponse();

                if (CommonRepository.HasInternet())
                {
                    response = await PostWithToken(address, formData, tokenHeader);
                    result = new HttpResponse(response.StatusCode);

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        result.Content = await response.Content.ReadAsStringAsync();
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any failure ends here and becomes a blank response, including a FileWithName
                // whose File is null, which makes ByteArrayContent throw.
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Post. Method: {folder}/{call}", ex);

                return new HttpResponse();
            }
        }

        /// <summary>
        /// Single-file form of PostFiles. It sends one octet-stream part named FILE_BODY_MODEL_NAME
        /// carrying file.File under file.Name, then the JSON metadata part, with the stored device
        /// token in the header.
        /// </summary>
        private async Task<HttpResponse> PostFile(string folder, string call, FileWithName file, string json)
        {
            try
            {
                new Uri(System.IO.Path.Combine(ServiceConstants.BASE_URL, folder, call)); //Esto es por si falla exige una cadena con http://
                var address = System.IO.Path.Combine(ServiceConstants.BASE_URL, folder, call);

                var mediaType = new MediaTypeHeaderValue("application/octet-stream");

                var formData = new MultipartFormDataContent();

                // A null file argument throws at file.File, and the catch turns it into a blank
                // response, which the caller then handles as a failed status.
                var fileContent = new ByteArrayContent(file.File);

                fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                {
                    Name = FILE_BODY_MODEL_NAME,
                    FileName = file.Name
                };

                fileContent.Headers.ContentType = mediaType;
                formData.Add(fileContent);

                var fileInfoModelJson = new StringContent(json, Encoding.UTF8, "application/json");

                fileInfoModelJson.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                {
                    Name = FILE_INFO_MODEL_NAME
                };

                formData.Add(fileInfoModelJson);

                HttpResponseMessage response = null;

                var tokenHeader = JsonConvert.SerializeObject(new DeviceRepository(DbPath).GetToken());

                var result = new HttpResponse();

                if (CommonRepository.HasInternet())
                {
                    response = await PostWithToken(address, formData, tokenHeader);
                    result = new HttpResponse(response.StatusCode);

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        result.Content = await response.Content.ReadAsStringAsync();
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Post. Method: {folder}/{call}", ex);

                return new HttpResponse();
            }
        }

        /// <summary>
        /// Same form layout as PostFile, but the header holds a TokenModel built from
        /// UnauthoricedDevice and UnauthoricedToken, so this helper never reads the device store
        /// for a token.
        /// </summary>
        private async Task<HttpResponse> PostFileWithoutToken(string folder, string call, FileWithName file, string json)
        {
            try
            {
                new Uri(System.IO.Path.Combine(ServiceConstants.BASE_URL, folder, call)); //Esto es por si falla exige una cadena con http://
                var address = System.IO.Path.Combine(ServiceConstants.BASE_URL, folder, call);

                var mediaType = new MediaTypeHeaderValue("application/octet-stream");

                var formData = new MultipartFormDataContent();

                var fileContent = new ByteArrayContent(file.File);

                fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                {
                    Name = FILE_BODY_MODEL_NAME,
                    FileName = file.Name
                };

                fileContent.Headers.ContentType = mediaType;
                formData.Add(fileContent);

                var fileInfoModelJson = new StringContent(json, Encoding.UTF8, "application/json");

                fileInfoModelJson.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                {
                    Name = FILE_INFO_MODEL_NAME
                };

                formData.Add(fileInfoModelJson);

                HttpResponseMessage response = null;

                // The fixed TokenModel is serialized the same way as a stored token, so the header
                // keeps the same JSON shape with these constant values.
                var tokenHeader = JsonConvert.SerializeObject(new TokenModel { DeviceID = UnauthoricedDevice, Token = UnauthoricedToken });

                var result = new HttpResponse();

                if (CommonRepository.HasInternet())
                {
                    response = await PostWithToken(address, formData, tokenHeader);
                    result = new HttpResponse(response.StatusCode);

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        result.Content = await response.Content.ReadAsStringAsync();
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Post. Method: {folder}/{call}", ex);

                return new HttpResponse();
            }
        }

        /// <summary>
        /// Binary variant of Post. It sends the JSON body with the stored token and returns the
        /// reply body as bytes on 200. Any other status, being offline or an exception gives null,
        /// and the status code is not passed back.
        /// </summary>
        private async Task<byte[]> DownloadFile(string folder, string call, string json)
        {
            byte[] ret = null;

            try
            {
                new Uri(System.IO.Path.Combine(ServiceConstants.BASE_URL, folder, call)); //Esto es por si falla exige una cadena con http://

                var address = System.IO.Path.Combine(ServiceConstants.BASE_URL, folder, call);

                var content = new StringContent(json, Encoding.UTF8, "application/json");

                HttpResponseMessage response = null;

                var tokenHeader = JsonConvert.SerializeObject(new DeviceRepository(DbPath).GetToken());

                var result = new HttpResponse();

                if (CommonRepository.HasInternet())
                {
                    response = await PostWithToken(address, content, tokenHeader);
                    result = new HttpResponse(response.StatusCode);

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // ReadAsByteArrayAsync reads the whole body into memory, so a large file
                        // is held in full before the caller receives it.
                        ret = await response.Content.ReadAsByteArrayAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.MobileApi, LogType.Error, $"Error in Post. Method: {folder}/{call}", ex);

                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Single point where every request leaves the app. It builds a POST with the given
        /// content, adds the raw token header and sends through the current _client. It has no try
        /// block of its own; every caller wraps it and logs failures. Because _client is read at
        /// call time, a RenewToken that has swapped it affects requests sent afterwards.
        /// </summary>
        private Task<HttpResponseMessage> PostWithToken(string address, HttpContent content, string tokenHeader)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, address) { Content = content };
            // Headers.Add checks the format of the value and throws on text it rejects; such an
            // exception reaches the calling helper's catch.
            request.Headers.Add("token", tokenHeader);
            return _client.SendAsync(request);
        }
        #endregion
    }
}
