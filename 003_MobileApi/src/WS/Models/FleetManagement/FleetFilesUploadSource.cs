/*
 * Fleet file upload sources, explicitly valued 1 to 3; 0 has no name.
 */
namespace MobileApi.WS.Models.FleetManagement
{
    public enum FleetFilesUploadSource
    {
        CargoIncidence = 1,
        TravelIncidence = 2,
        SignedTransportDocs = 3
    }
}
