namespace MobileApi.WS.Models.DriverScheduleData
{
    public class DriverSchedulerDataModelBlock1AndBlock2 : BaseResultModel
    {
        public bool HaveData { get; set; }

        public D1_2_SchedulerModel D1_2_Scheduler { get; set; }

        public D1_4_SchedulerModel D1_4_Scheduler { get; set; }

        public D1_5_SchedulerModel D1_5_Scheduler { get; set; }

        public D1_6_SchedulerModel D1_6_Scheduler { get; set; }

        public D1_7_SchedulerModel D1_7_Scheduler { get; set; }

        public D1_8_SchedulerModel D1_8_Scheduler { get; set; }
    }
}
