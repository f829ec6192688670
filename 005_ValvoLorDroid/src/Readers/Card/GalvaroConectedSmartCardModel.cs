/*
 * Talks to a smart card reader through Com.Veldevex.Libs.SCard and the
 * Com.Qualanex.Gurelorribexlib.SCardWraper helper, with calls named after the PC/SC API.
 * GetConnectedCard asks for USB permission through the library, establishes a context and keeps
 * the first reader name. It then registers a GalvaroSmartCardDelegate for detach and USB state
 * broadcasts. StartReader connects to the card, falling back to a reconnect, and sets
 * _ConectedCard, which gates Transmit; Transmit receives its reply as JSON decoded through
 * BufferWithLog. CloseReader unregisters the receiver, disconnects, releases the context and
 * clears all state, and errors are logged and returned as false, empty or null.
 */
using Android.App;
using Android.Content;
using Android.Hardware.Usb;
using Android.OS;
using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using Newtonsoft.Json;
using System;
using System.Linq;
using ValvoLor.Droid.Services;
using ValvoLor.Readers.Card;
using Xamarin.Essentials;

namespace ValvoLor.Droid.Readers.Card
{
    /// <summary>
    /// Shape of the JSON that SCardWraper.TransmitJson returns; Response and Header hold Base64
    /// text.
    /// </summary>
    public class BufferWithLog
    {
        public string Log { get; set; }
        public long ResponseCode { get; set; }
        public int BytesReturned { get; set; }
        public string Response { get; set; }
        /// <summary>
        /// Decodes Response on every read; null or invalid Base64 yields an empty array instead of
        /// an exception, so callers test Length rather than null.
        /// </summary>
        public byte[] ResponseBytes
        {
            get
            {
                try
                {
                    return Convert.FromBase64String(Response);
                }
                catch (Exception ex)
                {
                    return new byte[] { };
                }
            }
        }

        public string Header { get; set; }
        /// <summary>
        /// Same decoding rule as ResponseBytes, applied to Header.
        /// </summary>
        public byte[] HeaderBytes
        {
            get
            {
                try
                {
                    return Convert.FromBase64String(Header);
                }
                catch (Exception ex)
                {
                    return new byte[] { };
                }
            }
        }
    }
    public class GalvaroConectedSmartCardModel
    {

        #region contantes

        private const MobileApi.Comun.LogContext _context = MobileApi.Comun.LogContext.GalvaroSmartReader;

        public const string ACTION_USB_PERMISSION = "com.android.example.USB_PERMISSION";

        /// <summary>
        /// Static, so a later ConnectAndRead on any instance replaces the tracked receiver.
        /// </summary>
        private static GalvaroSmartCardDelegate _ReaderDelegate;

        private static string DbPath
        {
            get
            {
                return new DBPathService().GetDataBasePath();
            }
        }

        #endregion contantes

        #region Properties
        public AndroidReaderPermissionState _PermissionState
        {
            get;
            set;
        }

        public Com.Veldevex.Libs.SCard _SmartCard
        {
            get;
            set;
        }

        public string _ReaderName
        {
            get;
            set;
        }

        public bool _ConectedCard
        {
            get;
            set;
        }


        /// <summary>
        /// Depends only on the SCard object and a reader name from ReloadReader; _PermissionState
        /// is not read anywhere in this class.
        /// </summary>
        public bool IsReaderConnected
        {
            get
            {
                return _SmartCard != null && !string.IsNullOrEmpty(_ReaderName);
            }
        }

        /// <summary>
        /// Set only by ResetReader and cleared by CloseReader; Transmit sends nothing while it is
        /// false.
        /// </summary>
        public bool IsCardConnected
        {
            get
            {
                return _ConectedCard;
            }
        }
        #endregion Propierties



        #region Constructors

        public GalvaroConectedSmartCardModel() {
            _PermissionState = AndroidReaderPermissionState.NotAsked;
        }
        #endregion Constructors




        #region Private methods


        /// <summary>
        /// Each call replaces _SmartCard with a new SCard; permission, context and reader listing
        /// must succeed in that order, and only a non-empty first reader name yields true. If a
        /// later step fails, the new SCard stays assigned and _ReaderName keeps its old value.
        /// </summary>
        private bool ReloadReader()
        {
            bool result = false;
            try
            {
                _SmartCard = new Com.Veldevex.Libs.SCard();
                var perm = _SmartCard.USBRequestPermission(Android.App.Application.Context);

                // Only a failed permission request is logged here; a failed context or an empty
                // reader list returns false silently.
                if (perm == Com.Veldevex.Libs.WinDefs.ScardSSuccess)
                {
                    perm = _SmartCard.SCardEstablishContext(Android.App.Application.Context);

                    if(perm == Com.Veldevex.Libs.WinDefs.ScardSSuccess)
                    {
                        Com.Qualanex.Gurelorribexlib.SCardWraper scw = new Com.Qualanex.Gurelorribexlib.SCardWraper();
                        var readers = scw.ListReaders(Android.App.Application.Context, _SmartCard);
                        if (readers != null && readers.Count > 0)
                        {
                            // Only the first listed reader is used.
                            var rn = readers.FirstOrDefault();
                            if (!string.IsNullOrEmpty(rn))
                            {
                                _ReaderName = rn;
                                result = true;
                            }
                        }
                    }
                }
                else
                {
                    var nlog = new LogRepository(DbPath);
                    nlog.SaveLog(_context, LogType.Trace, string.Format("permission requested not working"));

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
        /// Registers the receiver for detach and USB_STATE broadcasts only; permission was already
        /// requested through the library in ReloadReader.
        /// </summary>
        private void ConnectAndRead()
        {
            try
            {

                _ReaderDelegate = new GalvaroSmartCardDelegate(this);
                Intent intent = new Intent(ACTION_USB_PERMISSION);
                PendingIntent mPermissionIntent = PendingIntent.GetBroadcast(Application.Context, 0, intent, PendingIntentFlags.Mutable);
                IntentFilter filter = new IntentFilter();
                filter.AddAction(UsbManager.ActionUsbAccessoryDetached);
                filter.AddAction(UsbManager.ActionUsbDeviceDetached);
                filter.AddAction("android.hardware.usb.action.USB_STATE");



                // Registration is posted to the UI thread; when the caller is on another thread,
                // it may not have happened when this method returns.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    Application.Context.RegisterReceiver(_ReaderDelegate, filter);

                });


            }
            catch (Exception ex)
            {
                var nlog = new LogRepository(DbPath);
                nlog.SaveLog(_context, LogType.Error, "Error in ConnectAndRead", ex);
            }
        }

        public void GetConnectedCard()
        {
            if (ReloadReader())
            {
                ConnectAndRead();
            }
        }

        /// <summary>
        /// Tries a fresh connection to the named reader with T=0 or T=1, and if that fails, a
        /// reconnect with the same protocols. The outcome is stored in _ConectedCard even when an
        /// exception makes it false.
        /// </summary>
        private bool ResetReader()
        {
            bool result = false;
            var perm = 0L;
            try
            {
                var preferredProtocols = (int)(Com.Veldevex.Libs.WinDefs.ScardProtocolT1 | Com.Veldevex.Libs.WinDefs.ScardProtocolT0);
                perm = _SmartCard.SCardConnect(_ReaderName, 1, preferredProtocols);
                if (perm != Com.Veldevex.Libs.WinDefs.ScardSSuccess)
                {
                    perm = _SmartCard.SCardReconnect(1, preferredProtocols, 0);
                }
                result = perm == Com.Veldevex.Libs.WinDefs.ScardSSuccess;
            }
            catch (Exception ex)
            {
                result = false;
                var nlog = new LogRepository(DbPath);
                nlog.SaveLog(_context, LogType.Error, "Error in ResetReader", ex);
            }
            _ConectedCard = result;
            return result;
        }

        /// <summary>
        /// Returns ResetReader's result; the protocol choice is made inside the connect call, so
        /// there is no separate protocol step.
        /// </summary>
        public bool StartReader()
        {
            var result = false;
            try
            {
                if (ResetReader())
                {

                    result = true;
                }
            }catch (Exception ex)
            {
                result = false;
                var nlog = new LogRepository(DbPath);
                nlog.SaveLog(_context, LogType.Error, "Error in StartReader", ex);

            }
            return result;
        }

        private void UnregisterDelegate()
        {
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
            finally
            {
                _ReaderDelegate = null;
            }
        }

        /// <summary>
        /// Order matters here: the card is disconnected only if ResetReader connected it, and
        /// before the context is released. If any call throws, the catch skips the resets below,
        /// leaving the old SCard and reader name in place.
        /// </summary>
        public void CloseReader()
        {
            try
            {
                if (_ReaderDelegate != null)
                {
                    UnregisterDelegate();
                }
                if (_SmartCard != null)
                {
                    if (_ConectedCard)
                    {
                        _SmartCard.SCardDisconnect(0);
                    }
                    _SmartCard.SCardReleaseContext();
                }
                _ReaderDelegate = null;
                _SmartCard = null;
                _ReaderName = string.Empty;
                _ConectedCard = false;
            }
            catch (Exception ex)
            {
                var nlog = new LogRepository(DbPath);
                nlog.SaveLog(_context, LogType.Error, "Error in CloseReader", ex);
            }
        }

        /// <summary>
        /// Asks SCardWraper for the status of the named reader and treats any positive status as
        /// open. It changes no state, and it writes the status to the log at Error level on every
        /// call.
        /// </summary>
        public bool IsReaderOppenedByState()
        {
            var result = false;
            try
            {
                Com.Qualanex.Gurelorribexlib.SCardWraper scw = new Com.Qualanex.Gurelorribexlib.SCardWraper();
                var sts = scw.IsConectedCard(_SmartCard, _ReaderName);
                result = sts > 0;
                var nlog = new LogRepository(DbPath);
                nlog.SaveLog(_context, LogType.Error, "Error in Is Reader Oppened code:" + sts + " bool: " + result);

            }
            catch (Exception ex)
            {
                var nlog = new LogRepository(DbPath);
                nlog.SaveLog(_context, LogType.Error, "Error in IsReaderOppenedByState ", ex);
            }
            return result;
        }


        /// <summary>
        /// Returns null when no card is connected, when TransmitJson returns empty text, or when
        /// the decoded Response is empty. Otherwise the length defaults to the number of decoded
        /// bytes: a 14-byte Response gives length 14 unless the caller passes one.
        /// </summary>
        public ReadingResponseModel Transmit(byte[] readingCode, int? length = null)
        {
            ReadingResponseModel result = null;
            try
            {
                if (IsCardConnected)
                {
                    Com.Qualanex.Gurelorribexlib.SCardWraper scw = new Com.Qualanex.Gurelorribexlib.SCardWraper();
                    var buffer = scw.TransmitJson(_SmartCard, readingCode, readingCode.Length);
                    if (!string.IsNullOrEmpty(buffer))
                    {
                        var bufferWithLog = JsonConvert.DeserializeObject<BufferWithLog>(buffer);
                        // Each access of ResponseBytes decodes the Base64 text again.
                        if (bufferWithLog != null && bufferWithLog.ResponseBytes != null && bufferWithLog.ResponseBytes.Length > 0)
                        {
                            int l = length == null ? bufferWithLog.ResponseBytes.Length : length.Value;
                            result = new ReadingResponseModel(bufferWithLog.ResponseBytes, l);
                        }
                    }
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
