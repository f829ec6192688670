/*
 * Place of a load or delivery with address parts, a planned date, a confirmed date and a time zone
 * record for each date.
 */
using System;

namespace MobileApi.WS.Models.FleetManagement
{
    public class OriginModel
    {
        public String Name { get; set; }
        public String AddressShort { get; set; }
        public String FullAddress { get; set; }
        public String Region { get; set; }
        public String PostalCode { get; set; }
        public String Country { get; set; }
        public String Observation { get; set; }
        public DateTime Date { get; set; }
        public TimezoneModel DateTimeZone { get; set; }
        public DateTime ConfirmedDate { get; set; }
        public TimezoneModel ConfirmedDateTimeZone { get; set; }
        /// <summary>
        /// An unset ConfirmedDate keeps the default DateTime.MinValue and reads as not confirmed;
        /// any other value counts as confirmed.
        /// </summary>
        public bool DateConfirmed => ConfirmedDate != DateTime.MinValue;
    }
}
