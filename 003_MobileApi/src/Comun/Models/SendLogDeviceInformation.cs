/*
 * Collects battery, tracking, overlay and location-fix status into one object whose ToString
 * renders a single labelled line. The parameterless constructor fills defaults through the full
 * constructor. The two string properties turn missing timestamps into the literal "NULL".
 */
using System;
using MobileApi.Comun.Enums;

namespace MobileApi.Comun.Models
{
    public class SendLogDeviceInformation
    {
        public bool BatterySavingEnabled { get; set; }
        public bool BatteryOptimizationEnabled { get; set; }
        public bool TrackingEnabled { get; set; }
        public bool OverlayEnabled { get; set; }
        public LocationPermissions TrackingPermissions { get; set; }
        public int BatteryLevel { get; set; }
        public DateTime? LastGpsLocation { get; set; }
        public DateTime? LastGsmLocation { get; set; }
        public string LastGpsLocationString
        {
            get
            {
                if (!LastGpsLocation.HasValue)
                    return "NULL";
                // In a custom format, '/' and ':' are replaced by the current culture's date and
                // time separators, so the output can vary by culture.
                return LastGpsLocation.Value.ToString("dd/MM/yyyy HH:mm:ss");
            }
        }
        public string LastGsmLocationString
        {
            get
            {
                if (!LastGsmLocation.HasValue)
                    return "NULL";
                return LastGsmLocation.Value.ToString("dd/MM/yyyy HH:mm:ss");
            }
        }

        /// <summary>
        /// Defaults: every flag is false, permissions are Denied, the battery level is -100, and
        /// there are no location timestamps.
        /// </summary>
        public SendLogDeviceInformation()
        : this(false, false, false, LocationPermissions.Denied, -100, null, null, false)
        {
        }

        public SendLogDeviceInformation(bool batterySavingEnabled, bool batteryOptimizationEnabled, bool trackingEnabled,
                                        LocationPermissions trackingPermissions, int batteryLevel, DateTime? lastGpsLocation,
                                        DateTime? lastGsmLocation, bool overlayEnabled)
        {
            BatterySavingEnabled = batterySavingEnabled;
            BatteryOptimizationEnabled = batteryOptimizationEnabled;
            TrackingEnabled = trackingEnabled;
            TrackingPermissions = trackingPermissions;
            BatteryLevel = batteryLevel;
            LastGpsLocation = lastGpsLocation;
            LastGsmLocation = lastGsmLocation;
            OverlayEnabled = overlayEnabled;
        }

        /// <summary>
        /// TrackingPermissions prints its enum name under the label TrackingPermissionsEnabled, and
        /// bools print as True or False. For example, the defaults end with "BatteryLevel: -100,
        /// LastGpsLocation: NULL, LastGsmLocation: NULL".
        /// </summary>
        public override string ToString()
        {
            return string.Format("BatterySavingEnabled: {0}, BatteryOptimizationEnabled: {1}, TrackingEnabled: {2}, " +
                                 "OverlayEnabled: {3}, TrackingPermissionsEnabled: {4}, BatteryLevel: {5}, " +
                                 "LastGpsLocation: {6}, LastGsmLocation: {7}", BatterySavingEnabled, BatteryOptimizationEnabled, TrackingEnabled,
                                                                               OverlayEnabled, TrackingPermissions, BatteryLevel,
                                                                               LastGpsLocationString, LastGsmLocationString);
        }
    }
}
