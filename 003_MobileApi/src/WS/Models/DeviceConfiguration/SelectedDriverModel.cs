/*
 * Extends DriverModel with the driving slot, Portugal details and a date. The slot defaults to
 * SoloDriving, and PortugalInfo starts null.
 */
using System;

using Newtonsoft.Json;

namespace MobileApi.WS.Models.DeviceConfiguration
{
    public class SelectedDriverModel: DriverModel
    {
        public DrivingType Slot { get; set; }
        public DriverPortugalInfo PortugalInfo { get; set; }
        public DateTime ClandestinosUnregisterDate { get; set; }


		public SelectedDriverModel()
		{
            this.Slot = DrivingType.SoloDriving;
        }
    }
}
