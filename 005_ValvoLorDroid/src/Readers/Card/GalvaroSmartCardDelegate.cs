/*
 * Receives USB broadcasts for a GalvaroConectedSmartCardModel and acts on them. A device or
 * accessory detach closes the owning model's reader and clears its state. A USB_STATE broadcast
 * whose connected extra is false only queries and logs the reader state through
 * IsReaderOppenedByState. Errors are logged, not thrown.
 */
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
    /// These attributes describe a manifest registration; ConnectAndRead also registers each
    /// instance at run time with its own filter.
    /// </summary>
    [MetaData("android.hardware.usb.action.USB_DEVICE_ATTACHED")]
    [IntentFilter(new[] { UsbManager.ActionUsbDeviceDetached,  UsbManager.ActionUsbAccessoryDetached })]
    public class GalvaroSmartCardDelegate : BroadcastReceiver
    {

        #region constantes
        private const MobileApi.Comun.LogContext _context = MobileApi.Comun.LogContext.SmartCardDelegate;
        private GalvaroConectedSmartCardModel _Instance;
        private static string DbPath
        {
            get
            {
                return new DBPathService().GetDataBasePath();
            }
        }

        #endregion contantes




        #region constructor
        // Keeps the owning model so that broadcasts can act on its reader.
        public GalvaroSmartCardDelegate(GalvaroConectedSmartCardModel inst)
        {
            _Instance = inst;
        }

        // Unregisters this receiver and ignores any error, such as the receiver not being
        // registered.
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

        // A detach closes and clears all state of the owning model, so GetConnectedCard must run
        // again before the next use.
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                var action = intent.Action;
                if (UsbManager.ActionUsbDeviceDetached.Equals(action) || UsbManager.ActionUsbAccessoryDetached.Equals(action))
                {
                    if (_Instance != null)
                    {
                        _Instance.CloseReader();
                    }
                    

                    var nlog = new LogRepository(DbPath);
                    nlog.SaveLog(_context, LogType.Trace, "Reader closed by GalvaroSmartCardDelegate");

                }
                else if ("android.hardware.usb.action.USB_STATE".Equals(action)) {
                    var nlog = new LogRepository(DbPath);
                    nlog.SaveLog(_context, LogType.Trace, "entra en USB_STATE");

                    // A missing connected extra counts as connected, so only an explicit false
                    // reaches the state check.
                    var status = intent.GetBooleanExtra("connected", true);
                    if (!status)
                    {
                        var closed = _Instance.IsReaderOppenedByState();
                        nlog.SaveLog(_context, LogType.Trace, "USB_STATE closea el reader " + closed);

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
