/*
 * Assigns the given vehicle under a Numcli, on top of the BaseRequestModel fields.
 */
using System;

namespace MobileApi.WS.Models.DeviceConfiguration.VehicleModels
{
    public class SetAssignedVehicleModel : BaseRequestModel
	{
        public Int32 Numcli { get; set; }
        public VehicleModel Vehicle { get; set; }
		public SetAssignedVehicleModel()
		{
		}
    }
}
