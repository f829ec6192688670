/*
 * Shows one cargo's details fetched from the web service, in one of two modes. In trip mode the
 * cargo can be declared loaded or unloaded; in incidence mode it leads to the uploader page for an
 * incidence or a transport document. On first appearance OnAppearing picks TripBinding or
 * CargoBinding, depending on whether a trip was given. Both fetch the cargo, build pageBinding,
 * fill the product table repeaters and the three pallet pickers, then call IncidencesBinding,
 * which fetches the cargo again for its incidences. Later appearances only refresh the incidences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Models.FleetManagement;
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Fleet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CargoDetailsPage : NorleliaView
    {
        CargoListItemModel SelectedCargo;
        TripModel Trip;
        TravelsPageType SelectionMode;
        CargoListType IncidenceType;
        /// <summary>
        /// Static, so every instance shares it; each constructor reassigns it before any repository
        /// or service call uses it.
        /// </summary>
        static string DbPath;
        const LogContext _context = LogContext.CargoDetailsPage;
        /// <summary>
        /// Stays null until the first binding finishes; OnAppearing uses that to choose between a
        /// full load and an incidence refresh.
        /// </summary>
        CargoDetailsPageBinding pageBinding;

        /// <summary>
        /// Trip-mode constructor. The loading layout stays visible until TripBinding has the data.
        /// </summary>
        public CargoDetailsPage(CargoListItemModel selectedCargo, TripModel trip, TravelsPageType selectionMode)
        {
            DbPath = new DBPathService().GetDBPath();
            SelectedCargo = selectedCargo;
            Trip = trip;
            SelectionMode = selectionMode;
            InitializeComponent();
            loadedLayout.IsVisible = false;
            loadingLayout.IsVisible = true;
            // ProductsBinding assigns the repeater sources before BindingContext is set, so this
            // handler runs after the product rows are supplied.
            BindingContextChanged += (sender, e) =>
            {
                FixProductsColumnsSizes();
            };
        }

        /// <summary>
        /// Incidence-mode constructor. Trip stays null, which makes OnAppearing choose
        /// CargoBinding. Forcing NoDeclare makes GetCargoModel request AddIncidence or
        /// AddTransportDoc instead of DeclareLoad.
        /// </summary>
        public CargoDetailsPage(CargoListItemModel selectedCargo, CargoListType incidenceType)
        {
            DbPath = new DBPathService().GetDBPath();
            SelectedCargo = selectedCargo;
            SelectionMode = TravelsPageType.NoDeclare;
            IncidenceType = incidenceType;
            InitializeComponent();
            loadedLayout.IsVisible = false;
            loadingLayout.IsVisible = true;
            BindingContextChanged += (sender, e) =>
            {
                FixProductsColumnsSizes();
            };
        }

        #region Methods

        /// <summary>
        /// A null result from GetCargoModel still reaches ProductsBinding, which treats it as
        /// having no products.
        /// </summary>
        async void TripBinding()
        {
            loadedLayout.IsVisible = false;
            loadingLayout.IsVisible = true;
            var result = await GetCargoModel();
            pageBinding = new CargoDetailsPageBinding(SelectedCargo, Trip, SelectionMode, result);
            ProductsBinding(result);
            BindingContext = pageBinding;
            // Each picker takes its start, maximum and minimum pallet counts from the binding, in
            // that order.
            sendedPkr.SetValues(pageBinding.StartSendedPalets, pageBinding.MaxSendedPalets, pageBinding.MinSendedPalets);
            recivedPkr.SetValues(pageBinding.StartRecivedPalets, pageBinding.MaxRecivedPalets, pageBinding.MinRecivedPalets);
            damagedPkr.SetValues(pageBinding.StartDamagedPalets, pageBinding.MaxDamagedPalets, pageBinding.MinDamagedPalets);
            loadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;
            // Incidences come from a second GetCargoModel call, not from the result fetched above.
            IncidencesBinding();
        }

        /// <summary>
        /// Same sequence as TripBinding, but the binding is built from IncidenceType instead of the
        /// trip and selection mode.
        /// </summary>
        async void CargoBinding()
        {
            loadedLayout.IsVisible = false;
            loadingLayout.IsVisible = true;
            var result = await GetCargoModel();
            pageBinding = new CargoDetailsPageBinding(SelectedCargo, IncidenceType, result);
            ProductsBinding(result);
            BindingContext = pageBinding;
            sendedPkr.SetValues(pageBinding.StartSendedPalets, pageBinding.MaxSendedPalets, pageBinding.MinSendedPalets);
            recivedPkr.SetValues(pageBinding.StartRecivedPalets, pageBinding.MaxRecivedPalets, pageBinding.MinRecivedPalets);
            damagedPkr.SetValues(pageBinding.StartDamagedPalets, pageBinding.MaxDamagedPalets, pageBinding.MinDamagedPalets);
            loadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;
            IncidencesBinding();
        }

        void ProductsBinding(CargoModel cargo)
        {
            // Must run before the next line, since the temperature repeater takes _TemlateList as
            // its item template.
            LoadDataTemplate();
            temperatureTableRepeater.ItemTemplate = _TemlateList;
            VolumeTableRepeater.ItemTemplate = new DataTemplate(CreateVolumeCell);
            UnitsTableRepeater.ItemTemplate = new DataTemplate(CreateUnitsCell);
            AdrTableRepeater.ItemTemplate = new DataTemplate(CreateAdrCell);

            // A null cargo or a null Products gives an empty list, so every product column is
            // cleared.
            var products = cargo?.Products?.Select(x => new CargoProductsListViewModel(x)).ToList() ?? new List<CargoProductsListViewModel>();
            // All eleven repeaters share one list instance, so row i in every column is the same
            // product; SizeRowChange relies on that alignment.
            foreach (var repeater in new[] { leftTableRepeater, comentTableRepeater, merchandiseTypeTableRepeater, heightTableRepeater, WidthtTableRepeater,
                LengthTableRepeater, WeightTableRepeater, VolumeTableRepeater, UnitsTableRepeater, AdrTableRepeater, temperatureTableRepeater })
            {
                repeater.ItemsSource = products;
            }
        }

        /// <summary>
        /// Starts from an empty list. If GetCargoModel returns null, reading Incidences throws; the
        /// catch logs it and the list stays empty.
        /// </summary>
        async void IncidencesBinding()
        {
            List<CargoIncidencencesListViewModel> incidencesList = new List<CargoIncidencencesListViewModel>();
            try
            {
                var result = await GetCargoModel();
                if (result.Incidences != null)
                {
                    incidencesList = result.Incidences.Select(x => new CargoIncidencencesListViewModel(x.CreationDate, x.Description)).ToList();
                }
            }
            catch (Exception ex)
            {
                LogRepository _repoLog = new LogRepository(DbPath);
                _repoLog.SaveLog(LogContext.CargoDetailsPage, LogType.Error, "Error in IncidencesBinding", ex);
                incidencesList = new List<CargoIncidencencesListViewModel>();
            }
            // The list is applied only once a page binding exists.
            if (pageBinding != null)
            {
                pageBinding.IncidencesList = incidencesList;
            }
        }

        public override void OnAppearing()
        {
            // The token check runs on every appearance, before any data load.
            AppHelper.ValidateTokken(_context);
            // The binding methods are async void, so they return at their first await and
            // base.OnAppearing runs before the data arrives.
            if (pageBinding == null)
            {
                if (Trip == null)
                {
                    CargoBinding();
                }
                else
                {
                    TripBinding();
                }
            }
            else
            {
                IncidencesBinding();
            }
            base.OnAppearing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // Orientation is refreshed on each size allocation, but only after the first binding
            // has created pageBinding.
            if (pageBinding != null)
            {
                //Bindings para la responsividad
                pageBinding.MenuOrientation = CommonRepository.DeviceOrientation();
            }
            base.OnSizeAllocated(width, height);
        }

        public void FixProductsColumnsSizes()
        {
            for (int i = 0; i < leftTableRepeater.Children.Count(); i++)
            {
                // Copies i so each handler keeps its own row number instead of the loop's final
                // value.
                int index = i;
                leftTableRepeater.Children[i].SizeChanged += (sender, e) =>
                {
                    SizeRowChange(index);
                };

            }
        }

        /// <summary>
        /// The left column is the reference: its row height is pushed as HeightRequest to the same
        /// row in the other ten columns. If a left row is 60 high, row 2 of every column is
        /// requested at 60.
        /// </summary>
        private void SizeRowChange(int rowIndex)
        {
            if (rowIndex != -1)
            {
                var height = leftTableRepeater.Children[rowIndex].Height;
                comentTableRepeater.Children[rowIndex].HeightRequest = height;
                heightTableRepeater.Children[rowIndex].HeightRequest = height;
                WidthtTableRepeater.Children[rowIndex].HeightRequest = height;
                LengthTableRepeater.Children[rowIndex].HeightRequest = height;
                WeightTableRepeater.Children[rowIndex].HeightRequest = height;
                VolumeTableRepeater.Children[rowIndex].HeightRequest = height;
                UnitsTableRepeater.Children[rowIndex].HeightRequest = height;
                AdrTableRepeater.Children[rowIndex].HeightRequest = height;
                temperatureTableRepeater.Children[rowIndex].HeightRequest = height;
                merchandiseTypeTableRepeater.Children[rowIndex].HeightRequest = height;
            }
        }

        /// <summary>
        /// Returns the service's cargo only when the response exists and reports Success. Any
        /// exception, null response or failed response gives null, and callers take null as no
        /// data.
        /// </summary>
        public async Task<CargoModel> GetCargoModel()
        {
            CargoModel result = null;
            try
            {
                var numcli = new CommonRepository(DbPath).GetNumcli();
                string deviceId = new CommonRepository(DbPath).GetSerialNumber();
                MobileApi.WS.MobileApi ws = new MobileApi.WS.MobileApi(DbPath);
                // Mode mapping: any trip selection mode gives DeclareLoad. NoDeclare with
                // IncidenceToLoad gives AddIncidence. NoDeclare with any other incidence type
                // gives AddTransportDoc.
                var request = new GetCargoDetailsModel()
                {
                    CargoID = SelectedCargo.ID_DB,
                    DeviceID = deviceId,
                    Language = CommonRepository.GetLenguaje(),
                    Mode = SelectionMode != TravelsPageType.NoDeclare ? CargoDetailsLoadingDestination.DeclareLoad : (IncidenceType == CargoListType.IncidenceToLoad ? CargoDetailsLoadingDestination.AddIncidence : CargoDetailsLoadingDestination.AddTransportDoc),
                    Numcli = numcli,
                    Location = new TrackingService().GetLocationWithNullForService()
                };
                var response = await ws.GetCargoDetails(request);
                if (response != null && response.Success)
                {
                    result = response.Cargo;
                }
            }
            catch (Exception ex)
            {
                LogRepository _repoLog = new LogRepository(DbPath);
                _repoLog.SaveLog(LogContext.CargoDetailsPage, LogType.Error, "Error in GetCargoModel", ex);
                result = null;
            }
            return result;
        }
        #endregion

        #region Buttons Methods

        private void btnDeclare_Tapped(object sender, EventArgs e)
        {
            // Trip mode asks for confirmation before changing the cargo state. Incidence mode goes
            // straight to the uploader page.
            if (SelectionMode != TravelsPageType.NoDeclare) //viene del viaje
            {
                ShowWarningToChangeState();
            }
            else
            {
                CommonRepository _repositoryComun = new CommonRepository(DbPath);
                long driverID = _repositoryComun.GetDriverId();
                // A driver id of -1 blocks the uploader page and shows a toast instead.
                if (driverID == -1)
                {
                    new NotificationService().ShowToast(Translations.driver_not_selected, ToastDuration.Short, ToastType.Toast);
                    return;
                }
                else
                {
                    // SignedTransportDoc opens the uploader for transport documents; every other
                    // incidence type opens it for cargo incidences.
                    CustomNavigation.PushPage(new FleetUploaderPage(SelectedCargo, IncidenceType == CargoListType.SignedTransportDoc ? IncidencePageType.TransportDocs : IncidencePageType.CargoIncidence));
                }
            }
        }

        private void ShowWarningToChangeState()
        {
            try
            {
                // DeclareCargoLoad selects the loaded confirmation text and every other mode the
                // unloaded one. Either text is formatted with the cargo's client id.
                string message = SelectionMode == TravelsPageType.DeclareCargoLoad ? Translations.set_cargo_loaded_confirm_f : Translations.set_cargo_unloaded_confirm_f;
                PopUpView popUp = new PopUpView(new PopUpPageBinding
                {
                    AutoClose = false,
                    ButtonsType = PopUpButtonsType.YesNo,
                    Description = string.Format(message, SelectedCargo.ID_Client),
                    PopUpType = PopUpType.Warn,
                    YesTask = new Task(() => DeclareCargoButtonHelper()),
                    Tittle = "",
                });
                CustomNavigation.ShowPopUp(popUp);
            }
            catch (Exception ex)
            {
                LogRepository _repoLog = new LogRepository(DbPath);
                _repoLog.SaveLog(LogContext.CargoDetailsPage, LogType.Error, "Error in ShowWarningToChangeState", ex);
            }
        }

        /// <summary>
        /// Sends the current pallet picker values and the binding's pallet flag to the load or
        /// unload endpoint.
        /// </summary>
        private async void DeclareCargoButtonHelper()
        {
            try
            {
                loadedLayout.IsVisible = false;
                loadingLayout.IsVisible = true;
                CommonRepository _repositoryComun = new CommonRepository(DbPath);
                MobileApi.WS.MobileApi ws = new MobileApi.WS.MobileApi(DbPath);
                var requestModel = new DeclareCargoLoadModel()
                {
                    Language = CommonRepository.GetLenguaje(),
                    CargoID = SelectedCargo.ID_DB,
                    DeviceID = _repositoryComun.GetSerialNumber(),
                    TimezoneInfo = new TimezoneModel(true),
                    DamagedPalets = damagedPkr.ActualValue,
                    RecivedPalets = recivedPkr.ActualValue,
                    SendedPalets = sendedPkr.ActualValue,
                    IsPalets = pageBinding.ShowPalets
                };
                // The same request model goes to either endpoint; the selection mode alone decides
                // which one.
                var result = SelectionMode == TravelsPageType.DeclareCargoLoad ? await ws.SetCargoLoaded(requestModel) : await ws.SetCargoUnloaded(requestModel);
                if (result != null && result.Success)
                {
                    // Drops two pages from the navigation stack, then pushes a fresh TravelsPage
                    // in the same mode.
                    CustomNavigation.DeletePagesFromStack(2);
                    CustomNavigation.PushPage(new TravelsPage(SelectionMode));
                    new NotificationService().ShowToast(Translations.cargo_state_changed, ToastDuration.Short, ToastType.Toast);
                    // The chat message matches the declared state: collected after a load,
                    // delivered after an unload.
                    if (SelectionMode == TravelsPageType.DeclareCargoLoad)
                    {
                        new ChatServiceOptimized().FleetLoadCollectedMessage(Trip.ID_Client, SelectedCargo.ID_Client);
                    }
                    else
                    {
                        new ChatServiceOptimized().FleetLoadDeliveredMessage(Trip.ID_Client, SelectedCargo.ID_Client);
                    }
                }
                else
                {
                    // A null result is reported as no internet connection, and a result without
                    // Success as a failed state change.
                    new NotificationService().ShowToast(result == null ? Translations.no_internet_connection : Translations.error_changing_cargo_state, ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                LogRepository _repoLog = new LogRepository(DbPath);
                _repoLog.SaveLog(LogContext.CargoDetailsPage, LogType.Error, "Error in DeclareCargoButtonHelper", ex);
            }
            // Runs after the try/catch, so the loaded layout returns whether the call succeeded,
            // failed or threw.
            loadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;
        }

        private void btnMaps_Tapped(object sender, EventArgs e)
        {
            // Before the first binding exists, tapping the map button does nothing.
            if (pageBinding != null)
            {
                if (pageBinding.MapEnabled)
                {
                    // Opens the maps URL only when the binding marks the map as enabled; otherwise
                    // a toast reports that the cargo has no route.
                    Launcher.OpenAsync(pageBinding.MapsUrl);
                }
                else
                {
                    new NotificationService().ShowToast(Translations.carga_sin_ruta, ToastDuration.Short, ToastType.Toast);
                }
            }
        }

        #endregion
    }
}
