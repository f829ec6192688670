/*
 * Location batch whose public list field starts as an empty list, not null.
 */
using System.Collections.Generic;

namespace MobileApi.WS.Models
{
	public class OptimicedLocationsListModel
	{
		public List<OptimicedLocationModel> Locations;

		public OptimicedLocationsListModel() { Locations = new List<OptimicedLocationModel>(); }
	}
}
