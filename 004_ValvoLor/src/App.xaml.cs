/*
 * Sets up the app for each launch path; every public constructor first runs the private one, which
 * routes CommonRepository events to AppHelper and marks the app opened. A normal launch sets the
 * loading page and can resend the restart location, while a notification launch logs the tap and
 * hands it to AppHelper. Lifecycle callbacks keep AppHelper's opened flag current and pass the
 * same state to ChatServiceOptimized's AppOpened delegate.
 */
using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using ValvoLor.Services;
using ValvoLor.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor
{
    public partial class App : Application
    {
        public const bool testing = false;

        private App()
        {
            CommonRepository.MobileApiHandler += (sender, e) => {
                AppHelper.AppHelperHandler(e);
            };
            AppHelper.SetAppOpened(true);
            AppHelper.IsCardDetachedEnabled = false;
        }

        public App(bool sendStartLocation)
            : this()
        {
            CustomNavigation.SetLoadingPage(sendStartLocation);
            if (sendStartLocation)
            {
                new TrackingService().SendRestartLocation();
                new LogRepository(AppHelper.DbPath).SaveLog(LogContext.App, LogType.Error, $"App started sending restart location");
            }
        }

        public App(NotificationIds notificationId)
            : this()
        {
            new LogRepository(AppHelper.DbPath).SaveLog(LogContext.App, LogType.Error, $"Notification tapped {notificationId}");
            AppHelper.NotificationTapped(notificationId);
        }

        protected override void OnStart()
        {
            // Chat starts only here; OnResume just signals AppOpened and does not start the
            // service again.
            new ChatServiceOptimized().StartService();
            AppHelper.SetAppOpened(true);
        }

        protected override void OnSleep()
        {
            AppHelper.SetAppOpened(false);
            // AppOpened is null until something subscribes, and invoking it then would throw
            // NullReferenceException.
            if (ChatServiceOptimized.AppOpened != null)
                ChatServiceOptimized.AppOpened(this, false);
        }

        protected override void OnResume()
        {
            AppHelper.SetAppOpened(true);
            new CommonUtils().CheckCountryChangeNotificationsAndShow();
            if (ChatServiceOptimized.AppOpened != null)
                ChatServiceOptimized.AppOpened(this, true);
        }
    }
}
