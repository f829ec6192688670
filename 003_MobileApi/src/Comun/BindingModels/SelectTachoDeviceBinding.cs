/*
 * State of the page that searches the Bluetooth devices of the tachograph: the list found, the
 * search running and the connection to the chosen device.
 */
using MobileApi.Comun.Enums;
using MobileApi.Traducciones;
using System.Collections.Generic;

namespace MobileApi.Comun.BindingModels
{
    public class SelectTachoDeviceBinding : MenuBaseBinding
    {
        List<BluetoothDevicesItem> _Devices { get; set; }
        bool _IsSerchingDevices { get; set; }
        bool _SelectingDeviceVisible { get; set; }
        string _ConnectingDevice { get; set; }

        public string Header { get; set; }
        public string NoDevices { get; set; }
        public string SearchingDevices { get; set; }
        public CustomButtonWithPictureBinding UpdateButton { get; set; }

        public List<BluetoothDevicesItem> Devices
        {
            get => _Devices;
            set
            {
                _Devices = value;
                ChangeAllProperties();
            }
        }

        public bool IsSerchingDevices
        {
            get => _IsSerchingDevices;
            set
            {
                _IsSerchingDevices = value;
                ChangeAllProperties();
            }
        }

        public bool SelectingDeviceVisible
        {
            get => _SelectingDeviceVisible;
            set
            {
                _SelectingDeviceVisible = value;
                ChangeAllProperties();
            }
        }

        public string ConnectingDevice => _ConnectingDevice;

        public bool LoadedLayoutVisible => !IsSerchingDevices && !SelectingDeviceVisible;

        public bool DeviceListVisible => Devices.Count > 0;

        public bool NoDevicesVisible => Devices.Count == 0;

        public SelectTachoDeviceBinding(bool isSerchingDevices)
        {
            Header = Translations.select_device;
            NoDevices = Translations.no_avalaible_digiblu_devices;
            SearchingDevices = Translations.searching_for_dibiblu_device;
            UpdateButton = new CustomButtonWithPictureBinding(Translations.btn_update, LocalResources.refresh);
            _Devices = new List<BluetoothDevicesItem>();
            IsSerchingDevices = isSerchingDevices;
        }

        public void ConnectDevice(string name)
        {
            _ConnectingDevice = $"{Translations.connecting} {name}";
            SelectingDeviceVisible = true;
        }

        private void ChangeAllProperties()
        {
            OnPropertyChanged(nameof(Devices));
            OnPropertyChanged(nameof(IsSerchingDevices));
            OnPropertyChanged(nameof(SelectingDeviceVisible));
            OnPropertyChanged(nameof(ConnectingDevice));
            OnPropertyChanged(nameof(LoadedLayoutVisible));
            OnPropertyChanged(nameof(DeviceListVisible));
            OnPropertyChanged(nameof(NoDevicesVisible));
        }
    }
}
