/*
 * Draws CustomFrame by hand on Android as a rounded rectangle filled with the element's background
 * colour and outlined in its border colour. The stroke width scales with screen density, and the
 * Forms shadow is switched off on every draw.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ValvoLor.Helpers.CustomFrame), typeof(ValvoLor.Droid.Helpers.CustomFrameRenderer))]
namespace ValvoLor.Droid.Helpers
{
    public class CustomFrameRenderer : FrameRenderer
    {
        private readonly float _strokeDensity;

        public CustomFrameRenderer(Context context) : base(context)
        {
            // Stroke width in pixels, 1.25 dp: for example 2.5 px at density 2.0. It also sets how
            // far the drawn rectangle is inset.
            _strokeDensity = Resources.DisplayMetrics.Density * 1.25f;
        }

        protected override void OnDraw(Android.Graphics.Canvas canvas)
        {
            base.OnDraw(canvas);
            if (Element == null) return;
            Element.HasShadow = false;
            // The rectangle shrinks by one stroke width, and the canvas shifts by half of it
            // below, so the centred stroke stays inside the view's bounds.
            var outerRect = new RectF(0, 0, canvas.Width - _strokeDensity, canvas.Height - _strokeDensity);
            var outerPath = new Path();
            // CornerRadius is given in dp and converted to pixels here.
            float cornerRadius = TypedValue.ApplyDimension(ComplexUnitType.Dip, (float)Element.CornerRadius, Resources.DisplayMetrics);
            outerPath.AddRoundRect(outerRect, cornerRadius, cornerRadius, Path.Direction.Cw);

            using (var fillPaint = new Paint())
            using (var mStrokePaint = new Paint())
            {
                fillPaint.AntiAlias = true;
                mStrokePaint.AntiAlias = true;
                fillPaint.Color = Element.BackgroundColor.ToAndroid();
                mStrokePaint.Color = Element.BorderColor.ToAndroid();
                mStrokePaint.SetStyle(Paint.Style.Stroke);
                mStrokePaint.StrokeWidth = _strokeDensity;
                canvas.Translate(_strokeDensity / 2, _strokeDensity / 2);
                // The fill is drawn first and the stroke second, so the border paints over the
                // fill's edge.
                canvas.DrawPath(outerPath, fillPaint);
                canvas.DrawPath(outerPath, mStrokePaint);
            }
        }
    }
}
