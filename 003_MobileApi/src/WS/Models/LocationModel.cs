/*
 * One position fix sent by a device: coordinates, altitude, accuracy, speed, distance since the
 * previous fix, provider name, UTC time, a State and the app version.
 */
using MobileApi.WS.Enums;
using System;

namespace MobileApi.WS.Models
{
    public class LocationModel
    {
        public string DeviceID { get; set; }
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
        public DateTime LocationTimeUTC { get; set; }
        public State State { get; set; }
        public string AppVersion { get; set; }
    }
}
