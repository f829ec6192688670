// Stand-in for the company's fleet web service: the driver's schedule figures (driving and rest analysis),
// worked out from the driver's seeded driving/rest figures with the EU 561/2006 limits.
using MobileApi.WS.Models.DriverScheduleData;

namespace FleetServer;

public static partial class ServiceApi
{
    static readonly TimeSpan ContinuousLimit = TimeSpan.FromHours(4.5), WeekLimit = TimeSpan.FromHours(56), FortnightLimit = TimeSpan.FromHours(90);

    static string Flag(TimeSpan left) => left > TimeSpan.Zero ? "Green" : "Red";
    static TimeSpan NotNegative(TimeSpan t) => t < TimeSpan.Zero ? TimeSpan.Zero : t;

    /// <summary>The schedule analysis of the device's driver at the given moment.</summary>
    static DriverSchedulerDataModelBlock1AndBlock2 Analyse(ApiCall c, DateTime nowUtc)
    {
        var s = c.Customer.Schedules.FirstOrDefault(x => x.DriverId == c.Device.DriverId);
        if (s == null) return new DriverSchedulerDataModelBlock1AndBlock2 { Success = true, HaveData = false };

        var today = TimeSpan.FromMinutes(s.DrivenTodayMinutes);
        var continuous = TimeSpan.FromMinutes(s.ContinuousDrivingMinutes);
        var week = TimeSpan.FromMinutes(s.DrivenThisWeekMinutes);
        var fortnight = week + TimeSpan.FromMinutes(s.DrivenLastWeekMinutes);
        var dailyLimit = TimeSpan.FromHours(s.DailyDrivesMoreThan9 < 2 ? 10 : 9);

        var weekFree = NotNegative(WeekLimit - week);
        var fortnightFree = NotNegative(FortnightLimit - fortnight);
        var dailyLeft = NotNegative(dailyLimit - today);
        var continuousLeft = NotNegative(ContinuousLimit - continuous);

        // daily rest: within 24 h of the end of the last one; 9 h while reduced rests are left (3 a week), else 11 h
        var lastDailyEnd = nowUtc.AddMinutes(-s.LastDailyRestEndedMinutesAgo);
        var dailyRest = TimeSpan.FromHours(s.ReducedDailyRests < 3 ? 9 : 11);
        var nextDailyRest = lastDailyEnd.AddHours(24) - dailyRest;

        // weekly rest: at the latest after six 24 h periods; 24 h reduced after a regular 45 h one
        var lastWeeklyEnd = nowUtc.AddHours(-s.LastWeeklyRestEndedHoursAgo);
        var nextWeeklyRest = lastWeeklyEnd.AddHours(144);
        var weeklyRest = TimeSpan.FromMinutes(s.LastWeeklyRestMinutes >= 45 * 60 ? 24 * 60 : 45 * 60);
        var weeklyLeft = nextWeeklyRest - nowUtc;
        bool team = TeamMate(c.Customer, c.Device) != null;

        return new DriverSchedulerDataModelBlock1AndBlock2
        {
            Success = true,
            HaveData = true,
            D1_6_Scheduler = new D1_6_SchedulerModel
            {
                ContinuousDrivingPeriodDuration = continuous, Analysis_LackDriving = continuousLeft,
                Analysis_Difference = continuousLeft, Analysis_Flag = Flag(continuousLeft)
            },
            D1_7_Scheduler = new D1_7_SchedulerModel
            {
                ActualDailyDriveDuration = today, Analysis_LackDriving = dailyLeft, Analysis_Difference = dailyLeft, Analysis_Flag = Flag(dailyLeft),
                DailyDrivesMoreThan9 = s.DailyDrivesMoreThan9, AvailabledailyDrivesMoreThan9 = Math.Max(0, 2 - s.DailyDrivesMoreThan9), DrivingType = team
            },
            D1_2_Scheduler = new D1_2_SchedulerModel
            {
                UsedWeeklyDrive = week, FreeWeeklyDrive = weekFree, Analysis_LackDriving = weekFree, Analysis_Difference = weekFree, Analysis_Flag = Flag(weekFree)
            },
            D1_4_Scheduler = new D1_4_SchedulerModel
            {
                UsedFortnightDrive = fortnight, FreeFortnightDrive = fortnightFree, Analysis_LackDriving = fortnightFree,
                Analysis_Difference = fortnightFree, Analysis_Flag = Flag(fortnightFree)
            },
            D1_8_Scheduler = new D1_8_SchedulerModel
            {
                LastDailyRestDateTime = lastDailyEnd, LastDailyRestDuration = TimeSpan.FromMinutes(s.LastDailyRestMinutes),
                ReducedDailyRestNumber = s.ReducedDailyRests, AvailableReducedDailyRest = Math.Max(0, 3 - s.ReducedDailyRests),
                NextRestBegin = nextDailyRest, Analysis_NextRest = nextDailyRest, Analysis_Duration = dailyRest,
                Analysis_Difference = NotNegative(nextDailyRest - nowUtc), Analysis_Flag = Flag(nextDailyRest - nowUtc),
                Analysis_Restrictions_Finded = nextDailyRest <= nowUtc, DrivingStatus = continuous > TimeSpan.Zero
            },
            D1_5_Scheduler = new D1_5_SchedulerModel
            {
                SchedulingTime = nowUtc, UsedWeeklyLong = nowUtc - lastWeeklyEnd, FreeWeeklyLong = NotNegative(weeklyLeft),
                NextWeeklyLongRest = nextWeeklyRest, Analysis_NextRest = nextWeeklyRest, Analysis_Duration = weeklyRest,
                Analysis_Difference = NotNegative(weeklyLeft), Analysis_Flag = Flag(weeklyLeft),
                Analysis_Restrictions_Finded = weeklyLeft < TimeSpan.FromHours(24)
            }
        };
    }

    static object SchedulerData(ApiCall c) => new DriverSchedulerDataModel
    {
        Success = true, HaveData = c.Customer.Schedules.Any(x => x.DriverId == c.Device.DriverId)
    };

    static object SchedulerBlocks(ApiCall c)
    {
        var at = c.Json["SchedulingTimeInUtc"]?.Type == Newtonsoft.Json.Linq.JTokenType.Date
            ? c.Json.Value<DateTime>("SchedulingTimeInUtc").ToUniversalTime() : DateTime.UtcNow;
        return Analyse(c, at);
    }
}
