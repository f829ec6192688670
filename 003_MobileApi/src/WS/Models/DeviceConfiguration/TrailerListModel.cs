/*
 * Wraps a list of trailers; the list starts null.
 */
using System.Collections.Generic;

namespace MobileApi.WS.Models.DeviceConfiguration
{
	public class TrailerListModel
	{
        public List<TrailerModel> Trailers { get; set; }


		public TrailerListModel()
		{
		}
	}
}
