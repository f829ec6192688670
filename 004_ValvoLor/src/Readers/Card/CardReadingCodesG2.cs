/*
 * Holds the fixed byte sequences used to talk to a generation-2 card. The commands are ISO 7816
 * APDUs: 00 A4 02 0C 02 plus a two-byte identifier selects an elementary file, and 00 B0 00 00
 * plus a length reads that many bytes from offset zero. Five-byte headers tag the bytes read back.
 * For a file the order is select, then read, and the header and signature header carry the same
 * file identifier as the select. The integer fields are byte indices into the application
 * identification response. Every field is a static array that is not readonly, so a change to an
 * element is seen by every caller.
 */
namespace ValvoLor.Readers.Card
{
    public class CardReadingCodesG2
    {
        /// <summary>
        /// SELECT by DF name (P1 0x04). The Lc byte 0x06 announces the six name bytes that follow,
        /// and P2 0x0C asks the card for no response data.
        /// </summary>
        public static byte[] IS_CARD_VALID = { 0x00, 0xA4, 0x04, 0x0C, 0x06, 0xFF, 0x53, 0x4D, 0x52, 0x44, 0x54 };
        /// <summary>
        /// ISO 7816-8 PERFORM SECURITY OPERATION with P1P2 9E 9A, the compute-digital-signature
        /// form; the final 0x40 asks for 64 bytes back.
        /// </summary>
        public static byte[] GET_DIGITAL_SIGNATURE_CODE = { 0x00, 0x2A, 0x9E, 0x9A, 0x40 };

        // Generic bytes reads for card reading types DDD
        public static byte[] CARD_TYPE_SELECT_FILE = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x01 };
        /// <summary>
        /// Reads five bytes from offset zero of file 05 01, the same file the application
        /// identification select below picks.
        /// </summary>
        public static byte[] CARD_TYPE_READ_TYPE = { 0x00, 0xB0, 0x00, 0x00, 0x05 };

        /// Read application identifier-section 1	
        public static byte[] GET_APP_IDENTIFICATION_SELCT_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x01 };
        /// <summary>
        /// Headers share one layout: two bytes of file identifier, a type byte (0x02 for data, 0x03
        /// for signature), then a two-byte length. Here 00 11 is 17, which matches the Le of the
        /// read below.
        /// </summary>
        public static byte[] GET_APP_IDENTIFICATION_HEADER = { 0x05, 0x01, 0x02, 0x00, 0x11 };
        public static byte[] GET_APP_IDENTIFICATION_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0x11 };
        /// <summary>
        /// Every signature header in this class ends in 00 40, a length of 64 bytes.
        /// </summary>
        public static byte[] APPLICATION_IDENTIFICATION_DIGITAL_SIGNATURE = { 0x05, 0x01, 0x03, 0x00, 64 };
        /// <summary>
        /// The single-byte counts sit at index 3 and index 4 of the 17-byte application
        /// identification response.
        /// </summary>
        public static int NUMBER_OF_EVENTS_PER_TYPE_POSITION = 3;
        public static int NUMBER_OF_FAULTS_PER_TYPE_POSITION = 4;
        /// <summary>
        /// Each two-byte count takes a pair of adjacent indices, with the BYTE2 index one below
        /// BYTE1; places use indices 9 and 10.
        /// </summary>
        public static int NUMBER_OF_PLACE_RECORDS_POSITION_BYTE1 = 10;
        public static int NUMBER_OF_PLACE_RECORDS_POSITION_BYTE2 = 9;
        public static int NUMBER_OF_ACTIVITY_RECORDS_POSITION_BYTE1 = 6;
        public static int NUMBER_OF_ACTIVITY_RECORDS_POSITION_BYTE2 = 5;
        public static int NUMBER_OF_VEHICLE_RECORDS_POSITION_BYTE1 = 8;
        public static int NUMBER_OF_VEHICLE_RECORDS_POSITION_BYTE2 = 7;
        public static int NUMBER_OF_GNSSA_AD_RECORDS_BYTE1 = 12;
        public static int NUMBER_OF_GNSSA_AD_RECORDS_BYTE2 = 11;
        public static int NUMBER_OF_SPECIFIC_CONDITION_RECORDS_BYTE1 = 14;
        public static int NUMBER_OF_SPECIFIC_CONDITION_RECORDS_BYTE2 = 13;
        /// <summary>
        /// Index 16 is the highest used here and is the last byte of a 17-byte response, so the
        /// read needs at least 0x11 bytes.
        /// </summary>
        public static int NUMBER_OF_CARD_VEHICLE_UNIT_RECORDS_BYTE1 = 16;
        public static int NUMBER_OF_CARD_VEHICLE_UNIT_RECORDS_BYTE2 = 15;

        // Read ICC
        public static byte[] ICC_HEADER = { 0x00, 0x02, 0x02, 0x00, 0x19 };
        // Read IC
        public static byte[] IC_HEADER = { 0x00, 0x05, 0x02, 0x00, 0x08 };

        // Read card certificate
        public static byte[] READ_CARD_CERTIFICATE_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0xC1, 0x00 };
        /// <summary>
        /// Certificate files are C1 00, C1 01, C1 08 and C1 09. Each header length of 00 CD (205)
        /// equals the Le of its paired read, so one READ BINARY covers the header length.
        /// </summary>
        public static byte[] CARD_CERTIFICATE_HEADER = { 0xC1, 0x00, 0x02, 0x00, 0xCD };
        public static byte[] READ_CARD_CERTIFICATE_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0xCD };

        // Read card sign certificate
        public static byte[] READ_CARD_SIGN_CERTIFICATE_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0xC1, 0x01 };
        /// <summary>
        /// Same shape as the card certificate, for file C1 01.
        /// </summary>
        public static byte[] CARD_SIGN_CERTIFICATE_HEADER = { 0xC1, 0x01, 0x02, 0x00, 0xCD };
        public static byte[] READ_CARD_SIGN_CERTIFICATE_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0xCD };

        // Read CA Certificate
        public static byte[] READ_CA_CERTIFICATE_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0xC1, 0x08 };
        public static byte[] CA_CERTIFICATE_HEADER = { 0xC1, 0x08, 0x02, 0x00, 0xCD };
        public static byte[] READ_CA_CERTIFICATE_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0xCD };

        // Read Link Certificate
        public static byte[] READ_LINK_CERTIFICATE_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0xC1, 0x09 };
        /// <summary>
        /// The link certificate uses file C1 09 with the same 205-byte read.
        /// </summary>
        public static byte[] LINK_CERTIFICATE_HEADER = { 0xC1, 0x09, 0x02, 0x00, 0xCD };
        public static byte[] READ_LINK_CERTIFICATE_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0xCD };

        //-----------DRIVER SECTION--------------
        // Read Identification
        public static byte[] READIDENTIFICATION_SELECT_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x20 };
        /// <summary>
        /// The identification file 05 20 is 0x8F = 143 bytes, the same length the read below
        /// requests.
        /// </summary>
        public static byte[] READIDENTIFICATION_HEADER = { 0x05, 0x20, 0x02, 0x00, 0x8F };
        public static byte[] READIDENTIFICATION_READ_WRITE_NODE_INFO = { 0x00, 0xB0, 0x00, 0x00, 0x8F };
        public static byte[] IDENTIFICATION_DIGITAL_SIGNATURE = { 0x05, 0x20, 0x03, 0x00, 64 };
        public static byte[] READCARDDOWNLOAD_SELECT_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x0E };
        /// <summary>
        /// File 05 0E is four bytes long; WRITE_DATE_SELECT_FILE_POSITION selects this same file.
        /// </summary>
        public static byte[] READCARDDOWNLOAD_HEADER = { 0x05, 0x0E, 0x02, 0x00, 0x04 };
        public static byte[] READCARDDOWNLOAD_READ_WRITE_NODE_INFO = { 0x00, 0xB0, 0x00, 0x00, 0x04 };
        public static byte[] READCARDDOWNLOAD_DIGITAL_SIGNATURE = { 0x05, 0x0E, 0x03, 0x00, 64 };

        public static byte[] READDRIVINGLICENCE_SELECT_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x21 };
        /// <summary>
        /// The driving licence file 05 21 is 0x35 = 53 bytes.
        /// </summary>
        public static byte[] READDRIVINGLICENCE_HEADER = { 0x05, 0x21, 0x02, 0x00, 0x35 };
        public static byte[] READDRIVINGLICENCE_READ_WRITE_NODE_INFO = { 0x00, 0xB0, 0x00, 0x00, 0x35 };
        public static byte[] READDRIVINLICENCE_DIGITAL_SIGNATURE = { 0x05, 0x21, 0x03, 0x00, 64 };

        // Read driver activity	Card events data
        public static byte[] READEVENTSDATA_SELECT_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x02 };
        /// <summary>
        /// Events (05 02) and faults (05 03) have only a select and a signature header in this
        /// class.
        /// </summary>
        public static byte[] RADEVENTSDATA_DIGITAL_SIGNATURE = { 0x05, 0x02, 0x03, 0x00, 64 };

        // Read driver activity	Card faults data
        public static byte[] READFAULTSDATA_SELECT_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x03 };
        public static byte[] READFAULTSDATA_DIGITAL_SIGNATURE = { 0x05, 0x03, 0x03, 0x00, 64 };

        // Read driver activity	Card driver activity data
        public static byte[] READDRIVERACTIVITYDATA_SELECT_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x04 };
        /// <summary>
        /// Reads four bytes from offset zero of the activity file 05 04.
        /// </summary>
        public static byte[] READDRIVERACTIVITYDATA_DATA = { 0x00, 0xB0, 0x00, 0x00, 0x04 };
        public static byte[] READDRIVERACTIVITY_DATA_DIGITAL_SIGNATURE = { 0x05, 0x04, 0x03, 0x00, 64 };

        // Read vehicles used 
        public static byte[] READ_VEHICLE_USED_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x05 };
        /// <summary>
        /// Le 0x02 reads only the first two bytes of file 05 05. The same two-byte read is used for
        /// places, specific conditions, vehicle units and GNSS places.
        /// </summary>
        public static byte[] READ_VEHICLE_USED_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0x02 };
        public static byte[] READ_VEHICLE_USED_DIGITAL_SIGNATURE = { 0x05, 0x05, 0x03, 0x00, 64 };

        // Read places
        public static byte[] READ_PLACES_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x06 };
        public static byte[] READ_PLACES_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0x02 };
        /// <summary>
        /// Same layout as the other signature headers: file 05 06, type 0x03, 64 bytes.
        /// </summary>
        public static byte[] READ_PLACES_SIGNATURE_HEADER = { 0x05, 0x06, 0x03, 0x00, 0x40 };

        // Read current usage data
        public static byte[] READ_CURRENT_USAGE_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x07 };
        /// <summary>
        /// The current usage file 05 07 is 0x13 = 19 bytes.
        /// </summary>
        public static byte[] CURRENT_USAGE_HEADER = { 0x05, 0x07, 0x02, 0x00, 0x13 };
        public static byte[] READ_CURRENT_USAGE_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0x13 };
        public static byte[] CURRENT_USAGE_DIGITAL_SIGNATURE = { 0x05, 0x07, 0x03, 0x00, 0x40 };

        // Read current usage control activity data
        public static byte[] READ_CONTROL_ACTIVITY_DATA_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x08 };
        /// <summary>
        /// The control activity file 05 08 is 0x2E = 46 bytes.
        /// </summary>
        public static byte[] CONTROL_ACTIVITY_DATA_HEADER = { 0x05, 0x08, 0x02, 0x00, 0x2E };
        public static byte[] READ_CONTROL_ACTIVITY_DATA_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0x2E };
        public static byte[] CONTROL_ACTIVITY_DATA_DIGITAL_SIGNATURE = { 0x05, 0x08, 0x03, 0x00, 0x40 };

        // Read specific conditions File
        public static byte[] READ_SPECIFIC_CONDITIONS_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x22 };
        public static byte[] READ_SPECIFIC_CONDITIONS_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0x02 };
        public static byte[] SPECIFIC_CONDITIONS_DIGITAL_SIGNATURE = { 0x05, 0x22, 0x03, 0x00, 0x40 };
        // Read vehicle units used 
        public static byte[] READ_VEHICLE_UNIT_USED_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x23 };
        public static byte[] READ_VEHICLE_UNIT_USED_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0x02 };
        public static byte[] VEHICLE_UNIT_USED_DIGITAL_SIGNATURE = { 0x05, 0x23, 0x03, 0x00, 0x40 };

        // Read GNSS Places
        public static byte[] READ_GNSS_PLACES_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x24 };
        /// <summary>
        /// GNSS places here are file 05 24.
        /// </summary>
        public static byte[] READ_GNSS_PLACES_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0x02 };
        public static byte[] GNSS_PLACES_DIGITAL_SIGNATURE = { 0x05, 0x24, 0x03, 0x00, 0x40 };


        /// Read Write date section 2
        public static byte[] WRITE_DATE_SELECT_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x0E };
    }
}
