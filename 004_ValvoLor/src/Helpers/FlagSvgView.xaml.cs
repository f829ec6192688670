/*
 * Shows an embedded SVG inside a frame, chosen by a LocalResources value. Setting ImageResource
 * triggers ImageSourceChanged. That handler builds the resource name from the enum value, loads
 * the SVG through FFImageLoading at the frame's requested size and assigns it to imgSvg. Errors
 * are logged to the database.
 */
using System;
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.TizenSpecific;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Helpers
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FlagSvgView : Frame
	{
		private const LogContext _context = LogContext.FlagSvgView;
		private static string DbPath => new DBPathService().GetDBPath();
		public FlagSvgView()
		{
			InitializeComponent();
		}

		public static readonly BindableProperty ImageResourceProperty =
			BindableProperty.Create(propertyName: "ImageResource",
				returnType: typeof(LocalResources),
				declaringType: typeof(FlagSvgView),
				defaultValue: LocalResources.cerrar_sesion,
				defaultBindingMode: BindingMode.OneWay, propertyChanged: ImageSourceChanged);


		public LocalResources ImageResource
		{
			get => (LocalResources)GetValue(ImageResourceProperty);
			set => SetValue(ImageResourceProperty, value);
		}

		private static void ImageSourceChanged(BindableObject bindable, object oldValue, object newValue)
		{
			try
			{
				var page = (FlagSvgView)bindable;
				page.ForceLayout();
				var asset = (LocalResources)newValue;
				// For example, cerrar_sesion becomes "ValvoLor.Resources.cerrar_sesion.svg".
				var path = $"ValvoLor.Resources.{asset}.svg";
				// The size comes from WidthRequest and HeightRequest at the time of the change, so
				// unset values (Xamarin's -1) are passed on as -1.
				var imageResource = FFImageLoading.Svg.Forms.SvgImageSource.FromResource(path, null, (int) page.WidthRequest, (int) page.HeightRequest);

				page.imgSvg.Source = imageResource;
				// Layout is forced again so the frame measures the newly assigned source.
				page.ForceLayout();
			}
			catch (Exception e)
			{
				var logRepository = new LogRepository(DbPath);
				logRepository.SaveLog(_context, LogType.Error, "Error in ImageSourceChanged", e);
			}
		}
	}
}
