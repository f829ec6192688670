/*
 * Shows the clandestine checks that a web service returns for the logged-in account's driver and
 * vehicle, lets the user open one for editing, and mails the selected ones. On each appearance
 * LoadDataSource requests the list, sorts it newest first and hands it, with the account, to the
 * binding's repeater source. Tapping an item pushes a detail page built from that item's binding.
 * The send button builds a date-range label from the checked items and opens a mail popup whose
 * success callback clears the check marks. Every handler catches exceptions and writes them to the
 * local log repository rather than rethrowing.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Models;
using MobileApi.WS.Models.DeviceConfiguration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValvoLor.Helpers;
using ValvoLor.Pages.Common;
using ValvoLor.Pages.TachoApp;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Clandestinos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClandestinosCheckListPage : NorleliaView
    {
        private const LogContext _context = LogContext.ClandestinesPage;

        #region PARAMETERS
        private MobileApi.Comun.BindingModels.ClandestinosCheckListPageBinding binding;
        /// <summary>
        /// Static, so it is shared by all instances and rewritten by each constructor call.
        /// </summary>
        static string DbPath;
        #endregion

        #region CONSTRUCTOR
        public ClandestinosCheckListPage()
        {
            InitializeComponent();

            // Must be set before any repository or web service call below, since they all receive
            // this path.
            DbPath = (new DBPathService()).GetDBPath();

            binding = new MobileApi.Comun.BindingModels.ClandestinosCheckListPageBinding();
            BindingContext = binding;
        }
        #endregion

        #region EVENTS
        //Se suele utilizar para ejecutar parametros de Inicialización de la página
        public override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so the list is fetched again when the user returns from
            // the detail page; the call is not awaited, so OnAppearing returns before the data
            // arrives.
            LoadDataSource();
        }
        #endregion

        #region FUNCTIONS
        /// <summary>
        /// Being async void, nothing can await or catch for it, so its own try/catch is the only
        /// error handling.
        /// </summary>
        public async void LoadDataSource()
        {
            try
            {
                var clandestinesList = await GetClandestinesMockList();

                //Obtenemos el usuario logado
                var logedAccount = (new LogedAccountRepository(DbPath)).GetLoggedAccount();

                // On any fetch failure the list here is empty rather than null.
                binding.LoadRepeaterSource(clandestinesList, logedAccount);
            }
            catch (Exception ex)
            {
                (new LogRepository(DbPath)).SaveLog(_context, LogType.Error, "Error in LoadDataSource", ex);
            }
        }

        public async Task<List<ClandestinesCheckModel>> GetClandestinesMockList()
        {
            var ret = new List<ClandestinesCheckModel>();

            try
            {
                var commonRepository = new CommonRepository(DbPath);

                //Obtenemos el usuario logado
                var logedAccount = (new LogedAccountRepository(DbPath)).GetLoggedAccount();

                // If the account has no assigned driver or vehicle, reading its ID throws, and the
                // catch below returns an empty list.
                var request = new ClandestinesCheckRequestModelWS()
                {
                    DeviceID = commonRepository.GetSerialNumber(),
                    Language = CommonRepository.GetLenguaje(),
                    Numcli = logedAccount.Numcli,
                    IdDriver = logedAccount.AsignedDriver.ID,
                    IdVehicle = logedAccount.AsignedVehicle.ID
                };

                var ws = new MobileApi.WS.MobileApi(DbPath);

                var response = await ws.GetClandestinesList(request);

                // A null response, Success false, or a null or empty list all leave ret as the
                // empty list created above.
                if (response != null && response.Success && response.ClandestinesChecks != null &&
                    response.ClandestinesChecks.Count > 0)
                {
                    // Newest first by CreationDate.
                    ret = response.ClandestinesChecks.OrderByDescending(x => x.CreationDate).ToList();
                }
            }
            catch (Exception ex)
            {
                // Guarantees the caller gets an empty list, never null, after an exception.
                ret = new List<ClandestinesCheckModel>();
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetClandestinesMockList", ex);
            }

            return ret;
        }
        #endregion

        #region BINDINGS EVENTS
        private void editFrame_Tapped(object sender, EventArgs e)
        {
            try
            {
                var parentObject = (sender as View).Parent as View;
                // The tapped element's parent must carry the ClandestineCheckViewBinding; if the
                // template nests it differently, the cast yields null and the tap does nothing.
                var bindingcontext = parentObject?.BindingContext as ClandestineCheckViewBinding;

                if (bindingcontext != null)
                    CustomNavigation.PushPage(new ClandestinosCheckPage(bindingcontext));
            }
            catch (Exception ex)
            {
                (new LogRepository(DbPath)).SaveLog(_context, LogType.Error, "Error in editFrame_Tapped", ex);
            }
        }

        private void btnSend_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (binding.RepeaterSource.Any(x => x.IsChecked))
                {
                    var clandestineChecksSelected = binding.RepeaterSource.Where(x => x.IsChecked).ToList();

                    if (clandestineChecksSelected != null && clandestineChecksSelected.Count > 0)
                    {
                        // Label is the earliest and latest CreationDate, each as day, month and
                        // two-digit year, joined by an underscore; a single checked item gives the
                        // same six digits twice.
                        var typeInfo = $"{clandestineChecksSelected.Min(x => x.CreationDate).ToString("ddMMyy")}_"
                        + $"{clandestineChecksSelected.Max(x => x.CreationDate).ToString("ddMMyy")}";

                        // The documents to send are identified by the NFAX values of the checked
                        // items.
                        SendMailPopUp sendMailPopUp = new SendMailPopUp(
                            new DocumentToSendByMail(clandestineChecksSelected.Select(x => x.NFAX).ToList(),
                            typeInfo));

                        sendMailPopUp.FileSendedHandler += FileSended;

                        CustomNavigation.ShowPopUp(sendMailPopUp);
                    }
                }
                else
                    new NotificationService().ShowToast(Translations.AtLeastOneCheck, ToastDuration.Short, ToastType.Toast);
            }
            catch (Exception ex)
            {
                (new LogRepository(DbPath)).SaveLog(_context, LogType.Error, "Error in btnSave_Tapped", ex);
            }
        }

        /// <summary>
        /// The bool reports whether sending succeeded; only on success are the check marks cleared,
        /// so after a failure the same selection remains for another attempt.
        /// </summary>
        private void FileSended(object sender, bool e)
        {
            try
            {
                if (e)
                {
                    foreach (var clandestine in binding.RepeaterSource.Where(x => x.IsChecked))
                    {
                        clandestine.IsChecked = false;
                    }
                }
            }
            catch (Exception ex)
            {
                (new LogRepository(DbPath)).SaveLog(_context, LogType.Error, "Error in FileSended", ex);
            }
        }
        #endregion
    }
}
