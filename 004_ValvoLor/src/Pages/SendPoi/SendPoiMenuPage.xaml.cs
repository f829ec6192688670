/*
 * Menu page for sending: it binds a SendPoiMenuBinding as the view's context, calls
 * AppHelper.ValidateTokken with the SendPoi log context on each appearance, copies
 * CustomNavigation's orientation into the binding on every resize, and pushes the document or POI
 * sending page on tap.
 */
using MobileApi.Comun.BindingModels;
using System;
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.SendPoi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendPoiMenuPage : NorleliaView
    {        
        string DbPath;
        private const MobileApi.Comun.LogContext _context = MobileApi.Comun.LogContext.SendPoi;
        private SendPoiMenuBinding _binding;

        public SendPoiMenuPage()
        {
            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();
            _binding = new SendPoiMenuBinding();
            this.BindingContext = _binding;
        }

        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(_context);
            base.OnAppearing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // The null check matters because InitializeComponent runs before _binding is assigned,
            // so an early size allocation would find it null.
            if (_binding != null)
                _binding.MenuOrientation = CustomNavigation.Orientation;
        }

        private void btnSendDocument_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.PushPage(new SendDocumentPage());
        }

        private void btnSendPoi_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.PushPage(new SendPoiPage());
        }
    }
}
