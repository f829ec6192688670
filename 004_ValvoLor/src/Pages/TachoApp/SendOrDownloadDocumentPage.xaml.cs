/*
 * Fetches one document's bytes from the mobile API when the page is built, shows a loading layout
 * until they arrive, then lets the user open the file locally, mail it or confirm having read it.
 * The constructor fills the database path, binding and document before LoadFile starts, and
 * FileContent carries the downloaded bytes to OpenFile. Confirming subscribes to a static
 * CommonUtils event whose handler unsubscribes itself when the result comes back.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Models.FileDownlod;
using System;
using ValvoLor.Helpers;
using ValvoLor.Services;
using ValvoLor.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.TachoApp
{
		[XamlCompilation(XamlCompilationOptions.Compile)]
		public partial class SendOrDownloadDocumentPage : NorleliaView
		{
				public const LogContext _context = LogContext.Tacho;

				/// <summary>
				/// Static, so it is reset by every construction; every repository and API client on
				/// this page is opened with it.
				/// </summary>
				private static string DbPath;
				private DriverOrVehicleDocumentsSendOrDownload _binding;
				private static DocumentWithSizeModel Document { get; set; }
				private DocumentsPageType PageType { get; set; }

				/// <summary>
				/// Stays null until LoadFile gets a response, and OpenFile does nothing while it is
				/// null.
				/// </summary>
				private byte[] FileContent;

				public SendOrDownloadDocumentPage(DocumentsPageType pageType, DocumentWithSizeModel document)
				{
						DbPath = new DBPathService().GetDBPath();
						_binding = new DriverOrVehicleDocumentsSendOrDownload(pageType, document, CommonRepository.GetDeviceType());
						BindingContext = _binding;

						InitializeComponent();
						PageType = pageType;
						Document = document;

						// These layouts exist only after InitializeComponent, so this must stay
						// below it.
						loadingLayout.IsVisible = true;
						loadedLayout.IsVisible = false;
						// LoadFile is async void, so the constructor returns before the download
						// ends and the layouts are swapped later.
						LoadFile();
				}

				public override void OnAppearing()
				{
						AppHelper.ValidateTokken(_context);
						base.OnAppearing();
				}

				protected override void OnSizeAllocated(double width, double height)
				{
						base.OnSizeAllocated(width, height);

						// Orientation comes from CustomNavigation's main size, not from the width
						// and height arguments, and is assigned only when it changes.
						ScreenOrientation actualOrientation = (CustomNavigation.MainWidth > CustomNavigation.MainHeight) ? ScreenOrientation.Horizontal : ScreenOrientation.Vertical;
						if (_binding.Orientation != actualOrientation)
						{
								_binding.Orientation = actualOrientation;
						}
				}

				private async void LoadFile()
				{
						try
						{
								GetFileModel getModel = new GetFileModel() { ID = Document.DocumentId };

								var apiClient = new MobileApi.WS.MobileApi(DbPath);
								var response = await apiClient.GetFile(getModel);

								// A null response closes the page with a toast, while an exception
								// is only logged and leaves the loading layout showing.
								if (response != null)
								{
										FileContent = response;
										loadingLayout.IsVisible = false;
										loadedLayout.IsVisible = true;

								}
								else
								{
										CustomNavigation.PopPage();
										new NotificationService().ShowToast(Translations.unable_to_open_file, ToastDuration.Short, ToastType.Toast);
								}
						}
						catch (Exception e)
						{
								new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in LoadFile", e);
						}
				}

				private void btnSendMail_Tapped(object sender, EventArgs e)
				{
						CustomNavigation.ShowPopUp(new SendMailPopUp(Document));
				}

				private void btnOpenFile_Tapped(object sender, EventArgs e)
				{
						try
						{
								DeviceSettingsRepository deviceSettingsRepository = new DeviceSettingsRepository(DbPath);
								// Opening is refused only when Wi-Fi is off and downloading
								// without Wi-Fi is also disabled; either setting on lets it
								// through.
								if (!deviceSettingsRepository.IsWifiEnabled() && !deviceSettingsRepository.DownloadFilesWithoutWiFiEnabled())
								{
										new NotificationService().ShowToast(Translations.unable_to_download_file, ToastDuration.Short, ToastType.Toast);
										return;
								}

								OpenFile();
						}
						catch (Exception ex)
						{
								new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnOpenFile_Tapped", ex);
						}
				}

				private void OpenFile()
				{
						try
						{
								if (FileContent != null)
								{
										string path = new SharedActionsService().SaveFile(OfflineDocumentsType.Documents, Document.PdfName, FileContent);

										// For Driver or Clandestine pages, LeidoYAceptado true
										// gives Readed and false gives NotReaded; any other page
										// type gives ImposibleRead.
										FileReadedStatus status = (PageType == DocumentsPageType.Driver || PageType == DocumentsPageType.Clandestine) ? (Document.LeidoYAceptado) ? FileReadedStatus.Readed : FileReadedStatus.NotReaded : FileReadedStatus.ImposibleRead;

										bool opened = new SharedActionsService().OpenFile(path, FileContent, OfflineDocumentsType.Documents, Document.DriverFileId, status, false, PageType == DocumentsPageType.Clandestine);
										if (!opened)
										{
												new NotificationService().ShowToast(Translations.necesita_app_pdf, ToastDuration.Short, ToastType.Toast);
										}
								}
						}
						catch (Exception ex)
						{
								new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in OpenFile", ex);
						}
				}

				private void btnConfirm_Tapped(object sender, EventArgs e)
				{
						try
						{
								// If the button's binding context is not a
								// CustomButtonWithPictureBinding the cast throws, and the
								// exception is logged.
								if (((CustomButtonWithPictureBinding)btnConfirm.BindingContext).Enabled)
								{
										// The handler is attached before the call so the result is
										// not missed, and it detaches itself on arrival.
										CommonUtils.ComonUtilsHandler += CommonUtilesBoolResult;

										new CommonUtils().ConfirmAndReadDocument(Document.DriverFileId, false, PageType == DocumentsPageType.Clandestine);
								}
						}
						catch (Exception ex)
						{
								new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnConfirm_Tapped", ex);
						}
				}

				private void CommonUtilesBoolResult(object sender, object e)
				{
						try
						{
								CommonUtils.ComonUtilsHandler -= CommonUtilesBoolResult;

								// A true result disables the confirm button, so the document
								// cannot be confirmed again from this page.
								if ((bool)e)
								{
										_binding.ConfirmAndRead.Enabled = false;
								}
						}
						catch (Exception ex)
						{
								new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in CommonUtilesBoolResult", ex);
						}
				}
		}
}
