/*
 * Registers CustomEntry's Android renderer, which strips the native field's background and centres
 * its text, the same styling BorderlessEntry gets.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ValvoLor.Helpers.CustomEntry), typeof(ValvoLor.Droid.Helpers.CustomEntryRenderer))]
namespace ValvoLor.Droid.Helpers
{ 
    public class CustomEntryRenderer : EntryRenderer
    {
        public CustomEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // OldElement is null only on first attachment, so this styling runs once per renderer.
            if (e.OldElement == null)
            {
                Control.Background = null;
                Control.Gravity = Android.Views.GravityFlags.Center;
            }
        }
    }
}
