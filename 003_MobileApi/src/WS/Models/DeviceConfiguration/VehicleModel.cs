/*
 * Holds a vehicle's label, type and trailer capability. It defaults to ID -1, unknown and no
 * trailer. IsUnknown is stored, so it does not follow ID.
 */
using System;

using Newtonsoft.Json;

namespace MobileApi.WS.Models.DeviceConfiguration
{
	public class VehicleModel
	{
        public Int32 ID { get; set; }
        public String Label { get; set; }
        public Boolean CanHaveTrailer { get; set; }
        public Boolean IsUnknown { get; set; }
        public Int32 VehicleType { get; set; }
 
        public VehicleModel()
		{
            this.ID = -1;
            this.CanHaveTrailer = false;
            this.IsUnknown = true;
        }
	}
}
