/*
 * Shows device details, the logged-in account and the last GSM and GPS location dates, and keeps
 * those dates current through a static TrackingService event. The constructor reads everything
 * from the SQLite database at the path given by DBPathService and keeps that path in a static
 * field, which every handler reuses for repositories and error logging. Repeated taps on certain
 * rows act as hidden triggers: ten on the serial number open a system details page, ten on the
 * version send the log, ten on the driver identifier upload a JSON dump of all tables, and twenty
 * on the last GPS date restart tracking. While a trigger's work runs, the loading layout is shown
 * in place of the loaded layout.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using System;
using System.Threading;
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Traducciones = MobileApi.Traducciones;

namespace ValvoLor.Pages.Config
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShowDeviceInfo : NorleliaView
    {
        /// <summary>
        /// Static, so it is shared by all instances, and each new page overwrites it with the path
        /// returned at construction.
        /// </summary>
        static string DbPath;
        const LogContext _context = LogContext.ShowDeviceInfo;

        /// <summary>
        /// One counter per hidden-trigger row. They count independently, so taps on one row never
        /// reset another, and OnAppearing sets all four back to zero so taps do not carry over
        /// between visits.
        /// </summary>
        int NumberOfTaps, NumberOfLogTaps, NumberOfIdentifierTaps, NumberOfGpsTaps;
        ShowDeviceInfoBinding _binding;

        public ShowDeviceInfo()
        {
            DbPath = new DBPathService().GetDBPath();
            var deviceInfo = new DeviceRepository(DbPath).GetDeviceInfo();
            var Conection = new LogedAccountRepository(DbPath).GetLoggedAccount();
            var lastLocations = new TrackingService().GetLastLocationDates();

            _binding = new ShowDeviceInfoBinding(deviceInfo, Conection, lastLocations.GsmLastLocation, lastLocations.GpsLastLocation);

            // The binding is assigned before InitializeComponent, so the XAML bindings find it
            // already in place when they are created.
            BindingContext = _binding;

            InitializeComponent();

            // The event is static, so while subscribed it holds a reference to this page;
            // OnDisappearing detaches it.
            TrackingService.LastLocationDatesHandler += LastLocationDatesChanged;

            loadingLayot.IsVisible = false;
            loadedLayout.IsVisible = true;
        }

        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(LogContext.ShowDeviceInfo);
            // Removing first and then adding keeps exactly one subscription. The constructor has
            // already subscribed, and removing a delegate that is not in the list does nothing.
            TrackingService.LastLocationDatesHandler -= LastLocationDatesChanged;
            TrackingService.LastLocationDatesHandler += LastLocationDatesChanged;
            NumberOfTaps = NumberOfLogTaps = NumberOfIdentifierTaps = NumberOfGpsTaps = 0;
            loadingLayot.IsVisible = false;
            loadedLayout.IsVisible = true;
            base.OnAppearing();
        }

        public override void OnDisappearing()
        {
            TrackingService.LastLocationDatesHandler -= LastLocationDatesChanged;
            base.OnDisappearing();
        }

        /// <summary>
        /// Forwards new GSM and GPS dates to the binding. A null argument or a missing binding is
        /// ignored, and any exception is logged, not rethrown.
        /// </summary>
        void LastLocationDatesChanged(object sender, LastLocationsDates e)
        {
            try
            {
                if (e != null && _binding != null)
                {
                    _binding.LastLocationDatesChanged(e.GsmLastLocation, e.GpsLastLocation);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.ShowDeviceInfo, LogType.Error, "Error in LastLocationDatesChanged", ex);
            }
        }

        void btnEdit_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                var view = sender as View;

                // Only the nickname row reacts. The repository decides whether changing the alias
                // is allowed, and if it is not, a short toast is shown instead of the popup.
                if (view?.BindingContext is DeviceInfoModel info && info.Id == DeviceConfigEnum.NickName)
                {
                    var aliasEnabled = new DeviceSettingsRepository(DbPath).ChangeAliasEnabled();

                    if (aliasEnabled)
                    {
                        var popUp = new ChangeAliasPopUp();
                        // The popup reports the new name through this event, and AliasNameChanged
                        // copies it into the binding.
                        popUp.NameChangedHandler += AliasNameChanged;
                        CustomNavigation.ShowPopUp(popUp);
                    }
                    else
                    {
                        new NotificationService().ShowToast(Traducciones.Translations.saving_alias_error, ToastDuration.Short, ToastType.Toast);
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.ShowDeviceInfo, LogType.Error, "Error in btnEdit_Tapped", ex);
            }
        }

        void AliasNameChanged(object sender, string alias)
        {
            try
            {
                if (_binding != null)
                {
                    _binding.ChangeAlias(alias);
                }

                // Only the loading layout is hidden here, and the visibility of the loaded layout
                // is left as it was.
                loadingLayot.IsVisible = false;
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.ShowDeviceInfo, LogType.Error, "Error in LoadPageBinding", ex);
            }
        }

        void btnCell_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                var view = sender as View;

                if (view?.BindingContext is DeviceInfoModel info)
                {
                    switch (info.Id)
                    {
                        case DeviceConfigEnum.SerialNumber:
                            NumberOfTaps++;
                            // On the tenth tap, the counter goes back to 0 and the loading layout
                            // replaces the content, so ten more taps are needed to trigger again.
                            if (NumberOfTaps >= 10)
                            {
                                NumberOfTaps = 0;
                                loadingLayot.IsVisible = true;
                                loadedLayout.IsVisible = false;
                                // The push runs on a separate thread after a 500 ms pause, so this
                                // handler returns at once. The layouts stay swapped until
                                // OnAppearing resets them.
                                new Thread(() =>
                                {
                                    Thread.Sleep(500);
                                    CustomNavigation.PushPage(new SystemDetailsPage());
                                }).Start();
                            }
                            break;
                        case DeviceConfigEnum.Version:
                            NumberOfLogTaps++;
                            if (NumberOfLogTaps >= 10)
                            {
                                NumberOfLogTaps = 0;
                                loadingLayot.IsVisible = true;
                                loadedLayout.IsVisible = false;
                                // SendLog is async void, so this call returns at its first await,
                                // and SendLog restores the layouts itself.
                                SendLog();
                            }
                            break;
                        case DeviceConfigEnum.DriverIdentificador:
                            NumberOfIdentifierTaps++;
                            if (NumberOfIdentifierTaps >= 10)
                            {
                                NumberOfIdentifierTaps = 0;
                                loadingLayot.IsVisible = true;
                                loadedLayout.IsVisible = false;
                                SendDataBaseState();
                            }
                            break;
                        case DeviceConfigEnum.LastGpsDate:
                            NumberOfGpsTaps++;
                            // The tracking restart needs twenty taps and does not swap layouts. It
                            // shows a toast, writes an info log entry and then calls
                            // SettingsChanged on a new TrackingService.
                            if (NumberOfGpsTaps >= 20)
                            {
                                NumberOfGpsTaps = 0;
                                new NotificationService().ShowToast(Traducciones.Translations.reiniciando_traking, ToastDuration.Short, ToastType.Toast);
                                new LogRepository(DbPath).SaveLog(LogContext.ShowDeviceInfo, LogType.Info, "User restarted tracking listeners");
                                new TrackingService().SettingsChanged();
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.ShowDeviceInfo, LogType.Error, "Error in btnCell_Tapped", ex);
            }
        }

        void lblPrivacyLink_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // The task from OpenAsync is not awaited, so only exceptions thrown before it
                // returns reach this catch.
                Launcher.OpenAsync("https://www.fleetapp.example/pages/avisolegal/AppPrivacyPolicy.aspx");
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.ShowDeviceInfo, LogType.Error, "Error in lblPrivacyLink_Tapped", ex);
            }
        }

        /// <summary>
        /// Both the success path and the failure path hide the loading layout, show the content
        /// again and show a toast. The bool result picks between the sent text and the failed text.
        /// </summary>
        async void SendLog()
        {
            try
            {
                var result = await new Utils.CommonUtils().SendLog();

                loadingLayot.IsVisible = false;
                loadedLayout.IsVisible = true;

                new NotificationService().ShowToast(result ? Traducciones.Translations.log_sent : Traducciones.Translations.log_sending_failed, ToastDuration.Short, ToastType.Toast);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.ShowDeviceInfo, LogType.Error, "Error in SendLog", ex);
                loadingLayot.IsVisible = false;
                loadedLayout.IsVisible = true;
                new NotificationService().ShowToast(Traducciones.Translations.log_sending_failed, ToastDuration.Short, ToastType.Toast);
            }
        }

        async void SendDataBaseState()
        {
            try
            {
                var commonRep = new CommonRepository(DbPath);
                // The request carries the whole database as JSON, with the serial number as
                // DeviceID and the current language.
                var model = new MobileApi.WS.Models.BaseRequestStateModel
                {
                    Content = new MobileApi.SqLite.AllSqLiteTables(DbPath).GetJson(),
                    DeviceID = commonRep.GetSerialNumber(),
                    Language = CommonRepository.GetLenguaje()
                };

                var result = await new MobileApi.WS.MobileApi(DbPath).SendDataBaseState(model);

                loadingLayot.IsVisible = false;
                loadedLayout.IsVisible = true;

                // Success needs a non-null result with Success set. This reuses the same toast
                // texts as the log upload.
                new NotificationService().ShowToast(result != null && result.Success ? Traducciones.Translations.log_sent : Traducciones.Translations.log_sending_failed, ToastDuration.Short, ToastType.Toast);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.ShowDeviceInfo, LogType.Error, "Error in SendDataBaseState", ex);
                loadingLayot.IsVisible = false;
                loadedLayout.IsVisible = true;
                new NotificationService().ShowToast(Traducciones.Translations.log_sending_failed, ToastDuration.Short, ToastType.Toast);
            }
        }
    }
}
