/*
 * Holds a weekly long rest analysis result, mixing TimeSpan durations, DateTime moments for the
 * next rest and the scheduling time, a flag string and a restrictions-found boolean.
 */
using System;

namespace MobileApi.WS.Models.DriverScheduleData
{
    public class D1_5_SchedulerModel
    {
        public TimeSpan Analysis_Difference { get; set; }

        public TimeSpan Analysis_Duration { get; set; }

        public String Analysis_Flag { get; set; }

        public DateTime Analysis_NextRest { get; set; }

        public Boolean Analysis_Restrictions_Finded { get; set; }

        public TimeSpan FreeWeeklyLong { get; set; }

        public DateTime NextWeeklyLongRest { get; set; }

        public DateTime SchedulingTime { get; set; }

        public TimeSpan UsedWeeklyLong { get; set; }
    }
}
