/*
 * Request for the incidences of one trip, by trip id and customer.
 */
namespace MobileApi.WS.Models.FleetManagement
{
    public class GetTripIncidencesListModel: BaseRequestModel
    {
        public int TripID { get; set; }
        public int Numcli { get; set; }
    }
}
