/*
 * Position record tied to a device serial and an id; its only constructor requires all four
 * values, so there is no parameterless construction.
 */
namespace MobileApi.WS.Models
{
    public class BaseLocationModel
    {
        public long Id { get; set; }
        public string DeviceSN { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public BaseLocationModel(long id, double latitude, double longitude, string deviceSN)
        {
            Id        = id;
            Latitude  = latitude;
            Longitude = longitude;
            DeviceSN  = deviceSN;
        }
    }
}
