/*
 * A picture-only button that keeps its frame's background in step with the Enabled flag of its
 * binding context. When the binding context changes, it unhooks ChangedProperty from the previous
 * binding, casts the new context, subscribes to it and paints the frame. From then on,
 * ChangedProperty repaints the frame whenever Enabled is raised. Exceptions from the cast or the
 * painting are logged through LogRepository at the path resolved in the constructor.
 */
using System;
using System.ComponentModel;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Tables;
using Newtonsoft.Json;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApi.SqLite.Repository;
using Rg.Plugins.Popup.Pages;

namespace ValvoLor.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomButtonOnlyPicture : CustomBaseButton
    {

        private const LogContext _context = LogContext.CustomButtonOnlyPicture;
        private readonly string DbPath;

        public CustomButtonOnlyPicture()
        {
            // The path is resolved before anything else, so every catch block below can log.
            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();
        }

        private CustomButtonOnlyPictureBinding ParseBinding()
        {
            CustomButtonOnlyPictureBinding binding = null;
            try
            {
                // A null context casts to null without throwing. A context of another type throws,
                // and that is logged here and ends as null.
                binding = (CustomButtonOnlyPictureBinding)BindingContext;
            }
            catch (Exception ex)
            {
                binding = null;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in ParseBinding", ex);

            }
            return binding;

        }

        private CustomButtonOnlyPictureBinding _binding;
        protected override void OnBindingContextChanged()
        {
            try
            {
                // The old binding is unhooked first, so a replaced binding's Enabled changes no
                // longer repaint this button.
                if (_binding != null)
                {
                    _binding.PropertyChanged -= ChangedProperty;
                }
                _binding = ParseBinding();
                if (_binding != null)
                {
                    _binding.PropertyChanged += ChangedProperty;
                }
                // A null binding, whether from no context or a wrong type, is painted as enabled.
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

                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in OnBindingContextChanged", ex);

            }
            // Called outside the try, so the base handler runs even if painting failed.
            base.OnBindingContextChanged();
        }

        public void ChangedProperty(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // The name is taken from CustomButtonBinding, and the binding is re-read from
                // BindingContext rather than taken from the sender.
                if (e.PropertyName == nameof(CustomButtonBinding.Enabled))
                {
                    CustomButtonOnlyPictureBinding binding = ParseBinding();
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

                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in ChangedProperty", ex);

            }
        }

    }
}
