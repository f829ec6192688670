/*
 * Lists offline documents of the type passed to the constructor, loads them each time the page
 * appears, and opens the document the user selects. While loading or opening, the page shows
 * LoadingLayout in place of LoadedLayout. Any exception is saved as an error to the SQLite log at
 * DbPath.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Offline
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfflineDocumentsPage : Helpers.NorleliaView
    {
        /// <summary>
        /// Resolved once in the constructor and used only to create a LogRepository when an error
        /// is logged.
        /// </summary>
        string DbPath;
        const LogContext _context = LogContext.Page;
        OfflineDocumentsType _PageType;
        public OfflineDocumentsPage(OfflineDocumentsType pageType)
		{
            DbPath = new Services.DBPathService().GetDBPath();
            this.BindingContext = new OfflineDocumentsPageBinding();
            _PageType = pageType;

			InitializeComponent();

            // The page starts in the loading state; the finally block in LoadListViewData switches
            // it back.
            LoadingLayout.IsVisible = true;
            LoadedLayout.IsVisible = false;
		}

        public override void OnAppearing()
        {
            base.OnAppearing();

            // The token is validated before the list loads, and the list is fetched again on every
            // appearance.
            AppHelper.ValidateTokken(_context);
            LoadListViewData();
        }

        /// <summary>
        /// This method is async void, so OnAppearing does not wait for it, and this catch is the
        /// only place a fetch failure is handled.
        /// </summary>
        async void LoadListViewData()
        {
            try
            {
                List<OfflineDocuments> documents = await new Services.SharedActionsService().GetOfflineDocuments(_PageType);

                this.DocumentsListView.ItemsSource = documents;
                // If the fetch succeeds, exactly one of the list and the empty label is shown; if
                // it fails, neither is changed.
                this.DocumentsListView.IsVisible = documents.Count() > 0;
                this.lblNoDocuments.IsVisible = documents.Count() == 0;
            }
            catch (Exception ex)
            {
                LogRepository _LogRepository = new LogRepository(DbPath);
                _LogRepository.SaveLog(_context, LogType.Error, "Error in LoadListViewData", ex);
            }
            finally
            {
                LoadingLayout.IsVisible = false;
                LoadedLayout.IsVisible = true;
            }
        }

        void DocumentsListView_ItemSelected(System.Object sender, System.EventArgs e)
        {
            try
            {
                LoadingLayout.IsVisible = true;
                LoadedLayout.IsVisible = false;
                // If the sender's binding context is not an OfflineDocuments, doc is null and the
                // next line throws into the catch below.
                OfflineDocuments doc = (sender as View)?.BindingContext as OfflineDocuments;

                bool canOpenFile =  new Services.SharedActionsService().OpenFile(doc.Path, doc.Content, _PageType, -1, FileReadedStatus.ImposibleRead, false, false);
                // A false result leads to a short toast with the translated necesita_app_pdf text.
                if (!canOpenFile)
                {
                    new Services.NotificationService().ShowToast(MobileApi.Traducciones.Translations.necesita_app_pdf, Services.ToastDuration.Short, Services.ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(_context, LogType.Error, "Error in DocumentsListView_ItemSelected", ex);
            }
            finally
            {
                // Runs after success and failure alike, so the page never stays in the loading
                // state.
                LoadingLayout.IsVisible = false;
                LoadedLayout.IsVisible = true;
            }
        }
    }
}
