/*
 * Five trip selection modes, valued 0 to 4 in declared order.
 */
namespace MobileApi.WS.Models.FleetManagement
{
    public enum TripSelectionMode
    {
        DeclareLoadLoaded,
        UnLoaded,
        AddLoadIncidence,
        AddSignedTransportDocs,
        AddTravelIncidence
    }
}
