/*
 * Documentation sources; Unknown is 0, the default, then Driver, Vehicle and Trailer.
 */
namespace MobileApi.WS.Models.FileDownlod
{
    public enum DocumentationSource
    {
        Unknown,
        Driver,
        Vehicle,
        Trailer
    }
}
