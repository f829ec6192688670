/*
 * Notification contract: it sends, deletes one, all or a channel's notifications, and shows
 * toasts, with the duration and type enums it uses.
 */
namespace ValvoLor.Services
{
    public interface INotificationService
    {
        void SendNotification(NotificationModel noti);
        /// <summary>
        /// Leaving out toastType shows a plain Toast rather than a SnackBar.
        /// </summary>
        void ShowToast(string message, ToastDuration duration,ToastType toastType=ToastType.Toast);
        void DeleteNotification(NotificationIds notiId);
        void DeleteAllNotifications();
        void DeleteNotificationOfChanel(NotificationChannelsIds channelId);
    }
    public enum ToastDuration
    {
        /// <summary>
        /// Short is 0, so an unset duration is Short.
        /// </summary>
        Short,
        Long
    }
    public enum ToastType
    {
        Toast,
        SnackBar,
    }
}
