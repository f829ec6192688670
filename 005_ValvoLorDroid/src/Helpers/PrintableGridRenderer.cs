/*
 * Captures the PrintableGrid's native view as a PNG when the element raises OnDrawBitmap. The view
 * is drawn into a bitmap, stretched and then shrunk, framed with a black margin, and stored as
 * bytes in Element.ImageRender. An error while capturing leaves ImageRender unchanged, and an
 * error while encoding sets it to null; both are logged.
 */
using Android.Content;
using Android.Graphics;
using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using System;
using System.IO;
using ValvoLor.Droid.Helpers;
using ValvoLor.Droid.Services;
using ValvoLor.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(ValvoLor.Helpers.PrintableGrid), typeof(ValvoLor.Droid.Helpers.PrintableGridRenderer))]
namespace ValvoLor.Droid.Helpers
{
 

    public class PrintableGridRenderer : ViewRenderer<PrintableGrid, Android.Views.View>
    {
        string DbPath;
        private const LogContext _context = LogContext.LicenceControlPrint;
        public PrintableGridRenderer(Context context) : base(context) {
            DbPath = new DBPathService().GetDataBasePath();
        }

        protected override void OnElementChanged(ElementChangedEventArgs<PrintableGrid> e)
        {
            base.OnElementChanged(e);
            // The handler moves from the old element to the new one, so a reused renderer listens
            // to a single element.
            if (e.OldElement != null)
            {
                e.OldElement.OnDrawBitmap -= NewElement_OnDrawBitmap;
            }
            if (e.NewElement != null)
            {
                e.NewElement.OnDrawBitmap += NewElement_OnDrawBitmap;
            }
           
        }

        private void NewElement_OnDrawBitmap(object sender, EventArgs e)
        {
            try
            {
                if (Element != null)
                {
                    this.ForceLayout();
                    // These are the view's current laid-out pixel size. A zero size makes
                    // CreateBitmap throw, which is caught and logged.
                    int width = this.Width;
                    int height = this.Height;
                    Bitmap originalBitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
                    Android.Graphics.Canvas canvas = new Android.Graphics.Canvas(originalBitmap);
                    this.Draw(canvas);

                    // Worked example: a 500×300 view is stretched to 850×300 and then reduced to
                    // 340×120, so the result is 0.68 of the original width and 0.4 of its height.
                    int newWidth = (int)((float)width * 1.7f);
                    int newHeith = height;
                    Bitmap newBm = Bitmap.CreateScaledBitmap(originalBitmap, newWidth, newHeith, true);

                    int resuceWidth = (int)((float)newWidth * 0.4f);
                    int resuceHeith = (int)((float)newHeith * 0.4f);
                    Bitmap newReduceBm = Bitmap.CreateScaledBitmap(newBm, resuceWidth, resuceHeith, true);

                    Element.ImageRender = SaveBitmapToFile(newReduceBm);
                    // Intermediate bitmaps are recycled once the bytes exist. The comparisons skip
                    // recycling when CreateScaledBitmap has returned its own source bitmap.
                    if (newReduceBm != newBm) newReduceBm.Recycle();
                    if (newBm != originalBitmap) newBm.Recycle();
                    originalBitmap.Recycle();

                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in NewElement_OnDrawBitmap", ex);
            }
        }

        private byte[] SaveBitmapToFile(Bitmap bm)
        {
            byte[] data = null;
            try
            {

                // A 10-pixel margin on each side adds 20 to both dimensions, for example 340×120
                // becomes 360×140. The black fill then shows as a border around the copied image.
                int margin = 10;
                int newWidth = bm.Width + 2 * margin;
                int newHeight = bm.Height + 2 * margin;

              
                Bitmap editedBitmap = Bitmap.CreateBitmap(newWidth, newHeight, bm.GetConfig());

                Android.Graphics.Canvas canvas = new Canvas(editedBitmap);
                canvas.DrawColor(Android.Graphics.Color.Black);
                canvas.DrawBitmap(bm, margin, margin, null); 

                MemoryStream stream = new MemoryStream();
                // PNG is lossless, so the quality value of 100 does not change the output.
                editedBitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                data = stream.ToArray();
                editedBitmap.Recycle();
        
            }
            catch (Exception ex)
            {
                data = null;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SaveBitmapToFile", ex);
            }

            return data;
        }
    }
}
