/*
 * Request for one cargo by id and customer, with a CargoDetailsLoadingDestination mode and a
 * location.
 */
namespace MobileApi.WS.Models.FleetManagement
{
    public class GetCargoDetailsModel: BaseRequestModel
    {
        public int CargoID { get; set; }
        public int Numcli { get; set; }
        public CargoDetailsLoadingDestination Mode { get; set; }
        public OptimicedLocationModel Location { get; set; }
    }
}
