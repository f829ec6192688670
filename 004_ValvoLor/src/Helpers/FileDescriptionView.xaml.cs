/*
 * Shows an attachment entry in a grid and resizes its image and text on phones when the device
 * orientation changes. OnSizeAllocated compares the orientation from CommonRepository with the
 * last one handled and calls ChangeSize only when it differs. Errors raised while resizing are
 * logged to the SQLite database.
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
	/// <summary>
	/// Custom view to attachment files
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]

	public partial class FileDescriptionView : Grid
	{
		private const LogContext _context = LogContext.FileDescriptionView;

		/// <summary>
		/// Last orientation handled, so repeated size allocations in the same orientation skip
		/// resizing.
		/// </summary>
		private ScreenOrientation _Orientation = default(ScreenOrientation);
		
		private static string DbPath => new DBPathService().GetDBPath();

		public FileDescriptionView()
		{
			InitializeComponent();

		}
		protected override void OnSizeAllocated(double width, double height)
		{
			var orientation = CommonRepository.DeviceOrientation();
			if (orientation != _Orientation)
			{
				_Orientation = orientation;
				if (_Orientation == ScreenOrientation.Vertical)
				{
					// Tablets keep their XAML-defined sizes in both orientations.
					if (!CommonRepository.IsTablet()) ChangeSize(true);
				}
				else if (_Orientation == ScreenOrientation.Horizontal)
				{
					if (!CommonRepository.IsTablet()) ChangeSize(false);
				}
			}

			base.OnSizeAllocated(width, height);
		}
		private void ChangeSize(bool bigSize)
		{
			try
			{
				// Portrait (bigSize true) gives image 40, name 16, description 15, and landscape
				// gives 30, 14, 13.
				var imageSize = bigSize ? 40 : 30;
				var nameSize = bigSize ? 16 : 14;
				var descriptionSize = bigSize ? 15 : 13;
				imgFile.HeightRequest = imageSize;
				imgFile.WidthRequest = imageSize;
				txtName.FontSize = nameSize;
				txtDescription.FontSize = descriptionSize;
			}
			catch (Exception e)
			{
				// DbPath creates a new DBPathService on every access.
				var logRepository = new LogRepository(DbPath);
				logRepository.SaveLog(_context, LogType.Error, "Error in ChangeSize", e);
			}
		}

	}
}
