/*
 * Shows the trips that can receive incidences and lets the driver open an uploader page for one of
 * them. The trips come from the web service, queried with the device serial, language and client
 * number read from the local database. The list loads each time the page appears and again on
 * pull-to-refresh. Both paths keep the full trip models in Trips, so a tapped row, which only
 * carries a trip id, can be mapped back to its model.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Models.DeviceConfiguration;
using MobileApi.WS.Models.FleetManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValvoLor.Helpers;
using ValvoLor.Services;

namespace ValvoLor.Pages.Fleet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripIncidencePage : NorleliaView
    {
        /// <summary>
        /// Static, so it is shared by every instance and reassigned by each constructor call.
        /// </summary>
        private static string DbPath;
        private const LogContext _context = LogContext.Report;
        /// <summary>
        /// Replaced only when a fetch succeeds, so after a failed load, taps resolve against the
        /// previously fetched trips.
        /// </summary>
        private List<TripWithIncidencesModel> Trips { get; set; }
        private TravelsHeaderBinding _binding { get; set; }
        public TripIncidencePage()
        {
            DbPath = new DBPathService().GetDBPath();
            this.Trips = new List<TripWithIncidencesModel>();
            this._binding = new TravelsHeaderBinding();
            // Set before InitializeComponent so XAML bindings such as the menu orientation resolve
            // against _binding from the start.
            base.BindingContext = this._binding;
            InitializeComponent();
        }

        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(_context);
            // Async void, so OnAppearing carries on and returns before the trips arrive.
            this.GetTripsWithIncidences();

            base.OnAppearing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // Runs on every size allocation, so rotating the device updates the menu orientation.
            _binding.MenuOrientation = CommonRepository.DeviceOrientation();
            base.OnSizeAllocated(width, height);
        }

        public async void GetTripsWithIncidences()
        {
            // Starts empty, so any failure ends with the list hidden and the no-travels label
            // shown.
            IEnumerable<AddIncidenceToTrip> list = new List<AddIncidenceToTrip>();
            try
            {
                loadedRefreshLayout.IsVisible = false;
                loadingLayout.IsVisible = true;

                CommonRepository commonRepository = new CommonRepository(DbPath);
                GetAvaliableTripsModel model = new GetAvaliableTripsModel()
                {
                    DeviceID = commonRepository.GetSerialNumber(),
                    Language = CommonRepository.GetLenguaje(),
                    Mode = TripSelectionMode.AddTravelIncidence,
                    Numcli = commonRepository.GetNumcli()
                };
                var tripsResult = await new MobileApi.WS.MobileApi(DbPath).GetAvaliableTripsWithIncidences(model);
                if (tripsResult != null && tripsResult.Success)
                {
                    Trips = tripsResult.Trips;
                    list = (from x in tripsResult.Trips select new AddIncidenceToTrip(x)).ToList();
                }
                else
                {
                    // A null result is reported as no connection, while a non-null but
                    // unsuccessful result is reported as a loading error.
                    string textError = tripsResult != null ? Translations.error_loading_trip_incidences_list : Translations.no_internet_connection;
                    new NotificationService().ShowToast(textError);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetTripsWithIncidences", ex);
                list = new List<AddIncidenceToTrip>();
                new NotificationService().ShowToast(Translations.error_loading_trip_incidences_list);
            }
            finally
            {
                // Runs even after an exception, so the loading indicator never stays on screen.
                loadingLayout.IsVisible = false;
                loadedRefreshLayout.IsVisible = true;
            }

            // Applied after the finally block. With zero trips, for example, Count() is 0, the
            // list view is hidden and lblNoTravels is shown.
            tripsListView.ItemsSource = list;
            tripsListView.IsVisible = list.Count() > 0;
            lblNoTravels.IsVisible = list.Count() == 0;
        }

        private void btnAddIncidence_Tapped(object sender, EventArgs e)
        {
            try
            {
                SelectedDriverModel currentDriver = new LogedAccountRepository(DbPath).GetDriver();
                // A driver marked unknown, or one with ID -1, both count as no selection and only
                // raise a toast.
                if (!currentDriver.IsUnknown && currentDriver.ID != -1)
                {
                    var view = sender as View;
                    AddIncidenceToTrip trip = view?.BindingContext as AddIncidenceToTrip;
                    if (trip != null)
                    {
                        // Rows are matched to stored models by comparing ID_DB with TripId. If
                        // nothing matches, the tap does nothing.
                        TripWithIncidencesModel tripD = Trips.FirstOrDefault(x => x.ID_DB == trip.TripId);
                        if (tripD != null)
                        {
                            CustomNavigation.PushPage(new FleetUploaderPage(tripD));
                        }
                    }
                }
                else
                {
                    new NotificationService().ShowToast(Translations.driver_not_selected);
                }
            }
            catch (Exception ex)
            {
                // Failures here are only logged, and the user sees no message.
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnAddIncidence_Tapped", ex);
            }
        }

        #region Refresh Layout
        private void loadedRefreshLayout_Refreshing(object sender, EventArgs e)
        {
            RefreshLayout();
        }

        /// <summary>
        /// Unlike GetTripsWithIncidences, it keeps the loaded layout visible and uses the refresh
        /// spinner. An unsuccessful or null result clears the shown list, but Trips keeps its
        /// earlier contents.
        /// </summary>
        private async void RefreshLayout()
        {
            IEnumerable<AddIncidenceToTrip> list = new List<AddIncidenceToTrip>();
            loadedRefreshLayout.IsRefreshing = true;
            try
            {
                CommonRepository commonRepository = new CommonRepository(DbPath);
                GetAvaliableTripsModel model = new GetAvaliableTripsModel()
                {
                    DeviceID = commonRepository.GetSerialNumber(),
                    Language = CommonRepository.GetLenguaje(),
                    Mode = TripSelectionMode.AddTravelIncidence,
                    Numcli = commonRepository.GetNumcli()
                };
                var tripsResult = await new MobileApi.WS.MobileApi(DbPath).GetAvaliableTripsWithIncidences(model);
                if (tripsResult != null && tripsResult.Success)
                {
                    Trips = tripsResult.Trips;
                    list = (from x in tripsResult.Trips select new AddIncidenceToTrip(x)).ToList();
                }
                else
                {
                    new NotificationService().ShowToast(Translations.error_loading_trip_incidences_list);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in RefreshLayout", ex);
                // On an exception, the rows already shown are kept instead of emptying the list.
                list = (tripsListView.ItemsSource as IEnumerable<AddIncidenceToTrip>) ?? new List<AddIncidenceToTrip>();
                new NotificationService().ShowToast(Translations.error_loading_trip_incidences_list);
            }
            finally
            {
                tripsListView.ItemsSource = list;
                tripsListView.IsVisible = list.Count() > 0;
                lblNoTravels.IsVisible = list.Count() == 0;
                // Clears the pull-to-refresh spinner last, after the list and label visibility are
                // updated.
                loadedRefreshLayout.IsRefreshing = false;
            }
        }
        #endregion
    }
}
