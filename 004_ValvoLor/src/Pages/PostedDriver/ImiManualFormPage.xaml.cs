/*
 * A Xamarin.Forms page that fetches the driver's IMI manual-form certificates from the web service
 * and shows them in a list that can be re-sorted by tapping column headers. A tapped entry opens a
 * page to open or send the document, or, when the entry has no file, a popup explaining why. The
 * constructor resolves the database path and sets the labels, OnAppearing runs the first fetch,
 * and pull-to-refresh repeats it. The shared field orderableList holds the latest response, and
 * LoadDataSourceFromLoadedList rebinds the list from it after each fetch or reorder. Failures are
 * written to the local log through LogRepository rather than rethrown.
 */
using System;
using MobileApi.SqLite.Repository;
using MobileApi.WS;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApi.Comun;
using System.Linq;
using ValvoLor.Services;
using ValvoLor.Helpers;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using System.Collections.Generic;
using MobileApi.Comun.Models;
using MobileApi.WS.Models.FileDownlod;

namespace ValvoLor.Pages.PostedDriver
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImiManualFormPage : NorleliaView
    {
        /// <summary>
        /// Static, so every instance shares it; each constructor call reassigns it before any
        /// repository is built from it.
        /// </summary>
        private static string DbPath;
        /// <summary>
        /// Stays null until the first successful fetch; a header tap or a file-less item selection
        /// before then fails inside those handlers' try blocks and is only logged.
        /// </summary>
        private OrderableImiCertificatesList orderableList;

        /// <summary>
        /// Tags every log entry written by this page and is passed to the token check.
        /// </summary>
        public const LogContext _context = LogContext.ImiManualForm;
        public ImiManualFormPage()
        {
            // Must run before LoadControls, because that method's catch block builds a
            // LogRepository from DbPath.
            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();
            BindingContext = new AustrianManualFormBinding(MobileApi.WS.Models.FileDownlod.PostingDocumentCountry.Austria);
            LoadControls();
            // The spinner stays visible until the finally block in LoadLisView swaps these two
            // layouts back.
            LoadedRefreshLayout.IsVisible = false;
            LoadingLayout.IsVisible = true;
        }

        public override void OnAppearing()
        {
            // LoadLisView is async void, so base.OnAppearing runs without waiting for the fetch to
            // finish.
            AppHelper.ValidateTokken(_context);
            LoadLisView();
            base.OnAppearing();
        }

        private void LoadControls()
        {
            try
            {

                // Every ':' in the translated country text is removed before it is shown.
                lblName.Text = MobileApi.Traducciones.Translations.country.Replace(":", "");
                lblStartDate.Text = MobileApi.Traducciones.Translations.fecha_inicio;
                lblEndDate.Text = MobileApi.Traducciones.Translations.fecha_fin;


            }
            catch (Exception ex)
            {
                LogRepository log = new LogRepository(DbPath);
                log.SaveLog(_context, LogType.Error, "Error in AllOfCellsWhite", ex);
            }
        }

        /// <summary>
        /// Initial load under the full-screen loading layout; because it is async void, all of its
        /// exceptions are handled here and are not seen by the caller.
        /// </summary>
        private async void LoadLisView()
        {
            try
            {
                LoadedRefreshLayout.IsVisible = false;
                LoadingLayout.IsVisible = true;

                CommonRepository commonRepository = new CommonRepository(DbPath);
                // Device serial, language and client number come from the local database;
                // IsNewVersion is always sent as true.
                GetDriverIMIPostingFileInfoModel model = new GetDriverIMIPostingFileInfoModel()
                {
                    DeviceID = commonRepository.GetSerialNumber(),
                    IsNewVersion = true,
                    Language = CommonRepository.GetLenguaje(),
                    NumCli= commonRepository.GetNumcli()

                };

                var wsResponse = await new MobileApi.WS.MobileApi(DbPath).GetImiManualFormMultiplesByCountryCertificates(model);
                // A null response and a response with null Files both fall to the else branch, but
                // the toast at the next step tells them apart: a null response is reported as no
                // internet connection.
                if (wsResponse is not null && wsResponse.Files is not null)
                {
                    // Replaces the previous wrapper completely, so any earlier sort order is not
                    // carried over to the new data.
                    orderableList = new(wsResponse.Files);

                    LoadDataSourceFromLoadedList();

                }
                else
                {
                    new NotificationService().ShowToast(wsResponse is null ? MobileApi.Traducciones.Translations.no_internet_connection : MobileApi.Traducciones.Translations.error_loading_documents_list, ToastDuration.Short, ToastType.Toast);
                    DocumentsListView.IsVisible = false;
                    lblNoDocuments.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                LogRepository log = new LogRepository(DbPath);
                log.SaveLog(_context, LogType.Error, "Error in LoadLisView", ex);
                DocumentsListView.IsVisible = false;
                lblNoDocuments.IsVisible = true;
            }
            finally
            {
                // Runs on success, failure and exception alike, so the loading spinner never stays
                // on screen.
                LoadedRefreshLayout.IsVisible = true;
                LoadingLayout.IsVisible = false;
            }
        }

        /// <summary>
        /// Reads the row item from the sender's BindingContext rather than from the event
        /// arguments, so the row view itself must carry the item.
        /// </summary>
        private void DocumentsListView_ItemSelected(object sender, EventArgs e)
        {
            try
            {
                var view = sender as View;
                var selectedDocument = view?.BindingContext as ImiManualFormitems;

                if (selectedDocument is not null)
                {
                    // A FileID of -1 marks an entry with no downloadable file; its details are
                    // then looked up in the raw response by CertificateId.
                    if (selectedDocument.FileID != -1)
                    {
                        CustomNavigation.PushPage(new OpenOrSendPostedDriverPage(selectedDocument));
                    }
                    else
                    {
                        // If several entries share a CertificateId, only the first one is used.
                        var imiModalMessage = orderableList.WsList.FirstOrDefault(x => x.CertificateId==selectedDocument.CertificateId);
                        if (imiModalMessage is not null && imiModalMessage.NotAvailableCertificatedata is not null)
                        {
                            ShowImiNotAvailableModal(imiModalMessage);
                        }
                        else
                        {
                            // Reached when no entry matches or the match carries no not-available
                            // data, so only a generic error toast is shown.
                            new NotificationService().ShowToast(MobileApi.Traducciones.Translations.error_informe, ToastDuration.Short, ToastType.Toast);
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                LogRepository log = new LogRepository(DbPath);
                log.SaveLog(_context, LogType.Error, "Error in DocumentsListView_ItemSelected", ex);
            }
        }


        private void ShowImiNotAvailableModal(ImiCertificatePreviewViewModel imiNotAvailable)
        {
            try
            {
                // The OK-only popup does not close on its own; each row pairs a title from the
                // response with a value, dates use dd/MM/yyyy and the period is shown as start, a
                // dash, then end.
                var popUp = new PopUpView(new PopUpPageBinding()
                {
                    AutoClose = false,
                    ButtonsType = PopUpButtonsType.Ok,
                    Description = imiNotAvailable.NotAvailableCertificatedata.Message,
                    Tittle = string.Empty,
                    PopUpType = PopUpType.ImiPendingCert,
                    TableItems = new List<TableItemRepeater>()
                    {
                        new TableItemRepeater(imiNotAvailable.NotAvailableCertificatedata.CertificateIdTitle, imiNotAvailable.CertificateId.ToString()),
                        new TableItemRepeater(imiNotAvailable.NotAvailableCertificatedata.DriverTitle, imiNotAvailable.NotAvailableCertificatedata.DriverSurnameName),
                        new TableItemRepeater(imiNotAvailable.NotAvailableCertificatedata.CompanyTitle, imiNotAvailable.NotAvailableCertificatedata.CompanyName),
                        new TableItemRepeater(imiNotAvailable.NotAvailableCertificatedata.CertificateRequestDateTitle, imiNotAvailable.NotAvailableCertificatedata.CertificateRequestDate.ToString("dd/MM/yyyy")),
                        new TableItemRepeater(imiNotAvailable.NotAvailableCertificatedata.PeriodTitle, $"{imiNotAvailable.StartDate.ToString("dd/MM/yyyy")} - {imiNotAvailable.EndDate.ToString("dd/MM/yyyy")}"),
                        new TableItemRepeater(imiNotAvailable.NotAvailableCertificatedata.CountryTitle, imiNotAvailable.NotAvailableCertificatedata.CountryNameTitle),

                    }

                });
                CustomNavigation.ShowPopUp(popUp);
            }
            catch (Exception ex)
            {
                LogRepository log = new LogRepository(DbPath);
                log.SaveLog(_context, LogType.Error, "Error in ShowImiNotAvailableModal", ex);
            }
        }

        private void LoadedRefreshLayout_Refreshing(object sender, EventArgs e)
        {
            RefreshLayout();
        }

        /// <summary>
        /// Repeats LoadLisView's request but drives the pull-to-refresh indicator instead of the
        /// loading layout, and shows the same loading-error toast whether the response or its Files
        /// is null.
        /// </summary>
        private async void RefreshLayout()
        {
            try
            {
                LoadedRefreshLayout.IsRefreshing = true;

                CommonRepository commonRepository = new CommonRepository(DbPath);
                GetDriverIMIPostingFileInfoModel model = new GetDriverIMIPostingFileInfoModel()
                {
                    DeviceID = commonRepository.GetSerialNumber(),
                    IsNewVersion = true,
                    Language = CommonRepository.GetLenguaje(),
                    NumCli= commonRepository.GetNumcli()
                };
                var wsResponse = await new MobileApi.WS.MobileApi(DbPath).GetImiManualFormMultiplesByCountryCertificates(model);
                if (wsResponse is not null && wsResponse.Files is not null)
                {
                    // On success the new response replaces the shared list that header sorting and
                    // item selection read from.
                    orderableList = new(wsResponse.Files);

                    LoadDataSourceFromLoadedList();

                }
                else
                {
                    new NotificationService().ShowToast(MobileApi.Traducciones.Translations.error_loading_documents_list, ToastDuration.Short, ToastType.Toast);
                    DocumentsListView.IsVisible = false;
                    lblNoDocuments.IsVisible = true;
                }

            }
            catch (Exception ex)
            {
                LogRepository log = new LogRepository(DbPath);
                log.SaveLog(_context, LogType.Error, "Error in RefreshLayout", ex);
                DocumentsListView.IsVisible = false;
                lblNoDocuments.IsVisible = true;

            }
            finally
            {
                // Clears the refresh indicator on every path, including exceptions.
                LoadedRefreshLayout.IsRefreshing = false;
            }
        }

        /// <summary>
        /// Rebinds ItemsSource to the wrapper's ordered list; an empty list hides the list view and
        /// shows the no-documents label instead.
        /// </summary>
        private void LoadDataSourceFromLoadedList()
        {
            try
            {
                List<ImiManualFormitems> LoadedListOrdered = orderableList.OrderedList;

                if (LoadedListOrdered.Count > 0)
                {
                    DocumentsListView.ItemsSource = LoadedListOrdered;
                    DocumentsListView.IsVisible = true;
                    lblNoDocuments.IsVisible = false;
                }
                else
                {
                    DocumentsListView.IsVisible = false;
                    lblNoDocuments.IsVisible = true;
                }

            }
            catch (Exception ex)
            {
                LogRepository log = new LogRepository(DbPath);
                log.SaveLog(_context, LogType.Error, "Error in LoadDataSourceFromLoadedList", ex);
            }
        }



        /// <summary>
        /// Matches the tapped frame by comparing Ids: frm1 sorts by Country, frm2 by StartDate and
        /// frm3 by EndDate; a sender that is not a Frame makes the cast throw, which is caught and
        /// logged.
        /// </summary>
        void HeaderOrdering_Tapped(object sender, EventArgs e)
        {
            try
            {
                var propertyName = string.Empty;
                if (frm1.Id == ((Frame)sender).Id)
                {
                    propertyName = "Country";
                }
                else if (frm2.Id == ((Frame)sender).Id)
                {
                    propertyName = "StartDate";
                }
                else if (frm3.Id == ((Frame)sender).Id)
                {
                    propertyName = "EndDate";
                }

                // Any other frame leaves propertyName empty, so the list is left unchanged.
                if (propertyName != string.Empty)
                {
                    // The wrapper reorders its own list in place, and the rebind that follows
                    // makes the view show the new order.
                    orderableList.OrderListWithPropertyName(propertyName);
                    LoadDataSourceFromLoadedList();
                }

            }
            catch (Exception ex)
            {
                LogRepository log = new LogRepository(DbPath);
                log.SaveLog(_context, LogType.Error, "Error in OrderListByColumn", ex);
            }
        }
    }
}
