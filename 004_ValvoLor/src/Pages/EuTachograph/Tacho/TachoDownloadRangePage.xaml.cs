/*
 * Offers four ways to download a driver card and turns a tap into navigation. The tachograph type
 * passed to the constructor is stored once and handed unchanged to every range or popup the page
 * creates. Three choices remove two pages from the navigation stack and then push the downloading
 * page with a fixed range. The last-days choice opens a popup instead.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.EuTachograph.Tacho
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TachoDownloadRangePage : Helpers.NorleliaView
    {
        private const LogContext _context = LogContext.DriverCardDownload;
        private Readers.Tacho.TachoType _IsG2;
        
        public TachoDownloadRangePage(Readers.Tacho.TachoType isG2)
        {
            _IsG2 = isG2;

            InitializeComponent();

            _binding = new TachoDownloadRangePageBinding();

            BindingContext = _binding;
        }

        private TachoDownloadRangePageBinding _binding;
        public override void OnAppearing()
        {
            base.OnAppearing();

            // Runs the token check every time the page appears, tagged with this page's log
            // context.
            AppHelper.ValidateTokken(_context);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Skips the orientation update if a size is allocated before the constructor has set
            // _binding.
            if (_binding != null)
            {
                _binding.MenuOrientation = CustomNavigation.Orientation;
            }
        }

        private void btnDownloadCard_Tapped(object sender, EventArgs e)
        {
            // Two pages are removed before the push, and each branch that pushes uses the same
            // count.
            CustomNavigation.DeletePagesFromStack(2);

            CustomNavigation.PushPage(new TachoDownloadingPage(new Readers.Tacho.DownloadRange(Readers.Tacho.ActivitiesDownloadRangeEnum.Card, _IsG2)));
        }

        private void btnLastXDays_Tapped(object sender, EventArgs e)
        {
            // Unlike the other choices, this one leaves the stack as it is and gives the popup
            // only the tachograph type, not a range.
            CustomNavigation.ShowPopUp(new DownloadRagePopUp(_IsG2));
        }

        private void btnLastDownload_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.DeletePagesFromStack(2);

            CustomNavigation.PushPage(new TachoDownloadingPage(new Readers.Tacho.DownloadRange(Readers.Tacho.ActivitiesDownloadRangeEnum.SinceLastDownload, _IsG2)));
        }

        private void btnCompleteDownload_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.DeletePagesFromStack(2);

            CustomNavigation.PushPage(new TachoDownloadingPage(new Readers.Tacho.DownloadRange(Readers.Tacho.ActivitiesDownloadRangeEnum.All, _IsG2)));
        }
    }
}
