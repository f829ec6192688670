/*
 * Screen orientation; NotAllocated is 0, so it is the enum's default value.
 */
namespace MobileApi.Comun.Enums
{
    public enum ScreenOrientation
    {
        NotAllocated,
        Horizontal,
        Vertical
    }
}
