/*
 * Downloads a tachograph reading for the chosen range and shows the outcome through the page's
 * binding. OnAppearing starts StartReadingTacho on a new thread. That method subscribes to the
 * static TachoHandler event, awaits ReadTacho, and on success uploads the file with location and
 * device metadata. If the upload fails, it stores the file as a pending file instead. Progress and
 * connection-lost notifications arrive in TachoReaderHandler, whose IsCanceled flag stops the
 * reading path from later overwriting the connection-lost message.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Enums;
using MobileApi.WS.Models;
using MobileApi.WS.Models.FileDownlod;
using System;
using ValvoLor.Helpers;
using ValvoLor.Readers.Tacho;
using ValvoLor.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.EuTachograph.Tacho
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TachoDownloadingPage : NorleliaView
    {
        string DbPath;
        const LogContext _context = LogContext.TachoReading;
        TachoDownloadingPageBinding _binding;
        /// <summary>
        /// Set only by the ConnectionLost notification and reset at the start of each reading;
        /// checked after ReadTacho and in the catch block so the connection-lost text stays
        /// visible.
        /// </summary>
        bool IsCanceled;
        DownloadRange RangeToDownload;
        TachoReaderService service;

        public TachoDownloadingPage(DownloadRange rangeToDownload)
        {
            DbPath = new DBPathService().GetDBPath();
            _binding = new TachoDownloadingPageBinding();
            BindingContext = _binding;
            RangeToDownload = rangeToDownload;
            InitializeComponent();
            service = new TachoReaderService();
        }

        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(_context);
            // Runs the reading off the UI thread, so results are pushed back with MainThread; each
            // appearance of the page starts a new reading thread.
            new System.Threading.Thread(new System.Threading.ThreadStart(() =>
            {
                StartReadingTacho();
            })).Start();
        }

        public async void StartReadingTacho()
        {
            TachoReadingResult tachoResult;
            try
            {
                IsCanceled = false;
                // Removing before adding keeps at most one subscription of this page's handler on
                // the static event, and the finally block removes it again so the event stops
                // calling this page once the reading ends.
                TachoReaderService.TachoHandler -= TachoReaderHandler;
                TachoReaderService.TachoHandler += TachoReaderHandler;
                tachoResult = await service.ReadTacho(RangeToDownload);
                // Uploads only when the reading was not cancelled, a result came back and it
                // reports success; every other case falls through to the failure branch below.
                if (!IsCanceled && tachoResult != null && tachoResult.Succes)
                {
                    CommonRepository commonRepository = new CommonRepository(DbPath);
                    CustomLocation cl = new TrackingService().GetLastKnownLocationWithFakes();
                    // DeviceType is Vehicle when the result is a tacho file and Driver otherwise;
                    // location fields come from the last known location returned by the tracking
                    // service.
                    DigitalFileInfoModel fileModel = new DigitalFileInfoModel()
                    {
                        AppVersion = CommonRepository.GetAppVersion(),
                        Comment = string.Empty,
                        DeviceID = commonRepository.GetSerialNumber(),
                        DeviceType = tachoResult.IsTachoFile ? DeviceTachoFileType.Vehicle : DeviceTachoFileType.Driver,
                        FileName = tachoResult.FileName,
                        Latitude = cl.Latitud,
                        LocationTime = cl.Hora,
                        Longitude = cl.Longitud,
                        Origin = cl.Provider.ToString(),
                    };
                    MobileApi.WS.MobileApi m = new MobileApi.WS.MobileApi(DbPath);
                    FileWithName fileToSend = new FileWithName(tachoResult.FileContent, tachoResult.FileName);
                    BaseResultModel apiRes = await m.SendFile(fileModel, fileToSend);
                    // Outcome order: a successful API result means sent; otherwise a successful
                    // local save still counts as success, with the unable-to-send text; only when
                    // both fail is the error shown.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        if (apiRes != null && apiRes.Success)
                        {
                            _binding.FinishText = Translations.file_sended_to_service;
                            _binding.Succes = true;
                            return;
                        }
                        if (SaveFilesOnPendingFiles(fileModel, tachoResult.FileContent))
                        {
                            _binding.FinishText = Translations.unable_to_send_file;
                            _binding.Succes = true;
                            return;
                        }
                        _binding.FinishText = Translations.error_message;
                        _binding.Succes = false;
                    });
                    // Returns so a successful reading never reaches the failure message below.
                    return;
                }
                if (!IsCanceled && _binding != null)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // A null result is reported as a lost connection; otherwise the reader's
                        // own error message is shown.
                        _binding.FinishText = tachoResult != null ? tachoResult.ErrorMessage : Translations.connection_lost;
                        _binding.Succes = false;
                    });
                }
            }
            catch (Exception ex)
            {
                LogRepository dbRepository = new LogRepository(DbPath);
                // The exception is logged before the generic error is shown, and the display is
                // skipped if a connection loss already set the finish text.
                dbRepository.SaveLog(_context, LogType.Exception, "Error in StartReadingTacho", ex.ToString());
                if (!IsCanceled && _binding != null)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        _binding.FinishText = Translations.error_message;
                        _binding.Succes = false;
                    });
                }
            }
            finally
            {
                TachoReaderService.TachoHandler -= TachoReaderHandler;
            }
        }

        /// <summary>
        /// Builds a SavedFilesModel from the upload metadata and stores it through
        /// SavedFilesRepository, carrying the device type as its integer value in ParameterId.
        /// Returns true only when SaveFile reports success; any exception is logged and yields
        /// false.
        /// </summary>
        bool SaveFilesOnPendingFiles(DigitalFileInfoModel fileModel, byte[] content)
        {
            bool saved = false;
            try
            {
                SavedFilesModel file = new SavedFilesModel()
                {
                    FileType = SavedFileType.TachoVehicle,
                    Comment = fileModel.Comment,
                    FileContent = content,
                    FileName = fileModel.FileName,
                    Latitude = fileModel.Latitude,
                    Longitude = fileModel.Longitude,
                    LocationOrigin = fileModel.Origin,
                    LocationTime = fileModel.LocationTime,
                    ParameterId = (int)fileModel.DeviceType,
                };
                SavedFilesRepository savedFilesRepository = new SavedFilesRepository(DbPath);
                if (savedFilesRepository.SaveFile(file))
                {
                    saved = true;
                }
                else
                {
                    saved = false;
                }
            }
            catch (Exception ex)
            {
                saved = false;
                LogRepository dbRepository = new LogRepository(DbPath);
                dbRepository.SaveLog(_context, LogType.Exception, "Error in SaveFilesOnPendingFiles", ex);
            }
            return saved;
        }

        /// <summary>
        /// Handles reader notifications: SendProgress updates the progress text, ConnectionLost
        /// marks the reading cancelled and shows the failure, and other types are ignored.
        /// Exceptions are logged here rather than rethrown into the reader.
        /// </summary>
        private void TachoReaderHandler(object sender, TachoHandlerModel e)
        {
            try
            {
                switch (e.HandlerType)
                {
                    case TachoHandlerType.SendProgress:
                        // SendProgress is expected to carry a string; any other payload makes this
                        // cast throw, and the exception is caught and logged below.
                        var value = (string)e.HandlerObject;
                        if (_binding != null)
                        {
                            _binding.ProgressText = value;
                        }
                        break;
                    case TachoHandlerType.ConnectionLost:
                        // Setting the flag before the text means StartReadingTacho, once ReadTacho
                        // returns, leaves this message in place rather than replacing it.
                        IsCanceled = true;
                        if (_binding != null)
                        {
                            _binding.FinishText = Translations.connection_lost;
                            _binding.Succes = false;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                LogRepository dbRepository = new LogRepository(DbPath);
                dbRepository.SaveLog(_context, LogType.Exception, "Error in TachoReaderHandler", ex);
            }
        }
    }
}
