/*
 * Shows an embedded SVG, chosen by a LocalResources value, inside the imgSvg CachedImage declared
 * in the XAML. Setting ImageResource triggers ImageSourceChanged, which builds a resource name
 * from the enum member and assigns it as the image source. Any exception is logged to the local
 * database instead of being thrown.
 */
using FFImageLoading.Svg.Forms;
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValvoLor.Services;

namespace ValvoLor.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageSvgView : StackLayout
    {
        const LogContext _context = LogContext.App;
        public static readonly BindableProperty ImageResourceProperty =
                    BindableProperty.Create(nameof(ImageResource), typeof(LocalResources), typeof(ImageSvgView), defaultValue: LocalResources.nothing, defaultBindingMode: BindingMode.OneWay, propertyChanged: ImageSourceChanged);
        public LocalResources ImageResource
        {
            get => (LocalResources)GetValue(ImageResourceProperty);
            set => SetValue(ImageResourceProperty, value);
        }
        static void ImageSourceChanged(BindableObject bindable, Object oldValue, Object newValue)
        {
            try
            {
                var Lang = (ImageSvgView)bindable;
                var novaimagesvg = (LocalResources)newValue;
                // A member named X becomes "ValvoLor.Resources.X.svg", so each enum
                // name must match its embedded file name exactly.
                var _img = string.Format("ValvoLor.Resources.{0}.svg", novaimagesvg.ToString());
                var imagemsvg = SvgImageSource.FromResource(_img);
                Lang.imgSvg.Source = imagemsvg;
                // Forces the CachedImage to redraw with the new source.
                Lang.imgSvg.ReloadImage();
            }
            catch (Exception ex)
            {
                // A new repository is created for each failure, using the path that DbPath
                // resolves at that moment.
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ImageSourceChanged", ex);
            }
        }
        private static string DbPath => new DBPathService().GetDBPath();
        public ImageSvgView()
        {
            // Creates imgSvg, which ImageSourceChanged dereferences.
            InitializeComponent();
        }
    }
}
