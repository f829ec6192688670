/*
 * Requests drivers by Numcli and user id; both default to -1 when not supplied.
 */
using System;

namespace MobileApi.WS.Models.DeviceConfiguration
{
	public class GetDriversModel
	{
        public Int32 Numcli { get; set; }
        public Int32 UserId { get; set; }

		public GetDriversModel()
		{
            this.Numcli = -1;
            this.UserId = -1;
		}
	}
}
