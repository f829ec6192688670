/*
 * Two modes: Rest (0) and Scheduler (1).
 */
namespace MobileApi.Comun.Enums
{
    public enum SchedulerOrRestType
    {
        Rest,
        Scheduler
    }
}
