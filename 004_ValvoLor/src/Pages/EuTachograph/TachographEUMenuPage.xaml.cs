/*
 * Menu page with four tap handlers, wired in the XAML to buttons bound to the binding's ReadCard,
 * ReadTacho, WeeklyRest and Scheduler items. Each handler pushes the next page through
 * CustomNavigation. The rest and schedule handlers reread the logged account from SQLite on each
 * tap and navigate only when its assigned driver is known; otherwise they show a short toast. Size
 * changes copy the navigation orientation into the binding.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using System;
using ValvoLor.Helpers;
using ValvoLor.Pages.EuTachograph.Cards;
using ValvoLor.Pages.EuTachograph.Tacho;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.EuTachograph
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TachographEUMenuPage : NorleliaView
    {
        /// <summary>
        /// Set once in the constructor and shared by both repositories the handlers create.
        /// </summary>
        private string DbPath;
        private const LogContext _context = LogContext.TachoEuMenuPage;

        private TachoEuMenuBinding _binding;

        public TachographEUMenuPage()
        {
            DbPath = new Services.DBPathService().GetDBPath();
            InitializeComponent();
            _binding = new TachoEuMenuBinding(new Services.SharedActionsService().GetDeviceType());
            // The XAML buttons bind to the ReadCard, ReadTacho, WeeklyRest and Scheduler members
            // of this binding.
            this.BindingContext = _binding;
        }
        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(LogContext.TachoEuMenuPage);
            base.OnAppearing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Guards against a size pass that arrives before the constructor has assigned
            // _binding.
            if (_binding != null)
            {
                _binding.MenuOrientation = CustomNavigation.Orientation;
            }
        }

        private void btnScheduler_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The account is read fresh on every tap, so a driver assigned since the page
                // opened is seen. If the lookup throws, the catch logs it and no page opens.
                var logedAccount = new LogedAccountRepository(DbPath).GetLoggedAccount();

                if (!logedAccount.AsignedDriver.IsUnknown)
                    CustomNavigation.PushPage(new SelectLenguajeRestSchedulePage(SchedulerOrRestType.Scheduler));
                else
                {
                    new Services.NotificationService().ShowToast(MobileApi.Traducciones.Translations.driver_not_selected, Services.ToastDuration.Short, Services.ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.TachoEuMenuPage, LogType.Error, "Error in btnScheduler_Tapped", ex);
            }
        }

        private void btnRest_Tapped(object sender, EventArgs e)
        {
            try
            {
                var logedAccount = new LogedAccountRepository(DbPath).GetLoggedAccount();

                // Same driver rule as the scheduler button; only the SchedulerOrRestType passed on
                // differs.
                if (!logedAccount.AsignedDriver.IsUnknown)
                    CustomNavigation.PushPage(new SelectLenguajeRestSchedulePage(SchedulerOrRestType.Rest));
                else
                {
                    new Services.NotificationService().ShowToast(MobileApi.Traducciones.Translations.driver_not_selected, Services.ToastDuration.Short, Services.ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.TachoEuMenuPage, LogType.Error, "Error in btnRest_Tapped", ex);
            }
        }

        private void btnCard_Tapped(object sender, EventArgs e)
        {
            // Clearing the static field first means the new page is constructed with it null,
            // whatever an earlier visit left there.
            ConnectDevicePage._service = null;
            CustomNavigation.PushPage(new ConnectDevicePage());
        }

        /// <summary>
        /// Unlike rest and schedule, this path needs no assigned driver and has no catch.
        /// </summary>
        private void btnTacho_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.PushPage(new SelectTachoTypePage());
        }
    }
}
