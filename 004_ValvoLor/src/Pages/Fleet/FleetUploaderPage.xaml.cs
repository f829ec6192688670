/*
 * Collects photos from the gallery or camera for a trip incidence, a cargo incidence or a signed
 * transport document, and uploads them with a required comment. The photos live in
 * pageBinding.ImagesList, and the add, remove and replace helpers update that list and then
 * reassign it. A magnifier button opens a crop page whose callback swaps in the cropped bytes by
 * image id. On send, the device settings decide between uploading to the server and storing the
 * files in the pending-file repository. A failed upload that has images also falls back to that
 * store. loadingLayout and loadedLayout are toggled around every long step.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Models.FileDownlod;
using MobileApi.WS.Models.FleetManagement;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValvoLor.Helpers;
using ValvoLor.Pages.Config;
using ValvoLor.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application;
using Application = Xamarin.Forms.Application;

namespace ValvoLor.Pages.Fleet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FleetUploaderPage : NorleliaView
    {
        /// <summary>
        /// Static, so every instance shares it, and each constructor assigns it again from
        /// DBPathService before any repository is used.
        /// </summary>
        static string DbPath;
        readonly LogContext _context = LogContext.FleetUploaderPage;
        /// <summary>
        /// Prefix for camera photo names; PhotoIndex is appended to it, so for client 42 on a trip
        /// the names are "Trip_Incidence_Trip42_0.jpg", then "Trip_Incidence_Trip42_1.jpg".
        /// </summary>
        private string PhotoName;
        private int PhotoIndex;
        FleetUploaderBinding pageBinding;
        /// <summary>
        /// Last orientation seen by OnSizeAllocated. Only the trip constructor sets it to Vertical;
        /// the cargo constructor leaves the enum's default value.
        /// </summary>
        MobileApi.Comun.Enums.ScreenOrientation _orientation;
        public FleetUploaderPage(TripWithIncidencesModel trip)
        {
            DbPath = new DBPathService().GetDBPath();
            _orientation = MobileApi.Comun.Enums.ScreenOrientation.Vertical;
            InitializeComponent();
            // Only the trip constructor sets Android's soft input mode to Resize, so the layout
            // shrinks when the keyboard opens.
            Application.Current.On<Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);

            loadingLayout.IsVisible = false;
            loadedLayout.IsVisible = true;
            // The database id, client id and page type go into the binding. Its Id, CustomerId and
            // Type later fill the upload request and the pending-file rows.
            pageBinding = new FleetUploaderBinding(trip.ID_DB, trip.ID_Client, IncidencePageType.TripIncidence);
            BindingContext = pageBinding;

            PhotoIndex = 0;
            PhotoName = $"Trip_Incidence_Trip{trip.ID_Client}_";
        }
        public FleetUploaderPage(CargoListItemModel cargo, IncidencePageType type)
        {
            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();

            loadingLayout.IsVisible = false;
            loadedLayout.IsVisible = true;
            pageBinding = new FleetUploaderBinding(cargo.ID_DB, cargo.ID_Client, type);
            BindingContext = pageBinding;

            PhotoIndex = 0;
            // CargoIncidence gets an incidence prefix; any other type passed here, such as
            // TransportDocs, gets the signed-document prefix.
            PhotoName = type == IncidencePageType.CargoIncidence ? $"Cargo_Incidence_Trip{cargo.ID_Client}_" : $"Cargo_SignedDocument_Trip{cargo.ID_Client}_";
        }
        public override void OnAppearing()
        {
            // The token is checked each time the page is shown, including when returning from the
            // crop page.
            AppHelper.ValidateTokken(_context);
            base.OnAppearing();
        }
        public override void OnDisappearing()
        {
            // The menu is shown again on leaving, because OnSizeAllocated hides it while the page
            // is vertical.
            loadedLayout.ManualHideKeyboard();
            CustomNavigation.SetMenuVisibility(true);
            base.OnDisappearing();
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            var actualOrientation = CommonRepository.DeviceOrientation();
            // The layout is adjusted only when the orientation changes, not on every size pass.
            // Horizontal sets a 100-high picture list and shows the menu; vertical sets it to 50
            // and hides the menu.
            if (actualOrientation != _orientation)
            {
                _orientation = actualOrientation;
                if (_orientation == MobileApi.Comun.Enums.ScreenOrientation.Horizontal)
                {
                    lstPictures.HeightRequest = 100;
                    CustomNavigation.SetMenuVisibility(true);
                }
                else
                {
                    lstPictures.HeightRequest = 50;
                    CustomNavigation.SetMenuVisibility(false);
                }
                // ForceLayout makes the new HeightRequest take effect at once.
                lstPictures.ForceLayout();
            }
            base.OnSizeAllocated(width, height);
        }
        private async void TakePhotoGalery()
        {
            try
            {
                var storageRead = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                if (storageRead != PermissionStatus.Granted)
                {
                    // Android asks through Xamarin.Essentials; other device types use the
                    // service's own synchronous request.
                    storageRead = new SharedActionsService().GetDeviceType() == MobileApi.Comun.Enums.DeviceType.Android ? await Permissions.RequestAsync<Permissions.StorageRead>() : new SharedActionsService().AskStoragePermission();
                }
                // A photo is picked only if picking is supported and the permission ended up
                // Granted; otherwise a toast explains the missing gallery permission.
                if (Plugin.Media.CrossMedia.Current.IsPickPhotoSupported && storageRead == PermissionStatus.Granted)
                {
                    // LoadingImage is raised before the picker opens and cleared in finally, so it
                    // also resets when the user cancels and filePicked is null.
                    pageBinding.LoadingImage = true;
                    FileResult filePicked = await MediaPicker.PickPhotoAsync(new MediaPickerOptions());
                    if (filePicked != null)
                    {
                        loadingLayout.IsVisible = true;
                        loadedLayout.IsVisible = false;

                        byte[] content;
                        string name;
                        using (var stream = await filePicked.OpenReadAsync())
                        using (var memoryStream = new MemoryStream())
                        {
                            await stream.CopyToAsync(memoryStream);
                            var listFilename = filePicked.FileName.Split('/');
                            // Keeps the part after the last '/': "dir/sub/IMG_1.jpg" gives
                            // "IMG_1.jpg", and a name with no '/' is kept whole.
                            name = listFilename[listFilename.Count() - 1];
                            content = memoryStream.ToArray();
                        }
                        // Size in decimal megabytes: 2,500,000 bytes gives 2.5.
                        var size = content.Length / 1000000.0;
                        AddPictureToBinding(content, size, name);
                    }
                }
                else
                {
                    new NotificationService().ShowToast(Translations.permisos_galeria, ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in TakePhotoGalery", e);
            }
            finally
            {
                loadingLayout.IsVisible = false;
                loadedLayout.IsVisible = true;
                pageBinding.LoadingImage = false;
            }
        }
        /// <summary>
        /// Called by CropImagePage after a crop. It recomputes the size from the new bytes and
        /// replaces the image whose Id matches.
        /// </summary>
        private void ImageCroppedCorrectly(object sender, FileWithNameAndId e)
        {
            var size = e.File.Length / 1000000.0;
            ReplacePictureToBinding(e.Id.Value, e.File, size);
        }
        private async void TakePhotoCamera()
        {
            try
            {
                var camPermission = await Permissions.CheckStatusAsync<Permissions.Camera>();
                if (camPermission != PermissionStatus.Granted)
                {
                    camPermission = new SharedActionsService().GetDeviceType() == MobileApi.Comun.Enums.DeviceType.Android ? await Permissions.RequestAsync<Permissions.Camera>() : new SharedActionsService().AskCameraPermission();
                }
                if (Plugin.Media.CrossMedia.Current.IsCameraAvailable && camPermission == PermissionStatus.Granted)
                {
                    // The index is used and then advanced before the capture, so a cancelled
                    // capture still uses up a number.
                    string name = $"{PhotoName}{PhotoIndex}.jpg";
                    PhotoIndex++;
                    var options = new StoreCameraMediaOptions
                    {
                        Name = name,
                        CompressionQuality = 100,
                        DefaultCamera = CameraDevice.Rear,
                        SaveToAlbum = false
                    };
                    pageBinding.LoadingImage = true;

                    // The captured image keeps the name built above, not the file name that the
                    // picker reports.
                    FileResult filePicked = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions());
                    if (filePicked != null)
                    {
                        loadingLayout.IsVisible = true;
                        loadedLayout.IsVisible = false;

                        byte[] content;
                        using (var stream = await filePicked.OpenReadAsync())
                        using (var memoryStream = new MemoryStream())
                        {
                            await stream.CopyToAsync(memoryStream);
                            content = memoryStream.ToArray();
                        }
                        var size = content.Length / 1000000.0;
                        AddPictureToBinding(content, size, name);
                    }
                }
                else
                {
                    new NotificationService().ShowToast(Translations.permisos_camara, ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in TakePhotoCamera", e);
            }
            finally
            {
                loadingLayout.IsVisible = false;
                loadedLayout.IsVisible = true;
                pageBinding.LoadingImage = false;
            }
        }
        private void AddPictureToBinding(byte[] content, double size, string name)
        {
            // The new Id is the current maximum plus one, or 0 for an empty list. With ids 0 and 2
            // the next is 3, so ids stay unique after deletions even though the list count is
            // lower.
            int id = pageBinding.ImagesList.Count == 0 ? 0 : pageBinding.ImagesList.Max(x => x.Id) + 1;
            var list = pageBinding.ImagesList;
            list.Add(new FleetImage
            {
                Content = content,
                Id = id,
                Name = name,
                Size = size
            });
            // Assigning null first means the property gets a different value before it receives
            // the same, now changed, list instance again.
            pageBinding.ImagesList = null;
            pageBinding.ImagesList = list;
        }
        private void RemovePictureToBinding(int id)
        {
            // Builds a new list without that id; an unknown id leaves the contents as they were.
            var list = pageBinding.ImagesList.Where(x => x.Id != id).ToList();
            pageBinding.ImagesList = null;
            pageBinding.ImagesList = list;
        }
        /// <summary>
        /// Changes the matching FleetImage in place and keeps its name and position. If no image
        /// has that id, nothing is changed.
        /// </summary>
        private void ReplacePictureToBinding(int id, byte[] content, double size)
        {
            try
            {
                var list = pageBinding.ImagesList;
                var element = list.FirstOrDefault(x => x.Id == id);
                if (element != null)
                {
                    var index = list.IndexOf(element);
                    list[index].Content = content;
                    list[index].Size = size;
                    pageBinding.ImagesList = null;
                    pageBinding.ImagesList = list;
                }
            }
            catch (Exception error)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in ReplacePictureToBinding", error);
            }
        }
        void btnLocalDisc_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Starts the gallery flow, which handles its own errors and loading state.
                TakePhotoGalery();
            }
            catch (Exception error)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in btnLocalDisc_Tapped", error);
            }
        }
        void btnCamera_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Starts the camera flow, which handles its own errors and loading state.
                TakePhotoCamera();
            }
            catch (Exception error)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in btnCamera_Tapped", error);
            }
        }
        void btnLupa_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // The tapped view's BindingContext is the list item, so the tap tells which image
                // to act on.
                if ((sender as View)?.BindingContext is FleetImage imageObject)
                {
                    var cropPage = new CropImagePage(new FileWithNameAndId(imageObject.Content, imageObject.Name, imageObject.Id));
                    // Subscribing before the push lets the cropped result return through
                    // ImageCroppedCorrectly and replace the image by its id.
                    cropPage.CropImageHandler += ImageCroppedCorrectly;
                    CustomNavigation.PushPage(cropPage);
                }
            }
            catch (Exception error)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in btnLupa_Tapped", error);
            }
        }
        void btnEliminar_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                if ((sender as View)?.BindingContext is FleetImage imageObject)
                {
                    // Removal is by Id, which add and replace keep unique, so only the tapped
                    // image goes.
                    RemovePictureToBinding(imageObject.Id);
                }
            }
            catch (Exception error)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in btnEliminar_Tapped", error);
            }
        }
        void btnSendIncidences_Tapped(System.Object sender, System.EventArgs e)
        {
            loadingLayout.IsVisible = true;
            loadedLayout.IsVisible = false;
            var deviceSettingsRepository = new DeviceSettingsRepository(DbPath);
            // Sending is blocked only when Wi-Fi is off and sending without Wi-Fi is not allowed.
            // With Wi-Fi off and that setting on, the value is false and files upload.
            var unableToSendFiles = !(deviceSettingsRepository.IsWifiEnabled() || deviceSettingsRepository.SendFilesWithoutWiFiEnabled());
            SendAllFiles(unableToSendFiles);
        }
        /// <summary>
        /// The comment is checked first. Then the files are either stored as pending or sent, and
        /// on success the page closes and a chat message is raised for the page type. The loading
        /// layout is hidden again at the end in every case, because the catch swallows any
        /// exception.
        /// </summary>
        async void SendAllFiles(bool unableToSendFiles)
        {
            try
            {
                // A comment made only of spaces is rejected just like an empty one, since the
                // trimmed text is compared.
                if (!string.IsNullOrEmpty(txtComment.Text) && txtComment.Text != string.Empty && txtComment.Text.Trim() != "")
                {
                    loadedLayout.ManualHideKeyboard();
                    CommonRepository commonRep = new CommonRepository(DbPath);
                    FleetManagementFilesInfoModel files = new FleetManagementFilesInfoModel()
                    {
                        DeviceID = commonRep.GetSerialNumber(),
                        Language = CommonRepository.GetLenguaje(),
                        Comment = txtComment.Text.Trim(),
                        OwnerEntityID = pageBinding.Id,
                        Source = (FleetFilesUploadSource)pageBinding.Type
                    };

                    // A null image list counts as empty, so a comment-only incidence can still be
                    // sent.
                    var imagesList = pageBinding.ImagesList ?? new List<FleetImage>();
                    var filesToSend = imagesList.Select(x => new FileWithName(x.Content, x.Name)).ToList();
                    // With sending blocked and at least one image, the files are stored without
                    // calling the server. With sending blocked and no images, the comment-only
                    // request still goes to the server.
                    if (unableToSendFiles && filesToSend.Count() > 0)
                    {
                        SaveFilesOnPendingFiles(filesToSend);
                    }
                    else
                    {
                        var result = await new MobileApi.WS.MobileApi(DbPath).SendFleetFiles(files, filesToSend);
                        if (result != null && result.Success)
                        {
                            // For TransportDocs one more page is removed from the stack before the
                            // pop, so navigation returns two levels.
                            if (pageBinding.Type == IncidencePageType.TransportDocs)
                            {
                                CustomNavigation.DeletePagesFromStack(1);
                            }
                            CustomNavigation.PopPage();
                            // The toast text depends on whether the binding counts as an incidence
                            // or as plain files.
                            new NotificationService().ShowToast(pageBinding.IsIncidence ? Translations.incidence_successfully_stored : Translations.all_files_saved, ToastDuration.Short, ToastType.Toast);
                            switch (pageBinding.Type)
                            {
                                case MobileApi.Comun.Enums.IncidencePageType.CargoIncidence:
                                    new ChatServiceOptimized().FleetIncidencesToLoadMessage(pageBinding.CustomerId);
                                    break;
                                case MobileApi.Comun.Enums.IncidencePageType.TripIncidence:
                                    new ChatServiceOptimized().FleetIncidencesToJourneyMessage(pageBinding.CustomerId);
                                    break;
                                case MobileApi.Comun.Enums.IncidencePageType.TransportDocs:
                                    new ChatServiceOptimized().FleetSignedTransportDocummentMessage(pageBinding.CustomerId);
                                    break;
                            }
                        }
                        else
                        {
                            // A failed send with no images only shows an error, because there is
                            // nothing to store. With images, they are kept as pending files.
                            if (filesToSend.Count() == 0)
                            {
                                new NotificationService().ShowToast(Translations.error_saving_the_incident, ToastDuration.Short, ToastType.Toast);
                            }
                            else
                            {
                                SaveFilesOnPendingFiles(filesToSend);
                            }
                        }
                        filesToSend = null;
                    }
                }
                else
                {
                    new NotificationService().ShowToast(Translations.comment_required, ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in SendAllFiles", e);
            }
            loadingLayout.IsVisible = false;
            loadedLayout.IsVisible = true;
        }
        /// <summary>
        /// Writes one pending row per file, each with the same client id, type, owner id and
        /// trimmed comment. Only a true result from the repository closes the page and shows the
        /// unable-to-send toast; on false the user stays on the page.
        /// </summary>
        private void SaveFilesOnPendingFiles(List<FileWithName> fileList)
        {
            try
            {
                var result = new SavedFilesRepository(DbPath).SaveFiles(fileList.Select(x => new SavedFilesModel
                {
                    ParameterClientId = pageBinding.CustomerId,
                    FileContent = x.File,
                    FileName = x.Name,
                    FileType = (SavedFileType)pageBinding.Type,
                    ParameterId = pageBinding.Id,
                    Comment = txtComment.Text.Trim()
                }).ToList());
                if (result)
                {
                    // Navigation here mirrors a successful upload: TransportDocs also drops the
                    // page below before the pop.
                    if (pageBinding.Type == IncidencePageType.TransportDocs)
                    {
                        CustomNavigation.DeletePagesFromStack(1);
                    }
                    CustomNavigation.PopPage();
                    new NotificationService().ShowToast(Translations.unable_to_send_file, ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in SaveFilesOnPendingFiles", e);
            }
        }
    }
}
