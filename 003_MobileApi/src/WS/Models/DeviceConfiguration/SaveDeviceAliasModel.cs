/*
 * Carries a new alias for the device.
 */
using System;
namespace MobileApi.WS.Models.DeviceConfiguration {
    public class SaveDeviceAliasModel : BaseRequestModel {

        public String DeviceAlias { get; set; }

        public SaveDeviceAliasModel() {
        }

    }

}
