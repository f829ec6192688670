/*
 * Hosts the Xamarin.Forms app as the launcher activity and bridges Android callbacks to it.
 * OnCreate initializes the platform libraries, installs crash handlers and debug log forwarding,
 * then loads App with either a normal start or the notification that launched it. Later
 * notification taps arrive through OnNewIntent. Static helpers reach the live activity through
 * _Instance to request permissions or to finish it. The permission callback can chain a
 * background-location request, update tracking state and offer the overlay permission. Most
 * callbacks catch exceptions and save them to the log repository instead of rethrowing.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using MobileApi.WS;
using MobileApi.WS.Models.FileDownlod;
using Rg.Plugins.Popup;
using ValvoLor.Droid.Services;
using ValvoLor.Pages.Home;
using ValvoLor.Pages.Login;
using ValvoLor.Services;
using ValvoLor.Utils;
using Xamarin.Forms;
using Xamarin.Essentials;

using AndroidApplication = Android.App.Application;
using AndroidPlatform = Xamarin.Essentials.Platform;
using DBPathService = ValvoLor.Droid.Services.DBPathService;
using NotificationService = ValvoLor.Droid.Services.NotificationService;
using SharedActionsService = ValvoLor.Droid.Services.SharedActionsService;
using TrackingService = ValvoLor.Droid.Services.TrackingService;

using AndroidX.Core.Content;
using Xamarin.Forms.Platform.Android;

namespace ValvoLor.Droid
{
    [Activity(Label = "BelteRia", Icon = "@mipmap/ic_launcher", NoHistory = false, RoundIcon = "@mipmap/rounded_launcher", Theme = "@style/MainTheme", LaunchMode = Android.Content.PM.LaunchMode.SingleInstance, MainLauncher = true, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    [MetaData("android.hardware.usb.action.USB_DEVICE_ATTACHED", Resource = "@xml/device_filter")]

    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Log context used by the static helpers' error entries; nothing here reassigns it.
        /// </summary>
        private static LogContext _context = LogContext.Login;

        /// <summary>
        /// Stays null until the first OnCreate in the process, so a recreated activity can tell
        /// that it is not the first start.
        /// </summary>
        private static object _App;
        /// <summary>
        /// Keeps the managed exception subscriptions to one set per process even when OnCreate runs
        /// again.
        /// </summary>
        private static bool _errorHandlersCreated;
        public static string DbPath => new DBPathService().GetDataBasePath();

        /// <summary>
        /// Casts whatever activity Essentials tracks as current. It is null when none is tracked,
        /// and the cast throws when another activity type is current; the callers' catch blocks
        /// absorb that exception.
        /// </summary>
        public static MainActivity _Instance
        {
            get
            {
                MainActivity instance = (MainActivity)AndroidPlatform.CurrentActivity;

                return instance;
            }
        }


        protected override void OnCreate(Bundle savedInstanceState)
        {
            // True only on the first OnCreate of the process; for example, it is false when the
            // activity is destroyed and recreated while statics survive. The value is handed to
            // App through StartApp.
            bool sendStartLocation = _App == null;
            _App = true;

            base.OnCreate(savedInstanceState);

            FormsAppCompatActivity.TabLayoutResource = ValvoLor.Droid.Resource.Layout.Tabbar;
            FormsAppCompatActivity.ToolbarResource = ValvoLor.Droid.Resource.Layout.Toolbar;

            AndroidPlatform.Init(this, savedInstanceState);
            Rg.Plugins.Popup.Popup.Init(this);

            var DbPath = new DBPathService().GetDataBasePath();


            // Flags take effect only when set before Forms.Init, which enables the experimental
            // brush API.
            Forms.SetFlags("Brush_Experimental");



            Forms.Init(this, savedInstanceState);

            FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true);

            // Handlers go in after Forms.Init and before the app loads, so a crash during App
            // construction is already recorded.
            CreateErrorHandlers();

            this.Window.SetStatusBarColor(Android.Graphics.Color.Black);

            StartApp(sendStartLocation);
        }


        protected override void OnRestart()
        {
            base.OnRestart();

            // Returning to the foreground with location switched on clears the location-state
            // notification.
            if (TrackingServiceOptimiced.GetInstance().IsLocationEnabled())
            {
                new NotificationService().DeleteNotification(NotificationIds.LocationState);
            }
        }

        protected override void OnDestroy()
        {
            // Clears every app notification id used here and detaches the log forwarder added in
            // CreateErrorHandlers, so a destroyed activity stops receiving log lines.
            new NotificationService().DeleteNotification(NotificationIds.StartState);
            new NotificationService().DeleteNotification(NotificationIds.LocationState);
            new NotificationService().DeleteNotification(NotificationIds.FTPState);
            new NotificationService().DeleteNotification(NotificationIds.AuthState);
            new NotificationService().DeleteNotification(NotificationIds.BelteRiaState);
            LogRepository.LogEventHandler -= ShowDebugLog;
            base.OnDestroy();
        }



        /// <summary>
        /// With SingleInstance launch mode, a notification tap while the activity exists is
        /// delivered here rather than to OnCreate. A value of -1 means the intent carries no
        /// notification id.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            int notification_action = intent.GetIntExtra(NotificationIntentsIds.AndroidNotificationsExtra.ToString(), -1);
            if (notification_action != -1)
            {
                NotificationIds notification_id = (NotificationIds)notification_action;

                AppHelper.NotificationTapped(notification_id);
            }
        }




        private void CreateErrorHandlers()
        {
            try
            {
                // The managed hooks cover AppDomain, unobserved task and Android-raised
                // exceptions, and each forwards only the exception text to the static handler.
                if (!_errorHandlersCreated)
                {
                    _errorHandlersCreated = true;
                    AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler((sender, e) => CustomExceptionHandler.UncaughtException(e.ExceptionObject.ToString()));
                    TaskScheduler.UnobservedTaskException += new EventHandler<UnobservedTaskExceptionEventArgs>((sender, e) => CustomExceptionHandler.UncaughtException(e.Exception.ToString()));
                    AndroidEnvironment.UnhandledExceptionRaiser += new EventHandler<RaiseThrowableEventArgs>((sender, e) => CustomExceptionHandler.UncaughtException(e.Exception.ToString()));
                }
                // The Java default handler and the log subscription are set on every call, outside
                // the once-per-process guard; OnDestroy removes the subscription again.
                Java.Lang.Thread.DefaultUncaughtExceptionHandler = new CustomExceptionHandler();

                LogRepository.LogEventHandler += ShowDebugLog; // for logging debug

            }
            catch (Exception e)
            {
                new LogRepository(AppHelper.DbPath).SaveLog(MainActivity._context, LogType.Error, "Error in CreateErrorHandlers", e);
            }
        }
        /// <summary>
        /// Mirrors each repository log line to logcat; failures are swallowed so that logging
        /// cannot crash the app.
        /// </summary>
        private void ShowDebugLog(object sender, string logLine)
        {
            try
            {
                Android.Util.Log.Info("com.belteria", logLine);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Picks the App constructor from the launch intent. Without a notification extra, the
        /// normal start runs. With one, a NotificationAction of 2005 loads SendLocations; otherwise
        /// the notification id extra is cast to NotificationIds.
        /// </summary>
        private void StartApp(bool sendStartLocation)
        {
            if (!this.IsNotificationStart())
            {
                LoadApplication(new App(sendStartLocation));
                return;
            }
            else
            {
                int notification_action = this.Intent.GetIntExtra(NotificationIntentsIds.NotificationAction.ToString(), -1);
                if ((notification_action != -1) && (notification_action == 2005))
                {
                    LoadApplication(new App(NotificationIds.SendLocations));
                }
                else
                {
                    int notification_id = this.Intent.GetIntExtra(NotificationIntentsIds.AndroidNotificationsExtra.ToString(), -1);
                    LoadApplication(new App((NotificationIds)notification_id));
                }
            }
        }



        /// <summary>
        /// Navigation pops the Forms page itself and base is not called, so Android's default back
        /// handling does not run.
        /// </summary>
        public override void OnBackPressed()
        {
            CustomNavigation.PopPage();
        }

        public override void OnLowMemory()
        {
            base.OnLowMemory();

            // Only records the warning; nothing is released here.
            new LogRepository(AppHelper.DbPath).SaveLog(AppHelper.LastContext, LogType.Info, "Low memory warning");

        }


        /// <summary>
        /// A start counts as notification-driven when the extra is present, because -1 is the
        /// fallback for a missing value.
        /// </summary>
        private bool IsNotificationStart()
        {
            int notification_id = this.Intent.GetIntExtra(NotificationIntentsIds.AndroidNotificationsExtra.ToString(), -1);
            return (notification_id != -1);
        }




        /// <summary>
        /// The request id comes back in OnRequestPermissionsResult, where AccessFineLocation can
        /// trigger the follow-up background request.
        /// </summary>
        public static void AskPermissions(string[] permissions, AndroidRequestIds androidRequestIds = AndroidRequestIds.AccessFineLocation)
        {
            try
            {
                _Instance.RequestPermissions(permissions, (int)androidRequestIds);
            }
            catch (Exception e)
            {
                new LogRepository(new DBPathService().GetDataBasePath()).SaveLog(MainActivity._context, LogType.Error, "Error in AskPermissions", e);
            }
        }



        /// <summary>
        /// Single-permission wrapper that builds a one-element array for the array overload.
        /// </summary>
        public static void AskPermissions(string permissions, AndroidRequestIds androidRequestIds = AndroidRequestIds.AccessFineLocation)
        {
            try
            {
                MainActivity.AskPermissions(new string[] { permissions }, androidRequestIds);
            }
            catch (Exception e)
            {
                new LogRepository(new DBPathService().GetDataBasePath()).SaveLog(MainActivity._context, LogType.Error, "Error in AskPermissions", e);
            }
        }


        /// <summary>
        /// The result is the negation of ShouldShowRequestPermissionRationale, so it is true
        /// whenever the system does not suggest a rationale. Any failure, such as no current
        /// MainActivity, yields false.
        /// </summary>
        public static bool HasPermission(string permission)
        {
            bool result;
            try
            {
                result = !_Instance.ShouldShowRequestPermissionRationale(permission);

            }
            catch (Exception e)
            {
                new LogRepository(new DBPathService().GetDataBasePath()).SaveLog(MainActivity._context, LogType.Error, "Error in HasPermission", e);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// The notification runtime permission exists from API 33. The request is made only when
        /// the system reports that a rationale should be shown.
        /// </summary>
        public static void VerifyNotificatonPermissions()
        {
            try
            {
                if ((int)Android.OS.Build.VERSION.SdkInt >= 33)
                {
                    if (_Instance.ShouldShowRequestPermissionRationale(Android.Manifest.Permission.PostNotifications))
                    {
                        _Instance.RequestPermissions(new string[] { Android.Manifest.Permission.PostNotifications }, (int)AndroidRequestIds.NotificationPermission);
                    }
                }
            }
            catch (Exception e)
            {
                new LogRepository(new DBPathService().GetDataBasePath()).SaveLog(MainActivity._context, LogType.Error, "Error in VerifyNotificatonPermissions", e);
            }
        }


        /// <summary>
        /// Below API 29 the answer is true. From API 29 it follows
        /// ShouldShowRequestPermissionRationale, and errors also fall back to true.
        /// </summary>
        public static bool CanAskPermissions(string permission)
        {
            bool result = true;
            try
            {
                if ((int)Android.OS.Build.VERSION.SdkInt >= 29)
                {
                    result = _Instance.ShouldShowRequestPermissionRationale(permission);
                }
            }
            catch (Exception e)
            {
                result = true;
                new LogRepository(new DBPathService().GetDataBasePath()).SaveLog(MainActivity._context, LogType.Error, "Error in AskPermissions", e);
            }

            return result;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            try
            {
                AndroidRequestIds androidrequestid = (AndroidRequestIds)requestCode;

                // Cleared when a background-location request is issued, so the overlay prompt
                // further down is skipped for this callback.
                bool resature = true;
                // On API 29 and later, background location is requested separately after
                // foreground access. That request fires only for the fine-location result, when
                // location settings need not be opened and the foreground permissions are held.
                if ((androidrequestid == AndroidRequestIds.AccessFineLocation) && (!new SharedActionsService().HasToOppenLocationSettings()))
                {
                    if (new SharedActionsService().HasLocationPermissionsExceptBackground())
                    {
                        if ((int)Android.OS.Build.VERSION.SdkInt >= 29)
                        {
                            AskPermissions(new string[] { Android.Manifest.Permission.AccessBackgroundLocation }, AndroidRequestIds.AccessBackgroundLocation); // ACCESS_BACKGROUND_LOCATION
                            resature = false;
                        }
                    }
                }

                //checking locations
                if (new TrackingService().IsLocationEnabled() && IsLogged())
                {
                    // Once location is on and a device account is logged in, tracking is told that
                    // location became available, and the main menu's visible tracking indicator is
                    // hidden.
                    new TrackingService().LocationEnabledChanged(true);

                    if (MainMenuPage.pageBinding != null && MainMenuPage.pageBinding.Tracking != null && MainMenuPage.pageBinding.Tracking.Visible == true)
                    {
                        MainMenuPage.pageBinding.Tracking.Visible = false;
                    }
                }

                //overlay dialog request
                if (resature == true)
                {
                    // The overlay permission is offered only while the login page is showing, for
                    // example not from the main menu after login.
                    if (!new SharedActionsService().HasOverlayPermissions())
                    {
                        if (CustomNavigation.GetActualPage().GetType() == typeof(LoginPage))
                        {
                            new CommonUtils().ShowOverlayPermissionPopUp();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(MainActivity._context, LogType.Error, "Error in OnRequestPermissionsResult", e);
            }
        }

        /// <summary>
        /// Any repository failure counts as not logged in.
        /// </summary>
        private bool IsLogged()
        {
            bool salida = false;
            try
            {
                salida = new LogedAccountRepository(AppHelper.DbPath).DeviceIsLoged();
            }
            catch (Exception)
            {
                salida=false;
            }

            return salida;
            
        }


        /// <summary>
        /// Finishes the tracked activity if there is one; a cast failure inside _Instance lands in
        /// the catch and is logged.
        /// </summary>
        public static void CloseApp()
        {
            try
            {
                if (_Instance != null)
                {
                    _Instance.Finish();
                }
            }
            catch (Exception e)
            {
                new LogRepository(new DBPathService().GetDataBasePath()).SaveLog(MainActivity._context, LogType.Error, "Error in CloseApp", e);
            }

        }




    }
}
