/*
 * Saved file kinds with explicit values 1 to 6; 0 has no name.
 */
namespace MobileApi.Comun.Enums
{
    public enum SavedFileType
    {
        CargoIncidence = 1,
        TripIncidence = 2,
        TransportDoc = 3,
        TachoDriver = 4,
        TachoVehicle = 5,
        PoiDocument = 6
    }
}
