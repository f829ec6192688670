/*
 * State of the cargo details page, reached from a trip (to declare the cargo loaded or unloaded)
 * or from the cargo lists (to add an incidence or the signed transport documents). The palets
 * pickers start at the numbers the service holds for the cargo.
 */
using MobileApi.Comun.Enums;
using MobileApi.Traducciones;
using MobileApi.WS.Models.FleetManagement;
using System.Collections.Generic;

namespace MobileApi.Comun.BindingModels
{
    public class CargoDetailsPageBinding : FleetBaseBinding
    {
        List<CargoIncidencencesListViewModel> _IncidencesList { get; set; }

        public CargoModel Cargo { get; set; }

        public bool ShowPalets { get; set; }

        public int StartSendedPalets { get; set; }
        public int MaxSendedPalets { get; set; }
        public int MinSendedPalets { get; set; }

        public int StartRecivedPalets { get; set; }
        public int MaxRecivedPalets { get; set; }
        public int MinRecivedPalets { get; set; }

        public int StartDamagedPalets { get; set; }
        public int MaxDamagedPalets { get; set; }
        public int MinDamagedPalets { get; set; }

        public int NumberOfPcsSended => StartSendedPalets;
        public int NumberOfPcsReceived => StartRecivedPalets;
        public int NumberOfPcsDamaged => StartDamagedPalets;

        /// <summary>
        /// The palets are only changed while declaring the cargo from its trip.
        /// </summary>
        public bool CanEditCargo { get; set; }

        /// <summary>
        /// Without the cargo details from the service nothing can be declared.
        /// </summary>
        public bool CanDeclareCargo => Cargo != null;

        public string MapsUrl { get; set; }
        public bool MapEnabled => !string.IsNullOrEmpty(MapsUrl);

        public CustomButtonWithPictureBinding DeclareButton { get; set; }
        public CustomButtonWithPictureBinding MapsButton { get; set; }

        public List<CargoIncidencencesListViewModel> IncidencesList
        {
            get => _IncidencesList;
            set
            {
                _IncidencesList = value;
                OnPropertyChanged(nameof(IncidencesList));
            }
        }

        public CargoDetailsPageBinding(CargoListItemModel selectedCargo, TripModel trip, TravelsPageType selectionMode, CargoModel cargo)
            : this(selectedCargo, cargo)
        {
            CanEditCargo = true;
            DeclareButton = selectionMode == TravelsPageType.DeclareCargoLoad
                ? new CustomButtonWithPictureBinding(Translations.btn_set_loaded, LocalResources.load)
                : new CustomButtonWithPictureBinding(Translations.btn_set_unloaded, LocalResources.unload);
        }

        public CargoDetailsPageBinding(CargoListItemModel selectedCargo, CargoListType incidenceType, CargoModel cargo)
            : this(selectedCargo, cargo)
        {
            CanEditCargo = false;
            DeclareButton = incidenceType == CargoListType.SignedTransportDoc
                ? new CustomButtonWithPictureBinding(Translations.btn_add_transport_docs, LocalResources.add_doc)
                : new CustomButtonWithPictureBinding(Translations.btn_add_incidence, LocalResources.add_incidence);
        }

        private CargoDetailsPageBinding(CargoListItemModel selectedCargo, CargoModel cargo) : base()
        {
            Cargo = cargo;
            CargoListItemModel palets = (CargoListItemModel)cargo ?? selectedCargo;

            ShowPalets = palets.IsPalets;

            StartSendedPalets = palets.SendedPalets;
            MinSendedPalets = 0;
            MaxSendedPalets = 999;

            StartRecivedPalets = palets.RecivedPalets;
            MinRecivedPalets = 0;
            MaxRecivedPalets = 999;

            StartDamagedPalets = palets.DamagedPalets;
            MinDamagedPalets = 0;
            MaxDamagedPalets = 999;

            MapsUrl = selectedCargo.RouteUrlForGoogleMaps;
            MapsButton = new CustomButtonWithPictureBinding(Translations.btn_see_route, MapEnabled ? LocalResources.maps : LocalResources.maps_disabled, true, MapEnabled);

            IncidencesList = new List<CargoIncidencencesListViewModel>();
        }
    }
}
