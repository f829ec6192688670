/*
 * A Xamarin.Forms page where the driver picks a language and then loads either scheduler or rest
 * data from the web API in that language, opening the matching result page. The constructor builds
 * the binding for the page type it is given and preselects a language. Tapping continue sends the
 * chosen language to the scheduler or rest handler. Each handler shows a loading layout during the
 * call and shows a toast when no page is opened. Errors are saved to the local log database whose
 * path is kept in a static field.
 */
using System;
using System.Linq;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Models;
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Forms;        
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.EuTachograph
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectLenguajeRestSchedulePage : NorleliaView
    {
        #region [ Global ]
        /// <summary>
        /// Static, so every new page overwrites it and all instances share the last path.
        /// </summary>
        private static string DbPath;

        private const LogContext _context = LogContext.SELECT_LENGUAJE_REST_OR_SCHEDULE_PAGE;
        SelectLenguajeRestOrScheduler _binding;
        SchedulerOrRestType _PageType;
        public SelectLenguajeRestSchedulePage(SchedulerOrRestType pageType)
        {
            // Set first, because the logging in ActualComboIndex and the tap handlers uses it.
            DbPath = new DBPathService().GetDBPath();

            _PageType = pageType;

            InitializeComponent();
            // Must exist before ActualComboIndex, which reads its Languajes list.
            _binding = new SelectLenguajeRestOrScheduler(_PageType);

            BindingContext = _binding;

            ActualComboIndex();

            LoadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;
        }

        public override void OnAppearing()
        {
            // Runs on each appearance, before the base handler.
            AppHelper.ValidateTokken(_context);

            base.OnAppearing();
        }

        private void ActualComboIndex()
        {
            try
            {
                // Underscores become hyphens so a stored code such as "es_ES" can match a list
                // code "es-ES".
                var lenguajeActual = CommonRepository.GetLenguaje().Replace("_", "-");

                var lenguaje = _binding.Languajes.FirstOrDefault(x => x.Code == lenguajeActual);

                // Fallback on the part before the hyphen: for "es-MX" it takes the first code that
                // contains "es".
                var lenguajeComplet = _binding.Languajes.FirstOrDefault(x => x.Code.Contains(lenguajeActual.Split('-')[0]));

                // An exact match takes priority over the partial one.
                if (lenguaje != null)
                {
                    SelectLenguajeCombo.SelectedItem = lenguaje;
                    return;
                }

                if (lenguajeComplet != null)
                {
                    SelectLenguajeCombo.SelectedItem = lenguajeComplet;
                    return;
                }

                // With no match of either kind, the first list entry is selected.
                SelectLenguajeCombo.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // On an error the combo selection is left unchanged.
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ActualComboIndex", ex);
            }
        }

        private void btnContinue_Tapped(object sender, EventArgs e)
        {
            try
            {
                // If nothing is selected this is null, and the handler then throws when it reads
                // Code; that error is logged inside the handler.
                var languaje = (LanguageModel)SelectLenguajeCombo.SelectedItem;

                // Only Scheduler goes to the scheduler call; every other page type takes the rest
                // path.
                if(_PageType == SchedulerOrRestType.Scheduler)
                {
                    // The handler is async void and is not awaited, so it catches and logs its own
                    // errors.
                    ScheduleContinueTapped(languaje);
                    return;
                }

                RestContinueTapped(languaje);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnContinue_Tapped", ex);
            }
        }
            
        #endregion [ Global ]

        #region [ Scheduler ]

        async void ScheduleContinueTapped(LanguageModel languaje)
        {             
            try
            {
                LoadedLayout.IsVisible = false;
                loadingLayout.IsVisible = true;

                var commonRep = new CommonRepository(DbPath);
                // The scheduler request carries the device serial, the language code and the
                // current UTC time.
                var driverModel = new MobileApi.WS.Models.DriverScheduleData.GetDriverSchedulerExtendedDataModel()
                {
                    DeviceID = commonRep.GetSerialNumber(),
                    Language = languaje.Code,
                    SchedulingTimeInUtc = DateTime.UtcNow
                };

                var result = await new MobileApi.WS.MobileApi(DbPath).GetDriverSchedulerBlock1and2(driverModel);

                // There are three outcomes. With data, the result page opens. On success with no
                // data, a specific toast appears. Otherwise the toast says no internet when the
                // result is null, and a general error when it is not.
                if (result != null && result.Success && result.HaveData)
                    CustomNavigation.PushPage(new DriverSchedulerPage(result, languaje));

                else if (result != null && result.Success && !result.HaveData)
                    new NotificationService().ShowToast(Translations.No_Scheduller_para_conductors, ToastDuration.Short, ToastType.Toast);

                else
                    new NotificationService().ShowToast(result == null ? Translations.no_internet_connection : Translations.error_message, ToastDuration.Short, ToastType.Toast);

            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ScheduleContinueTapped", ex);
            }

            // Runs after the try/catch, so the layout comes back after success, after failure and
            // after an exception.
            LoadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;
        }

        #endregion [ Scheduler ]

        #region [ Rest ]

        async void RestContinueTapped(LanguageModel languaje)
        {
            try
            {
                LoadedLayout.IsVisible = false;
                loadingLayout.IsVisible = true;

                var commonRep = new CommonRepository(DbPath);
                // The rest request sends the client number in place of a scheduling time.
                var driverModel = new MobileApi.WS.Models.DriverScheduleData.GetDriverSchedulerDataModel()
                {
                    DeviceID = commonRep.GetSerialNumber(),
                    Language = languaje.Code,
                    Numcli = commonRep.GetNumcli(),
                };

                var result = await new MobileApi.WS.MobileApi(DbPath).GetDriverSchedulerData(driverModel);

                if (result != null && result.Success && result.HaveData)
                    CustomNavigation.PushPage(new DriverRestPage(result, languaje));

                else if (result != null && result.Success && !result.HaveData) 
                    new NotificationService().ShowToast(Translations.driver_data_analysis_not_available, ToastDuration.Short, ToastType.Toast);

                else
                    new NotificationService().ShowToast(result == null ? Translations.no_internet_connection : Translations.error_message, ToastDuration.Short, ToastType.Toast);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in RestContinueTapped", ex);
            }

            LoadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;
        }

        #endregion [ Rest ]


    }
}
