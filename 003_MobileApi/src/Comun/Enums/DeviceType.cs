/*
 * Four device platforms, Ios through HgoM, valued 0 to 3.
 */
namespace MobileApi.Comun.Enums
{
    public enum DeviceType
    {
        Ios,
        Android,
        Windows,
        HgoM
    }
}
