/*
 * Ids for notification intents and their extras, kept in the 3000s apart from channel and
 * notification ids.
 */
namespace ValvoLor.Services
{
    public enum NotificationIntentsIds
    {
        AndroidNotificationsExtra = 3001, //value des Notis
        AndroidChannelIdExtra = 3002,
        TrackingServiceIntent = 3003,
        BatteryOptimizationIntent = 3004,
        ChatIntent = 3005,
        PendingFilesIntent = 3006,
        S3ReportIntent = 3007,
        AppRestartIntent = 3008,
        CountryChangedIntent = 3009,
        FakeLocationIntent = 3010,
        // extras of the tracking service's notification intent (005)
        ViewID,
        NotificationAction,
    }
}
