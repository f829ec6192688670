/*
 * Request and result shapes for clandestine checks: a query by customer, driver and vehicle, a
 * save request wrapping one ClandestinesCheckModel with its ids, a result list built on
 * BaseResultModel, and a send request listing NFAX values, an email and a date-range text.
 */
using System.Collections.Generic;

namespace MobileApi.WS.Models
{
    public class ClandestinesCheckRequestModelWS : BaseRequestModel
    {
        public int    Numcli { get; set; }
        public int    IdDriver { get; set; }
        public int    IdVehicle { get; set; }

        public ClandestinesCheckRequestModelWS() { }
    }

    public class SaveClandestinesCheckRequestModelWS : BaseRequestModel
    {
        public int    IdClandestine { get; set; }
        public int    Numcli { get; set; }
        public int    IdDriver { get; set; }
        public int    IdVehicle { get; set; }

        /// <summary>
        /// The nested check also has its own Numcli, IdDriver and IdVehicle beside these fields.
        /// </summary>
        public ClandestinesCheckModel ClandestineCheck { get; set; }
    }

    public class ClandestinesCheckResultModelWS : BaseResultModel
    {
        public List<ClandestinesCheckModel> ClandestinesChecks { get; set; }
    }

    public class SendClandestinosToPoliceWS : BaseRequestModel
    {
        public List<long>  Nfaxes { get; set; }
        public string Email { get; set; }
        public string DatesRanges { get; set; }
    }

}
