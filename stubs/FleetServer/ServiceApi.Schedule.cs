// Stand-in for the company's fleet web service: the driver's schedule figures (driving and rest analysis),
// worked out from the driver's seeded driving/rest figures with the EU 561/2006 limits.
using System.Globalization;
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

    static readonly int RegularWeeklyRest = 45 * 60, ReducedWeeklyRest = 24 * 60;

    static string Hours(int minutes) => $"{minutes / 60:00}:{minutes % 60:00}h";
    static int Week(DateTime d) => ISOWeek.GetWeekOfYear(d);

    /// <summary>The weekly rest analysis of the device's driver: each weekly rest (too short, or begun more than six
    /// 24 h periods after the last one, is marked), each two consecutive weeks (two regular rests, or one regular and
    /// one reduced) and the compensation of each reduced rest, taken en bloc with a later rest within three weeks.</summary>
    static object SchedulerData(ApiCall c)
    {
        var s = c.Customer.Schedules.FirstOrDefault(x => x.DriverId == c.Device.DriverId);
        if (s == null) return new DriverSchedulerDataModel { Success = true, HaveData = false };

        var now = DateTime.UtcNow;
        var rests = s.WeeklyRests.OrderBy(r => r.Begin).ToList();
        var minutes = rests.Select(r => (int)(r.End - r.Begin).TotalMinutes).ToList();
        var weeklyRests = new List<WeeklyRestNodeModel>();
        int lastAssigned = 0;
        for (int i = 0; i < rests.Count; i++)
        {
            int assigned = Week(rests[i].Begin) == lastAssigned ? Week(rests[i].Begin.AddDays(7)) : Week(rests[i].Begin);
            lastAssigned = assigned;
            bool late = i > 0 && (rests[i].Begin - rests[i - 1].End).TotalHours > 144;
            weeklyRests.Add(new WeeklyRestNodeModel(i + 1, rests[i].Begin, rests[i].End, minutes[i], Week(rests[i].Begin), assigned,
                minutes[i] < ReducedWeeklyRest || late) { GNSSCityCountry = s.IsG2 ? rests[i].City : null });
        }

        var fortnights = new List<FortnightNodeModel>();
        for (int i = 0; i + 1 < rests.Count; i++)
        {
            int longer = Math.Max(minutes[i], minutes[i + 1]), shorter = Math.Min(minutes[i], minutes[i + 1]);
            var type = shorter >= RegularWeeklyRest ? SchedulerWarningType.O
                : shorter < ReducedWeeklyRest ? SchedulerWarningType.C
                : longer >= RegularWeeklyRest ? SchedulerWarningType.A : SchedulerWarningType.B;
            fortnights.Add(new FortnightNodeModel($"{i + 1}-{i + 2}", $"{rests[i].Begin:dd/MM/yyyy} - {rests[i + 1].End:dd/MM/yyyy}",
                Hours(longer), Hours(shorter), Hours(Math.Max(0, RegularWeeklyRest - shorter)), type, null,
                type == SchedulerWarningType.B || type == SchedulerWarningType.C));
        }

        var compensations = new List<CompensationNodeModel>();
        for (int i = 0; i < rests.Count; i++)
        {
            if (minutes[i] >= RegularWeeklyRest || minutes[i] < ReducedWeeklyRest) continue;
            int owed = RegularWeeklyRest - minutes[i];
            int by = Enumerable.Range(i + 1, rests.Count - i - 1)
                .FirstOrDefault(j => rests[j].Begin <= rests[i].End.AddDays(21) && minutes[j] - RegularWeeklyRest >= owed, -1);
            compensations.Add(by < 0 ? new CompensationNodeModel((i + 1).ToString(), owed, null, 0)
                : new CompensationNodeModel((i + 1).ToString(), owed, $"{by + 1} ({rests[by].Begin:dd/MM/yyyy})", minutes[by] - RegularWeeklyRest));
        }

        return new DriverSchedulerDataModel
        {
            Success = true, HaveData = true, DriverName = c.Driver?.Name, IsG2 = s.IsG2,
            LastActivity = now.AddMinutes(-s.LastActivityMinutesAgo), CalculationDate = now,
            WeeklyRests = weeklyRests, Fortnights = fortnights, Compensations = compensations
        };
    }

    static object SchedulerBlocks(ApiCall c)
    {
        var at = c.Json["SchedulingTimeInUtc"]?.Type == Newtonsoft.Json.Linq.JTokenType.Date
            ? c.Json.Value<DateTime>("SchedulingTimeInUtc").ToUniversalTime() : DateTime.UtcNow;
        return Analyse(c, at);
    }
}
