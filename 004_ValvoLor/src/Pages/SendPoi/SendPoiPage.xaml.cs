/*
 * Records a point of interest for the logged driver. The tap handler trims the comment, parses an
 * optional odometer reading and fetches the last known location. It then sends at once, or asks
 * for confirmation first when that fix is dated on an earlier day than today in UTC. SendPoi
 * builds the request from that location plus stored device, driver and vehicle data and posts it.
 * If the reply is null or unsuccessful, it saves the request offline instead. The constructor
 * decides whether the odometer field is editable.
 */
using System;
using System.Threading.Tasks;
using ValvoLor.Helpers;
using MobileApi.Comun;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApi.Traducciones;
using Plugin.Media.Abstractions;
using Plugin.Media;
using ValvoLor.Services;
using MobileApi.SqLite.Repository;
using MobileApi.WS;
using MobileApi.Comun.Enums;
using MobileApi.Comun.BindingModels;
using MobileApi.WS.Models;
using MobileApi.WS.Models.DeviceConfiguration;
using MobileApi.Comun.Models;

namespace ValvoLor.Pages.SendPoi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendPoiPage : NorleliaView
    {
        /// <summary>
        /// Static, so all instances share one value; each constructor overwrites it before any
        /// repository call on this page uses it.
        /// </summary>
        static string DbPath;
        LogContext _context = LogContext.SendPoiPage;
        public SendPoiPage()
        {
            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();
            // This resize mode is set on the whole Android application, not only on this page, so
            // later pages keep it.
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application.UseWindowSoftInputModeAdjust(Xamarin.Forms.Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>(), Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);
            
            BindingContext = new SendPoiBinding();
            loadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;
            
            VehicleModel loggedVehicle = new LogedAccountRepository(DbPath).GetVehicle();
            // The odometer can be typed only when a vehicle is logged and not flagged unknown;
            // otherwise the field is read-only and shown as disabled.
            if (loggedVehicle == null || loggedVehicle.IsUnknown)
            {
                txtOdometer.IsReadOnly = true;
                frmOdometer.Background = ColorUtils.DisabledBackground();
                txtOdometer.Background = ColorUtils.DisabledBackground();
            }
            else
            {
                txtOdometer.IsReadOnly = false;
                frmOdometer.BackgroundColor = Color.White;
                txtOdometer.BackgroundColor = Color.White;
            }
        }

        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(_context);
            base.OnAppearing();
        }



        public override void OnDisappearing()
        {
            loadedLayout.ManualHideKeyboard();
            base.OnDisappearing();
        }

        /// <summary>
        /// Being async void, callers cannot await it: btnSend_Tapped returns at once, and errors
        /// must be caught here because nothing above sees them.
        /// </summary>
        async void SendPoi(string Comment, int? odometer, CustomLocation lastLocation)
        {
            try
            {
                loadedLayout.ManualHideKeyboard();
                loadedLayout.IsVisible = false;
                loadingLayout.IsVisible = true;

                // The stored location info supplies the ids, app version and state; without it
                // nothing is sent and only an error toast appears.
                var dataLocation = new LocationsRepository(DbPath).GetLocationInfo();
                if (dataLocation != null)
                {
                    // The timestamp is the current UTC time, not the fix time in
                    // lastLocation.Hora, and DistanceSinceLast is always 0.
                    OptimicedAddPOIModel sendPOI = new OptimicedAddPOIModel(){
                        Accuracy = lastLocation.Precision,
                        Altitude = lastLocation.Altitud,
                        AppVersion = dataLocation.AppVersion,
                        SpeedAccuracy = lastLocation.PrecisonVelocidad,
                        DistanceSinceLast = 0,
                        IdDevice = dataLocation.IdDevice,
                        IdDriver = dataLocation.IdDriver,
                        IdTrailer = dataLocation.IdTrailer,
                        IdVehicle = dataLocation.IdVehicle,
                        Latitude = lastLocation.Latitud,
                        LocationTimeUTC = DateTime.UtcNow,
                        Longitude = lastLocation.Longitud,
                        ProviderName = lastLocation.Provider.ToString(),
                        Speed = lastLocation.Velocidad,
                        State = dataLocation.State,
                        Description = Comment,
                        Odometer = odometer,
                    };

                    BaseResultModel response = await new MobileApi.WS.MobileApi(DbPath).AddPOI(sendPOI);
                    // A null reply and a reply with Success false both take the offline path; an
                    // exception thrown by AddPOI skips it and goes to the catch below.
                    if (response!=null && response.Success)
                    {
                        CustomNavigation.PopPage();
                        new NotificationService().ShowToast(Translations.poi_saved_success, ToastDuration.Short, ToastType.Toast);
                    }
                    else
                    {
                        // The page closes whether the POI was sent or queued offline; it stays
                        // open only when the offline save also reports false.
                        if (new LocationsRepository(DbPath).SaveOfflinePoi(sendPOI))
                        {
                            CustomNavigation.PopPage();
                            new NotificationService().ShowToast(Translations.poi_offline, ToastDuration.Short, ToastType.Toast);
                        }
                        else
                        {
                            // The error template is filled with an empty detail and trimmed, so no
                            // extra message is appended.
                            new NotificationService().ShowToast(string.Format(Translations.poi_saving_error_f, "").Trim(), ToastDuration.Short, ToastType.Toast);
                        }
                    }
                }
                else
                {
                    new NotificationService().ShowToast(string.Format(Translations.poi_saving_error_f, "").Trim(), ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; no toast tells the user, and the finally block puts the
                // form back.
                new LogRepository(DbPath).SaveLog(LogContext.SendPoiPage, LogType.Error, "Error in SendPoi", ex);
            }
            finally
            {
                // Runs on every path, including after PopPage, so the form is never left hidden
                // behind the loading view.
                loadedLayout.IsVisible = true;
                loadingLayout.IsVisible = false;
            }
        }

        private void btnSend_Tapped(object sender, EventArgs e)
        {
            try
            {
                // A comment made only of spaces trims to empty and counts as missing.
                string Comment = (txtComment.Text ?? string.Empty).Trim();
                int? odometer = null;
                string odometerstring = (txtOdometer.Text ?? string.Empty).Trim();
                int odometerInt = 0;
                // Text that does not parse leaves odometer null: "12345" becomes 12345, but "12
                // 345" or an empty field sends null.
                if (int.TryParse(odometerstring, out odometerInt)){
                    odometer = odometerInt;
                }

                if (Comment.Length > 0){
                    CustomLocation lastLocation = new TrackingService().GetLastKnownLocation();
                    if (lastLocation != null){
                        // For example, a fix dated yesterday takes the warning branch even if it
                        // was taken a few minutes before midnight.
                        if (lastLocation.Hora.Date == DateTime.UtcNow.Date)
                        {
                            SendPoi(Comment, odometer, lastLocation);
                        }
                        else
                        {
                            CustomNavigation.ShowPopUp(new PopUpView(new PopUpPageBinding(){
                                AutoClose = false,
                                ButtonsType = PopUpButtonsType.YesNo,
                                Description = string.Format(Translations.location_date_warning_f, lastLocation.Hora.ToString("dd/MM/yyyy")),
                                Tittle = Translations.location_could_be_obsolete_headear,
                                YesTask = new Task(() =>{
                                    // The task is created unstarted, so SendPoi runs only if the
                                    // popup starts it after the user answers yes; the captured
                                    // comment, odometer and location are the values from this tap.
                                    SendPoi(Comment, odometer, lastLocation);
                                }),
                                PopUpType = PopUpType.Warn
                            }));
                        }
                    }
                    else
                    {
                        // With no known location at all, nothing is sent and no confirmation is
                        // offered.
                        new NotificationService().ShowToast(Translations.last_location_not_avaliable, ToastDuration.Short, ToastType.Toast);
                    }
                }
                else
                {
                    new NotificationService().ShowToast(Translations.comment_required, ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SendPoiPage, LogType.Error, "Error in btnSend_Tapped", ex);
            }
        }
    }
}
