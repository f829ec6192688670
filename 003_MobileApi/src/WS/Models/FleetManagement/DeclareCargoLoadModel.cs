/*
 * Request declaring a cargo load with pallet counts and a time zone record; inherits language,
 * device id and the computed platform and version.
 */
namespace MobileApi.WS.Models.FleetManagement
{
    public class DeclareCargoLoadModel: BaseRequestModel
    {
        public int CargoID { get; set; }
        public bool IsPalets { get; set; }
        public int SendedPalets { get; set; }
        public int RecivedPalets { get; set; }
        public int DamagedPalets { get; set; }
        public TimezoneModel TimezoneInfo { get; set; }
    }
}
