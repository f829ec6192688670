/*
 * Two destinations valued 1 and 2; AddIncidence is 1 here but 2 in CargoDetailsLoadingDestination.
 */
namespace MobileApi.WS.Models.FleetManagement
{
    public enum CargoLoadingDestination
    {
        AddIncidence = 1,
        AddTransportDoc = 2
    }
}
