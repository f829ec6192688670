/*
 * Forwards Bluetooth tachograph operations to the platform ITachoReader, which DependencyService
 * looks up on each call. Searching, checking availability, connecting and reading return the
 * platform task, so their exceptions reach the awaiting caller. PairDevice and UnPairDevice are
 * async void and cannot be awaited; instead they catch any exception and log it under the
 * TachoReader context.
 */
using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ValvoLor.Readers.Tacho
{
    public class TachoReaderService 
    {
        /// <summary>
        /// Static, so one handler is shared by every instance of the service.
        /// </summary>
        public static EventHandler<TachoHandlerModel> TachoHandler { get; set; }
   
        public async Task<bool> StartSerchingDevices()
        {
            return await DependencyService.Get<ITachoReader>().StartSerchingDevices();
        }

        public async Task<bool> IsBluetoothAvailable()
        {
            return await DependencyService.Get<ITachoReader>().IsBluetoothAvailable();
        }

        public async void PairDevice(string deviceAdress)
        {
            try
            {
                await DependencyService.Get<ITachoReader>().PairDevice(deviceAdress);
            }
            catch (Exception ex)
            {
                new LogRepository(AppHelper.DbPath).SaveLog(LogContext.TachoReader, LogType.Error, "Error in PairDevice", ex);
            }
        }

        public async void UnPairDevice(string deviceAdress)
        {
            try
            {
                await DependencyService.Get<ITachoReader>().UnPairDevice(deviceAdress);
            }
            catch (Exception ex)
            {
                new LogRepository(AppHelper.DbPath).SaveLog(LogContext.TachoReader, LogType.Error, "Error in UnPairDevice", ex);
            }
        }

        public async Task<bool> ConnectDevice(string deviceAdress)
        {
            return await DependencyService.Get<ITachoReader>().ConnectDevice(deviceAdress);
        }

        public async Task<TachoReadingResult> ReadTacho(DownloadRange downloadRange)
        {
            return await DependencyService.Get<ITachoReader>().ReadTacho(downloadRange);
        }
    }
}
