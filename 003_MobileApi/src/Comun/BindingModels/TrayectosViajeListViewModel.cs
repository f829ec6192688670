/*
 * Turns fleet-management models into display-ready objects for a trip list screen. A
 * ViajesListViewModel wraps a trip and builds one TrayectosViajeListViewModel per leg and one
 * CargasViajeListViewModel per cargo, passing each leg the trip's leg count and each cargo the
 * trip id and device type. Constructors do the formatting once: "dd/MM/yyyy HH:mm" dates,
 * "UNKNOWN" name fallbacks, and icons chosen by comparing ids with the logged account's assigned
 * driver, vehicle and trailer. Computed getters then derive colors, icons, sizes and visibility
 * from the stored values. Product rows follow the same split, with a parameterless constructor
 * building the header row.
 */
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Tables;
using MobileApi.Traducciones;
using MobileApi.WS.Models.FleetManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MobileApi.Comun.BindingModels
{
    /// <summary>
    /// One leg of a trip, reduced to names, icons and formatted text. All values are fixed in the
    /// constructor, and only CargosPreviewSize is computed on read.
    /// </summary>
    public class TrayectosViajeListViewModel
    {
        public int IdTrayecto { get; set; }
        public int IdClienteTrayecto { get; set; }
        public bool NoDriver { get; set; }
        public string DriverName { get; set; }
        public LocalResources DriverSource { get; set; }

        public bool NoCoDriver { get; set; }
        public string CodriverName { get; set; }
        public LocalResources CoDriverSource { get; set; }

        public bool NoVehicle { get; set; }
        public string VehiclerName { get; set; }
        public LocalResources VehicleSource { get; set; }

        public bool NoTrailer { get; set; }
        public string TrailerName { get; set; }
        public LocalResources TrailerSource { get; set; }

        public string CargosPreview { get; set; }

        /// <summary>
        /// Font size shrinks as the cargo count grows: 0 or 1 cargo gives 11, 2 gives 10, 3 gives
        /// 9, and 4 or more gives 8. It reads CargosCout, so it reports 11 until the constructor
        /// has set the count.
        /// </summary>
        public int CargosPreviewSize
        {
            get
            {
                if (CargosCout > 3)
                {
                    return 8;
                }else if (CargosCout > 2)
                {
                    return 9;
                }else if(CargosCout>1)
                {
                    return 10;
                }
                else
                {
                    return 11;
                }
            }
        }

        public string CargosList { get; set; }
        public string CargosListHtml { get; set; }
        /// <summary>
        /// Cargo count for the leg, set once from listItem.Cargos. CargosPreviewSize depends on it.
        /// </summary>
        public int CargosCout { get; set; }

        public string DateRanges { get; set; }

        public string Destination { get; set; }
        public bool HasToShowDestination { get; set; }

        /// <summary>
        /// countTrayectos is the total number of legs in the owning trip. It only decides whether
        /// Destination is worth showing.
        /// </summary>
        public TrayectosViajeListViewModel(TrayectoListItemModel listItem, LogedAccountClass logedAccount, int countTrayectos)
        {
            IdTrayecto = listItem.IdTrayecto;
            IdClienteTrayecto = listItem.CustomerIdTrayecto;
            // Null and empty names both become "UNKNOWN". This check does not depend on IdDriver,
            // so a leg with a driver id but no name shows "UNKNOWN" next to a driver icon.
            DriverName = listItem.DriverSunameName != null && listItem.DriverSunameName != string.Empty ? listItem.DriverSunameName : "UNKNOWN";
            // Three outcomes are possible. The account's own assigned driver gets the red icon,
            // any other driver id gets the plain icon, and a null id gives no_one with NoDriver
            // true.
            bool IsTheAssignedDriveer = listItem.IdDriver!= null && listItem.IdDriver == logedAccount.AsignedDriver.ID;
            bool IsTheTripDriveer = listItem.IdDriver != null && !IsTheAssignedDriveer;
            if (IsTheAssignedDriveer)
            {
                DriverSource = LocalResources.first_driver_red;
                NoDriver = false;
            }
            else if (IsTheTripDriveer)
            {
                DriverSource = LocalResources.first_driver;
                NoDriver = false;
            }
            else
            {
                DriverSource = LocalResources.no_one;
                NoDriver = true;
            }
            // The co-driver is compared with the same AsignedDriver.ID as the driver. So when the
            // logged driver rides as co-driver, the leg shows the red second-driver icon.
            CodriverName = listItem.CoDriverSunameName != null && listItem.CoDriverSunameName != string.Empty ? listItem.CoDriverSunameName : "UNKNOWN";
            bool IsTheAssignedCoDriveer = listItem.IdCoDriver != null && listItem.IdCoDriver == logedAccount.AsignedDriver.ID;
            bool IsTheTripCoDriveer = listItem.IdCoDriver != null && !IsTheAssignedCoDriveer;
            if (IsTheAssignedCoDriveer)
            {
                CoDriverSource = LocalResources.second_driver_red;
                NoCoDriver = false;
            }
            else if (IsTheTripCoDriveer)
            {
                CoDriverSource = LocalResources.second_driver;
                NoCoDriver = false;
            }
            else
            {
                CoDriverSource = LocalResources.no_one;
                NoCoDriver = true;
            }

            // Same three-way rule as the drivers, this time against the account's assigned
            // vehicle.
            VehiclerName = listItem.VehicleLabel != null && listItem.VehicleLabel != string.Empty ? listItem.VehicleLabel : "UNKNOWN";
            bool IsTheAssignedVehicle = listItem.IdVehicle != null && listItem.IdVehicle == logedAccount.AsignedVehicle.ID;
            bool IsTheTripVehicle = listItem.IdVehicle != null && !IsTheAssignedVehicle;
            if (IsTheAssignedVehicle)
            {
                VehicleSource = LocalResources.vehicle_menu_red;
                NoVehicle = false;
            }
            else if (IsTheTripVehicle)
            {
                VehicleSource = LocalResources.vehicle_menu;
                NoVehicle = false;
            }
            else
            {
                VehicleSource = LocalResources.no_one;
                NoVehicle = true;
            }
            TrailerName = listItem.TrailerLabel != null && listItem.TrailerLabel != string.Empty ? listItem.TrailerLabel : "UNKNOWN";
            // This check also requires AsignedTrailer to be set. When the account has no assigned
            // trailer, any trailer id falls through to the plain trailer icon instead of the red
            // one.
            bool IsTheAssignedTrailer = listItem.IdTrailer != null && logedAccount.AsignedTrailer != null && listItem.IdTrailer == logedAccount.AsignedTrailer.ID;
            bool IsTheTripTrailer = listItem.IdTrailer != null && !IsTheAssignedTrailer;
            if (IsTheAssignedTrailer)
            {
                TrailerSource = LocalResources.trailer_menu_red;
                NoTrailer = false;
            }
            else if (IsTheTripTrailer)
            {
                TrailerSource = LocalResources.trailer_menu;
                NoTrailer = false;
            }
            else
            {
                TrailerSource = LocalResources.no_one;
                NoTrailer = true;
            }

            // Shows at most three customer ids, joined without spaces, with "..." when more exist.
            // For example, ids 5, 7, 9 and 11 give "5,7,9...", while exactly 5, 7 and 9 give
            // "5,7,9". An empty cargo list gives an empty string.
            CargosPreview = string.Join(",", listItem.Cargos.Take(3).Select(x => x.CustomerId.ToString())) + (listItem.Cargos.Count() > 3 ? "..." : string.Empty);
            // The full list uses ", " as the separator, unlike the compact preview above.
            CargosList = string.Join(", ", listItem.Cargos.Select(x => x.CustomerId.ToString()));
            CargosCout = listItem.Cargos.Count();

            CargosListHtml = GetCargosHtml(listItem.Cargos);

            // Both dates must be present, otherwise the range is empty. One missing end never
            // produces half a range.
            DateRanges = !listItem.FechaInicio.HasValue || !listItem.FechaFin.HasValue ? string.Empty : listItem.FechaInicio.Value.ToString("dd/MM/yyyy HH:mm") + " - " + listItem.FechaFin.Value.ToString("dd/MM/yyyy HH:mm");

            // Destination must be non-null, because Trim is called on it directly.
            Destination = listItem.Destination.Trim();
            // A single-leg trip hides the destination, since it adds nothing there.
            HasToShowDestination = countTrayectos > 1;
        }

        /// <summary>
        /// Builds an HTML fragment in which each cargo's customer id is wrapped in a font tag
        /// colored by load state. For example, cargo 12 Delivered and cargo 15 Loaded give
        /// "&lt;font color=\"#00b300\"&gt;12&lt;/font&gt;, &lt;font
        /// color=\"#ff6600\"&gt;15&lt;/font&gt;". An empty list returns an empty string.
        /// </summary>
        private string GetCargosHtml(List<CalgoShortModel> cargos)
        {
            var orange = "#ff6600";
            var green = "#00b300";
            var black = "#000000";

            // Delivered is tested before Loaded. Any other state, including unlisted ones, renders
            // black.
            var enrrollList = cargos.Select(x => string.Format("<font color=\"{0}\">{1}</font>", x.State == LoadState.Delivered ? green : x.State == LoadState.Loaded ? orange : black, x.CustomerId)).ToList();

            return string.Join(", ", enrrollList);
        }
    }

    /// <summary>
    /// One cargo row showing its origin and destination stop, each with a date, a name and a short
    /// address.
    /// </summary>
    public class CargasListViewModel
    {
        public int IdCargo { get; set; }
        public int IdCargoCliente { get; set; }

        public string ArrivalDate { get; set; }
        public bool ArrivalDateConfirmed { get; set; }
        /// <summary>
        /// An unconfirmed date renders white and a confirmed one red. The red comes from the
        /// Xamarin.Forms Color.ToHex.
        /// </summary>
        public string ArrivalDateColor
        {
            get
            {
                if (!ArrivalDateConfirmed)
                {
                    return "#FFFFFF";
                }
                return Color.Red.ToHex();
            }
        }
        public string ArrivalName { get; set; }
        public string ArrivalDirection { get; set; }

        public string DestinationDate { get; set; }
        public bool DestinationDateConfirmed { get; set; }
        /// <summary>
        /// Same rule as ArrivalDateColor, applied to the destination stop.
        /// </summary>
        public string DestinationDateColor
        {
            get
            {
                if (!DestinationDateConfirmed)
                {
                    return "#FFFFFF";

                }
                return Color.Red.ToHex();
            }
        }
        public string DestinationName { get; set; }
        public string DestinationDirection { get; set; }
    
        /// <summary>
        /// For each stop, the displayed date is the confirmed date when DateConfirmed is set,
        /// otherwise the planned date. The flag is stored alongside so the color getters match the
        /// date shown.
        /// </summary>
        public CargasListViewModel(CargoListItemModel listItem)
        {
            IdCargoCliente = listItem.ID_Client;
            IdCargo = listItem.ID_DB;

            ArrivalDate = (listItem.Origin.DateConfirmed ? listItem.Origin.ConfirmedDate : listItem.Origin.Date).ToString("dd/MM/yyyy HH:mm");
            ArrivalDateConfirmed = listItem.Origin.DateConfirmed;

            ArrivalName = listItem.Origin.Name;
            ArrivalDirection = listItem.Origin.AddressShort;

            DestinationDate = (listItem.Destination.DateConfirmed ? listItem.Destination.ConfirmedDate : listItem.Destination.Date).ToString("dd/MM/yyyy HH:mm");
            DestinationDateConfirmed = listItem.Destination.DateConfirmed;

            DestinationName = listItem.Destination.Name;
            DestinationDirection = listItem.Destination.AddressShort;
        }
    }

    /// <summary>
    /// Adds the owning trip id, each stop's position in the route, and platform-dependent styling
    /// for the index badge.
    /// </summary>
    public class CargasViajeListViewModel : CargasListViewModel
    {
        public int IdViaje { get; set; }
        public int ArrivalIndex { get; set; }
        public int DestinationIndex { get; set; }

        public int IndexRadius { get; set; }
        public Thickness IndexPadding { get; set; }
        public CargasViajeListViewModel(CargoListItemModel listItem, int idViaje, DeviceType deviceType) : base(listItem)
        {
            IdViaje = idViaje;
            ArrivalIndex = listItem.OriginRouteIndex;
            DestinationIndex = listItem.DestinationRouteIndex;

            // Android gets radius 70 with padding 7,2,7,2. Every other device type gets radius 13
            // with padding 9,5,9,5.
            IndexRadius = deviceType == DeviceType.Android ? 70 : 13;
            IndexPadding = deviceType == DeviceType.Android ? new Thickness(7, 2, 7, 2) : new Thickness(9, 5, 9, 5);
        }
    }

    /// <summary>
    /// Top-level row for one trip. It owns the nested leg and cargo view models and the header
    /// layout values.
    /// </summary>
    public class ViajesListViewModel
    {
        public int IdViaje { get; set; }
        public int IdViajeCliente { get; set; }
        public string RangosFechas { get; set; }
        public List<TrayectosViajeListViewModel> Trayectos { get; set; }
        public List<CargasViajeListViewModel> Cargas { get; set; }

        public string Route { get; set; }
        /// <summary>
        /// Null and empty both count as no route. A whitespace-only URL counts as visible.
        /// </summary>
        public bool RouteVisible
        {
            get
            {
                return (Route??string.Empty)!=string.Empty;
            }
        }

        /// <summary>
        /// Icon follows RouteVisible: maps when a route exists, maps_disabled otherwise.
        /// </summary>
        public LocalResources RouteResource
        {
            get
            {
                if (!RouteVisible)
                {
                    return LocalResources.maps_disabled;
                }
                return LocalResources.maps;
            }
        }

        /// <summary>
        /// Background follows the same RouteVisible test, so the icon and the brush always agree.
        /// </summary>
        public Brush TravelRouteBrush
        { 
            get
            {
                if (!RouteVisible)
                {
                    return ColorUtils.DisabledBackground();
                }
                return ColorUtils.EnabledBackground();
            }
        }

        public int FramePadding
        {
            get
            {
                // Drops the frame padding to 0 when CommonRepository reports low quality,
                // otherwise 1.
                return CommonRepository.IsLowQuality() ? 0 : 1;
            }
        }

        public int TravelRouteCornerRadius { get; set; }

        public int TravelCircuitId { get; set; }
        /// <summary>
        /// -1 means the trip has no circuit. Every other value, including 0, makes the circuit
        /// visible.
        /// </summary>
        public bool TravelCircuitIsVisible
        {
            get
            {
                if (TravelCircuitId != -1)
                {
                    return true;
                }
                return false;
            }
        }
        public string PublicComent { get; set; }
        public string PublicComentDescription { get; set; }
        /// <summary>
        /// Visibility depends on the description, not the label. PublicComent always holds the
        /// translated title.
        /// </summary>
        public bool PublicComentVisible
        {
            get
            {
                return !string.IsNullOrEmpty(PublicComentDescription);
            }
        }

        /// <summary>
        /// Star widths for the three header columns. On both platforms they sum to 1.0: 0.1 + 0.75
        /// + 0.15 on Android and 0.07 + 0.75 + 0.18 elsewhere.
        /// </summary>
        public GridLength HeaderColumn0 { get; set; }
        public int HeaderColumn0TextSize { get; set; }
        public GridLength HeaderColumn1 { get; set; }
        public int HeaderColumn1TextSize { get; set; }
        public GridLength HeaderColumn2 { get; set; }
        public int HeaderColumn2TextSize { get; set; }

        public CustomButtonWithPictureBinding ShowMap { get; set; }

        public string DistanceString { get; set; }
        public string DistanceDescriptionString { get; set; }

        public ViajesListViewModel(LogedAccountClass logedAccount,TripModel tripModel, DeviceType deviceType)
        {
            // Counted once and passed to every leg, so each leg can decide whether to show its
            // destination.
            int countTrayectos = tripModel.Trayectos.Count();

            IdViaje = tripModel.ID_DB;
            // The range runs from the first cargo's planned origin date to the last cargo's
            // planned destination date, in list order rather than by min or max. Confirmed dates
            // are not used here, and a trip without cargos gets an empty string.
            RangosFechas = !tripModel.Cargos.Any() ? string.Empty : tripModel.Cargos.FirstOrDefault().Origin.Date.ToString("dd/MM/yyyy HH:mm")+" - "+tripModel.Cargos.LastOrDefault().Destination.Date.ToString("dd/MM/yyyy HH:mm");
            IdViajeCliente = tripModel.ID_Client;
            // Each leg receives the same account, so the red icons mark the account's own driver,
            // vehicle and trailer across all legs.
            Trayectos = tripModel.Trayectos.Select(x => new TrayectosViajeListViewModel(x, logedAccount, countTrayectos)).ToList();
            Cargas = tripModel.Cargos.Select(x => new CargasViajeListViewModel(x, tripModel.ID_DB,deviceType)).ToList();

            Route = tripModel.RouteUrlForGoogleMaps;

            TravelRouteCornerRadius = deviceType == DeviceType.Android ? 40 : 35;

            PublicComent= Translations.public_comment;
            TravelCircuitId = tripModel.TravelCircuitId;
            PublicComentDescription = tripModel.PublicObservation;

            DistanceString= Translations.distancia;
            // The cast truncates rather than rounds. For example, 123.9 km shows as "(123 Km)".
            DistanceDescriptionString = String.Format("({0} Km)", (int)tripModel.Distance);

            String ShowMapText = Translations.ver_ruta_viaje;
            // Uses the same null-or-empty test as RouteVisible, so the map button is enabled
            // exactly when a route exists. The enabled state also picks maps_new over emptyMap.
            bool ShowMapIsEnabled = tripModel.RouteUrlForGoogleMaps != null && tripModel.RouteUrlForGoogleMaps != String.Empty;
            LocalResources ShowMapImage = ShowMapIsEnabled ? LocalResources.maps_new : LocalResources.emptyMap;
            ShowMap = new CustomButtonWithPictureBinding(ShowMapText, ShowMapImage, true, ShowMapIsEnabled);

            // Android gives the first column more width (0.1 against 0.07) and the last column
            // less (0.15 against 0.18). Text sizes are the same on both platforms.
            if (deviceType == DeviceType.Android)
            {
                HeaderColumn0 = new GridLength(0.1, GridUnitType.Star);
                HeaderColumn1 = new GridLength(0.75, GridUnitType.Star);
                HeaderColumn2 = new GridLength(0.15, GridUnitType.Star);

                HeaderColumn0TextSize = 12;
                HeaderColumn1TextSize = 13;
                HeaderColumn2TextSize = 12;
            }
            else
            {
                HeaderColumn0 = new GridLength(0.07, GridUnitType.Star);
                HeaderColumn1 = new GridLength(0.75, GridUnitType.Star);
                HeaderColumn2 = new GridLength(0.18, GridUnitType.Star);

                HeaderColumn0TextSize = 12;
                HeaderColumn1TextSize = 13;
                HeaderColumn2TextSize = 12;
            }
        }
    }

    /// <summary>
    /// One incident line: the date is formatted at construction and the comment is kept as given.
    /// </summary>
    public class CargoIncidencencesListViewModel
    {
        public string Date { get; set; }
        public string Coment { get; set; }

        public CargoIncidencencesListViewModel(DateTime date, string coment)
        {
            Coment = coment;
            Date = date.ToString("dd/MM/yyyy HH:mm");
        }
    }

    /// <summary>
    /// One row of a product table. The parameterless constructor makes the grey header row and the
    /// ProductModel constructor makes a white body row, with IsHeader/IsBody telling them apart.
    /// </summary>
    public class CargoProductsListViewModel
    {
        public string Name { get; set; }
        public string Comment { get; set; }

        public string Height { get; set; }
        public string Widtht { get; set; }
        public string Length { get; set; }
        public string Weight { get; set; }
        public string Volume { get; set; }
        public string Units { get; set; }

        public string Color { get; set; }

        public FleetProductsType MerchandiseType {get; set;}
        /// <summary>
        /// A header row returns the column title. A body row maps MerchandiseType to its translated
        /// label, and any enum value without a case returns an empty string.
        /// </summary>
        public string MerchandiseTypeString
        {
            get
            {
                string result = String.Empty;
                if (IsHeader)
                {
                    result = Translations.tipo_de_mercancia;
                }
                else
                {
                    switch (MerchandiseType)
                    {
                        case FleetProductsType.A_General:
                            result = Translations.a_general;
                            break;
                        case FleetProductsType.ADR:
                            result = Translations.adr;
                            break;
                        case FleetProductsType.B_ATP:
                            result = Translations.b_atp;
                            break;
                        case FleetProductsType.C_SolidBulkCargo:
                            result = Translations.c_solidbulkcargo;
                            break;
                        case FleetProductsType.D_LiquidBulkCargo:
                            result = Translations.d_liquidbulkcargo;
                            break;
                        case FleetProductsType.E_AbnormalOversizedTransport:
                            result = Translations.e_abnormaloversizedtransport;
                            break;
                        case FleetProductsType.F_Container:
                            result = Translations.f_container;
                            break;
                        case FleetProductsType.G_CarTransport:
                            result = Translations.g_cartransport;
                            break;
                        case FleetProductsType.H_SiloTransport:
                            result = Translations.h_silotransport;
                            break;
                        case FleetProductsType.I_LiveStock:
                            result = Translations.i_livestock;
                            break;
                        case FleetProductsType.J_WoodsTransport:
                            result = Translations.j_woodstransport;
                            break;
                        case FleetProductsType.K_GlassTransport:
                            result = Translations.k_glasstransport;
                            break;
                        case FleetProductsType.Animais:
                            result = Translations.animais;
                            break;
                        case FleetProductsType.Big_Bag:
                            result = Translations.big_bag;
                            break;
                        case FleetProductsType.Bobina:
                            result = Translations.bobina;
                            break;
                        case FleetProductsType.Caixas:
                            result = Translations.caixas;
                            break;
                        case FleetProductsType.Container:
                            result = Translations.container;
                            break;
                        case FleetProductsType.Diversos:
                            result = Translations.diversos;
                            break;
                        case FleetProductsType.Fardos:
                            result = Translations.fardos;
                            break;
                        case FleetProductsType.Fracionada:
                            result = Translations.fracionada;
                            break;
                        case FleetProductsType.Granel:
                            result = Translations.granel;
                            break;
                        case FleetProductsType.Metro_Cubico:
                            result = Translations.metro_cubico;
                            break;
                        case FleetProductsType.Milheiro:
                            result = Translations.milheiro;
                            break;
                        case FleetProductsType.Mudança:
                            result = Translations.mudança;
                            break;
                        case FleetProductsType.Paletes:
                            result = Translations.paletes;
                            break;
                        case FleetProductsType.Passageiro:
                            result = Translations.passageiro;
                            break;
                        case FleetProductsType.Sacos:
                            result = Translations.sacos;
                            break;
                        case FleetProductsType.Tambor:
                            result = Translations.tambor;
                            break;
                        case FleetProductsType.Unidades:
                            result = Translations.unidades;
                            break;
                    }
                }
                return result;
            }
        }


        public bool IsRefrigerated { get; set; }
        /// <summary>
        /// Inverse of IsRefrigerated, provided as a separate property for binding.
        /// </summary>
        public bool IsNotRefrigerated => !IsRefrigerated;
        public bool IsAdr { get; set; }
        public string Temperature { get; set; }
        public string AdrHeader { get; set; }

        public bool IsHeader { get; set; }
        /// <summary>
        /// Inverse of IsHeader, provided as a separate property for binding.
        /// </summary>
        public bool IsBody => !IsHeader;

        /// <summary>
        /// A green tick when the product is ADR, a red cross otherwise. Header rows never set
        /// IsAdr, so they would yield the cross.
        /// </summary>
        public LocalResources AdrSource
        {
            get
            {
                if (!IsAdr)
                {
                    return LocalResources.cross_red;
                }
                return LocalResources.tick_green;
            }
        }
        /// <summary>
        /// Same tick-or-cross rule as AdrSource, driven by IsRefrigerated.
        /// </summary>
        public LocalResources TemperatureSource
        {
            get
            {
                if (!IsRefrigerated)
                {
                    return LocalResources.cross_red;
                }
                return LocalResources.tick_green;
            }
        }

        /// <summary>
        /// Header row: only the grey color and IsHeader are set. Name, measures and flags stay null
        /// or false, and MerchandiseTypeString returns the column title.
        /// </summary>
        public CargoProductsListViewModel()
        {
            Color = "#D3D3D3";
            IsHeader = true;
        }

        /// <summary>
        /// Body row: copies name and comment, then fills the measure fields from the product's unit
        /// list.
        /// </summary>
        public CargoProductsListViewModel(ProductModel productModel)
        {
            Name = productModel.ProductName;
            Comment = productModel.ProductComment;

            Color = "#ffffff";

            // Each unit fills the field for its type, formatted "N2" in the current culture. For
            // example, 1234.5 becomes "1,234.50" under en-US. Later units of the same type
            // overwrite earlier ones, unlisted types are ignored, and measures without a unit stay
            // null.
            foreach (var item in productModel.Units)
            {
                switch (item.Type)
                {
                    case WS.Enums.UnitType.Height:
                        Height = item.Amount.ToString("N2");
                        break;
                    case WS.Enums.UnitType.Width:
                        Widtht = item.Amount.ToString("N2");
                        break;
                    case WS.Enums.UnitType.Length:
                        Length = item.Amount.ToString("N2");
                        break;
                    case WS.Enums.UnitType.Weight:
                        Weight = item.Amount.ToString("N2");
                        break;
                    case WS.Enums.UnitType.Volume:
                        Volume = item.Amount.ToString("N2");
                        break;
                    case WS.Enums.UnitType.Quantity:
                        Units = item.Amount.ToString("N2");
                        break;
                }
            }
            IsRefrigerated = productModel.IsRefrigerated;
            IsAdr = productModel.IsAdr;
            Temperature = productModel.Temperature;

            // Set explicitly so that IsBody and MerchandiseTypeString treat this as a data row.
            IsHeader = false;

            MerchandiseType = productModel.Type;
        }
    }

    /// <summary>
    /// Image descriptor: raw bytes plus a name, an id and a size in megabytes, with a formatted
    /// size for display.
    /// </summary>
    public class FleetImage
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public byte[] Content { get; set; }
        public double Size { get; set; }
        /// <summary>
        /// Formats Size with three decimals, strips a ".000" suffix, then turns "." into ",". With
        /// a culture that uses "." for decimals, 2 gives "2 MB" and 1.25 gives "1,250 MB". The
        /// output depends on the current culture's separators.
        /// </summary>
        public string SizeString => $"{Size.ToString("N3").Replace(".000", "").Replace(".", ",")} MB";

        /// <summary>
        /// Exposes ColorUtils.NorleliaColor as an instance property so it can be bound per item.
        /// </summary>
        public Color NorleliaColor => ColorUtils.NorleliaColor;
    }
}
