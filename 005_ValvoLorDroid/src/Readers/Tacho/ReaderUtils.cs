/*
 * Downloads data from a tachograph over an already-connected Bluetooth socket, through either a
 * Digiblue adapter or a Bluetooth key. The constructor stores the device and download range in
 * static fields and starts a Java thread. That thread reads the socket, reassembles frames and
 * hands each payload to DataReceived. Read() runs on the caller's thread: it sends each request,
 * then blocks in Monitor.Wait on _ReadingState.SyncToken until DataReceived, a cancel, a write
 * failure or the timeout wakes it. The steps are adapter setup, Connect, then for each transfer
 * code a download request, a transfer request with acknowledgements for multi-segment answers, and
 * a transfer exit. Payloads collect in TachoBuffer or CardBuffer, and overview records parsed
 * along the way supply activity date ranges and the output file name.
 */
using Android.Bluetooth;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using System.Linq;
using System.IO;
using System.Threading;
using MobileApi.Comun;
using Android.Runtime;
using MobileApi.Traducciones;
using Xamarin.Forms;
using System.Text;
using Android.OS;
using ValvoLor.Readers.Tacho;
using MobileApi.SqLite.Repository;
using ValvoLor.Readers;
using ValvoLor.Droid.Services;

namespace ValvoLor.Droid.Readers.Tacho
{
    /// <summary>
    /// Every field is static and shared with the nested reading thread, so a new instance
    /// overwrites the state any earlier instance was using; only one reading can run at a time.
    /// </summary>
    public class ReaderUtils
    {
        private const LogContext _context = LogContext.BluetoothConnection;

        /// <summary>
        /// Resolved again on every access, so each log write asks DBPathService for the path.
        /// </summary>
        private static string DbPath
        {
            get
            {
                return new DBPathService().GetDataBasePath();
            }
        }

        /// <summary>
        /// Runs on its own Java thread for one reading, blocking on the socket's input stream and
        /// turning raw chunks into complete responses; it also owns the output stream, so every
        /// write to the tachograph goes through it.
        /// </summary>
        private class ReadingThread : Java.Lang.Thread
        {
            private const LogContext _context = LogContext.ReadingThread;

            private string DbPath
            {
                get
                {
                    return new DBPathService().GetDataBasePath();
                }
            }

            /// <summary>
            /// Both streams are captured once in the constructor from the static _ConnectedDevice,
            /// so this thread must be created after ReaderUtils has set that field; if the socket
            /// throws, the error is logged and the streams stay null.
            /// </summary>
            private System.IO.Stream _InStream;
            private System.IO.Stream _OutStream;

            /// <summary>
            /// Carries the bytes of an incomplete response between reads in TempBuffer, plus the
            /// ContiniueReading and SaveBuffer flags that DecodeResponse sets to tell Run whether
            /// to keep or drop those bytes.
            /// </summary>
            private ReadingThreadState _ReadingThreadState;

            public ReadingThread()
            {
                _ReadingThreadState = new ReadingThreadState();

                try
                {
                    _InStream = _ConnectedDevice.Socket.InputStream;
                    _OutStream = _ConnectedDevice.Socket.OutputStream;

                }
                catch (Exception e)
                {
                    new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ReadingThread", e);
                }
            }

            public override void Run()
            {
                byte[] buffer = new byte[1024];

                // Cancel closes the socket, which makes the blocked Read throw; Canceled is
                // already set by then, so the catch ends the loop without reporting a lost
                // connection.
                while (!_ReadingState.Canceled)
                {
                    try
                    {
                        // A fresh array per read, of which only the first 'bytes' entries are
                        // used.
                        buffer = new byte[1024];
                        var bytes = _InStream.Read(buffer);

                        // Leftover bytes from the previous read go first, so a response split
                        // across two reads is decoded as one frame; for example, 3 stored bytes
                        // plus 5 new ones give an 8-byte candidate frame.
                        CustomBuffer newBuffer = new CustomBuffer();
                        newBuffer.Write(_ReadingThreadState.TempBuffer.GetBytes());
                        _ReadingThreadState.TempBuffer = new CustomBuffer();
                        newBuffer.Write(buffer, 0, bytes);

                        // During adapter setup the replies are not tachograph frames, so decoding
                        // is bypassed.
                        if (!_ReadingState.DigibluComunication)
                        {
                            var respuesta = DecodeResponse(newBuffer.GetBytes());
                            // ContiniueReading false means DecodeResponse found a complete frame;
                            // its payload goes to DataReceived, which wakes the waiting step.
                            if (!_ReadingThreadState.ContiniueReading)
                            {
                                DataReceived(respuesta);
                            }
                            else
                            {
                                // An incomplete frame is kept and prefixed to the next read. When
                                // DecodeResponse has just discarded a frame, SaveBuffer is false,
                                // so those bytes are not kept and saving is re-enabled for the
                                // next read.
                                if (_ReadingThreadState.SaveBuffer)
                                {
                                    _ReadingThreadState.TempBuffer.Write(newBuffer.GetBytes());
                                }
                                else
                                {
                                    _ReadingThreadState.SaveBuffer = true;
                                }

                            }
                        }
                        else
                        {
                            // Adapter replies are handled in 5-byte units. Chunks of other lengths
                            // accumulate through TempBuffer, so a reply arriving as 2 then 3 bytes
                            // is passed on as one 5-byte array after the second read.
                            if (newBuffer.GetBytes().Length != 5)
                            {
                                _ReadingThreadState.TempBuffer.Write(newBuffer.GetBytes());
                            }
                            else
                            {
                                DataReceived(newBuffer.GetBytes());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any read failure ends the thread; it is reported as a lost connection
                        // only when the reading was not cancelled on purpose.
                        new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in Run", ex);
                        if (!_ReadingState.Canceled)
                            ConnectionLost();
                        break;
                    }
                }
            }

            /// <summary>
            /// Validates one frame and returns its payload. When more bytes are needed, or the
            /// frame is to be ignored, it returns null with ContiniueReading set, and Run then
            /// keeps or drops the bytes.
            /// </summary>
            private byte[] DecodeResponse(byte[] response)
            {
                // Fewer than 4 bytes cannot hold a header plus payload, so wait for more.
                if (response.Length < 4)
                {
                    _ReadingThreadState.ContiniueReading = true;
                    return null;
                }

                _ReadingThreadState.ContiniueReading = false;

                // The top two bits of byte 0 select the header check: for 0x80 and 0xC0, bytes 1
                // and 2 must be F0 then EE, the reverse of the order GenerateCommand writes them.
                // Decoding continues after CancelReading, so the payload can still reach
                // DataReceived.
                switch (response[0] & 0xC0)
                {
                    case 0:
                        break;
                    case 0x80:
                    case 0xC0:
                        if (response[1] != 0xF0 || response[2] != 0xEE)
                        {
                            CancelReading(String.Format(Translations.error_reading_tacho_f, GetNameOfCurrentTrtp()) + ", " + Translations.response_header_invalid);
                        }
                        break;
                    // Only the 0x40 pattern gets here; such a frame may not exceed 4 bytes.
                    default:
                        if (response.Length > 4)
                        {
                            CancelReading(String.Format(Translations.error_reading_tacho_f, GetNameOfCurrentTrtp()) + ", " + Translations.response_header_invalid);
                        }
                        break;
                }

                // The low six bits give the payload length. When they are zero, the length is in
                // byte 3 and the payload starts at byte 4. Example: 0x80 with byte 3 = 3 gives an
                // 8-byte frame (4 header, 3 payload, 1 checksum), while 0x83 gives a 7-byte frame
                // with the payload at bytes 3 to 5.
                int index = 3;

                int length = (response[0] & 0x3F);
                if (length == 0)
                {
                    length = BytesOperationUtils.ByteToInt(response[index]);
                    index++;
                }

                // A length mismatch is treated as a partial frame, so the bytes are kept and the
                // next read is appended to them.
                if (length != response.Length - (index + 1))
                {
                    _ReadingThreadState.ContiniueReading = true;
                    return null;
                }

                // The checksum byte sits right after the payload, at index + length. A mismatch
                // cancels the reading, but the payload is still returned.
                if (!BytesOperationUtils.VerifyCrc(response, index + length))
                {
                    CancelReading(String.Format(Translations.error_reading_tacho_f, GetNameOfCurrentTrtp()) + ", " + Translations.crc_not_correct);
                }

                // A payload starting with 0x7F whose third byte is 0x78 is dropped. DataReceived
                // is not called, so the waiting step keeps waiting, and SaveBuffer false stops Run
                // from storing these bytes.
                if (response[index] == 0x7F && response[index + 2] == 0x78)
                {
                    _ReadingThreadState.ContiniueReading = true;
                    _ReadingThreadState.SaveBuffer = false;
                    return null;
                }

                _ReadingThreadState.ContiniueReading = false;
                CustomBuffer newBuffer = new CustomBuffer();
                // Header and checksum are stripped, so DataReceived sees the reply SID at index 0.
                newBuffer.Write(response, index, length);
                return newBuffer.GetBytes();
            }

            /// <summary>
            /// During G2V2 activity downloads the stream is flushed first. A failed write marks the
            /// connection lost, closes the socket and wakes the waiter, so Read does not sit out
            /// the full timeout; the exception itself is only logged.
            /// </summary>
            public void Write(byte[] buffer)
            {
                try
                {
                    if (_ReadingState.CurrentTrtp == TrtpCodes_G2V2.ACTIVITIES)
                    {
                        _OutStream.Flush();
                    }

                    _OutStream.Write(buffer);
                }
                catch (Exception e)
                {
                    _ReadingState.ConnectionLost = true;
                    CloseAllConecctions();
                    ContiniueReading();

                    new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in Write", e);
                }
            }

            /// <summary>
            /// Used on cancel, on a lost connection and at the end of Read. Closing the streams
            /// unblocks Run; the pulse then wakes any thread waiting on SyncToken.
            /// </summary>
            public void Cancel()
            {
                try
                {
                    CloseAllConecctions();
                    ContiniueReading();
                }
                catch (Exception e)
                {
                    new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in Cancel", e);
                }
            }

            /// <summary>
            /// Each close has its own try, so a failure on one stream still lets the other stream
            /// and the socket close; errors are ignored.
            /// </summary>
            private void CloseAllConecctions()
            {
                try
                {
                    _ConnectedDevice.Socket.InputStream.Close();
                    _InStream.Close();
                }
                catch (Exception e)
                {

                }

                try
                {
                    _ConnectedDevice.Socket.OutputStream.Close();
                    _OutStream.Close();
                }
                catch (Exception e)
                {

                }

                try
                {
                    _ConnectedDevice.Socket.Close();
                }
                catch (Exception e)
                {

                }
            }
        }

        /// <summary>
        /// Set by the constructor; read by ReadingThread's constructor for the socket and by
        /// DataReceived to tell adapter types apart.
        /// </summary>
        private static ConnectedDevice _ConnectedDevice;

        /// <summary>
        /// Shared by the caller thread and the reading thread. SyncToken is the monitor both use.
        /// The object also holds the current step and transfer code, the segment counter, the
        /// cancel and lost flags, and the output buffers.
        /// </summary>
        private static ReadingState _ReadingState;

        /// <summary>
        /// Null until CheckForExtraData parses an overview; the GetOverview methods use null to
        /// request it only once per reading, and the activity ranges and vehicle file name read it.
        /// </summary>
        private static VehicleOverviewData _VehicleOverviewData;
        private static CardOverviewData _CardOvierViewData;

        private static ReadingThread _ReadingThread;
        /// <summary>
        /// Replaced at the start of Read, by ConnectionLost and on success; CancelReading writes
        /// its message into whichever instance is current at that moment.
        /// </summary>
        private static TachoReadingResult _Result;

        /// <summary>
        /// Order matters: device and state must be set before the ReadingThread is built, because
        /// its constructor reads the socket from _ConnectedDevice. The thread starts listening at
        /// once.
        /// </summary>
        public ReaderUtils(ConnectedDevice connectedDevice, DownloadRange downloadRange)
        {
            _ConnectedDevice = connectedDevice;
            _ReadingState = new ReadingState(downloadRange);
            _VehicleOverviewData = null;
            _CardOvierViewData = null;

            // Timeout in milliseconds for every Monitor.Wait: 30 s for G2V2 tachographs, 15 s
            // otherwise.
            wait = (downloadRange.IsG2 == TachoType.G2V2) ? 30000 : 15000;

            _ReadingThread = new ReadingThread();
            _ReadingThread.Start();
        }

        /// <summary>
        /// Runs the whole download on the calling thread and blocks until it ends. The lock is held
        /// throughout and is released only inside Monitor.Wait, which lets DataReceived on the
        /// reading thread take the lock and wake the next step.
        /// </summary>
        public TachoReadingResult Read()
        {
            _Result = new TachoReadingResult();

            try
            {
                lock (_ReadingState.SyncToken)
                {
                    NotifyProgress(Translations.connecting);

                    // Fixed one-second pauses surround the adapter setup.
                    Task.Delay(1000).Wait();

                    if (_ConnectedDevice.BluetothType == TachoReaderType.Digiblue)
                    {
                        SetDigiblu();
                    }
                    else
                    {
                        SetBluetoothKey();
                    }

                    Task.Delay(1000).Wait();
                    Connect();

                    // A card-only range uses just the card download code whatever the generation;
                    // otherwise the list depends on the generation. A TachoType that GetTrtps does
                    // not cover gives null, and the foreach then throws into the catch below.
                    var trtps = GetTrtps(_ReadingState.DownloadRange.IsG2, _ReadingState.DownloadRange.Range == ActivitiesDownloadRangeEnum.Card);

                    foreach (var trtp in trtps)
                    {
                        // Checked only between codes; a step already running still goes through
                        // its remaining waits.
                        if (_ReadingState.Canceled || _ReadingState.ConnectionLost)
                            break;

                        Task.Delay(1000).Wait();

                        // Activity codes need the overview first, because their date range comes
                        // from it. Several other codes also fetch it, and the GetOverview methods
                        // do nothing once it exists. Codes with empty cases are skipped.
                        switch (trtp)
                        {
                            case 0x07:
                            case 0x08:
                            case 0x09:
                            case 0x0A:
                            case 0x0B:
                            case 0x0C:
                            case 0x0D:
                            case 0x0E:
                            case 0x0F:
                            case 0x10:
                            case 0x34:
                                break;
                            case TrtpCodes.OVERVIEW:
                                GetOverview();
                                break;
                            case TrtpCodes.ACTIVITIES:
                                GetOverview();
                                GetActivities();
                                break;
                            case 0x03:
                            case 0x04:
                            case 0x05:
                            case 0x11:
                            case 0x12:
                            case 0x13:
                            case 0x14:
                            case 0x15:
                            case 0x16:
                                GetOverview();
                                GetTrtp(trtp, ReadingActivityEnum.TrtpDownload);
                                break;
                            case TrtpCodes.CARD_DOWNLOAD:
                                GetTrtp(trtp, ReadingActivityEnum.TrtpDownload);
                                break;
                            case TrtpCodes_G2.OVERVIEW:
                                GetTrtp(trtp, ReadingActivityEnum.TrtpDownload);
                                break;
                            // In the G2 list this code follows the overview, so
                            // ReadNationNumeric_G2 merges into the overview already read, and
                            // GetOverview_G2 then finds it set and does nothing.
                            case TrtpCodes_G2.TECHNICAL_DATA:
                                GetTrtp(trtp, ReadingActivityEnum.TrtpDownload);
                                GetOverview_G2();
                                break;
                            case TrtpCodes_G2.ACTIVITIES:
                                GetOverview_G2();
                                GetActivities_G2();
                                break;
                            case 0x23:
                            case 0x24:
                            case 0x26:
                                GetTrtp(trtp, ReadingActivityEnum.TrtpDownload);
                                break;
                            case 0x31:
                                GetTrtp(trtp, ReadingActivityEnum.TrtpDownload);
                                break;
                            case TrtpCodes_G2V2.ACTIVITIES:
                                GetOverview_G2V2();
                                GetActivities_G2V2();
                                break;
                            case 0x33:
                                GetTrtp(trtp, ReadingActivityEnum.TrtpDownload);
                                break;
                            // 0x35 is merged into the G2V2 overview by CheckForExtraData, so the
                            // overview is fetched first if it is still missing.
                            case 0x35:
                                GetOverview_G2V2();
                                GetTrtp(trtp, ReadingActivityEnum.TrtpDownload);
                                break;
                        }
                    }
                }

                // Card data takes precedence over vehicle data in the result. The file name comes
                // from the overview parsed during the transfer, and the third constructor argument
                // is false for card data and true for vehicle data.
                var tachoData = _ReadingState.TachoBuffer.GetBytes();

                var cardData = _ReadingState.CardBuffer.GetBytes();

                var fileName = "";

                var fielNameCard = "";

                // If nothing failed and both buffers are empty, the empty result created at the
                // start is returned.
                if (_ReadingState.Canceled || _ReadingState.ConnectionLost)
                {
                    _Result.Succes = false;
                }
                else if (cardData.Length != 0)
                {
                    fielNameCard = _CardOvierViewData.getDriverFileName_Final(_ReadingState.DownloadRange.IsG2);
                    _Result = new TachoReadingResult(fielNameCard, cardData, false);
                }
                else if (tachoData.Length != 0)
                {
                    fileName = _VehicleOverviewData.GetVehicleFileName_Final(_ReadingState.DownloadRange.IsG2);
                    _Result = new TachoReadingResult(fileName, tachoData, true);
                }
            }
            catch (Exception e)
            {                
                // Any exception, such as missing overview data or an unset date in the download
                // range, cancels with the exception text as the error message.
                CancelReading(e.Message);
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in Read", e);
            }

            // Always reached: marks the reading finished and closes the socket so the reading
            // thread exits.
            _ReadingState.Canceled = true;
            if (_ReadingThread != null)
                _ReadingThread.Cancel();

            return _Result;
        }

        /// <summary>
        /// Requests the G1 overview only if none has been parsed yet in this reading.
        /// </summary>
        private void GetOverview()
        {
            if (_VehicleOverviewData == null)
                GetTrtp(TrtpCodes.OVERVIEW, ReadingActivityEnum.Overview);
        }
        private void GetOverview_G2()
        {
            if (_VehicleOverviewData == null)
                GetTrtp(TrtpCodes_G2.OVERVIEW, ReadingActivityEnum.Overview);
        }
        /// <summary>
        /// The G2V2 overview uses code 0x31, which CheckForExtraData parses with the G2V2 parser.
        /// </summary>
        private void GetOverview_G2V2()
        {
            if (_VehicleOverviewData == null)
                GetTrtp(0x31, ReadingActivityEnum.Overview);
        }

        private int wait;

        /// <summary>
        /// Takes a Digiblue adapter through its command mode: enter, test, apply the VU settings,
        /// exit. DigibluComunication makes Run pass raw 5-byte replies instead of decoding frames.
        /// Each step's activity tells DataReceived which reply to expect, and a wrong reply
        /// cancels. The enter command has no wait, and a two-second delay precedes each wait.
        /// </summary>
        private void SetDigiblu()
        {
            try
            {
                lock (_ReadingState.SyncToken)
                {
                    _ReadingState.DigibluComunication = true;

                    Write(DigiBlueCodes.ENTER_CMD_MODE);
                    Task.Delay(2000).Wait();
                    _ReadingState.CurrentReadingActivity = ReadingActivityEnum.Digiblu_test;
                    Write(DigiBlueCodes.TEST);
                    Task.Delay(2000).Wait();
                    Monitor.Wait(_ReadingState.SyncToken, wait);

                    _ReadingState.CurrentReadingActivity = ReadingActivityEnum.Digiblu_set_vu;
                    Write(DigiBlueCodes.SET_VU_SETTINGS);
                    Task.Delay(2000).Wait();
                    Monitor.Wait(_ReadingState.SyncToken, wait);

                    _ReadingState.CurrentReadingActivity = ReadingActivityEnum.Digiblu_exit_cmd_mode;
                    Write(DigiBlueCodes.EXIT_CMD_MODE);
                    Task.Delay(2000).Wait();
                    Monitor.Wait(_ReadingState.SyncToken, wait);

                    _ReadingState.DigibluComunication = false;
                }
            }
            catch (Exception e)
            {
                CancelReading();
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Set Digiblu", e);
            }
        }

        /// <summary>
        /// Same pattern for a Bluetooth key, with only enter and exit. DataReceived accepts replies
        /// containing CMD and END respectively. There are no fixed delays here, only the waits.
        /// </summary>
        private void SetBluetoothKey()
        {
            try
            {
                lock (_ReadingState.SyncToken)
                {
                    _ReadingState.DigibluComunication = true;

                    _ReadingState.CurrentReadingActivity = ReadingActivityEnum.Digiblu_test;
                    Write(BluetoothKeyCodes.ENTER_CMD_MODE);
                    Monitor.Wait(_ReadingState.SyncToken, wait);

                    _ReadingState.CurrentReadingActivity = ReadingActivityEnum.Digiblu_exit_cmd_mode;
                    Write(BluetoothKeyCodes.EXIT_CMD_MODE);
                    Monitor.Wait(_ReadingState.SyncToken, wait);

                    _ReadingState.DigibluComunication = false;
                }
            }
            catch (Exception e)
            {
                CancelReading();
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Set Digiblu", e);
            }
        }

        /// <summary>
        /// Resets the segment counter and records the code before the request, because DataReceived
        /// checks each reply header against CurrentTrtp and the counter.
        /// </summary>
        private void GetTrtp(byte trtp, ReadingActivityEnum activity)
        {
            _ReadingState.SequenceCounter = 1;
            _ReadingState.CurrentTrtp = trtp;
            Read(new byte[] { trtp }, activity);
        }

        /// <summary>
        /// Requests one day at a time from begin to end inclusive; each request is the activities
        /// code followed by the date bytes from GetDateNative. All takes the overview's
        /// downloadable span, SelectedDates the user's From/To, and SinceLastDownload runs from the
        /// last download date to now. Any other range leaves both ends at now, giving one request.
        /// A three-day span sends three requests; begin after end sends none.
        /// </summary>
        private void GetActivities()
        {
            _ReadingState.CurrentTrtp = TrtpCodes.ACTIVITIES;

            var begin = DateTime.Now;
            var end = DateTime.Now;

            if (_ReadingState.DownloadRange.Range == ActivitiesDownloadRangeEnum.All)
            {
                begin = _VehicleOverviewData.MinActivityDownloadableDate;
                end = _VehicleOverviewData.MaxActivityDownloadableDate;
            }
            if (_ReadingState.DownloadRange.Range == ActivitiesDownloadRangeEnum.SelectedDates)
            {
                begin = _ReadingState.DownloadRange.From.Value;
                end = _ReadingState.DownloadRange.To.Value;
            }
            else if (_ReadingState.DownloadRange.Range == ActivitiesDownloadRangeEnum.SinceLastDownload)
            {
                begin = _VehicleOverviewData.LastActivityDownloadDate;
                end = DateTime.Now;
            }
            
            // Recorded on the overview before the loop, so they hold the requested span even if a
            // day fails.
            _VehicleOverviewData.DownloadedActivitiesBegin = begin;
            _VehicleOverviewData.DownloadedActivitesEnd = end;

            for (var date = begin; date <= end; date = date.AddDays(1))
            {
                NotifyProgress(String.Format(Translations.reading_activity_day_f, date.ToString("dd/MM/yyyy")));

                CustomBuffer downloadRange = new CustomBuffer();
                downloadRange.Write(TrtpCodes.ACTIVITIES);
                downloadRange.Write(BytesOperationUtils.GetDateNative(date));

                var download = downloadRange.GetBytes();

                Read(download, ReadingActivityEnum.TrtpDownload);
            }
        }
        /// <summary>
        /// Same as GetActivities, but with the G2 activities code in CurrentTrtp and in each
        /// request.
        /// </summary>
        private void GetActivities_G2()
        {
            _ReadingState.CurrentTrtp = TrtpCodes_G2.ACTIVITIES;

            var begin = DateTime.Now;
            var end = DateTime.Now;

            if (_ReadingState.DownloadRange.Range == ActivitiesDownloadRangeEnum.All)
            {
                begin = _VehicleOverviewData.MinActivityDownloadableDate;
                end = _VehicleOverviewData.MaxActivityDownloadableDate;
            }
            if (_ReadingState.DownloadRange.Range == ActivitiesDownloadRangeEnum.SelectedDates)
            {
                begin = _ReadingState.DownloadRange.From.Value;
                end = _ReadingState.DownloadRange.To.Value;
            }
            else if (_ReadingState.DownloadRange.Range == ActivitiesDownloadRangeEnum.SinceLastDownload)
            {
                begin = _VehicleOverviewData.LastActivityDownloadDate;
                end = DateTime.Now;
            }

            _VehicleOverviewData.DownloadedActivitiesBegin = begin;
            _VehicleOverviewData.DownloadedActivitesEnd = end;

            for (var date = begin; date <= end; date = date.AddDays(1))
            {
                NotifyProgress(String.Format(Translations.reading_activity_day_f, date.ToString("dd/MM/yyyy")));

                CustomBuffer downloadRange = new CustomBuffer();
                downloadRange.Write(TrtpCodes_G2.ACTIVITIES);
                downloadRange.Write(BytesOperationUtils.GetDateNative(date));

                var download = downloadRange.GetBytes();

                Read(download, ReadingActivityEnum.TrtpDownload);
            }
        }
        /// <summary>
        /// Same as GetActivities with the G2V2 activities code; while this code is current,
        /// ReadingThread.Write flushes before each write.
        /// </summary>
        private void GetActivities_G2V2()
        {
            _ReadingState.CurrentTrtp = TrtpCodes_G2V2.ACTIVITIES;

            var begin = DateTime.Now;
            var end = DateTime.Now;

            if (_ReadingState.DownloadRange.Range == ActivitiesDownloadRangeEnum.All)
            {
                begin = _VehicleOverviewData.MinActivityDownloadableDate;
                end = _VehicleOverviewData.MaxActivityDownloadableDate;
            }
            if (_ReadingState.DownloadRange.Range == ActivitiesDownloadRangeEnum.SelectedDates)
            {
                begin = _ReadingState.DownloadRange.From.Value;
                end = _ReadingState.DownloadRange.To.Value;
            }
            else if (_ReadingState.DownloadRange.Range == ActivitiesDownloadRangeEnum.SinceLastDownload)
            {
                begin = _VehicleOverviewData.LastActivityDownloadDate;
                end = DateTime.Now;
            }

            _VehicleOverviewData.DownloadedActivitiesBegin = begin;
            _VehicleOverviewData.DownloadedActivitesEnd = end;

            for (var date = begin; date <= end; date = date.AddDays(1))
            {
                NotifyProgress(String.Format(Translations.reading_activity_day_f, date.ToString("dd/MM/yyyy")));

                CustomBuffer downloadRange = new CustomBuffer();
                downloadRange.Write(TrtpCodes_G2V2.ACTIVITIES);
                downloadRange.Write(BytesOperationUtils.GetDateNative(date));

                var download = downloadRange.GetBytes();

                Read(download, ReadingActivityEnum.TrtpDownload);
            }
        }

        /// <summary>
        /// One complete transfer: download request, transfer request, one acknowledgement per
        /// segment while a multi-segment answer is in progress, then transfer exit. DataReceived
        /// moves SequenceCounter: it stays 1 for a single-frame answer, rises with each full
        /// segment, and returns to 1 on the last segment, which ends the loop. Nested locks on
        /// SyncToken are allowed because Monitor is reentrant, and Monitor.Wait releases every
        /// level while waiting.
        /// </summary>
        private void Read(byte[] data, ReadingActivityEnum activity)
        {
            try
            {
                lock (_ReadingState.SyncToken)
                {
                    RequestDownload();

                    // Activity downloads report progress per day in the GetActivities methods
                    // instead.
                    if (_ReadingState.CurrentTrtp != TrtpCodes.ACTIVITIES
                        && _ReadingState.CurrentTrtp != TrtpCodes_G2.ACTIVITIES
                        && _ReadingState.CurrentTrtp != TrtpCodes_G2V2.ACTIVITIES)
                    {
                        NotifyProgress(String.Format(Translations.reading_data_f, GetNameOfCurrentTrtp()));
                    }
                    
                    _ReadingState.CurrentReadingActivity = activity;
                    var command = GenerateCommand(Sids.TransferDataRequest, data);
                    Write(command);
                    // Returns on a pulse or after 'wait' ms. Its result is not checked, so the
                    // loop condition alone decides what follows.
                    Monitor.Wait(_ReadingState.SyncToken, wait);
                    int hola = 1;
                    // hola drives the progress suffix: it cycles 1, 2, 3, 1, so the suffix shows
                    // two spaces, then '. ', then '..' in turn.
                    while (_ReadingState.SequenceCounter != 1 && !_ReadingState.Canceled && !_ReadingState.ConnectionLost)
                    {
                        _ReadingState.CurrentReadingActivity = ReadingActivityEnum.Acknowledge;

                        // The acknowledgement carries the transfer SID with 0x40 set and the
                        // counter as two bytes, high first; counter 258 is sent as 0x01 0x02.
                        byte[] seqSend = new byte[]
                        {
                            (byte)(0x40 | Sids.TransferDataRequest),
                            (byte)(_ReadingState.SequenceCounter >> 8),
                            (byte)(_ReadingState.SequenceCounter & 0xFF)
                        };
                        command = GenerateCommand(Sids.AcknowledgeSubMessage, seqSend);
                        Write(command);
                        Monitor.Wait(_ReadingState.SyncToken, wait);

                        if (_ReadingState.CurrentTrtp != TrtpCodes.ACTIVITIES
                        && _ReadingState.CurrentTrtp != TrtpCodes_G2.ACTIVITIES
                        && _ReadingState.CurrentTrtp != TrtpCodes_G2V2.ACTIVITIES)
                        {
                            NotifyProgress(String.Format(Translations.reading_data_f, GetNameOfCurrentTrtp()) + SpeedFedBack(hola));
                        }
                        if (hola == 3)
                            hola = 0;

                        hola++;
                    }

                    // Cleared after the transfer so the next one starts without leftover segments.
                    _ReadingState.TempTachoBuffer = new CustomBuffer();

                    ExitRequestDownload();
                }
            }
            catch (Exception e)
            {
                CancelReading();
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Set Digiblu", e);
            }
        }

        /// <summary>
        /// Always two characters, so the progress text keeps its length while it animates.
        /// </summary>
        private String SpeedFedBack(int i)
        {
            if (i == 1)
                return "  ";
            if (i == 2)
                return ". ";
            return "..";
        }

        /// <summary>
        /// Sends the upload request built from DOWNLOAD_REQUES_TEMPLATE and waits; DataReceived
        /// checks the reply under Request_download. ok is true whenever the wait completes without
        /// an exception, whether or not the reply was accepted, and Read ignores the result.
        /// </summary>
        private bool RequestDownload()
        {
            bool ok = false;

            try
            {
                lock (_ReadingState.SyncToken)
                {
                    _ReadingState.CurrentReadingActivity = ReadingActivityEnum.Request_download;

                    var command = GenerateCommand(Sids.RequestUpload, TachoReadingCodes.DOWNLOAD_REQUES_TEMPLATE);

                    Write(command);
                    Monitor.Wait(_ReadingState.SyncToken, wait);

                    ok = true;
                }
            }
            catch (Exception e)
            {
                CancelReading();
                ok = false;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in RequestDownload", e);
            }

            return ok;
        }

        /// <summary>
        /// Ends a transfer with the data-free form of GenerateCommand. DataReceived makes no check
        /// for Request_download_exit, but any reply still wakes the wait.
        /// </summary>
        private bool ExitRequestDownload()
        {
            bool ok = false;

            try
            {
                lock (_ReadingState.SyncToken)
                {
                    _ReadingState.CurrentReadingActivity = ReadingActivityEnum.Request_download_exit;

                    var command = GenerateCommand(Sids.RequestTransferExit);
                    Write(command);
                    Monitor.Wait(_ReadingState.SyncToken, wait);

                    ok = true;
                }
            }
            catch (Exception e)
            {
                CancelReading();
                ok = false;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ExitRequestDownload", e);
            }

            return ok;
        }


        /// <summary>
        /// Starts communication with a fixed packet sent as is, then opens a diagnostic session.
        /// DataReceived checks each reply and cancels on a mismatch. The return value only reports
        /// that no exception occurred, and Read does not use it.
        /// </summary>
        private bool Connect()
        {
            bool ok = false;

            try
            {
                lock (_ReadingState.SyncToken)
                {
                    _ReadingState.CurrentReadingActivity = ReadingActivityEnum.Tacho_starting_packet;
                    Task.Delay(100).Wait();
                    Write(TachoReadingCodes.START_COM_PACKET);
                    Monitor.Wait(_ReadingState.SyncToken, wait);

                    var command = GenerateCommand(Sids.StartDiagnosticSessionRequest, new byte[] { TachoReadingCodes.START_DIAGNOSTIC_SESSION_EXT });

                    _ReadingState.CurrentReadingActivity = ReadingActivityEnum.Tacho_diagnostic_command;
                    Task.Delay(100).Wait();
                    Write(command);
                    Monitor.Wait(_ReadingState.SyncToken, wait);

                    ok = true;
                }
            }
            catch (Exception e)
            {
                CancelReading();
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in Connect", e);
            }

            return ok;
        }

        /// <summary>
        /// Builds a command with no data, six bytes in all: the three fixed header bytes, a length
        /// of 1 (the SID alone), the SID, and a checksum over the first five bytes placed in byte
        /// 5.
        /// </summary>
        private byte[] GenerateCommand(byte sid)
        {
            CustomBuffer buffer = new CustomBuffer();
            buffer.Write((byte)0x80);
            buffer.Write((byte)0xEE);
            buffer.Write((byte)0xF0);
            buffer.Write((byte)0x01);
            buffer.Write(sid);
            buffer.Write((byte)0x00);

            var bytes = buffer.GetBytes();
            bytes[5] = BytesOperationUtils.GetCrc(bytes, 5);

            return bytes;
        }

        /// <summary>
        /// Same layout with data: the length byte counts the SID plus the data. One data byte
        /// therefore gives length 2 and a 7-byte command with its checksum at index 6. Returns null
        /// if building fails, for example when wdata is null.
        /// </summary>
        private byte[] GenerateCommand(byte sid, byte[] wdata)
        {
            try
            {
                var buffer = new Java.IO.ByteArrayOutputStream(wdata.Length + 6);

                buffer.Write(0x80);
                buffer.Write(0xEE);
                buffer.Write(0xF0);
                buffer.Write((byte)(wdata.Length + 1));
                buffer.Write(sid);
                buffer.Write(wdata);
                buffer.Write(0x00);
                var bytes = buffer.ToByteArray();
                bytes[wdata.Length + 5] = BytesOperationUtils.GetCrc(bytes, wdata.Length + 5);
                return bytes;

            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GenerateCommand", e);
            }
            return null;


        }

        /// <summary>
        /// Sent through the service's static handler with this instance as sender; with no handler
        /// set, the message is dropped.
        /// </summary>
        private void NotifyProgress(string message)
        {
            if (TachoReaderService.TachoHandler != null)
                TachoReaderService.TachoHandler(this, new TachoHandlerModel(TachoHandlerType.SendProgress, message));
        }

        /// <summary>
        /// Static so the reading thread's error messages can name the code being downloaded.
        /// </summary>
        public static string GetNameOfCurrentTrtp()
        {
            return TachoReadingHelper.GetNameOfCurrentTrtp(_ReadingState.CurrentTrtp);
        }

        /// <summary>
        /// True when byte 0 equals expectedSid and the next expectedData.Length bytes match. For
        /// expectedData {trtp, 0x00, 0x02}, bytes 1 to 3 are compared. A response shorter than
        /// expectedData.Length + 1 fails.
        /// </summary>
        private static bool VerifyHeder(byte[] response, byte expectedSid, byte[] expectedData)
        {
            if (response[0] == expectedSid && response.Length >= (expectedData.Length + 1))
            {
                for (int i = 0; i < expectedData.Length; i++)
                {
                    if (response[i + 1] != expectedData[i])
                        return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Called on the reading thread with each payload; CurrentReadingActivity, set by the step
        /// waiting on the caller thread, decides how the payload is checked. Every path ends in
        /// ContiniueReading, so the waiting step resumes even after a cancel.
        /// </summary>
        public static void DataReceived(byte[] data)
        {
            switch (_ReadingState.CurrentReadingActivity)
            {
                case ReadingActivityEnum.Digiblu_test:

                    if (_ConnectedDevice.BluetothType == TachoReaderType.Digiblue)
                    {

                        if (!BytesOperationUtils.CompareByteArrays(data, DigiBlueCodes.OK_MESSAGE))
                        {
                            CancelReading(Translations.error_configuring_digiblu);
                        }
                    }

                    else if (_ConnectedDevice.BluetothType == TachoReaderType.BluetoothKey)
                    {

                        // Bluetooth key replies are read as text; any reply containing CMD is
                        // accepted.
                        string response = System.Text.Encoding.UTF8.GetString(data);

                        if (!response.Contains("CMD"))

                            CancelReading(Translations.error_configuring_digiblu);
                    }

                    break;

                case ReadingActivityEnum.Digiblu_set_vu:
                    if (!BytesOperationUtils.CompareByteArrays(data, DigiBlueCodes.OK_MESSAGE))
                    {
                        CancelReading(Translations.error_configuring_digiblu);
                    }
                    break;

                case ReadingActivityEnum.Digiblu_exit_cmd_mode:

                    if (_ConnectedDevice.BluetothType == TachoReaderType.Digiblue)
                    {

                        if (!BytesOperationUtils.CompareByteArrays(data, DigiBlueCodes.OK_MESSAGE))
                        {
                            CancelReading(Translations.error_configuring_digiblu);
                        }
                    }
                    else if (_ConnectedDevice.BluetothType == TachoReaderType.BluetoothKey)
                    {

                        string response = System.Text.Encoding.UTF8.GetString(data);

                        if (!response.Contains("END"))

                            CancelReading(Translations.error_configuring_digiblu);
                    }
                    break;

                case ReadingActivityEnum.Tacho_starting_packet:
                    // The reply SID is the request SID with 0x40 set, followed by the expected
                    // bytes exactly as given.
                    if (!VerifyHeder(data, 0x40 | Sids.StartCommunicationRequest, new byte[] { 0xEA, 0x8F }))
                    {
                        CancelReading(Translations.error_configuring_tacho);
                    }
                    break;

                case ReadingActivityEnum.Tacho_diagnostic_command:
                    if (!VerifyHeder(data, 0x40 | Sids.StartDiagnosticSessionRequest, new byte[] { 0x81 }))
                    {
                        CancelReading(Translations.error_tacho_diagnostic);
                    }
                    break;

                case ReadingActivityEnum.Request_download:
                    if (!VerifyHeder(data, 0x40 | Sids.RequestUpload, new byte[] { 0x00, 0xFF }))
                    {
                        CancelReading("Download request failed.");
                    }
                    break;

                case ReadingActivityEnum.Overview:
                case ReadingActivityEnum.Acknowledge:
                case ReadingActivityEnum.TrtpDownload:

                    // For activity days, a third byte equal to one of these return codes means the
                    // day yields no data. A warning is logged and the payload is skipped, leaving
                    // SequenceCounter at 1, so Read sends no acknowledgement.
                    if (_ReadingState.CurrentTrtp == TrtpCodes.ACTIVITIES || _ReadingState.CurrentTrtp == TrtpCodes_G2.ACTIVITIES || _ReadingState.CurrentTrtp == TrtpCodes_G2V2.ACTIVITIES)
                    {
                        if (data[2] == TachoReadingCodes.TACHO_NODE_RETURN_CODE_NOT_AVAILABLE
                            || data[2] == TachoReadingCodes.TACHO_NODE_RETURN_CODE_OTPOR)
                        {
                            if (data[2] == TachoReadingCodes.TACHO_NODE_RETURN_CODE_NOT_AVAILABLE)
                                LogWarning(String.Format(Translations.warning_tacho_node_data_not_avaliable_f, GetNameOfCurrentTrtp()));
                            else
                                LogWarning(String.Format(Translations.warning_tacho_node_data_out_of_range_f, GetNameOfCurrentTrtp()));
                            break;
                        }
                    }

                    // First frame of a transfer: its header must be the reply SID plus the current
                    // code, and its first two bytes start TempTachoBuffer. A failed check cancels,
                    // but processing continues.
                    if (_ReadingState.SequenceCounter == 1)
                    {
                        if (!VerifyHeder(data, 0x40 | Sids.TransferDataRequest, new byte[] { _ReadingState.CurrentTrtp }))
                        {
                            CancelReading(String.Format(Translations.error_reading_tacho_f, GetNameOfCurrentTrtp()));
                        }

                        _ReadingState.TempTachoBuffer = new CustomBuffer();
                        _ReadingState.TempTachoBuffer.Write(data, 0, 2);
                    }

                    // A 255-byte payload, the most a one-byte length can express, is a non-final
                    // segment. Its header must also carry the 16-bit counter; the bytes after the
                    // 4-byte header are appended, and the counter rises, which keeps Read
                    // acknowledging.
                    if (data.Length == 255)
                    {
                        if (!VerifyHeder(data, 0x40 | Sids.TransferDataRequest, new byte[] {
                            _ReadingState.CurrentTrtp,
                            (byte)(_ReadingState.SequenceCounter >> 8),
                            (byte)(_ReadingState.SequenceCounter  & 0xFF)
                        }))
                        {
                            CancelReading(String.Format(Translations.error_reading_tacho_f, GetNameOfCurrentTrtp()));
                        }
                        else
                        {
                            _ReadingState.SequenceCounter++;
                            _ReadingState.TempTachoBuffer.Write(data, 4, data.Length - 4);
                        }
                    }
                    else if (_ReadingState.SequenceCounter == 1) {
                        // A short first frame is the whole answer: everything after SID and code
                        // is appended, the data is committed to CardBuffer for a card download or
                        // TachoBuffer otherwise, and then it is parsed for overview records.
                        _ReadingState.TempTachoBuffer.Write(data, 2, data.Length - 2);

                        if (_ReadingState.CurrentTrtp == TrtpCodes.CARD_DOWNLOAD)
                        {
                            _ReadingState.CardBuffer.Write(_ReadingState.TempTachoBuffer.GetBytes());
                        }else
                        {
                            _ReadingState.TachoBuffer.Write(_ReadingState.TempTachoBuffer.GetBytes());
                        }

                        CheckForExtraData(_ReadingState.TempTachoBuffer.GetBytes());
                    }
                    else
                    {
                        // Last segment of a multi-segment answer. Example: segments of 255, 255
                        // and 100 bytes move the counter 1, 2, 3 and back to 1, with two
                        // acknowledgements sent. After a failed check, the counter stays as it is.
                        if (!VerifyHeder(data, 0x40 | Sids.TransferDataRequest, new byte[] {
                            _ReadingState.CurrentTrtp,
                            (byte)(_ReadingState.SequenceCounter >> 8),
                            (byte)(_ReadingState.SequenceCounter  & 0xFF)
                        }))
                        {
                            CancelReading(String.Format(Translations.error_reading_tacho_f, GetNameOfCurrentTrtp()));
                        }
                        else
                        {
                            _ReadingState.TempTachoBuffer.Write(data, 4, data.Length - 4);

                            if (_ReadingState.CurrentTrtp == TrtpCodes.CARD_DOWNLOAD)
                            {
                                _ReadingState.CardBuffer.Write(_ReadingState.TempTachoBuffer.GetBytes());
                            }

                            _ReadingState.TachoBuffer.Write(_ReadingState.TempTachoBuffer.GetBytes());


                            CheckForExtraData(_ReadingState.TempTachoBuffer.GetBytes());
                            // Back to 1 ends Read's acknowledgement loop and marks the next reply
                            // as a first frame.
                            _ReadingState.SequenceCounter = 1;
                        }
                    }

                    break;
            }

            ContiniueReading();
        }

        /// <summary>
        /// Monitor.PulseAll requires holding the lock. The caller holds it from Write until
        /// Monitor.Wait, so a reply that arrives early blocks here until the caller is waiting, and
        /// the pulse is not lost.
        /// </summary>
        private static void ContiniueReading()
        {
            try
            {
                lock (_ReadingState.SyncToken)
                {
                    Monitor.PulseAll(_ReadingState.SyncToken);
                }
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ContiniueReading", e);
            }
        }

        /// <summary>
        /// Only the first call records its message and closes the connection, so the first error is
        /// the one reported; every call still wakes the waiting step.
        /// </summary>
        public static void CancelReading(String MSG)
        {
            if (!_ReadingState.Canceled)
            {
                _ReadingState.Canceled = true;
                _Result.ErrorMessage = MSG;
                _ReadingThread.Cancel();
            }

            ContiniueReading();
        }

        /// <summary>
        /// The default message is the connection-lost text, used by steps that fail with an
        /// exception.
        /// </summary>
        public static void CancelReading()
        {
            CancelReading(Translations.connection_lost);
        }
        public static void LogWarning(String MSG)
        {
            new LogRepository(DbPath).SaveLog(_context, LogType.Warning, "Tacho reading Warning", MSG);
        }
        /// <summary>
        /// Parses committed data when the code carries overview information. Overview codes replace
        /// _VehicleOverviewData, the card code sets the card overview, and the two technical-data
        /// codes merge into the current vehicle overview. Data for other codes stays raw.
        /// </summary>
        private static void CheckForExtraData(byte[] data)
        {
            if (_ReadingState.CurrentTrtp == TrtpCodes.OVERVIEW)
            {
                _VehicleOverviewData = new RawDataParser().ReadVehicleOverviewData(data);
            }
            else if (_ReadingState.CurrentTrtp == TrtpCodes.CARD_DOWNLOAD)
            {
                _CardOvierViewData = new RawDataParser().ReadCardOverViewData(data);
            }

            //G2
            else if (_ReadingState.CurrentTrtp == TrtpCodes_G2.OVERVIEW)
            {
                _VehicleOverviewData = new RawDataParser().ReadVehicleOverviewData_G2(data);
            }
            else if (_ReadingState.CurrentTrtp == TrtpCodes_G2.TECHNICAL_DATA)
            {
                _VehicleOverviewData = new RawDataParser().ReadNationNumeric_G2(_VehicleOverviewData, data);
            }
            else if (_ReadingState.CurrentTrtp == 0x31)
            {
                _VehicleOverviewData = new RawDataParser().ReadVehicleOverviewData_G2V2(data);
            }
            else if (_ReadingState.CurrentTrtp == 0x35)
            {
                _VehicleOverviewData = new RawDataParser().ReadNationNumeric_G2V2(_VehicleOverviewData, data);
            }
        }

        /// <summary>
        /// Reads the thread reference under the lock and writes outside it; every caller already
        /// holds the lock, so the write still happens under it.
        /// </summary>
        private void Write(byte[] array)
        {
            var readingThread = _ReadingThread;
            lock (_ReadingState.SyncToken)
            {
                readingThread = _ReadingThread;
            }

            readingThread.Write(array);
        }

        /// <summary>
        /// Called from the reading thread when a read fails. The result is reset to an empty one,
        /// dropping any earlier error message, and listeners are notified with a null sender; Read
        /// then reports failure through the ConnectionLost flag.
        /// </summary>
        public static void ConnectionLost()
        {
            _ReadingState.ConnectionLost = true;
            _ReadingThread.Cancel();
            _Result = new TachoReadingResult();
            if (TachoReaderService.TachoHandler != null)
                TachoReaderService.TachoHandler(null, new TachoHandlerModel(TachoHandlerType.ConnectionLost));
        }

        /// <summary>
        /// Overview codes come first in each list, so later codes and the activity date ranges can
        /// use the parsed overview.
        /// </summary>
        private byte[] GetTrtps(TachoType isG2, bool isOnlyCardDownload)
        {
            byte[] trtps = null;

            if (isOnlyCardDownload)
            {
                trtps = new List<byte>
                {
                    TrtpCodes.CARD_DOWNLOAD
                }.ToArray();
            }
            else
            {
                switch (isG2)
                {
                    case TachoType.G1:
                        trtps = new List<byte>
                        {
                            TrtpCodes.OVERVIEW,
                            0x05,
                            0x03,
                            0x04,
                            TrtpCodes.ACTIVITIES
                        }.ToArray();
                        break;
                    case TachoType.G2:
                        trtps = new List<byte>
                        {
                            TrtpCodes_G2.OVERVIEW,
                            TrtpCodes_G2.TECHNICAL_DATA,
                            0x23,
                            0x24,
                            TrtpCodes_G2.ACTIVITIES
                        }.ToArray();
                        break;
                    case TachoType.G2V2:
                        trtps = new List<byte>
                        {
                            0x31,
                            0x33,
                            0x35,
                            0x24,
                            TrtpCodes_G2V2.ACTIVITIES
                        }.ToArray();
                        break;
                }
            }

            return trtps;
        }
    }
}
