/*
 * Requests scheduler data, adding only Numcli to the base request.
 */
using System;

namespace MobileApi.WS.Models.DriverScheduleData
{
    public class GetDriverSchedulerDataModel : BaseRequestModel
    {
        public Int32 Numcli { get; set; }
    }
}
