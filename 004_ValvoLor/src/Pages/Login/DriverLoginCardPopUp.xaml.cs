/*
 * Runs a card-based driver login popup: when shown, it checks for a card reader and card, reads
 * the card's login data and reports the outcome through ResultHandler. OnAppearing creates and
 * starts a CardReaderService, then a background task checks the connection, with one retry after
 * five seconds. If both reader and card are found, the card is read at once; otherwise a prompt
 * appears where Yes starts the read and No reports an empty result. Errors are written to the
 * SQLite log at DbPath, and OnDisappearing releases the reader only on Android.
 */
using MobileApi.Comun;
using System;
using System.Threading.Tasks;
using MobileApi.WS.Models.DeviceConfiguration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Concurrent;
using Rg.Plugins.Popup.Pages;
using MobileApi.Comun.Models;
using ValvoLor.Readers.Card;
using MobileApi.Comun.Enums;
using MobileApi.Comun.BindingModels;
using ValvoLor.Services;

namespace ValvoLor.Pages.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DriverLoginCardPopUp : PopupPage
    {
        /// <summary>
        /// Resolved once in the constructor and used by every log write in this popup.
        /// </summary>
        private string DbPath;
        private DriverModel _driver;
        private static LogContext _context = LogContext.CardPopUp;
        private CardReaderService _CardService;
        /// <summary>
        /// Public field invoked only through SendToHandler with this popup as sender; if nothing is
        /// subscribed, results are silently dropped.
        /// </summary>
        public EventHandler<DriverCardResult> ResultHandler;

        public DriverLoginCardPopUp(DriverModel model, double height)
        {
            // Tapping outside the popup does not dismiss it.
            this.CloseWhenBackgroundIsClicked = false;

            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();
            this.frmColor.Background = ColorUtils.EnabledBackground();
            _driver = model;
            this.BindingContext = new DriverLoginCardPopUpBinding(_driver);
            // The popup starts in the loading state; the spinner area is a third of the height
            // passed in, e.g. 900 gives 300.
            this.loadedLayout.IsVisible = false;
            this.loadingLayout.IsVisible = true;
            this.loadingLayout.HeightRequest = height / 3;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A new service is created on each appearance, because on Android OnDisappearing
            // disconnects it and sets the field to null.
            _CardService = new CardReaderService();
            _CardService.StartService();
            // Runs the checks and the five-second wait off the UI thread; the task is not awaited,
            // so the method it calls must catch its own exceptions.
            var result = Task.Run(async () =>
           {
               await StartReaderServiceWithoutShowing();
           });
        }

        private async Task StartReaderServiceWithoutShowing()
        {
            try
            {
                // The card is checked only when the reader reports connected, so both checks must
                // succeed.
                bool isAllConnected = await _CardService.IsReaderConnected();
                if (isAllConnected)
                    isAllConnected = await _CardService.IsCardConnected();
                if (!isAllConnected)
                {
                    // A single retry: in the worst case the prompt appears after the first checks,
                    // five seconds and a second round of checks.
                    await Task.Delay(TimeSpan.FromSeconds(5));
                    isAllConnected = await _CardService.IsReaderConnected();
                    if (isAllConnected)
                        isAllConnected = await _CardService.IsCardConnected();
                }
                // This method runs on a thread-pool thread, so layout changes must be sent to the
                // main thread.
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                {
                    if (isAllConnected)
                        GetCardInfo();
                    else
                    {
                        this.loadedLayout.IsVisible = true;
                        this.loadingLayout.IsVisible = false;
                    }
                });

            }
            catch (Exception ex)
            {
                new MobileApi.SqLite.Repository.LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in StartReaderServiceWithoutShowing", ex);
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                {
                    this.loadedLayout.IsVisible = true;
                    this.loadingLayout.IsVisible = false;
                });
            }
        }

        /// <summary>
        /// Manual read from the prompt; changeHeight keeps the spinner the same size as the prompt
        /// it replaces.
        /// </summary>
        void btnYes_Tapped(object sender, EventArgs e)
        {
            try
            {
                GetCardInfo(true);
            }
            catch (Exception ex)
            {
                new MobileApi.SqLite.Repository.LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnYes_Tapped", ex);
            }
        }

        /// <summary>
        /// Because this is async void, callers cannot see its exceptions, so the catch reports an
        /// empty result instead.
        /// </summary>
        private async void GetCardInfo(bool changeHeight = false)
        {
            try
            {
                if (changeHeight)
                {
                    this.loadingLayout.HeightRequest = this.loadedLayout.Height;
                    this.loadingLayout.WidthRequest = this.loadedLayout.Width;
                    this.loadingLayout.ForceLayout();
                }
                this.loadedLayout.IsVisible = false;
                this.loadingLayout.IsVisible = true;

                CardLoginModel cardLogin = await _CardService.GetCardLoginInfo();
                // The card is disconnected right after reading and before validation, whatever the
                // result.
                _CardService.DisconectCardSync();
                if (_CardService.IsLoginValid(cardLogin, _driver))
                {
                    new MobileApi.SqLite.Repository.LogRepository(DbPath).SaveLog(_context, LogType.Info, $"User loged with card {cardLogin.CardNumber}");
                    SendToHandler(new DriverCardResult(true, _driver, cardLogin.ReadedFile, cardLogin.HolderName));
                }
                else
                {
                    new MobileApi.SqLite.Repository.LogRepository(DbPath).SaveLog(_context, LogType.Warning, $"User NOT loged with card {cardLogin}");
                    // The holder name is passed on only when the read succeeded, so a card that
                    // reads fine but fails validation still shows whose card it was.
                    SendToHandler(new DriverCardResult() { HolderName = cardLogin != null && cardLogin.Succes ? cardLogin.HolderName : string.Empty });
                }
            }
            catch (Exception ex)
            {
                new MobileApi.SqLite.Repository.LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetCardInfo", ex);
                SendToHandler(new DriverCardResult());
            }
        }

        protected override void OnDisappearing()
        {
            // Only Android disconnects the card and drops the service; on other platforms it stays
            // set.
            var deviceType = new SharedActionsService().GetDeviceType();
            if (deviceType == DeviceType.Android)
            {
                this._CardService.DisconectCard();
                this._CardService = null;
            }
            base.OnDisappearing();
        }

        void btnNo_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Declining reports an empty result without reading the card.
                SendToHandler(new DriverCardResult());
            }
            catch (Exception ex)
            {
                new MobileApi.SqLite.Repository.LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnNo_Tapped", ex);
            }
        }

        private void SendToHandler(DriverCardResult result)
        {
            try
            {
                // Exceptions thrown by subscribers are caught and logged here, so they cannot
                // escape the tap handlers or async void methods.
                if (ResultHandler != null)
                {
                    ResultHandler(this, result);
                }
            }
            catch (Exception ex)
            {
                new MobileApi.SqLite.Repository.LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SendToHandler", ex);
            }
        }
    }
}
