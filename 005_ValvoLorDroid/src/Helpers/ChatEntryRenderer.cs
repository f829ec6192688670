/*
 * Renders ChatEntry as a native multi-line editor that shows a vertical scroll bar and lets the
 * user scroll the text inside the field.
 */
using Android.Content;
using Android.OS;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using ValvoLor.Droid.Helpers;
using ValvoLor.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ChatEntry), typeof(ChatEntryRenderer))]
namespace ValvoLor.Droid.Helpers
{
    public class ChatEntryRenderer : EditorRenderer
    {
        public ChatEntryRenderer(Context context) : base(context) { }
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            // Skips setup while detaching, when there is no new element or native control to
            // configure.
            if (Control == null || e.NewElement == null)
                return;

            Control.VerticalScrollBarEnabled = true;
            // With this movement method the text scrolls within the view's own height.
            Control.MovementMethod = ScrollingMovementMethod.Instance;
        }
    }
}
