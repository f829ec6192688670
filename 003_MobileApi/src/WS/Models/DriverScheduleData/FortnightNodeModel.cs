/*
 * Holds one fortnight row for display. The index, date span, two maximum times and shortfall all
 * come pre-formatted as strings, along with a warning type, a fine name and a red mark.
 */
using System;

namespace MobileApi.WS.Models.DriverScheduleData
{
    public class FortnightNodeModel
    {
        public String Index { get; set; }
        public String BeginEndDate { get; set; }
        public String MaxTime_1 { get; set; }
        public String MaxTime_2 { get; set; }
        public String Shortfall { get; set; }
        public SchedulerWarningType Type { get; set; }
        public String FineName { get; set; }
        public Boolean MarkRed { get; set; }

        /// <summary>
        /// The only constructor takes all eight values, so no empty instance exists. The beginEnd
        /// parameter fills BeginEndDate.
        /// </summary>
        public FortnightNodeModel(String index, String beginEnd, String maxTime_1, String maxTime_2, String shortfall, SchedulerWarningType type, String fineName, Boolean markRed)
        {
            this.Index = index;
            this.BeginEndDate = beginEnd;
            this.MaxTime_1 = maxTime_1;
            this.MaxTime_2 = maxTime_2;
            this.Shortfall = shortfall;
            this.Type = type;
            this.FineName = fineName;
            this.MarkRed = markRed;
        }
    }
}
