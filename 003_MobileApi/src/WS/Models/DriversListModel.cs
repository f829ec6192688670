/*
 * Wrapper holding a list of DriverModel entries, null until assigned.
 */
using MobileApi.WS.Models.DeviceConfiguration;
using System.Collections.Generic;

namespace MobileApi.WS.Models
{
    public class DriversListModel
    {
        public List<DriverModel> Drivers { get; set; }
    }
}
