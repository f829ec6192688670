/*
 * Android side of a cross-platform device service, registered with the Xamarin.Forms dependency
 * system by the assembly attribute so shared code reaches it through ISharedActionsService. The
 * constructor works out the app document folders once. The save, list, open and PDF page-image
 * methods create those folders on demand and read or write files inside them. The permission,
 * battery, overlay and location methods query Android system services or start settings and
 * permission screens through MainActivity and the application context. Most methods catch their
 * own exceptions, write them through a LogRepository built from the static DbPath, and return a
 * fallback value (empty string, false, empty list or default object) rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.Content;
using Java.IO;
using MobileApi.Comun;
using MobileApi.Comun.Models;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using Plugin.PdfRasterizer;
using ValvoLor.Droid.Migration;
using ValvoLor.Services;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(ValvoLor.Droid.Services.SharedActionsService))]
namespace ValvoLor.Droid.Services
{
    /// <summary>
    /// Every constructor call recomputes all the folder paths, so instances created by the
    /// dependency system carry no state other than these strings and the shared database path.
    /// </summary>
    class SharedActionsService : ISharedActionsService
    {
        private const MobileApi.Comun.LogContext _context = LogContext.SharedActionsService;
        /// <summary>
        /// Static and overwritten by every new instance, so all instances log to the database path
        /// resolved most recently; it is used only to build LogRepository objects.
        /// </summary>
        private static string DbPath;
        /// <summary>
        /// Root folder for app documents; the driver, posted-driver and rasterized folders are all
        /// direct children of it, so deleting content here has to walk each child separately.
        /// </summary>
        private string TcDocumentsPath;
        private string DriverDocumentsPath;
        private string PostedDriverDocumentsPath;
        private string RasterizerDocumentsPath;

        public SharedActionsService()
        {
            DbPath = new DBPathService().GetDataBasePath();
            TcDocumentsPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "TC_Documents");
            DriverDocumentsPath = System.IO.Path.Combine(TcDocumentsPath, "Driver_Documents");
            PostedDriverDocumentsPath = System.IO.Path.Combine(TcDocumentsPath, "PostedDriver_Documents");
            RasterizerDocumentsPath = System.IO.Path.Combine(TcDocumentsPath, "Rasterized_Documents");
        }

        /// <summary>
        /// Two-way switch: only Documents maps to the driver folder, and every other
        /// OfflineDocumentsType value, present or future, maps to the posted-driver folder.
        /// </summary>
        private string GetFolderPath(OfflineDocumentsType documentsType)
        {
            if (documentsType == OfflineDocumentsType.Documents)
            {
                return DriverDocumentsPath;
            }
            else
            {
                return PostedDriverDocumentsPath;
            }
        }

        /// <summary>
        /// Called before each save and listing clean-up; Directory.CreateDirectory returns without
        /// change when the folder already exists, so repeated calls only cost the checks. Parents
        /// are created before children, though CreateDirectory would also build missing parents
        /// itself.
        /// </summary>
        private void CreateFolder()
        {
            try
            {
                System.IO.Directory.CreateDirectory(TcDocumentsPath);
                System.IO.Directory.CreateDirectory(DriverDocumentsPath);
                System.IO.Directory.CreateDirectory(PostedDriverDocumentsPath);
                System.IO.Directory.CreateDirectory(RasterizerDocumentsPath);
                // DeleteOldFolders is async void and is not awaited, so the clean-up of the
                // external-storage folders runs in the background on every CreateFolder call and
                // this method returns before it finishes.
                DeleteOldFolders();
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Error, "Error in CreateFolder", ex);
            }
        }

        /// <summary>
        /// Removes the TC_Documents and TC_Logs folders at the root of external storage, which sit
        /// outside the app folders set up in the constructor. Each file is deleted in its own try
        /// so one failure only logs a warning and the loop moves on to the next file.
        /// </summary>
        private async void DeleteOldFolders()
        {
            try
            {
                // Task.Run moves the file system work off the calling thread; because the method
                // is async void, exceptions are caught here and no caller can wait for completion.
                await Task.Run(() =>
                {
                    string TcDocumentsPath_old = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "TC_Documents");
                    string TcLogsPath_old = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "TC_Logs");
                    if (System.IO.Directory.Exists(TcDocumentsPath_old))
                    {
                        // GetFiles lists top-level files only, so any subfolder survives this
                        // loop.
                        string[] files = System.IO.Directory.GetFiles(TcDocumentsPath_old);
                        foreach (string filePath in files)
                        {
                            try
                            {
                                // Re-checking existence covers files removed between the listing
                                // and the delete, for example by a second clean-up running at the
                                // same time.
                                if (System.IO.File.Exists(filePath))
                                {
                                    System.IO.File.Delete(filePath);
                                }
                            }
                            catch (Exception ex)
                            {
                                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Warning, $"Error in DeleteTcDocumentsFolderAsync deleting one file: {filePath}", ex);
                            }
                        }
                        // DeleteDirectory is non-recursive, so if a subfolder or an undeleted file
                        // is still inside, the folder stays and the failure is swallowed.
                        DeleteDirectory(TcDocumentsPath_old);
                    }
                    if (System.IO.Directory.Exists(TcLogsPath_old))
                    {
                        string[] files = System.IO.Directory.GetFiles(TcLogsPath_old);
                        foreach (string filePath in files)
                        {
                            try
                            {
                                if (System.IO.File.Exists(filePath))
                                {
                                    System.IO.File.Delete(filePath);
                                }
                            }
                            catch (Exception ex)
                            {
                                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Warning, $"Error in DeleteTcDocumentsFolderAsync deleting one file: {filePath}", ex);
                            }
                        }
                        DeleteDirectory(TcLogsPath_old);
                    }
                });
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Error, "Error in CreateFolder", ex);
            }
        }

        /// <summary>
        /// Best-effort, non-recursive delete: Directory.Delete without the recursive flag throws
        /// when the folder is not empty, and every exception is discarded, so callers get no signal
        /// either way.
        /// </summary>
        private void DeleteDirectory(string path)
        {
            try
            {
                if (System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.Delete(path);
                }
            }
            catch (Exception)
            {
            }
        }

        public DeviceType GetDeviceType()
        {
            return DeviceType.Android;
        }

        /// <summary>
        /// Opens the system location-source settings screen. The try covers only posting the work
        /// to the main thread; the intent is built and started later inside the lambda.
        /// </summary>
        public void OpenSettings()
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    var intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                    // NewTask is needed because the activity is started from the application
                    // context, which is not an Activity.
                    intent.SetFlags(ActivityFlags.NewTask);
                    Android.App.Application.Context.StartActivity(intent);
                });
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Error, "Error in OpenSettings", ex);
            }
        }

        /// <summary>
        /// Builds the name as Filename.format, replaces spaces with underscores and writes into the
        /// folder for documentsType. Example: Filename "Delivery Note 12", format "pdf", Documents
        /// gives DriverDocumentsPath/Delivery_Note_12.pdf. Returns the full path, or an empty
        /// string on any failure, which callers can test for.
        /// </summary>
        public string SaveFile(OfflineDocumentsType documentsType, string Filename, byte[] file, string format)
        {
            try
            {
                CreateFolder();
                // The replacement runs after the extension is appended, so spaces in format are
                // also turned into underscores.
                var filename = $"{Filename}.{format}".Replace(" ", "_");
                var path = System.IO.Path.Combine(GetFolderPath(documentsType), filename);

                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
                System.IO.File.WriteAllBytes(path, file);

                // The success log carries the written path as its detail.
                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Success, "File saved", path);

                return path;
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Error, "Error in SaveFile", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Overload that uses Filename as given, with its own extension, only swapping spaces for
        /// underscores. Java.IO.File.Delete returns false instead of throwing when the file is
        /// absent, so no existence check is needed before writing. Unlike the other overload it
        /// logs nothing on success.
        /// </summary>
        public string SaveFile(OfflineDocumentsType documentsType, string Filename, byte[] file)
        {
            try
            {
                CreateFolder();
                var path = System.IO.Path.Combine(GetFolderPath(documentsType), Filename.Replace(" ", "_"));
                File myFile = new File(path); myFile.Delete();
                System.IO.File.WriteAllBytes(path, file);
                return path;
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Error, "Error in SaveFile", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Same naming rule as SaveFile but writes to the public Downloads directory of external
        /// storage instead of the app folders. CreateFolder still runs, so the app folders are
        /// ensured and the old-folder clean-up is started as a side effect.
        /// </summary>
        public string SaveFilePublic(string Filename, byte[] file, string format)
        {
            try
            {
                CreateFolder();
                var filename = $"{Filename}.{format}".Replace(" ", "_");

                string rootPath = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
                var path = System.IO.Path.Combine(rootPath, filename);

                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
                System.IO.File.WriteAllBytes(path, file);

                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Success, "File saved", path);

                return path;
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Error, "Error in SaveFile", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Opens a file in an external viewer: the file is wrapped in a content URI by
        /// FileProvider, typed by its extension, and sent as a view intent. Returns true once the
        /// activity has been started, which does not confirm that any viewer displayed the file.
        /// </summary>
        public bool OpenFile(string path)
        {
            bool isOpened = false;
            try
            {
                File file = new File(path);

                // The authority must match a FileProvider declared for the app and the file must
                // lie under one of its configured paths; otherwise GetUriForFile throws and the
                // method returns false.
                Android.Net.Uri path_new = AndroidX.Core.Content.FileProvider.GetUriForFile(Android.App.Application.Context, "com.qualanex.fileprovider", file);
                
                Intent intent = new Intent(Intent.ActionView);
                intent.SetFlags(ActivityFlags.NewTask);

                // Takes the text after the last dot. Example: "/x/Delivery_Note_12.PDF" gives
                // "PDF", lowered to "pdf", which MimeTypeMap resolves to "application/pdf". A path
                // with no dot yields the whole path, the lookup returns null and the intent
                // carries no type.
                string extension = path.Split('.')[path.Split('.').Length - 1];
                string mimeType = Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension.ToLower());

                // Grants the receiving app temporary read access to the content URI; without it
                // the viewer cannot open the file.
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                intent.SetDataAndType(path_new, mimeType);
                // If no installed app handles the type, StartActivity throws
                // ActivityNotFoundException, which lands in the catch and gives false.
                MainActivity._Instance.StartActivity(intent);

                isOpened = true;
            }
            catch (Exception ex)
            {
                isOpened = false;
                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Error, "Error in OpenFile", ex);
            }
            return isOpened;
        }

        /// <summary>
        /// Turns each PDF page into an image file in RasterizerDocumentsPath, reads the bytes in
        /// page order, then empties that folder. The caller blocks on Result; running the async
        /// work through Task.Run means its continuations do not need the caller's synchronization
        /// context. Any failure, including one during clean-up after the pages were read, surfaces
        /// as an AggregateException and gives an empty list.
        /// </summary>
        public List<byte[]> OpenPdfEmbed(string path)
        {
            List<byte[]> pdfImages = new List<byte[]>();
            try
            {
                pdfImages = Task.Run(async () =>
                {
                    List<byte[]> pdfImagesTask = new List<byte[]>();

                    var rasterizer = CrossPdfRasterizer.Current;
                    // The rasterizer is a shared singleton, so its cache directory is set again on
                    // each call before rasterizing.
                    rasterizer.RasterizationCacheDirectory = RasterizerDocumentsPath;
                    
                    // First attempt bypasses the cache; only when it yields null or zero pages is
                    // a second, cache-allowed attempt made. If that also returns null, reading
                    // Pages throws and the method returns an empty list.
                    var doc = await rasterizer.RasterizeAsync(path, ignoreCache: true);
                    if (doc == null || doc.Pages.Count() == 0) doc = await rasterizer.RasterizeAsync(path, ignoreCache: false);
                    // The page paths are captured once so the same list drives both reading the
                    // bytes and deleting the generated files.
                    var generatedPaths = doc.Pages.Select(x => x.Path).ToList();

                    pdfImagesTask = generatedPaths.Select(x => System.IO.File.ReadAllBytes(x)).ToList();

                    //Deleting generated folder
                    if (System.IO.Directory.Exists(RasterizerDocumentsPath))
                    {
                        // Deletes the generated page files first, then any leftover files, then
                        // every subfolder recursively, leaving only the empty rasterized folder
                        // itself.
                        foreach (var item in generatedPaths)
                        {
                            if (System.IO.File.Exists(item))
                            {
                                System.IO.File.Delete(item);
                            }
                        }

                        var files = System.IO.Directory.GetFiles(RasterizerDocumentsPath);
                        if (files.Length > 0)
                        {
                            foreach (var item in files)
                            {
                                System.IO.File.Delete(item);
                            }
                        }

                        var dirs = System.IO.Directory.GetDirectories(RasterizerDocumentsPath);
                        if (dirs.Length > 0)
                        {
                            foreach (var item in dirs)
                            {
                                System.IO.Directory.Delete(item, true);
                            }
                        }
                    }

                    return pdfImagesTask;
                }).Result;

            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Error, "Error in OpenPdfEmbed", ex);
                pdfImages = new List<byte[]>();
            }

            return pdfImages;
        }

        #region IDeleteTcDocumentsFolderAsync
        /// <summary>
        /// Starts the PDF clean-up and returns at once; the async void worker cannot be awaited and
        /// reports failures only to the log.
        /// </summary>
        public void DeleteTcDocumentsFolder()
        {
            DeleteTcDocumentsFolderAsync();
        }
        private async void DeleteTcDocumentsFolderAsync()
        {
            try
            {
                await Task.Run(() =>
                {
                    // Running CreateFolder first means the existence checks below fail only if
                    // folder creation itself failed; it also starts the external-storage clean-up
                    // again.
                    CreateFolder();
                    if (System.IO.Directory.Exists(TcDocumentsPath))
                    {
                        // Only top-level *.pdf files are removed from the root, driver and
                        // posted-driver folders. Other file types, subfolders, the rasterized
                        // folder and the folders themselves are left in place.
                        string[] files = System.IO.Directory.GetFiles(TcDocumentsPath, "*.pdf", System.IO.SearchOption.TopDirectoryOnly);
                        foreach (string filePath in files)
                        {
                            try
                            {
                                if (System.IO.File.Exists(filePath))
                                {
                                    System.IO.File.Delete(filePath);
                                }
                            }
                            catch (Exception ex)
                            {
                                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Warning, $"Error in DeleteTcDocumentsFolderAsync deleting one file: {filePath}", ex);
                            }
                        }
                    }
                    if (System.IO.Directory.Exists(DriverDocumentsPath))
                    {
                        string[] files = System.IO.Directory.GetFiles(DriverDocumentsPath, "*.pdf", System.IO.SearchOption.TopDirectoryOnly);
                        foreach (string filePath in files)
                        {
                            try
                            {
                                if (System.IO.File.Exists(filePath))
                                {
                                    System.IO.File.Delete(filePath);
                                }
                            }
                            catch (Exception ex)
                            {
                                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Warning, $"Error in DeleteTcDocumentsFolderAsync deleting one file: {filePath}", ex);
                            }
                        }
                    }
                    if (System.IO.Directory.Exists(PostedDriverDocumentsPath))
                    {
                        string[] files = System.IO.Directory.GetFiles(PostedDriverDocumentsPath, "*.pdf", System.IO.SearchOption.TopDirectoryOnly);
                        foreach (string filePath in files)
                        {
                            try
                            {
                                if (System.IO.File.Exists(filePath))
                                {
                                    System.IO.File.Delete(filePath);
                                }
                            }
                            catch (Exception ex)
                            {
                                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Warning, $"Error in DeleteTcDocumentsFolderAsync deleting one file: {filePath}", ex);
                            }
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Error, "Error in DeleteTcDocumentsFolderAsync", ex);
            }
        }
        #endregion

        /// <summary>
        /// Shows the battery-optimization notification while the app is still subject to battery
        /// optimization, and cancels it once the app is exempt. The cancel uses the same
        /// notification id that ShowBatteryNotification posts with, so it removes exactly that
        /// notification.
        /// </summary>
        public void CheckBatteryOptimization()
        {
            try
            {
                Android.OS.PowerManager manager = (Android.OS.PowerManager)Android.App.Application.Context.GetSystemService(Context.PowerService);
                if (manager != null && (int)Android.OS.Build.VERSION.SdkInt >= 21 && !manager.IsIgnoringBatteryOptimizations(Android.App.Application.Context.PackageName))
                {
                    ShowBatteryNotification();
                }
                else
                {
                    NotificationManager mgr = (NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService);
                    if (mgr != null)
                    {
                        mgr.Cancel((int)NotificationIds.BatteryOptimizationNotification);
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Error, $"Error in CheckBatteryOptimization", ex);
            }
        }

        /// <summary>
        /// Posts an ongoing notification whose tap opens the system battery-optimization settings
        /// list. Posting again with the same id replaces the earlier notification instead of adding
        /// another.
        /// </summary>
        private void ShowBatteryNotification()
        {
            try
            {
                Android.App.NotificationManager mgr = (Android.App.NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService);
                if (mgr != null)
                {
                    Intent notificationIntent = new Intent();
                    notificationIntent.SetAction(Android.Provider.Settings.ActionIgnoreBatteryOptimizationSettings);
                    // Immutable is required for pending intents on recent Android versions;
                    // UpdateCurrent makes a pending intent with the same request code take this
                    // intent's contents.
                    PendingIntent notificationPendingIntent = PendingIntent.GetActivity(Android.App.Application.Context, (int)NotificationIntentsIds.BatteryOptimizationIntent, notificationIntent, PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent);


                    // Secret visibility hides the notification on the lock screen, SetOngoing
                    // stops the user from swiping it away, and the single-zero vibration pattern
                    // gives no vibration.
                    Notification.Builder mBuilder = new Notification.Builder(Android.App.Application.Context)
                    .SetContentTitle(Translations.optimizacion_bateria)
                    .SetContentText(Translations.optimizacion_bateria_desc)
                    .SetContentIntent(notificationPendingIntent)
                    .SetSmallIcon(Resource.Drawable.icono_64_blanco)
                    .SetVisibility(NotificationVisibility.Secret)
                    .SetOngoing(true)
                    .SetVibrate(new long[] { 0 })
                    .SetCategory("recommendation")
                    .SetStyle(new Notification.BigTextStyle());

                    // From API 26 a notification needs a channel; creating a channel whose id
                    // already exists keeps the existing one, so repeating this on every call
                    // leaves a single channel. The id is the enum's numeric value as text.
                    if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
                    {
                        NotificationManager notifyMgr = (NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService);
                        NotificationChannel battChannel = new NotificationChannel(((int)NotificationChannelsIds.BatteryOptimizationChannel).ToString(), "Battery optimizations", NotificationImportance.Min);
                        battChannel.SetShowBadge(false);
                        notifyMgr.CreateNotificationChannel(battChannel);
                        mBuilder.SetChannelId(((int)NotificationChannelsIds.BatteryOptimizationChannel).ToString());
                    }

                    Notification battNotification = mBuilder.Build();
                    // AutoCancel is added to the built flags so the notification is removed once
                    // the user taps it, even though it is ongoing.
                    battNotification.Flags |= NotificationFlags.AutoCancel;

                    mgr.Notify((int)NotificationIds.BatteryOptimizationNotification, battNotification);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Error, $"Error in ShowBatteryNotification", ex);
            }
        }

        /// <summary>
        /// The local isTablet is true when the idiom is Phone, so the flag passed to FullDeviceType
        /// is false for phones and true for any other idiom, including unknown ones. If the idiom
        /// lookup throws, the flag is false.
        /// </summary>
        public FullDeviceType GetFullDeviceType()
        {
            try
            {
                bool isTablet = DeviceInfo.Idiom == DeviceIdiom.Phone;
                return new FullDeviceType(DeviceType.Android, !isTablet);
            }
            catch (Exception)
            {
                return new FullDeviceType(DeviceType.Android, false);
            }
        }

        /// <summary>
        /// Reads every top-level PDF in the chosen folder fully into memory and returns content,
        /// file name, full path and creation time for each. Example:
        /// "/x/PostedDriver_Documents/Note_7.pdf" gets the name "Note_7.pdf". If the folder is
        /// missing, GetFiles throws and the result is an empty list; any error also discards
        /// documents already read.
        /// </summary>
        public async Task<List<OfflineDocuments>> GetOfflineDocuments(OfflineDocumentsType documentsType)
        {
            List<OfflineDocuments> ret = new List<OfflineDocuments>();
            try
            {
                await Task.Run(async () =>
                {
                    // GetFiles does not guarantee any order, so callers that need one must sort
                    // the result themselves.
                    string[] filesInFolder = System.IO.Directory.GetFiles(GetFolderPath(documentsType), "*.pdf", System.IO.SearchOption.TopDirectoryOnly);
                    foreach (string path in filesInFolder)
                    {
                        ret.Add(new OfflineDocuments()
                        {
                            Content = await System.IO.File.ReadAllBytesAsync(path),
                            Name = path.Split('/')[path.Split('/').Count() - 1],
                            Path = path,
                            FileDate = System.IO.File.GetCreationTime(path)
                        });
                    }
                });
            }
            catch (Exception ex)
            {
                ret = new List<OfflineDocuments>();
                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Error, "Error in GetOfflineDocuments", ex);
            }

            return ret;
        }

        /// <summary>
        /// True only when every permission checked here is granted, stopping at the first one that
        /// is not. Background location is checked only on API 29 and above, since earlier versions
        /// have no separate background permission.
        /// </summary>
        public bool HasPermissions()
        {
            if ((int)Android.OS.Build.VERSION.SdkInt >= 29)
            {
                if (Android.App.Application.Context.CheckCallingOrSelfPermission(Android.Manifest.Permission.AccessBackgroundLocation) !=
                    Android.Content.PM.Permission.Granted)
                    return false;
            }

            if (Android.App.Application.Context.CheckCallingOrSelfPermission(Android.Manifest.Permission.AccessFineLocation) !=
                Android.Content.PM.Permission.Granted)
                return false;

            if (Android.App.Application.Context.CheckCallingOrSelfPermission(Android.Manifest.Permission.AccessCoarseLocation) !=
                Android.Content.PM.Permission.Granted)
                return false;

            if (Android.App.Application.Context.CheckCallingOrSelfPermission(Android.Manifest.Permission.AccessNetworkState) !=
                Android.Content.PM.Permission.Granted)
                return false;

            if (Android.App.Application.Context.CheckCallingOrSelfPermission(Android.Manifest.Permission.WriteExternalStorage) !=
                Android.Content.PM.Permission.Granted)
                return false;

            if (Android.App.Application.Context.CheckCallingOrSelfPermission(Android.Manifest.Permission.AccessNetworkState) !=
                Android.Content.PM.Permission.Granted)
                return false;

            if (Android.App.Application.Context.CheckCallingOrSelfPermission(Android.Manifest.Permission.Camera) !=
                Android.Content.PM.Permission.Granted)
                return false;

            return true;
        }

        /// <summary>
        /// Builds the permission list and picks one of three paths. If backAlso is set and
        /// MainActivity.CanAskPermissions allows background location, it requests the list with
        /// PermissionRequestId when location is enabled, or opens the app details screen when it is
        /// not. If backAlso is unset it requests with PermissionRequestId2. If backAlso is set but
        /// asking is not allowed, it shows the limit toast and opens app details.
        /// </summary>
        public void AskPermissions(bool backAlso)
        {
            List<string> permissions = new List<string>() {
                Android.Manifest.Permission.AccessFineLocation,
                Android.Manifest.Permission.AccessCoarseLocation,
                Android.Manifest.Permission.ForegroundService,
                Android.Manifest.Permission.PostNotifications,
                Android.Manifest.Permission.Internet,
                Android.Manifest.Permission.AccessNetworkState,
                Android.Manifest.Permission.WriteExternalStorage,
                Android.Manifest.Permission.ReadExternalStorage,
                Android.Manifest.Permission.ControlLocationUpdates,
                Android.Manifest.Permission.Camera,
                Android.Manifest.Permission.AccessNetworkState,
                Android.Manifest.Permission.Bluetooth,
                Android.Manifest.Permission.BluetoothAdmin,
                Android.Manifest.Permission.BluetoothPrivileged
            };
            // Example: backAlso true on API 28 leaves the list unchanged, yet CanAskPermissions is
            // still consulted for the background permission in the next branch.
            if (backAlso && (int)Android.OS.Build.VERSION.SdkInt >= 29) permissions.Add(Android.Manifest.Permission.AccessBackgroundLocation);


            if (backAlso && MainActivity.CanAskPermissions(Android.Manifest.Permission.AccessBackgroundLocation))
            {
                if (TrackingServiceOptimiced.GetInstance().IsLocationEnabled())
                {
                    MainActivity.AskPermissions(permissions.ToArray(), AndroidRequestIds.PermissionRequestId);
                }
                else
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Intent appInfoIntent = new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings);
                        // The "package:" URI with this app's package name points the settings app
                        // at this app's own details page, where the user can change permissions by
                        // hand.
                        appInfoIntent.SetData(Android.Net.Uri.Parse("package:" + Android.App.Application.Context.PackageName));
                        appInfoIntent.SetFlags(ActivityFlags.NewTask);
                        Android.App.Application.Context.StartActivity(appInfoIntent);
                    });
                }
            }
            else
            {
                if (!backAlso)
                {
                    MainActivity.AskPermissions(permissions.ToArray(), AndroidRequestIds.PermissionRequestId2);
                }
                else
                {
                    new NotificationService().ShowToast(Translations.limite_permisos, ToastDuration.Long, ToastType.SnackBar);
                    Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Intent appInfoIntent = new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings);
                        appInfoIntent.SetData(Android.Net.Uri.Parse("package:" + Android.App.Application.Context.PackageName));
                        appInfoIntent.SetFlags(ActivityFlags.NewTask);
                        Android.App.Application.Context.StartActivity(appInfoIntent);
                    });
                }
            }
        }

        /// <summary>
        /// Requests the same foreground list with PermissionRequestId2 directly. It skips the
        /// location-enabled check and the settings fallback of AskPermissions and never adds
        /// background location.
        /// </summary>
        public void OnlyAskPermissions(bool backAlso)
        {
            List<string> permissions = new List<string>() {
                Android.Manifest.Permission.AccessFineLocation,
                Android.Manifest.Permission.AccessCoarseLocation,
                Android.Manifest.Permission.ForegroundService,
                Android.Manifest.Permission.PostNotifications,
                Android.Manifest.Permission.Internet,
                Android.Manifest.Permission.AccessNetworkState,
                Android.Manifest.Permission.WriteExternalStorage,
                Android.Manifest.Permission.ReadExternalStorage,
                Android.Manifest.Permission.ControlLocationUpdates,
                Android.Manifest.Permission.Camera,
                Android.Manifest.Permission.AccessNetworkState,
                Android.Manifest.Permission.Bluetooth,
                Android.Manifest.Permission.BluetoothAdmin,
                Android.Manifest.Permission.BluetoothPrivileged
            };

            MainActivity.AskPermissions(permissions.ToArray(), AndroidRequestIds.PermissionRequestId2);
        }

        /// <summary>
        /// True only when fine and coarse location are granted and, on API 29 and above, background
        /// location too; the checks match the first three of HasPermissions.
        /// </summary>
        public bool HasToOppenLocationSettings()
        {
            if ((int)Android.OS.Build.VERSION.SdkInt >= 29)
            {
                if (Android.App.Application.Context.CheckCallingOrSelfPermission(Android.Manifest.Permission.AccessBackgroundLocation) !=
                    Android.Content.PM.Permission.Granted)
                    return false;
            }

            if (Android.App.Application.Context.CheckCallingOrSelfPermission(Android.Manifest.Permission.AccessFineLocation) !=
                Android.Content.PM.Permission.Granted)
                return false;

            if (Android.App.Application.Context.CheckCallingOrSelfPermission(Android.Manifest.Permission.AccessCoarseLocation) !=
                Android.Content.PM.Permission.Granted)
                return false;

            return true;
        }

        /// <summary>
        /// Checks only fine and coarse location, so it can be true while background location is
        /// still denied.
        /// </summary>
        public bool HasLocationPermissionsExceptBackground()
        {
            if (Android.App.Application.Context.CheckCallingOrSelfPermission(Android.Manifest.Permission.AccessFineLocation) !=
                Android.Content.PM.Permission.Granted)
                return false;

            if (Android.App.Application.Context.CheckCallingOrSelfPermission(Android.Manifest.Permission.AccessCoarseLocation) !=
                Android.Content.PM.Permission.Granted)
                return false;

            return true;
        }

        public void CloseApp()
        {
            MainActivity.CloseApp();
        }

        /// <summary>
        /// Gathers one snapshot of power, location and permission state for a log report. Any
        /// exception, such as a missing location service, returns a default
        /// SendLogDeviceInformation and logs the error.
        /// </summary>
        public SendLogDeviceInformation GetLogDeviceInfo()
        {
            SendLogDeviceInformation deviceInfo = new SendLogDeviceInformation();
            try
            {
                bool batterySaving = false;
                bool batteryOptimization = false;

                Android.OS.PowerManager manager = (Android.OS.PowerManager)Android.App.Application.Context.GetSystemService(Context.PowerService);

                if (manager != null && (int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    batterySaving = manager.IsPowerSaveMode;
                    // Negated, so true means the app is still subject to battery optimization
                    // rather than exempt from it.
                    batteryOptimization = !manager.IsIgnoringBatteryOptimizations(Android.App.Application.Context.PackageName);
                }

                bool locationSettingsEnabled = false;
                Android.Locations.LocationManager locManager = (Android.Locations.LocationManager)Android.App.Application.Context.GetSystemService(Context.LocationService);
                var isLocationEnabled = true;
                // The master location switch is read only on API 28 and above; on older versions
                // it is assumed on and only the providers decide.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 28)
                    isLocationEnabled = locManager.IsLocationEnabled;
                // Example: master switch on, GPS provider off, network provider on gives true;
                // master switch off gives false whatever the providers report.
                locationSettingsEnabled = isLocationEnabled && (locManager.IsProviderEnabled(Android.Locations.LocationManager.GpsProvider) || locManager.IsProviderEnabled(Android.Locations.LocationManager.NetworkProvider));


                LocationPermissions permissionGranted = HasLocationPermissions();
                int batteryStatus = CommonRepository.BatteryLevel();

                // The last GPS and GSM fix times come from static fields of
                // TrackingServiceOptimiced and are copied as they stand, null included.
                DateTime? LastLocationGpsTime = TrackingServiceOptimiced._LastLocationGpsTime;
                DateTime? LastLocationGsmTime = TrackingServiceOptimiced._LastLocationGsmTime;

                deviceInfo = new SendLogDeviceInformation(batterySaving, batteryOptimization, locationSettingsEnabled, permissionGranted, batteryStatus, LastLocationGpsTime, LastLocationGsmTime, HasOverlayPermissions());
            }
            catch (Exception ex)
            {
                deviceInfo = new SendLogDeviceInformation();
                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Error, "Error in BatterySavingEnabled", ex);
            }

            return deviceInfo;
        }

        /// <summary>
        /// Maps the location grants to three states. Fine, coarse and background gives Granted;
        /// fine and coarse without background gives OnlyInUse; anything else, including coarse
        /// alone, gives Denied. Below API 29 background counts as granted, so on API 28 fine plus
        /// coarse gives Granted, while on API 30 with background denied it gives OnlyInUse.
        /// </summary>
        private LocationPermissions HasLocationPermissions()
        {
            LocationPermissions ret = LocationPermissions.Denied;
            try
            {
                bool hasFine = AndroidX.Core.Content.ContextCompat.CheckSelfPermission(Android.App.Application.Context, Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted;
                bool hasCoarse = AndroidX.Core.Content.ContextCompat.CheckSelfPermission(Android.App.Application.Context, Android.Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted;
                bool hasBackground = (int)Android.OS.Build.VERSION.SdkInt >= 29 ? AndroidX.Core.Content.ContextCompat.CheckSelfPermission(Android.App.Application.Context, Android.Manifest.Permission.AccessBackgroundLocation) == Android.Content.PM.Permission.Granted : true;

                if (hasFine && hasCoarse && hasBackground)
                {
                    ret = LocationPermissions.Granted;
                }
                else if (hasFine && hasCoarse && !hasBackground)
                {
                    ret = LocationPermissions.OnlyInUse;
                }
                else
                {
                    ret = LocationPermissions.Denied;
                }
            }
            catch (Exception ex)
            {
                ret = LocationPermissions.Denied;
                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Error, "Error in HasLocationPermissions", ex);
            }

            return ret;
        }

        /// <summary>
        /// Runs the data migration through AndroidMigration; any failure is logged and not passed
        /// back to the caller.
        /// </summary>
        public void CheckAndroidMigration()
        {
            try
            {
                new AndroidMigration().GetAndroidDbDataAndSave();
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Error, "Error in CheckAndroidMigration", ex);
            }
        }

        public void QuitRestartNotification()
        {
            new NotificationService().DeleteNotification(NotificationIds.AppRestartedNotification);
        }

        /// <summary>
        /// Reads the system draw-over-other-apps setting for this app; an exception is treated as
        /// no access.
        /// </summary>
        public bool HasOverlayPermissions()
        {
            bool hasAccess = false;
            try
            {
                hasAccess = Android.Provider.Settings.CanDrawOverlays(Android.App.Application.Context);
            }
            catch (Exception ex)
            {
                hasAccess = false;
                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Error, "Error in HasOverlayPermissions", ex);
            }

            return hasAccess;
        }

        /// <summary>
        /// Opens the system overlay-permission screen for this package. StartActivityForResult with
        /// PermissionRequestOverlay routes the outcome back to MainActivity under that request
        /// code.
        /// </summary>
        public void AskOverlayPermissions()
        {
            try
            {
                Intent i = new Intent(Android.Provider.Settings.ActionManageOverlayPermission, Android.Net.Uri.Parse("package:" + Android.App.Application.Context.PackageName));
                ((Android.App.Activity)MainActivity._Instance).StartActivityForResult(i, (int)AndroidRequestIds.PermissionRequestOverlay);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Error, "Error in AskOverlayPermissions", ex);
            }
        }

        public string GetSystemVersion(bool withPlatform)
        {
            string ret = string.Empty;
            try
            {
                // SdkInt is an enum, so ToString gives the member name for known levels, such as
                // "Q" for level 29, giving "(Android) Q" when withPlatform is set; on failure the
                // empty string is returned.
                ret = withPlatform ? $"(Android) {Build.VERSION.SdkInt.ToString()}" : Build.VERSION.SdkInt.ToString();
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Error, "Error in GetSystemVersion", ex);
            }

            return ret;
        }

        public bool HasXiaomiBatterySaving()
        {
            return true;
        }

        public void DisableXiaomiBatterySaving()
        {
            
        }

        /// <summary>
        /// Casts the AndroidVersions value to BuildVersionCodes by its number, so the comparison
        /// only makes sense if that enum's values are API level numbers; the result is true when
        /// the running level is equal or higher.
        /// </summary>
        public bool IsAtLeastThisAndroidVersion(AndroidVersions version)
        {
            Android.OS.BuildVersionCodes AndroidVersion = (Android.OS.BuildVersionCodes)version;
            return (int)Android.OS.Build.VERSION.SdkInt >= (int)AndroidVersion;
        }

        /// <summary>
        /// Writes to the Downloads folder under the app-specific external files directory, not the
        /// public Downloads used by SaveFilePublic. fileName is used as given, with no space
        /// replacement. GetExternalFilesDir can return null when external storage is unavailable,
        /// which ends in the catch and gives false.
        /// </summary>
        public bool SaveFileOnDownloadsPage(string fileName, byte[] fileContent)
        {
            bool ret = false;
            try
            {
                string path = System.IO.Path.Combine(Android.App.Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryDownloads).AbsolutePath, fileName);

                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }

                System.IO.File.WriteAllBytes(path, fileContent);
                ret = true;
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.SharedActionsService, LogType.Error, "Error in SaveFileOnDownloadsPage", ex);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// The return value is read right after the request call, so it shows whatever
        /// HasPermission reports at that moment.
        /// </summary>
        public bool AskStoragePermission()
        {
            MainActivity.AskPermissions(Android.Manifest.Permission.ReadExternalStorage, AndroidRequestIds.PermissionRequestStorage);

            return MainActivity.HasPermission(Android.Manifest.Permission.ReadExternalStorage);
        }
        /// <summary>
        /// Same pattern as AskStoragePermission but for the camera: request, then report the grant
        /// state at the moment of the check.
        /// </summary>
        public bool AskCameraPermission()
        {
            MainActivity.AskPermissions(Android.Manifest.Permission.Camera, AndroidRequestIds.PermissionRequestStorage);

            return MainActivity.HasPermission(Android.Manifest.Permission.Camera);
        }

        /// <summary>
        /// Re-encodes the image as JPEG at quality 100, 95, 90 and so on until it fits in
        /// maxSizeKB, changing compression only and never the pixel size. Example: maxSizeKB 200
        /// gives a limit of 204800 bytes; if quality 100 gives 500000 and 95 gives 300000, then
        /// 190000 at quality 90 is returned. If quality 5 is still too large, that result is
        /// returned anyway.
        /// </summary>
        public async Task<byte[]> ResizeImageAsync(byte[] imageData, int maxSizeKB)
        {
            // If the bytes cannot be decoded the bitmap is null, Compress throws inside the try,
            // the finally's null-conditional dispose does nothing, and the exception reaches the
            // caller.
            Android.Graphics.Bitmap originalBitmap = await Android.Graphics.BitmapFactory.DecodeByteArrayAsync(imageData, 0, imageData.Length);
            try
            {
                int quality = 100;
                byte[] resizedImageData;
                do
                {
                    using (var stream = new System.IO.MemoryStream())
                    {
                        originalBitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, quality, stream);
                        resizedImageData = stream.ToArray();
                    }
                    // Quality drops before the loop test, so after the attempt at quality 5 it
                    // reaches 0 and the loop stops; the lowest quality ever tried is 5.
                    quality -= 5;
                } while (resizedImageData.Length > maxSizeKB * 1024 && quality > 0);

                return resizedImageData;
            }
            finally
            {
                // The decoded bitmap holds native memory, so it is disposed on both the return and
                // the exception path.
                originalBitmap?.Dispose();
            }
        }
    }
}
