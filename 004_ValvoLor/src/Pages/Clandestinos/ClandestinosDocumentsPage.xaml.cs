/*
 * Fetches the clandestine driver's documentation files from the mobile web API and shows them
 * newest first in a list, or a no-documents label when nothing can be shown. Every time the page
 * appears, LoadLisView runs the request while a loading layout covers the refresh view. Pulling
 * down runs RefreshDocuments, which sends the same request but only toggles the refresh spinner
 * and shows no toast. Tapping a row highlights it and opens a send-or-download page for that row.
 * Errors go to a local log through the shared DbPath.
 */
using MobileApi;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using MobileApi.WS.Models;
using MobileApi.WS.Models.FileDownlod;
using System;
using System.Collections.Generic;
using System.Linq;
using ValvoLor.Helpers;
using ValvoLor.Pages.TachoApp;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Clandestinos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClandestinosDocumentsPage : NorleliaView
    {
        #region " Properties "

        /// <summary>
        /// Static, so it is shared by every instance and reassigned by each constructor; the
        /// repositories and the API client all receive it.
        /// </summary>
        private static string DbPath;
        /// <summary>
        /// Tag passed with every SaveLog call on this page.
        /// </summary>
        public const LogContext _context = LogContext.ClandestinosDocumentsPage;
        /// <summary>
        /// Built for the clandestine page type and used as the BindingContext; resizes update its
        /// MenuOrientation.
        /// </summary>
        private DriverOrVehicleDocumentsBinding _binding;

        #endregion

        #region " Overrides "

        /// <summary> Constructor </summary>
        public ClandestinosDocumentsPage()
        {
            DbPath = new DBPathService().GetDBPath();

            _binding = new DriverOrVehicleDocumentsBinding(DocumentsPageType.Clandestine);
            // Assigned before InitializeComponent, so the XAML bindings already have this context
            // when they are created.
            BindingContext = _binding;
            InitializeComponent();

            // Start loading animation
            refreshDocuments.IsVisible = false;
            // These named elements exist only after InitializeComponent, so this step must follow
            // it.
            LoadingLayout.IsVisible = true;
        }

        /// <summary> When the page is appearing this function is executed </summary>
        public override void OnAppearing()
        {
            // If the token is outdated this function will get a newly value on first place
            AppHelper.ValidateTokken(_context);

            // LoadLisView is async void, so OnAppearing does not wait for it, and base.OnAppearing
            // runs while the request is still pending.
            LoadLisView();

            base.OnAppearing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Runs on every size change and copies the current navigation orientation into the
            // binding.
            _binding.MenuOrientation = CustomNavigation.Orientation;
        }

        #endregion

        #region " Request Methods "

        /// <summary> Load the documents of the clandestino driver that are uploaded by the front </summary>
        private async void LoadLisView()
        {
            try
            {
                // Stops any pull spinner and hides the refresh view behind the loading layout
                // until the finally block.
                refreshDocuments.IsRefreshing = false;
                refreshDocuments.IsVisible = false;
                LoadingLayout.IsVisible = true;

                CommonRepository commonRepository = new CommonRepository(DbPath);
                // Identifies the request by the device serial number and the current language.
                BaseRequestModel request = new BaseRequestModel() { DeviceID = commonRepository.GetSerialNumber(), Language = CommonRepository.GetLenguaje() };
                DocumentationFilesToDownloadModel response = await new MobileApi.WS.MobileApi(DbPath).GetClandestinesDocumentationDriverFilesList(request);

                if (response != null && response.Files != null)
                {
                    // Sorts by FileDate descending: files dated the 3rd, 1st and 5th are shown as
                    // 5th, 3rd, 1st. Each file is wrapped in a DocumentWithSizeModel.
                    List<DocumentWithSizeModel> listOfDocumentos = response.Files.OrderByDescending(x => x.FileDate).Select(x => new DocumentWithSizeModel(x, true)).ToList();

                    if (listOfDocumentos.Count > 0)
                    {
                        DocumentsListView.ItemsSource = listOfDocumentos;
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
                    // A null response is reported as no internet connection; a response without
                    // Files is reported as a list loading error.
                    new NotificationService().ShowToast(response == null ? Translations.no_internet_connection : Translations.error_loading_documents_list, ToastDuration.Short, ToastType.Toast);

                    DocumentsListView.IsVisible = false;
                    lblNoDocuments.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                // After logging, the list is hidden and the empty label shown; the finally block
                // then brings the refresh view back.
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in LoadLisView", ex);

                DocumentsListView.IsVisible = false;
                LoadingLayout.IsVisible = false;
                lblNoDocuments.IsVisible = true;
            }
            finally
            {
                // Hide loading animation
                refreshDocuments.IsVisible = true;
                // Runs on success, failure and exception alike, so the loading layout is hidden on
                // every path.
                LoadingLayout.IsVisible = false;
            }
        }

        /// <summary> Each row of the repeater when is clicked, this is executed </summary>
        private void DocumentsListView_ItemSelected(object sender, EventArgs e)
        {
            try
            {
                // Clears the highlight from every row first, so only the tapped row stays gray.
                AllOfCellsWhite();
                (sender as View).BackgroundColor = Color.LightGray;

                var row = (sender as View)?.BindingContext as DocumentWithSizeModel;

                // Only rows bound to a DocumentWithSizeModel open the detail page.
                if (row != null)
                {
                    // Go to SendOrDownloadDocumentPage
                    CustomNavigation.PushPage(new SendOrDownloadDocumentPage(DocumentsPageType.Clandestine, row));
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in DocumentsListView_ItemSelected", ex);
            }
        }

        /// <summary> Change the background color of the rows in the list as white. Only the one selected shows as gray </summary>
        private void AllOfCellsWhite()
        {
            try
            {
                // DocumentsListView is a layout with Children, so each direct child is reset to
                // Transparent.
                foreach (var obj in DocumentsListView.Children)
                {
                    obj.BackgroundColor = Color.Transparent;
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in AllOfCellsWhite", ex);
            }
        }

        /// <summary> Reload the documents uploaded by the front when the view is pulled down </summary>
        private void refreshDocuments_Refreshing(object sender, EventArgs e)
        {
            // Pull gesture handler; the work happens in RefreshDocuments.
            RefreshDocuments();
        }

        /// <summary> Reload the documents uploaded by the front </summary>
        private async void RefreshDocuments()
        {
            try
            {
                // Only the pull spinner is shown here; the loading layout is not used on refresh.
                refreshDocuments.IsRefreshing = true;

                CommonRepository commonRepository = new CommonRepository(DbPath);
                BaseRequestModel request = new BaseRequestModel() { DeviceID = commonRepository.GetSerialNumber(), Language = CommonRepository.GetLenguaje() };
                DocumentationFilesToDownloadModel response = await new MobileApi.WS.MobileApi(DbPath).GetClandestinesDocumentationDriverFilesList(request);

                // There is no else branch: on a null response or missing files, the current list
                // and label are left unchanged and no toast is shown.
                if (response != null && response.Files != null)
                {
                    List<DocumentWithSizeModel> listOfDocumentos = response.Files.OrderByDescending(x => x.FileDate).Select(x => new DocumentWithSizeModel(x, true)).ToList();

                    if (listOfDocumentos.Count > 0)
                    {
                        DocumentsListView.ItemsSource = listOfDocumentos;
                        DocumentsListView.IsVisible = true;
                        lblNoDocuments.IsVisible = false;
                    }
                    else
                    {
                        DocumentsListView.IsVisible = false;
                        lblNoDocuments.IsVisible = true;
                    }
                }

            }
            catch (Exception ex)
            {
                // The error is only logged; the list and label keep their previous visibility.
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in RefreshDocuments", ex);
            }
            finally
            {
                // Stops the spinner on every path, including after an exception.
                refreshDocuments.IsRefreshing = false;
            }
        }

        #endregion
    }
}
