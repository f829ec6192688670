/*
 * Holds a daily rest analysis result: difference and duration, flag, next rest moment, restriction
 * flag, driving status, last daily rest time and length, next rest start, and two reduced daily
 * rest counts.
 */
using System;

namespace MobileApi.WS.Models.DriverScheduleData {
    public class D1_8_SchedulerModel {
              
        public TimeSpan Analysis_Difference { get; set; }

        public TimeSpan Analysis_Duration { get; set; }

        public String Analysis_Flag { get; set; }

        public DateTime Analysis_NextRest { get; set; }

        public Boolean Analysis_Restrictions_Finded { get; set; }

        public Int32 AvailableReducedDailyRest { get; set; }

        public Boolean DrivingStatus { get; set; }

        public DateTime LastDailyRestDateTime { get; set; }

        public TimeSpan LastDailyRestDuration { get; set; }

        public DateTime NextRestBegin { get; set; }

        public Int32 ReducedDailyRestNumber { get; set; }
    }
}
