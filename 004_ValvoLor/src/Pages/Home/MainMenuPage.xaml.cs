using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Models.Chat;
using MobileApi.WS.Models.DeviceConfiguration;
using MobileApi.WS.Models.FileDownlod;
using Newtonsoft.Json;
using System;
using System.Timers;
using System.Reflection.Emit;
using System.Threading;
using System.Threading.Tasks;
using ValvoLor.Helpers;
using ValvoLor.Pages.Chat;
using ValvoLor.Pages.Clandestinos;
using ValvoLor.Pages.Documentation;
using ValvoLor.Pages.EuTachograph;
using ValvoLor.Pages.Fleet;
using ValvoLor.Pages.ZalsaLor;
using ValvoLor.Pages.PendingFiles;
using ValvoLor.Pages.PostedDriver;
using ValvoLor.Pages.SendPoi;
using ValvoLor.Pages.TachoApp;
using ValvoLor.Readers.Card;
using ValvoLor.Services;
using ValvoLor.Utils;
using Xamarin.Essentials;
using DeviceType = MobileApi.Comun.Enums.DeviceType;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuPage : NorleliaView
    {
        public static string DbPath;
        private const LogContext _context = LogContext.MainMenu;

        public static MainMenuPageBinding pageBinding;

        private CardReaderService _CardService;
        private DriverCardResult _CardResult;

        public MainMenuPage(DriverCardResult cardResult = null)
        {
            DbPath = new DBPathService().GetDBPath();
            _CardResult = cardResult;

            DeviceSettings settings = new DeviceSettingsRepository(DbPath).GetDeviceSettings();
            DriverModel driver = (DriverModel)new LogedAccountRepository(DbPath).GetDriver();
            DeviceType deviceType = new SharedActionsService().GetDeviceType();

            pageBinding = new MainMenuPageBinding(DbPath, new TrackingService().IsLocationEnabled(), settings, driver, deviceType);

            BindingContext = pageBinding;
            InitializeComponent();
        }
        public override void OnAppearing()
        {
            base.OnAppearing();
            OnAppearingAsync();
        }
        public override void OnDisappearing()
        {
            base.OnDisappearing();
            if (TrackingService.LiveSpeedHandler != null)
            {
                TrackingService.LiveSpeedHandler -= SpeedInLiveHandler;
            }
        }
        public async void OnAppearingAsync()
        {
            await Task.Run(() =>
            {
                AppHelper.ValidateTokken(_context);
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    InitilizeSpeedPannel();
                    ReloadButtons();
                });

                LoadUnreadMessages();
                new SharedActionsService().CheckBatteryOptimization();
                new CommonUtils().CheckCountryChangeNotificationsAndShow();
                if (_CardResult != null)
                    ReaderLogin();
            });
        }

        private void InitilizeSpeedPannel()
        {
            try
            {
                TrackingService.LiveSpeedHandler = null;
                TrackingService.LiveSpeedHandler += SpeedInLiveHandler;

                LogedAccountClass logedDriver = new LogedAccountRepository(DbPath).GetLoggedAccount();

                if (logedDriver != null && (logedDriver.ClientCountry.ToLower() == "us" || logedDriver.ClientCountry.ToLower() == "gb" || logedDriver.ClientCountry.ToLower() == "pr"))
                    txtSpeedFormat.Text = "mph";
                else
                    txtSpeedFormat.Text = "km/h";

                txtSpeed.Text = new SharedActionsService().GetDeviceType() == DeviceType.Android ? string.Empty : " ";

                grdSpeedPanel.IsVisible = new DeviceSettingsRepository(DbPath).GetGpsFrecuency() == Convert.ToInt32(MobileApi.Comun.Enums.TrackingFrecuency.Live);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in InitilizeSpeedPannel", ex);
            }
        }

        private void ReaderLogin()
        {
            try
            {
                new Thread(async () =>
                {
                    try
                    {
                    _CardService = new CardReaderService();
                    CommonRepository cRepo = new CommonRepository(DbPath);

                    MobileApi.WS.MobileApi ApiService = new MobileApi.WS.MobileApi(DbPath);

                    CardLoginRequestModel requestModel = new CardLoginRequestModel()
                    {
                        DeviceID = cRepo.GetSerialNumber(),
                        DriverCardData = _CardResult.FileContent,
                        IdDriver = cRepo.GetDriverId(),
                        Language = CommonRepository.GetLenguaje()
                    };

                    CardLoginResultModel res = await ApiService.HasToReadDriverCard(requestModel);

                    if (res != null && res.Success && res.HasToRead)
                    {
                        _CardService.StartService();
                        DriverReadigTask();
                    }
                    else
                    {
                        SetCardHandler();
                    }

                    _CardResult = null;
                    }
                    catch (Exception ex)
                    {
                        new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ReaderLogin", ex);
                    }
                }).Start();
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ReaderLogin", ex);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (pageBinding != null)
            {
                pageBinding.MenuOrientation = CustomNavigation.Orientation;
            }
        }
        public void ReloadButtons()
        {
            TrackingService trackingService = new TrackingService();
            DeviceSettings deviceSettings = new DeviceSettingsRepository(DbPath).GetDeviceSettings();
            DriverModel driver = (DriverModel)new LogedAccountRepository(DbPath).GetDriver();

            pageBinding.SetSettings(trackingService.IsLocationEnabled(), deviceSettings, driver);

            pageBinding.PendingFilesCount = new SavedFilesRepository(DbPath).GetSavedFilesCount();
            BindingContext = pageBinding;
        }
        private async void LoadUnreadMessages()
        {
            try
            {
                CommonRepository commonRepository = new CommonRepository(DbPath);
                GetChatNotReadMsgsCountModel getChatNotReadMsgsCountModel = new GetChatNotReadMsgsCountModel
                {
                    DeviceID = commonRepository.GetSerialNumber(),
                    Language = CommonRepository.GetLenguaje(),
                    DriverID = commonRepository.GetDriverId()
                };
                ChatNotReadMsgsModel response = await new MobileApi.WS.MobileApi(DbPath).GetChatUnreadMsgsCount(getChatNotReadMsgsCountModel);
                if (response != null && response.Success)
                {
                    pageBinding.Chat.Text = response.Count == 0 ? Translations.chat : $"{Translations.chat} ({response.Count})";
                }

            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in LoadUnreadMessages", ex);
            }
        }

        private void btnLocation_Tapped(object sender, EventArgs e)
        {
            SharedActionsService service = new SharedActionsService();
            if (service.HasToOppenLocationSettings())
            {
                service.OpenSettings();
            }
            else
            {
                service.AskPermissions(true);
            }
        }
        private void btnTachoApp_Tapped(object sender, EventArgs e)
        {
            if (!((DriverModel)new LogedAccountRepository(DbPath).GetDriver()).IsUnknown)
            {
                CustomNavigation.PushPage(new TachoAppMenuPage());
            }
            else
            {
                new NotificationService().ShowToast(Translations.driver_not_selected, ToastDuration.Short, ToastType.Toast);
            }
        }
        private void btnFleetManagemnt_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.PushPage(new FleetMenuPage());
        }
        private void btnPendingFiles_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.PushPage(new PendingFilesPage());
        }
        private void btnSendPoiOrDocumment_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.PushPage(new SendPoiMenuPage());
        }
        private void btnDocumentation_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.PushPage(new DocumentationMenuPage());
        }
        private void btnPostedDriver_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.PushPage(new PostedDriverMenuPage());
        }
        private void btnTachoEU_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.PushPage(new TachographEUMenuPage());
        }
        private void btnChat_Tapped(object sender, EventArgs e)
        {
            LogedAccountClass account = new LogedAccountRepository(DbPath).GetLoggedAccount();
            if (!account.AsignedDriver.IsUnknown)
            {
                CustomNavigation.PushPage(new ChatV2Page());
            }
            else
            {
                new NotificationService().ShowToast(Translations.driver_not_selected, ToastDuration.Short, ToastType.Toast);
            }
        }

        private void btnZalsalor_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.PushPage(new ZalsalorMovementsPage());
        }

        private void btnClandestinos_Tapped(object sender, EventArgs e)
        {
            try
            {
                LogedAccountClass account = new LogedAccountRepository(DbPath).GetLoggedAccount();
                if (account != null && account.AsignedDriver != null && account.AsignedDriver.ClandestinosUnregisterDate != DateTime.MinValue)
                {
                    if (account.AsignedDriver.ClandestinosUnregisterDate.Date >= DateTime.UtcNow.Date)
                    {
                        CustomNavigation.PushPage(new ClandestinosMenuPage());
                        return;
                    }
                }
                
                new NotificationService().ShowToast(Translations.necesita_contrato_clandestinos, ToastDuration.Short, ToastType.Toast);

            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnClandestinos_Tapped", ex);
            }
        }

        private async void DriverReadigTask()
        {
            try
            {
                // Android al abrir la aplicación, el lector pasa por algun tipo de calvario por lo que para pasar la primera vez que abre esta pantalla
                // Vamos a esperar 3 seg por el motivo que sea.  El celular lo ve solo una vez.
                DeviceType deviceType = new SharedActionsService().GetDeviceType();
                if (deviceType == DeviceType.Android)
                {
                    await Task.Delay(3000);
                }

                bool HasReaderConnected = await _CardService.IsReaderConnected();

                if (!HasReaderConnected && deviceType == DeviceType.Android)
                {
                    _CardService.StartService();
                    await Task.Delay(300);
                    HasReaderConnected = await _CardService.IsReaderConnected();
                }

                if (HasReaderConnected)
                    HasReaderConnected = await _CardService.IsCardConnected();
                        
                if (HasReaderConnected)
                {
                    SmartCardReadingResponse readerResponse = await _CardService.ReadCard();
                    SmartCardReadingResponse cardResult = readerResponse ?? new SmartCardReadingResponse();

                    // Abrir la tarjeta en modo exclusivo impide a Windows Print acceder a la tarjeta
                    // Por este motivo desconectamos la tarjeta al hacer la lectura
                    if (deviceType == DeviceType.Android)
                    {
                        _CardService.DisconectCardSync();
                        await Task.Delay(300);
                    }

                    if (cardResult != null && cardResult.Succes)
                    {
                        SetCardHandler();
                    }
                    else {
                        new LogRepository(DbPath).SaveLog(_context, LogType.Error, "no se logro",  JsonConvert.SerializeObject(cardResult));
                        AppHelper.AppHelperHandler(new AppHelperHandlerModel(MobileApi.Comun.Enums.AppHelperHandlerEnum.DriverCardDisconnected));
                    }
                }
                else
                {
                    AppHelper.AppHelperHandler(new AppHelperHandlerModel(MobileApi.Comun.Enums.AppHelperHandlerEnum.DriverCardDisconnected));
                }

            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in DriverReadigTask", ex);
            }
        }

        private async void SetCardHandler()
        {
            try
            {
                bool ret = await _CardService.StartDisconnectedCardHandler();
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    if (!ret)
                    {
                        new NotificationService().ShowToast(Translations.tarjeta_no_detectada, ToastDuration.Short, ToastType.Toast);
                        AppHelper.AppHelperHandler(new AppHelperHandlerModel(MobileApi.Comun.Enums.AppHelperHandlerEnum.DriverCardDisconnected));
                    }
                });
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SetCardHandler", ex);
            }
        }

        private void SpeedInLiveHandler(object sender, LiveSpeedModel e)
        {
            try
            {
                if (e.FrecuencyChanged)
                {
                    if (e.IsVisible)
                    {
                        grdSpeedPanel.IsVisible = true;
                    }
                    else
                    {
                        grdSpeedPanel.IsVisible = false;
                    }
                }

                if (e.IsVisible)
                {
                    int speed = 0;
                    string format = "";
                    LogedAccountClass logedDriver = new LogedAccountRepository(DbPath).GetLoggedAccount();

                    if (logedDriver != null && (logedDriver.ClientCountry.ToLower() == "us" || logedDriver.ClientCountry.ToLower() == "gb" || logedDriver.ClientCountry.ToLower() == "pr"))
                    {
                        speed = (int)(e.Speed * 2.23694);
                        format = "mph";
                    }
                    else
                    {
                        speed = (int)(e.Speed * 3.6);
                        format = "km/h";
                    }
                    if (!e.FrecuencyChanged)
                        txtSpeed.Text = speed.ToString();
                    txtSpeedFormat.Text = format;
                }

            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SpeedInLiveHandler", ex);
            }
        }
    }
}
