/*
 * Keeps the background of the frameToEnable frame in step with the Enabled flag of a
 * CustomButtonWithPictureBinding binding context. When the context changes, it unsubscribes from
 * the previous binding, casts the new context, subscribes to its PropertyChanged event and paints
 * the enabled or disabled background. Later "Enabled" notifications repaint on the main thread.
 * Every caught exception is written through a LogRepository opened at DbPath.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace ValvoLor.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomButtonWithPicture : CustomBaseButton
    {
        /// <summary>
        /// Resolved once in the constructor and used by every catch block to open a LogRepository.
        /// </summary>
        readonly string DbPath;
        static LogContext _context = LogContext.CustomButtonWithPicture;
        /// <summary>
        /// Remembers the subscribed binding so its handler can be detached when the context
        /// changes; otherwise an old binding would keep repainting this button.
        /// </summary>
        private CustomButtonWithPictureBinding _binding;
        public CustomButtonWithPicture()
        {
            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();
        }

        private CustomButtonWithPictureBinding ParseBinding()
        {
            CustomButtonWithPictureBinding newBinding = null;
            try
            {
                // A context of another type makes the cast throw, so the method logs and returns
                // null; a null context casts to null without throwing.
                newBinding = (CustomButtonWithPictureBinding)this.BindingContext;
            }
            catch (Exception ex)
            {
                newBinding = null;
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(_context, LogType.Error, $"Error in ParseBinding", ex);
            }
            return newBinding;
        }

        private async void ChangeColorOnTapped()
        {
            try
            {
                // Flashes the disabled background for 500 ms, then restores the enabled one
                // regardless of the binding's Enabled value.
                await Task.Run(async () =>
                {
                    // changer background color d'un frame
                    frameToEnable.Background = ColorUtils.DisabledBackground();
                    frameToEnable.ForceLayout();
                    await Task.Delay(500);
                    frameToEnable.Background = ColorUtils.EnabledBackground();
                    frameToEnable.ForceLayout();
                });
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(_context, LogType.Error, $"Error in ChangeColorOnTapped", ex);
            }
        }

        protected override void OnBindingContextChanged()
        {
            try
            {
                // Detach from the previous binding before replacing it so only one binding drives
                // the colour.
                if (_binding != null)
                {
                    _binding.PropertyChanged -= ChangedProperty;
                }
                _binding = ParseBinding();
                if (_binding != null)
                {
                    _binding.PropertyChanged += ChangedProperty;
                }

                // A missing or non-matching context is painted as enabled.
                if (_binding == null || _binding.Enabled)
                {
                    frameToEnable.Background = ColorUtils.EnabledBackground();
                    frameToEnable.ForceLayout();
                }
                else
                {
                    frameToEnable.Background = ColorUtils.DisabledBackground();
                    frameToEnable.ForceLayout();
                    
                }
            }

            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(_context, LogType.Error, $"Error in OnBindingContextChanged", ex);
            }

            // Runs after the try/catch, so the base notification still happens when the logic
            // above fails.
            base.OnBindingContextChanged();
        }

        public void ChangedProperty(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == "Enabled")
                {
                    // Re-reads the current BindingContext rather than using the sender, so the
                    // colour follows whatever is bound now.
                    var newBinding = ParseBinding();
                    if (newBinding != null)
                    {
                        // The repaint is queued on the main thread because PropertyChanged can be
                        // raised from a background thread.
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            if (newBinding.Enabled)
                            {
                                frameToEnable.Background = ColorUtils.EnabledBackground();
                                frameToEnable.ForceLayout();
                            }
                            else
                            {
                                frameToEnable.Background = ColorUtils.DisabledBackground();
                                frameToEnable.ForceLayout();
                            }
                        });
                    }
                }
            }
            catch(Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(_context, LogType.Error, $"Error in ChangedProperty", ex);
            }
        }
    }
}
