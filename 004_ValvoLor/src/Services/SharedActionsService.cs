/*
 * Exposes the platform's ISharedActionsService to shared code, and almost every method forwards
 * its arguments and result unchanged. OpenFile holds the only extra logic. It picks between the
 * platform's native file opener and an in-app PDF viewer popup, and it turns failures into a
 * logged false. The permission methods turn the platform's boolean answer into a
 * Xamarin.Essentials PermissionStatus.
 */
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValvoLor.Pages.Common;
using ValvoLor.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Services
{
    /// <summary>
    /// Has no fields, and each call resolves the platform service again.
    /// </summary>
    public class SharedActionsService
    {
        private const LogContext _context = LogContext.SharedActions;
        /// <summary>
        /// Read only when logging an error in OpenFile.
        /// </summary>
        private string DbPath => new DBPathService().GetDBPath();

        public void OpenSettings()
        {
            DependencyService.Get<ISharedActionsService>().OpenSettings();
        }

        public DeviceType GetDeviceType()
        {
            return DependencyService.Get<ISharedActionsService>().GetDeviceType();
        }

        public FullDeviceType GetFullDeviceType()
        {
            return DependencyService.Get<ISharedActionsService>().GetFullDeviceType();
        }

        /// <summary>
        /// The overloads differ only in the explicit format argument, which goes to the platform
        /// unchanged.
        /// </summary>
        public string SaveFile(OfflineDocumentsType documentsType, string Filename, byte[] file, string Format)
        {
            return DependencyService.Get<ISharedActionsService>().SaveFile(documentsType, Filename, file, Format);
        }

        public string SaveFile(OfflineDocumentsType documentsType, string Filename, byte[] file)
        {
            return DependencyService.Get<ISharedActionsService>().SaveFile(documentsType, Filename, file);
        }

        /// <summary>
        /// Returns true once a viewer has been started or the native open has succeeded, and false
        /// after any exception.
        /// </summary>
        public bool OpenFile(string path, byte[] file, OfflineDocumentsType documentsType, int driverDocumentId = -1, FileReadedStatus isReaded = FileReadedStatus.NotReaded, bool openWithAdobe = false, bool isClandestine = false)
        {
            bool result = false;
            try
            {
                ISharedActionsService sharedActionService = DependencyService.Get<ISharedActionsService>();

                // The native opener is used on Windows, on Android older than Lollipop, or when
                // the caller asks for Adobe. All other cases use the embedded PDF viewer.
                if (
                        // Windows
                        sharedActionService.GetDeviceType() == DeviceType.Windows ||
                        !sharedActionService.IsAtLeastThisAndroidVersion(AndroidVersions.Lollipop) ||
                        openWithAdobe
                    )
                {
                    result = sharedActionService.OpenFile(path);
                }
                else
                {
                    string base64 = Convert.ToBase64String(file);
                    // Takes the last '/' segment, so "docs/a/report.pdf" gives "report.pdf", while
                    // a path with no '/' is used whole.
                    string filename = path.Split('/')[(path.Split('/')).Length - 1];
                    // The platform renders the pages, and the viewer receives both these pages and
                    // the raw bytes along with the document metadata.
                    List<byte[]> pages = sharedActionService.OpenPdfEmbed(path);
                    CustomNavigation.ShowPopUp(new PdfViewerPage(filename, pages, file, documentsType, driverDocumentId, isReaded, isClandestine));
                    // Set right after the popup is shown, without waiting for the user to close
                    // it.
                    result = true;
                }
            }
            catch (Exception ex)
            {
                LogRepository logRespository = new LogRepository(DbPath);
                logRespository.SaveLog(_context, LogType.Error, "Error in OpenFile", ex);
                // The exception is logged to the SharedActions context rather than passed on to
                // the caller.
                result = false;
            }
            return result;
        }

        public List<byte[]> OpenPdfEmbed(string path)
        {
            return DependencyService.Get<ISharedActionsService>().OpenPdfEmbed(path);
        }

        public void DeleteTcDocumentsFolder()
        {
            DependencyService.Get<ISharedActionsService>().DeleteTcDocumentsFolder();
        }

        public void CheckBatteryOptimization()
        {
            DependencyService.Get<ISharedActionsService>().CheckBatteryOptimization();
        }

        /// <summary>
        /// Only awaits the platform task and passes its list straight through.
        /// </summary>
        public async Task<List<OfflineDocuments>> GetOfflineDocuments(OfflineDocumentsType documentsType)
        {
            return await DependencyService.Get<ISharedActionsService>().GetOfflineDocuments(documentsType);
        }

        public bool HasPermissions()
        {
            return DependencyService.Get<ISharedActionsService>().HasPermissions();
        }

        public void AskPermissions(bool backAlso = true)
        {
            DependencyService.Get<ISharedActionsService>().AskPermissions(backAlso);
        }

        /// <summary>
        /// The platform decides whether location settings need to be opened.
        /// </summary>
        public bool HasToOppenLocationSettings()
        {
            return DependencyService.Get<ISharedActionsService>().HasToOppenLocationSettings();
        }

        public void CloseApp()
        {
            DependencyService.Get<ISharedActionsService>().CloseApp();
        }

        public SendLogDeviceInformation GetLogDeviceInfo()
        {
            return DependencyService.Get<ISharedActionsService>().GetLogDeviceInfo();
        }

        public void CheckAndroidMigration()
        {
            DependencyService.Get<ISharedActionsService>().CheckAndroidMigration();
        }

        public void QuitRestartNotification()
        {
            DependencyService.Get<ISharedActionsService>().QuitRestartNotification();
        }

        /// <summary>
        /// Same platform call pattern as AskPermissions with the same default; which permissions
        /// each one asks for is set by the platform.
        /// </summary>
        public void OnlyAskPermissions(bool backAlso = true)
        {
            DependencyService.Get<ISharedActionsService>().OnlyAskPermissions(backAlso);
        }

        public bool HasOverlayPermissions()
        {
            return DependencyService.Get<ISharedActionsService>().HasOverlayPermissions();
        }

        public void AskOverlayPermissions()
        {
            DependencyService.Get<ISharedActionsService>().AskOverlayPermissions();
        }

        public string GetSystemVersion(bool withPlatform = true)
        {
            return DependencyService.Get<ISharedActionsService>().GetSystemVersion(withPlatform);
        }

        public bool HasXiaomiBatterySaving()
        {
            return DependencyService.Get<ISharedActionsService>().HasXiaomiBatterySaving();
        }

        public void DisableXiaomiBatterySaving()
        {
            DependencyService.Get<ISharedActionsService>().DisableXiaomiBatterySaving();
        }

        public bool SaveFileOnDownloadsPage(string fileName, byte[] fileContent)
        {
            return DependencyService.Get<ISharedActionsService>().SaveFileOnDownloadsPage(fileName, fileContent);
        }

        #region iOS migration
        /// <summary>
        /// Only Granted or Denied can come back, because the platform answer is a plain bool.
        /// </summary>
        public PermissionStatus AskStoragePermission()
        {
            bool result = DependencyService.Get<ISharedActionsService>().AskStoragePermission();
            return result ? PermissionStatus.Granted : PermissionStatus.Denied;
        }

        /// <summary>
        /// Maps the answer in the same way as AskStoragePermission.
        /// </summary>
        public PermissionStatus AskCameraPermission()
        {
            bool result = DependencyService.Get<ISharedActionsService>().AskCameraPermission();
            return result ? PermissionStatus.Granted : PermissionStatus.Denied;
        }

        /// <summary>
        /// Returns the platform task as it is, so any exceptions surface only when the caller
        /// awaits it.
        /// </summary>
        public Task<byte[]> ResizeImageAsync(byte[] imageData, int maxSizeKB)
        {
            return DependencyService.Get<ISharedActionsService>().ResizeImageAsync(imageData, maxSizeKB);
        }
        #endregion
    }
}
