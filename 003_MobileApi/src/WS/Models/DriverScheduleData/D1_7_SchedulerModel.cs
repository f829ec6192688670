/*
 * Holds a daily driving analysis result, with the DailyDrivesMoreThan9 count and its available
 * counterpart. DrivingType here is a Boolean, not the enum.
 */
using System;

namespace MobileApi.WS.Models.DriverScheduleData {
    public class D1_7_SchedulerModel {

        public TimeSpan ActualDailyDriveDuration { get; set; }
        public TimeSpan Analysis_Difference { get; set; }
        public String Analysis_Flag { get; set; }
        public TimeSpan Analysis_LackDriving { get; set; }
        public int AvailabledailyDrivesMoreThan9 { get; set; }
        public Int32 DailyDrivesMoreThan9 { get; set; }
        public Boolean DrivingType { get; set; }

    }
}
