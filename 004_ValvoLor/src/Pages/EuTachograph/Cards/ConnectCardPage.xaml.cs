/*
 * Shows a screen asking the user to connect a card and, when Continue is tapped, checks the card
 * reader before moving on to CardReadingPage. The constructor clears the shared device service,
 * resolves the log database path and binds the page to the device type. OnAppearing validates the
 * token and resets the layouts, and size changes update the menu orientation. In every outcome
 * ContinueAsync removes one page from the custom stack and pushes CardReadingPage; only failures
 * add a toast, and exceptions are also logged.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using System;
using ValvoLor.Helpers;
using ValvoLor.Readers.Card;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.EuTachograph.Cards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectCardPage : NorleliaView
    {
        /// <summary>
        /// Static, so each new page instance overwrites it; only the catch block in ContinueAsync
        /// reads it.
        /// </summary>
        private static string DbPath;
        private const LogContext _context = LogContext.ConectarCard;
        private ConnectCardPageBinding _binding;

        public ConnectCardPage()
        {

            ConnectDevicePage._service = null; // Reset the device connection service.
            DbPath = new DBPathService().GetDBPath(); // Get path for logs DB
            // BindingContext is assigned before InitializeComponent, so the binding exists when
            // the XAML elements are built.
            _binding = new ConnectCardPageBinding(new SharedActionsService().GetDeviceType()); //Create Binding        
            BindingContext = _binding; // Set Binding in Page
            InitializeComponent(); // Initilialize Components in Page
            // The layout fields come from InitializeComponent, so these lines must stay after it.
            this.loadedLayout.IsVisible = true; // Active content the page when page is created.
            this.loadingLayout.IsVisible = false; // Desactive activity indicator when page is created.

        }

        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(_context);
            this.loadedLayout.IsVisible = true; // Active content the page when appearing.
            this.loadingLayout.IsVisible = false; // Desactive activity indicator when appearing.
            base.OnAppearing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // Switch menu layout when orientation changes.
            if (_binding != null)
            {
                // A rotation changes width and height, which triggers this call and refreshes the
                // orientation.
                _binding.MenuOrientation = CommonRepository.DeviceOrientation();
            }

            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        /// Because this is async void and its caller cannot await it, all errors are handled
        /// inside.
        /// </summary>
        private async void ContinueAsync()
        {
            try
            {
                this.loadedLayout.IsVisible = false; // Disable loaded layout
                this.loadingLayout.IsVisible = true; // Enable loading layout

                // The loading layout stays visible while this check is awaited.
                var isCardConnected = await new CardReaderService().IsCardConnected();

                if (isCardConnected == true)
                {
                    CustomNavigation.DeletePagesFromStack(1);
                    CustomNavigation.PushPage(new CardReadingPage());
                    this.loadedLayout.IsVisible = true;
                    this.loadingLayout.IsVisible = false;
                }
                else
                {
                    // In this branch the loading layout is left visible; OnAppearing restores it
                    // if the page is shown again.
                    CustomNavigation.DeletePagesFromStack(1);
                    CustomNavigation.PushPage(new CardReadingPage());
                    new NotificationService().ShowToast(Translations.connection_lost, ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.ApplicationError, "Error in ContinueAsync", e);
                CustomNavigation.DeletePagesFromStack(1);
                CustomNavigation.PushPage(new CardReadingPage());
                new NotificationService().ShowToast(Translations.connection_lost, ToastDuration.Short, ToastType.Toast);
            }
        }

        // Navigation

        private void btnContinue_Clicked(object sender, EventArgs e)
        {
            // Not awaited, so the handler returns immediately.
            ContinueAsync();
        }
    }
}
