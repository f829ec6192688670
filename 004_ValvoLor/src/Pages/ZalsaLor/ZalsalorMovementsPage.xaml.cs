/*
 * Shows the logged-in driver's card movements and lets the user photograph a receipt for one and
 * upload it. The constructor starts two unawaited loads at once, one through the Ofline list call
 * and one through the online list call, and the _onlineLoaded flag keeps a late Ofline result from
 * replacing online data. Tapping a row checks the upload settings, then captures a photo and
 * pushes a crop page. The crop page's handler uploads the file through MovementSelected, which
 * then reloads the online list. Pull-to-refresh uses its own online-only path, and the OnScreen
 * flag, set on appearing and disappearing, gates toasts and accepted results.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using DeviceType = MobileApi.Comun.Enums.DeviceType;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Enums;
using MobileApi.WS.Models.CardsExpensesInvoices;
using MobileApi.WS.Models.FileDownlod;
using Plugin.Media;
using System;
using System.IO;
using System.Linq;
using ValvoLor.Helpers;
using ValvoLor.Pages.Config;
using ValvoLor.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.ZalsaLor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZalsalorMovementsPage : NorleliaView
    {
        private const LogContext _context = LogContext.ZALSALORMOVEMENTS;
        /// <summary>
        /// Static, so every instance shares it, and each constructor reassigns it before any
        /// repository is created.
        /// </summary>
        private static string DbPath;
        private MobileApi.Comun.BindingModels.ZalsalorMovementsPageBinding _binding;
        /// <summary>
        /// Stays false until OnAppearing runs, so a load that succeeds before the page appears is
        /// treated like a failure and leaves the list empty.
        /// </summary>
        private bool OnScreen = false;
        /// <summary>
        /// Set only after a successful online load while on screen; the Ofline load checks it once
        /// its await finishes.
        /// </summary>
        private bool _onlineLoaded = false;

        //Taps
        private int selectedIdMovement = 0;

        public ZalsalorMovementsPage()
        {
            DbPath = new DBPathService().GetDBPath();

            InitializeComponent();
            var _driver = new LogedAccountRepository(DbPath).GetDriver();
            _binding = new ZalsalorMovementsPageBinding(_driver.Card.CardID);
            this.BindingContext = _binding;

            // The spinner shows while loading; the list layout stays hidden until one of the loads
            // below shows it.
            LoadedRefreshLayout.IsVisible = false;
            LoadingLayout.IsVisible = true;

            // Both calls are async void and not awaited, so they run concurrently and either may
            // finish first.
            LoadCardMovements(true);
            LoadCardMovements(false);
        }

        public override void OnAppearing()
        {
            this.OnScreen = true;
            AppHelper.ValidateTokken(_context);
            base.OnAppearing();
        }

        public override void OnDisappearing()
        {
            this.OnScreen = false;
            base.OnDisappearing();
        }

        /// <summary>
        /// Loads the movement list through the Ofline call when firstLoad is true and the online
        /// call otherwise, then fills the list view and toggles the layouts.
        /// </summary>
        private async void LoadCardMovements(bool firstLoad)
        {
            var movements = new System.Collections.Generic.List<ZalsaLorMovementsItem>();
            try
            {
                LoadedRefreshLayout.IsVisible = false;
                LoadingLayout.IsVisible = true;

                var commonRepos = new CommonRepository(DbPath);
                // Request values are read fresh from the local repositories on every call, so a
                // change of logged-in card between calls is picked up.
                var getAvaliableModel = new GetAvaliableExpensesModel
                {
                    CardID = new LogedAccountRepository(DbPath).GetDriver().Card.CardID,
                    DeviceID = commonRepos.GetSerialNumber(),
                    Language = CommonRepository.GetLenguaje(),
                    Numcli = commonRepos.GetNumcli()
                };
                var movementsResult = firstLoad ? await new MobileApi.WS.MobileApi(DbPath).GetAvaliableMovementsListOfline(getAvaliableModel) : await new MobileApi.WS.MobileApi(DbPath).GetAvaliableMovementsList(getAvaliableModel);
                // Returning here still runs the finally block, where the empty list shows nothing;
                // it also skips the ItemsSource assignment below, so online data already shown is
                // kept.
                if (firstLoad && _onlineLoaded)
                    return;
                if (movementsResult != null && movementsResult.Success && OnScreen)
                {
                    // The third format argument is always an empty string; the header shows the
                    // card ID and the CardSaldo value from the result.
                    _binding.HeaderText = string.Format(Translations.head_movement_invoice_f, new LogedAccountRepository(DbPath).GetDriver().Card.CardID,
                        movementsResult.CardSaldo,  "");

                     movements = movementsResult.AvaliableExpenses.Select(x => new ZalsaLorMovementsItem(x)).ToList();
                    // Only a successful online load sets the flag; an Ofline success never blocks
                    // anything.
                    if (!firstLoad)
                        _onlineLoaded = true;
                }
                else
                {
                    // Only the Ofline load reports errors; an online failure is silent and just
                    // shows the empty-list label. A null result gives the no-connection message,
                    // and an unsuccessful result gives the loading-error message.
                    if (firstLoad && OnScreen)
                    {
                        new NotificationService().ShowToast(movementsResult == null ? Translations.no_internet_connection : Translations.error_loading_card_movements_list, ToastDuration.Short, ToastType.Toast);
                    }
                }
            }
            catch (Exception ex)
            {
                new MobileApi.SqLite.Repository.LogRepository(DbPath)
                    .SaveLog(_context, LogType.Exception, "Error in LoadCardMovements", ex);
                // Any exception falls back to an empty list, so the no-movements label is shown.
                movements = new System.Collections.Generic.List<ZalsaLorMovementsItem>();
            }
            finally
            {
                // After the online load the spinner is always replaced by the list layout, even
                // when the list is empty.
                if (!firstLoad) //Siempre se mostrará la lista después de recargarla
                {
                    LoadedRefreshLayout.IsVisible = true;
                    LoadingLayout.IsVisible = false;
                }
                else //Al cargar la primera vez, se muestra solo si hay datos
                {
                    // An Ofline load with no rows leaves the spinner showing until the online load
                    // finishes.
                    if (movements.Count > 0)
                        LoadedRefreshLayout.IsVisible = true;
                }
            }

            // Reached after every call except the early return above.
            MovemntsListView.ItemsSource = movements;
            lblNoMovements.IsVisible = movements.Count == 0;
            MovemntsListView.IsVisible = movements.Count > 0;
        }

        /// <summary>
        /// The row's BindingContext identifies the movement; taps on views bound to anything else
        /// are ignored.
        /// </summary>
        private void movement_Tapped(object sender, EventArgs e)
        {
            try
            {
                var sendedItem = (sender as View)?.BindingContext as ZalsaLorMovementsItem;
                if(sendedItem != null)
                {
                    // Upload goes ahead if Wi-Fi is enabled or the setting to send files without
                    // Wi-Fi is on; otherwise the user gets a toast and no photo is taken.
                    if(!(new DeviceSettingsRepository(DbPath).IsWifiEnabled() || new DeviceSettingsRepository(DbPath).SendFilesWithoutWiFiEnabled()))
                    {
                        new NotificationService().ShowToast(Translations.unable_to_upload_files, ToastDuration.Short, ToastType.Toast);
                        return;
                    }

                    var movement = (ZalsaLorMovementsItem)sendedItem;
                    selectedIdMovement = movement.MovementId;
                    TakePhotoCamera(selectedIdMovement);
                }
            }
            catch(Exception ex)
            {
                new MobileApi.SqLite.Repository.LogRepository(DbPath)
                    .SaveLog(_context, LogType.Exception, "Error in movement_Tapped", ex);
            }
        }

        /// <summary>
        /// Builds an expense ticket for the stored movement ID and uploads the cropped picture with
        /// it.
        /// </summary>
        private async void MovementSelected(FileWithName picture)
        {
            try
            {
                if (picture != null && picture.File != null)
                {
                    var commonRepos = new CommonRepository(DbPath);
                    
                    // Coordinates are fixed at zero and the comment is empty; the file name comes
                    // from the picture, for example "Invoice_42.jpg" for movement 42.
                    ExpenseTicketModel info = new ExpenseTicketModel
                    {
                        AppVersion = CommonRepository.GetAppVersion(),
                        Comment = String.Empty,
                        DeviceID = commonRepos.GetSerialNumber(),
                        ExpenseID = selectedIdMovement,
                        FileName = picture.Name,
                        Latitude = 0,
                        Longitude = 0,
                        Origin = OrigenLocation.MOBILE.ToString(),
                    };
                    var sendResult = await new MobileApi.WS.MobileApi(DbPath).SendMovementTicket(info, picture);

                    if (sendResult != null && sendResult.Success)
                    {
                        // The success toast appears only while the page is visible, but the
                        // failure toast is shown regardless.
                        if (OnScreen)
                            new NotificationService().ShowToast(Translations.file_send_succesful, ToastDuration.Short, ToastType.Toast);
                    }
                    else
                        new NotificationService().ShowToast(string.Format(Translations.error_sending_file_f2, picture.Name, string.Empty), ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                new MobileApi.SqLite.Repository.LogRepository(DbPath)
                    .SaveLog(_context, LogType.Exception, "Error in MovementSelected", ex);
            }
            finally
            {
                // Runs even when the picture is null or the upload fails, so the list is always
                // re-fetched through the online call.
                LoadCardMovements(false); //Reload list
            }
        }

        /// <summary>
        /// Makes sure camera permission is granted, captures a photo, reads it into memory and
        /// hands it to the crop page, tagged with a name built from the movement ID.
        /// </summary>
        private async void TakePhotoCamera(int idMovement)
        {
            try
            {
                var cameraStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();
                if (cameraStatus != PermissionStatus.Granted) //Si el permiso no está concedido, se solicita de nuevo.
                {
                    // Android asks through Xamarin.Essentials; other platforms ask through the
                    // shared actions service, which returns the status synchronously.
                    if (new SharedActionsService().GetDeviceType() == DeviceType.Android)
                        cameraStatus = await Permissions.RequestAsync<Permissions.Camera>();
                    else
                        cameraStatus = new SharedActionsService().AskCameraPermission();
                }

                if (CrossMedia.Current.IsCameraAvailable && cameraStatus == PermissionStatus.Granted)
                {
                    // For idMovement 42 this gives "Invoice_42.jpg", the name that later reaches
                    // the upload ticket.
                    var fileName = $"Invoice_{idMovement}.jpg";
                    var options = new Plugin.Media.Abstractions.StoreCameraMediaOptions()
                    {
                        SaveToAlbum = false,
                        Name = fileName,
                        DefaultCamera = Plugin.Media.Abstractions.CameraDevice.Rear,
                        CompressionQuality = 100
                    };

                    // MediaPicker returns null when the user cancels, in which case nothing
                    // further happens and no toast is shown.
                    var photo = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions());
                    if (photo != null)
                    {
                        //Convert To bytes
                        byte[] imageBytes = null;
                        // Both streams are disposed before the crop page is built, and the photo
                        // is held only as a byte array.
                        using (var _stream = await photo.OpenReadAsync())
                        using (var memoryStream = new System.IO.MemoryStream())
                        {
                            await _stream.CopyToAsync(memoryStream);
                            imageBytes = memoryStream.ToArray();
                        }

                        if (imageBytes != null)
                        {
                            CropImagePage cropImagePage = new CropImagePage(new FileWithName(imageBytes, fileName));
                            // The handler is attached before the page is pushed, so the cropped
                            // result comes back through ImageCroppedCorrectly to MovementSelected.
                            cropImagePage.CropImageHandler += ImageCroppedCorrectly;
                            CustomNavigation.PushPage(cropImagePage);
                        }
                        else
                            new NotificationService().ShowToast(string.Format(Translations.error_sending_file_f1, string.Empty), ToastDuration.Short, ToastType.Toast);
                    }
                }
                else
                    new NotificationService().ShowToast(Translations.permisos_camara, ToastDuration.Short, ToastType.Toast);
            }
            catch(Exception ex)
            {
                new MobileApi.SqLite.Repository.LogRepository(DbPath)
                    .SaveLog(_context, LogType.Exception, "Error in TakePhotoCamera", ex);
            }
        }

        private void ImageCroppedCorrectly(object sender, FileWithName e)
        {
            MovementSelected(e);
        }

        private void LoadedRefreshLayout_Refreshing(object sender, EventArgs e)
        {
            LoadMovementsRefresh();
        }

        /// <summary>
        /// Pull-to-refresh path: it calls only the online list and does not check OnScreen or
        /// update _onlineLoaded.
        /// </summary>
        private async void LoadMovementsRefresh()
        {
            var movements = new System.Collections.Generic.List<ZalsaLorMovementsItem>();
            try
            {
                LoadedRefreshLayout.IsRefreshing = true;

                var commonRepos = new CommonRepository(DbPath);
                var getAvaliableModel = new GetAvaliableExpensesModel
                {
                    CardID = new LogedAccountRepository(DbPath).GetDriver().Card.CardID,
                    DeviceID = commonRepos.GetSerialNumber(),
                    Language = CommonRepository.GetLenguaje(),
                    Numcli = commonRepos.GetNumcli()
                };
                var movementsResult = await new MobileApi.WS.MobileApi(DbPath).GetAvaliableMovementsList(getAvaliableModel);
                if (movementsResult != null && movementsResult.Success)
                {
                    _binding.HeaderText = string.Format(Translations.head_movement_invoice_f, new LogedAccountRepository(DbPath).GetDriver().Card.CardID, movementsResult.CardSaldo, "");

                    movements = movementsResult.AvaliableExpenses.Select(x => new ZalsaLorMovementsItem(x)).ToList();
                }
                else
                    new NotificationService().ShowToast(Translations.error_loading_card_movements_list, ToastDuration.Short, ToastType.Toast);
                    
            }
            catch (Exception ex)
            {
                new MobileApi.SqLite.Repository.LogRepository(DbPath)
                    .SaveLog(LogContext.ZALSALORMOVEMENTS, LogType.Exception, "Error in LoadLayout", ex);
                movements = new System.Collections.Generic.List<ZalsaLorMovementsItem>();
            }
            finally
            {
                // Done in finally so the list, the label and the refresh indicator are reset even
                // after an exception.
                MovemntsListView.ItemsSource = movements;

                lblNoMovements.IsVisible = movements.Count == 0;
                MovemntsListView.IsVisible = movements.Count > 0;

                // Clearing IsRefreshing stops the pull-to-refresh spinner.
                LoadedRefreshLayout.IsRefreshing = false;
            }
        }
    }
}
