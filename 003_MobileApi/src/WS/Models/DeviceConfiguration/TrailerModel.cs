/*
 * Holds a trailer's id and label; ID starts at -1 and Label starts null.
 */
using System;

using Newtonsoft.Json;

namespace MobileApi.WS.Models.DeviceConfiguration
{
	public class TrailerModel
	{
        public Int32 ID { get; set; }
        public String Label { get; set; }

        
		public TrailerModel()
		{
            this.ID = -1;
		}
	}
}
