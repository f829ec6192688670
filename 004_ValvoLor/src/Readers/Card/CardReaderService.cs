/*
 * Wraps the platform card reader, resolved through Xamarin.Forms DependencyService, and adds two
 * pieces of app logic: uploading a downloaded driver-card file and checking a card login against a
 * driver. SendFile tags the file with the last known location and device data. It sends the file
 * to the web service when Wi-Fi is on or the setting allows sending without it, and otherwise
 * stores it as a pending file through SaveFilesOnPendingFiles. SendFile, SaveFilesOnPendingFiles
 * and IsLoginValid catch every exception, log it to the SQLite log under this context and return a
 * failure value instead of throwing.
 */
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.WS;
using MobileApi.WS.Enums;
using MobileApi.WS.Models;
using MobileApi.WS.Models.DeviceConfiguration;
using MobileApi.WS.Models.FileDownlod;
using System;
using System.Threading.Tasks;
using ValvoLor.Services;
using Xamarin.Forms;

namespace ValvoLor.Readers.Card
{
    public class CardReaderService
    {
        const LogContext _context = LogContext.CardReaderService;

        /// <summary>
        /// Static, so one handler list is shared by every instance of the service.
        /// </summary>
        public static EventHandler<CardHandlerModel> CardReaderHandler;

        /// <summary>
        /// Evaluated on each access, so a new DBPathService is created every time the path is
        /// needed.
        /// </summary>
        static string DbPath => new DBPathService().GetDBPath();

        public void DisconectCard()
        {
            // Starts a new thread and returns at once, so the caller is not told when the
            // disconnect finishes; use DisconectCardSync when the next step needs the card
            // released.
            new System.Threading.Thread(async () =>
            {
                await DependencyService.Get<ICardReader>().DisconectCard();

            }).Start();
        }

        public void DisconectCardSync()
        {
            // Blocks the calling thread with Wait until the reader reports the disconnect; a
            // failure surfaces from Wait as an AggregateException.
            var task = DependencyService.Get<ICardReader>().DisconectCard();

            task.Wait();
        }

        /// <summary>
        /// async void, so the caller cannot await the start completing.
        /// </summary>
        public async void StartService()
        {
            await DependencyService.Get<ICardReader>().StartService();
        }

        public async Task<bool> IsReaderConnected()
        {
            return await DependencyService.Get<ICardReader>().IsReaderConnected();
        }

        public async Task<bool> IsCardConnected()
        {
            return await DependencyService.Get<ICardReader>().IsCardConnected();
        }
        public async Task<SmartCardReadingResponse> ReadCard()
        {
            return await DependencyService.Get<ICardReader>().ReadCard();
        }

        public async Task<CardLoginModel> GetCardLoginInfo()
        {
            return await DependencyService.Get<ICardReader>().GetCardLoginInfo();
        }

        public async Task<bool> StartDisconnectedCardHandler()
        {
            return await DependencyService.Get<ICardReader>().StartDisconnectedCardHandler();
        }

        public async Task<DriverFileSendingResult> SendFile(FileWithName cardFile)    
        {
            // Starts as Error, so a null cardFile returns Error with no send attempt and no log
            // entry.
            DriverFileSendingResult resultado = DriverFileSendingResult.Error;

            try
            {
                if(cardFile != null)
                {
                    // The same location feeds both the upload model and the pending-file record,
                    // so a fallback save keeps the same position and time.
                    var location = new TrackingService().GetLastKnownLocationWithFakes();

                    var repo = new CommonRepository(DbPath);

                    var fileModel = new DigitalFileInfoModel()
                    {
                        AppVersion = CommonRepository.GetAppVersion(),
                        Comment = string.Empty,
                        DeviceID = repo.GetSerialNumber(),
                        DeviceType = DeviceTachoFileType.Driver,
                        FileName = cardFile.Name,
                        Latitude = location.Latitud,
                        LocationTime = location.Hora,
                        Longitude = location.Longitud,
                        Origin = location.Provider.ToString()
                    };


                    var repoSettings = new DeviceSettingsRepository(DbPath);

                    // Either setting allows an immediate upload; with both off, the file goes
                    // straight to the pending store.
                    if (repoSettings.IsWifiEnabled() || repoSettings.SendTachoFilesWithoutWiFiEnabled())
                    {
                        var wsResult = await new MobileApi.WS.MobileApi(DbPath).SendFile(fileModel, cardFile);

                        // A null result or Success false is handled like having no connection: the
                        // file is kept as pending rather than reported as an error.
                        if (wsResult != null && wsResult.Success)
                        {                            
                            resultado = DriverFileSendingResult.SendToWS;
                        }
                        else
                        {
                            resultado = SaveFilesOnPendingFiles(cardFile, location);
                        }
                    }
                    else
                    {
                        resultado = SaveFilesOnPendingFiles(cardFile, location);
                    }                    
                }

            }
            catch (Exception ex)
            {
                resultado = DriverFileSendingResult.Error;

                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in {nameof(SendFile)}", ex);
            }

            return resultado;
        }

        /// <summary>
        /// Stores the file content with its name and location as a TachoDriver saved file. Returns
        /// SaveOnPending only when the repository reports success, and Error on a false result or
        /// on any exception. Such an exception is logged here, so it never reaches the catch in
        /// SendFile.
        /// </summary>
        private DriverFileSendingResult SaveFilesOnPendingFiles(FileWithName cardFile, CustomLocation location)
        {
            DriverFileSendingResult resultado = DriverFileSendingResult.Error;

            try
            {
                var savedFileModel = new MobileApi.SqLite.Tables.SavedFilesModel()
                {
                    FileType = SavedFileType.TachoDriver,
                    Comment = string.Empty,
                    FileContent = cardFile.File,
                    FileName = cardFile.Name,
                    Latitude = location.Latitud,
                    Longitude = location.Longitud,
                    LocationOrigin = location.Provider.ToString(),
                    LocationTime = location.Hora
                };

                if (new SavedFilesRepository(DbPath).SaveFile(savedFileModel))
                {
                    resultado = DriverFileSendingResult.SaveOnPending;
                }
                else
                {
                    resultado = DriverFileSendingResult.Error;
                }              
            }
            catch (Exception ex)
            {
                resultado = DriverFileSendingResult.Error;

                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in {nameof(SaveFilesOnPendingFiles)}", ex);
            }

            return resultado;
        }

        public bool IsLoginValid(CardLoginModel cardInfo, DriverModel driver)
        {
            bool resultado = false;

            try
            {
                // Both identifiers must match and the driver's must be non-empty. A card number
                // shorter than 16 characters yields an empty Identifier, and the empty check stops
                // such a card from matching a driver with no identifier. A null driver throws
                // inside the try and ends as a logged false.
                if (cardInfo != null && 
                    cardInfo.Succes && 
                    driver.Identifier != string.Empty && 
                    driver.Identifier == cardInfo.Identifier)
                {
                    resultado = true;
                }         
            }
            catch (Exception ex)
            {
                resultado = false;

                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in {nameof(IsLoginValid)}", ex);
            }

            return resultado;
        }

    }
}
