/*
 * Wraps the phone's Bluetooth adapter to find, bond with, connect to and read a tachograph over an
 * RFCOMM socket. StartSerchingDevices resets the device lists, registers a fresh TachoDelegate
 * receiver and starts discovery. HandlerRecived, which each instance subscribes to the static
 * DelegateHandler in its constructor, keeps the discovered and paired lists current and forwards a
 * snapshot of them to TachoReaderService.TachoHandler. PairDevice, UnPairDevice and ConnectDevice
 * look devices up only in the list filled by discovery, so a search has to run first. ReadTacho
 * only reads once ConnectDevice has stored a connection. Most methods catch exceptions and save
 * them to the SQLite log instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Content;
using Java.Util;
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using ValvoLor.Droid;
using ValvoLor.Droid.Services;
using ValvoLor.Readers.Tacho;
using Xamarin.Essentials;
using Application = Android.App.Application;
using BluetoothAdapter = Android.Bluetooth.BluetoothAdapter;
using Method = Java.Lang.Reflect.Method;
namespace ValvoLor.Droid.Readers.Tacho
{
    /// <summary>
    /// LogicWrapper created for setUp the downloader Bluetooth reader Activity
    /// </summary>
	public class TachoReadingLogic
    {
        private const LogContext _context = LogContext.TachoReader;

        /// <summary>
        /// The delegate handler for notify the bluetooth events
        /// </summary>
        public static EventHandler<TachoHandlerModel> DelegateHandler;
        /// <summary>
        /// Receiver registered by the latest search, kept so that the next search can unregister it
        /// before registering its replacement.
        /// </summary>
        private TachoDelegate _Delegate;

        /// <summary>
        /// The Database path
        /// </summary>
        string DbPath
        {
            get
            {
                // A new DBPathService is built on every read; the path is used only to open a
                // LogRepository when an error is logged.
                DBPathService service = new DBPathService();
                return service.GetDataBasePath();
            }
        }

        /// <summary>
        /// The Android Bluetooth Adapter
        /// </summary>
        BluetoothAdapter _Adapter
        {
            get
            {
                // Read again on every access; it is null on hardware without Bluetooth, which
                // IsBluetoothAvailable checks before anything else uses it.
                return BluetoothAdapter.DefaultAdapter;
            }
        }

        /// <summary>
        /// The available bluetooth devices
        /// </summary>
        List<BluetoothDevice> _AvailableDevices;

        /// <summary>
        /// The paired bluetooth devices
        /// </summary>
        List<BluetoothDevice> _PairedDevices;

        /// <summary>
        /// The connected bluetooth device with socket
        /// </summary>
        ConnectedDevice _ConnectedDevice;

        /// <summary>
        /// Constructor of the class TachoReadingLogic
        /// </summary>
        public TachoReadingLogic()
        {
            _AvailableDevices = new List<BluetoothDevice>();
            _PairedDevices = new List<BluetoothDevice>();
            _ConnectedDevice = null;
            // Static event: each constructed instance adds its own handler and no code here
            // removes it, so every instance created receives every event raised on
            // DelegateHandler.
            DelegateHandler += HandlerRecived;
        }

        /// <summary>
        /// The method for notify the handler
        /// </summary>
        /// <param name="model"> the model for notify to the handler</param>
        private void NotifyHandler(TachoHandlerModel model)
        {
            // With no listener attached the notification is dropped rather than raising a null
            // reference.
            if (TachoReaderService.TachoHandler != null)
            {
                TachoReaderService.TachoHandler(this, model);
            }
        }

        /// <summary>
        /// The method for getting if Bluetooth is available
        /// </summary>
        /// <returns>if Bluetooth is available</returns>

        public bool IsBluetoothAvailable()
        {
            // True only when an adapter exists and is switched on.
            if (_Adapter != null && _Adapter.IsEnabled)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Start Serching devices.
        /// notify new devices and paired devices on the handler
        /// </summary>
        /// <returns>The search has success</returns>
        public bool StartSerchingDevices()
        {
            bool result = false;
            try
            {
                if (IsBluetoothAvailable())
                {
                    // Permission is checked straight after the request, and only BluetoothScan is
                    // tested; if it isn't granted at that moment the search doesn't start and the
                    // method returns false.
                    MainActivity.AskPermissions(new string[] { Android.Manifest.Permission.BluetoothScan, Android.Manifest.Permission.BluetoothConnect }, AndroidRequestIds.TACHOREADERLOCATION);
                    if (MainActivity.HasPermission(Android.Manifest.Permission.BluetoothScan))
                    {
                        // A scan already in progress is cancelled so that StartDiscovery below
                        // begins a new one.
                        if (_Adapter.IsDiscovering)
                        {
                            _Adapter.CancelDiscovery();
                        }
                        // Discovered devices are cleared on each search, so devices from an
                        // earlier scan can't be paired or connected until they are found again.
                        _AvailableDevices = new List<BluetoothDevice>();
                        // The paired list is seeded from the adapter's bonded set and later
                        // updated by bond events.
                        _PairedDevices = _Adapter.BondedDevices != null && _Adapter.BondedDevices.Count > 0
                            ? _Adapter.BondedDevices.ToList()
                            : new List<BluetoothDevice>();
                        // The old receiver is captured before the field is replaced, because the
                        // lambda runs later on the main thread and would otherwise only see the
                        // new one.
                        TachoDelegate previousDelegate = _Delegate;
                        _Delegate = new TachoDelegate();
                        IntentFilter filter = new IntentFilter(BluetoothDevice.ActionFound);
                        filter.AddAction(BluetoothAdapter.ActionDiscoveryStarted);
                        filter.AddAction(BluetoothAdapter.ActionDiscoveryFinished);
                        filter.AddAction(BluetoothDevice.ActionBondStateChanged);
                        // Registration and StartDiscovery are only posted to the main thread, and
                        // result is set true before they run, so true means the search was
                        // scheduled, not that discovery actually started.
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            if (previousDelegate != null)
                            {
                                try
                                {
                                    // Unregistering can throw, for example if the receiver is no
                                    // longer registered; that is ignored so the new receiver is
                                    // still registered.
                                    Application.Context.UnregisterReceiver(previousDelegate);
                                }
                                catch (Exception) { }
                            }
                            Application.Context.RegisterReceiver(_Delegate, filter);
                            _Adapter.StartDiscovery();
                        });
                        result = true;
                    }
                }
            }
            catch (Exception e)
            {
                result = false;
                LogRepository service = new LogRepository(DbPath);
                service.SaveLog(LogContext.TachoReader, LogType.Error, $"Error in {nameof(StartSerchingDevices)}", e);
            }
            return result;
        }

        /// <summary>
        /// The method for pair a device by adress
        /// </summary>
        /// <param name="deviceAdress">the device adress</param>
        public void PairDevice(string deviceAdress)
        {
            try
            {
                // Only devices found by the current search are matched, by exact address; an
                // unknown address does nothing.
                var tachoDevice = _AvailableDevices.FirstOrDefault((x) => x.Address == deviceAdress);
                if (tachoDevice != null)
                {
                    // createBond is reached through Java reflection and its return value isn't
                    // checked; any change in bond state is left to the bond-state broadcast the
                    // receiver is filtered for.
                    Method createBondMethod = tachoDevice.Class.GetMethod("createBond", null);
                    object valueReturened = createBondMethod.Invoke(tachoDevice, null);
                }
            }
            catch (Exception e)
            {
                LogRepository service = new LogRepository(DbPath);
                service.SaveLog(LogContext.TachoReader, LogType.Error, $"Error in {nameof(PairDevice)}", e);

            }
        }

        /// <summary>
        /// The method for unpair a device
        /// </summary>
        /// <param name="deviceAdress">the device adress</param>
        public void UnPairDevice(string deviceAdress)
        {
            try
            {
                var tachoDevice = _AvailableDevices.FirstOrDefault((x) => x.Address == deviceAdress);
                if (tachoDevice != null)
                {
                    // Same pattern as PairDevice, calling removeBond by reflection.
                    Method removeBondMethod = tachoDevice.Class.GetMethod("removeBond", null);
                    object valueReturened = removeBondMethod.Invoke(tachoDevice, null);
                }
            }
            catch (Exception e)
            {
                LogRepository service = new LogRepository(DbPath);
                service.SaveLog(LogContext.TachoReader, LogType.Error, $"Error in {nameof(UnPairDevice)}", e);
            }
        }

        /// <summary>
        /// The method for Connect a device
        /// </summary>
        /// <param name="deviceAdress">he device address</param>
        /// <returns>if the device is connected</returns>
        public bool ConnectDevice(string deviceAdress)
        {
            try
            {
                // Any existing socket is closed first, so at most one connection is held at a
                // time.
                if (_ConnectedDevice != null && _ConnectedDevice.Socket != null)
                {
                    CloseAllConecctions();
                }
                _ConnectedDevice = null;
                BluetoothDevice tachoDevice = _AvailableDevices.FirstOrDefault((x) => x.Address == deviceAdress);
                if (tachoDevice != null)
                {
                    // An insecure RFCOMM socket to a fixed service UUID, created only for a device
                    // found by the current search.
                    BluetoothSocket socket = tachoDevice.CreateInsecureRfcommSocketToServiceRecord(UUID.FromString("00001101-0000-1000-8000-00805F9B34FB"));
                    try
                    {
                        // _ConnectedDevice is set only after Connect returns, so if connecting
                        // fails it stays null and the method returns false.
                        if (!socket.IsConnected)
                        {
                            socket.Connect();
                            _ConnectedDevice = new ConnectedDevice(tachoDevice, socket);
                        }
                    }
                    catch (Exception e)
                    {
                        // A failed connection is logged as Info with only the exception message,
                        // and the half-open socket is closed.
                        LogRepository service = new LogRepository(DbPath);
                        service.SaveLog(LogContext.TachoReader, LogType.Info, "Imposible to connect socket", e.Message);
                        CloseAllConecctions(ref socket);
                    }
                }
            }
            catch (Exception e)
            {
                LogRepository service = new LogRepository(DbPath);
                service.SaveLog(LogContext.TachoReader, LogType.Error, $"Error in {nameof(ConnectDevice)}", e);
            }
            // Success is judged only by whether a connection was stored above.
            return _ConnectedDevice != null;
        }

        /// <summary>
        /// Method for close all conection
        /// </summary>
        /// <param name="socket">The socket conection</param>
        private void CloseAllConecctions(ref BluetoothSocket socket)
        {
            // Each close has its own try so that a failure on one stream doesn't skip the rest;
            // input, output, then the socket itself.
            try
            {
                socket.InputStream.Close();
            }
            catch (Exception) { }
            try
            {
                socket.OutputStream.Close();
            }
            catch (Exception) { }
            try
            {
                socket.Close();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Method for close the connection
        /// </summary>
        private void CloseAllConecctions()
        {
            // Same shutdown sequence applied to the stored connection's socket; errors, including
            // one from a null _ConnectedDevice, are swallowed.
            try
            {
                _ConnectedDevice.Socket.InputStream.Close();
            }
            catch (Exception) { }
            try
            {
                _ConnectedDevice.Socket.OutputStream.Close();
            }
            catch (Exception) { }
            try
            {
                _ConnectedDevice.Socket.Close();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The method for Read the data on the Tacho
        /// </summary>
        /// <param name="downloadRange">the download range for the data</param>
        /// <returns>The reading result</returns>
        public async Task<TachoReadingResult> ReadTacho(DownloadRange downloadRange)
        {
            // Without a stored connection an empty TachoReadingResult is returned and no read is
            // attempted.
            var Result = new TachoReadingResult();
            if (_ConnectedDevice != null)
            {
                // The read runs on the thread pool so that the blocking socket reading inside
                // ReaderUtils doesn't hold the caller's thread.
                TachoReadingResult result = await Task.Run(() =>
                {
                    return new ReaderUtils(_ConnectedDevice, downloadRange).Read();
                });
                Result = result;
            }
            return Result;
        }

        /// <summary>
        /// The handler of the Tacho Downloader
        /// </summary>
        /// <param name="sender">Who sending is</param>
        /// <param name="e">the event</param>
        private void HandlerRecived(object sender, TachoHandlerModel e)
        {
            try
            {
                var type = e.HandlerType;
                // Event types without a case here are ignored.
                switch (type)
                {
                    case TachoHandlerType.DeviceDiscovered:
                        {
                            BluetoothDevice device = (BluetoothDevice)e.HandlerObject;
                            // Devices reporting no name or no address are skipped.
                            if (device != null && device.Name != null && device.Address != null)
                            {
                                // Devices are deduplicated by address, and a notification goes out
                                // only when a new device is added.
                                if (!_AvailableDevices.Any((x) => x.Address == device.Address))
                                {
                                    _AvailableDevices.Add(device);
                                    // Each entry is flagged as paired when its address is in
                                    // _PairedDevices; for example, with A and B discovered and
                                    // only B paired, the list sent is A not paired and B paired.
                                    var devicesToReturn =
                                        _AvailableDevices.Select(
                                            x => new CustomBluetoothDevice(x.Address, x.Name,
                                                _PairedDevices.Any(z => x.Address == z.Address))).ToList();
                                    NotifyHandler(new TachoHandlerModel(TachoHandlerType.DeviceDiscovered, devicesToReturn));
                                }
                            }
                            break;
                        }
                    case TachoHandlerType.SearchFinished:
                        {
                            // Forwarded with no device list.
                            NotifyHandler(new TachoHandlerModel(TachoHandlerType.SearchFinished));
                            break;
                        }
                    case TachoHandlerType.DeviceBond:
                        {
                            BluetoothDevice device = (BluetoothDevice)e.HandlerObject;
                            if (device != null)
                            {
                                // The device is added to the paired list if it isn't there yet,
                                // but the refreshed list is sent even when it already was.
                                if (!_PairedDevices.Any((x) => x.Address == device.Address))
                                {
                                    _PairedDevices.Add(device);
                                }
                                var devices = _AvailableDevices.Select(
                                    x => new CustomBluetoothDevice(x.Address, x.Name,
                                        _PairedDevices.Any(z => x.Address == z.Address))).ToList();
                                NotifyHandler(new TachoHandlerModel(TachoHandlerType.DeviceBond, devices));

                            }
                            break;
                        }
                    case TachoHandlerType.DeviceUnbond:
                        {
                            BluetoothDevice device = (BluetoothDevice)e.HandlerObject;
                            // Only a device already in the paired list, matched by address,
                            // triggers the removal and the refreshed list.
                            if (device != null && _PairedDevices.Any((x) => x.Address == device.Address))
                            {
                                _PairedDevices.Remove(device);
                                var devices = _AvailableDevices.Select(
                                   x => new CustomBluetoothDevice(x.Address, x.Name,
                                       _PairedDevices.Any(z => x.Address == z.Address))).ToList();
                                NotifyHandler(new TachoHandlerModel(TachoHandlerType.DeviceUnbond, devices));

                            }
                            break;
                        }
                }
            }
            catch (Exception r)
            {
                // Any failure while handling an event is logged under the DelegateHandler name
                // instead of reaching whoever raised the event.
                LogRepository service = new LogRepository(DbPath);
                service.SaveLog(LogContext.TachoReader, LogType.Error, $"Error in {nameof(DelegateHandler)}", r);
            }
        }
    }
}
