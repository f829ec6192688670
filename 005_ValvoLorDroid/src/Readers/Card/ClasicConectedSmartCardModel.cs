/*
 * Drives a USB smart card reader through Com.Ralnono.Smartcard.Reader, and the steps must run in a
 * fixed order. GetConnectedCard scans the Android USB device list for the first device the reader
 * supports. It then registers a SmartCardDelegate receiver and asks the user for USB permission.
 * Later, the delegate stores the answer in _PermissionState and the permitted device in _Device.
 * StartReader then opens that device, warm resets slot 0 and sets the protocol; Transmit sends
 * nothing until IsCardConnected holds. CloseReader closes the reader, unregisters the receiver and
 * clears both devices, and failures are logged to the SQLite log and returned as false or null.
 */
using Android.App;
using Android.Content;
using Android.Hardware.Usb;
using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using System;
using System.Linq;
using System.Threading;
using ValvoLor.Droid.Services;
using ValvoLor.Readers.Card;
using Xamarin.Essentials;

namespace ValvoLor.Droid.Readers.Card
{
    public class ClasicConectedSmartCardModel
    {

        #region contantes

        private const MobileApi.Comun.LogContext _context = MobileApi.Comun.LogContext.ClasicSmartReader;

        /// <summary>
        /// Action string of the permission broadcast; SmartCardDelegate compares incoming intents
        /// against this constant, so both sides must keep the same value.
        /// </summary>
        public const string ACTION_USB_PERMISSION = "com.android.example.USB_PERMISSION";
        public const string ACTION_USB_READY = "com.felhr.connectivityservices.USB_READY";

        /// <summary>
        /// Static, so one receiver is tracked for all instances: each ConnectAndRead replaces it
        /// and UnregisterDelegate clears it.
        /// </summary>
        private static SmartCardDelegate _ReaderDelegate;

        /// <summary>
        /// Builds a new DBPathService on each read; every log write in this class goes through it.
        /// </summary>
        private static string DbPath
        {
            get
            {
                return new DBPathService().GetDataBasePath();
            }
        }

        #endregion constantes

        #region Properties

        public UsbManager _Manager
        {
            get
            {
                return (UsbManager)Application.Context.GetSystemService(Context.UsbService);
            }
        }

        private Com.Ralnono.Smartcard.Reader reader
        {
            get;
            set;
        }

        /// <summary>
        /// Creates a Reader bound to _Manager the first time it is read, so this getter does not
        /// return null unless a null is assigned through the setter.
        /// </summary>
        public Com.Ralnono.Smartcard.Reader _Reader
        {
            get
            {
                if (reader == null)
                {
                    reader = new Com.Ralnono.Smartcard.Reader(_Manager);
                }
                return reader;
            }
            set
            {
                reader = value;
            }
        }

        /// <summary>
        /// _UsbDevice is the supported device found by scanning the device list; _Device is the one
        /// reported by the permission broadcast and the one StartReader opens.
        /// </summary>
        public UsbDevice _UsbDevice
        {
            get;
            set;
        }

        public UsbDevice _Device
        {
            get;
            set;
        }


        public AndroidReaderPermissionState _PermissionState
        {
            get;
            set;
        }


        /// <summary>
        /// True once a supported device was found and permission was granted; it does not check
        /// that the reader is open.
        /// </summary>
        public bool IsReaderConnected
        {
            get
            {
                return _Manager != null &&
                        _Reader != null &&
                        _PermissionState == AndroidReaderPermissionState.Granted &&
                        _UsbDevice != null;
            }
        }

        /// <summary>
        /// Adds the reader's open state and a device from the permission broadcast; Transmit
        /// returns null until this holds.
        /// </summary>
        public bool IsCardConnected
        {
            get
            {
                return IsReaderConnected && _Reader.IsOpened && _Device != null;
            }
        }



        #endregion Propierties



        #region Constructors

        /// <summary>
        /// Starts in NotAsked; only SmartCardDelegate moves it to Granted or Denied, and
        /// CloseReader does not reset it.
        /// </summary>
        public ClasicConectedSmartCardModel() {
            _PermissionState = AndroidReaderPermissionState.NotAsked;
        }
        #endregion Constructors




        #region Private methods


        /// <summary>
        /// Builds a fresh Reader and keeps it only if some attached device passes its IsSupported
        /// check; with no such device, _Reader and _UsbDevice keep their old values and the result
        /// is false.
        /// </summary>
        private bool ReloadReader()
        {
            bool result = false;
            try
            {
                var reader = new Com.Ralnono.Smartcard.Reader(_Manager);
                if (reader != null)
                {
                    // Takes the first supported device in the order the USB manager lists them;
                    // any other supported devices are ignored.
                    var device = _Manager.DeviceList.Select(x => x.Value).FirstOrDefault(x => reader.IsSupported(x));
                    if (device != null)
                    {
                        _Reader = reader;
                        _UsbDevice = device;
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                var nlog = new LogRepository(DbPath);
                nlog.SaveLog(_context, LogType.Error, "Error in ReloadReader", ex);

            }
            return result;

        }

        /// <summary>
        /// Registers the delegate for the permission and detach broadcasts, then asks for access to
        /// _UsbDevice; the answer arrives later through SmartCardDelegate.OnReceive, not through
        /// this method.
        /// </summary>
        private void ConnectAndRead() {
            try
            {
                var readerDelegate = _ReaderDelegate = new SmartCardDelegate(this);
                Intent intent = new Intent(ACTION_USB_PERMISSION);
                PendingIntent mPermissionIntent = PendingIntent.GetBroadcast(Application.Context, 0, intent, PendingIntentFlags.Mutable);
                IntentFilter filter = new IntentFilter();
                filter.AddAction(ACTION_USB_PERMISSION);
                filter.AddAction(UsbManager.ActionUsbDeviceDetached);
                // The registration and the permission request are posted to the UI thread; when
                // the caller is on another thread, they may not have happened when this method
                // returns, and exceptions inside the lambda are then outside this try.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    Application.Context.RegisterReceiver(readerDelegate, filter);

                    if (_UsbDevice != null)
                    {

                        var nlog = new LogRepository(DbPath);
                        nlog.SaveLog(_context, LogType.Info, string.Format("Card reader vendor {0}, product {1}", _UsbDevice.VendorId, _UsbDevice.ProductId));

                        // Android fires mPermissionIntent once access is decided, and the
                        // ACTION_USB_PERMISSION broadcast it sends is handled by the receiver
                        // registered just above.
                        _Manager.RequestPermission(_UsbDevice, mPermissionIntent);
                    }
                });


            }
            catch (Exception ex)
            {
                var nlog = new LogRepository(DbPath);
                nlog.SaveLog(_context, LogType.Error, "Error in ConnectAndRead", ex);
            }
        }

        /// <summary>
        /// Entry point of the connection sequence: the permission request is made only when
        /// ReloadReader found a supported device.
        /// </summary>
        public void GetConnectedCard()
        {
            if (ReloadReader())
            {
                ConnectAndRead();
            }
        }

        /// <summary>
        /// Blocks the calling thread for two seconds before a warm reset of slot 0, so calling
        /// StartReader on the UI thread freezes it for that time.
        /// </summary>
        private bool ResetReader()
        {
            bool result = false;
            try
            {
                Thread.Sleep(2000);
                _Reader.Power(0, Com.Ralnono.Smartcard.Reader.CardWarmReset);
                result = true;
            }
            catch (Exception ex)
            {
                result = false;
                var nlog = new LogRepository(DbPath);
                nlog.SaveLog(_context, LogType.Error, "Error in ResetReader", ex);
            }
            return result;
        }


        /// <summary>
        /// ORs the T=0 and T=1 flags so the reader may use either protocol on slot 0.
        /// </summary>
        private bool SetProtocol()
        {
            var result = false;
            try
            {
                var preferredProtocols = Com.Ralnono.Smartcard.Reader.ProtocolT0 | Com.Ralnono.Smartcard.Reader.ProtocolT1;
                _Reader.SetProtocol(0, preferredProtocols);
                result = true;
            }
            catch (Exception ex)
            {
                result = false;
                var nlog = new LogRepository(DbPath);
                nlog.SaveLog(_context, LogType.Error, "Error in SetProtocol", ex);
            }
            return result;
        }

        /// <summary>
        /// Opens the permitted device, then resets it and sets the protocol; &amp;&amp; skips
        /// SetProtocol after a failed reset, and true is returned only when all three steps
        /// succeed.
        /// </summary>
        public bool StartReader()
        {
            var result = false;
            try
            {
                _Reader.Open(_Device);
                if (ResetReader() && SetProtocol())
                {
                    var nlog = new LogRepository(DbPath);
                    nlog.SaveLog(_context, LogType.Trace, "Reader opened correctly");
                    result = true;
                }
            }
            catch (Exception ex)
            {
                result = false;
                var nlog = new LogRepository(DbPath);
                nlog.SaveLog(_context, LogType.Error, "Error in StartReader", ex);

            }
            return result;
        }

        /// <summary>
        /// The finally clears the static field even when unregistering throws, for example when
        /// Android reports that the receiver was not registered.
        /// </summary>
        private void UnregisterDelegate() {
            try
            {
                if (_ReaderDelegate != null)
                {
                    Application.Context.UnregisterReceiver(_ReaderDelegate);
                }
            }
            catch (Exception ex)
            {
                var nlog = new LogRepository(DbPath);
                nlog.SaveLog(_context, LogType.Error, "Error in UnregisterDelegate", ex);
            }
            finally {
                _ReaderDelegate = null;
            }
        }

        /// <summary>
        /// The _Reader getter creates a reader when none exists, so Close and UnregisterDelegate
        /// run on every call; if Close throws, the catch skips the unregister step and leaves both
        /// devices set.
        /// </summary>
        public void CloseReader()
        {
            try
            {
                if (_Reader != null)
                {
                    _Reader.Close();
                    UnregisterDelegate();
                }
                _Device = null;
                _UsbDevice = null;
            }
            catch (Exception ex)
            {
                var nlog = new LogRepository(DbPath);
                nlog.SaveLog(_context, LogType.Error, "Error in CloseReader", ex);
            }
        }


        /// <summary>
        /// Sends a command to slot 0 and wraps the reply; it returns null when no card session is
        /// open or when sending fails, including for a null readingCode.
        /// </summary>
        public ReadingResponseModel Transmit(byte[] readingCode, int? length = null)
        {
            ReadingResponseModel result = null;
            try
            {
                if (IsCardConnected)
                {
                    // The reply is written into this fixed 300-byte buffer whatever its real size.
                    var resp = new byte[300];
                    int hr = 0;
                    hr = _Reader.Transmit(0, readingCode, readingCode.Length, resp, resp.Length);
                    // The value Reader.Transmit returns is used as the length unless the caller
                    // passes one; for example, a return of 12 with length 2 builds
                    // ReadingResponseModel(resp, 2).
                    int l = length == null ? hr : length.Value;
                    result = new ReadingResponseModel(resp, l);
                }
            }
            catch (Exception ex)
            {
                result = null;
                var nlog = new LogRepository(DbPath);
                nlog.SaveLog(_context, LogType.Error, "Error in Transmit", ex);
            }
            return result;
        }

        #endregion Private methodsv
    }
}
