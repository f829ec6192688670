/*
 * Presents a menu of four picture buttons, each bound to a property of a DocumentationMenuBinding
 * that is built from the logged-in account stored in the local SQLite database, and each tap
 * pushes a documents page. The page caches whether internet is available and passes the reloaded
 * account to the binding when it appears and when connectivity really changes. On resize it copies
 * the navigation orientation into the binding.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValvoLor.Helpers;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using ValvoLor.Pages.TachoApp;
using Xamarin.Essentials;
using ValvoLor.Pages.Offline;

namespace ValvoLor.Pages.Documentation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentationMenuPage : NorleliaView
    {
        string DbPath;
        const LogContext _context = LogContext.DocumentationPage;
        DocumentationMenuBinding _bindig;
        /// <summary>
        /// Last known connectivity state, used by ConectivityChanged so the binding is refreshed
        /// only on real transitions.
        /// </summary>
        bool HasInternet;
        public DocumentationMenuPage()
        {
            DbPath = new Services.DBPathService().GetDBPath();
            HasInternet = CommonRepository.HasInternet();
            Connectivity.ConnectivityChanged += ConectivityChanged;
            _bindig = new DocumentationMenuBinding(new MobileApi.SqLite.Repository.LogedAccountRepository(DbPath).GetLoggedAccount());
            // Set before InitializeComponent so that bindings such as {Binding DriverDocuments}
            // already have their source when the XAML is loaded.
            BindingContext = _bindig;
            InitializeComponent();
        }

        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(_context);
            Connectivity.ConnectivityChanged -= ConectivityChanged;
            Connectivity.ConnectivityChanged += ConectivityChanged;
            HasInternet = CommonRepository.HasInternet();
            // Rereads the logged account on every appearance and hands it to the binding's
            // HasInternet.
            _bindig.HasInternet(new MobileApi.SqLite.Repository.LogedAccountRepository(DbPath).GetLoggedAccount());
            base.OnAppearing();
        }

        public override void OnDisappearing()
        {
            Connectivity.ConnectivityChanged -= ConectivityChanged;
            base.OnDisappearing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Runs on every size allocation, for example after a rotation, so the menu's
            // orientation follows CustomNavigation.Orientation.
            if (_bindig != null)
                _bindig.MenuOrientation = CustomNavigation.Orientation;
        }

        void ConectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            var newHasInternetValue = CommonRepository.HasInternet();
            // Connectivity events can fire without internet availability changing. For example, if
            // HasInternet() returns true both before and after the event, nothing is refreshed.
            if (newHasInternetValue != HasInternet)
            {
                HasInternet = newHasInternetValue;
                _bindig.HasInternet(new MobileApi.SqLite.Repository.LogedAccountRepository(DbPath).GetLoggedAccount());
            }
        }

        void btnDriverDocuments_Tapped(object sender, EventArgs e)
        {
            // Driver, vehicle and trailer buttons share one page class, told apart only by the
            // DocumentsPageType passed in.
            CustomNavigation.PushPage(new DriverOrVehicleDocumentsPage(DocumentsPageType.Driver));
        }

        void btnVehicleDocuments_Tapped(object sender, EventArgs e)
        {

            CustomNavigation.PushPage(new DriverOrVehicleDocumentsPage(DocumentsPageType.Vehicle));
        }

        void btnTrailerDocuments_Tapped(object sender, EventArgs e)
        {

            CustomNavigation.PushPage(new DriverOrVehicleDocumentsPage(DocumentsPageType.Trailer));
        }

        void btnOfflineDocuments_Tapped(object sender, EventArgs e)
        {

            // Offline documents open in list mode.
            CustomNavigation.PushPage(new OfflineDocumentsPage(OfflineDocumentsType.Documents));
        }
    }
}
