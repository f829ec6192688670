/*
 * Requests extended scheduler data for a UTC moment.
 */
using System;

namespace MobileApi.WS.Models.DriverScheduleData
{
    public class GetDriverSchedulerExtendedDataModel : BaseRequestModel
    {
        public DateTime SchedulingTimeInUtc { get; set; }

         

        public GetDriverSchedulerExtendedDataModel() {
            SchedulingTimeInUtc = DateTime.UtcNow;
        }

        /// <summary>
        /// Chains to the parameterless constructor, which first sets UtcNow; that value is then
        /// overwritten with the given time.
        /// </summary>
        public GetDriverSchedulerExtendedDataModel(DateTime schedulingTimeInUtc) : this() {
            SchedulingTimeInUtc = schedulingTimeInUtc;
        }

    /// <summary>
    /// Each wider constructor chains to the narrower one, so every one of them ends with the given
    /// schedulingTimeInUtc.
    /// </summary>
    public GetDriverSchedulerExtendedDataModel(DateTime schedulingTimeInUtc,Int32 timeZone) : this(schedulingTimeInUtc) {
            
        }

        public GetDriverSchedulerExtendedDataModel(DateTime schedulingTimeInUtc, Int32 timeZone, Int32 amplitude1,Int32 amplitude2) : this(schedulingTimeInUtc,timeZone)
        {

        }
    }
}
