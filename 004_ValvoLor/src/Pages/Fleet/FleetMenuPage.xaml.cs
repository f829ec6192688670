/*
 * Fleet-operator menu page that binds a FleetMenuPageBinding, checks the token through AppHelper
 * each time it appears, keeps the binding's menu orientation in step with CustomNavigation on
 * every size change, and sends each tapped button to a travels, cargo-list or trip-incidence page
 * through CustomNavigation.PushPage.
 */
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using System;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Fleet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FleetMenuPage : Helpers.NorleliaView
    {
        string DbPath;

        const MobileApi.Comun.LogContext _context = MobileApi.Comun.LogContext.OPERATOR_PAGE;

        MobileApi.Comun.BindingModels.FleetMenuPageBinding _binding;

        public FleetMenuPage()
        {
            DbPath = new DBPathService().GetDBPath();

            InitializeComponent();

            _binding = new MobileApi.Comun.BindingModels.FleetMenuPageBinding();
            this.BindingContext = _binding;
        }

        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(MobileApi.Comun.LogContext.OPERATOR_PAGE);

            base.OnAppearing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // _binding is assigned only after InitializeComponent, so this check covers size
            // allocations that arrive before the constructor has finished.
            if (this._binding != null)
            {
                // The orientation comes from CustomNavigation, not from the width and height
                // passed in.
                this._binding.MenuOrientation = CustomNavigation.Orientation;
            }
        }

        #region EventHandler


        /// <summary>
        /// The load and unload handlers open the same TravelsPage and differ only in the
        /// TravelsPageType they pass.
        /// </summary>
        private void btnDeclareCargoLoad_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.PushPage(new TravelsPage(TravelsPageType.DeclareCargoLoad));
        }
        private void btnDeclareCargoUnload_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.PushPage(new TravelsPage(TravelsPageType.DeclareCargoUnload));
        }
        /// <summary>
        /// These two handlers share CargoListPage, and the CargoListType selects the list it shows.
        /// </summary>
        private void btnSignedTransportDocs_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.PushPage(new CargoListPage(CargoListType.SignedTransportDoc));
        }
        private void btnIncidenceToLoad_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.PushPage(new CargoListPage(CargoListType.IncidenceToLoad));
        }

        private void btnIncidenceToTrips_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.PushPage(new TripIncidencePage());
        }
        #endregion
    }
}
