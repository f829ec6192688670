// Stand-in for Xamarin.Forms.Platform.Android (Forms.Init/SetFlags, ExportRendererAttribute, FormsAppCompatActivity,
// renderer base classes, ElementChangedEventArgs, ColorExtensions, PlatformEffect, Context.FromPixels) over the real Xamarin.Forms core. What Forms needs
// from a platform (Device.PlatformServices, the renderer registrar, showing pages) is the phone stand-in's part:
// it sets Forms.Initializing (run by Forms.Init) and listens to FormsAppCompatActivity.ApplicationLoaded. The activity's
// lifecycle drives the Forms Application's start, sleep and resume, as the real FormsAppCompatActivity does.
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>The phone's part of Forms.Init (platform services, renderer registrar...).</summary>
        public static Action<Context, Bundle> Initializing { get; set; }
        public static Context Context { get; private set; }
        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Initializing?.Invoke(activity, bundle);
            IsInitialized = true;
        }

        public static void SetFlags(params string[] flags) => Device.SetFlags(flags);
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        /// <summary>Raised with the activity when it loads its Forms application (the phone shows its pages).</summary>
        public static event Action<FormsAppCompatActivity> ApplicationLoaded;

        /// <summary>The Forms application this activity shows.</summary>
        public Application FormsApplication { get; private set; }

        bool started;

        /// <summary>The Forms application follows the activity: it starts with the first OnStart, resumes with a later one
        /// and sleeps on OnStop.</summary>
        protected override void OnStart()
        {
            base.OnStart();
            if (FormsApplication == null) return;
            if (started) FormsApplication.SendResume();
            else FormsApplication.SendStart();
            started = true;
        }

        protected override void OnStop()
        {
            base.OnStop();
            FormsApplication?.SendSleep();
        }

        protected void LoadApplication(Application application)
        {
            FormsApplication = application ?? throw new ArgumentNullException(nameof(application));
            Application.SetCurrentApplication(application);
            ApplicationLoaded?.Invoke(this);
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) =>
            new global::Android.Graphics.Color((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));
    }

    public static class ContextExtensions
    {
        public static double FromPixels(this Context self, double pixels) => pixels / self.Resources.DisplayMetrics.Density;
    }

    /// <summary>An app's effect on Android: Container is the element's native view (Control its inner control, if any).</summary>
    public abstract class PlatformEffect : PlatformEffect<ViewGroup, global::Android.Views.View> { }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    /// <summary>A native view standing for a Forms element; SetElement gives it its element (OnElementChanged).</summary>
    public abstract class VisualElementRenderer<TElement> : global::Android.Views.View where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }

        public TElement Element { get; private set; }

        /// <summary>The element's size in pixels.</summary>
        public override int Width => Element == null ? 0 : (int)(Element.Width * Resources.DisplayMetrics.Density);
        public override int Height => Element == null ? 0 : (int)(Element.Height * Resources.DisplayMetrics.Density);

        public void SetElement(TElement element)
        {
            var old = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context) { }
        public TNativeView Control { get; private set; }
        protected void SetNativeControl(TNativeView control) => Control = control;
    }

    /// <summary>Renderers of text inputs: their native control is an EditText made with the element.</summary>
    public abstract class EditTextRenderer<TView> : ViewRenderer<TView, EditText> where TView : View
    {
        protected EditTextRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            if (e.NewElement != null && Control == null)
                SetNativeControl(new EditText(Context));
            base.OnElementChanged(e);
        }
    }

    public class EntryRenderer : EditTextRenderer<Entry>
    {
        public EntryRenderer(Context context) : base(context) { }
    }

    public class EditorRenderer : EditTextRenderer<Editor>
    {
        public EditorRenderer(Context context) : base(context) { }
    }

    public class PickerRenderer : EditTextRenderer<Picker>
    {
        public PickerRenderer(Context context) : base(context) { }
    }

    public class FrameRenderer : VisualElementRenderer<Frame>
    {
        public FrameRenderer(Context context) : base(context) { }
    }
}
