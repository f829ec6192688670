/*
 * Two notification channels: S3Report (0) and ServiceNotifification (1).
 */
namespace MobileApi.Comun.Enums
{
    public enum NotificationChanel
    {
        S3Report,
        ServiceNotifification
    }
}
