// Stand-in for FFImageLoading.Forms' CachedImage (package not served): a view that shows an ImageSource.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage), default(ImageSource));

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public static readonly BindableProperty AspectProperty =
            BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(CachedImage), Aspect.AspectFit);

        public Aspect Aspect
        {
            get { return (Aspect)GetValue(AspectProperty); }
            set { SetValue(AspectProperty, value); }
        }

        // Raised when the image has to be loaded again from its Source (what a renderer listens to).
        public event EventHandler ReloadRequested;

        public void ReloadImage()
        {
            ReloadRequested?.Invoke(this, EventArgs.Empty);
            OnPropertyChanged(nameof(Source));
        }
    }
}
