/*
 * Android notification channel ids, kept in the 2000s so they never collide with notification ids
 * in the 1000s or intent ids in the 3000s.
 */
namespace ValvoLor.Services
{
    public enum NotificationChannelsIds
    {
        TrackingServiceChannel = 2001,
        BatteryOptimizationChannel = 2002,
        PendingFilesChannel = 2003,
        ReportS3Channel = 2004,
        ChatChannel = 2005,
        AppRestartedChanel = 2006,
        CountryChangedChannel = 2007,
        FakeLocationChannel = 2008,
        // channels the Android project (005) tests for
        webAppService,
        RouteDescription,
        BreakStart,
    }
}
