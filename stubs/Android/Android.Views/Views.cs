// Stand-in for Android.Views (View, ViewGroup, Window, GravityFlags, MotionEvent) and Android.Widget (TextView, EditText,
// GridLayout, Toast) of Mono.Android: plain views that hold their properties; drawing goes to a Canvas; a touch given
// to a view (DispatchTouchEvent) goes to its touch listener (Touch); a toast goes to the phone (AndroidHost.ToastShown).
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags { NoGravity = 0, CenterHorizontal = 1, CenterVertical = 16, Center = 17, Start = 8388611 }

    [Register("android/view/View", DoNotGenerateAcw = true)]
    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }
        public Context Context { get; }
        public int Id { get; set; }
        public virtual int Width { get; private set; }
        public virtual int Height { get; private set; }
        public Drawable Background { get; set; }
        public bool VerticalScrollBarEnabled { get; set; }
        public Content.Res.Resources Resources => Context?.Resources ?? Content.Res.Resources.System;

        public void SetBackground(Drawable background) => Background = background;
        public void Layout(int l, int t, int r, int b) { Width = r - l; Height = b - t; }
        public virtual void ForceLayout() { }

        /// <summary>Draws the view (its OnDraw) onto the canvas.</summary>
        public void Draw(Canvas canvas) => OnDraw(canvas);
        protected virtual void OnDraw(Canvas canvas) { }

        public event EventHandler<TouchEventArgs> Touch;

        /// <summary>A touch on the view: its touch listener takes it (false: none listens).</summary>
        public bool DispatchTouchEvent(MotionEvent e)
        {
            Touch?.Invoke(this, new TouchEventArgs(e));
            return Touch != null;
        }

        public sealed class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(MotionEvent e) { Event = e; }
            public MotionEvent Event { get; }
        }
    }

    [Register("android/view/ViewGroup", DoNotGenerateAcw = true)]
    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }
    }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

    /// <summary>One finger's touch at (x, y), in the view's pixels.</summary>
    [Register("android/view/MotionEvent", DoNotGenerateAcw = true)]
    public sealed class MotionEvent : Java.Lang.Object
    {
        readonly float x, y;
        MotionEvent(MotionEventActions action, float x, float y) { ActionMasked = action; this.x = x; this.y = y; }
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent(action, x, y);
        public MotionEventActions ActionMasked { get; }
        public int ActionIndex => 0;
        public int GetPointerId(int pointerIndex) => 0;
        public float GetX(int pointerIndex) => x;
        public float GetY(int pointerIndex) => y;
    }

    [Register("android/view/Window", DoNotGenerateAcw = true)]
    public sealed class Window : Java.Lang.Object
    {
        public Color StatusBarColor { get; private set; }
        public void SetStatusBarColor(Color color) => StatusBarColor = color;
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    [Register("android/widget/TextView", DoNotGenerateAcw = true)]
    public class TextView : Views.View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; }
        public Views.GravityFlags Gravity { get; set; }
        public Text.Method.IMovementMethod MovementMethod { get; set; }
    }

    [Register("android/widget/EditText", DoNotGenerateAcw = true)]
    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    [Register("android/widget/GridLayout", DoNotGenerateAcw = true)]
    public class GridLayout : Views.View
    {
        public GridLayout(Context context) : base(context) { }
    }

    [Register("android/widget/Toast", DoNotGenerateAcw = true)]
    public sealed class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => AndroidHost.Toast(text);
    }
}
