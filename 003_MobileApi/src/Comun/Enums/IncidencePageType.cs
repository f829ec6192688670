/*
 * Incidence page kinds with explicit values 1 to 3; 0 matches no member.
 */
namespace MobileApi.Comun.Enums
{
    public enum IncidencePageType
    {
        CargoIncidence = 1,
        TripIncidence = 2,
        TransportDocs = 3,
    }
}
