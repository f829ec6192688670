/*
 * Shows the tacho app menu page. The constructor resolves a database path, then sets a
 * TachoAppMenu object as the binding context. Each appearance validates the token before base
 * handling runs, and each resize copies the navigation orientation into that binding. The two tap
 * handlers push either the driver documents page or the language selection page.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using System;
using ValvoLor.Helpers;
using ValvoLor.Pages;
using ValvoLor.Services;
using ValvoLor.Pages.TachoApp;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.TachoApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TachoAppMenuPage : NorleliaView
    {
        string DbPath;
        private const LogContext _context = LogContext.TachoAppMenuPage;
        private TachoAppMenu _binding;
        public TachoAppMenuPage()
        {
            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();
            _binding = new TachoAppMenu();
            BindingContext = _binding;
        }

        public override void OnAppearing()
        {
            // The token is checked before the base appearing logic runs.
            AppHelper.ValidateTokken(_context);
            base.OnAppearing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Skips the update while _binding is still unset.
            if (_binding != null)
            {
                // Re-read on every size change so the menu layout follows rotation.
                _binding.MenuOrientation = CustomNavigation.Orientation;
            }
        }

        private void btnShowReport_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.PushPage(new DriverOrVehicleDocumentsPage(DocumentsPageType.Driver));
        }

        private void btnCreateReport_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.PushPage(new SelectLenguajeMenuPage());
        }
    }
}
