/*
 * Registers CustomEditor's Android renderer, which clears the native editor's default background
 * so only the Forms styling shows.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ValvoLor.Helpers.CustomEditor), typeof(ValvoLor.Droid.Helpers.CustomEditorRenderer))]
namespace ValvoLor.Droid.Helpers
{ 
    public class CustomEditorRenderer : EditorRenderer
    {
        public CustomEditorRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            // OldElement is null only on first attachment, so the background is cleared once per
            // renderer.
            if (e.OldElement == null)
            {
                Control.Background = null;
            }
        }
    }
}
