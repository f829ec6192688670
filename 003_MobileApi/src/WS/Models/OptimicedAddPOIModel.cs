/*
 * Compact location plus a description and an optional odometer reading.
 */
namespace MobileApi.WS.Models
{
	public class OptimicedAddPOIModel : OptimicedLocationModel
	{
		public string Description { get; set; }
        public int? Odometer { get; set; }

		public OptimicedAddPOIModel() { }
	}
}
