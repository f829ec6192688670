/*
 * Assigns the given driver under a Numcli, on top of the BaseRequestModel fields.
 */
using System;
namespace MobileApi.WS.Models.DeviceConfiguration.DriverModels
{
    public class SetAssignedDriverModel : BaseRequestModel
    {
        public DriverModel Driver { get; set; }
        public Int32 Numcli { get; set; }
        public SetAssignedDriverModel()
        {
        }
    }
}
