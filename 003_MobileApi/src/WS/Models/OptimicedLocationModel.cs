/*
 * Location fix keyed by an integer device id instead of a string, with optional driver, vehicle
 * and trailer ids and an optional DrivingType slot.
 */
using MobileApi.WS.Enums;
using MobileApi.WS.Models.DeviceConfiguration;

namespace MobileApi.WS.Models
{
	public class OptimicedLocationModel
	{
		public int IdDevice { get; set; }
		public double Longitude { get; set; }
		public double Latitude { get; set; }
		public double Altitude { get; set; }
		public double Accuracy { get; set; }
		public double Speed { get; set; }
		public double DistanceSinceLast { get; set; }
		/// <summary>
		/// Nullable, so a missing speed accuracy stays distinct from 0.
		/// </summary>
		public double? SpeedAccuracy { get; set; }
		public string ProviderName { get; set; }
		public System.DateTime LocationTimeUTC { get; set; }
		public State State { get; set; }
		public string AppVersion { get; set; }
		public int? IdDriver { get; set; }
		public int? IdVehicle { get; set; }
		public int? IdTrailer { get; set; }
		public DrivingType? DriverSlot { get; set; }
	}
}
