/*
 * Receives USB detach broadcasts and decides whether the driver's card was really lost. When
 * card-detach handling is enabled and a device is logged in, it restarts the smart card reader and
 * reads the card. The detach is ignored only if the card belongs to the assigned driver and the
 * disconnected-card handler succeeds. Otherwise, or on any error, the app is told the driver card
 * is disconnected.
 */
using Android.App;
using Android.Content;
using Android.Hardware.Usb;
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using System;
using System.Threading.Tasks;

namespace ValvoLor.Droid.Services
{

    /// <summary>
    /// The filter lists only detach actions; the attach action appears only as metadata pointing to
    /// the device filter resource.
    /// </summary>
    [BroadcastReceiver(Name = "com.qualanex.GlobalReciver", Enabled = true, Exported = false)]
    [IntentFilter(new string[] {
        UsbManager.ActionUsbDeviceDetached,
        UsbManager.ActionUsbAccessoryDetached})]
    [MetaData(UsbManager.ActionUsbDeviceAttached, Resource = "@xml/device_filter")]
    public class GlobalReciver : BroadcastReceiver
    {
        const LogContext _context = LogContext.GlobalBroadCastReciver;

        private static string DbPath => new DBPathService().GetDataBasePath();

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                var action = intent.Action;

                switch (action)
                {
                    case UsbManager.ActionUsbAccessoryDetached:
                    case UsbManager.ActionUsbDeviceDetached:
                        {
                            // Both conditions must hold; otherwise the detach is ignored.
                            if (AppHelper.IsCardDetachedEnabled && new LogedAccountRepository(DbPath).DeviceIsLoged())
                            {
                                CardDisconnected();
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error on {nameof(OnReceive)}", ex);
            }
        }

        #region Card events
        // Returns true only when the card's identifier matches the assigned driver's and
        // StartDisconnectedCardHandler returns true. On HgoM devices it waits 3 s after starting
        // the reader, and if the reader isn't connected it retries once after 300 ms. The card is
        // read whether or not the reader reports connected, and then disconnected. Any exception
        // gives false.
        async Task<bool> CardDisconnectedSecondChance()
        {
            bool ret = false;

            try
            {
                SharedActionsService sharedActionsService = new SharedActionsService();
                SmartCardReaderService smartCardReaderService = new SmartCardReaderService();

                var deviceType = sharedActionsService.GetDeviceType();

                await smartCardReaderService.StartService();

                if (deviceType == DeviceType.HgoM)
                {
                    await Task.Delay(3000);
                }

                var serviceStarted = await smartCardReaderService.IsReaderConnected();

                if (!serviceStarted && deviceType == DeviceType.HgoM)
                {
                    await smartCardReaderService.StartService();
                    await Task.Delay(300);
                    serviceStarted = await smartCardReaderService.IsReaderConnected();
                }

                if (serviceStarted)
                {
                    serviceStarted = await smartCardReaderService.IsCardConnected();
                }

                var cardInfo = await smartCardReaderService.GetCardLoginInfo();

                await smartCardReaderService.DisconectCard();

                if (cardInfo != null && cardInfo.Succes)
                {
                    var driverAsigned = new LogedAccountRepository(DbPath).GetDriver();

                    // An empty identifier skips the match and leaves false; a null driver throws,
                    // is caught, and also gives false.
                    if (driverAsigned.Identifier != string.Empty)
                    {
                        if (driverAsigned.Identifier == cardInfo.Identifier)
                        {
                            ret = await smartCardReaderService.StartDisconnectedCardHandler();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ret = false;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in {nameof(CardDisconnectedSecondChance)}", ex);
            }

            return ret;
        }

        // Async void, so errors are caught here; a failure raises DriverCardDisconnected, the same
        // as a failed re-attach.
        async void CardDisconnected()
        {
            try
            {
                var reatachSucces = await CardDisconnectedSecondChance();

                if (!reatachSucces)
                {
                    new LogRepository(DbPath).SaveLog(_context, LogType.Warning, "Driver reader detached");

                    AppHelper.AppHelperHandler(new AppHelperHandlerModel(AppHelperHandlerEnum.DriverCardDisconnected));
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(_context, LogType.Warning, "Card reatached work perfect");
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in {nameof(CardDisconnected)}", ex);
                AppHelper.AppHelperHandler(new AppHelperHandlerModel(AppHelperHandlerEnum.DriverCardDisconnected));
            }
        }
        #endregion
    }
}
