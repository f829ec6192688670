/*
 * Receives Android Bluetooth broadcasts and turns device discovery, the end of a scan and
 * bond-state changes into TachoHandlerModel events. These events are passed to the static
 * TachoReadingLogic.DelegateHandler. Any other action raises no event.
 */
using System;

using Android.Bluetooth;
using Android.Content;
using ValvoLor.Readers.Tacho;

namespace ValvoLor.Droid.Readers.Tacho
{
    public class TachoDelegate : BroadcastReceiver
    {
        void NotifyHandler(TachoHandlerModel model)
        {
            // The handler is static and checked on every call, so events that arrive while no
            // handler is set are dropped.
            if (TachoReadingLogic.DelegateHandler != null)
                TachoReadingLogic.DelegateHandler(this, model);
        }

        public override void OnReceive(Context context, Intent intent)
        {
            String action = intent.Action;
            // The device is read for every action. It can be null, for example when a
            // discovery-finished broadcast carries no device.
            BluetoothDevice device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
            //notify device found
            if (BluetoothDevice.ActionFound.Equals(action))
            {
                NotifyHandler(new TachoHandlerModel(TachoHandlerType.DeviceDiscovered, device));
             
            }
            //notify scan finished
            else if (BluetoothAdapter.ActionDiscoveryFinished.Equals(action))
            {
                NotifyHandler(new TachoHandlerModel(TachoHandlerType.SearchFinished));
            }
            //notify Bonded state
            else if (BluetoothDevice.ActionBondStateChanged.Equals(action) && device != null)
            {
                // int.MinValue is the fallback when an extra is missing, so it matches neither
                // branch below and no event is raised.
                int bondState = intent.GetIntExtra(BluetoothDevice.ExtraBondState, int.MinValue);
                int oldBondState = intent.GetIntExtra(BluetoothDevice.ExtraPreviousBondState, int.MinValue);

                // Bonding only counts when it moves from Bonding to Bonded. A jump from None
                // straight to Bonded raises nothing.
                if (bondState == (int)Android.Bluetooth.Bond.Bonded && oldBondState == (int)Android.Bluetooth.Bond.Bonding)
                {
                    NotifyHandler(new TachoHandlerModel(TachoHandlerType.DeviceBond, device));
                }
                else if (bondState == (int)Android.Bluetooth.Bond.None)
                {
                    NotifyHandler(new TachoHandlerModel(TachoHandlerType.DeviceUnbond, device)); //inace je moguce prekinuto vezivanje ili postavljeno da se zutri ne salje bond request
                }


            }
        }
    }
}
