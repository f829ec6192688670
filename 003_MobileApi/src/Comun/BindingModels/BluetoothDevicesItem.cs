using MobileApi.Traducciones;

namespace MobileApi.Comun.BindingModels
{
    public class BluetoothDevicesItem
    {
        public string Id { get; set; }
        public string DeviceName { get; set; }
        public bool IsPaired { get; set; }
        public string PairedText => IsPaired ? string.Format(Translations.paired, string.Empty).Trim() : string.Empty;

        public BluetoothDevicesItem(string id, string name, bool isPaired)
        {
            Id = id;
            DeviceName = name;
            IsPaired = isPaired;
        }
    }
}
