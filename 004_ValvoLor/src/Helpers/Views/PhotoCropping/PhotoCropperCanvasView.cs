using System;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace ValvoLor.Helpers.Views.PhotoCropping
{
    /// <summary>
    /// Lienzo que muestra la foto girada (RotateBitmap) y el rectángulo de recorte; CroppedBitmap
    /// devuelve la foto girada recortada a ese rectángulo. Con aspectRatio (ancho / alto) el
    /// rectángulo empieza siendo el mayor centrado con esa proporción; sin él, la foto entera.
    /// Cada esquina se arrastra con el dedo (TouchEffect) sin salir de la foto ni de la proporción;
    /// al girar la foto el rectángulo vuelve a empezar.
    /// </summary>
    public class PhotoCropperCanvasView : SKCanvasView
    {
        // distancia (en unidades de Xamarin.Forms) a la que un toque agarra una esquina
        private const double CornerTouchRadius = 30;

        private readonly SKBitmap bitmap;
        private readonly float? aspectRatio;
        private int rotationDegrees;
        // rectángulo de recorte, en píxeles de la foto girada
        private SKRect cropRect;
        private RectangleCornerIndex? draggedCorner;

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
            cropRect = GetStartRect(GetRotatedSize());

            TouchEffect touchEffect = new TouchEffect();
            touchEffect.TouchAction += OnTouchEffectAction;
            Effects.Add(touchEffect);
        }

        public SKBitmap CroppedBitmap
        {
            get
            {
                using (SKBitmap rotated = GetRotatedBitmap())
                {
                    SKRectI crop = SKRectI.Round(cropRect);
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
            cropRect = GetStartRect(GetRotatedSize());
            InvalidateSurface();
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);

            SKImageInfo info = e.Info;
            SKCanvas canvas = e.Surface.Canvas;

            using (SKBitmap rotated = GetRotatedBitmap())
            {
                SKMatrix display = GetDisplayMatrix(new SKSize(info.Width, info.Height), new SKSizeI(rotated.Width, rotated.Height));

                canvas.Clear();
                canvas.DrawBitmap(rotated, display.MapRect(new SKRect(0, 0, rotated.Width, rotated.Height)));
                canvas.DrawRect(display.MapRect(cropRect), cornerStroke);
            }
        }

        private void OnTouchEffectAction(object sender, TouchActionEventArgs args)
        {
            if (Width <= 0 || Height <= 0 || CanvasSize.IsEmpty)
                return;

            // del punto tocado (unidades de Xamarin.Forms) a píxeles del lienzo y de la foto girada
            SKPoint pixel = new SKPoint((float)(CanvasSize.Width * args.Location.X / Width), (float)(CanvasSize.Height * args.Location.Y / Height));
            SKMatrix display = GetDisplayMatrix(CanvasSize, GetRotatedSize());
            switch (args.Type)
            {
                case TouchActionType.Pressed:
                    draggedCorner = null;
                    float nearest = (float)(CornerTouchRadius * CanvasSize.Width / Width);
                    foreach (RectangleCornerIndex corner in Enum.GetValues(typeof(RectangleCornerIndex)))
                    {
                        float distance = SKPoint.Distance(display.MapPoint(GetCorner(corner)), pixel);
                        if (distance < nearest)
                        {
                            nearest = distance;
                            draggedCorner = corner;
                        }
                    }
                    break;

                case TouchActionType.Moved:
                case TouchActionType.Released:
                    if (draggedCorner.HasValue && display.TryInvert(out SKMatrix inverse))
                    {
                        MoveCorner(draggedCorner.Value, inverse.MapPoint(pixel));
                        InvalidateSurface();
                    }
                    if (args.Type == TouchActionType.Released)
                        draggedCorner = null;
                    break;

                case TouchActionType.Cancelled:
                    draggedCorner = null;
                    break;
            }
        }

        private SKPoint GetCorner(RectangleCornerIndex corner)
        {
            switch (corner)
            {
                case RectangleCornerIndex.UpLeft:
                    return new SKPoint(cropRect.Left, cropRect.Top);
                case RectangleCornerIndex.UpRight:
                    return new SKPoint(cropRect.Right, cropRect.Top);
                case RectangleCornerIndex.LowRight:
                    return new SKPoint(cropRect.Right, cropRect.Bottom);
                default:
                    return new SKPoint(cropRect.Left, cropRect.Bottom);
            }
        }

        /// <summary>
        /// Lleva la esquina hacia el punto (píxeles de la foto girada) con la esquina opuesta fija:
        /// dentro de la foto, de al menos un píxel de lado y, si la hay, con la proporción.
        /// </summary>
        private void MoveCorner(RectangleCornerIndex corner, SKPoint point)
        {
            SKSizeI size = GetRotatedSize();
            SKPoint opposite = GetCorner((RectangleCornerIndex)(((int)corner + 2) % 4));
            bool left = corner == RectangleCornerIndex.UpLeft || corner == RectangleCornerIndex.LowLeft;
            bool up = corner == RectangleCornerIndex.UpLeft || corner == RectangleCornerIndex.UpRight;

            float width = Math.Max(1, left ? opposite.X - Math.Max(0, point.X) : Math.Min(size.Width, point.X) - opposite.X);
            float height = Math.Max(1, up ? opposite.Y - Math.Max(0, point.Y) : Math.Min(size.Height, point.Y) - opposite.Y);
            if (aspectRatio.HasValue && aspectRatio.Value > 0)
            {
                width = Math.Min(width, height * aspectRatio.Value);
                height = width / aspectRatio.Value;
            }

            float x = left ? opposite.X - width : opposite.X + width;
            float y = up ? opposite.Y - height : opposite.Y + height;
            cropRect = new SKRect(Math.Min(x, opposite.X), Math.Min(y, opposite.Y), Math.Max(x, opposite.X), Math.Max(y, opposite.Y));
        }

        // la foto girada tal como se dibuja en el lienzo: escalada entera dentro de él y centrada
        private static SKMatrix GetDisplayMatrix(SKSize canvasSize, SKSizeI rotatedSize)
        {
            float scale = Math.Min(canvasSize.Width / rotatedSize.Width, canvasSize.Height / rotatedSize.Height);
            return SKMatrix.CreateScaleTranslation(scale, scale,
                (canvasSize.Width - scale * rotatedSize.Width) / 2, (canvasSize.Height - scale * rotatedSize.Height) / 2);
        }

        private SKSizeI GetRotatedSize()
        {
            double radians = Math.PI * rotationDegrees / 180;
            float sine = (float)Math.Abs(Math.Sin(radians));
            float cosine = (float)Math.Abs(Math.Cos(radians));
            return new SKSizeI((int)Math.Ceiling(cosine * bitmap.Width + sine * bitmap.Height),
                               (int)Math.Ceiling(sine * bitmap.Width + cosine * bitmap.Height));
        }

        private SKBitmap GetRotatedBitmap()
        {
            SKSizeI size = GetRotatedSize();
            SKBitmap rotated = new SKBitmap(size.Width, size.Height);
            using (SKCanvas canvas = new SKCanvas(rotated))
            {
                canvas.Clear();
                canvas.Translate(size.Width / 2f, size.Height / 2f);
                canvas.RotateDegrees(rotationDegrees);
                canvas.Translate(-bitmap.Width / 2f, -bitmap.Height / 2f);
                canvas.DrawBitmap(bitmap, new SKPoint());
            }
            return rotated;
        }

        private SKRect GetStartRect(SKSizeI size)
        {
            if (!aspectRatio.HasValue || aspectRatio.Value <= 0)
                return new SKRect(0, 0, size.Width, size.Height);

            float cropWidth = size.Width;
            float cropHeight = size.Width / aspectRatio.Value;
            if (cropHeight > size.Height)
            {
                cropHeight = size.Height;
                cropWidth = size.Height * aspectRatio.Value;
            }
            float left = (size.Width - cropWidth) / 2;
            float top = (size.Height - cropHeight) / 2;
            return new SKRect(left, top, left + cropWidth, top + cropHeight);
        }
    }
}
