/*
 * Describes which activity period to download and for which tachograph generation; From and To
 * stay null when no date span applies.
 */
using System;
using Plugin.BluetoothClassic.Abstractions;
using Xamarin.Forms;

namespace ValvoLor.Readers.Tacho
{
    public struct DownloadRange
    {
        public DownloadRange(ActivitiesDownloadRangeEnum range, int days, TachoType isG2)
        {
            var now = System.DateTime.Now.Date;

            Range = range;
            // Both dates are local midnights: days = 7 sets From seven days before today and To
            // today.
            From = now.AddDays(-1 * days);
            To = now;
            IsG2 = isG2;
        }

        public DownloadRange(ActivitiesDownloadRangeEnum range, TachoType isG2)
        {
            Range = range;
            From = null;
            To = null;
            IsG2 = isG2;
        }

        public ActivitiesDownloadRangeEnum Range { get; set; }
        public DateTime? From { get; set; }
        public DateTime? To { get; set; }
        public TachoType IsG2 { get; set; }
    }
}
