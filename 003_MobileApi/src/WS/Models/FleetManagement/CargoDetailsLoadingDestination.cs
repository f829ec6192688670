/*
 * Cargo detail destinations with explicit values 1 to 3; 0 names none.
 */
namespace MobileApi.WS.Models.FleetManagement
{
    public enum CargoDetailsLoadingDestination
    {
        DeclareLoad = 1,
        AddIncidence = 2,
        AddTransportDoc = 3
    }
}
