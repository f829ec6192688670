/*
 * Shows the manual-form documents for a posted-driver country, fetched from a web service, and
 * opens one when it is tapped. The constructor sets the shared database path and shows the loading
 * layout. Each OnAppearing validates the token and reloads the list, and pull-to-refresh reloads
 * it again. Both load paths build the same request from the local repository, turn the returned
 * files into DocumentWithDateModel items, and switch between the list and a "no documents" label.
 * Errors are written to the SQLite log instead of being rethrown.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.PostedDriver {
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AustrianManualFormPage : ValvoLor.Helpers.NorleliaView {
        /// <summary>
        /// Static, so all instances share it and each constructor overwrites it; every repository,
        /// log and API call in this page opens the database at this path.
        /// </summary>
        private static string DbPath;

public const MobileApi.Comun.LogContext _context = MobileApi.Comun.LogContext.PostedDriver;
/// <summary>
/// Goes into the initial load request, into each document model, and into the page pushed on
/// selection.
/// </summary>
private MobileApi.WS.Models.FileDownlod.PostingDocumentCountry _Country;

        public AustrianManualFormPage(MobileApi.WS.Models.FileDownlod.PostingDocumentCountry country)
        {
            // Set before anything else because every later repository and API call reads DbPath.
            DbPath = new ValvoLor.Services.DBPathService().GetDBPath();
            this._Country = country;
            this.InitializeComponent();
            this.BindingContext = new MobileApi.Comun.BindingModels.AustrianManualFormBinding(country);
            // The loading layout stays up until the finally block in LoadLisView swaps the two
            // layouts back.
            this.LoadedRefreshLayout.IsVisible = false;
            this.LoadingLayout.IsVisible = true;
        }
        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(MobileApi.Comun.LogContext.PostedDriver);
            // LoadLisView is async void and not awaited, so base.OnAppearing runs while the
            // request is still in flight.
            LoadLisView();
            base.OnAppearing();
        }
        /// <summary>
        /// Fetches the document list and updates visibility: a non-empty list shows the list view,
        /// and an empty list, a failed result or an exception shows lblNoDocuments.
        /// </summary>
        private async void LoadLisView()
        {
            try
            {
                this.LoadedRefreshLayout.IsVisible = false;
                this.LoadingLayout.IsVisible = true;
                var commonRepo = new MobileApi.Comun.CommonRepository(DbPath);
                var request = new MobileApi.WS.Models.FileDownlod.GetDriverPostingFileInfoModel()
                {
                    Country = _Country,
                    DeviceID = commonRepo.GetSerialNumber(),
                    IsNewVersion = true,
                    Language = MobileApi.Comun.CommonRepository.GetLenguaje(),
                    NumCli = commonRepo.GetNumcli(),
                    Type = MobileApi.WS.Models.FileDownlod.DriverPostingType.ManualForm
                };
                // A null result and a result with null Files take the same else branch, but they
                // lead to different toast messages.
                var fileResult = await new MobileApi.WS.MobileApi(DbPath).GetAustriaManualForm(request);
                if (fileResult != null && fileResult.Files != null)
                {
                    // ToList materialises the mapping once, so the Count check and the ItemsSource
                    // binding use the same list.
                    var documents = fileResult.Files.Select(x => new MobileApi.Comun.BindingModels.DocumentWithDateModel(x, 3, _Country)).ToList();
                    if (documents.Count > 0)
                    {
                        DocumentsListView.ItemsSource = documents;
                        DocumentsListView.IsVisible = true;
                        lblNoDocuments.IsVisible = false;
                    }
                    else
                    {
                        DocumentsListView.IsVisible = false;
                        lblNoDocuments.IsVisible = true;
                    }
                }
                else
                {
                    var noti = new ValvoLor.Services.NotificationService();
                    // A null result gives the no-internet message; a non-null result whose Files
                    // is null gives the error-loading-list message.
                    noti.ShowToast(fileResult == null ? MobileApi.Traducciones.Translations.no_internet_connection : MobileApi.Traducciones.Translations.error_loading_documents_list, ValvoLor.Services.ToastDuration.Short, ValvoLor.Services.ToastType.Toast);
                    DocumentsListView.IsVisible = false;
                    lblNoDocuments.IsVisible = true;
                }
            }
            catch (Exception e)
            {
                // The exception is logged rather than rethrown, and the page falls back to the
                // empty-state label.
                var repoLog = new MobileApi.SqLite.Repository.LogRepository(DbPath);
                repoLog.SaveLog(MobileApi.Comun.LogContext.PostedDriver, MobileApi.Comun.LogType.Error, "Error in LoadLisView", e);
                DocumentsListView.IsVisible = false;
                lblNoDocuments.IsVisible = true;
            }
            finally
            {
                // Runs on every path, so the loading indicator never stays on screen after a
                // success, an empty list or an error.
                this.LoadedRefreshLayout.IsVisible = true;
                this.LoadingLayout.IsVisible = false;
            }
        }
        private void DocumentsListView_ItemSelected(object sender, EventArgs e)
        {
            try
            {
                // Clears any earlier highlight first, so only the tapped row stays light grey.
                AllOfCellsWhite();
                (sender as View).BackgroundColor = Color.LightGray;
                View Element = sender as View;
                // Navigation happens only when the tapped view is bound to a
                // DocumentWithDateModel; any other binding context just leaves the highlight in
                // place.
                var document = Element?.BindingContext as MobileApi.Comun.BindingModels.DocumentWithDateModel;
                if (document != null)
                {
                    CustomNavigation.PushPage(new OpenOrSendPostedDriverPage(_Country, document));
                }
            }
            catch (Exception ex)
            {
                var repo = new MobileApi.SqLite.Repository.LogRepository(DbPath);
                repo.SaveLog(MobileApi.Comun.LogContext.PostedDriver, MobileApi.Comun.LogType.Error, "Error in DocumentsListView_ItemSelected", ex);
            }
        }
        /// <summary>
        /// Resets the background of every child of the list view to transparent; any failure is
        /// logged and swallowed.
        /// </summary>
        private void AllOfCellsWhite()
        {
            try
            {
                foreach (View View in this.DocumentsListView.Children)
                {
                    View.BackgroundColor = Color.Transparent;
                }
            }
            catch (Exception e)
            {
                var repo = new MobileApi.SqLite.Repository.LogRepository(DbPath);
                repo.SaveLog(MobileApi.Comun.LogContext.PostedDriver, MobileApi.Comun.LogType.Error, "Error in AllOfCellsWhite", e);
            }
        }
        /// <summary>
        /// Pull-to-refresh handler; RefreshLayout is async void, so the handler returns at once.
        /// </summary>
        private void LoadedRefreshLayout_Refreshing(object sender, EventArgs e)
        {
            RefreshLayout();
        }
        /// <summary>
        /// Mirrors LoadLisView but drives the refresh spinner instead of swapping layouts. The
        /// request country is fixed to Austria while the document models still take _Country, and
        /// the failure toast is always the error-loading-list message.
        /// </summary>
        private async void RefreshLayout()
        {
            try
            {
                LoadedRefreshLayout.IsRefreshing = true;
                var commonRepo = new MobileApi.Comun.CommonRepository(DbPath);
                var request = new MobileApi.WS.Models.FileDownlod.GetDriverPostingFileInfoModel()
                {
                    Country = MobileApi.WS.Models.FileDownlod.PostingDocumentCountry.Austria,
                    DeviceID = commonRepo.GetSerialNumber(),
                    IsNewVersion = true,
                    Language = MobileApi.Comun.CommonRepository.GetLenguaje(),
                    NumCli = commonRepo.GetNumcli(),
                    Type = MobileApi.WS.Models.FileDownlod.DriverPostingType.ManualForm
                };
                var fileResult = await new MobileApi.WS.MobileApi(DbPath).GetAustriaManualForm(request);
                if (fileResult != null && fileResult.Files != null)
                {
                    var documents = fileResult.Files.Select(x => new MobileApi.Comun.BindingModels.DocumentWithDateModel(x, 3, _Country)).ToList();
                    if (documents.Count > 0)
                    {
                        DocumentsListView.ItemsSource = documents;
                        DocumentsListView.IsVisible = true;
                        lblNoDocuments.IsVisible = false;
                    }
                    else
                    {
                        DocumentsListView.IsVisible = false;
                        lblNoDocuments.IsVisible = true;
                    }
                }
                else
                {
                    var noti = new ValvoLor.Services.NotificationService();
                    noti.ShowToast(MobileApi.Traducciones.Translations.error_loading_documents_list, ValvoLor.Services.ToastDuration.Short, ValvoLor.Services.ToastType.Toast);
                    DocumentsListView.IsVisible = false;
                    lblNoDocuments.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                var repoLog = new MobileApi.SqLite.Repository.LogRepository(DbPath);
                repoLog.SaveLog(MobileApi.Comun.LogContext.PostedDriver, MobileApi.Comun.LogType.Error, "Error in RefreshLayout", ex);
                DocumentsListView.IsVisible = false;
                lblNoDocuments.IsVisible = true;
            }
            finally
            {
                // Stops the spinner on every path, including after an exception.
                LoadedRefreshLayout.IsRefreshing = false;
            }
        }
    }
}
