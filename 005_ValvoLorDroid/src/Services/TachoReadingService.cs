/*
 * TachoReadingService is the Xamarin.Forms dependency that implements ITachoReader. Each of its
 * methods forwards to a single OptimicedTachoReadingService that is created on first use. That
 * object owns one TachoReadingLogic and runs its synchronous calls on thread-pool tasks so callers
 * can await them. ReadTacho is awaited directly because the logic already returns a task.
 */
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using System;
using System.Threading.Tasks;
using ValvoLor.Droid.Readers.Tacho;
using ValvoLor.Readers.Tacho;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(ValvoLor.Droid.Services.TachoReadingService))]
namespace ValvoLor.Droid.Services
{
    public class TachoReadingService : ITachoReader
    {
        public Task<bool> ConnectDevice(string deviceAdress)
        {
            return OptimicedTachoReadingService.GetInstance().ConnectDevice(deviceAdress);
        }

        public Task<bool> IsBluetoothAvailable() 
        {
            return OptimicedTachoReadingService.GetInstance().IsBluetoothAvailable();
        }

        public Task PairDevice(string deviceAdress)
        {
            // Pairing is synchronous, so Task.Run moves it off the caller's thread; its exceptions
            // surface through the returned task.
            return Task.Run(() => {
                OptimicedTachoReadingService.GetInstance().PairDevice(deviceAdress);
            });
        }

        public Task<TachoReadingResult> ReadTacho(DownloadRange downloadRange)
        {
            return OptimicedTachoReadingService.GetInstance().ReadTacho(downloadRange);
        }

        public Task<bool> StartSerchingDevices()
        {
            return OptimicedTachoReadingService.GetInstance().StartSerchingDevices();
        }

        public Task UnPairDevice(string deviceAdress)
        {
            // Same as PairDevice: runs the synchronous unpair on the thread pool.
            return Task.Run(() => 
            {
                OptimicedTachoReadingService.GetInstance().UnPairDevice(deviceAdress);
            });
        }
    }

    /// <summary>
    /// Held in a static field, so all calls from TachoReadingService share one TachoReadingLogic.
    /// </summary>
    public class OptimicedTachoReadingService
    {
        static OptimicedTachoReadingService _Instance;

        TachoReadingLogic _Logic;

        public OptimicedTachoReadingService()
        {
            _Logic = new TachoReadingLogic();
        }

        /// <summary>
        /// Created on the first call and reused after that.
        /// </summary>
        public static OptimicedTachoReadingService GetInstance()
        {
            if (_Instance == null)
            {
                _Instance = new OptimicedTachoReadingService();
            }

            return _Instance;
        }

        /// <summary>
        /// Task.Run lets the synchronous connect be awaited without blocking the caller.
        /// </summary>
        public async Task<bool> ConnectDevice(string deviceAdress)
        {
            var ret = await Task.Run(() => 
            {
                return _Logic.ConnectDevice(deviceAdress);
            });

            return ret;
        }

        public async Task<bool> IsBluetoothAvailable()
        {
            var ret = await Task.Run(() =>
            {
                return _Logic.IsBluetoothAvailable();
            });

            return ret;
        }

        public void PairDevice(string deviceAdress)
        {
            _Logic.PairDevice(deviceAdress);
        }

        /// <summary>
        /// No Task.Run here, because the logic's ReadTacho already returns a task.
        /// </summary>
        public async Task<TachoReadingResult> ReadTacho(DownloadRange downloadRange)
        {
            var ret = await _Logic.ReadTacho( downloadRange);
            return ret;
        }

        public async Task<bool> StartSerchingDevices()
        {
            var ret = await Task.Run(() => 
            {
                return _Logic.StartSerchingDevices();
            });

            return ret;
        }

        public void UnPairDevice(string deviceAdress)
        {
            _Logic.UnPairDevice(deviceAdress);
        }
    }
}
