/*
 * Shows a chat history in a list and keeps it in step with a web service. The constructor starts
 * an asynchronous first load of one page of messages. Scrolling to the top fetches older pages
 * with a growing skip offset. Messages the driver sends stay as pending entries until a polling
 * loop finds their server copies and swaps them in. Results and focus changes go to the hosting
 * page through ChatOptimicedPage.ChatHandler, and every failure is logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Models.Chat;
using MobileApi.WS.Models.Chat.HubModels;
using Plugin.Media;
using Plugin.Media.Abstractions;
using ValvoLor.Pages.Chat;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Color = Xamarin.Forms.Color;
using DeviceType = MobileApi.Comun.Enums.DeviceType;

namespace ValvoLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatView : Grid
    {


        /// <summary>
        /// Database path from DBPathService; every repository and web service client here is
        /// created with it.
        /// </summary>
        string DbPath;
        const LogContext _context = LogContext.Messages;

        /// <summary>
        /// Also the BindingContext; holds MessagesList and the flags for more pages and pending
        /// replacements.
        /// </summary>
        ChatViewBinding _binding;

        /// <summary>
        /// Offset of the next older page; starts at 0 and grows by _Take on each top-scroll load,
        /// so the second older page requests skip 200, take 100.
        /// </summary>
        int _skip;
        const int _Take = 100;

        /// <summary>
        /// Blocks another top-scroll load while one is in flight; set and cleared only through
        /// IsLoadingMessages.
        /// </summary>
        bool LoadingTopMessages;
        /// <summary>
        /// Keeps ReplacerTask to a single polling loop at a time.
        /// </summary>
        bool _replacerRunning;
        DeviceType _deviceType;
        /// <summary>
        /// Static, so it is shared by every ChatView instance; the ReplacerTask loop stops once it
        /// is false.
        /// </summary>
        static bool IsOnScreen = false;

        public ChatView()
        {
            IsOnScreen = true;

            // Path and binding are set before InitializeComponent, so the elements created there
            // inherit the binding context.
            DbPath = new DBPathService().GetDBPath();
            _binding = new ChatViewBinding();

            BindingContext = _binding;


            _deviceType = new SharedActionsService().GetDeviceType();

            InitializeComponent();

            LoadingTopMessages = false;

            // Hooked after InitializeComponent, because msgRepeater and loadingMsgLayout only
            // exist from that point.
            SizeChanged += ViewSizeChanged;
            msgRepeater.Scrolled += RepeaterScrolled;
            loadingMsgLayout.IsVisible = false;

            // FirstLoad is async void, so the constructor returns before any history has arrived.
            FirstLoad();
        }

        /// <summary>
        /// On Android the list scrolls at once; on other platforms a new thread waits 150 ms first,
        /// which works because ScrollTo hands its work to the main thread.
        /// </summary>
        private void ViewSizeChanged(object sender, EventArgs e)
        {
            if (_deviceType == DeviceType.Android)
            {
                ScrollTo();
                return;
            }
            
            new System.Threading.Thread(new System.Threading.ThreadStart(async () =>
            {
                await System.Threading.Tasks.Task.Delay(150);
                ScrollTo();
            })).Start();

        }

        private void RepeaterScrolled(object sender, ScrolledEventArgs e)
        {
            try
            {
                // Loads only when the list is at or above its top, no load is running, and the
                // binding says more messages exist.
                if (e.ScrollY <= 0 && !LoadingTopMessages) 
                    if (_binding.HasMoreMessagesToLoad)
                    {
                        IsLoadingMessages(true);
                        _skip = _skip + _Take;

                        // Captured before new messages are added, so the view can return to the
                        // message the user was reading.
                        ChatMessageRepeaterModel scrollToMsg = _binding.MessagesList.FirstOrDefault();

                        LoadMoreMessages(scrollToMsg);

                    }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in RepeaterScrolled", ex);
            }
        }

        /// <summary>
        /// Keeps the spinner and the re-entry flag in step; LoadMoreMessages clears both in its
        /// finally block.
        /// </summary>
        void IsLoadingMessages(bool loading)
        {
            try
            {
                loadingMsgLayout.IsVisible = loading;
                LoadingTopMessages = loading;
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in IsLoadingMessages", ex);
            }
        }

        /// <summary>
        /// Builds the history request; a null skip uses _skip, while ReplacerTask passes 0 to
        /// always get the newest page. Any exception, such as a logged account with no assigned
        /// driver or vehicle, yields null after logging.
        /// </summary>
        GetChatHistoryModel GetWsModel(int? skip = null)
        {
            GetChatHistoryModel input = null;

            try
            {

                var loged = new LogedAccountRepository(DbPath).GetLoggedAccount();
                var commonR = new CommonRepository(DbPath);
                input = new GetChatHistoryModel
                {
                    DeviceID = commonR.GetSerialNumber(),
                    Language = CommonRepository.GetLenguaje(),
                    NumCli = commonR.GetNumcli(),
                    Skip = skip ?? _skip,
                    Take = _Take,
                    DriverID = loged.AsignedDriver.ID,
                    VehicleID = loged.AsignedVehicle.ID,
                    LoadPicuresWithoutThumbail = true
                };

            }
            catch (Exception ex)
            {
                input = null;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetWsModel", ex);
            }

            return input;
        }

        /// <summary>
        /// Requests the first page with _skip still 0. On success it reports LastPictureId, marks
        /// every received message as read, and fills the binding.
        /// </summary>
        async void FirstLoad()
        {
            try
            {


                var ws = new MobileApi.WS.MobileApi(DbPath);
                var result = await ws.GetChatHistory(GetWsModel());

                if (result != null && result.Success)
                {
                    ChatOptimicedPage.ChatHandler?.Invoke(this, new ChatViewHandler(ChatHandlerType.LastPictureIdRecived, result.LastPictureId));

                    AllMessagesReaded(result.Messages);

                    _binding.HasMoreMessagesToLoad = result.ThereAreMoreMsgsToLoad;
                    _binding.AddFirstLoad(result.Messages, result.ThereAreMoreMsgsToLoad);

                    // Scrolls to the last message after a one-second wait; on Android ScrollTo
                    // runs twice.
                    await System.Threading.Tasks.Task.Delay(1000);
                    if (_deviceType == DeviceType.Android)
                    {
                        ScrollTo();
                    }
                    ScrollTo();


                }
                else
                {
                    // A null result shows the no-connection text; a result that is not successful
                    // shows the no-messages text.
                    _binding.NoMesssagesText = result == null ? Translations.no_internet_connection : Translations.no_messages;
                }

            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in FirstLoad", ex);
            }
        }

        /// <summary>
        /// Called after RepeaterScrolled has already raised _skip, so the request fetches the next
        /// older page. It then scrolls back to the remembered message.
        /// </summary>
        async void LoadMoreMessages(ChatMessageRepeaterModel scrollToMsg)
        {
            try
            {
                var ws = new MobileApi.WS.MobileApi(DbPath);
                var result = await ws.GetChatHistory(GetWsModel());

                if (result != null && result.Success)
                {
                    ChatOptimicedPage.ChatHandler?.Invoke(this, new ChatViewHandler(ChatHandlerType.LastPictureIdRecived, result.LastPictureId));

                    _binding.HasMoreMessagesToLoad = result.ThereAreMoreMsgsToLoad;
                    _binding.AddMoreMessages(result.Messages);

                    ScrollTo(scrollToMsg);
                }

            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in FirstLoad", ex);
            }
            finally
            {
                // Runs on success, failure and exception alike, so a later top scroll can request
                // again.
                IsLoadingMessages(false);
            }
        }

        /// <summary>
        /// With no argument it scrolls to the last message at Start without animation. With a
        /// message it scrolls to that message at End with animation. Both device branches choose
        /// the same position, and an empty list does nothing.
        /// </summary>
        void ScrollTo(ChatMessageRepeaterModel scrollToMsg = null)
        {
            try
            {

                ChatMessageRepeaterModel msg = scrollToMsg ?? _binding.MessagesList.LastOrDefault();

                ScrollToPosition scrollToPosition = scrollToMsg == null ? (_deviceType == DeviceType.Android ? ScrollToPosition.Start : ScrollToPosition.Start) : (_deviceType == DeviceType.Android ? ScrollToPosition.End : ScrollToPosition.End);
                var hasToAnimate = scrollToMsg != null;

                if (msg != null)
                {
                    // Marshalled to the main thread because callers include background threads and
                    // the Task.Run loop.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        msgRepeater.ScrollTo(msg, scrollToPosition, hasToAnimate);
                    });
                }

            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ScrollTo", ex);
            }
        }

        /// <summary>
        /// Replaces pending entries (IdValid false) with server copies on the main thread, because
        /// MessagesList is bound to the UI.
        /// </summary>
        async void ChangeMyMesages(List<ChatMessageModel> messages)
        {
            try
            {
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    var invalidMsg = _binding.MessagesList.FirstOrDefault(x => x.IdValid == false);
                    if (invalidMsg != null)
                    {
                        // Only messages sent from the mobile device can match a pending entry.
                        var myMsg = messages.Where(x => x.Source == MessageSource.MobileDevice).ToList();

                        var index = _binding.MessagesList.IndexOf(invalidMsg);
                        // If the first pending entry is not the first item, server messages dated
                        // at or before the entry just above it are dropped.
                        if (index != 0)
                        {
                            myMsg = myMsg.Where(x => x.MessageDate > _binding.MessagesList[index - 1].Date).ToList();
                        }

                        foreach (var invalidMsgToUpdate in _binding.MessagesList.Where(x => x.IdValid == false).ToList())
                        {
                            // Matches by text. Each match is removed from myMsg, so two pending
                            // "OK" entries take two different server "OK" messages rather than the
                            // same one twice.
                            var valid = myMsg.FirstOrDefault(x => x.Message == invalidMsgToUpdate.Text);
                            if (valid != null)
                            {
                                var indexToUpdate = _binding.MessagesList.IndexOf(invalidMsgToUpdate);
                                _binding.MessagesList[indexToUpdate] = new ChatMessageRepeaterModel(valid);
                                myMsg.Remove(valid);
                            }
                        }

                    }
                });
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ChangeMyMesages", ex);
            }
        }

        /// <summary>
        /// Returns at once if a loop is already running. The loop waits 30 s before each fetch of
        /// the newest page, and stops when nothing is left to replace or the view is off screen.
        /// </summary>
        async void ReplacerTask()
        {
            if (_replacerRunning)
                return;
            _replacerRunning = true;
            try
            {
                await Task.Run(async () =>
                {
                    while (_binding != null && (_binding.HasMessagesToReplace && IsOnScreen))
                    {

                        await Task.Delay(TimeSpan.FromSeconds(30));

                        var ws = new MobileApi.WS.MobileApi(DbPath);
                        var result = await ws.GetChatHistory(GetWsModel(0));

                        if (result != null && result.Success)
                        {
                            // The hosting page gets LastPictureId on every poll, just as on normal
                            // loads.
                            ChatOptimicedPage.ChatHandler?.Invoke(this, new ChatViewHandler(ChatHandlerType.LastPictureIdRecived, result.LastPictureId));

                            ChangeMyMesages(result.Messages.Distinct().ToList());
                        }

                    }


                });
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ReplacerTask", ex);
            }
            finally
            {
                // Cleared however the loop ends, so the next sent message can start a new one.
                _replacerRunning = false;
            }
        }

        /// <summary>
        /// Adds the sent message as a pending entry, scrolls to it with animation, and makes sure
        /// the replacement loop is polling.
        /// </summary>
        public void MessageSended(ChatMessageFromMobileModel msg)
        {
            try
            {
                _binding.AddMyMessages(msg);

                var temp = _binding.MessagesList.LastOrDefault();


                ScrollTo(temp);

                ReplacerTask();

            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in MessageSended", ex);
            }
        }

        /// <summary>
        /// Forwards the ids that were read to the binding, which updates the matching entries.
        /// </summary>
        public void MessagesReaded(long[] msgIds)
        {

            try
            {
                _binding.MessagesAsReaded(msgIds);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in MessagesReaded", ex);
            }
        }

        /// <summary>
        /// Appends the incoming message and scrolls to the end of the list.
        /// </summary>
        public void MessageRecived(ChatMessageModel msg)
        {
            try
            {

                _binding.AddRecivedMessages(msg);

                ScrollTo();
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in MessageRecived", ex);
            }
        }

        /// <summary>
        /// Asks the hosting page to mark each message in the page as read, together with the logged
        /// driver's ID and Numcli.
        /// </summary>
        void AllMessagesReaded(List<ChatMessageModel> chatMessages)
        {
            try
            {
                var loged = new LogedAccountRepository(DbPath).GetLoggedAccount();

                ChatOptimicedPage.ChatHandler?.Invoke(this, new ChatViewHandler(ChatHandlerType.MarkMesaggesAsReaded,
                                                                                    new ChatMarkMessagesListAsReadByDriverModel
                                                                                    {
                                                                                        Messages = chatMessages.Select(x => new ChatMarkMessageAsReadModel { ID = x.ID }).ToList(),
                                                                                        DriverID = loged.AsignedDriver.ID,
                                                                                        Numcli = loged.Numcli
                                                                                    }));


            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in AllMessagesReaded", ex);
            }
        }

        void msgRepeater_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // Clearing the selection stops a tapped row from staying highlighted; the tap is
                // only reported as a focus change.
                msgRepeater.SelectedItem = null;

                ChatOptimicedPage.ChatHandler?.Invoke(this, new ChatViewHandler(ChatHandlerType.FocusChanged));

            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in msgRepeater_ItemTapped", ex);
            }
        }

        /// <summary>
        /// Scrolls to the last message, for example after the hosting page changes its layout.
        /// </summary>
        public void ForceLoadAfterPading()
        {
            ScrollTo();

        }

        /// <summary>
        /// A tap on the view itself is reported to the page as the same focus change as a row tap.
        /// </summary>
        void chatView_Tapped(object sender, System.EventArgs e)
        {
            ChatOptimicedPage.ChatHandler?.Invoke(this, new ChatViewHandler(ChatHandlerType.FocusChanged));
        }

        /// <summary>
        /// Because IsOnScreen is static, this call affects every instance; false ends any
        /// replacement loop at its next check.
        /// </summary>
        public void SetOnScreen(bool onScreen)
        {
            IsOnScreen = onScreen;
        }
    }
}
