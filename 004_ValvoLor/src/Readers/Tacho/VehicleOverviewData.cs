/*
 * Holds a vehicle unit's identification, registration and activity dates and derives download file
 * names from them in Spanish, French, European or Siemens layouts. GetVehicleFileName chooses a
 * layout from an explicit format and GetVehicleFileName_Final chooses it from the registration
 * nation. GetCardFileName offers the same choice with card-style variants built from the same
 * registration data. The downloaded-activity range starts as DateTime.MinValue, which the French
 * and European builders treat as unset and leave out of the name. Each layout builder ends in the
 * private FilterFileName and returns a fixed UnknownFileName name with its layout's extension if
 * anything throws.
 */
using System;
using System.Linq;
using System.Text;

namespace ValvoLor.Readers.Tacho
{
    public class VehicleOverviewData
    {
        public string VehicleIdentificationNumber { get; set; }
        public DateTime MinActivityDownloadableDate { get; set; }
        public DateTime MaxActivityDownloadableDate { get; set; }
        public DateTime LastActivityDownloadDate { get; set; }
        public DateTime LastControlDate { get; set; }
        public NationNumericEnum VehicleRegistrationNation { get; set; }
        public string VehicleRegistrationNumber { get; set; }
        /// <summary>
        /// Both range ends start at DateTime.MinValue, meaning no range, and only the setters
        /// change them. The "M_" names include the range only when both ends are set.
        /// </summary>
        public DateTime DownloadedActivitiesBegin { get; set; }
        public DateTime DownloadedActivitesEnd { get; set; }

        public VehicleOverviewData(string vehicleId, NationNumericEnum vehicleNation,
            string vehicleRegNumber, DateTime min, DateTime max, DateTime lastDownload, DateTime lastControl)
        {
            VehicleIdentificationNumber = vehicleId;
            MinActivityDownloadableDate = min;
            MaxActivityDownloadableDate = max;
            LastActivityDownloadDate = lastDownload;
            LastControlDate = lastControl;
            VehicleRegistrationNation = vehicleNation;
            VehicleRegistrationNumber = vehicleRegNumber;

            DownloadedActivitiesBegin =
            DownloadedActivitesEnd = DateTime.MinValue;
        }
        /// <summary>
        /// Leaves VehicleRegistrationNation at its type's default value. That value then decides
        /// the layout in GetVehicleFileName_Final and is written into the Spanish and Siemens
        /// names.
        /// </summary>
        public VehicleOverviewData(string vehicleId, string vehicleRegNumber, DateTime min, DateTime max, DateTime lastDownload, DateTime lastControl)
        {
            VehicleIdentificationNumber = vehicleId;
            MinActivityDownloadableDate = min;
            MaxActivityDownloadableDate = max;
            LastActivityDownloadDate = lastDownload;
            LastControlDate = lastControl;
            VehicleRegistrationNumber = vehicleRegNumber;

            DownloadedActivitiesBegin =
            DownloadedActivitesEnd = DateTime.MinValue;
        }
        /// <summary>
        /// Starts with "S_", the registration number, the nation and the UTC date. Then, for each
        /// byte in trtps in order, it appends the name of every SiemensTrtpsEnum member whose
        /// numeric value equals that byte. Bytes with no matching member add nothing, a repeated
        /// byte appends its name again, and names are joined with no separator, so two bytes
        /// matching members X and Y end the stem in "...XY". A null trtps throws inside the try and
        /// yields "UnknownFileName.tgd".
        /// </summary>
        public string GetSiemensFileName(byte[] trtps)
        {
            try
            {
                var builder = new StringBuilder(
                    string.Format("S_{0}_{1}_{2}", this.VehicleRegistrationNumber,
                    this.VehicleRegistrationNation,
                    DateTime.UtcNow.ToString("yyyy-MM-dd")));

                foreach (byte trtp in trtps)
                {
                    foreach (SiemensTrtpsEnum t in Enum.GetValues(typeof(SiemensTrtpsEnum)))
                    {
                        if (trtp == (byte)t)
                        {
                            builder.AppendFormat("{0}", t);
                        }
                    }
                }
                builder.AppendFormat(".{0}", FileExtension.TGD);
                return FilterFileName(builder.ToString());
            }
            catch (Exception)
            {
                return "UnknownFileName.tgd";
            }
        }
        /// <summary>
        /// Formats other than the three handled cases fall through to "UnknownFileName.tgd". The
        /// France branch here always requests the V1B extension.
        /// </summary>
        public string GetVehicleFileName(VehicleFileNameFormatEnum format)
        {
            try
            {
                switch (format)
                {
                    case VehicleFileNameFormatEnum.Europe:
                        return getVehicleName_Europe();
                    case VehicleFileNameFormatEnum.France:
                        return getVehicleName_France(false);
                    case VehicleFileNameFormatEnum.Spain:
                        return getVehicleName_Spain();
                }
                return "UnknownFileName.tgd";
            }
            catch (Exception)
            {
                return "UnknownFileName.tgd";
            }
        }
        /// <summary>
        /// Only G2 and G2V2 select the V1C extension for French registrations, and the parameter is
        /// a TachoType despite its name. Nations other than E and FR take the European layout.
        /// </summary>
        public string GetVehicleFileName_Final(TachoType isG2)
        {
            if (VehicleRegistrationNation == NationNumericEnum.E)
            {
                return getVehicleName_Spain();
            }
            else if (VehicleRegistrationNation == NationNumericEnum.FR)
            {
                return getVehicleName_France(new TachoType[] { TachoType.G2, TachoType.G2V2}.Contains(isG2));
            }
            else
            {
                return getVehicleName_Europe();
            }
        }
        /// <summary>
        /// Stamps the current UTC time to the minute, so the name changes between calls and ignores
        /// the activity range.
        /// </summary>
        private string getVehicleName_Spain()
        {
            try
            {
                return FilterFileName(
                string.Format("V_{0}_{1}_{2}.{3}",
                this.VehicleRegistrationNumber,
                this.VehicleRegistrationNation,
                DateTime.UtcNow.ToString("yyyyMMdd_HHmm"), FileExtension.TGD));
            }
            catch (Exception)
            {
                return string.Format("UnknownFileName.{0}", FileExtension.TGD);
            }
        }
        /// <summary>
        /// Example: registration "AB 123 CD" with no range gives "M_AB 123 CD" plus the extension,
        /// and the filter removes the spaces, leaving "M_AB123CD".
        /// </summary>
        private string getVehicleName_France(bool isG2)
        {
            try
            {
                var builder = new StringBuilder(string.Format("M_{0}", this.VehicleRegistrationNumber));
                // Both ends must differ from MinValue; if only one is set, the range is left out
                // rather than half-written.
                if (this.DownloadedActivitiesBegin != DateTime.MinValue
                    && this.DownloadedActivitesEnd != DateTime.MinValue)
                {
                    builder.AppendFormat("_{0}_{1}",
                        this.DownloadedActivitiesBegin.ToString("yyyy-MM-dd"),
                        this.DownloadedActivitesEnd.ToString("yyyy-MM-dd"));
                }
                builder.AppendFormat(".{0}", isG2 ? FileExtension.V1C : FileExtension.V1B);
                return FilterFileName(builder.ToString());
            }
            catch (Exception)
            {
                return string.Format("UnknownFileName.{0}", FileExtension.V1B);
            }
        }
        /// <summary>
        /// Builds the same stem as the French builder; only the DDD extension differs.
        /// </summary>
        private string getVehicleName_Europe()
        {
            try
            {
                var builder = new StringBuilder(string.Format("M_{0}", this.VehicleRegistrationNumber));
                if (this.DownloadedActivitiesBegin != DateTime.MinValue
                    && this.DownloadedActivitesEnd != DateTime.MinValue)
                {
                    builder.AppendFormat("_{0}_{1}",
                        this.DownloadedActivitiesBegin.ToString("yyyy-MM-dd"),
                        this.DownloadedActivitesEnd.ToString("yyyy-MM-dd"));
                }

                builder.AppendFormat(".{0}", FileExtension.DDD);
                return FilterFileName(builder.ToString());
            }
            catch (Exception)
            {
                return string.Format("UnknownFileName.{0}", FileExtension.DDD);
            }
        }
        /// <summary>
        /// Each branch builds from the vehicle's registration data. Spain gives a "C_"-prefixed
        /// form of the Spanish vehicle name, while France and Europe give the same "M_" names as
        /// the vehicle builders, with France always using V1B.
        /// </summary>
        public string GetCardFileName(VehicleFileNameFormatEnum format)
        {
            try
            {
                switch (format)
                {
                    case VehicleFileNameFormatEnum.Europe:
                        return getDriverFileName_Europe();
                    case VehicleFileNameFormatEnum.France:
                        return getDriverFileName_France();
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
        /// Same layout as getVehicleName_Spain except for the "C_" prefix.
        /// </summary>
        private string getDriverFileName_Spain()
        {
            try
            {
                return FilterFileName(string.Format("C_{0}_{1}_{2}.{3}",
                this.VehicleRegistrationNumber,
                this.VehicleRegistrationNation,
                DateTime.UtcNow.ToString("yyyyMMdd_HHmm"),
                FileExtension.TGD));
            }
            catch (Exception)
            {
                return string.Format("UnknownFileName.{0}", FileExtension.TGD);
            }
        }
        private string getDriverFileName_France()
        {
            try
            {
                var builder = new StringBuilder(string.Format("M_{0}", this.VehicleRegistrationNumber));
                if (this.DownloadedActivitiesBegin != DateTime.MinValue
                    && this.DownloadedActivitesEnd != DateTime.MinValue)
                {
                    builder.AppendFormat("_{0}_{1}",
                        this.DownloadedActivitiesBegin.ToString("yyyy-MM-dd"),
                        this.DownloadedActivitesEnd.ToString("yyyy-MM-dd"));
                }
                builder.AppendFormat(".{0}", FileExtension.V1B);
                return FilterFileName(builder.ToString());
            }
            catch (Exception)
            {
                return string.Format("UnknownFileName.{0}", FileExtension.V1B);
            }
        }
        private string getDriverFileName_Europe()
        {
            try
            {
                var builder = new StringBuilder(string.Format("M_{0}", this.VehicleRegistrationNumber));
                if (this.DownloadedActivitiesBegin != DateTime.MinValue
                    && this.DownloadedActivitesEnd != DateTime.MinValue)
                {
                    builder.AppendFormat("_{0}_{1}",
                        this.DownloadedActivitiesBegin.ToString("yyyy-MM-dd"),
                        this.DownloadedActivitesEnd.ToString("yyyy-MM-dd"));
                }

                builder.AppendFormat(".{0}", FileExtension.DDD);
                return FilterFileName(builder.ToString());
            }
            catch (Exception)
            {
                return string.Format("UnknownFileName.{0}", FileExtension.DDD);
            }
        }
        private static char[] ILLEGAL_CHARACTERS = { '/', '\n', '\r', '\t', '\0', '\f', '`', '*', '\\', '<', '>', '|', '\"', ' ', '\u0001' };
        /// <summary>
        /// Applies the same rules as NameFilter.FilterFileName: the listed characters, including
        /// spaces, are removed, and ':' and '?' become '_'.
        /// </summary>
        private string FilterFileName(string name)
        {
            for (int i = 0; i < name.Length; i++)
            {
                foreach (char ILLEGAL_CHARACTER in ILLEGAL_CHARACTERS)
                {
                    name = name.Replace(ILLEGAL_CHARACTER.ToString(), "");
                }
            }
            name = name.Replace(":", "_");
            name = name.Replace("?", "_");
            return name;
        }

    }
}
