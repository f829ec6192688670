/*
 * Two tacho file kinds: Driver (0) and Vehicle (1).
 */
namespace MobileApi.WS.Enums
{
    public enum DeviceTachoFileType
    {
        Driver,
        Vehicle
    }
}
