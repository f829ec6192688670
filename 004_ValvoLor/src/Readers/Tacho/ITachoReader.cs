/*
 * Asynchronous Bluetooth tacho reader contract: it checks availability, searches for devices,
 * pairs, unpairs and connects them by address string, and reads into a TachoReadingResult over a
 * DownloadRange.
 */
using System.Threading.Tasks;

namespace ValvoLor.Readers.Tacho
{
    public interface ITachoReader
    {
        Task<bool> IsBluetoothAvailable();

        Task<bool> StartSerchingDevices();
        Task PairDevice(string deviceAdress);
        Task UnPairDevice(string deviceAdress);
        Task<bool> ConnectDevice(string deviceAdress);
        Task<TachoReadingResult> ReadTacho(DownloadRange downloadRange);
    }
}
