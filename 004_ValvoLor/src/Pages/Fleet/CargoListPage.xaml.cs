/*
 * Fetches the available cargos from the web service, shows them in a list view, and opens a
 * details page for a tapped cargo. When the page appears it validates the token and loads the
 * list. Pull-to-refresh reloads it through the same service call. Both load paths choose the
 * request mode from the page type, keep the raw models in cargoList so a tap can find its cargo,
 * and bind view models to the list, swapping in a "no cargos" label when the list is empty.
 * Failures are logged and reported with a toast.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Models;
using MobileApi.WS.Models.FleetManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Fleet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CargoListPage : NorleliaView
    {
        /// <summary>
        /// Static, so it is shared by every instance; each constructor call sets it again.
        /// </summary>
        private static string DbPath;
        private const LogContext _context = LogContext.CargoListPage;
        private CargoListType _pageType;
        /// <summary>
        /// Raw models from the last successful fetch. CargoItem_Tapped looks up tapped items here,
        /// and RefreshLayout rebinds them when a fetch fails. It starts empty.
        /// </summary>
        List<CargoListItemModel> cargoList;
        LoadsHeaderBinding _binding;

        public CargoListPage(CargoListType type)
        {
            DbPath = new DBPathService().GetDBPath();
            // The binding context is set before InitializeComponent, so the XAML bindings start
            // out against this object.
            _binding = new LoadsHeaderBinding(); 
            BindingContext = _binding;
            InitializeComponent();
            _pageType = type;
            this.cargoList = new List<CargoListItemModel>();
        }

        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(_context);
            LoadCargosIntoList();

            base.OnAppearing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            _binding.MenuOrientation = CommonRepository.DeviceOrientation();
            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        /// Returns null on any exception, and callers treat null as no connection. A non-null model
        /// with Success false means the service reported a failure.
        /// </summary>
        public async Task<AvailableCargosListModel> GetCargosFromService(CargoLoadingDestination mode)
        {
            AvailableCargosListModel model = null;
            try
            {
                CommonRepository _common = new CommonRepository(DbPath);
                GetAvaliableCargosModel request = new GetAvaliableCargosModel()
                {
                    DeviceID = _common.GetSerialNumber(),
                    Language = CommonRepository.GetLenguaje(),
                    Mode = mode,
                    Numcli = _common.GetNumcli(),
                };
                MobileApi.WS.MobileApi ws = new MobileApi.WS.MobileApi(DbPath);
                model = await ws.GetAvaliableCargos(request);
            }
            catch (Exception ex)
            { 
                new LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Database, $"Error in GetCargosFromService({_pageType})", ex);
                model = null;
            }
            return model;
        }

        /// <summary>
        /// async void, so callers cannot await it. The loading layout is shown during the await and
        /// the list layout is restored in finally, even when an error occurs.
        /// </summary>
        public async void LoadCargosIntoList()
        {
            List<CargasListViewModel> bindingList = new List<CargasListViewModel>();
            try
            {
                loadedRefreshLayout.IsVisible = false;
                loadingLayout.IsVisible = true;
                // SignedTransportDoc maps to AddTransportDoc; every other page type maps to
                // AddIncidence.
                CargoLoadingDestination cargoLoadingDestination = _pageType == CargoListType.SignedTransportDoc ? CargoLoadingDestination.AddTransportDoc : CargoLoadingDestination.AddIncidence;
                AvailableCargosListModel model = await this.GetCargosFromService(cargoLoadingDestination);

                if (model != null && model.Success)
                {
                    // cargoList is replaced only on success. On failure the old models stay
                    // available for tap lookup, but the view is bound to an empty list.
                    cargoList = model.Cargos;

                    bindingList = cargoList.Select(x => new CargasListViewModel(x)).ToList();
                }
                else
                {
                    // A null model shows the no-connection message; a model with Success false
                    // shows the loading-error message.
                    new NotificationService().ShowToast(model == null ? Translations.no_internet_connection : Translations.error_loading_avaliable_cargos_list, ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Database, $"Error in LoadCargosIntoList({_pageType})", ex);
                bindingList = new List<CargasListViewModel>();
            }
            finally
            {
                loadedRefreshLayout.IsVisible = true;
                loadingLayout.IsVisible = false;
            }

            // Example: three cargos show the list and hide the label; zero cargos hide the list
            // and show the label.
            cargosListView.ItemsSource = bindingList;
            cargosListView.IsVisible = bindingList.Count() > 0;
            lblNoCargos.IsVisible = bindingList.Count() == 0;
        }

        // Lista de cargas
        private void CargoItem_Tapped(object sender, EventArgs e)
        {
            try
            {
                View ItemSelected = sender as View;
                var cargo = ItemSelected?.BindingContext as CargasListViewModel;
                if (cargo != null)
                {
                    // The tapped view model is matched by IdCargo against ID_DB. If nothing
                    // matches, the tap does nothing.
                    CargoListItemModel cargoListItem = cargoList.FirstOrDefault(x => x.ID_DB == cargo.IdCargo);
                    if (cargoListItem != null)
                    {
                        // The details page receives this page's own type.
                        CargoListType nextPage = _pageType;

                        CustomNavigation.PushPage(new CargoDetailsPage(cargoListItem, nextPage));
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Database, $"Error in CargoItem_Tapped", ex);
            }
        }
        
        // Refrescar la lista de cargas
        private void loadedRefreshLayout_Refreshing(object sender, EventArgs e)
        {
            RefreshLayout();
        }

        // Cargar los datos de la cargas
        private async void RefreshLayout()
        {
            // Also set here because RefreshLayout does not run only from the pull gesture.
            loadedRefreshLayout.IsRefreshing = true;
            List<CargasListViewModel> bindingList = new List<CargasListViewModel>();
            try
            {
                CargoLoadingDestination cargoLoadingDestination = _pageType == CargoListType.SignedTransportDoc ? CargoLoadingDestination.AddTransportDoc : CargoLoadingDestination.AddIncidence;
                AvailableCargosListModel model = await GetCargosFromService(cargoLoadingDestination);
                if (model != null && model.Success)
                {
                    cargoList = model.Cargos;

                    bindingList = cargoList.Select(x => new CargasListViewModel(x)).ToList();

                }
                else
                {
                    // Unlike LoadCargosIntoList, a failed refresh keeps showing the cargos from
                    // the last successful fetch.
                    bindingList = cargoList.Select(x => new CargasListViewModel(x)).ToList();
                    new NotificationService().ShowToast(model == null ? Translations.no_internet_connection : Translations.error_loading_avaliable_cargos_list, ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Database, $"Error in RefreshLayout({_pageType})", ex);
                // An exception clears the view, but cargoList keeps its old contents.
                bindingList = new List<CargasListViewModel>();
            }
            finally
            {
                // The refresh indicator is stopped and the list is bound in every outcome,
                // including after an exception.
                loadedRefreshLayout.IsRefreshing = false;
                cargosListView.ItemsSource = bindingList;
                cargosListView.IsVisible = bindingList.Count() > 0;
                lblNoCargos.IsVisible = bindingList.Count() == 0;
            }
        }
    }
}
