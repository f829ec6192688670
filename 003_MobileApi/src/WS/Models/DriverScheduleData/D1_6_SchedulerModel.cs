/*
 * Holds a continuous driving analysis result: difference, lacking driving and period duration as
 * TimeSpan values, plus a flag.
 */
using System;

namespace MobileApi.WS.Models.DriverScheduleData
{
    public class D1_6_SchedulerModel
    {          
        public TimeSpan Analysis_Difference { get; set; }

        public String Analysis_Flag { get; set; }

        public TimeSpan Analysis_LackDriving { get; set; }

        public TimeSpan ContinuousDrivingPeriodDuration { get; set; }
    }
}
