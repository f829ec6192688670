using SkiaSharp;

namespace ValvoLor.Helpers.Views.PhotoCropping
{
    public static class SKCanvasExtensions
    {
        /// <summary>
        /// Dibuja el bitmap dentro de dest, escalado según stretch y alineado en cada eje.
        /// </summary>
        public static void DrawBitmap(this SKCanvas canvas, SKBitmap bitmap, SKRect dest, BitmapStretch stretch,
            BitmapAlignment horizontal = BitmapAlignment.Center, BitmapAlignment vertical = BitmapAlignment.Center, SKPaint paint = null)
        {
            if (stretch == BitmapStretch.Fill)
            {
                canvas.DrawBitmap(bitmap, dest, paint);
                return;
            }

            float scale = 1;
            if (stretch == BitmapStretch.Uniform)
                scale = System.Math.Min(dest.Width / bitmap.Width, dest.Height / bitmap.Height);
            else if (stretch == BitmapStretch.UniformToFill)
                scale = System.Math.Max(dest.Width / bitmap.Width, dest.Height / bitmap.Height);

            float width = scale * bitmap.Width;
            float height = scale * bitmap.Height;
            float left = Align(dest.Left, dest.Width, width, horizontal);
            float top = Align(dest.Top, dest.Height, height, vertical);

            canvas.DrawBitmap(bitmap, new SKRect(left, top, left + width, top + height), paint);
        }

        private static float Align(float start, float available, float size, BitmapAlignment alignment)
        {
            switch (alignment)
            {
                case BitmapAlignment.Start:
                    return start;
                case BitmapAlignment.End:
                    return start + available - size;
                default:
                    return start + (available - size) / 2;
            }
        }
    }
}
