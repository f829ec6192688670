/*
 * Eight tacho handler event kinds, numbered 0 (DeviceDiscovered) to 7 (ConnectionLost) in
 * declaration order.
 */
namespace ValvoLor.Readers.Tacho
{
    public enum TachoHandlerType 
    {
        DeviceDiscovered,
        SearchFinished,
        DeviceBond,
        DeviceUnbond,
        SendProgress,
        Cancel,
        DataRecived,
        ConnectionLost,
    }
}
