/*
 * Shows a read-only list of device and service settings, plus two rows that act when tapped: one
 * opens the log page and one uploads offline data. The constructor fills the list at once from
 * local settings with an empty API version. ThreadBinding then fetches the service version in the
 * background and rebuilds the whole list with it. Taps are routed by each row's Id, which comes
 * from ItemEnum. Repositories and the web client are created on demand from the shared database
 * path, and errors go to the local log under the connection context.
 */
using System;
using System.Collections.Generic;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Models;
using ValvoLor.Services;
using ValvoLor.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Config
{  
    /// <summary>
    /// System Details Activity
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SystemDetailsPage : NorleliaView
    {
        #region Properties Defitions
        /// <summary>
        /// Static, so every instance of the page shares it. The constructor reassigns it before
        /// anything reads it, and all repositories and API clients below are built from this path.
        /// </summary>
        private static string DbPath;
        /// <summary>
        /// Every log entry written by this page is filed under this context.
        /// </summary>
        private const LogContext _context = LogContext.Connection;
        /// <summary>
        /// The values are stored as each row's Id and compared in
        /// SystemDetailsListView_ItemSelected. NoAction marks rows that only show information and
        /// ignore taps.
        /// </summary>
        private enum ItemEnum
        {
            NoAction = -1, ShowLog = 1, SendPendingLocations = 2
        }
        #endregion

        /// <summary>
        /// System Details Activity
        /// </summary>
        public SystemDetailsPage()
        {
            // Must run before BidListView and ThreadBinding, because both open repositories with
            // this path.
            DbPath = new DBPathService().GetDBPath();

            InitializeComponent();

            // Fills the list right away so the page is not empty while the version request is
            // pending. At this point the API version row is blank.
            BidListView();
            // Not awaited, so the constructor returns while the version request runs. The list is
            // rebuilt when the request completes.
            ThreadBinding();
        }

        /// <summary>
        /// On appearing override
        /// </summary>
        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(_context);
            base.OnAppearing();
        }

        /// <summary>
        /// ThreadBinding
        /// </summary>
        public async void ThreadBinding()
        {
            // As an async void method, its failures can't be observed by the caller. Any exception
            // from the request or the rebuild is therefore caught and logged here, and the first
            // list stays on screen.
            try
            {
                //-- Service Version
                string serviceVersion = string.Empty;
                var result = await new MobileApi.WS.MobileApi(DbPath).GetServiceVersion();
                // A null result leaves the version empty, so the API version row shows blank
                // instead of failing.
                if (result != null)
                {
                    serviceVersion = result.Version;
                }
                BidListView(serviceVersion);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ThreadBinding", ex);
            }
        }

        /// <summary>
        /// Gets the binding listview of the activity
        /// </summary>
        private void BidListView(string serviceVersion = null)
        {
            // Built locally and handed to the list view only at the end, so a half-built list is
            // never shown.
            var mAdapter = new List<WebServiceListViewModel>();
            try
            {
                // When no settings are stored, a default DeviceSettings is used, so each row still
                // shows its property's default value.
                var deviceSettings = new DeviceSettingsRepository(DbPath).GetDeviceSettings() ?? new DeviceSettings();

                mAdapter.Add(new WebServiceListViewModel((int)ItemEnum.NoAction, "Web services address", "https://www.fleetportal.example/Service2/api"));
                mAdapter.Add(new WebServiceListViewModel((int)ItemEnum.NoAction, "Tracking enabled", new TrackingService().IsLocationEnabled().ToString()));
                mAdapter.Add(new WebServiceListViewModel((int)ItemEnum.NoAction, "Tracking frequency", deviceSettings.GpsFrequency.ToString()));
                mAdapter.Add(new WebServiceListViewModel((int)ItemEnum.NoAction, "POI adding enabled", deviceSettings.POIEnabled.ToString()));
                mAdapter.Add(new WebServiceListViewModel((int)ItemEnum.NoAction, "Digital Files Upload Enabled", deviceSettings.DocumentsUploaderEnabled.ToString()));
                mAdapter.Add(new WebServiceListViewModel((int)ItemEnum.NoAction, "Send picture Enabled", deviceSettings.DocumentsUploaderEnabled.ToString()));
                mAdapter.Add(new WebServiceListViewModel((int)ItemEnum.NoAction, "Use wifi only for Digital files", deviceSettings.UseWifiOnlyForTachoFiles.ToString()));
                mAdapter.Add(new WebServiceListViewModel((int)ItemEnum.NoAction, "Use wifi only for Pictures", deviceSettings.UseWifiOnlyForDocumentsFiles.ToString()));
                mAdapter.Add(new WebServiceListViewModel((int)ItemEnum.NoAction, "Able to send pictures", deviceSettings.UseWifiOnly.ToString()));
                // This row and the next carry the Ids that SystemDetailsListView_ItemSelected acts
                // on. Their value text is left empty.
                mAdapter.Add(new WebServiceListViewModel((int)ItemEnum.ShowLog, "Show Log", string.Empty));
                mAdapter.Add(new WebServiceListViewModel((int)ItemEnum.SendPendingLocations, "Send pending offline locations", string.Empty));
                // Null, as on the first call from the constructor, is shown as an empty value.
                mAdapter.Add(new WebServiceListViewModel((int)ItemEnum.NoAction, "API version", serviceVersion ?? string.Empty));
            }
            catch (Exception ex)
            {
                // On any failure the partly filled list is thrown away, so the view is set to an
                // empty list rather than showing only some rows.
                mAdapter = new List<WebServiceListViewModel>();
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in BidListView", ex);
            }
            //--Invoke UI
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Runs on the main thread because UI properties must be set there, whichever
                // thread called BidListView.
                SystemDetailsListView.ItemsSource = mAdapter;
            });
        }

        private void SystemDetailsListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Casts the selection straight to the row model; its Id decides the action.
            var item = (WebServiceListViewModel)e.SelectedItem;
            if (item.Id == (int)ItemEnum.NoAction) return;
            if (item.Id == (int)ItemEnum.ShowLog)
            {
                // Opens the log page and returns, so no other branch runs.
                CustomNavigation.PushPage(new LogPage());
                return;
            }
            if (item.Id == (int)ItemEnum.SendPendingLocations)
            {
                SendPendingLocations();
            }
        }

        private async void SendPendingLocations()
        {
            // One repository instance serves both the locations pass and the POI pass below.
            var repo = new LocationsRepository(DbPath);
            //--Locations
            var offlinelocations = repo.GetOfflineLocations();
            // Skips the network call when nothing is pending.
            if (offlinelocations.Count > 0)
            {
                BaseResultModel result = await new MobileApi.WS.MobileApi(DbPath).SaveLocationList(offlinelocations);
                // A null or unsuccessful response leaves the pending rows in the store and shows
                // no message.
                if (result != null && result.Success)
                {
                    // Deletes as many rows as were sent, using the count read before the upload.
                    // For example, if 5 locations were sent, DeleteOfflineLocations(5) is called.
                    var issuccess = repo.DeleteOfflineLocations(offlinelocations.Count);
                    if (issuccess)
                    {//Save log
                        new LogRepository(DbPath).SaveLog(_context, LogType.Info, $"{offlinelocations.Count} ofline locations send succsesfully");
                        new NotificationService().ShowToast(string.Format(Translations.locations_offline_ok, offlinelocations.Count), ToastDuration.Short, ToastType.Toast);
                    }
                    else
                    {//Save log
                        new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"{offlinelocations.Count} ofline locations send but not deleted");
                        new NotificationService().ShowToast(string.Format(Translations.locations_offline_error, offlinelocations.Count), ToastDuration.Short, ToastType.Toast);
                    }
                }
            }
            //--Pois
            var offlinePois = repo.GetOfflinePois();
            // POIs are handled after locations with the same send, delete, log and toast steps. An
            // unsuccessful location result does not stop this pass.
            if (offlinePois.Count > 0)
            {
                BaseResultModel result = await new MobileApi.WS.MobileApi(DbPath).SavePoiList(offlinePois);
                if (result != null && result.Success)
                {
                    var issuccess = repo.DeleteOfflinePois(offlinePois.Count);
                    if (issuccess)
                    {//Save log
                        new LogRepository(DbPath).SaveLog(_context, LogType.Info, $"{offlinePois.Count} ofline pois send succsesfully");
                        new NotificationService().ShowToast(string.Format(Translations.locations_offline_ok, offlinePois.Count), ToastDuration.Short, ToastType.Toast);
                    }
                    else
                    {//Save log
                        new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"{offlinePois.Count} ofline pois send but not deleted");
                        new NotificationService().ShowToast(string.Format(Translations.locations_offline_error, offlinePois.Count), ToastDuration.Short, ToastType.Toast);
                    }
                }
            }
        }
    }
}
