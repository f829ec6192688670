/*
 * Shows the documentation files the server offers for either a driver or a vehicle, chosen by the
 * page type passed to the constructor. Each time the page appears, the token is checked and the
 * list is requested through the mobile API, using the device serial, client number and language
 * read from local repositories. Returned files are sorted newest first, wrapped for display, and
 * either listed or replaced by a no-documents label. Pull-to-refresh repeats the same request.
 * Tapping an item highlights it and opens a page to send or download that document.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Models.FileDownlod;
using System;
using System.Collections.Generic;
using System.Linq;
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.TachoApp
{
   [XamlCompilation(XamlCompilationOptions.Compile)]
   public partial class DriverOrVehicleDocumentsPage : NorleliaView
   {
      /// <summary>
      /// Static, so it is shared by every instance of the page and overwritten each time one is
      /// constructed.
      /// </summary>
      private static string DbPath;
      public const LogContext _context = LogContext.DownloadFilePage;
      /// <summary>
      /// Sent to the server cast to DocumentationSource, which converts by underlying numeric
      /// value, so the two enums' values must line up.
      /// </summary>
      private DocumentsPageType PageType;
      private DriverOrVehicleDocumentsBinding _binding;
      public DriverOrVehicleDocumentsPage(DocumentsPageType pageType)
      {

         DbPath = new Services.DBPathService().GetDBPath();
         _binding = new DriverOrVehicleDocumentsBinding(pageType);
         BindingContext = _binding;
         InitializeComponent();
         PageType = pageType;
         // Keeps the refresh view hidden behind the loading overlay until the first load in
         // LoadLisView completes.
         refreshDocuments.IsVisible = false;
         LoadingLayout.IsVisible = true;
      }
      public override void OnAppearing()
      {
         // The token is validated before the list request below uses the stored device and client
         // data.
         AppHelper.ValidateTokken(_context);
         // Async void and not awaited, so base.OnAppearing runs while the request is still in
         // flight.
         LoadLisView();
         base.OnAppearing();
      }

      private async void LoadLisView()
      {
         try
         {
            refreshDocuments.IsRefreshing = false;
            refreshDocuments.IsVisible = false;
            LoadingLayout.IsVisible = true;
            var repo = new CommonRepository(DbPath);
            // ExistingFiles is sent empty, so the request reports no files already held on the
            // device.
            var data = new GetDocumentationFilesListModel
            {
               DeviceID = repo.GetSerialNumber(),
               ExistingFiles = new List<ExistingDocumentationFileModel>(),
               Language = CommonRepository.GetLenguaje(),
               NumCli = repo.GetNumcli(),
               Type = (DocumentationSource)PageType
            };

            // A null result is treated as a lost connection; a result with null Files is treated
            // as a server-side listing error.
            DocumentationFilesToDownloadModel result = await new MobileApi.WS.MobileApi(DbPath).GetDocumentationFilesList(data);
            if (result != null && result.Files != null)
            {
               // Newest first, e.g. files dated 3 May, 1 May and 9 May are listed 9, 3, 1; the
               // boolean is true only on driver pages.
               List<DocumentWithSizeModel> bindingList = result.Files.OrderByDescending(x => x.FileDate).Select(x => new DocumentWithSizeModel(x, PageType == DocumentsPageType.Driver)).ToList();
               if (bindingList.Count > 0)
               {
                  DocumentsListView.ItemsSource = bindingList;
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
               // Only this path shows a toast; an empty but non-null Files list just shows the
               // no-documents label.
               var msg = result == null ? Translations.no_internet_connection : Translations.error_loading_documents_list;
               new NotificationService().ShowToast(msg, ToastDuration.Short, ToastType.Toast);
               DocumentsListView.IsVisible = false;
               lblNoDocuments.IsVisible = true;
            }

         }
         catch (Exception ex)
         {
            new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in LoadLisView", ex);
            DocumentsListView.IsVisible = false;
            LoadingLayout.IsVisible = false;
            lblNoDocuments.IsVisible = true;
         }
         finally
         {
            // Runs on success, failure and exception alike, so the overlay never stays up and
            // refresh is always re-enabled.
            refreshDocuments.IsVisible = true;
            LoadingLayout.IsVisible = false;
         }


      }
      /// <summary>
      /// The sender is expected to be the tapped cell view whose BindingContext is the item; any
      /// other sender throws a null reference and is only logged.
      /// </summary>
      private void DocumentsListView_ItemSelected(object sender, EventArgs e)
      {
         try
         {
            // Clears every highlight first so only the tapped cell ends up gray.
            AllOfCellsWhite();
            (sender as View).BackgroundColor = Color.LightGray;
            DocumentWithSizeModel selectedItem = ((sender as View)?.BindingContext as DocumentWithSizeModel);
            if (selectedItem != null)
            {
               CustomNavigation.PushPage(new SendOrDownloadDocumentPage(PageType, selectedItem));
            }
         }
         catch (Exception ex)
         {
            new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in DocumentsListView_ItemSelected", ex);
         }
      }
      private void AllOfCellsWhite()
      {
         try
         {
            // Every child of the list layout is cast to View; a child that is not a View throws
            // and stops the loop, leaving later cells highlighted.
            foreach (var item in DocumentsListView.Children)
            {
               ((View)item).BackgroundColor = Color.Transparent;
            }
         }
         catch (Exception msg)
         {
            new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in AllOfCellsWhite", msg);
         }
      }
      protected override void OnSizeAllocated(double width, double height)
      {
         base.OnSizeAllocated(width, height);
         // Re-read on every size change, such as a rotation, so the menu layout follows the
         // current orientation.
         _binding.MenuOrientation = CustomNavigation.Orientation;
      }

      private void refreshDocuments_Refreshing(object sender, EventArgs e)
      {
         RefreshDocuments();
      }
      /// <summary>
      /// Unlike LoadLisView, a null result or null Files leaves the current list unchanged and
      /// shows no toast or overlay.
      /// </summary>
      private async void RefreshDocuments()
      {
         try
         {
            refreshDocuments.IsRefreshing = true;
            var repo = new CommonRepository(DbPath);
            var data = new GetDocumentationFilesListModel
            {
               DeviceID = repo.GetSerialNumber(),
               ExistingFiles = new List<ExistingDocumentationFileModel>(),
               Language = CommonRepository.GetLenguaje(),
               NumCli = repo.GetNumcli(),
               Type = (DocumentationSource)PageType
            };

            DocumentationFilesToDownloadModel result = await new MobileApi.WS.MobileApi(DbPath).GetDocumentationFilesList(data);
            if (result != null && result.Files != null)
            {
               List<DocumentWithSizeModel> bindingList = result.Files.OrderByDescending(x => x.FileDate).Select(x => new DocumentWithSizeModel(x, PageType == DocumentsPageType.Driver)).ToList();
               if (bindingList.Count > 0)
               {
                  DocumentsListView.ItemsSource = bindingList;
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
            new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in RefreshDocuments", ex);
         }
         finally
         {
            // Stops the pull-to-refresh spinner whether the request succeeded, returned nothing or
            // threw.
            refreshDocuments.IsRefreshing = false;
         }


      }
   }
}
