/*
 * Holds one compensation row: a week and its duration, plus what it was compensated with and that
 * duration.
 */
using System;

namespace MobileApi.WS.Models.DriverScheduleData
{
    public class CompensationNodeModel
    {
        public String WeekIndex { get; set; }
        public Int32 Duration { get; set; }
        public String CompensatedWith { get; set; }
        public Int32 CompensatedWithDuration { get; set; }

        /// <summary>
        /// There is no parameterless constructor, so every row is built with all four values. The
        /// weekIndexc parameter fills WeekIndex.
        /// </summary>
        public CompensationNodeModel(String weekIndexc, Int32 duration, String compensatedWith, Int32 compensatedWithDuration)
        {
            this.WeekIndex = weekIndexc;
            this.Duration = duration;
            this.CompensatedWith = compensatedWith;
            this.CompensatedWithDuration = compensatedWithDuration;
        }
    }
}
