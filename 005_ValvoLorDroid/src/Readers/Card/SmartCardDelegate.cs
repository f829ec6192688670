/*
 * Receives the USB permission answer and detach broadcasts for a ClasicConectedSmartCardModel. The
 * permission broadcast records the granted or denied state and the device on the owning model, and
 * StartReader then opens that device. A detach rescans for a supported device and closes the
 * reader if the removed device is the one it holds. Errors are logged, not thrown.
 */
using System.Linq;
using Android.Content;
using Android.Hardware.Usb;
using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using System;
using Android.App;
using ValvoLor.Droid.Services;
using ValvoLor.Readers.Card;

namespace ValvoLor.Droid.Readers.Card
{
    /// <summary>
    /// The attribute points to a device filter resource; ConnectAndRead also registers each
    /// instance at run time for the permission and detach actions.
    /// </summary>
    [MetaData("android.hardware.usb.action.USB_DEVICE_ATTACHED", Resource = "@xml/device_filter")]
    public class SmartCardDelegate : BroadcastReceiver
    {

        #region constantes
        private const MobileApi.Comun.LogContext _context = MobileApi.Comun.LogContext.SmartCardDelegate;
        private ClasicConectedSmartCardModel _Instance;
        private static string DbPath
        {
            get
            {
                return new DBPathService().GetDataBasePath();
            }
        }

        #endregion contantes




        #region constructor
        public SmartCardDelegate(ClasicConectedSmartCardModel inst)
        {
            _Instance = inst;
        }

        public void UnregisterReviver() {
            try
            {
                Application.Context.UnregisterReceiver(this);
            }
            catch (Exception ex)
            {

            }
        }
        #endregion constructor



        #region override Methods

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                var action = intent.Action;
                // The permission extra defaults to false, so a broadcast without it counts as
                // Denied.
                if (ClasicConectedSmartCardModel.ACTION_USB_PERMISSION.Equals(action))
                {
                    bool permission = intent.GetBooleanExtra(UsbManager.ExtraPermissionGranted, false);
                    AndroidReaderPermissionState state = permission ? AndroidReaderPermissionState.Granted : AndroidReaderPermissionState.Denied;
                    UsbDevice dev = intent.GetParcelableExtra(Android.Hardware.Usb.UsbManager.ExtraDevice) as UsbDevice;

                    // Without a device extra the answer is dropped and _PermissionState keeps its
                    // previous value.
                    if (dev != null && _Instance != null)
                    {
                        _Instance._PermissionState = state;
                        _Instance._Device = dev;

                    }
                }
                else if (UsbManager.ActionUsbDeviceDetached.Equals(action)) {
                    if (_Instance != null)
                    {
                        // Rescans because another supported device may still be attached; when
                        // none is found, _UsbDevice keeps its old value even if that device was
                        // just removed.
                        var device = _Instance._Manager.DeviceList.Select(x => x.Value).FirstOrDefault(x => _Instance._Reader.IsSupported(x));
                        if (device != null)
                        {
                            _Instance._UsbDevice = device;
                        }

                        UsbDevice dev = intent.GetParcelableExtra(UsbManager.ExtraDevice) as UsbDevice;
                        // Closes the reader only when the removed device is the one it holds;
                        // removing any other USB device leaves it open.
                        if (dev != null && _Instance._Reader.Device == dev) {
                            _Instance._Reader.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var nlog = new LogRepository(DbPath);
                nlog.SaveLog(_context, LogType.Error, "Error on OnReceive", ex);
            }
        }

        #endregion override methods



    }
}
