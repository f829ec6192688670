/*
 * Lets the user pick a Bluetooth tachograph reader, connect to it and move on to
 * TachoDownloadRangePage. The page listens to the static TachoReaderService.TachoHandler event:
 * discovery, bond and unbond events rebuild the bound device list, and a finished search clears
 * the searching flag. A search starts on the first appearance once Bluetooth is available, and
 * again on a refresh tap when no search is running. Tapping a paired device connects to it, while
 * tapping an unpaired one asks the service to pair it. Errors are written to the local log
 * database.
 */
namespace ValvoLor.Pages.EuTachograph.Tacho
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using MobileApi.Comun;
    using MobileApi.Comun.BindingModels;
    using MobileApi.SqLite.Repository;
    using MobileApi.Traducciones;
    using Readers.Tacho;
    using Services;
    using ValvoLor.Helpers;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using LogType = MobileApi.Comun.LogType;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectTachoDevicePage
    {
        private readonly string DbPath;
        private const LogContext _context = LogContext.SelectTachoDevicePage;
        private readonly SelectTachoDeviceBinding _bindig;
        /// <summary>
        /// Set only from TachoHandler. The bound items are built from this list, so a tapped item's
        /// Id is looked up here to get the full device.
        /// </summary>
        private List<CustomBluetoothDevice> _devices;
        private TachoType _IsG2;
        /// <summary>
        /// Stays true until Bluetooth is first found available. Later appearances then call
        /// StartSearch(false), which does not search again.
        /// </summary>
        private bool _HasToSearch;
        private TachoReaderService service;

        public SelectTachoDevicePage(TachoType isG2)
        {
            _HasToSearch = true;
            _IsG2 = isG2;
            this.DbPath = new DBPathService().GetDBPath();
            this._bindig = new SelectTachoDeviceBinding(false);
            this.BindingContext = this._bindig;
            this.InitializeComponent();
            service = new TachoReaderService();
            // The event is static, so the handler stays attached across pages until OnDisappearing
            // removes it.
            TachoReaderService.TachoHandler += TachoHandler;
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            AppHelper.ValidateTokken(LogContext.SelectTachoDevicePage);
            // Removing before adding keeps one subscription. Without it, the constructor's
            // subscription plus this one would handle each event twice.
            TachoReaderService.TachoHandler -= TachoHandler;
            TachoReaderService.TachoHandler += TachoHandler;
            StartSearch(_HasToSearch);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            this._bindig.MenuOrientation = CustomNavigation.Orientation;
        }
        
        public override void OnDisappearing()
        {
            TachoReaderService.TachoHandler -= TachoHandler;
            base.OnDisappearing();
        }

        private void btnDevice_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The tapped view's BindingContext is the list item, whose Id maps it back to the
                // device.
                if (sender is View view && view?.BindingContext is BluetoothDevicesItem deviceSelected)
                {
                    CustomBluetoothDevice selected = _devices.FirstOrDefault(x => x.Id == deviceSelected.Id);
                    if (selected != null)
                    {
                        DeviceSelected(selected);
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(this.DbPath).SaveLog(LogContext.SelectTachoDevicePage, LogType.Error, "Error in btnDevice_Tapped", ex);
            }
        }

        private async void DeviceSelected(CustomBluetoothDevice selected)
        {
            try
            {
                if (selected.IsPaired == true)
                {
                    // Shows the connecting state with the device name while the connection is
                    // awaited.
                    _bindig.ConnectDevice(selected.Name);
                    if (await service.ConnectDevice(selected.Id))
                    {
                        CustomNavigation.PushPage(new TachoDownloadRangePage(_IsG2));
                    }
                    // Runs whether the connection succeeded or failed, so the connecting indicator
                    // is hidden in both cases.
                    _bindig.SelectingDeviceVisible = false;
                }
                else
                {
                    // Not awaited. The list only changes through later TachoHandler events.
                    service.PairDevice(selected.Id);
                }

            }
            catch (Exception ex)
            {
                new LogRepository(this.DbPath).SaveLog(LogContext.SelectTachoDevicePage, LogType.Error, "Error in DeviceSelected", ex);
            }

        }

        private void TachoHandler(object sender, TachoHandlerModel e)
        {
            try
            {
                switch (e.HandlerType)
                {
                    case TachoHandlerType.DeviceDiscovered:
                    case TachoHandlerType.DeviceBond:
                    case TachoHandlerType.DeviceUnbond:
                        // HandlerObject must be the whole device list. Any other type throws
                        // InvalidCastException, which the catch below logs.
                        _devices = (List<CustomBluetoothDevice>)e.HandlerObject;
                        _bindig.Devices = _devices.Select(x => new BluetoothDevicesItem(x.Id, x.Name, x.IsPaired)).ToList();
                        break;
                    case TachoHandlerType.SearchFinished:
                        _bindig.IsSerchingDevices = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                new LogRepository(this.DbPath).SaveLog(LogContext.SelectTachoDevicePage, LogType.Error, "Error in TachoHandler", ex);
            }

        }

        private void btnUpdate_Tapped(object sender, EventArgs e)
        {
            // Taps during a running search are ignored, so two searches never overlap from this
            // button.
            if (!_bindig.IsSerchingDevices)
            {
                StartSearch(true);
            }
        }

        private async void StartSearch(bool search = true)
        {
            try
            {
                // When Bluetooth is unavailable, only a toast is shown and _HasToSearch stays
                // true. The next appearance then tries the search again.
                if (await service.IsBluetoothAvailable())
                {
                    if (_HasToSearch)
                    {
                        _HasToSearch = false;
                    }

                    if (search)
                    {

                        // The search runs on its own thread, and IsSerchingDevices is set from the
                        // result the service returns.
                        new Thread(async () =>
                        {
                            _bindig.IsSerchingDevices = await service.StartSerchingDevices();
                        }).Start();
                    }
                }
                else
                {
                    new NotificationService().ShowToast(Translations.activa_bluetoth, ToastDuration.Short, ToastType.Toast);
                }

            }
            catch (Exception ex)
            {
                new LogRepository(this.DbPath).SaveLog(LogContext.SelectTachoDevicePage, LogType.Error, "Error in PageLoad", ex);
            }
        }
    }
}
