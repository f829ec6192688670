/*
 * A Xamarin.Forms grid that shows one chat conversation. Its constructor makes a
 * ChatConversationBinding the BindingContext and starts loading chat history from the web service.
 * Callers then add messages, mark messages as read, reload and scroll through public methods, most
 * of which hand off to the binding and to the lstMessages list. Every history request is built by
 * GetWsModel from the logged account and device data stored in the SQLite database at DbPath.
 * Failures in service calls are written to the log repository and are not thrown.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.WS;
using MobileApi.WS.Models;
using MobileApi.WS.Models.Chat;
using MobileApi.WS.Models.DeviceConfiguration;
using System;
using System.Collections.Generic;
using System.Linq;
using ValvoLor.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using MobileApiWs = MobileApi.WS.MobileApi;

namespace ValvoLor.Helpers.Views.ChatViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChatConversationView : Grid
	{
        private string DbPath;
        private const LogContext _context = LogContext.ChatConversationView;
        private ChatConversationBinding binding;        
        private FullDeviceType _deviceType;
        /// <summary>
        /// Largest height seen on iOS, or -1 until one is recorded; OnSizeAllocated lays out with
        /// this value instead of the height it is given.
        /// </summary>
        private double _height;

        public EventHandler<ChatConversationHandlerModel> ConversationHandler { get; set; }
        public static EventHandler<bool> IosKeyboardNotification { get; set; }

        public ChatConversationView()
		{
            DbPath = new DBPathService().GetDBPath();
            _height = -1;

            InitializeComponent ();

            _deviceType = new SharedActionsService().GetFullDeviceType();

            binding = new ChatConversationBinding();
            BindingContext = binding;

            // LoadPrivate is async void, so the constructor returns before the history arrives.
            // ConversationHandler is raised with ControlLoaded only after a successful load, so a
            // handler must be attached before the request completes to receive it.
            LoadPrivate();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // On iOS the height passed to the base layout never shrinks: allocations of 600 and
            // then 350 both lay out at 600, while a later 700 raises it. On other platforms
            // _height stays -1, so the given height is used.
            if (height != -1 && _deviceType.DeviceType == MobileApi.Comun.Enums.DeviceType.Ios)
            {
                if (_height == -1 || height > _height)
                {
                    _height = height;
                }
            }

            base.OnSizeAllocated(width, _height == -1 ? height : _height);
        }

        #region Private methods

        /// <summary>
        /// Always asks for the first 300 messages (Skip 0, Take 300). It returns null after logging
        /// if reading the account, its assigned driver or vehicle, or the repositories throws.
        /// </summary>
        private GetChatHistoryModel GetWsModel(int? skip = null) 
        {
            GetChatHistoryModel ret = null;

            try
            {
                LogedAccountRepository repo = new LogedAccountRepository(DbPath);
                LogedAccountClass account = repo.GetLoggedAccount();                

                CommonRepository cr = new CommonRepository(DbPath);

                ret = new GetChatHistoryModel()
                {
                    DeviceID = cr.GetSerialNumber(),
                    Language = CommonRepository.GetLenguaje(),
                    NumCli = cr.GetNumcli(),
                    Skip = 0,
                    Take = 300,
                    DriverID = account.AsignedDriver.ID,
                    VehicleID = account.AsignedVehicle.ID,
                    LoadPicuresWithoutThumbail = true,
                };
            }
            catch (Exception ex)
            {
                ret = null;
                LogRepository logs = new LogRepository(DbPath);
                logs.SaveLog(_context, LogType.Error, "Error in GetWsModel", ex);
            }

            return ret;
        }

        async private void LoadPrivate()
        {
            try 
            {
                MobileApiWs api = new MobileApiWs(DbPath);
                ChatHistoryModel ret = await api.GetChatHistory(GetWsModel());

                if (ret != null && ret.Success)
                {
                    binding.FirstLoad(ret);
                    if (ConversationHandler != null) ConversationHandler.Invoke(this, new ChatConversationHandlerModel(MobileApi.Comun.Enums.ChatConversationHandlerType.ControlLoaded, null));

                }
                else
                {
                    // A null or unsuccessful response puts the binding into its no-messages state.
                    // Exceptions are only logged and leave the view as it is.
                    binding.NoMessagesError();
                }
            }
            catch (Exception ex)
            {
                LogRepository logs = new LogRepository(DbPath);
                logs.SaveLog(_context, LogType.Error, "Error in LoadPrivate", ex);
            }
        }

        #endregion

        #region Public methods

        public void AddMessage(String message) 
        {
            binding.AddMessage(message);

            // Scrolls without animation to the bubble the binding reports as last, so the message
            // just added is visible.
            lstMessages.ScrollTo(binding.GetLastMessage(), ScrollToPosition.End, false);
        }

        public void AddMessage(byte[] picture)
        {
            binding.AddMessage(picture);

            lstMessages.ScrollTo(binding.GetLastMessage(), ScrollToPosition.End, false);
        }

        public void AddMessage(ChatMessageModel message)
        {
            binding.AddMessage(message);

            // Unlike the other overloads, the scroll is queued on the main thread and animated, so
            // this overload can be called off the UI thread.
            MainThread.BeginInvokeOnMainThread(() => 
            {
                lstMessages.ScrollTo(binding.GetLastMessage(), ScrollToPosition.End, true);
            });
        }

        public int GetLasMessageId() 
        {
            return binding.LastMessageId;
        }

        public List<long> GetIdsListToMarkAsReaded() 
        {
            return binding.GetListToMarkAsReaded();
        }

        public void MarkMassegaesAsReaded(long[] ints)
        {
            binding.MarkMassegaesAsReaded(ints);
        }

        /// <summary>
        /// Fetches the same 300-message window again and replaces the binding's contents. A failed
        /// or unsuccessful call leaves the messages already shown in place.
        /// </summary>
        async public void ReloadAfterSending() 
        {
            try
            {
                MobileApiWs api = new MobileApiWs(DbPath);
                ChatHistoryModel ret = await api.GetChatHistory(GetWsModel());

                if (ret != null && ret.Success)
                {
                    binding.RealoadAndReplace(ret);
                }
            }
            catch (Exception ex)
            {
                LogRepository logs = new LogRepository(DbPath);
                logs.SaveLog(_context, LogType.Error, "Error in ReloadAfterSending", ex);
            }
        }

        public void WebUserMassegaesAsReaded() 
        {
            binding.WebUserMassegaesAsReaded();
        }

        /// <summary>
        /// The delay is handed straight to Task.Delay, which reads it as milliseconds, so the
        /// default waits 150 ms before scrolling. If there is no last message, nothing happens.
        /// </summary>
        async public void ScrollToLastMessage(bool animation = true, int secondsDelay = 150) 
        {
            ChatBubbleBinding bubble = binding.GetLastMessage();
            if (bubble != null)
            {
                await Task.Delay(secondsDelay);

                MainThread.BeginInvokeOnMainThread(() => 
                {
                    lstMessages.ScrollTo(bubble, ScrollToPosition.End, animation);
                });
            }
        }

        public void RefreshView()
        {
            try
            {
                // Forces a measure pass on the list, the loaded layout and the whole grid, in that
                // order; any exception is logged.
                lstMessages.Measure(double.MinValue, double.MinValue);
                loadedLayout.Measure(double.MinValue, double.MinValue);
                allGrid.Measure(double.MinValue, double.MinValue);
            }
            catch (Exception ex)
            {
                LogRepository logs = new LogRepository(DbPath);
                logs.SaveLog(_context, LogType.Error, "Error in RefreshView", ex);
            }
        }

        /// <summary>
        /// Fetches history again and returns the IDs of web-sourced messages that are not yet read.
        /// A null, unsuccessful or failing call returns an empty list, so callers cannot tell a
        /// failure apart from having nothing unread.
        /// </summary>
        async public Task<List<long>> GetNotReadedMesagesFromWs() 
        {
            List<long> ret = new List<long>();

            try
            {
                MobileApiWs api = new MobileApiWs(DbPath);
                ChatHistoryModel result = await api.GetChatHistory(GetWsModel());

                if (result != null && result.Success)
                {
                    ret = result.Messages.Where(x => x.Source == MessageSource.Web && x.MsgReaded == false).Select(x => x.ID).ToList();
                }
            }
            catch (Exception ex)
            {
                ret = new List<long>();
                LogRepository logs = new LogRepository(DbPath);
                logs.SaveLog(_context, LogType.Error, "Error in ReloadAfterSending", ex);
            }

            return ret;
        }

        #endregion
    }
}
