/*
 * Holds the record counts and holder identity parsed from a driver card, and builds the file name
 * under which the card download is saved.
 */
using System;

namespace ValvoLor.Readers.Card
{
    public class ReadingDataModel
    {
        public int NumberOfEventsPerType { get; set; }

        public int NumberOfFaultsPerType { get; set; }

        public int NumberOfPlaceRecords { get; set; }

        public int NumberOfActivityRecords { get; set; }

        public int NumberOfVehicleRecords { get; set; }

        public string HolderSurname { get; set; }

        public string HolderName { get; set; }

        public string CardNumber { get; set; }

        public NationNumericEnum CardIssuingMemberState { get; set; }

        public ReadingDataModel()
        { 
        }

        /// <summary>
        /// The extension follows the issuing state: TGD for E, C1B for FR and DDD for all others.
        /// The time part comes from the local clock to the minute, so two downloads of the same
        /// card within one minute get the same name.
        /// </summary>
        public string GetFileName()
        {
            FileExtension extension = FileExtension.DDD;

            switch (CardIssuingMemberState)
            {
                case NationNumericEnum.E: extension = FileExtension.TGD; break;
                case NationNumericEnum.FR: extension = FileExtension.C1B; break;
                default: extension = FileExtension.DDD; break;
            }

            return $"C_{CardNumber}_{CardIssuingMemberState}_{DateTime.Now.ToString("yyyyMMdd_HHmm")}.{extension.ToString()}";
        }

    }
}
