/*
 * Shows either the horizontal or the vertical header child depending on device orientation,
 * rechecked on each size allocation, and logs any failure to the SQLite log at the path resolved
 * in the constructor.
 */
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using System;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Helpers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomPostedDriverHeader : Grid
    {
        private string DbPath;
        private const LogContext _context = LogContext.DriverPostedView;
        /// <summary>
        /// Starts as NotAllocated so a first reported Horizontal or Vertical orientation differs
        /// and sets both headers' visibility.
        /// </summary>
        private ScreenOrientation _Orientation;

        public CustomPostedDriverHeader()
        {
            DbPath = new DBPathService().GetDBPath();
            _Orientation = ScreenOrientation.NotAllocated;
            InitializeComponent();
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {

                ScreenOrientation orientation = CommonRepository.DeviceOrientation();
                // Visibility is only touched when orientation changes.
                if (orientation != _Orientation)
                {
                    _Orientation = orientation;
                    horizontalHeader.IsVisible = _Orientation == ScreenOrientation.Horizontal;
                    verticalHeader.IsVisible = _Orientation == ScreenOrientation.Vertical;
                }
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, MobileApi.Comun.LogType.Error, "Error in OnSizeAllocated", e);
            }
            // The base call sits after the try block, so layout still proceeds when orientation
            // handling throws.
            base.OnSizeAllocated(width, height);
        }
    }
}
