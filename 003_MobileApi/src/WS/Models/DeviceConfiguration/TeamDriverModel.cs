/*
 * Holds the second driver in a team, defaulting to ID -1, empty strings and the Driver slot.
 */
using System;

namespace MobileApi.WS.Models.DeviceConfiguration
{
	public class TeamDriverModel
	{
        public Int32 ID { get; set; }
        public String Name { get; set; }
        public DrivingType Slot { get; set; }
        public String Identifier { get; set; }
        public Boolean IsUnknown { 
            get
            {
                // Derived, not stored: any ID other than -1 counts as known, so assigning an ID is
                // enough.
                return this.ID == -1;
            }
        }


		public TeamDriverModel()
		{
            this.ID = -1;
            this.Name = String.Empty;
            this.Slot = DrivingType.Driver;
            this.Identifier = String.Empty;
        }
	}
}
