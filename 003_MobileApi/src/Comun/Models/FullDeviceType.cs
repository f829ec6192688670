/*
 * Bundles the device platform with tablet and notch flags. The two-argument constructor sets
 * HasNotch to false, so only the three-argument form can record a notch.
 */
using MobileApi.Comun.Enums;

namespace MobileApi.Comun.Models
{
    public class FullDeviceType
    {
        public DeviceType DeviceType { get; set; }
        public bool IsTablet { get; set; }
        public bool HasNotch { get; set; }

        public FullDeviceType(DeviceType deviceType, bool isTablet, bool hasNotch)
        {
            DeviceType = deviceType;
            IsTablet = isTablet;
            HasNotch = hasNotch;
        }

        public FullDeviceType(DeviceType deviceType, bool isTablet)
        {
            DeviceType = deviceType;
            IsTablet = isTablet;
            HasNotch = false;
        }
    }
}
