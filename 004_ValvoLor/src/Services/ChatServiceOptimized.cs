/*
 * Builds fleet status messages and sends them through the platform chat service, and forwards the
 * other chat operations unchanged to the same platform implementation, which DependencyService
 * resolves on each call. Every Fleet method follows the same path: it writes a header line and an
 * action label, appends an English copy when the stored language is not English, and then passes
 * the text to GetMessageModel. GetMessageModel adds the device, driver and credential data from
 * the local SQLite repositories. A null model skips the send, and exceptions are written to the
 * log repository rather than rethrown.
 */
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.SqLite;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.Traducciones;
using MobileApi.WS.Models.Chat;
using MobileApi.WS.Models.Chat.HubModels;
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using Xamarin.Forms;

namespace ValvoLor.Services
{
    /// <summary>
    /// Holds no instance state, so any number of instances behave the same; the only shared state
    /// is the static event fields.
    /// </summary>
    public class ChatServiceOptimized
    {
        private const LogContext _context = LogContext.ChatService;
        /// <summary>
        /// Resolves the path again on every access, so each repository below opens against whatever
        /// path the platform reports at that moment.
        /// </summary>
        private static string DbPath => new DBPathService().GetDBPath();

        /// <summary>
        /// Static, so all instances and subscribers share one delegate per event; nothing in this
        /// class raises them.
        /// </summary>
        public static EventHandler<ChatMessageModel> ChatMessageRecivedHandler;
        public static EventHandler<long[]> ReadedMessageHandler;
        public static EventHandler<bool> AppOpened;

        /// <summary>
        /// The platform implementation does the actual connection work; this method and the three
        /// after it only delegate.
        /// </summary>
        public void StartService()
        {
            DependencyService.Get<ChatServiceOptimizedInterface>().StartService();
        }

        public void SendMessage(ChatMessageFromMobileModel message)
        {
            DependencyService.Get<ChatServiceOptimizedInterface>().SendMessage(message);
        }

        public void MarkMessagesAsRead(ChatMarkMessagesListAsReadByDriverModel messages)
        {
            DependencyService.Get<ChatServiceOptimizedInterface>().MarkMessagesAsRead(messages);
        }

        public void ChangeNotificationEnabled(bool notificationEnabled)
        {
            DependencyService.Get<ChatServiceOptimizedInterface>().ChangeNotificationEnabled(notificationEnabled);
        }

        #region Fleet Messages
        /// <summary>
        /// Example: tripId 12 and cargoId 34 with a known driver give "&lt;trip&gt;: 12,
        /// &lt;cargo&gt;: 34, &lt;driver&gt;: X, &lt;date&gt;: d t", then a line with the collected
        /// label.
        /// </summary>
        public void FleetLoadCollectedMessage(int tripId, int cargoId)
        {
            try
            {
                // Captured once, so the localized text and the English copy show the same
                // timestamp.
                DateTime now = DateTime.Now;
                StringBuilder builder = new StringBuilder();
                // The driver and vehicle text already begins with ", ", so it goes straight after
                // the cargo id with no separator in the format.
                builder
                    .AppendFormat("{0}: {1}, {2}: {3}{4}, {5}: {6} {7}", Translations.viaje, tripId, Translations.carga, cargoId, GetDriverAndVehicleInfo(), Translations.fecha, now.ToShortDateString(), now.ToShortTimeString())
                    .AppendLine();
                builder
                    .AppendFormat("{0}", Translations.btn_declare_load_collected);

                // Only the language part before '-' is compared, so "en-GB" adds no copy while
                // "es-ES" adds an English copy.
                string defaultCultura = CommonRepository.GetLenguaje();
                if (defaultCultura.Split('-')[0] != "en")
                {
                    // Switches the UI culture so that culture-dependent lookups in the appended
                    // copy resolve in English. ToShortDateString and ToShortTimeString use
                    // CurrentCulture, which stays unchanged, so the date keeps the original
                    // format.
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfoByIetfLanguageTag("en");
                    builder.AppendLine()
                        .AppendFormat("{0}: {1}, {2}: {3}{4}, {5}: {6} {7}", Translations.viaje, tripId, Translations.carga, cargoId, GetDriverAndVehicleInfo(), Translations.fecha, now.ToShortDateString(), now.ToShortTimeString())
                        .AppendLine()
                        .AppendFormat("{0}", Translations.btn_declare_load_collected);

                    // Puts the thread back on the stored language once the English copy is built.
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(defaultCultura);
                }

                // A null model means the account or device data could not be read, and in that
                // case nothing is sent.
                ChatMessageFromMobileModel message = GetMessageModel(builder.ToString());
                if (message != null)
                {
                    SendMessage(message);
                }
            }
            catch (Exception ex)
            {
                LogRepository logRespository = new LogRepository(DbPath);
                logRespository.SaveLog(_context, LogType.Error, "Error in FleetLoadCollectedMessage", ex);
            }
        }

        /// <summary>
        /// Same sequence as FleetLoadCollectedMessage, with the delivery label as the action line.
        /// </summary>
        public void FleetLoadDeliveredMessage(int tripId, int cargoId)
        {
            try
            {
                DateTime now = DateTime.Now;
                StringBuilder builder = new StringBuilder();
                builder
                    .AppendFormat("{0}: {1}, {2}: {3}{4}, {5}: {6} {7}", Translations.viaje, tripId, Translations.carga, cargoId, GetDriverAndVehicleInfo(), Translations.fecha, now.ToShortDateString(), now.ToShortTimeString())
                    .AppendLine();
                builder
                    .AppendFormat("{0}", Translations.btn_declate_load_delivery);

                string defaultCultura = CommonRepository.GetLenguaje();
                if (defaultCultura.Split('-')[0] != "en")
                {
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfoByIetfLanguageTag("en");
                    builder.AppendLine()
                        .AppendFormat("{0}: {1}, {2}: {3}{4}, {5}: {6} {7}", Translations.viaje, tripId, Translations.carga, cargoId, GetDriverAndVehicleInfo(), Translations.fecha, now.ToShortDateString(), now.ToShortTimeString())
                        .AppendLine()
                        .AppendFormat("{0}", Translations.btn_declate_load_delivery);

                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(defaultCultura);
                }

                ChatMessageFromMobileModel message = GetMessageModel(builder.ToString());
                if (message != null)
                {
                    SendMessage(message);
                }
            }
            catch (Exception ex)
            {
                LogRepository logRespository = new LogRepository(DbPath);
                logRespository.SaveLog(_context, LogType.Error, "Error in FleetLoadDeliveredMessage", ex);
            }
        }

        /// <summary>
        /// Carries the cargo id only, with no trip id, followed by the transport-document label.
        /// </summary>
        public void FleetSignedTransportDocummentMessage(int cargoId)
        {
            try
            {
                DateTime now = DateTime.Now;
                StringBuilder builder = new StringBuilder();
                builder
                    .AppendFormat("{0}: {1}{2}, {3}: {4} {5}", Translations.carga, cargoId, GetDriverAndVehicleInfo(), Translations.fecha, now.ToShortDateString(), now.ToShortTimeString())
                    .AppendLine();
                builder
                    .AppendFormat("{0}", Translations.btn_add_transport_docs);

                string defaultCultura = CommonRepository.GetLenguaje();
                if (defaultCultura.Split('-')[0] != "en")
                {
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfoByIetfLanguageTag("en");
                    builder.AppendLine()
                        .AppendFormat("{0}: {1}{2}, {3}: {4} {5}", Translations.carga, cargoId, GetDriverAndVehicleInfo(), Translations.fecha, now.ToShortDateString(), now.ToShortTimeString())
                        .AppendLine()
                        .AppendFormat("{0}", Translations.btn_add_transport_docs);

                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(defaultCultura);
                }

                ChatMessageFromMobileModel message = GetMessageModel(builder.ToString());
                if (message != null)
                {
                    SendMessage(message);
                }
            }
            catch (Exception ex)
            {
                LogRepository logRespository = new LogRepository(DbPath);
                logRespository.SaveLog(_context, LogType.Error, "Error in FleetSignedTransportDocummentMessage", ex);
            }
        }

        /// <summary>
        /// Same header as the transport-document message, but uses the incidence label.
        /// </summary>
        public void FleetIncidencesToLoadMessage(int cargoId)
        {
            try
            {
                DateTime now = DateTime.Now;
                StringBuilder builder = new StringBuilder();
                builder
                    .AppendFormat("{0}: {1}{2}, {3}: {4} {5}", Translations.carga, cargoId, GetDriverAndVehicleInfo(), Translations.fecha, now.ToShortDateString(), now.ToShortTimeString())
                    .AppendLine();
                builder
                    .AppendFormat("{0}", Translations.btn_add_incidence);

                string defaultCultura = CommonRepository.GetLenguaje();
                if (defaultCultura.Split('-')[0] != "en")
                {
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfoByIetfLanguageTag("en");
                    builder.AppendLine()
                        .AppendFormat("{0}: {1}{2}, {3}: {4} {5}", Translations.carga, cargoId, GetDriverAndVehicleInfo(), Translations.fecha, now.ToShortDateString(), now.ToShortTimeString())
                        .AppendLine()
                        .AppendFormat("{0}", Translations.btn_add_incidence);

                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(defaultCultura);
                }

                ChatMessageFromMobileModel message = GetMessageModel(builder.ToString());
                if (message != null)
                {
                    SendMessage(message);
                }
            }
            catch (Exception ex)
            {
                LogRepository logRespository = new LogRepository(DbPath);
                logRespository.SaveLog(_context, LogType.Error, "Error in FleetIncidencesToLoadMessage", ex);
            }
        }

        /// <summary>
        /// The header uses the trip id in place of a cargo id.
        /// </summary>
        public void FleetIncidencesToJourneyMessage(int tripId)
        {
            try
            {
                DateTime now = DateTime.Now;
                StringBuilder builder = new StringBuilder();
                builder
                    .AppendFormat("{0}: {1}{2}, {3}: {4} {5}", Translations.viaje, tripId, GetDriverAndVehicleInfo(), Translations.fecha, now.ToShortDateString(), now.ToShortTimeString())
                    .AppendLine();
                builder
                    .AppendFormat("{0}", Translations.btn_add_picture_to_travel);

                string defaultCultura = CommonRepository.GetLenguaje();
                if (defaultCultura.Split('-')[0] != "en")
                {
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfoByIetfLanguageTag("en");
                    builder.AppendLine()
                        .AppendFormat("{0}: {1}{2}, {3}: {4} {5}", Translations.viaje, tripId, GetDriverAndVehicleInfo(), Translations.fecha, now.ToShortDateString(), now.ToShortTimeString())
                        .AppendLine()
                        .AppendFormat("{0}", Translations.btn_add_picture_to_travel);

                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(defaultCultura);
                }

                ChatMessageFromMobileModel message = GetMessageModel(builder.ToString());
                if (message != null)
                {
                    SendMessage(message);
                }
            }
            catch (Exception ex)
            {
                LogRepository logRespository = new LogRepository(DbPath);
                logRespository.SaveLog(_context, LogType.Error, "Error in FleetIncidencesToJourneyMessage", ex);
            }
        }

        /// <summary>
        /// Returns null on any failure, including a missing logged account: reading
        /// account.AsignedDriver on null throws, and the catch swallows it. Callers therefore check
        /// for null before sending.
        /// </summary>
        private ChatMessageFromMobileModel GetMessageModel(string message)
        {
            ChatMessageFromMobileModel model = null;
            try
            {
                LogedAccountRepository accountRepo = new LogedAccountRepository(DbPath);
                LogedAccountClass account = accountRepo.GetLoggedAccount();
                CommonRepository commonRepo = new CommonRepository(DbPath);
                model = new ChatMessageFromMobileModel
                {
                    DevID = commonRepo.GetSerialNumber(),
                    DriverID = account.AsignedDriver?.ID ?? -1,
                    Message = message,
                    NumCli = commonRepo.GetNumcli(),
                    Token = account.Token,
                };
            }
            catch (Exception ex)
            {
                LogRepository logRespository = new LogRepository(DbPath);
                logRespository.SaveLog(_context, LogType.Error, "Error in GetMessageModel", ex);
                model = null;
            }
            return model;
        }

        /// <summary>
        /// Returns "" when there is no account or when both entries are absent or unknown.
        /// Otherwise it returns ", &lt;driver&gt;: N", ", &lt;vehicle&gt;: L" or ", &lt;driver&gt;:
        /// N, &lt;vehicle&gt;: L". Driver and vehicle entries flagged IsUnknown are treated as
        /// absent.
        /// </summary>
        private string GetDriverAndVehicleInfo()
        {
            string result = string.Empty;
            try
            {
                LogedAccountRepository accountRepo = new LogedAccountRepository(DbPath);
                LogedAccountClass acount = accountRepo.GetLoggedAccount();

                if (acount != null)
                {
                    bool hasDriver = (acount.AsignedDriver != null && !acount.AsignedDriver.IsUnknown);
                    bool hasVehicle = (acount.AsignedVehicle != null && !acount.AsignedVehicle.IsUnknown);

                    // A single leading separator is added once if either part will follow.
                    if (hasDriver || hasVehicle)
                    {
                        result += ", ";
                    }
                    if (hasDriver)
                    {
                        result += $"{Translations.driver}: {acount.AsignedDriver.Name}";
                    }
                    if (hasVehicle)
                    {
                        // Adds a second separator only when the driver text is already there.
                        result +=
                            $"{(hasDriver ? ", " : "")}" +
                            $"{Translations.vehicle}: {acount.AsignedVehicle.Label}";
                    }
                }
            }
            catch (Exception ex)
            {
                LogRepository logRespository = new LogRepository(DbPath);
                logRespository.SaveLog(_context, LogType.Error, "Error in FleetIncidencesToJourneyMessage", ex);
                // On error the text is dropped completely, so the message is still built without
                // driver or vehicle details.
                result = string.Empty;
            }
            return result;
        }
        #endregion
    }
}
