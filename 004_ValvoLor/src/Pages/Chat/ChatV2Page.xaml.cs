/*
 * Chat screen that connects the chat service's static events and the footer and conversation
 * controls while the page is visible, and turns chat notifications off during that time. Incoming
 * messages are added to the conversation and, while the app is in the foreground, reported back as
 * read. Outgoing text and pictures are shown locally first, then built into a message model from
 * the logged account and device data and passed to the service. Pictures are also uploaded through
 * a retry loop. OnAppearing must run before any handler, because it creates `_service`; handler
 * errors are written to the log repository at `DbPath`.
 */
using System.Linq;
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Models;
using MobileApi.WS.Models.Chat;
using MobileApi.WS.Models.Chat.HubModels;
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Chat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatV2Page : NorleliaView
    {
        /// <summary>
        /// Resolved once in the constructor; every repository created by this page opens this path.
        /// </summary>
        private string DbPath;
        private const LogContext _context = LogContext.Chat;
        /// <summary>
        /// Static, so all instances share it. It is replaced on each OnAppearing, and the handlers
        /// use whichever instance was created last.
        /// </summary>
        private static ChatServiceOptimized _service;

        public ChatV2Page()
        {
            this.DbPath = new DBPathService().GetDBPath();
            InitializeComponent();
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            _service = new ChatServiceOptimized();
            // Notifications stay off while the page is shown; OnDisappearing turns them back on.
            _service.ChangeNotificationEnabled(false);
            // Nulling the static events first drops handlers left by any earlier instance, so
            // after the `+=` lines each event has exactly this page's handler.
            ChatServiceOptimized.ChatMessageRecivedHandler = null;
            ChatServiceOptimized.ReadedMessageHandler = null;
            ChatServiceOptimized.AppOpened = null;
            ChatServiceOptimized.ChatMessageRecivedHandler += MessageRecived;
            ChatServiceOptimized.ReadedMessageHandler += MarkAsReaded;
            ChatServiceOptimized.AppOpened += AppOpened;
            // The control events are not cleared first, so they depend on OnDisappearing removing
            // them. Two OnAppearing calls without a disappear in between would attach them twice.
            footer.ChatFooterHandler += ChatFooterHandler;
            conversation.ConversationHandler += ConversationHandler;
            // Chat notifications already posted are removed, since this page now displays those
            // messages.
            new NotificationService().DeleteNotificationOfChanel(NotificationChannelsIds.ChatChannel);
        }

        public override void OnDisappearing()
        {
            ChatServiceOptimized.ChatMessageRecivedHandler -= MessageRecived;
            ChatServiceOptimized.ReadedMessageHandler -= MarkAsReaded;
            ChatServiceOptimized.AppOpened -= AppOpened;
            // Reverses the suppression done in OnAppearing after the service events are unhooked.
            _service.ChangeNotificationEnabled(true);
            footer.ChatFooterHandler -= ChatFooterHandler;
            conversation.ConversationHandler -= ConversationHandler;
            base.OnDisappearing();
        }

        #region Messages Handlers

        /// <summary>
        /// `e` true means the app came to the foreground: notifications are suppressed again and
        /// server-side unread messages are marked read. `e` false re-enables notifications.
        /// </summary>
        private void AppOpened(object sender, bool e)
        {
            try
            {
                if (e)
                {
                    _service.ChangeNotificationEnabled(false);
                    this.SendToMarkMessagesAsReadedAfterClose();
                }
                else
                {
                    _service.ChangeNotificationEnabled(true);
                }
            }
            catch (System.Exception ex)
            {
                var repoLog = new LogRepository(DbPath);
                repoLog.SaveLog(_context, LogType.Error, "Error in AppOpened", ex);
            }
        }

        /// <summary>
        /// `e` holds the message ids that the service reports as read; the conversation updates
        /// their state.
        /// </summary>
        private void MarkAsReaded(object sender, long[] e)
        {
            try
            {
                conversation.MarkMassegaesAsReaded(e);
            }
            catch (System.Exception ex)
            {
                var repoLog = new LogRepository(DbPath);
                repoLog.SaveLog(_context, LogType.Error, "Error in MarkAsReaded", ex);
            }
        }

        /// <summary>
        /// The message is always added. It is marked read only when `AppHelper.AppOpened` is true,
        /// so messages arriving in the background stay unread until AppOpened(true) runs
        /// SendToMarkMessagesAsReadedAfterClose.
        /// </summary>
        private void MessageRecived(object sender, ChatMessageModel e)
        {
            try
            {
                conversation.AddMessage(e);
                if (AppHelper.AppOpened)
                {
                    this.SendToMarkMessagesAsReaded();
                }
            }
            catch (System.Exception ex)
            {
                var repoLog = new LogRepository(DbPath);
                repoLog.SaveLog(_context, LogType.Error, "Error in MessageRecived", ex);
            }
        }
        #endregion
        #region View Handlers
        /// <summary>
        /// `HandlerObject` is a string for MessageSended and a byte[] for PictureSended. A
        /// mismatched type throws InvalidCastException, which is caught and logged below.
        /// </summary>
        private void ChatFooterHandler(object sender, ChatFooterHandlerModel e)
        {
            try
            {
                switch (e.HandlerType)
                {
                    case ChatHandlerType.MessageSended:
                        var mensaje = (string)e.HandlerObject;
                        // The text is shown before it is sent, and the list is reloaded after
                        // SendMessage returns.
                        conversation.AddMessage(mensaje);
                        var model = CreateLastMessage(mensaje);
                        _service.SendMessage(model);
                        conversation.ReloadAfterSending();
                        break;
                    case ChatHandlerType.PictureSended:
                        var picture = (byte[])e.HandlerObject;
                        // Async void and not awaited, so this handler returns while the upload
                        // continues; that method catches its own exceptions.
                        PictureSendedAsyncHandler(picture);
                        break;
                    case ChatHandlerType.EntryFocused:
                        conversation.ScrollToLastMessage(true, 150);
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                var repoLog = new LogRepository(this.DbPath);
                repoLog.SaveLog(_context, LogType.Error, "Error in ChatFooterHandler", ex);
            }
        }

        /// <summary>
        /// The picture is shown, sent through the service, then uploaded by SendMessagePictureWs,
        /// which may retry for minutes. ReloadAfterSending runs only after the loop ends, and the
        /// upload result is ignored.
        /// </summary>
        private async void PictureSendedAsyncHandler(byte[] picture)
        {
            try
            {
                conversation.AddMessage(picture);
                // The model's Message comes from GetPictureTextForChat using the last message id;
                // the upload later sends this same text as PictureMessageName.
                var model = CreateLastMessage(picture);
                _service.SendMessage(model);
                await SendMessagePictureWs(model);
                conversation.ReloadAfterSending();

            }
            catch (System.Exception ex)
            {
                var repoLog = new LogRepository(DbPath);
                repoLog.SaveLog(_context, LogType.Error, "Error in PictureSendedAsyncHandler", ex);
            }
        }

        private void ConversationHandler(object sender, ChatConversationHandlerModel e)
        {
            try
            {
                switch (e.HandlerType)
                {
                    case ChatConversationHandlerType.ControlLoaded:
                        this.SendToMarkMessagesAsReaded();
                        conversation.ScrollToLastMessage(false, 300);
                        break;
                    case ChatConversationHandlerType.SendLog:
                        // Each LogLines entry is saved as a separate Info record, followed by one
                        // summary record with the page size and the log's When and MessagesCount.
                        ChatConversationLogModel log = (ChatConversationLogModel)e.HandlerObject;
                        foreach (var item in log.LogLines)
                        {
                            var repoLog = new LogRepository(this.DbPath);
                            repoLog.SaveLog(_context, LogType.Info, item);
                        }
                        var repoInfoLog = new LogRepository(this.DbPath);
                        repoInfoLog.SaveLog(_context, LogType.Info, $"control: {nameof(ChatV2Page)}, height: {this.Height}, width: {this.Width}, when: {log.When}, messagesCount: {log.MessagesCount}");
                        break;
                    default:

                        break;
                }
            }
            catch (System.Exception ex)
            {
                var repoLog = new LogRepository(DbPath);
                repoLog.SaveLog(_context, LogType.Error, "Error in ConversationHandler", ex);
            }
        }
        #endregion

        /// <summary>
        /// Takes the ids from the conversation's local GetIdsListToMarkAsReaded and wraps each in a
        /// ChatMarkMessageAsReadModel. It sends them in one request with the logged account's
        /// driver id and Numcli, then tells the conversation that web-user messages are read.
        /// Nothing is sent for an empty list.
        /// </summary>
        public void SendToMarkMessagesAsReaded()
        {
            try
            {
                var repoLg = new LogedAccountRepository(DbPath);
                var logedUser = repoLg.GetLoggedAccount();

                var IdToWs = conversation.GetIdsListToMarkAsReaded();
                var list = IdToWs.Select(x => new ChatMarkMessageAsReadModel
                {
                    ID = x
                }).ToList();

                if (list.Count > 0)
                {
                    _service.MarkMessagesAsRead(new ChatMarkMessagesListAsReadByDriverModel()
                    {
                        Messages = list,
                        DriverID = logedUser.AsignedDriver.ID,
                        Numcli = logedUser.Numcli
                    });
                    conversation.WebUserMassegaesAsReaded();
                }
            }
            catch (System.Exception ex)
            {
                var repoLog = new LogRepository(DbPath);
                repoLog.SaveLog(_context, LogType.Error, "Error in MarkMessagesAsReaded", ex);
            }
        }

        /// <summary>
        /// Same flow as SendToMarkMessagesAsReaded, but the ids come from the awaited server call
        /// GetNotReadedMesagesFromWs. Because it is async void, callers do not wait for it. Its
        /// errors are logged with the same text as the local variant.
        /// </summary>
        public async void SendToMarkMessagesAsReadedAfterClose()
        {
            try
            {
                var repoLg = new LogedAccountRepository(DbPath);
                var logedUser = repoLg.GetLoggedAccount();

                var IdToWs = await conversation.GetNotReadedMesagesFromWs();
                var list = IdToWs.Select(x => new ChatMarkMessageAsReadModel
                {
                    ID = x
                }).ToList();

                if (list.Count > 0)
                {
                    _service.MarkMessagesAsRead(new ChatMarkMessagesListAsReadByDriverModel()
                    {
                        Messages = list,
                        DriverID = logedUser.AsignedDriver.ID,
                        Numcli = logedUser.Numcli
                    });
                    conversation.WebUserMassegaesAsReaded();
                }
            }
            catch (System.Exception ex)
            {
                var repoLog = new LogRepository(DbPath);
                repoLog.SaveLog(_context, LogType.Error, "Error in MarkMessagesAsReaded", ex);
            }
        }

        /// <summary>
        /// Builds an outgoing text message: DevID from the stored serial number, DriverID and Token
        /// from the logged account, NumCli from CommonRepository. Any exception yields an empty
        /// model rather than throwing, so SendMessage can receive a model with no fields set.
        /// </summary>
        public ChatMessageFromMobileModel CreateLastMessage(string mesage)
        {
            ChatMessageFromMobileModel model = new ChatMessageFromMobileModel();
            try
            {
                var repoLg = new LogedAccountRepository(DbPath);
                var logedUser = repoLg.GetLoggedAccount();
                var repoCommon = new CommonRepository(this.DbPath);
                model = new ChatMessageFromMobileModel
                {
                    DevID = repoCommon.GetSerialNumber(),
                    DriverID = logedUser.AsignedDriver.ID,
                    Message = mesage,
                    NumCli = repoCommon.GetNumcli(),
                    Token = logedUser.Token
                };
            }
            catch (System.Exception)
            {
                model = new ChatMessageFromMobileModel();
            }
            return model;
        }

        /// <summary>
        /// Same as the text overload, plus the picture bytes in Foto. It uses the same empty-model
        /// fallback on error.
        /// </summary>
        public ChatMessageFromMobileModel CreateLastMessage(byte[] imageBytes)
        {
            ChatMessageFromMobileModel model = new ChatMessageFromMobileModel();
            try
            {
                var repoLg = new LogedAccountRepository(DbPath);
                var logedUser = repoLg.GetLoggedAccount();
                var repoCommon = new CommonRepository(this.DbPath);
                model = new ChatMessageFromMobileModel
                {
                    DevID = repoCommon.GetSerialNumber(),
                    DriverID = logedUser.AsignedDriver.ID,
                    Message = new CommonRepository(this.DbPath).GetPictureTextForChat(conversation.GetLasMessageId()),
                    NumCli = repoCommon.GetNumcli(),
                    Token = logedUser.Token,
                    Foto = imageBytes
                };
            }
            catch (System.Exception)
            {
                model = new ChatMessageFromMobileModel();
            }
            return model;
        }

        /// <summary>
        /// Runs the upload loop on the thread pool. The first attempt is immediate, and every later
        /// attempt waits 25 seconds. Failures with `intentos` at 0 through 24 increment it. A
        /// failure with `intentos` at 25 ends the loop and shows an error toast. That is at most 26
        /// attempts and 25 waits, about 625 seconds of delay.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> SendMessagePictureWs(ChatMessageFromMobileModel model)
        {
            return await System.Threading.Tasks.Task.Run(async () =>
            {
                bool succes = false;
                int intentos = 0;
                bool setEnd = false;
                do
                {
                    if (intentos != 0)
                    {
                        await System.Threading.Tasks.Task.Delay(System.TimeSpan.FromSeconds(25));
                    }
                    try
                    {
                        // Account and device data are read again on every attempt, not taken from
                        // `model`.
                        var repoLg = new LogedAccountRepository(DbPath);
                        var logedUser = repoLg.GetLoggedAccount();

                        var repoCommom = new CommonRepository(this.DbPath);

                        SendChatPictureModel m = new SendChatPictureModel()
                        {
                            DeviceID = repoCommom.GetSerialNumber(),
                            Language = CommonRepository.GetLenguaje(),
                            NumCli = repoCommom.GetNumcli(),
                            DriverID = logedUser.AsignedDriver.ID,
                            Picture = model.Foto,
                            PictureMessageName = model.Message
                        };
                        var api = new MobileApi.WS.MobileApi(DbPath);
                        BaseResultModel response = await api.SendChatPicture(m);
                        // An attempt succeeds only when a response arrives with Success set; a
                        // thrown exception counts as a failed attempt.
                        setEnd = response != null && response.Success;
                    }
                    catch (System.Exception)
                    {
                        setEnd = false;
                    }
                    if (setEnd)
                    {
                        succes = true;
                    }
                    else
                    {
                        if (intentos >= 25 && !setEnd)
                        {
                            setEnd = true;
                            NotificationService server = new NotificationService();
                            server.ShowToast(Translations.error_message, ToastDuration.Short, ToastType.Toast);
                        }
                        else
                        {
                            intentos++;
                        }
                    }
                } while (!setEnd);
                // True only if some attempt succeeded; false after the toast.
                return succes;
            });
        }
    }
}
