/*
 * Time zone snapshot; the parameterless constructor leaves every field empty, while the bool
 * constructor fills them from the local machine clock whatever argument is passed.
 */
using System;

namespace MobileApi.WS.Models.FleetManagement
{
    public class TimezoneModel
    {
        public String Id { get; set; }
        public DateTime? DateTime { get; set; }
        public DateTime? DateTimeUtc { get; set; }
        public String Text { get; set; }
        public int OffSet { get; set; }

        public TimezoneModel()
        {

        }

        public TimezoneModel(bool autoGenerate)
        {
            TimeZoneInfo timeZone = TimeZoneInfo.Local;
            DateTime now = System.DateTime.Now;
            DateTime utc = System.DateTime.UtcNow;

            this.Id = timeZone.Id;
            // Rebuilt from its parts to drop sub-second ticks; the result has Unspecified kind.
            this.DateTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
            this.DateTimeUtc = utc;
            // Reads the clock again; "GMT" is quoted as a literal so zzz appends the offset,
            // giving e.g. "(GMT+01:00) " followed by the zone's display name.
            this.Text = string.Format("({0}) {1}", System.DateTime.Now.ToString("\"GMT\"zzz"), timeZone.DisplayName);

            DateTime localMachineDateTimeWithoutSeconds = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
            DateTime utcDateTimeWithoutSeconds = new DateTime(utc.Year, utc.Month, utc.Day, utc.Hour, utc.Minute, 0);

            // Both times are cut to the minute before subtracting, so the seconds gap between the
            // two clock reads does not skew the result; local 10:30 and UTC 09:30 give 60.
            this.OffSet = (int)(localMachineDateTimeWithoutSeconds - utcDateTimeWithoutSeconds).TotalMinutes;
        }
    }
}
