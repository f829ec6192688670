/*
 * Holds a driver card's identity and activity range and turns them into a download file name in
 * one of three national layouts. GetCardFileName picks the layout from an explicit format.
 * getDriverFileName_Final picks it from the issuing state and passes TRTP06 as the origin to the
 * France and Europe builders, so those names carry the activity range instead of the current time.
 * Each builder passes its text through NameFilter.FilterFileName and returns a fixed
 * UnknownFileName name if anything throws.
 */
using System;
using System.Linq;
using System.Text;

namespace ValvoLor.Readers.Tacho
{
    public class CardOverviewData
    {
        public string CardNumber;
        public NationNumericEnum CardIssuingMemberState;
        public string Name;
        public string Surname;
        public DateTime ActivityBegin;
        public DateTime ActivityEnd;
        public CardOverviewData(string cardNumber, NationNumericEnum nation, string surname, string name, DateTime activityBegin, DateTime activityEnd)
        {
            CardNumber = cardNumber;
            CardIssuingMemberState = nation;
            Name = name;
            Surname = surname;
            ActivityBegin = activityBegin;
            ActivityEnd = activityEnd;
        }
        /// <summary>
        /// A format outside the three handled cases, or an exception from a builder, yields
        /// "UnknownFileName.tgd". The France branch here always asks for the C1B extension.
        /// </summary>
        public string GetCardFileName(VehicleFileNameFormatEnum format, DriverFileOriginEnum origin)
        {
            try
            {
                switch (format)
                {
                    case VehicleFileNameFormatEnum.Europe:
                        return getDriverFileName_Europe(origin);
                    case VehicleFileNameFormatEnum.France:
                        return getDriverFileName_France(origin, false);
                    case VehicleFileNameFormatEnum.Spain:
                        return getDriverFileName_Spain();
                }
                return "UnknownFileName.tgd";
            }
            catch (Exception)
            {
                return "UnknownFileName.tgd";
            }
        }
        /// <summary>
        /// Uses the UTC clock to the minute, so calls in different minutes give different names.
        /// The name does not depend on the activity range.
        /// </summary>
        private string getDriverFileName_Spain()
        {
            try
            {
                return NameFilter.FilterFileName(string.Format("C_{0}_{1}_{2}.{3}",
                    CardNumber, CardIssuingMemberState, DateTime.UtcNow.ToString("yyyyMMdd_HHmm"), FileExtension.TGD));
            }
            catch (Exception)
            {
                return string.Format("UnknownFileName.{0}", FileExtension.TGD);
            }
        }
        /// <summary>
        /// A Card origin stamps the current UTC time between underscores; any other origin writes
        /// the activity begin and end instead. Example: Surname "SURNAME" and Name "NAME" give
        /// "SURNAME NAME", and the filter drops the space, leaving "SURNAMENAME" before the suffix.
        /// </summary>
        private string getDriverFileName_France(DriverFileOriginEnum origin, bool isG2)
        {
            try
            {
                var builder = new StringBuilder(string.Format("{0} {1}", Surname, Name));
                if (origin == DriverFileOriginEnum.Card)
                {
                    builder.AppendFormat("_{0}_", DateTime.UtcNow.ToString("yyyy-MM-dd_HH-mm"));
                }
                else
                {
                    builder.AppendFormat("-{0}-{1}", ActivityBegin.ToString("yyyyMMdd_HHmm"), ActivityEnd.ToString("yyyyMMdd_HHmm"));
                }
                builder.AppendFormat(".{0}", isG2 ? FileExtension.C1C : FileExtension.C1B);

                return NameFilter.FilterFileName(builder.ToString());
            }
            catch (Exception)
            {
                return string.Format("UnknownFileName.{0}", isG2 ? FileExtension.C1C : FileExtension.C1B);
            }
        }
        /// <summary>
        /// Same shape as the France builder, but prefixed "C_" and always ending in the DDD
        /// extension. For a Card origin it stamps the local clock (DateTime.Now) rather than UTC.
        /// </summary>
        private string getDriverFileName_Europe(DriverFileOriginEnum origin)
        {
            try
            {
                var builder = new StringBuilder(string.Format("C_{0} {1}", Surname, Name));

                if (origin == DriverFileOriginEnum.Card)
                {
                    builder.AppendFormat("_{0}_", DateTime.Now.ToString("yyyy-MM-dd_HH-mm"));
                }
                else
                {
                    builder.AppendFormat(
                        string.Format("-{0}-{1}", ActivityBegin.ToString("yyyyMMdd_HHmm"),
                        ActivityEnd.ToString("yyyyMMdd_HHmm")));
                }
                builder.AppendFormat(".{0}", FileExtension.DDD);
                return NameFilter.FilterFileName(builder.ToString());
            }
            catch (Exception)
            {
                return string.Format("UnknownFileName.{0}", FileExtension.DDD);
            }
        }
        /// <summary>
        /// The parameter is a TachoType despite its name, and only G2 and G2V2 select the French
        /// C1C extension. Spain is matched on E and France on FR; every other state takes the
        /// Europe layout.
        /// </summary>
        public string getDriverFileName_Final(TachoType isG2)
        {
            if (CardIssuingMemberState == NationNumericEnum.E)
            {
                return getDriverFileName_Spain();
            }
            else if (CardIssuingMemberState == NationNumericEnum.FR)
            {
                return getDriverFileName_France(DriverFileOriginEnum.TRTP06,
                    new TachoType[] { TachoType.G2, TachoType.G2V2 }.Contains(isG2));
            }
            else
            {
                return getDriverFileName_Europe(DriverFileOriginEnum.TRTP06);
            }
        }
    }
}
