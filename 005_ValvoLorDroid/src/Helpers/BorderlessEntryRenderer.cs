/*
 * Registers BorderlessEntry's Android renderer, which removes the native field's background and
 * centres its text when the renderer first receives an element.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ValvoLor.Helpers.BorderlessEntry), typeof(ValvoLor.Droid.Helpers.BorderlessEntryRenderer))]
namespace ValvoLor.Droid.Helpers
{ 
    public class BorderlessEntryRenderer : EntryRenderer
    {
        public BorderlessEntryRenderer(Context context) : base(context)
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
