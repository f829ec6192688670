/*
 * A popup page that shows the text and actions of a PopUpPageBinding. When automatic close is
 * configured, a background thread waits the given seconds and then pops the popup, but only if the
 * inScreen flag shows it is still displayed. Yes and No run their optional task and then pop the
 * popup. Errors are written to the SQLite log at DbPath. When a country-change popup disappears,
 * its pending task and notification are removed.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading;
using System.Threading.Tasks;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Helpers
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class PopUpView : PopupPage
    {
        private const LogContext _context = LogContext.PopUpView;

        PopUpPageBinding _binding;
        string DbPath;

        /// <summary>
        /// Set in OnAppearing and cleared in OnDisappearing, so the delayed auto-close never pops a
        /// popup that was already dismissed.
        /// </summary>
        bool inScreen;

        public PopUpView(PopUpPageBinding binding)
        {
            DbPath = new DBPathService().GetDBPath();
            _binding = binding;
            BindingContext = _binding;

            InitializeComponent();

            frmColor.Background = ColorUtils.EnabledBackground();
            // With AutoClose true, tapping outside the frame dismisses the popup.
            CloseWhenBackgroundIsClicked = _binding.AutoClose;
        }

        protected override void OnAppearing()
        {
            try
            {
                inScreen = true;
                if (_binding != null && _binding.HasAutomaticClose)
                {
                    new Thread(async () =>
                    {
                        // For example, with AutoCloseSeconds 5 the popup is popped five seconds
                        // after appearing, unless it disappeared first.
                        await Task.Delay(TimeSpan.FromSeconds(_binding.AutoCloseSeconds.Value));
                        if (inScreen)
                            CustomNavigation.PopPopUp();
                    }).Start();
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "OnAppearing", ex);
            }
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            inScreen = false;

            // This runs for every dismissal route (button, background tap or auto-close), so the
            // country-change task and notification are cleared once the popup is gone.
            if (_binding != null && _binding.PopUpType == PopUpType.CountryChanged)
            {
                new FenveToRepository(DbPath).DeleteTask(FenveToType.CountryChangeNotification);
                new NotificationService().DeleteNotification(NotificationIds.CountryChangedNotification);
            }
            base.OnDisappearing();
        }


        private void btnYes_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (_binding.YesTask != null)
                {
                    // The task runs to completion before the popup is popped. If it throws, the
                    // catch logs the error and PopPopUp is skipped, so the popup stays open.
                    _binding.YesTask.RunSynchronously();
                }

                CustomNavigation.PopPopUp();
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in btnYes_Tapped", ex);
            }
        }

        private void btnNo_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (_binding.NoTask != null)
                {
                    // Same order as the Yes handler: the No task runs first, and the popup is
                    // popped only if it does not throw.
                    _binding.NoTask.RunSynchronously();
                }

                CustomNavigation.PopPopUp();
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in btnNo_Tapped", ex);
            }
        }

        private void btnClose_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Close runs no task and only dismisses the popup.
                CustomNavigation.PopPopUp();
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in btnClose_Tapped", ex);
            }
        }
    }
}
