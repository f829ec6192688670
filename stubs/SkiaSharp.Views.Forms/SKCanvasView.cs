// Stand-in for SkiaSharp.Views.Forms' SKCanvasView (package not served): a view drawn with SkiaSharp. Each
// InvalidateSurface (and each new size) paints the view into a raster surface of its size through PaintSurface.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        public SKSize CanvasSize { get; private set; }

        public void InvalidateSurface()
        {
            int width = (int)Math.Ceiling(Width);
            int height = (int)Math.Ceiling(Height);
            if (width <= 0 || height <= 0)
                return;

            var info = new SKImageInfo(width, height);
            using (var surface = SKSurface.Create(info))
            {
                if (surface == null)
                    return;
                CanvasSize = new SKSize(width, height);
                OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
                surface.Canvas.Flush();
            }
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            PaintSurface?.Invoke(this, e);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }
    }

    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }
}
