/*
 * Holds the shared data of a Bluetooth reading session: the device with its open socket, the
 * session state with its three buffers and flags, and per-thread flags. ConnectedDevice derives
 * its reader type from the device's advertised name.
 */
using Android.Bluetooth;
using System;

namespace ValvoLor.Droid.Readers.Tacho
{
    public class ConnectedDevice
    {
        public BluetoothDevice Device { get; set; }
        public BluetoothSocket Socket { get; set; }

        public global::ValvoLor.Readers.Tacho.TachoReaderType BluetothType
        {
            get
            {
                // The match is case-sensitive, so "Digiblue-1" gives BluetoothKey. A device with
                // no name also falls back to BluetoothKey.
                return (Device.Name != null && Device.Name.Contains("DIGIBLUE"))
                 ? global::ValvoLor.Readers.Tacho.TachoReaderType.Digiblue
                 : global::ValvoLor.Readers.Tacho.TachoReaderType.BluetoothKey;
            }
        }

        public ConnectedDevice(BluetoothDevice device, BluetoothSocket socket)
        {
            Device = device;
            Socket = socket;
        }
    }

    public class ReadingState
    {
        public global::ValvoLor.Readers.Tacho.ReadingActivityEnum CurrentReadingActivity { get; set; }
        public bool Canceled { get; set; }
        public bool ConnectionLost { get; set; }
        public object SyncToken { get; set; }
        public bool DigibluComunication { get; set; }
        public byte CurrentTrtp { get; set; }
        public int SequenceCounter { get; set; }
        public global::ValvoLor.Readers.CustomBuffer TempTachoBuffer { get; set; }
        public global::ValvoLor.Readers.CustomBuffer TachoBuffer { get; set; }
        public global::ValvoLor.Readers.CustomBuffer CardBuffer { get; set; }
        public global::ValvoLor.Readers.Tacho.DownloadRange DownloadRange { get; set; }

        /// <summary>
        /// CurrentReadingActivity and CurrentTrtp are not set here, so they keep their type
        /// defaults until a caller assigns them.
        /// </summary>
        public ReadingState(global::ValvoLor.Readers.Tacho.DownloadRange downloadRange)
        {
            Canceled = false;
            // Each state gets its own new token object, so separate sessions never share one.
            SyncToken = new object();
            DigibluComunication = false;
            SequenceCounter = 0;
            // Each buffer is a separate instance, and all three start empty.
            TempTachoBuffer = new global::ValvoLor.Readers.CustomBuffer();
            TachoBuffer = new global::ValvoLor.Readers.CustomBuffer();
            CardBuffer = new global::ValvoLor.Readers.CustomBuffer();
            DownloadRange = downloadRange;
            ConnectionLost = false;
        }
    }

    public class ReadingThreadState
    {
        public bool ContiniueReading { get; set; }
        public bool SaveBuffer { get; set; }
        public global::ValvoLor.Readers.CustomBuffer TempBuffer { get; set; }

        /// <summary>
        /// A new thread state starts with reading off and saving on, so buffered data is kept
        /// unless a caller turns SaveBuffer off.
        /// </summary>
        public ReadingThreadState()
        {
            ContiniueReading = false;
            SaveBuffer = true;
            TempBuffer = new global::ValvoLor.Readers.CustomBuffer();
        }
    }
}
