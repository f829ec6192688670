// Stand-in for Plugin.BluetoothClassic's abstractions (package not served): the adapter and managed-connection
// interfaces with their device model and event arguments. No adapter is implemented or registered here.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Plugin.BluetoothClassic.Abstractions
{
    public interface IBluetoothAdapter
    {
        bool BluetoothSupported { get; }
        bool Enabled { get; }
        IEnumerable<BluetoothDeviceModel> BondedDevices { get; }
        IBluetoothManagedConnection CreateManagedConnection(BluetoothDeviceModel device);
    }

    public interface IBluetoothManagedConnection : IDisposable
    {
        ConnectionState ConnectionState { get; }
        void Connect();
        void Transmit(byte[] buffer);
        event EventHandler<StateChangedEventArgs> OnStateChanged;
        event EventHandler<RecivedEventArgs> OnRecived;
        event EventHandler<ThreadExceptionEventArgs> OnError;
    }

    public class BluetoothDeviceModel
    {
        public BluetoothDeviceModel(string address, string name)
        {
            Address = address;
            Name = name;
        }

        public string Address { get; }
        public string Name { get; }
    }

    public enum ConnectionState
    {
        Initialized,
        Connecting,
        Connected,
        Reconnecting,
        ErrorOccured,
        Disconnecting,
        Disconnected,
        Disposing,
        Disposed
    }

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(ConnectionState connectionState)
        {
            ConnectionState = connectionState;
        }

        public ConnectionState ConnectionState { get; }
    }

    public class RecivedEventArgs : EventArgs
    {
        public RecivedEventArgs(byte[] buffer)
        {
            Buffer = buffer;
        }

        public byte[] Buffer { get; }
    }
}
