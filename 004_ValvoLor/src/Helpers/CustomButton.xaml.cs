/*
 * Colours a button's frame to match the Enabled flag of its CustomButtonBinding context and keeps
 * that colour in step when the flag changes. When the binding context changes, the button
 * unsubscribes from the previous binding, subscribes to the new one and repaints. Exceptions are
 * caught and written to a SQLite-backed log instead of being thrown.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;


namespace ValvoLor.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomButton : CustomBaseButton
	{
        //Log info:
        static LogContext _context = LogContext.Helpers;
        /// <summary>
        /// Resolved once per instance; a fresh LogRepository is opened on this path for each logged
        /// error.
        /// </summary>
        private string DbPath = new Services.DBPathService().GetDBPath();

        public CustomButton()
		{
            InitializeComponent();
		}

        /// <summary>
        /// Holds the binding currently subscribed to, so its handler can be detached when the
        /// context is replaced.
        /// </summary>
        CustomButtonBinding _binding;

        #region Métodos

        /// <summary>
        /// Returns null when BindingContext is null, because the cast of null succeeds. It also
        /// returns null when BindingContext is another type, because the cast throws and the error
        /// is logged.
        /// </summary>
        private CustomButtonBinding ParseBinding()
        {
            CustomButtonBinding bind=null;
            try
            {
                bind =(CustomButtonBinding)BindingContext;
            }
            catch (Exception ex)
            {
                bind = null;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ParseBinding", ex);            
            }

            return bind;
        }

        #endregion

        #region Eventos
        protected override void OnBindingContextChanged()
        {
            try
            {
                // Detaching first keeps a previous binding from repainting this button after it is
                // replaced.
                if (_binding != null)
                    _binding.PropertyChanged -= ChangedProperty;
                _binding = ParseBinding();
                if (_binding != null)
                {
                    _binding.PropertyChanged += ChangedProperty;
                }
                // With no usable binding, the button falls back to the enabled look.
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
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in OnBindingContextChanged", ex);
            }
            // Runs even when the steps above fail, because their exception is caught.
            base.OnBindingContextChanged();
        }

        public void ChangedProperty(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                // Changes to any other property leave the background untouched.
                if (e.PropertyName == "Enabled")
                {
                    // Re-reads the current BindingContext rather than using the sender.
                    var binding = ParseBinding();
                    if (binding != null)
                    {
                        if (binding.Enabled)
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
                }

            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ChangedProperty", ex);
            }
        }
        #endregion
    }
}
