/*
 * Shows EU tachograph driver rest data by binding the page to a DriverRestPageBinding built from
 * the scheduler data, the culture and the stored language. The token is validated when the page
 * appears, and the binding's orientation is updated whenever a size is allocated.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.WS.Models.DriverScheduleData;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.EuTachograph
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DriverRestPage : Helpers.NorleliaView
    {
        string DbPath;
        const LogContext _context = (LogContext)63;
        MobileApi.Comun.BindingModels.DriverRestPageBinding _binding;
        public DriverRestPage(DriverSchedulerDataModel scheduler, LanguageModel culture)
        {
            DbPath = new ValvoLor.Services.DBPathService().GetDBPath();
            _binding = new DriverRestPageBinding(scheduler, culture, MobileApi.Comun.CommonRepository.GetLenguaje());
            // Set before InitializeComponent so the elements it creates inherit this binding
            // context.
            BindingContext = _binding;
            InitializeComponent();
        }
        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(_context);

            base.OnAppearing();
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Uses CustomNavigation's main dimensions, not the width and height passed in. For
            // example, 800 by 480 gives Horizontal, and equal sides give Vertical.
            var orientation = (CustomNavigation.MainWidth > CustomNavigation.MainHeight) ? ScreenOrientation.Horizontal : ScreenOrientation.Vertical;

            _binding.Orientation = orientation;
        }


    }
}
