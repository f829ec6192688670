/*
 * Android side of the app's notification service, registered with the Xamarin.Forms dependency
 * service. It posts system notifications, shows toasts and snackbars, and cancels notifications by
 * id or by channel. It also holds a receiver that runs after the phone boots. SendNotification
 * filters chat messages against the shared ChatNotifications list on
 * ValvoLor.Services.NotificationService, then PrivateSendNotification builds and posts the
 * notification. Methods that call Android APIs catch exceptions and write them to the log
 * repository at DbPath instead of throwing. The boot receiver either reopens MainActivity or posts
 * a notification through this same class.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Google.Android.Material.Snackbar;
using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using System;
using System.Collections.Generic;
using System.Linq;
using ValvoLor.Droid.Services;
using ValvoLor.Services;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(ValvoLor.Droid.Services.NotificationService))]
namespace ValvoLor.Droid.Services
{
    /// <summary>
    /// Registered through the Dependency attribute above, so shared code gets this class through
    /// DependencyService and never builds it directly.
    /// </summary>
    class NotificationService : INotificationService
    {
        /// <summary>
        /// Found once in the constructor and reused by every error log call in this instance.
        /// </summary>
        private string DbPath;

        private const LogContext _context = LogContext.NotificationService;

        public NotificationService()
        {
            DbPath = new DBPathService().GetDataBasePath();
        }

        public void SendNotification(NotificationModel noti)
        {
            try
            {
                // Non-chat notifications are always posted. A chat notification is posted only the
                // first time its ChatMessageId is seen by this process.
                if (!noti.IsChatNotification)
                {
                    PrivateSendNotification(noti);
                }
                else if (HasToShowChatNotification(noti.ChatMessageId.Value))
                {
                    // The id is recorded before posting, and PrivateSendNotification swallows its
                    // own errors. So a message whose post failed is still treated as shown, and
                    // later calls with that id are skipped.
                    ChatNotificationShowed(noti.ChatMessageId.Value);
                    PrivateSendNotification(noti);
                }
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SendNotification", e);
            }
        }

        private void PrivateSendNotification(NotificationModel noti)
        {
            try
            {
                var notificationManager = (NotificationManager)Android.App.Application.Context.GetSystemService(Android.App.Application.NotificationService);
                // If the system service is not available, nothing is posted and no error is
                // logged.
                if (notificationManager != null)
                {
                    Intent intent = new Intent(Android.App.Application.Context, typeof(MainActivity));
                    // The notification id and channel id travel as extras, so MainActivity can
                    // tell which notification opened it.
                    intent.PutExtra(NotificationIntentsIds.AndroidNotificationsExtra.ToString(), (int)noti.NotificationId);
                    intent.PutExtra(NotificationIntentsIds.AndroidChannelIdExtra.ToString(), (int)noti.NotificationChannelId);
                    // The request code comes from NotificationIntent. With UpdateCurrent, two
                    // notifications that share that value share one PendingIntent, and both open
                    // with the extras of the latest call.
                    PendingIntent pending = PendingIntent.GetActivity(Android.App.Application.Context, (int)noti.NotificationIntent, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Mutable);

                    // Everything except chat and country-changed notifications is ongoing.
                    // Lock-screen visibility is Private for chat, Public for country-changed and
                    // Secret for all others. Only the webAppService channel is marked as a
                    // service; all other channels are marked as messages.
                    Notification.Builder builder = new Notification.Builder(Android.App.Application.Context)
                        .SetContentTitle(noti.Tittle)
                        .SetContentText(noti.Description)
                        .SetSmallIcon(Resource.Drawable.notification_template_icon_bg)
                        .SetOngoing(!noti.IsChatNotification && !noti.IsCountryChangedNotification)
                        .SetVisibility(noti.IsChatNotification ? NotificationVisibility.Private : noti.IsCountryChangedNotification ? NotificationVisibility.Public : NotificationVisibility.Secret)
                        .SetCategory(noti.NotificationChannelId == NotificationChannelsIds.webAppService ? Notification.CategoryService : Notification.CategoryMessage);

                    if (noti.IsChatNotification || noti.IsCountryChangedNotification)
                    {
                        Bitmap icon = BitmapFactory.DecodeResource(Android.App.Application.Context.Resources, Resource.Drawable.Logo_Qualanex_Monocolor_Transparente_Azul_B);
                        builder.SetLargeIcon(icon);
                    }

                    // RouteDescription notifications get no tap action. Instead they get maximum
                    // priority and an expandable big-text style.
                    if (noti.NotificationChannelId != NotificationChannelsIds.RouteDescription)
                    {
                        builder.SetContentIntent(pending);
                    }
                    else
                    {
                        builder.SetPriority((int)NotificationPriority.Max);
                        builder.SetStyle(new Notification.BigTextStyle());
                    }

                    // Channels exist only from API 26 (O). On older devices the notification is
                    // built without a channel.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                    {
                        NotificationManager manager = (NotificationManager)Android.App.Application.Context.GetSystemService(Android.App.Application.NotificationService);
                        NotificationImportance importance = noti.IsChatNotification || noti.IsCountryChangedNotification || noti.IsFakeLocationNotification ? NotificationImportance.Max : NotificationImportance.Low;
                        // The channel id is the enum member's name, and the same string is used by
                        // SetChannelId and by DeleteNotificationOfChanel. Android keeps the first
                        // importance, sound and vibration given to an existing channel id, so
                        // later changes here do not reach channels already created.
                        NotificationChannel chan1 = new NotificationChannel(noti.NotificationChannelId.ToString(), noti.NotificationChannelString, importance);
                        // The badge shows only for BreakStart, chat and country-changed
                        // notifications.
                        chan1.SetShowBadge(noti.NotificationChannelId == NotificationChannelsIds.BreakStart || noti.IsChatNotification || noti.IsCountryChangedNotification);
                        chan1.LockscreenVisibility = noti.IsChatNotification || noti.IsFakeLocationNotification
                                                        ? NotificationVisibility.Private
                                                        : NotificationVisibility.Public;

                        if (noti.IsFakeLocationNotification)
                        {
                            // The pattern is: no delay, vibrate 250 ms, pause 250 ms, vibrate 250
                            // ms. The sound is a raw resource of the app package.
                            chan1.SetVibrationPattern(new long[] { 0, 250, 250, 250 });
                            var Sound = Android.Net.Uri.Parse("android.resource://com.qualanex/raw/zumbido");
                            chan1.SetSound(Sound, null);
                        }

                        manager.CreateNotificationChannel(chan1);
                        builder.SetChannelId(noti.NotificationChannelId.ToString());
                    }

                    // Flags are set after Build, so they are added to whatever flags the builder
                    // produced.
                    Notification notification = builder.Build();
                    if (noti.NotificationChannelId == NotificationChannelsIds.webAppService)
                    {
                        // The web app service notification cannot be swiped away. Chat
                        // notifications are marked as a group summary, and all other notifications
                        // are removed when tapped.
                        notification.Flags |= NotificationFlags.OngoingEvent | NotificationFlags.NoClear;
                    }
                    else if (noti.IsChatNotification)
                    {
                        notification.Flags |= NotificationFlags.GroupSummary | NotificationFlags.AutoCancel;
                    }
                    else
                    {
                        notification.Flags |= NotificationFlags.AutoCancel;
                    }

                    // Each chat notification uses its own ChatNotificationId. Other notifications
                    // use the NotificationIds value, so posting the same kind again replaces the
                    // earlier one.
                    int notificationId = noti.IsChatNotification ? noti.ChatNotificationId.Value : (int)noti.NotificationId;
                    MainActivity.VerifyNotificatonPermissions();
                    notificationManager.Notify(notificationId, notification);
                }
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SendNotification", e);
            }
        }

        public void ShowToast(string message, ToastDuration duration, ToastType toastType = ToastType.Toast)
        {
            // Any type other than Toast falls through to a snackbar.
            if (toastType == ToastType.Toast)
            {
                ShowToastPrivate(message, duration);
            }
            else
            {
                ShowSnackbar(message, duration);
            }
        }

        public void ShowToastPrivate(string message, ToastDuration duration)
        {
            try
            {
                // The toast is queued onto the UI thread and this method returns at once. An
                // exception thrown inside the lambda happens later on the main thread, outside
                // this try block.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    Toast.MakeText(Android.App.Application.Context, message, duration == ToastDuration.Short ? Android.Widget.ToastLength.Short : Android.Widget.ToastLength.Long).Show();
                });
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ShowToast", e);
            }
        }
        public void ShowSnackbar(string message, ToastDuration duration)
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // The snackbar is attached to the content view of the current MainActivity, so
                    // it needs that activity to exist and have a layout.
                    View rootView = MainActivity._Instance.FindViewById(Android.Resource.Id.Content);

                    int dura = duration == ToastDuration.Short ? Snackbar.LengthShort : Snackbar.LengthLong;
                    Snackbar snackbar = Snackbar.Make(rootView, message, dura);
                    snackbar.Show();
                });
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ShowSnackbar", e);
            }
        }

        public void DeleteNotification(NotificationIds notiId)
        {
            try
            {
                var notificationManager = (NotificationManager)Android.App.Application.Context.GetSystemService(Android.App.Application.NotificationService);
                // Only ids posted under a NotificationIds value can be cancelled this way. Chat
                // notifications use ChatNotificationId.
                notificationManager.Cancel((int)notiId);
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in DeleteNotification", e);
            }
        }

        public void DeleteAllNotifications()
        {
            try
            {
                var notificationManager = (NotificationManager)Android.App.Application.Context.GetSystemService(Android.App.Application.NotificationService);
                // Cancels one id for each member of NotificationIds. Chat notifications are
                // removed only if their ChatNotificationId equals one of those values.
                List<NotificationIds> noti = Enum.GetValues(typeof(NotificationIds)).Cast<NotificationIds>().ToList();
                foreach (var notiId in noti)
                {
                    notificationManager.Cancel((int)notiId);
                }
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in DeleteAllNotification", e);
            }
        }

        /// <summary>
        /// Returns false only when the id is already in the shared list. A null list or an error
        /// gives true, so failures lean toward showing the notification.
        /// </summary>
        private bool HasToShowChatNotification(long id)
        {
            bool showNoti = true;
            try
            {
                if (ValvoLor.Services.NotificationService.ChatNotifications != null)
                {
                    // The list is copied to an array before the lookup.
                    long[] listIds = ValvoLor.Services.NotificationService.ChatNotifications.ToArray();
                    if (listIds.Contains(id))
                    {
                        showNoti = false;
                    }
                }
            }
            catch (Exception e)
            {
                showNoti = true;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in HasToShowChatNotification", e);
            }
            return showNoti;
        }

        private void ChatNotificationShowed(long id)
        {
            try
            {
                // The shared list is created on first use. Every chat id shown is appended to it
                // and nothing here removes ids.
                if (ValvoLor.Services.NotificationService.ChatNotifications == null)
                {
                    ValvoLor.Services.NotificationService.ChatNotifications = new List<long>();
                }
                ValvoLor.Services.NotificationService.ChatNotifications.Add(id);
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ChatNotificationShowed", e);
            }
        }

        public void DeleteNotificationOfChanel(NotificationChannelsIds channelId)
        {
            try
            {
                var notificationManager = (NotificationManager)Android.App.Application.Context.GetSystemService(Android.App.Application.NotificationService);
                // Only notifications that are currently showing are checked. The comparison uses
                // the enum-name channel id set when posting, and notifications without a channel
                // id never match.
                Android.Service.Notification.StatusBarNotification[] notis = notificationManager.GetActiveNotifications();
                foreach (var noti in notis)
                {
                    if (noti.Notification.ChannelId == channelId.ToString())
                    {
                        notificationManager.Cancel(noti.Id);
                    }
                }
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in DeleteNotificationOfChanel", e);
            }
        }
    }

    /// <summary>
    /// Receiver for boot-completed and quick-boot power-on broadcasts. Senders must hold the
    /// RECEIVE_BOOT_COMPLETED permission.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = true, Permission = "android.permission.RECEIVE_BOOT_COMPLETED", Name = "com.qualanex.RestartReciver")]
    [IntentFilter(new[] {
    Android.Content.Intent.ActionBootCompleted,
        "android.intent.action.QUICKBOOT_POWERON", "com.htc.intent.action.QUICKBOOT_POWERON"}, Categories = new[] { Android.Content.Intent.CategoryDefault })]
    public class RestartReciver : BroadcastReceiver
    {
        private const LogContext _context = LogContext.RestartReciver;
        // Unlike the service's field, the path is looked up again on every access.
        private string DbPath => new DBPathService().GetDataBasePath();

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                // With overlay permission the app is opened directly. NewTask is needed because
                // the start comes from the application context, not an activity. The extra uses
                // the same key as tapped notifications, so MainActivity receives
                // AppRestartedNotification either way.
                if (new SharedActionsService().HasOverlayPermissions())
                {
                    Intent IRparam = new Intent(Android.App.Application.Context, typeof(MainActivity));
                    IRparam.PutExtra(NotificationIntentsIds.AndroidNotificationsExtra.ToString(), (int)NotificationIds.AppRestartedNotification);
                    IRparam.AddFlags(ActivityFlags.NewTask);
                    Android.App.Application.Context.StartActivity(IRparam);
                }
                else
                {
                    // Without overlay permission, the user is shown a notification instead. It
                    // uses the translated app name as the title and the translated phone-restarted
                    // text as the body.
                    new NotificationService().SendNotification(new NotificationModel(NotificationIds.AppRestartedNotification, Translations.app_name, Translations.telefono_reiniciado));
                }
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in OnReceive", e);
            }
        }
    }
}
