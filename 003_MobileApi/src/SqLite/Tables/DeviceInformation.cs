/*
 * SQLite table row for the device's identity and status: auto-increment key, optional device id,
 * serial, maker, model, alias, version, and a State defaulting to 0.
 */
using SQLite;

namespace MobileApi.SqLite.Tables
{
    [Table(nameof(DeviceInformation))]
    public class DeviceInformation
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int? IdDevice { get; set; }
        public string DeviceSN { get; set; }
        public string ManuFacturer { get; set; }
        public string Model { get; set; }
        public string DeviceAlias { get; set; }
        public int State { get; set; } = 0;
        public string StateHex { get; set; }
        public string DeviceVersion { get; set; }
    }
}
