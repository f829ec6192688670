/*
 * Holds the outcome of reading a driver card for login: a success flag, the holder names, the card
 * number, the issuing state and the raw bytes read. From these it builds the Identifier that
 * CardReaderService.IsLoginValid compares with a driver's identifier. The third constructor copies
 * the holder fields from a ReadingDataModel.
 */
using MobileApi.WS.Models.DeviceConfiguration;

namespace ValvoLor.Readers.Card
{
    public class CardLoginModel
    {
        public bool Succes { get; set; }      

        public string HolderName { get; set; }

        public string HolderSurname { get; set;}

        public string CardNumber { get; set; }

        public NationNumericEnum CardIssuingMemberState { get; set; }

        public string Identifier 
        { 
            get 
            {
                // A non-null CardNumber of at least 16 characters is needed when Succes is true.
                // For "1234567890123456", with a state whose cast gives 7, the result is
                // "1-7-1234567890123-4", and characters after the 14th are dropped. In every other
                // case the result is the empty string.
                if(Succes && CardNumber.Length > 15)
                {
                    return $"1-{(int)CardIssuingMemberState}-{CardNumber.Substring(0, 13)}-{CardNumber.Substring(13, 1)}";
                }

                return string.Empty;
            } 
        }

        public byte[] ReadedFile { get; set; }

        public CardLoginModel()
        {
            // These defaults describe a failed read, with empty strings and no file data.
            Succes = false;
            HolderName = string.Empty;
            HolderSurname = string.Empty;
            CardNumber = string.Empty;
            CardIssuingMemberState = NationNumericEnum.E;
            ReadedFile = null;
        }

        public CardLoginModel(
            bool succes,
            string holderName,
            string holderSurname,
            string cardNumber,
            NationNumericEnum cardIssuingMemberState,
            byte[] readedFile)
        {
            Succes = succes;
            HolderName = holderName;
            HolderSurname = holderSurname;
            CardNumber = cardNumber;
            CardIssuingMemberState = cardIssuingMemberState;
            ReadedFile = readedFile;
        }

        public CardLoginModel(
            bool succes,
            ReadingDataModel readingData,
            byte[] readedFile): 
            this(
                succes,                 
                readingData.HolderName,
                readingData.HolderSurname,
                readingData.CardNumber,
                readingData.CardIssuingMemberState,
                readedFile)
        {
        }
    }
}
