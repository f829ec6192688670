/*
 * Keeps a button's frame background in step with the Enabled flag of its binding context. When the
 * binding context changes, the button detaches from the old binding's PropertyChanged event,
 * attaches to the new one and paints the frame right away. Later changes to Enabled repaint the
 * frame through ChangedProperty. Any exception is written to the SQLite log at DbPath instead of
 * being thrown.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using System;
using System.ComponentModel;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Helpers
{
    /// <summary>
    /// Custom button for a posted driver
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomButtonForPostedDriver : CustomBaseButton
    {
        static LogContext _context = LogContext.CustomButtonForPostedDriver;
        private string DbPath;
        private CustomButtonForPostedDriverBinding _binding;

        /// <summary>
        /// Constructor of CustomButton
        /// </summary>
        public CustomButtonForPostedDriver()
        {
            // DbPath is set before InitializeComponent so the error logging in every handler has a
            // database path.
            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();
        }

        private CustomButtonForPostedDriverBinding ParseBinding()
        {
            CustomButtonForPostedDriverBinding c;
            try
            {
                // A context of another type throws on the cast, which is logged and yields null; a
                // null context casts to null without any log entry.
                c = (CustomButtonForPostedDriverBinding)this.BindingContext;
            }
            catch (Exception ex)
            {
                c = null;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ParseBinding", ex);
            }
            return c;
        }

        protected override void OnBindingContextChanged()
        {
            try
            {
                // Detaching first stops a replaced binding from still repainting this button.
                if (_binding != null)
                {
                    _binding.PropertyChanged -= ChangedProperty;
                }
                _binding = ParseBinding();
                if (_binding != null)
                {
                    _binding.PropertyChanged += ChangedProperty;
                }

                // With no usable binding, the frame is shown as enabled.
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
            // The base handler runs even if the code above failed and was logged.
            base.OnBindingContextChanged();
        }

        /// <summary>
        /// Button changed property
        /// </summary>
        /// <param name="sender">Object sender</param>
        /// <param name="e">Property changed event.</param>
        public void ChangedProperty(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Only changes to Enabled repaint the frame; other property names are ignored.
                if (e.PropertyName == "Enabled")
                {
                    // The current binding context is read again rather than taken from sender.
                    CustomButtonForPostedDriverBinding c = ParseBinding();

                    // If the context is no longer this binding type, the frame keeps its current
                    // background.
                    if (c != null)
                    {
                        if (c.Enabled)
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
    }
}
