/*
 * Shows the trips available to the logged-in account on this device, fetched from the mobile web
 * service in a mode chosen by the page type, and lets the user open cargo details or info popups
 * from the list rows. The constructor resolves the database path and sets up the list template.
 * Each appearance validates the token and starts LoadCargos, and pull-to-refresh runs
 * RefreshLayout. Both of these call GetTripsListModel, store the raw trips in the shared `trips`
 * field and map them into ViajesListViewModel rows. CargoItem_Tapped later resolves a tapped row
 * back to its TripModel through that field. The other tap handlers read values from the tapped
 * view's BindingContext, and every tap handler logs and swallows its own exceptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApi;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.Traducciones;
using MobileApi.WS.Models;
using MobileApi.WS.Models.FleetManagement;
using Newtonsoft.Json;
using ValvoLor.Helpers;
using ValvoLor.Services;
using DeviceType = MobileApi.Comun.Enums.DeviceType;

namespace ValvoLor.Pages.Fleet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelsPage : NorleliaView
    {
        /// <summary>
        /// Resolved once in the constructor and passed to every repository and to the web service
        /// client used by this page.
        /// </summary>
        private string DbPath;
        /// <summary>
        /// Tag attached to every log entry this page writes through LogRepository.SaveLog.
        /// </summary>
        private const LogContext _context = LogContext.TravelsPage;
        /// <summary>
        /// Chooses the service selection mode: DeclareCargoLoad maps to DeclareLoadLoaded and any
        /// other value to UnLoaded. It is also handed on to CargoDetailsPage.
        /// </summary>
        private TravelsPageType _PageType;
        /// <summary>
        /// Raw trips from the last successful load, used only to look up tapped cargo rows. It
        /// starts empty, so taps before the first load find nothing. A failed load leaves it
        /// unchanged even though the list view is emptied.
        /// </summary>
        private List<TripModel> trips;
        /// <summary>
        /// Header binding object whose MenuOrientation is updated whenever the page is resized.
        /// </summary>
        private TravelsHeaderBinding _binding;

        public TravelsPage(TravelsPageType pageType)
        {
            DbPath = new DBPathService().GetDBPath();
            _PageType = pageType;

            // Assigned before InitializeComponent, so bindings declared in the XAML attach to this
            // object when the page is built.
            _binding = new TravelsHeaderBinding();
            BindingContext = _binding;

            InitializeComponent();
            // Rows are built by CreateTravelCell, and the tap handlers below depend on the
            // BindingContext types of views inside these cells.
            tripsListView.ItemTemplate = new DataTemplate(CreateTravelCell);

            trips = new List<TripModel>();
        }

        public override void OnAppearing()
        {
            // The token is checked before any data request, and this runs on every appearance, so
            // returning to the page reloads the list.
            AppHelper.ValidateTokken(_context);

            loadedRefreshLayout.IsVisible = false;
            loadingLayout.IsVisible = true;

            // LoadCargos is async void and not awaited, so base.OnAppearing runs while the fetch
            // is still in flight. The loading layout stays visible until LoadCargos finishes.
            LoadCargos();

            base.OnAppearing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // Recomputed on every size allocation, so a rotation updates the menu orientation
            // through the binding.
            _binding.MenuOrientation = CommonRepository.DeviceOrientation();
            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        /// Returns null when device info or the logged account is missing, or when anything throws,
        /// and callers read null as a connectivity failure. Otherwise it returns the service
        /// response, whose Success flag the callers still check.
        /// </summary>
        private async Task<AvaliableTripsListModel> GetTripsListModel(TripSelectionMode selectionMode)
        {
            AvaliableTripsListModel tripsList = null;
            try
            {
                DeviceInformation deviceInfo = new DeviceRepository(DbPath).GetDeviceInfo();
                LogedAccountClass loggedAccount = new LogedAccountRepository(DbPath).GetLoggedAccount();
                // Both records supply request fields, the device serial number and Numcli, so
                // without either one no request is sent.
                if (deviceInfo != null && loggedAccount != null)
                {
                    tripsList = await new MobileApi.WS.MobileApi(DbPath).GetAvaliableTrips(new GetAvaliableTripsModel()
                    {
                        DeviceID = deviceInfo.DeviceSN,
                        Language = CommonRepository.GetLenguaje(),
                        Mode = selectionMode,
                        Numcli = loggedAccount.Numcli,
                        Location = new TrackingService().GetLocationWithNullForService()
                    });
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetTripsListModel", ex);
                tripsList = null;
            }
            
            return tripsList;
        }

        public async void LoadCargos()
        {
            List<ViajesListViewModel> travelsList = new List<ViajesListViewModel>();
            try
            {
                // Example: with TravelsPageType.DeclareCargoLoad the request uses
                // DeclareLoadLoaded, and every other page type requests UnLoaded trips.
                AvaliableTripsListModel tripsList = await GetTripsListModel(_PageType == TravelsPageType.DeclareCargoLoad ? TripSelectionMode.DeclareLoadLoaded : TripSelectionMode.UnLoaded);

                if (tripsList != null && tripsList.Success)
                {
                    DeviceType deviceUserType = new SharedActionsService().GetDeviceType();
                    LogedAccountClass loggedAccount = new LogedAccountRepository(DbPath).GetLoggedAccount();

                    // Stored so CargoItem_Tapped can map a row's ids back to the full TripModel
                    // and its cargos.
                    trips = tripsList.Trips;
                    travelsList = tripsList.Trips.Select(x => new ViajesListViewModel(loggedAccount, x, deviceUserType)).ToList();
                }
                else
                {
                    // A null result shows the no-connection toast, which also covers a missing
                    // device or account record. A non-null result with Success false shows the
                    // list-loading error toast.
                    new NotificationService().ShowToast(tripsList == null ? Translations.no_internet_connection : Translations.error_loading_avaliable_trips_list, ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in LoadCargos", ex);
                // Falls back to an empty list so the visibility checks below still run after an
                // exception.
                travelsList = new List<ViajesListViewModel>();
            }
            finally
            {
                // Runs whatever the outcome, swapping the loading layout for the list layout.
                loadingLayout.IsVisible = false;
                loadedRefreshLayout.IsVisible = true;
            }

            tripsListView.ItemsSource = travelsList;
            // Example: with 3 trips the list is shown and lblNoTravels hidden, and with 0 trips
            // the label is shown instead.
            tripsListView.IsVisible = travelsList.Count > 0;
            lblNoTravels.IsVisible = travelsList.Count == 0;
        }

        /// <summary>
        /// Resolves the tapped cargo row in two steps: first it matches IdViaje against the trips'
        /// ID_DB, then IdCargo against that trip's Cargos ID_DB. It opens CargoDetailsPage only if
        /// both matches succeed and otherwise does nothing.
        /// </summary>
        void CargoItem_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                View view = sender as View;
                var cargo = view?.BindingContext as CargasViajeListViewModel;

                if (cargo != null)
                {
                    TripModel trip = trips.FirstOrDefault(x => cargo.IdViaje == x.ID_DB);

                    if (trip != null)
                    {
                        CargoListItemModel tripCargo = trip.Cargos.FirstOrDefault(x => x.ID_DB == cargo.IdCargo);
                        if (tripCargo != null)
                        {
                            CustomNavigation.PushPage(new CargoDetailsPage(tripCargo, trip, _PageType));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in CargoItem_Tapped", ex);
            }
        }

        /// <summary>
        /// Shows the driver name in an auto-closing popup with a single Ok button, unless the
        /// segment row is flagged NoDriver.
        /// </summary>
        void Driver_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                View view = sender as View;

                var trayecto = view?.BindingContext as TrayectosViajeListViewModel;

                if (trayecto != null)
                {
                    if (!trayecto.NoDriver)
                    {
                        CustomNavigation.ShowPopUp(new PopUpView(
                            new PopUpPageBinding()
                            {
                                AutoClose = true,
                                ButtonsType = PopUpButtonsType.Ok,
                                Description = trayecto.DriverName,
                                Tittle = Translations.driver,
                                PopUpType = PopUpType.Infor,
                            }));
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in Driver_Tapped", ex);
            }
        }

        /// <summary>
        /// Same pattern as Driver_Tapped, but it uses CodriverName and is skipped when NoCoDriver
        /// is set.
        /// </summary>
        void CoDriver_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                View view = sender as View;

                var trayecto = view?.BindingContext as TrayectosViajeListViewModel;

                if (trayecto != null)
                {
                    if (!trayecto.NoCoDriver)
                    {
                        CustomNavigation.ShowPopUp(new PopUpView(
                            new PopUpPageBinding()
                            {
                                AutoClose = true,
                                ButtonsType = PopUpButtonsType.Ok,
                                Description = trayecto.CodriverName,
                                Tittle = Translations.co_driver,
                                PopUpType = PopUpType.Infor,
                            }));
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in CoDriver_Tapped", ex);
            }
        }

        /// <summary>
        /// Same pattern, with a Vehicle-type popup showing VehiclerName, and skipped when NoVehicle
        /// is set.
        /// </summary>
        void Vehicle_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                View view = sender as View;

                var trayecto = view?.BindingContext as TrayectosViajeListViewModel;

                if (trayecto != null)
                {
                    if (!trayecto.NoVehicle)
                    {
                        CustomNavigation.ShowPopUp(new PopUpView(
                            new PopUpPageBinding()
                            {
                                AutoClose = true,
                                ButtonsType = PopUpButtonsType.Ok,
                                Description = trayecto.VehiclerName,
                                Tittle = Translations.vehicle,
                                PopUpType = PopUpType.Vehicle,
                            }));
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in Vehicle_Tapped", ex);
            }
        }

        /// <summary>
        /// Same pattern, with a Trailer-type popup showing TrailerName, and skipped when NoTrailer
        /// is set.
        /// </summary>
        void Trailer_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                View view = sender as View;

                var trayecto = view?.BindingContext as TrayectosViajeListViewModel;

                if (trayecto != null)
                {
                    if (!trayecto.NoTrailer)
                    {
                        CustomNavigation.ShowPopUp(new PopUpView(
                            new PopUpPageBinding()
                            {
                                AutoClose = true,
                                ButtonsType = PopUpButtonsType.Ok,
                                Description = trayecto.TrailerName,
                                Tittle = Translations.trailer,
                                PopUpType = PopUpType.Trailer,
                            }));
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in Trailer_Tapped", ex);
            }
        }

        void btnTravelRoute_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                View view = sender as View;

                // This button is bound to the whole trip row, a ViajesListViewModel, not to a
                // segment row like the handlers above.
                var trayecto = view?.BindingContext as ViajesListViewModel;

                if (trayecto != null)
                {
                    if (trayecto.RouteVisible)
                    {
                        // The route is opened only when RouteVisible is set; otherwise a toast
                        // reports that the trip has no route.
                        Launcher.OpenAsync(trayecto.Route);
                    }
                    else
                    {
                        new NotificationService().ShowToast(Translations.viaje_sin_ruta, ToastDuration.Short, ToastType.Toast);
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnTravelRoute_Tapped", ex);
            }
        }

        void CargoTripIdentifier_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                View view = sender as View;

                var trayecto = view?.BindingContext as TrayectosViajeListViewModel;

                if (trayecto != null)
                {
                    // The cargo popup is shown only when the segment has at least one cargo, and
                    // it displays the prebuilt CargosList text.
                    if (trayecto.CargosCout > 0)
                    {
                        CustomNavigation.ShowPopUp(new PopUpView(
                            new PopUpPageBinding()
                            {
                                AutoClose = true,
                                ButtonsType = PopUpButtonsType.Ok,
                                Description = trayecto.CargosList,
                                Tittle = Translations.cargos,
                                PopUpType = PopUpType.Cargo,
                            }));
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in CargoTripIdentifier_Tapped", ex);
            }
        }

        /// <summary>
        /// Raised by the pull-to-refresh gesture on the loaded layout.
        /// </summary>
        private void loadedRefreshLayout_Refreshing(object sender, EventArgs e)
        {
            RefreshLayout();
        }

        /// <summary>
        /// Repeats LoadCargos' fetch and mapping but shows no toast on failure, so a null or
        /// unsuccessful response just yields an empty list. It leaves the loading layout alone and
        /// relies on the refresh spinner instead.
        /// </summary>
        async void RefreshLayout()
        {
            loadedRefreshLayout.IsRefreshing = true;

            List<ViajesListViewModel> travelsList = new List<ViajesListViewModel>();
            try
            {
                AvaliableTripsListModel tripsList = await GetTripsListModel(_PageType == TravelsPageType.DeclareCargoLoad ? TripSelectionMode.DeclareLoadLoaded : TripSelectionMode.UnLoaded);

                if (tripsList != null && tripsList.Success)
                {
                    DeviceType deviceUserType = new SharedActionsService().GetDeviceType();
                    LogedAccountClass loggedAccount = new LogedAccountRepository(DbPath).GetLoggedAccount();

                    trips = tripsList.Trips;
                    travelsList = tripsList.Trips.Select(x => new ViajesListViewModel(loggedAccount, x, deviceUserType)).ToList();
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in RefreshLayout", ex);
                travelsList = new List<ViajesListViewModel>();
            }
            finally
            {
                // Placed in finally so the list and the no-trips label are updated, and the
                // spinner is stopped, even after an exception.
                tripsListView.ItemsSource = travelsList;
                tripsListView.IsVisible = travelsList.Count > 0;
                lblNoTravels.IsVisible = travelsList.Count == 0;

                loadedRefreshLayout.IsRefreshing = false;
            }
        }
    }
}
