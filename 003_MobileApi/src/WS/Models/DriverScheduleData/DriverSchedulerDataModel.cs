using System;
using System.Collections.Generic;

namespace MobileApi.WS.Models.DriverScheduleData
{
    public class DriverSchedulerDataModel : BaseResultModel
    {
        public bool HaveData { get; set; }

        public string DriverName { get; set; }

        public DateTime LastActivity { get; set; }

        public DateTime CalculationDate { get; set; }

        public bool IsG2 { get; set; }

        public List<WeeklyRestNodeModel> WeeklyRests { get; set; }

        public List<FortnightNodeModel> Fortnights { get; set; }

        public List<CompensationNodeModel> Compensations { get; set; }
    }
}
