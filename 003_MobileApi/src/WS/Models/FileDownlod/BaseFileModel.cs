/*
 * File metadata carrier with the same fields as BaseFileInfoModel, though no inheritance links the
 * two types.
 */
namespace MobileApi.WS.Models.FileDownlod
{
    public class BaseFileModel
    {
        public string DeviceID { get; set; }
        public string FileName { get; set; }
        public string Comment { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Origin { get; set; }
        public string AppVersion { get; set; }

    }
}
