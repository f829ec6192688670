namespace MobileApi.Comun.Enums
{
    /// <summary>
    /// Seconds between positions (DeviceSettings.GpsFrequency); Live shows the speed on the main menu.
    /// </summary>
    public enum TrackingFrecuency
    {
        Live = 10
    }
}
