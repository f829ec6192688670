/*
 * Holds a weekly driving analysis result: a flag string, lacking and difference durations, and
 * free and used weekly driving time.
 */
using System;

namespace MobileApi.WS.Models.DriverScheduleData
{
    public class D1_2_SchedulerModel
    {
        public String Analysis_Flag { get; set; }

        public TimeSpan Analysis_LackDriving { get; set; }

        public TimeSpan Analysis_Difference { get; set; }

        public TimeSpan FreeWeeklyDrive { get; set; }

        public TimeSpan UsedWeeklyDrive { get; set; }
    }
}
