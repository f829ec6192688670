/*
 * Holds one weekly rest row with its begin, end, Int32 duration, natural and assigned week, and a
 * red mark.
 */
using System;

namespace MobileApi.WS.Models.DriverScheduleData
{
    public class WeeklyRestNodeModel {

        public Int32 Index { get; set; }
        public DateTime Begin { get; set; }
        public DateTime End { get; set; }
        public Int32 Duration { get; set; }
        public Int32 NaturalWeek { get; set; }
        public Int32 AssignedWeek { get; set; }
        public Boolean MarkRed { get; set; }
        public String GNSSCityCountry { get; set; }
        /// <summary>
        /// The GNSS fields are not part of the constructor and stay null until assigned.
        /// </summary>
        public DateTime? GNSSDateTimeUTC { get; set; }
        public DateTime? GNSSDateTime { get; set; }
        /// <summary>
        /// There is no parameterless constructor, so each row needs these seven values.
        /// </summary>
        public WeeklyRestNodeModel(Int32 index, DateTime begin, DateTime end, Int32 duration, Int32 naturalWeek, Int32 assignedWeek, Boolean markRed) {
            this.Index = index;
            this.Begin = begin;
            this.End = end;
            this.Duration = duration;
            this.NaturalWeek = naturalWeek;
            this.AssignedWeek = assignedWeek;
            this.MarkRed = markRed;
        }

    }
}
