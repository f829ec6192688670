/*
 * Shows a check page whose inner view is either an iOS or an Android variant, chosen by device
 * type and bound to the page binding's ClandestineViewBinding. The parameterless constructor
 * builds the binding off the UI thread from the last known location address and the logged
 * account, then applies it on the main thread. The other constructor wraps a given view binding
 * and sets everything at once.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using DeviceType = MobileApi.Comun.Enums.DeviceType;
using MobileApi.SqLite.Repository;
using System.Threading.Tasks;
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Clandestinos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClandestinosCheckPage : NorleliaView
    {
        private const LogContext    _context = LogContext.Clandestinos;
        /// <summary>
        /// Static, so every constructor overwrites the one path shared by all instances.
        /// </summary>
        private static string       DbPath;

        private ClandestinosCheckPageBinding _binding;

        public ClandestinosCheckPage()
        {
            DbPath                  = new DBPathService().GetDBPath();

            InitializeComponent ();

            // Until this work finishes, BindingContext and the inner view are unset, so the page
            // first appears empty.
            Task.Run(async () => 
            {
                string clandestineLocation         = await new TrackingService().GetLastKnownLocationAdressAsync();
                _binding                           = new ClandestinosCheckPageBinding(clandestineLocation, new LogedAccountRepository(DbPath).GetLoggedAccount());
                
                // BindingContext and Content are UI properties, so they are set back on the main
                // thread.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    BindingContext          = _binding;

                    DeviceType deviceType = new SharedActionsService().GetDeviceType();

                    // Any device type other than Android gets the iOS view, not only iOS itself.
                    clandestinoView.Content = deviceType != DeviceType.Android ? new ClandestineCheckViewIos() : new ClandestineCheckView();

                    clandestinoView.BindingContext = _binding.ClandestineViewBinding;
                });
            });
        }

        public ClandestinosCheckPage(ClandestineCheckViewBinding binding)
        {
            DbPath                  = new DBPathService().GetDBPath();

            InitializeComponent();

            _binding                = new ClandestinosCheckPageBinding(binding);

            BindingContext          = _binding;


            DeviceType deviceType   = new SharedActionsService().GetDeviceType();

            clandestinoView.Content = deviceType != DeviceType.Android ? new ClandestineCheckViewIos() : new ClandestineCheckView();

            clandestinoView.BindingContext = _binding.ClandestineViewBinding;
        }
    }
}
