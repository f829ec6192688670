/*
 * Shows a menu of posting-document countries for the logged-in account and opens a
 * DocumentTypeMenuPage for whichever country is tapped. The constructor loads the logged account
 * from the local database, wraps it in a PostedDriverMenuBinding and sets that as the
 * BindingContext before InitializeComponent, so the XAML bindings find it when the markup loads.
 * HasInternet holds the last connection state seen, so the binding's ChangeConnection runs only on
 * real transitions while the page listens. The page subscribes to connectivity events while shown
 * and unsubscribes when hidden. Each tap handler checks a flag on the binding first and shows a
 * translated toast instead of navigating when the flag is false.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using ValvoLor.Services;
using MobileApi.WS.Models.FileDownlod;
using MobileApi.Comun.BindingModels;
using MobileApi.SqLite.Repository;
using MobileApi.Comun;
using Traducciones = MobileApi.Traducciones.Translations;

namespace ValvoLor.Pages.PostedDriver
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherCountriesMenuPage : Helpers.NorleliaView
    {
        /// <summary>
        /// Database path resolved once in the constructor and used only to open the logged-account
        /// repository.
        /// </summary>
        private string DbPath;
        private const LogContext _context = LogContext.OtherCountriesMenuPage;
        private PostedDriverMenuBinding _binding;
        /// <summary>
        /// Last connection state seen, compared with fresh reads so that repeated events with an
        /// unchanged state do not refresh the binding.
        /// </summary>
        private bool HasInternet;
        public OtherCountriesMenuPage()
        {
            #region General
            // Account loading and binding creation must finish before InitializeComponent below,
            // because the XAML binds to _binding as it loads.
            DbPath = new DBPathService().GetDBPath();
            HasInternet = CommonRepository.HasInternet();
            // OnAppearing removes and re-adds this handler. Removing a delegate that is not
            // attached does nothing, so the page never ends up with two subscriptions.
            Connectivity.ConnectivityChanged += ConectivityChanged;
            var _logedAccount = new LogedAccountRepository(DbPath).GetLoggedAccount();
            _binding = new PostedDriverMenuBinding(_logedAccount);
            BindingContext = _binding;
            #endregion
            InitializeComponent();

        }

        public override void OnAppearing()
        {
            // Called with this page's log context each time the page is shown, before connectivity
            // is refreshed.
            AppHelper.ValidateTokken(_context);
            Connectivity.ConnectivityChanged -= ConectivityChanged;
            Connectivity.ConnectivityChanged += ConectivityChanged;
            // Re-reads the state because any change while the page was hidden produced no event
            // here. Unlike the event handler, this path always calls ChangeConnection.
            HasInternet = CommonRepository.HasInternet();
            _binding.ChangeConnection();
            base.OnAppearing();
        }

        public override void OnDisappearing()
        {
            // Detaching here keeps a hidden page from updating its binding on connectivity events.
            Connectivity.ConnectivityChanged -= ConectivityChanged;
            base.OnDisappearing();
        }

        private void ConectivityChanged(object sender, Xamarin.Essentials.ConnectivityChangedEventArgs e)
        {
            bool isConnection = CommonRepository.HasInternet();
            // Example: with HasInternet true, an event that still reports a connection changes
            // nothing. An event reporting no connection sets HasInternet to false and calls
            // ChangeConnection once.
            if (isConnection != HasInternet)
            {
                HasInternet = isConnection;
                _binding.ChangeConnection();
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Skips the orientation copy if size allocation arrives while _binding is still unset.
            // Otherwise the menu orientation follows CustomNavigation.Orientation on every resize
            // or rotation.
            if (_binding != null)
            {
                _binding.MenuOrientation = CustomNavigation.Orientation;
            }
        }
        /// <summary>
        /// Germany, France, Italy, Austria, Czech Republic, Finland, Belgium, Netherlands, Denmark,
        /// Norway and UK Covid all follow this pattern: they require DriverIsEnabled and show the
        /// driver_not_selected toast when it is false.
        /// </summary>
        private void btnGermany_Tapped(object sender, EventArgs e)
        {
            if (_binding.DriverIsEnabled)
            {
                CustomNavigation.PushPage(new DocumentTypeMenuPage(PostingDocumentCountry.Germany));
            }
            else
            {
                new NotificationService().ShowToast(Traducciones.driver_not_selected, ToastDuration.Short, ToastType.Toast);
            }
        }

        private void btnFrance_Tapped(object sender, EventArgs e)
        {
            if (_binding.DriverIsEnabled)
            {
                CustomNavigation.PushPage(new DocumentTypeMenuPage(PostingDocumentCountry.France));
            }
            else
            {
                new NotificationService().ShowToast(Traducciones.driver_not_selected, ToastDuration.Short, ToastType.Toast);
            }
        }

        private void btnItaly_Tapped(object sender, EventArgs e)
        {
            if (_binding.DriverIsEnabled)
            {
                CustomNavigation.PushPage(new DocumentTypeMenuPage(PostingDocumentCountry.Italy));
            }
            else
            {
                new NotificationService().ShowToast(Traducciones.driver_not_selected, ToastDuration.Short, ToastType.Toast);
            }
        }

        private void btnAustria_Tapped(object sender, EventArgs e)
        {
            if (_binding.DriverIsEnabled)
            {
                CustomNavigation.PushPage(new DocumentTypeMenuPage(PostingDocumentCountry.Austria));
            }
            else
            {
                new NotificationService().ShowToast(Traducciones.driver_not_selected, ToastDuration.Short, ToastType.Toast);
            }
        }

        private void btnCzech_Tapped(object sender, EventArgs e)
        {
            if (_binding.DriverIsEnabled)
            {
                CustomNavigation.PushPage(new DocumentTypeMenuPage(PostingDocumentCountry.Czech_republic));
            }
            else
            {
                new NotificationService().ShowToast(Traducciones.driver_not_selected, ToastDuration.Short, ToastType.Toast);
            }
        }

        private void btnFinland_Tapped(object sender, EventArgs e)
        {
            if (_binding.DriverIsEnabled)
            {
                CustomNavigation.PushPage(new DocumentTypeMenuPage(PostingDocumentCountry.Finland));
            }
            else
            {
                new NotificationService().ShowToast(Traducciones.driver_not_selected, ToastDuration.Short, ToastType.Toast);
            }
        }

        private void btnBelgium_Tapped(object sender, EventArgs e)
        {
            if (_binding.DriverIsEnabled)
            {
                CustomNavigation.PushPage(new DocumentTypeMenuPage(PostingDocumentCountry.Belgium));
            }
            else
            {
                new NotificationService().ShowToast(Traducciones.driver_not_selected, ToastDuration.Short, ToastType.Toast);
            }
        }

        private void btnNetherlands_Tapped(object sender, EventArgs e)
        {
            if (_binding.DriverIsEnabled)
            {
                CustomNavigation.PushPage(new DocumentTypeMenuPage(PostingDocumentCountry.Netherland));
            }
            else
            {
                new NotificationService().ShowToast(Traducciones.driver_not_selected, ToastDuration.Short, ToastType.Toast);
            }
        }

        /// <summary>
        /// Unlike the driver-gated countries, this entry requires VehicleIsEnabled and shows
        /// vehicle_requried_for_a_feature when it is false. Poland, London DVS and London LEZ use
        /// the same check.
        /// </summary>
        private void btnUK_Tapped(object sender, EventArgs e)
        {
            if (_binding.VehicleIsEnabled)
            {
                CustomNavigation.PushPage(new DocumentTypeMenuPage(PostingDocumentCountry.KAP_UK));
            }
            else
            {
                new NotificationService().ShowToast(Traducciones.vehicle_requried_for_a_feature, ToastDuration.Short, ToastType.Toast);
            }
        }

        /// <summary>
        /// Poland is gated on the vehicle, not the driver, even though the other continental
        /// countries here check DriverIsEnabled.
        /// </summary>
        private void btnPoland_Tapped(object sender, EventArgs e)
        {
            if (_binding.VehicleIsEnabled)
            {
                CustomNavigation.PushPage(new DocumentTypeMenuPage(PostingDocumentCountry.Poland));
            }
            else
            {
                new NotificationService().ShowToast(Traducciones.vehicle_requried_for_a_feature, ToastDuration.Short, ToastType.Toast);
            }
        }

        private void btnDenmark_Tapped(object sender, EventArgs e)
        {
            if (_binding.DriverIsEnabled)
            {
                CustomNavigation.PushPage(new DocumentTypeMenuPage(PostingDocumentCountry.Denmark));
            }
            else
            {
                new NotificationService().ShowToast(Traducciones.driver_not_selected, ToastDuration.Short, ToastType.Toast);
            }
        }

        private void btnNorway_Tapped(object sender, EventArgs e)
        {
            if (_binding.DriverIsEnabled)
            {
                CustomNavigation.PushPage(new DocumentTypeMenuPage(PostingDocumentCountry.Norway));
            }
            else
            {
                new NotificationService().ShowToast(Traducciones.driver_not_selected, ToastDuration.Short, ToastType.Toast);
            }
        }

        /// <summary>
        /// Although it is a UK entry, this one checks DriverIsEnabled rather than VehicleIsEnabled,
        /// unlike the UK, London DVS and London LEZ handlers.
        /// </summary>
        private void btnUKCovid_Tapped(object sender, EventArgs e)
        {
            if (_binding.DriverIsEnabled)
            {
                CustomNavigation.PushPage(new DocumentTypeMenuPage(PostingDocumentCountry.UK_Covid));
            }
            else
            {
                new NotificationService().ShowToast(Traducciones.driver_not_selected, ToastDuration.Short, ToastType.Toast);
            }
        }

        /// <summary>
        /// London DVS opens its own document type and requires a vehicle.
        /// </summary>
        private void btnLondonDvs_Tapped(object sender, EventArgs e)
        {
            if (_binding.VehicleIsEnabled)
            {
                CustomNavigation.PushPage(new DocumentTypeMenuPage(PostingDocumentCountry.London_DVS));
            }
            else
            {
                new NotificationService().ShowToast(Traducciones.vehicle_requried_for_a_feature, ToastDuration.Short, ToastType.Toast);
            }
        }

        /// <summary>
        /// London LEZ is the last vehicle-gated entry. It pushes the London_LEZ document menu only
        /// when VehicleIsEnabled is true.
        /// </summary>
        private void btnLondonLez_Tapped(object sender, EventArgs e)
        {
            if (_binding.VehicleIsEnabled)
            {
                CustomNavigation.PushPage(new DocumentTypeMenuPage(PostingDocumentCountry.London_LEZ));
            }
            else
            {
                new NotificationService().ShowToast(Traducciones.vehicle_requried_for_a_feature, ToastDuration.Short, ToastType.Toast);
            }
        }
    }
}
