/*
 * Connects to a tachograph reader over classic Bluetooth and checks the framed responses it sends
 * back. Discovery reads the bonded devices on a background task and reports them through the
 * shared TachoReaderService handler. ConnectDevice replaces a static connection that all instances
 * share. ReadTacho subscribes to that connection's events and starts the key sequence. Received
 * bytes pass through ResponseRecived into DecodeResponse, which checks the header, length and
 * checksum before copying out the payload.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BluetoothClassic.Abstractions;
using ValvoLor.Readers.Tacho;
using Xamarin.Forms;

namespace ValvoLor.Readers.Tacho
{
    public class G2V2ReaderLogic : ITachoReader
    {

        /// <summary>
        /// Static, so every instance shares one connection. ConnectDevice sets it and UnPairDevice
        /// clears it.
        /// </summary>
        public static IBluetoothManagedConnection CurrentBluetoothConnection;
        private static IBluetoothAdapter _bluetoothAdapter;

        /// <summary>
        /// The adapter is resolved only once per process, and later instances reuse the static
        /// value.
        /// </summary>
        public G2V2ReaderLogic()
        {
            if( _bluetoothAdapter == null)
                _bluetoothAdapter = DependencyService.Resolve<IBluetoothAdapter>();
        }

        #region Public methods

        /// <summary>
        /// As async void, this runs without being awaited, so DeviceDiscovered fires after
        /// StartSerchingDevices has returned. Every bonded device is reported with IsPaired set to
        /// true.
        /// </summary>
        private async void StartSerching()
        {
            await Task.Run(() =>
            {
                var BluetoothDevices = _bluetoothAdapter.BondedDevices.Select(x => new CustomBluetoothDevice(x.Address, x.Name, true)).ToList();
                NotifyHandler(new TachoHandlerModel(TachoHandlerType.DeviceDiscovered, BluetoothDevices));
            });
        }

        /// <summary>
        /// Nothing happens when no handler is registered. The handler runs on the caller's thread,
        /// which here is a pool thread.
        /// </summary>
        private void NotifyHandler(TachoHandlerModel model)
        {
            if (TachoReaderService.TachoHandler != null)
            {
                TachoReaderService.TachoHandler(this, model);
            }
                
        }
        #endregion  


        #region Bluetooth

        public async Task<bool> ConnectDevice(string deviceAdress)
        {
            return await Task.Run(async () =>
            {
                try
                {
                    // FirstOrDefault yields null when the address is not among the bonded devices.
                    var device = _bluetoothAdapter.BondedDevices
                        .FirstOrDefault(x => x.Address == deviceAdress);

                    // The old connection is disposed before the new one replaces it, so at most
                    // one stays referenced.
                    if (CurrentBluetoothConnection != null)
                        CurrentBluetoothConnection.Dispose();

                    IBluetoothManagedConnection connection = _bluetoothAdapter.CreateManagedConnection(device);
                    connection.Connect();

                    CurrentBluetoothConnection = connection;

                    // Allows 3.5 seconds for the link to come up, then reports the state at that
                    // moment. Any exception along the way becomes false.
                    await Task.Delay(TimeSpan.FromSeconds(3.5));

                    return connection.ConnectionState == ConnectionState.Connected;
                }
                catch (Exception ex)
                {
                    return false;
                }
            });
        }


        public Task<bool> IsBluetoothAvailable()
        {
            // True only when the hardware supports Bluetooth and it is switched on.
            return Task.Run(() => _bluetoothAdapter.BluetoothSupported && _bluetoothAdapter.Enabled);
        }

        public Task PairDevice(string deviceAdress)
        {
            return Task.Run(() =>
            {
            });
        }

        public Task<bool> StartSerchingDevices()
        {
            StartSerching();
            return Task.Run(() =>
            {
                return true;
            });
        }

        public Task UnPairDevice(string deviceAdress)
        {
            return Task.Run(() =>
            {
                if (CurrentBluetoothConnection != null)
                {
                    CurrentBluetoothConnection.Dispose();
                    CurrentBluetoothConnection = null;
                }
            });
        }

        public Task<TachoReadingResult> ReadTacho(DownloadRange downloadRange)
        {
            if (CurrentBluetoothConnection != null)
            {
                // Each handler is removed before it is added, so repeated ReadTacho calls never
                // subscribe twice and each buffer is decoded once.
                CurrentBluetoothConnection.OnStateChanged -= CurrentBluetoothConnection_OnStateChanged;
                CurrentBluetoothConnection.OnRecived -= CurrentBluetoothConnection_OnRecived;
                CurrentBluetoothConnection.OnError -= CurrentBluetoothConnection_OnError;
                CurrentBluetoothConnection.OnStateChanged += CurrentBluetoothConnection_OnStateChanged;
                CurrentBluetoothConnection.OnRecived += CurrentBluetoothConnection_OnRecived;
                CurrentBluetoothConnection.OnError += CurrentBluetoothConnection_OnError;
            }

            SetBluetoothKey();
            return Task.Run(() =>
            {
                return new TachoReadingResult();
            });
        }

        /// <summary>
        /// Sends the enter and exit command-mode codes and then one byte, with two-minute pauses
        /// between them. It keeps running after ReadTacho returns. Any exception, including one
        /// from a null connection, is caught here.
        /// </summary>
        private async void SetBluetoothKey()
        {
            try
            {
                CurrentBluetoothConnection.Transmit(BluetoothKeyCodes.ENTER_CMD_MODE);
                await Task.Delay(TimeSpan.FromSeconds(120));
                CurrentBluetoothConnection.Transmit(BluetoothKeyCodes.EXIT_CMD_MODE);

                await Task.Delay(TimeSpan.FromSeconds(120));
                CurrentBluetoothConnection.Transmit(new byte[] { 0x31 });

            }
            catch (Exception e)
            {

            }
        }

        private void CurrentBluetoothConnection_OnError(object sender, ThreadExceptionEventArgs threadExceptionEventArgs)
        {
        }
        private void CurrentBluetoothConnection_OnRecived(object sender, RecivedEventArgs recivedEventArgs)
        {
            var data = recivedEventArgs.Buffer;
            ResponseRecived(data.ToArray());
        }
        #endregion

        #region Decode Response
        void ResponseRecived(byte[] data)
        {
            DecodeResponse(data);
        }

        /// <summary>
        /// Returns the payload of a frame, or null as soon as any check fails.
        /// </summary>
        byte[] DecodeResponse(byte[] response)
        {
            if (response.Length < 4)
            {
                //Check ResponseLenth
                return null;
            }


            // The low bits of the first byte hold the length, so masking them off leaves the
            // format type.
            switch ((byte)(response[0] & ~FmtHeader.MASK_LENGTH))

            {
                case FmtHeader.ADR:
                case FmtHeader.ADR_SID:
                case FmtHeader.LOG_ADR:
                    // An addressed frame is rejected only when all three conditions hold: the
                    // target equals IDE_ADR, the source differs from VU_ADR, and the total is not
                    // 7 bytes.
                    if (response[1] == TachoReadingCodes.IDE_ADR &&
                    response[2] != TachoReadingCodes.VU_ADR &&
                    response.Length != 7)
                    {
                        return null;
                    }
                    break;
                case FmtHeader.NO_ADR:
                default:
                    // Frames of any other format must be exactly 4 bytes long.
                    if (response.Length != 4)
                    {
                        return null;
                    }
                    break;
            }
            // The payload starts after the format, target and source bytes.
            int datapos = 3;
            var length = response[0] & FmtHeader.MASK_LENGTH;
            // A zero length field means the next byte holds the length, which moves the payload
            // one place further. For example, if that byte is 2, the payload starts at index 4.
            if (length == 0)
            {
                length = BytesOperationUtils.ByteToInt(response[datapos++]);
            }

            // The total must equal the payload position plus the length plus one trailing checksum
            // byte. For example, datapos 3 with length 2 requires exactly 6 bytes.
            if (length != response.Length - (datapos + 1))
            {
                return null;
            }

            // The index passed here is the one just past the payload, which the length check above
            // makes the last byte of the frame.
            if (!BytesOperationUtils.VerifyCrc(response, datapos + length))
            {
                return null;
            }
            //Si es "Negative Response" no lo tomo como valido
            if (response[datapos] == Sids.NegativeResponse &&
                response[datapos + 2] == 0x78)
                return null;

            // Only the payload is copied, so the header and checksum are dropped.
            var buffer = new CustomBuffer();
            buffer.Write(response, datapos, length);
            return buffer.GetBytes();
        }

        #endregion
        /// <summary>
        /// Every transition to Connected starts the key sequence again, even while one started by
        /// ReadTacho is still waiting.
        /// </summary>
        private void CurrentBluetoothConnection_OnStateChanged(object sender, StateChangedEventArgs stateChangedEventArgs)
        {
            if (stateChangedEventArgs.ConnectionState == ConnectionState.Connected)
            {
                SetBluetoothKey();
            }
        }
    }
    /// <summary>
    /// Holds a device's address (stored as Id), its name and a pairing flag for handler listeners.
    /// </summary>
    public class CustomBluetoothDevice
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool IsPaired { get; set; }

        public CustomBluetoothDevice(string id, string name, bool isPaired)
        {
            Id = id;
            Name = name;
            IsPaired = isPaired;
        }
    }
    /// <summary>
    /// Pairs an event kind with its data. The one-argument constructor stores a fresh object, so a
    /// model built without data still has a non-null HandlerObject.
    /// </summary>
    public class TachoHandlerModel
    {
        public TachoHandlerType HandlerType { get; set; }

        public object HandlerObject { get; set; }

        public TachoHandlerModel(TachoHandlerType handlerType, object handlerObject)
        {
            HandlerType = handlerType;
            HandlerObject = handlerObject;
        }

        public TachoHandlerModel(TachoHandlerType handlerType)
        {
            HandlerType = handlerType;
            HandlerObject = new object();
        }
    }
}
