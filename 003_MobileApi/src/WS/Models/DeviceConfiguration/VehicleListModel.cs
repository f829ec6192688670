/*
 * Wraps a list of vehicles; the list starts null.
 */
using System.Collections.Generic;

namespace MobileApi.WS.Models.DeviceConfiguration
{
	public class VehicleListModel
	{
        public List<VehicleModel> Vehicles { get; set; }

		public VehicleListModel()
		{
		}
	}
}
