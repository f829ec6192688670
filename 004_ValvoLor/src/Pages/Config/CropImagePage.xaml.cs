/*
 * Shows an image file in a cropping canvas, lets the user rotate it with a slider and crop it,
 * previews the crop, then hands the cropped bytes to whoever subscribed to CropImageHandler. The
 * page has two modes kept in the binding's Type: CropImage, where Save crops, and ShowImage, where
 * Save delivers the result and Cancel returns to cropping. LoadBitmap must have added the cropper
 * before the slider or Save can act on it. The bitmaps, the cropper and _ResultSource are shared
 * across these steps. Every failure is logged to the local database rather than rethrown.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.WS.Models.FileDownlod;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ValvoLor.Helpers;
using ValvoLor.Helpers.Views.PhotoCropping;
using ValvoLor.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Stream = System.IO.Stream;

namespace ValvoLor.Pages.Config
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CropImagePage : NorleliaView
    {
        /// <summary>
        /// Resolved once in the constructor and used by every error log.
        /// </summary>
        private string DbPath;
        const LogContext _context = LogContext.CropImageScreen;
        /// <summary>
        /// Raised only from Save in ShowImage mode, with the cropped bytes plus the original name
        /// and Id.
        /// </summary>
        public EventHandler<FileWithNameAndId> CropImageHandler;
        private CropImagePageBinding _binding;
        /// <summary>
        /// Supplies the name and Id carried over to the result.
        /// </summary>
        private FileWithNameAndId _OriginallSource;
        /// <summary>
        /// Encoded cropped image; stays null until a crop finishes and is reset to null when Cancel
        /// leaves the preview.
        /// </summary>
        private byte[] _ResultSource = null;

        private PhotoCropperCanvasView photoCropper;
        /// <summary>
        /// Bitmap drawn by OnCanvasViewPaintSurface; it starts as the same object as originalBitmap
        /// and is replaced by the cropped bitmap.
        /// </summary>
        private SKBitmap modifiedBitmap;
        private SKBitmap originalBitmap;

        public CropImagePage(FileWithNameAndId originalSource)
        {
            DbPath = new DBPathService().GetDBPath();
            _OriginallSource = originalSource;
            _binding = new CropImagePageBinding();
            BindingContext = _binding;
            InitializeComponent();
            // The loading view stays up until the finally block in LoadBitmap swaps the two
            // layouts.
            loadedLayout.IsVisible = false;
            loadingLayout.IsVisible = true;
        }

        public CropImagePage(FileWithName originalSource)
        {
            DbPath = new DBPathService().GetDBPath();
            // Wraps the plain file so the rest of the page works with a single type.
            _OriginallSource = new FileWithNameAndId(originalSource);
            _binding = new CropImagePageBinding();
            BindingContext = _binding;
            InitializeComponent();
            loadedLayout.IsVisible = false;
            loadingLayout.IsVisible = true;
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            AppHelper.ValidateTokken(_context);
            // LoadBitmap is async void, so OnAppearing returns before decoding finishes; it runs
            // on every appearance.
            LoadBitmap();
        }

        private async void LoadBitmap()
        {
            try
            {
                // Decoding runs off the UI thread, and the view work is posted back to the main
                // thread because controls must be touched there.
                await Task.Run(() =>
                {
                    originalBitmap = SKBitmap.Decode(_OriginallSource.File);
                    modifiedBitmap = originalBitmap;
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        photoCropper = new PhotoCropperCanvasView(originalBitmap, null);
                        // Each repaint of the cropper also calls OnCanvasViewPaintSurface.
                        photoCropper.PaintSurface += OnCanvasViewPaintSurface;
                        canvasViewHost.Children.Add(photoCropper);
                    });
                });
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in LoadBitmap", ex);
            }
            finally
            {
                // Runs whether decoding succeeded or failed, so the loading view is always hidden.
                loadedLayout.IsVisible = true;
                loadingLayout.IsVisible = false;
            }
        }

        private void btnCancel_Tapped(object sender, EventArgs e)
        {
            try
            {
                // In crop mode, Cancel leaves the page without raising the handler; in preview
                // mode it returns to cropping and discards the bytes.
                if (_binding.Type == ImageCroppeType.CropImage)
                {
                    CustomNavigation.PopPage();
                }
                else if (_binding.Type == ImageCroppeType.ShowImage)
                {
                    _binding.Type = ImageCroppeType.CropImage;
                    _ResultSource = null;
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnCancel_Tapped", ex);
            }
        }

        private void btnSave_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (_binding.Type == ImageCroppeType.CropImage)
                {
                    // The loading view is shown and a layout pass is requested before the crop
                    // starts.
                    loadedLayout.IsVisible = false;
                    loadingLayout.IsVisible = true;
                    ForceLayout();
                    CropImage();
                }
                else if (_binding.Type == ImageCroppeType.ShowImage && CropImageHandler != null && _ResultSource != null)
                {
                    CropImageHandler(this, new FileWithNameAndId(_ResultSource, _OriginallSource.Name, _OriginallSource.Id));
                    CustomNavigation.PopPage();
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnSave_Tapped", ex);
            }
        }

        private async void CropImage()
        {
            try
            {
                await Task.Run(() =>
                {
                    // From here on, the canvas paints the cropped bitmap instead of the original.
                    modifiedBitmap = photoCropper.CroppedBitmap;
                    // Obtener los bytes de la imagen modificada
                    using (SKImage modifiedImage = SKImage.FromBitmap(modifiedBitmap))
                    using (SKData modifiedImageBytes = modifiedImage.Encode())
                    using (Stream dataStream = modifiedImageBytes.AsStream())
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // Copiar los datos del SKData a un MemoryStream
                        dataStream.CopyTo(stream);
                        // Obtener un array de bytes del MemoryStream
                        _ResultSource = stream.ToArray();
                    }
                    if (_ResultSource != null)
                    {
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            // The stream is created once, and the factory returns this same
                            // instance each time it is called.
                            Stream str = new MemoryStream(_ResultSource);
                            imgSource.Source = ImageSource.FromStream(() => str);
                            // Switching to ShowImage makes the next Save deliver the result
                            // instead of cropping again.
                            _binding.Type = ImageCroppeType.ShowImage;
                        });
                    }
                });
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in CropImage", ex);
            }
            finally
            {
                // Runs after the background work completes, even though the preview update posted
                // to the main thread may run later.
                loadedLayout.IsVisible = true;
                loadingLayout.IsVisible = false;
            }
        }


        // Event handler for PaintSurface event
        private void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            try
            {
                SKImageInfo info = args.Info;
                SKCanvas canvas = args.Surface.Canvas;

                if (modifiedBitmap != null)
                {
                    canvas.Clear();

                    // Uniform stretch keeps the aspect ratio, e.g. a 400x200 bitmap in a 300x300
                    // rect draws at 300x150, centered at y 75.
                    canvas.DrawBitmap(modifiedBitmap, info.Rect, BitmapStretch.Uniform, BitmapAlignment.Center, BitmapAlignment.Center);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in OnCanvasViewPaintSurface", ex);
            }
        }

        private void slider_ValueChanged(object sender, ValueChangedEventArgs args)
        {
            try
            {
                View element = canvasViewHost.Children.FirstOrDefault();
                // Only the first child of the host is checked, so the slider has no effect until
                // LoadBitmap has added the cropper.
                if (element is View && element is PhotoCropperCanvasView)
                {
                    // The cast truncates, e.g. 12.7 becomes 12, both for the stored value and for
                    // the rotation.
                    _binding.Slider = (int)args.NewValue;
                    (element as PhotoCropperCanvasView).RotateBitmap((int)args.NewValue);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in slider_ValueChanged", ex);
            }
        }
    }

}
