namespace ValvoLor.Droid.Services
{
    /// <summary>
    /// What a notification's intent asks the activity to do when it is tapped.
    /// </summary>
    public enum NotificationActions
    {
        View
    }
}
