using MobileApi.Comun.Enums;
using MobileApi.Traducciones;
using MobileApi.WS.Models.FleetManagement;
using System.Collections.Generic;
using System.Linq;

namespace MobileApi.Comun.BindingModels
{
    public class AddIncidenceToTrip
    {
        public int TripId { get; set; }
        public int CustomerTripId { get; set; }

        public string DatesRanges { get; set; }
        public string DatesRangesHeader { get; set; }
        public string DatesRangesConfirmed { get; set; }

        public string FirstLoadHeader { get; set; }
        public string FirstLoadName { get; set; }
        public string FirstLoadAdress { get; set; }

        public string LastLoadHeader { get; set; }
        public string LastLoadName { get; set; }
        public string LastLoadAdress { get; set; }

        public string PublicComent { get; set; }
        public string PublicComentDescription { get; set; }
        public bool PublicComentVisible => !string.IsNullOrEmpty(PublicComentDescription);

        public CustomButtonWithPictureBinding Button { get; set; }

        public string IncidencesHeader { get; set; }
        public string IncidencesDateHeader { get; set; }
        public string IncidencesCommentHeader { get; set; }
        public List<CargoIncidencencesListViewModel> IncidencesList { get; set; }
        public bool HasIncidences => IncidencesList.Count > 0;
        public bool HasNoIncidences => !HasIncidences;
        public string HasNoIncidencesText { get; set; }

        public AddIncidenceToTrip(TripWithIncidencesModel trip)
        {
            TripId = trip.ID_DB;
            CustomerTripId = trip.ID_Client;

            DatesRanges = trip.Begin.ToString("dd/MM/yyyy HH:mm") + " - " + trip.End.ToString("dd/MM/yyyy HH:mm");
            DatesRangesHeader = Translations.confirmed_date;
            DatesRangesConfirmed = trip.BeginConfirmed.ToString("dd/MM/yyyy HH:mm") + " - " + trip.EndConfirmed.ToString("dd/MM/yyyy HH:mm");

            FirstLoadHeader = Translations.first_load;
            FirstLoadName = trip.FirstLoad?.Name;
            FirstLoadAdress = trip.FirstLoad?.AddressShort;

            LastLoadHeader = Translations.last_delivery;
            LastLoadName = trip.LastDelivery?.Name;
            LastLoadAdress = trip.LastDelivery?.AddressShort;

            PublicComent = Translations.public_comment;
            PublicComentDescription = trip.PublicObservation;

            Button = new CustomButtonWithPictureBinding(Translations.btn_add_incidence, LocalResources.add_incidence);

            IncidencesHeader = Translations.incidences;
            IncidencesDateHeader = Translations.creation_date;
            IncidencesCommentHeader = Translations.incidence_description;
            IncidencesList = (trip.Incidences ?? new List<TripIncidencePreviewViewModel>())
                .Select(x => new CargoIncidencencesListViewModel(x.CreationDate, x.Description)).ToList();
            HasNoIncidencesText = Translations.no_incidences_in_trip;
        }
    }
}
