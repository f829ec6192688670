/*
 * Declares a handler delegate for touch events and the four rectangle corners, numbered clockwise
 * from UpLeft (0) to LowLeft (3).
 */
namespace ValvoLor.Helpers.Views.PhotoCropping
{
    public delegate void TouchActionEventHandler(object sender, TouchActionEventArgs args);

    public enum RectangleCornerIndex
    {
        UpLeft,
        UpRight,
        LowRight,
        LowLeft
    }
}
