/*
 * Hosts the chat screen and connects the static events of ChatServiceOptimized and this page's own
 * static ChatHandler to the chatView and chatSender controls. Incoming messages are shown and then
 * reported as read for the logged account's driver. Outgoing text and pictures go through the
 * service, and pictures are also uploaded through the web API with retries. Service notifications
 * are switched off while the page is on screen and back on when it disappears. Event subscriptions
 * are made again in OnAppearing and removed in OnDisappearing.
 */
using FFImageLoading.Forms;
using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.Traducciones;
using MobileApi.WS.Models.Chat;
using MobileApi.WS.Models.Chat.HubModels;
using MobileApi.WS.Models.DeviceConfiguration;
using System;
using System.Linq;
using System.Threading.Tasks;
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using static Xamarin.Essentials.Permissions;

namespace ValvoLor.Pages.Chat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatOptimicedPage : NorleliaView
    {
        /// <summary>
        /// Static and reassigned by every constructor; the handlers and the background upload open
        /// their repositories with it.
        /// </summary>
        static string DbPath;
        const LogContext _context = LogContext.Chat;
        /// <summary>
        /// Static and replaced whenever a new page is constructed, so every handler uses the most
        /// recently created service.
        /// </summary>
        static ChatServiceOptimized _service;
        /// <summary>
        /// Other code raises this static event with a ChatViewHandler, and ChatHandlerRecived
        /// routes it by HandlerType.
        /// </summary>
        public static EventHandler<MobileApi.Comun.Models.ChatViewHandler> ChatHandler;

        public ChatOptimicedPage()
        {
            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();
            // Resize mode shrinks the page when the soft keyboard opens, so the sender bar stays
            // visible above it.
            Xamarin.Forms.Application.Current.On<Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);

            _service = new ChatServiceOptimized();
            _service.ChangeNotificationEnabled(false);
            ChatServiceOptimized.ChatMessageRecivedHandler += MessageRecived;
            ChatServiceOptimized.ReadedMessageHandler += MarkAsReaded;
            ChatHandler += ChatHandlerRecived;
            chatView.Focus();
        }

        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(_context);
            chatView.SetOnScreen(true);
            _service.ChangeNotificationEnabled(false);
            // Removing each handler before adding it leaves at most one subscription per handler
            // for this instance, even though the constructor already subscribed. Removing a
            // handler that is not attached does nothing.
            ChatServiceOptimized.ChatMessageRecivedHandler -= MessageRecived;
            ChatServiceOptimized.ChatMessageRecivedHandler += MessageRecived;
            ChatServiceOptimized.ReadedMessageHandler -= MarkAsReaded;
            ChatServiceOptimized.ReadedMessageHandler += MarkAsReaded;
            ChatHandler -= ChatHandlerRecived;
            ChatHandler += ChatHandlerRecived;
            base.OnAppearing();
        }

        public override void OnDisappearing()
        {
            try
            {
                chatView.SetOnScreen(false);
                ChatServiceOptimized.ChatMessageRecivedHandler -= MessageRecived;
                ChatServiceOptimized.ReadedMessageHandler -= MarkAsReaded;
                // Notifications are re-enabled only after the page has unsubscribed. A failure
                // here is logged, and base.OnDisappearing still runs.
                _service.ChangeNotificationEnabled(true);
                ChatHandler -= ChatHandlerRecived;
                
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(_context, LogType.ComunicationError, $"Error in OnDisappearing", ex);
            }
            base.OnDisappearing();
        }

        private void MarkAsReaded(object sender, long[] e)
        {
            try
            {
                // The array holds the IDs of messages the other side has read, and the view
                // updates those messages.
                chatView.MessagesReaded(e);

            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(_context, LogType.ComunicationError, $"Error in MarkAsReaded", ex);
            }
        }

        private void MessageRecived(object sender, ChatMessageModel e)
        {
            try
            {
                chatView.MessageRecived(e);
                // Once the message is shown, it is reported as read. The single message becomes a
                // one-element list of IDs, tagged with the assigned driver and Numcli. A missing
                // account or driver throws, and the catch below logs it.
                var acc = new LogedAccountRepository(DbPath).GetLoggedAccount();
                _service.MarkMessagesAsRead(
                    new ChatMarkMessagesListAsReadByDriverModel()
                    {
                        Messages = new ChatMessageModel[] { e }.ToList().Select(x => new ChatMarkMessageAsReadModel() { ID=x.ID}).ToList(),
                        DriverID= acc.AsignedDriver.ID,
                        Numcli= acc.Numcli

                    }
                );
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(_context, LogType.ComunicationError, $"Error in MessageRecived", ex);
            }
        }

        private void ChatHandlerRecived(object sender, MobileApi.Comun.Models.ChatViewHandler e)
        {
            // HandlerObject is cast according to HandlerType. An object of the wrong type throws
            // InvalidCastException, which this method does not catch.
            switch (e.HandlerType)
            {
                case MobileApi.Comun.Enums.ChatHandlerType.MarkMesaggesAsReaded:
                    ChatMarkMessagesListAsReadByDriverModel val = (ChatMarkMessagesListAsReadByDriverModel)e.HandlerObject;
                    _service.MarkMessagesAsRead(val);
                    break;
                case MobileApi.Comun.Enums.ChatHandlerType.MessageSended:
                // Text and picture messages share this path: send through the service, show in the
                // view, reopen the keyboard. Pictures are then also uploaded separately.
                case MobileApi.Comun.Enums.ChatHandlerType.PictureSended:
                    var msg = (ChatMessageFromMobileModel)e.HandlerObject;
                    _service.SendMessage(msg);
                    chatView.MessageSended(msg);
                    chatSender.ShowKeyBoard();
                    if (e.HandlerType== MobileApi.Comun.Enums.ChatHandlerType.PictureSended)
                    {
                        SendMessagePictureWs(msg);
                    }
                    break;
                case MobileApi.Comun.Enums.ChatHandlerType.FocusChanged:
                    chatSender.HideKeyBoard();
                    break;
                case MobileApi.Comun.Enums.ChatHandlerType.LastPictureIdRecived:
                    // Unboxing succeeds only if HandlerObject holds a boxed int.
                    int id = (int)e.HandlerObject;
                    chatSender.SetLastMessageId(id);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs the upload loop on the thread pool. The caller does not wait for it, so the chat
        /// keeps responding during retries.
        /// </summary>
        private async void SendMessagePictureWs(ChatMessageFromMobileModel model)
        {
            await Task.Run(async () =>
            {
                int intentos = 0;
                bool finished = false;
                do
                {
                    // The first attempt starts immediately, and each later attempt waits 25
                    // seconds first.
                    if (intentos != 0)
                    {
                        await Task.Delay(TimeSpan.FromSeconds(25));
                    }
                    // The account and device data are read again on every attempt.
                    LogedAccountClass loggedAccount = new LogedAccountRepository(DbPath).GetLoggedAccount();
                    var common = new CommonRepository(DbPath);
                    SendChatPictureModel messageModel = new SendChatPictureModel()
                    {
                        DeviceID = common.GetSerialNumber(),
                        Language = CommonRepository.GetLenguaje(),
                        NumCli = common.GetNumcli(),
                        DriverID = loggedAccount.AsignedDriver.ID,
                        Picture = model.Foto,
                        PictureMessageName = model.Message
                    };
                    var response = await new MobileApi.WS.MobileApi(DbPath).SendChatPicture(messageModel);
                    // An attempt counts as successful only if a response comes back and its
                    // Success flag is set.
                    finished = response != null && response.Success;
                    // intentos goes up by one after each failed attempt, starting at 0. When the
                    // attempt made with intentos at 25 fails, the loop stops and shows an error
                    // toast. That gives 26 attempts in total, about 625 seconds of waiting.
                    if (intentos >= 25 && !finished)
                    {
                        finished = true;
                        var notification = new NotificationService();
                        notification.ShowToast(Translations.error_message, ToastDuration.Short, ToastType.Toast);
                    }
                    else
                    {
                        intentos++;
                    }
                }
                while (!finished);
            });
        }
    }
}
