/*
 * Shows a driver schedule page whose binding is built from the given schedule blocks, a culture,
 * the stored language and a database path resolved at construction. Each time the page appears,
 * the token check runs before the base appearing logic.
 */
using MobileApi;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.WS.Models.DriverScheduleData;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValvoLor.Helpers;
using ValvoLor.Services;

namespace ValvoLor.Pages.EuTachograph
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DriverSchedulerPage : NorleliaView
    {
        /// <summary>
        /// Static, so all instances share one path and each new page overwrites it.
        /// </summary>
        static string DbPath;
        const LogContext _context = LogContext.DriverSchedulerForm;
        DriverSchedulerBinding _binding;
        public DriverSchedulerPage(DriverSchedulerDataModelBlock1AndBlock2 scheduler, LanguageModel culture)
        {
            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();
            _binding = new DriverSchedulerBinding(scheduler, DbPath,culture, MobileApi.Comun.CommonRepository.GetLenguaje());
            BindingContext = _binding;
        }
        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(_context);
            base.OnAppearing();
        }
    }
}
