/*
 * Five scheduler warning letters, valued 0 to 4 in declared order.
 */
namespace MobileApi.WS.Models.DriverScheduleData
{
    public enum SchedulerWarningType
    {
        A,
        B,
        C,
        D,
        O
    }
}
