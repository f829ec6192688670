/*
 * Batch of OptimicedAddPOIModel entries in a list that starts empty, not null.
 */
using System.Collections.Generic;

namespace MobileApi.WS.Models
{
	public class OptimicedPoiListModel
	{
		public List<OptimicedAddPOIModel> Locations;

		public OptimicedPoiListModel() { Locations = new List<OptimicedAddPOIModel>(); }
	}
}
