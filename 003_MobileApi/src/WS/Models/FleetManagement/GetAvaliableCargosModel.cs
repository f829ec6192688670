/*
 * Request for a customer's cargos, filtered by a CargoLoadingDestination mode.
 */
namespace MobileApi.WS.Models.FleetManagement
{
    public class GetAvaliableCargosModel: BaseRequestModel
    {
        public int Numcli { get; set; }
        public CargoLoadingDestination Mode { get; set; }
    }
}
