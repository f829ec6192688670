/*
 * Notification ids in the 1000s; each explicit member is pinned to a fixed number, so reordering
 * them keeps their values.
 */
namespace ValvoLor.Services
{
    public enum NotificationIds
    {
        TrackingServiceNotification = 1001,
        ReportS3SuccesNotification = 1002,
        ReportS3FailNotification = 1003,
        PendingFilesNotification = 1004,
        ChatNotification = 1005,
        BatteryOptimizationNotification = 1006,
        AppRestartedNotification = 1007,
        CountryChangedNotification = 1008,
        /// <summary>
        /// The numbers jump here, so 1009 and 1013 to 1022 belong to no member.
        /// </summary>
        Fake1LocationsDetectedNotification = 1010,
        Fake2LocationsDetectedNotification = 1011,
        MockLocationsDetectedNotification = 1012,
        FakeDateLocationsDetectedNotification = 1023,
        AppNoLocationPermisionLocationsDetectedNotification = 1024,
        OnlyInUseLocationsDetectedNotification = 1025,
        // notifications of the Android project (005)
        SendLocations,
        LocationState,
        StartState,
        FTPState,
        AuthState,
        BelteRiaState,
    }
}
