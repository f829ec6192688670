/*
 * Returns a driver-card outcome. The parameterless constructor builds a failure with Result false,
 * an empty DriverModel, null content and an empty holder name, while the four-argument constructor
 * always sets Result to true.
 */
using MobileApi.WS.Models.DeviceConfiguration;

namespace MobileApi.Comun.Models
{
    public class DriverCardResult
    {
        public bool Result { get; set; }
        public bool HasToStartReading { get; set; }
        public DriverModel Driver { get; set; }
        /// <summary>
        /// This is null on the failure path, so check Result or test for null before reading the
        /// bytes.
        /// </summary>
        public byte[] FileContent { get; set; }
        public string HolderName { get; set; }

        public DriverCardResult()
        {
            Result = false;
            HasToStartReading = false;
            Driver = new DriverModel();
            FileContent = null;
            HolderName = string.Empty;
        }

        public DriverCardResult(bool hasToStartReading, DriverModel driver, byte[] fileContent, string holderName)
        {
            Result = true;
            Driver = driver;
            HasToStartReading = hasToStartReading;
            FileContent = fileContent;
            HolderName = holderName;
        }
    }
}
