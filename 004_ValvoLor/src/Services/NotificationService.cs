/*
 * Passes notification requests to the platform's INotificationService, which is resolved through
 * DependencyService on each call. The class itself posts nothing, shows nothing and deletes
 * nothing.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace ValvoLor.Services
{
    public class NotificationService
    {
        /// <summary>
        /// This class never initializes the list, so it stays null until other code assigns it.
        /// </summary>
        public static List<long> ChatNotifications;
        public void SendNotification(NotificationModel noti)
        {
            DependencyService.Get<INotificationService>().SendNotification(noti);
        }

        /// <summary>
        /// By default it shows a short toast of the toast type.
        /// </summary>
        public void ShowToast(string message, ToastDuration duration = ToastDuration.Short, ToastType toastType = ToastType.Toast)
        {
            DependencyService.Get<INotificationService>().ShowToast(message, duration, toastType);
        }

        public void DeleteNotification(NotificationIds notiId)
        {
            DependencyService.Get<INotificationService>().DeleteNotification(notiId);
        }

        public void DeleteAllNotifications()
        {
            DependencyService.Get<INotificationService>().DeleteAllNotifications();
        }
        /// <summary>
        /// Removes only the notifications on the given channel.
        /// </summary>
        public void DeleteNotificationOfChanel(NotificationChannelsIds channelId)
        {
            DependencyService.Get<INotificationService>().DeleteNotificationOfChanel(channelId);
        }
    }
}
