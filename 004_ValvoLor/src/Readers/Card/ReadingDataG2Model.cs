/*
 * Extends the card reading data with the record counts and layout flag of the second-generation
 * card format. It builds a file name whose extension for FR cards differs from the base class.
 */
using System;

namespace ValvoLor.Readers.Card
{
    public class ReadingDataG2Model : ReadingDataModel
    {
        public int NumberOfGnssAdRecords { get; set; }
        public int NumberOfSpecificConditionRecords { get; set; }
        public int NumberOfCardVehicleUnitRecords { get; set; }
        public bool IsG2V2 { get; set; }
        public int lenghtOfFollowingData { get; set; }
        public int noOfBorderCrossingRecords { get; set; }
        public int noOfLoadUnloadRecords { get; set; }
        public int noOfLoadTypeEntryRecords { get; set; }
        public int VuConfigurationLengthRange { get; set; }

        public ReadingDataG2Model()
        {
            // IsG2V2 stays false until the caller sets it.
            IsG2V2 = false;
        }

        /// <summary>
        /// Hides rather than overrides the base GetFileName, so a call through a ReadingDataModel
        /// reference runs the base version and gives FR cards C1B instead of C1C. Example:
        /// C_&lt;CardNumber&gt;_FR_&lt;local time as yyyyMMdd_HHmm&gt;.C1C.
        /// </summary>
        public string GetFileName()
        {
            FileExtension extension = FileExtension.DDD;

            switch (CardIssuingMemberState)
            {
                case NationNumericEnum.E: extension = FileExtension.TGD; break;
                case NationNumericEnum.FR: extension = FileExtension.C1C; break;
                default: extension = FileExtension.DDD; break;
            }

            return $"C_{CardNumber}_{CardIssuingMemberState}_{DateTime.Now.ToString("yyyyMMdd_HHmm")}.{extension.ToString()}";
        }

    }
}
