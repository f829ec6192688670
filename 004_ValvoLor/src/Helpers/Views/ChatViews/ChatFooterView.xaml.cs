/*
 * Provides the chat footer: a text entry, a send button and a picture button, all reported to the
 * host through the ChatFooterHandler event. The entry's focus changes adjust padding on notched
 * Android devices and announce focus. Sending text trims the entry, clears it and raises the event
 * with the message. Picking a picture checks storage permission, reads and resizes the photo,
 * shows a yes/no preview pop-up, and raises the event with the bytes on confirmation. Each handler
 * logs its own exceptions to the SQLite log at DbPath rather than letting them propagate.
 */
using MobileApi;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using System;
using System.Threading.Tasks;
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Helpers.Views.ChatViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatFooterView : ContentView
    {
        /// <summary>
        /// Database path used to open a new LogRepository each time an error is logged.
        /// </summary>
        private string DbPath;
        private FullDeviceType _deviceType;
        const LogContext _context = LogContext.ChatOperator;

        /// <summary>
        /// Host subscribers receive the EntryFocused, MessageSended and PictureSended
        /// notifications; with no subscriber, sends are dropped.
        /// </summary>
        public EventHandler<ChatFooterHandlerModel> ChatFooterHandler { get; set; }

        public ChatFooterView()
        {
            DbPath = new DBPathService().GetDBPath();
            _deviceType = new SharedActionsService().GetFullDeviceType();
            InitializeComponent();

            // Resize mode makes the Android window shrink when the keyboard opens, so the footer
            // stays above the keyboard.
            Xamarin.Forms.Application.Current.On<Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);

            txtMsg.Focused += (sender, e) => { EntryFocused(true); };
            txtMsg.Unfocused += (sender, e) => { EntryFocused(false); };

            // Android starts with 20 bottom padding; EntryFocused later toggles it only on notched
            // devices.
            if (_deviceType.DeviceType == DeviceType.Android)
            {
                entryGrid.Padding = new Thickness(0, 0, 0, 20);
            }
        }

        public void EntryFocused(bool focused)
        {
            try
            {
                // Focus removes the bottom padding and unfocus restores the 20 set in the
                // constructor; other devices keep their padding.
                if (_deviceType.DeviceType == DeviceType.Android && _deviceType.HasNotch)
                {
                    if (focused)
                    {
                        // Make the message box top align
                        entryGrid.Padding = new Thickness(0, 0, 0, 0);
                    }
                    else
                    {
                        // Make the message box bottom align
                        entryGrid.Padding = new Thickness(0, 0, 0, 20);
                    }
                }

                // Only gaining focus is announced; losing focus changes padding but raises no
                // event.
                if (focused && ChatFooterHandler != null)
                {
                    ChatFooterHandler(this, new ChatFooterHandlerModel(ChatHandlerType.EntryFocused));
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in EntryFocused", ex);
            }
        }

        private void btnSendPicture_Tapped(object sender, EventArgs e)
        {
            try
            {
                SendPicture();
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnSendPicture_Tapped", ex);
            }
        }

        private void btnSend_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (ChatFooterHandler != null)
                {
                    // Null or whitespace text becomes empty and is not sent; "  hi " is sent as
                    // "hi".
                    var msg = txtMsg.Text?.Trim() ?? string.Empty;
                    if (msg != string.Empty)
                    {
                        // The entry is cleared before the event is raised, so handlers see an
                        // empty box.
                        txtMsg.Text = string.Empty;
                        ChatFooterHandler(this, new ChatFooterHandlerModel(ChatHandlerType.MessageSended, msg));
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnSend_Tapped", ex);
            }
        }

        /// <summary>
        /// Being async void, exceptions after the first await never reach btnSendPicture_Tapped, so
        /// this catch is what logs them.
        /// </summary>
        private async void SendPicture()
        {
            try
            {
                await SendPictureAsync();
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SendPicture", ex);
            }
        }

        private async Task SendPictureAsync()
        {
            var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.StorageRead>();
            if (status != Xamarin.Essentials.PermissionStatus.Granted)
            {
                // Android asks through Xamarin.Essentials; other platforms use the service's own
                // storage prompt and its returned status.
                status = new SharedActionsService().GetDeviceType() == DeviceType.Android
                    ? await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.StorageRead>()
                    : new SharedActionsService().AskStoragePermission();
            }

            // If picking is unsupported or permission is not granted, the method ends with no
            // message to the user.
            if (Plugin.Media.CrossMedia.Current.IsPickPhotoSupported && status == Xamarin.Essentials.PermissionStatus.Granted)
            {
                var result = await Xamarin.Essentials.MediaPicker.PickPhotoAsync();
                if (result != null)
                {
                    byte[] imageBytes;
                    using (var stream = await result.OpenReadAsync())
                    using (var ms = new System.IO.MemoryStream())
                    {
                        await stream.CopyToAsync(ms);
                        imageBytes = ms.ToArray();
                    }

                    // The resize may return null, in which case no preview is shown and nothing is
                    // sent.
                    imageBytes = await new SharedActionsService().ResizeImageAsync(imageBytes, 350);
                    if (imageBytes != null)
                    {
                        CustomNavigation.ShowPopUp(
                        new PopUpView(new PopUpPageBinding
                        {
                            PopUpType = PopUpType.ImagePreview,
                            AutoClose = false,
                            ButtonsType = PopUpButtonsType.YesNo,
                            ImgArray = imageBytes,
                            YesTask = new Task(() =>
                            {
                                // The confirmation task may run off the UI thread, so the event is
                                // marshalled to the main thread before handlers touch views.
                                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    if (ChatFooterHandler != null)
                                    {
                                        ChatFooterHandler(this, new ChatFooterHandlerModel(ChatHandlerType.PictureSended, imageBytes));
                                    }
                                });
                            }),

                        }));
                    }
                }
            }
        }

        public void FocusTextBox()
        {
        }
    }
}
