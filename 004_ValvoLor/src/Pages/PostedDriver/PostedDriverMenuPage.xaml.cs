/*
 * Code-behind for the menu page: it builds a PostedDriverMenuBinding from the logged account read
 * from the local database and uses it as the binding context for the three tap targets declared in
 * XAML, each of which pushes a new page through CustomNavigation. Connectivity events are
 * subscribed in the constructor and again in OnAppearing and unsubscribed in OnDisappearing, and
 * OnAppearing validates the token before refreshing the binding.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.WS.Models.FileDownlod;
using System;
using ValvoLor.Helpers;
using ValvoLor.Pages.Offline;
using ValvoLor.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.PostedDriver
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PostedDriverMenuPage : NorleliaView
    {
        string DbPath;
        private const LogContext _context = LogContext.NewNorleliaPortalWind;

        private PostedDriverMenuBinding _binding;
        /// <summary>
        /// Last known connection status, so that ConectivityChanged refreshes the binding only when
        /// the status flips, not on every connectivity event.
        /// </summary>
        bool HasInternet;
        public PostedDriverMenuPage()
        {
            DbPath = new DBPathService().GetDBPath();
            HasInternet = CommonRepository.HasInternet();
            Connectivity.ConnectivityChanged += ConectivityChanged;
            var loggedAccount = new LogedAccountRepository(DbPath).GetLoggedAccount();

            _binding = new PostedDriverMenuBinding(loggedAccount);
            // Set before InitializeComponent so the XAML bindings to OfflineDocuments, Imi and
            // Others resolve against _binding.
            BindingContext = _binding;
            InitializeComponent();
        }

        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(_context);
            Connectivity.ConnectivityChanged -= ConectivityChanged;
            Connectivity.ConnectivityChanged += ConectivityChanged;
            HasInternet = CommonRepository.HasInternet();

            // Refreshes on every appearance, whatever HasInternet holds.
            _binding.ChangeConnection();
            base.OnAppearing();
        }

        public override void OnDisappearing()
        {
            Connectivity.ConnectivityChanged -= ConectivityChanged;
            base.OnDisappearing();
        }

        private void ConectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            var newInternetStatus = CommonRepository.HasInternet();
            if (newInternetStatus != HasInternet)
            {
                HasInternet = newInternetStatus;
                _binding.ChangeConnection();
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Guards a size allocation that arrives before _binding is assigned.
            if (_binding != null)
            {
                _binding.MenuOrientation = CustomNavigation.Orientation;
            }
        }

        void btnOfflineDocuments_Tapped(System.Object sender, System.EventArgs e)
        {
            CustomNavigation.PushPage(new OfflineDocumentsPage(OfflineDocumentsType.PostedDriver));
        }

        void btnImi_Tapped(System.Object sender, System.EventArgs e)
        {
            CustomNavigation.PushPage(new DocumentTypeMenuPage(PostingDocumentCountry.IMI));
        }

        void btnOthers_Tapped(System.Object sender, System.EventArgs e)
        {
            CustomNavigation.PushPage(new OtherCountriesMenuPage());
        }
    }
}
