/*
 * Wraps a DriverModel with a success flag. The parameterless constructor means failure and holds
 * an empty DriverModel, while the one-argument constructor always sets Result to true.
 */
using MobileApi.WS.Models.DeviceConfiguration;

namespace MobileApi.Comun.Models
{
    public class DriverPassResult
    {
        public bool Result { set; get; }
        public DriverModel Driver { set; get; }

        public DriverPassResult()
        {
            Result = false;
            Driver = new DriverModel();
        }

        public DriverPassResult(DriverModel driver)
        {
            Result = true;
            Driver = driver;
        }
    }
}
