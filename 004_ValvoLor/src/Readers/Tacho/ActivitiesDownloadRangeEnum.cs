/*
 * Six range choices for an activities download; Card is 0 and so is the default value.
 */
using ValvoLor.Helpers;

namespace ValvoLor.Readers.Tacho
{
    public enum ActivitiesDownloadRangeEnum
    {
        Card,
        CurrentWeek,
        CurrentDay,
        SinceLastDownload,
        SelectedDates,
        All
    }
}
