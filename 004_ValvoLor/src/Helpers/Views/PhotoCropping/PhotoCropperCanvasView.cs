using System;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace ValvoLor.Helpers.Views.PhotoCropping
{
    /// <summary>
    /// Lienzo que muestra la foto girada (RotateBitmap) y el rectángulo de recorte; CroppedBitmap
    /// devuelve la foto girada recortada a ese rectángulo. Con aspectRatio (ancho / alto) el
    /// rectángulo es el mayor centrado con esa proporción; sin él, la foto entera.
    /// </summary>
    public class PhotoCropperCanvasView : SKCanvasView
    {
        private readonly SKBitmap bitmap;
        private readonly float? aspectRatio;
        private int rotationDegrees;

        private readonly SKPaint cornerStroke = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            Color = SKColors.White,
            StrokeWidth = 3
        };

        public PhotoCropperCanvasView(SKBitmap bitmap, float? aspectRatio = null)
        {
            this.bitmap = bitmap;
            this.aspectRatio = aspectRatio;
        }

        public SKBitmap CroppedBitmap
        {
            get
            {
                using (SKBitmap rotated = GetRotatedBitmap())
                {
                    SKRectI crop = SKRectI.Round(GetCropRect(rotated.Width, rotated.Height));
                    SKBitmap cropped = new SKBitmap(crop.Width, crop.Height);
                    using (SKCanvas canvas = new SKCanvas(cropped))
                    {
                        canvas.DrawBitmap(rotated, crop, new SKRect(0, 0, crop.Width, crop.Height));
                    }
                    return cropped;
                }
            }
        }

        public void RotateBitmap(int degrees)
        {
            rotationDegrees = degrees;
            InvalidateSurface();
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);

            SKImageInfo info = e.Info;
            SKCanvas canvas = e.Surface.Canvas;

            using (SKBitmap rotated = GetRotatedBitmap())
            {
                float scale = Math.Min((float)info.Width / rotated.Width, (float)info.Height / rotated.Height);
                float left = (info.Width - scale * rotated.Width) / 2;
                float top = (info.Height - scale * rotated.Height) / 2;

                canvas.Clear();
                canvas.DrawBitmap(rotated, new SKRect(left, top, left + scale * rotated.Width, top + scale * rotated.Height));

                SKRect crop = GetCropRect(rotated.Width, rotated.Height);
                canvas.DrawRect(new SKRect(left + scale * crop.Left, top + scale * crop.Top,
                                           left + scale * crop.Right, top + scale * crop.Bottom), cornerStroke);
            }
        }

        private SKBitmap GetRotatedBitmap()
        {
            double radians = Math.PI * rotationDegrees / 180;
            float sine = (float)Math.Abs(Math.Sin(radians));
            float cosine = (float)Math.Abs(Math.Cos(radians));
            int width = (int)Math.Ceiling(cosine * bitmap.Width + sine * bitmap.Height);
            int height = (int)Math.Ceiling(sine * bitmap.Width + cosine * bitmap.Height);

            SKBitmap rotated = new SKBitmap(width, height);
            using (SKCanvas canvas = new SKCanvas(rotated))
            {
                canvas.Clear();
                canvas.Translate(width / 2f, height / 2f);
                canvas.RotateDegrees(rotationDegrees);
                canvas.Translate(-bitmap.Width / 2f, -bitmap.Height / 2f);
                canvas.DrawBitmap(bitmap, new SKPoint());
            }
            return rotated;
        }

        private SKRect GetCropRect(int width, int height)
        {
            if (!aspectRatio.HasValue || aspectRatio.Value <= 0)
                return new SKRect(0, 0, width, height);

            float cropWidth = width;
            float cropHeight = width / aspectRatio.Value;
            if (cropHeight > height)
            {
                cropHeight = height;
                cropWidth = height * aspectRatio.Value;
            }
            float left = (width - cropWidth) / 2;
            float top = (height - cropHeight) / 2;
            return new SKRect(left, top, left + cropWidth, top + cropHeight);
        }
    }
}
