/*
 * Six phases of a touch action; Entered is 0 and so is the default value.
 */
namespace ValvoLor.Helpers.Views.PhotoCropping
{
    public enum TouchActionType
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Exited,
        Cancelled
    }
}
