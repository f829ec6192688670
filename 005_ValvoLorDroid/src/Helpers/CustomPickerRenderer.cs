/*
 * Gives CustomPicker on Android a borderless background and centres the selected text in the
 * native control.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ValvoLor.Helpers.CustomPicker), typeof(ValvoLor.Droid.Helpers.CustomPickerRenderer))]
namespace ValvoLor.Droid.Helpers
{
    public class CustomPickerRenderer : PickerRenderer
    {
        public CustomPickerRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {

                // A new GradientDrawable with a zero-width transparent stroke replaces the default
                // background. It is applied on every element change where a native control exists.
                var gradient = new GradientDrawable();

                gradient.SetStroke(0, Android.Graphics.Color.Transparent);
                Control.SetBackground(gradient);
                Control.Gravity = Android.Views.GravityFlags.Center;
            }
        }
    }
}
