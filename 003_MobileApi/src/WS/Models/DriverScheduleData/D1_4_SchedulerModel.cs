/*
 * Has the same shape as the weekly model but covers a fortnight: flag, lacking and difference
 * durations, and free and used fortnight driving.
 */
using System;

namespace MobileApi.WS.Models.DriverScheduleData
{
    public class D1_4_SchedulerModel
    {
        public String Analysis_Flag { get; set; }

        public TimeSpan Analysis_LackDriving { get; set; }

        public TimeSpan Analysis_Difference { get; set; }
        public TimeSpan FreeFortnightDrive { get; set; }
        public TimeSpan UsedFortnightDrive { get; set; }
    }
}
