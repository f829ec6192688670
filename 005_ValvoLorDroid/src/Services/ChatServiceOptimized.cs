/*
 * Runs an Android background service that keeps a SignalR chat connection open, passes incoming
 * messages and read receipts on, and sends outgoing messages and read marks. Incoming traffic goes
 * either to system notifications or to the handlers on the shared
 * ValvoLor.Services.ChatServiceOptimized type, depending on a static flag. The constructor stores
 * the instance in a static field, and GetInstance starts the service through an Intent when that
 * field is empty. When the connection is down, WaitToConect starts a thread that retries
 * StartSignalR every 30 seconds and then makes the pending call. A nested Java thread checks every
 * two minutes and asks for reconnects.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Microsoft.AspNet.SignalR.Client;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Models;
using MobileApi.WS.Models.Chat;
using MobileApi.WS.Models.Chat.HubModels;
using MobileApi.WS.Models.DeviceConfiguration;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValvoLor.Pages.Home;
using ValvoLor.Services;
using Xamarin.Essentials;

namespace ValvoLor.Droid.Services
{

    /// <summary>
    /// The fixed service name lets the explicit Intent in StartService find this class in the
    /// Android manifest.
    /// </summary>
    [Service(Enabled = true, Name = "com.qualanex.ChatServiceOptimized")]
    public class ChatServiceOptimized : Service
    {
        #region Constants
        const LogContext _context = LogContext.ChatService;
        #region public

        public const int MSGS_PER_REQUEST = 30;

        public const int CHAT_CONNECTED = 1810;
        public const int MSG_RECEIVED = 1812;
        public const int MSGS_READED = 1813;
        #endregion

        #region private
        /// <summary>
        /// Names of hub methods invoked on the server; SignalR dispatches by name, so they must
        /// match the server hub exactly.
        /// </summary>
        const string SERVER_METHOD_SEND = "sendFromMobile";
        const string SERVER_METHOD_MARK_AS_READ = "markMessagesAsReadByDriver";

        const string SERVER_HUB_CHAT = "chat";
        /// <summary>
        /// Names the server calls on this client; StartSignalR maps them to RecivedMessage and
        /// ReadedMessage.
        /// </summary>
        const string CLIENT_METHOD_BROADAST_MESSAGE = "send";
        const string CLIENT_METHOD_BROADAST_READ = "markMsgAsRead";

        #endregion
        #endregion

        #region Private properties
        /// <summary>
        /// Set by the constructor and read by GetInstance, StopService and the alive thread.
        /// </summary>
        static ChatServiceOptimized _Instance;
        /// <summary>
        /// The watchdog thread; RestartThread cancels the stored one before replacing it.
        /// </summary>
        static OptimicedSignalRAliveThread _Thread;

        /// <summary>
        /// Built anew on each access from DBPathService.
        /// </summary>
        static string DbPath => new DBPathService().GetDataBasePath();

        /// <summary>
        /// Static, so every instance shares one connection and proxy, and each StartSignalR call
        /// replaces them.
        /// </summary>
        static HubConnection mHubConnection;
        static IHubProxy mHubProxy;

        /// <summary>
        /// When true, incoming messages become notifications and read receipts are dropped; when
        /// false, both go to the UI handlers. It stays false until OnStartCommand or
        /// ChangeNotificationEnabled sets it.
        /// </summary>
        static bool ShowNotifications;

        #endregion

        #region  Constructor

        /// <summary>
        /// Android builds the service through this constructor, so starting it by Intent fills
        /// _Instance.
        /// </summary>
        public ChatServiceOptimized()
        {
            _Instance = this;
        }
        #endregion

        #region GetInstance
        /// <summary>
        /// With no instance, asks Android to start the service and blocks 500 ms for it to be
        /// built. If it still isn't there, a plain object is created with new; its constructor also
        /// fills _Instance, so the result is never null.
        /// </summary>
        public static ChatServiceOptimized GetInstance()
        {
            if (_Instance == null)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Info, $"Creating {nameof(ChatServiceOptimized)} Instance");

                StartService();

                Task.Delay(500).Wait();
            }

            return _Instance ?? new ChatServiceOptimized();
        }
        #endregion

        #region Start/Stop Service

        /// <summary>
        /// Starts the service, anywhere
        /// </summary>
        public static void StartService()
        {
            // Posted to the main thread, so this returns before the service starts; errors are
            // logged, not thrown.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    var intent = new Intent(Android.App.Application.Context, typeof(ChatServiceOptimized));
                    Android.App.Application.Context.StartService(intent);
                }
                catch (Exception ex)
                {
                    new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in {nameof(StartService)}", ex);
                }
            });
        }

        /// <summary>
        /// Stops the service, anywhere
        /// </summary>
        public static void StopService()
        {
            // Does nothing when no instance has been built.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    if (_Instance != null)
                    {
                        _Instance.StopSelf();
                    }
                }
                catch (Exception ex)
                {
                    new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in {nameof(StopService)}", ex);
                }
            });
        }
        #endregion

        #region SignalR methods
        /// <summary>
        /// Builds a new connection on every call and identifies the client through a JSON "model"
        /// header. A missing driver gives DriverID -1 and a missing token gives an empty string.
        /// The connection is started synchronously. The result is true only if the connection ends
        /// up Connected.
        /// </summary>
        public bool StartSignalR()
        {
            try
            {
                var boloReadPath = new CommonRepository(DbPath);
                var driver = new LogedAccountRepository(DbPath).GetDriver();
                var token = new DeviceRepository(DbPath).GetToken();

                var user = new ChatUserModel
                {
                    NumCli = -1,
                    DriverID = driver == null ? -1 : driver.ID,
                    Token = token == null ? string.Empty : token.Token,
                    Type = UserType.Mobile
                };

                // With useDefaultUrl false, the SignalR client uses the server URL as given and
                // does not append its default path.
                mHubConnection = new HubConnection(ServiceConstants.SIGNALR_SERVER_URL, "", false);
                mHubConnection.Headers.Add("model", JsonConvert.SerializeObject(user));

                mHubProxy = mHubConnection.CreateHubProxy(SERVER_HUB_CHAT);


                var asyncTask = mHubConnection.Start();

                try
                {
                    // A failed start is logged, not rethrown, so the handlers below are still
                    // registered and the method returns false.
                    asyncTask.Wait();
                }
                catch (Exception ex)
                {
                    new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error starting SignalR on {nameof(StartSignalR)}", ex);
                }

                try
                {
                    // The generic arguments must match what the server sends: an array of message
                    // IDs, or an ID, the text and the sender name.
                    mHubProxy.On<long[]>(CLIENT_METHOD_BROADAST_READ, ReadedMessage);
                    mHubProxy.On<long, string, string>(CLIENT_METHOD_BROADAST_MESSAGE, RecivedMessage);
                }
                catch (Exception) { }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in {nameof(StartSignalR)}", ex);
            }
            return IsSignalREnabled();
        }

        /// <summary>
        /// Forwards only when notifications are off, the array is non-empty and a handler is set;
        /// otherwise the receipt is dropped.
        /// </summary>
        private void ReadedMessage(long[] messages)
        {
            try
            {
                if (!ShowNotifications && messages.Count() > 0 && ValvoLor.Services.ChatServiceOptimized.ReadedMessageHandler != null)
                {
                    ValvoLor.Services.ChatServiceOptimized.ReadedMessageHandler(this, messages);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in {nameof(ReadedMessage)}", ex);
            }
        }

        /// <summary>
        /// Builds an unread Web-sourced message stamped with the local receive time. It is shown as
        /// a notification or passed to the handler, and dropped if neither applies.
        /// </summary>
        private void RecivedMessage(long id, string msg, string userName)
        {
            try
            {
                var message = new ChatMessageModel
                {
                    ID = id,
                    Message = msg,
                    MessageDate = DateTime.Now,
                    MsgReaded = false,
                    Source = MessageSource.Web,
                    TcUserName = userName
                };

                if (ShowNotifications)
                {
                    SendNotification(message);
                }
                else if (ValvoLor.Services.ChatServiceOptimized.ChatMessageRecivedHandler != null)
                {
                    ValvoLor.Services.ChatServiceOptimized.ChatMessageRecivedHandler(this, message);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in {nameof(RecivedMessage)}", ex);
            }
        }

        /// <summary>
        /// Any state other than Disconnected, including Connecting and Reconnecting, sends at once.
        /// The Invoke task isn't awaited, so server-side errors don't reach this catch. When
        /// disconnected, sending is left to a waiter thread.
        /// </summary>
        public void SendMessage(ChatMessageFromMobileModel message)
        {
            try
            {
                if (mHubConnection != null && mHubConnection.State != ConnectionState.Disconnected)
                {
                    mHubProxy.Invoke(SERVER_METHOD_SEND, message);
                }
                else
                {
                    WaitToConect(CharWaiterType.SendMesage, message);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in {nameof(SendMessage)}", ex);
            }
        }

        /// <summary>
        /// Same rule as SendMessage: sends unless Disconnected, otherwise defers to a waiter
        /// thread.
        /// </summary>
        public void MarkMessagesAsRead(ChatMarkMessagesListAsReadByDriverModel messages)
        {
            try
            {
                if (mHubConnection != null && mHubConnection.State != ConnectionState.Disconnected)
                {
                    mHubProxy.Invoke(SERVER_METHOD_MARK_AS_READ, messages);
                }
                else
                {
                    WaitToConect(CharWaiterType.MarkAsReaded, messages);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in {nameof(MarkMessagesAsRead)}", ex);
            }
        }

        /// <summary>
        /// Each call starts its own thread. The loop has no limit and runs until the connection
        /// leaves Disconnected. It sleeps 30 s after every attempt, so even a first successful
        /// attempt delays the pending call by 30 s. Callers must pass the model type that matches
        /// type, because it is cast below.
        /// </summary>
        public void WaitToConect(CharWaiterType type, object message = null)
        {
            try
            {
                var waiter = new Thread(() =>
                {
                    // Start time, used only by Reconnect to log duration in whole minutes; for
                    // example, connecting 160 s later logs 2.
                    var limit = DateTime.UtcNow;

                    do
                    {
                        StartSignalR();

                        Thread.Sleep(30 * 1000);

                    } while (mHubConnection == null || mHubConnection.State == ConnectionState.Disconnected);

                    switch (type)
                    {
                        case CharWaiterType.MarkAsReaded:
                            mHubProxy.Invoke(SERVER_METHOD_MARK_AS_READ, (ChatMarkMessagesListAsReadByDriverModel)message);
                            break;
                        case CharWaiterType.SendMesage:
                            mHubProxy.Invoke(SERVER_METHOD_SEND, (ChatMessageFromMobileModel)message);
                            break;
                        case CharWaiterType.Reconnect:
                            var time = DateTime.UtcNow - limit;
                            new LogRepository(DbPath).SaveLog(_context, LogType.Info, $"SignalR force to reconnect, reconnection duration {(int)time.TotalMinutes} minutes");
                            break;
                    }
                });

                waiter.Start();
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error on {nameof(WaitToConect)}, type: {type}", ex);
            }
        }

        /// <summary>
        /// Only Connected counts; Connecting or Reconnecting return false here even though
        /// SendMessage would invoke in those states.
        /// </summary>
        public bool IsSignalREnabled() => mHubConnection != null && mHubConnection.State == ConnectionState.Connected;

        /// <summary>
        /// sends a notification managing the correct differentation of notificationId's
        /// </summary>
        /// <param name="msg"></param>
        public void SendNotification(ChatMessageModel msg)
        {
            try
            {
                if (MainMenuPage.pageBinding != null)
                {
                    LoadUnreadMessages();
                }

                var notification = new NotificationModel(NotificationIds.ChatNotification,
                    Translations.chat,
                    msg.Message,
                    msg.ID);

                new NotificationService().SendNotification(notification);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in {nameof(SendNotification)}", ex);
            }
        }

        /// <summary>
        /// loads the unread messages on chat
        /// </summary>
        private async void LoadUnreadMessages()
        {
            try
            {
                var commonModel = new CommonRepository(DbPath);

                var request = new GetChatNotReadMsgsCountModel
                {
                    DeviceID = commonModel.GetSerialNumber(),
                    Language = CommonRepository.GetLenguaje(),
                    DriverID = commonModel.GetDriverId()
                };

                var response = await new MobileApi.WS.MobileApi(DbPath).GetChatUnreadMsgsCount(request);

                if (response != null && response.Success)
                {
                    MainMenuPage.pageBinding.Chat = response.Count == 0
                        ? new CustomButtonWithPictureBinding(Translations.chat, LocalResources.chat)
                        : new CustomButtonWithPictureBinding(string.Format("{0} ({1})", Translations.chat, response.Count), LocalResources.chat);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in {nameof(LoadUnreadMessages)}", ex);
            }
        }
        /// <summary>
        /// The flag is static, so it changes routing for every instance.
        /// </summary>
        public void ChangeNotificationEnabled(bool notificationEnabled)
        {
            ShowNotifications = notificationEnabled;
        }
        #endregion

        #region ThreadControl
        /// <summary>
        /// Cancel only sets a flag, so the old thread may finish its current two-minute wait while
        /// the new one is already running.
        /// </summary>
        public void RestartThread()
        {
            try
            {
                if (_Thread != null)
                {
                    _Thread.Cancel();
                    _Thread = null;
                }

                new LogRepository(DbPath).SaveLog(_context, LogType.Info, "Restarting SignalR Thread");

                _Thread = new OptimicedSignalRAliveThread();
                _Thread.Start();
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in {nameof(RestartThread)}", ex);
            }
        }
        #endregion
        #region Connectivity controll
        /// <summary>
        /// Each call made while not Connected starts another waiter thread.
        /// </summary>
        public void EnshureSignalRIsWorking()
        {
            try
            {
                if (!IsSignalREnabled())
                {
                    WaitToConect(CharWaiterType.Reconnect);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in {nameof(EnshureSignalRIsWorking)}", ex);
            }
        }
        #endregion

        #region service events
        /// <summary>
        /// Returns null, so the service can't be bound; callers reach it through the static
        /// members.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        /// <summary>
        /// The work runs on a new thread and does nothing if already connected. Otherwise it starts
        /// a reconnect waiter, turns notifications on and starts a new alive thread, replacing
        /// _Thread without cancelling it. Sticky asks Android to recreate the service if it is
        /// killed.
        /// </summary>
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            try
            {
                new Thread(() =>
                {
                    if (!IsSignalREnabled())
                    {
                        WaitToConect(CharWaiterType.Reconnect);

                        ChangeNotificationEnabled(true);

                        _Thread = new OptimicedSignalRAliveThread();
                        _Thread.Start();
                    }
                }).Start();
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in {nameof(OnStartCommand)}", ex);
            }

            return StartCommandResult.Sticky;
        }
        #endregion

        /// <summary>
        /// Watchdog that checks the connection every two minutes once 30 minutes have passed since
        /// it was created.
        /// </summary>
        private class OptimicedSignalRAliveThread : Java.Lang.Thread
        {
            public string DbPath;
            /// <summary>
            /// Logs under the NoMoveLocationsThread context, and its messages use that name.
            /// </summary>
            private const LogContext _context = LogContext.NoMoveLocationsThread;

            /// <summary>
            /// Set once, in the constructor, so elapsed time is always measured from the thread's
            /// creation.
            /// </summary>
            DateTime? ExecutedTime;
            /// <summary>
            /// Read by the loop once per iteration; set by Cancel.
            /// </summary>
            public bool IsCanceled;

            public OptimicedSignalRAliveThread()
            {
                DbPath = new DBPathService().GetDataBasePath();

                new LogRepository(DbPath).SaveLog(_context, LogType.Info, "Starting NoMoveLocationsThread");

                IsCanceled = false;

                // A new instance never has a value here, so this always sets the start time.
                if (!ExecutedTime.HasValue)
                {
                    ExecutedTime = DateTime.UtcNow;
                }
            }

            /// <summary>
            /// Trace: checks run after waits ending at 2, 4, … minutes, and the first one at or
            /// past 30 minutes gives i = 1. Later checks give i = 2 at 32, 3 at 34 and 4 at 36. At
            /// 38 minutes i reaches 5 and RestartThread replaces this thread with one whose clock
            /// starts over.
            /// </summary>
            public override void Run()
            {
                try
                {
                    int i = 0;

                    new LogRepository(DbPath).SaveLog(_context, LogType.Warning, "Thread entra en run");

                    while (!IsCanceled )
                    {
                        var time2Wait = TimeSpan.FromMinutes(2);

                        Task.Delay(time2Wait).Wait();

                        // The 30-minute fallback passes the > 29 check, but the constructor always
                        // sets ExecutedTime.
                        var timeLog = !ExecutedTime.HasValue ? TimeSpan.FromMinutes(30) : DateTime.UtcNow - ExecutedTime.Value;

                        int timeminutes = (int)timeLog.TotalMinutes;

                        if (timeminutes > 29)
                        {
                            i++;

                            // GetInstance starts the service when _Instance is null, before a
                            // reconnect waiter is spawned.
                            if (_Instance == null || !_Instance.IsSignalREnabled())
                            {
                                GetInstance().WaitToConect(CharWaiterType.Reconnect);
                            }
                        }

                        if (i == 5 && _Instance != null)
                        {
                           // This cancels the current thread, so the loop exits after this
                           // iteration.
                           _Instance.RestartThread();
                        }
                    }

                    new LogRepository(DbPath).SaveLog(_context, LogType.Warning, "Thread abandona el while");
                }
                catch (Exception ex)
                {
                    new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in {nameof(Run)}", ex);
                }
            }

            /// <summary>
            /// Only sets the flag; Run leaves the loop after its current wait of up to two minutes.
            /// </summary>
            public void Cancel()
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Info, "NoMoveLocationsThread canceled");
                IsCanceled = true;
            }
        }
    }
}
