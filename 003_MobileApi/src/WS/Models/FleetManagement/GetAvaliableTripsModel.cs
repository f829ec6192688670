/*
 * Trip query by customer and TripSelectionMode, carrying an OptimicedLocationModel position.
 */
namespace MobileApi.WS.Models.FleetManagement
{
    public class GetAvaliableTripsModel : BaseRequestModel
    {
        public int Numcli { get; set; }
        public TripSelectionMode Mode { get; set; }
        public OptimicedLocationModel Location { get; set; }
    }
}
