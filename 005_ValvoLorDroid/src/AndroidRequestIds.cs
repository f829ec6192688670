namespace ValvoLor.Droid
{
    /// <summary>
    /// Request codes of the runtime permission dialogs and of the settings screens the activity opens.
    /// </summary>
    public enum AndroidRequestIds
    {
        AccessFineLocation = 1,
        AccessBackgroundLocation = 2,
        NotificationPermission = 3,
        PermissionRequestId = 4,
        PermissionRequestId2 = 5,
        PermissionRequestOverlay = 6,
        PermissionRequestStorage = 7,
        TACHOREADERLOCATION = 8
    }
}
