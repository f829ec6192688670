/*
 * Groups the driver, vehicle, trailer and team driver selected on a device. The constructor fills
 * each part with a new default instance, so none starts null and each starts with ID -1.
 */
using Newtonsoft.Json;

namespace MobileApi.WS.Models.DeviceConfiguration
{
	public class DeviceConfigModel
	{
        public SelectedDriverModel Driver { get; set; }
        public VehicleModel Vehicle { get; set; }
        public TrailerModel Trailer { get; set; }
        public TeamDriverModel TeamDriver { get; set; }



		public DeviceConfigModel()
		{
            Driver = new SelectedDriverModel();
            Vehicle = new VehicleModel();
            Trailer = new TrailerModel();
            TeamDriver = new TeamDriverModel();
        }
	}
}
