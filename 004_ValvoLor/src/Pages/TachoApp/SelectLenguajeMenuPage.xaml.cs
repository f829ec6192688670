/*
 * Lets the user pick a report language and two day counts, asks the server for a report, then
 * polls the report's state for up to two minutes and either opens the driver documents page or
 * shows an error. The page holds two copies of its controls, one for each orientation.
 * OnSizeAllocated shows one copy and calls ChangeOrientationSaveValues to copy values into it. The
 * Get* helpers read from whichever copy matches _ScreenOrientation. Control flows from
 * btnContinue_Tapped to AskForNewS3 and on to PasiveAskForServiceState, which reads the static
 * isShowing flag to choose between a toast and a system notification.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Models.FileDownlod;
using System;
using System.Linq;
using System.Threading.Tasks;
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.TachoApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectLenguajeMenuPage : NorleliaView
    {
        /// <summary>
        /// Static and reassigned by every constructor, so all instances and the async polling share
        /// the last path set.
        /// </summary>
        static string DbPath;
        public const LogContext _context = LogContext.SelectLenguajeMenu;
        SelectLenguajeMenuBinding _binding;
        /// <summary>
        /// Static, so a poll started by one instance sees whether any instance of this page is
        /// currently on screen, even after the page has been left.
        /// </summary>
        static bool isShowing;
        /// <summary>
        /// Starts as NotAllocated so the first size allocation has no previous orientation and
        /// ChangeOrientationSaveValues copies nothing.
        /// </summary>
        ScreenOrientation _ScreenOrientation;

        public SelectLenguajeMenuPage()
        {
            DbPath = new DBPathService().GetDBPath();
            _binding = new SelectLenguajeMenuBinding();
            BindingContext = _binding;
            InitializeComponent();
            // Must run after InitializeComponent, because it sets the combos that the XAML
            // creates.
            ActualComboIndex();
            LoadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;
            _ScreenOrientation = ScreenOrientation.NotAllocated;
        }

        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(_context);
            isShowing = true;
            base.OnAppearing();
        }

        public override void OnDisappearing()
        {
            isShowing = false;
            base.OnDisappearing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // Decided from the CustomNavigation main dimensions rather than the width and height
            // arguments; for example, 800 by 480 gives Horizontal.
            var newOrientation = CustomNavigation.MainWidth > CustomNavigation.MainHeight ? ScreenOrientation.Horizontal : ScreenOrientation.Vertical;
            // Called before _ScreenOrientation is updated below, so the old orientation is still
            // passed as the first argument.
            ChangeOrientationSaveValues(_ScreenOrientation, newOrientation);
            base.OnSizeAllocated(width, height);
            if(newOrientation == ScreenOrientation.Horizontal)
            {
                _ScreenOrientation = ScreenOrientation.Horizontal;
                VerticalLayout.IsVisible = false;
                HorizontalLayout.IsVisible = true;
            }
            else
            {
                _ScreenOrientation = ScreenOrientation.Vertical;
                VerticalLayout.IsVisible = true;
                HorizontalLayout.IsVisible = false;
            }
        }

        void ActualComboIndex()
        {
            try
            {
                // Stored codes use an underscore, so "es_ES" becomes "es-ES" for comparison with
                // the binding's codes.
                var lenguajeActual = CommonRepository.GetLenguaje().Replace("_", "-");
                var res = _binding.Languajes.FirstOrDefault(x => x.Code == lenguajeActual);
                // Fallback match on the part before the dash. With "es-ES", an exact code wins
                // first, then any code containing "es", and otherwise index 0 is selected. If
                // GetLenguaje throws or returns null, the catch logs it and leaves the selection
                // unchanged.
                var res1 = _binding.Languajes.FirstOrDefault(x => x.Code.Contains(lenguajeActual.Split('-')[0]));
                if (res != null)
                {
                    SelectLenguajeCombo.SelectedItem = res;
                    SelectLenguajeComboHorizontal.SelectedItem = res;
                }
                else if (res1 != null)
                {
                    SelectLenguajeCombo.SelectedItem = res1;
                    SelectLenguajeComboHorizontal.SelectedItem = res1;
                }
                else
                {
                    SelectLenguajeCombo.SelectedIndex = 0;
                    SelectLenguajeComboHorizontal.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ActualComboIndex", ex);
            }
        }

        private void btnContinue_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Only the vertical combo is checked here, while the values passed come from the
                // controls for the current orientation.
                if (SelectLenguajeCombo.SelectedItem != null)
                    AskForNewS3(GetLenguajeCode(), GetGraficosDays(), GetInformesDays());
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnContinue_Tapped", ex);
            }
        }

        async void AskForNewS3(string lenguajeCode, int graficosDays, int informesDays)
        {
            try
            {
                // Shows the loading view. On success it stays visible until
                // PasiveAskForServiceState restores the form in its finally block; that call is
                // not awaited, so this method returns at once.
                LoadedLayout.IsVisible = false;
                loadingLayout.IsVisible = true;
                var commonRepo = new CommonRepository(DbPath);
                RequestNewS3Model request = new RequestNewS3Model()
                {
                    DeviceID = commonRepo.GetSerialNumber(),
                    Language = lenguajeCode,
                    GraphicsDays = graficosDays,
                    ReportDays = informesDays
                };
                var result = await new MobileApi.WS.MobileApi(DbPath).RequestNoTachographDocument(request);
                if(result != null && result.Success)
                {
                    PasiveAskForServiceState(result.ReportId);
                }
                else
                {
                    // A null result is treated as having no connection, and an unsuccessful result
                    // as a report error; either way the form is shown again.
                    new NotificationService().ShowToast(result == null ? Translations.no_internet_connection : Translations.error_informe, ToastDuration.Short, ToastType.Toast);
                    LoadedLayout.IsVisible = true;
                    loadingLayout.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in AskForNewS3", ex);
                new NotificationService().ShowToast(Translations.error_informe, ToastDuration.Short, ToastType.Toast);
                LoadedLayout.IsVisible = true;
                loadingLayout.IsVisible = false;
            }
        }

        async void PasiveAskForServiceState(long reportId)
        {
            try
            {
                var commonRepo = new CommonRepository(DbPath);
                S3RequestModel model = new S3RequestModel()
                {
                    DeviceID = commonRepo.GetSerialNumber(),
                    Language = CommonRepository.GetLenguaje(),
                    ReportId = reportId
                };
                bool ExitLoop = false;
                S3ResponseModel response = null;
                // Two-minute deadline. Each round waits 10 seconds, so at most about twelve state
                // checks happen, fewer when requests are slow.
                DateTime endDate = DateTime.Now.AddMinutes(2);
                do
                {
                    var result = await new MobileApi.WS.MobileApi(DbPath).RequestS3ReportState(model);
                    if(result != null && result.Success)
                    {
                        // The numeric Response is read as an S3ReportState.
                        S3ReportState state = (S3ReportState)result.Response;
                        // The condition reduces to "any state except PROCESSING_1 and
                        // PROCESSING_8", so only those two keep the loop waiting. A failed or null
                        // result also keeps it waiting.
                        if(state == S3ReportState.OK || state != S3ReportState.OK && state != S3ReportState.PROCESSING_1 && state != S3ReportState.PROCESSING_8)
                        {
                            response = result;
                            ExitLoop = true;
                            break;
                        }
                    }
                    // Runs after failed requests too, so a run of network errors still spaces the
                    // retries 10 seconds apart.
                    await Task.Delay(10 * 1000);
                }
                while (endDate - DateTime.Now > new TimeSpan(0,0,0)  && !ExitLoop); // run loop until 2 min
                // ExitLoop is still false only when the deadline passed without a final state.
                if (!ExitLoop)
                {
                    // A toast only when this page is showing and the app is open; otherwise a
                    // system notification, so the user is told even after leaving.
                    if (isShowing && AppHelper.AppOpened)
                        new NotificationService().ShowToast(Translations.tiempo_de_espera, ToastDuration.Short, ToastType.Toast);
                    else
                        new NotificationService().SendNotification(new NotificationModel(NotificationIds.ReportS3FailNotification, Translations.app_name, Translations.tiempo_de_espera));
                }
                else if(response != null && response.Response == 0)
                {
                    // Reached only when the final state's value is 0. Any other final state falls
                    // to the error branch. The method waits 20 more seconds before acting.
                    await Task.Delay(20*1000);
                    if (isShowing && AppHelper.AppOpened)
                    {
                        CustomNavigation.PushPage(new DriverOrVehicleDocumentsPage(DocumentsPageType.Driver)); //DESPUES DE deSCARGAR EL INFORME TE MANDA A TACOGRAFO
                        // Runs after the push, so the new page is already on the stack when one
                        // page is removed from it.
                        CustomNavigation.DeletePagesFromStack(1);
                        new NotificationService().ShowToast(Translations.informe_s3_exito, ToastDuration.Short, ToastType.Toast);
                    }
                    else
                        new NotificationService().SendNotification(new NotificationModel(NotificationIds.ReportS3SuccesNotification, Translations.app_name, Translations.informe_s3_exito));
                }
                else
                {
                    if (isShowing && AppHelper.AppOpened)
                        new NotificationService().ShowToast(Translations.error_informe, ToastDuration.Short, ToastType.Toast);
                    else
                        new NotificationService().SendNotification(new NotificationModel(NotificationIds.ReportS3FailNotification, Translations.app_name, Translations.error_informe));
                }
            }
            catch (Exception ex)
            {
                // This toast is shown whether or not the page is visible, unlike the branches
                // above.
                new NotificationService().ShowToast(Translations.error_informe, ToastDuration.Short, ToastType.Toast);
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in PasiveAskForServiceState", ex);
            }
            finally
            {
                // Restores the form on every outcome, including after navigating away and after a
                // timeout.
                LoadedLayout.IsVisible = true;
                loadingLayout.IsVisible = false;
            }
        }

        int GetGraficosDays()
        {
            // Default of 4 days, returned when reading the picker throws.
            int graficosDays = 4;
            try
            {
                if(_ScreenOrientation == ScreenOrientation.Vertical)
                {
                    graficosDays = npGraficos.ActualValue;
                }
                else
                {
                    graficosDays = npGraficosHorizontal.ActualValue;
                }
            }
            catch (Exception ex)
            {
                graficosDays = 4;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetGraficosDays", ex);
            }
            return graficosDays;
        }

        int GetInformesDays()
        {
            // Default of 30 days, returned when reading the picker throws.
            int informesDays = 30;
            try
            {
                if (_ScreenOrientation == ScreenOrientation.Vertical)
                {
                    informesDays = npInformes.ActualValue;
                }
                else
                {
                    informesDays = npInformesHorizontal.ActualValue;
                }
            }
            catch (Exception ex)
            {
                informesDays = 30;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetInformesDays", ex);
            }
            return informesDays;
        }

        string GetLenguajeCode()
        {
            // Fallback code, used for example when SelectedItem is null and the cast or Code
            // access throws.
            string lenguajeCode = "en-EN";
            try
            {
                if (_ScreenOrientation == ScreenOrientation.Vertical)
                {
                    lenguajeCode = ((LanguageModel)SelectLenguajeCombo.SelectedItem).Code;
                }
                else
                {
                    lenguajeCode = ((LanguageModel)SelectLenguajeComboHorizontal.SelectedItem).Code;
                }
            }
            catch (Exception ex)
            {
                lenguajeCode = "en-EN";
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetLenguajeCode", ex);
            }
            return lenguajeCode;
        }

        void ChangeOrientationSaveValues(ScreenOrientation oldOrientation, ScreenOrientation newOrientation)
        {
            try
            {
                // Copies only on a real change after the first allocation. Going from vertical to
                // horizontal copies the vertical values into the horizontal controls, and the
                // reverse copies the other way. The language is copied by index, not by item.
                if (oldOrientation != ScreenOrientation.NotAllocated && oldOrientation != newOrientation)
                {
                    if (oldOrientation == ScreenOrientation.Horizontal)
                    {
                        npGraficos.SetValue(npGraficosHorizontal.ActualValue);
                        npInformes.SetValue(npInformesHorizontal.ActualValue);
                        SelectLenguajeCombo.SelectedIndex = SelectLenguajeComboHorizontal.SelectedIndex;
                    }
                    else
                    {
                        npGraficosHorizontal.SetValue(npGraficos.ActualValue);
                        npInformesHorizontal.SetValue(npInformes.ActualValue);
                        SelectLenguajeComboHorizontal.SelectedIndex = SelectLenguajeCombo.SelectedIndex;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed copy is only logged, so the two sets of controls can then differ.
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ChangeOrientationSaveValues", ex);
            }
        }
    }
}
