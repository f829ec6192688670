/*
 * Seven kinds of device settings change, valued 0 through 6 by declaration order.
 */
namespace MobileApi.Comun.Enums
{
    public enum DeviceSettingsChanged
    {
        LogOut,
        DriverChanged,
        DriverSlotOnlyUpdate,
        DriverSlot,
        GpsSettings,
        GpsEnabledState,
        MainMenuButtonsChanged,
    }
}
