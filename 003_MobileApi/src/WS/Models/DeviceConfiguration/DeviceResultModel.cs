/*
 * Reports a device's numeric id and serial number alongside the base success data.
 */
using System;

namespace MobileApi.WS.Models.DeviceConfiguration
{
	public class DeviceResultModel : BaseResultModel
	{
        public Int32 DeviceId { get; set; }
        public String DeviceSerialNumber {get;set; }
		public DeviceResultModel()
		{
		}
	}
}
