/*
 * Checks that a card reader is connected before moving on to the card page. The constructor builds
 * the binding from the device type. OnAppearing validates the token and creates and starts a
 * CardReaderService when none is held. That service sits in a public static field shared by every
 * instance of the page. The Continue button runs ContinueAsync, which either pushes
 * ConnectCardPage or shows a toast, and logs errors to the database found at DbPath.
 */
#region Using
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using System;
using System.Threading.Tasks;
using ValvoLor.Helpers;
using ValvoLor.Readers.Card;
using ValvoLor.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static MobileApi.Comun.CommonRepository;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
#endregion
namespace ValvoLor.Pages.EuTachograph.Cards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectDevicePage : NorleliaView
    {
        #region public methods
        /// <summary>
        /// Static, so each new page overwrites it; only the error log in ContinueAsync reads it.
        /// </summary>
        private static string DbPath;
        public ConnectDevicePage()
        {
            DbPath = new DBPathService().GetDBPath();
            _binding = new ConnectDevicePageBinding(new SharedActionsService().GetDeviceType());
            this.BindingContext = _binding;
            InitializeComponent();
            loadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;
        }

        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(_context);
            loadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;
            // A service is created only when the field is null, which is the state ContinueAsync
            // leaves after a successful connection.
            if (_service == null)
            {
                _service = new CardReaderService();
                _service.StartService();
            }
            base.OnAppearing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // Keeps the menu orientation in step with size changes such as rotation.
            if (_binding != null)
                this._binding.MenuOrientation = DeviceOrientation();
            base.OnSizeAllocated(width, height);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Declared async void, so nothing awaits it and the catch block below must restore the
        /// visible layout itself.
        /// </summary>
        private async void ContinueAsync()
        {
            try
            {
                loadedLayout.IsVisible = false;
                loadingLayout.IsVisible = true;

                var isReaderConnected = await _service.IsReaderConnected();
                // A failed check gets one restart, a 200 ms wait and one more check; there is no
                // further retry.
                if(!isReaderConnected) 
                {
                    _service.StartService();
                    await Task.Delay(200);
                    isReaderConnected = await _service.IsReaderConnected();
                }

                if (isReaderConnected)
                {
                    // Dropping the service here makes OnAppearing start a new one when the user
                    // returns to this page.
                    _service = null;
                    CustomNavigation.PushPage(new ConnectCardPage());
                    loadedLayout.IsVisible = true;
                    loadingLayout.IsVisible = false;
                }
                else
                {
                    loadedLayout.IsVisible = true;
                    loadingLayout.IsVisible = false;
                    new NotificationService().ShowToast(
                        Translations.connect_card_reader,
                        ToastDuration.Short,
                        ToastType.Toast
                    );
                }
            }
            catch (Exception ex)
            {
                // After logging, the same toast as for a missing reader is shown, so the user sees
                // one message in both cases.
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ContinueAsync", ex);
                new NotificationService().ShowToast(
                    Translations.connect_card_reader,
                    ToastDuration.Short,
                    ToastType.Toast
                );
                loadedLayout.IsVisible = true;
                loadingLayout.IsVisible = false;
            }
        }
        #endregion

        #region event handlers
        void btnContinue_Clicked(System.Object sender, System.EventArgs e)
        {
            ContinueAsync();
        }
        #endregion

        #region vars
        private const LogContext _context = LogContext.ConnectDevicePage;
        private ConnectDevicePageBinding _binding;
        public static CardReaderService _service;
        #endregion
    }
}
