/*
 * Holds the result of saving a user configuration, including the resulting device configuration.
 */
using System;
namespace MobileApi.WS.Models.DeviceConfiguration.UserConfiguration
{
    public class SaveUserConfigResultModel : BaseResultModel
    {
        public SaveUserConfigResultModel()
        {
            // A success result gets a default DeviceConfigModel, while the error result leaves
            // DeviceConfig null.
            this.Success = true;
            this.DeviceConfig = new DeviceConfigModel();
        }

        public SaveUserConfigResultModel(String errorMsg)
        {
            this.Success = false;
            this.ErrorMessage = errorMsg;
        }

        /// <summary>
        /// Assigns nothing but DeviceConfig.
        /// </summary>
        public SaveUserConfigResultModel(DeviceConfigModel deviceConfig)
        {
            this.DeviceConfig = deviceConfig;
        }

        public DeviceConfigModel DeviceConfig { get; set; }

       
    }
}
