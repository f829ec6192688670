/*
 * Adds a second set of select, read and signature-header sequences with the same layout as
 * CardReadingCodesG2. Files are selected by identifiers from 05 25 to 05 30, read from offset
 * zero, and tagged by signature headers that carry the same identifier with type byte 0x03 and
 * length 64.
 */
namespace ValvoLor.Readers.Card
{
    public class CardReadingCodesG2V2
    {


        /// Get application identifier section 1 for Gen2v2
        public static byte[] GET_APP_IDENTIFICATION_SELCT_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x25 };
        /// <summary>
        /// Application identification here is file 05 25 and is 0x0A = 10 bytes long, matching the
        /// read below and shorter than the 17-byte G2 read.
        /// </summary>
        public static byte[] GET_APP_IDENTIFICATION_HEADER = { 0x05, 0x25, 0x02, 0x00, 0x0A };
        public static byte[] GET_APP_IDENTIFICATION_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0x0A };
        public static byte[] APPLICATION_IDENTIFICATION_DIGITAL_SIGNATURE = { 0x05, 0x25, 0x03, 0x00, 64 };
        // Read places for Gen2v2
        public static byte[] READ_PLACES_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x26 };
        /// <summary>
        /// Reads only the first two bytes from offset zero; border crossings, load/unload
        /// operations and load type use the same read.
        /// </summary>
        public static byte[] READ_PLACES_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0x02 };
        public static byte[] PLACES_DIGITAL_SIGNATURE = { 0x05, 0x26, 0x03, 0x00, 0x40 };

        // Read GNSS Places for Gen2v2
        public static byte[] READ_GNSS_PLACES_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x27 };
        public static byte[] READ_GNSS_PLACES_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0x02 };
        /// <summary>
        /// GNSS places use file 05 27 here, not the 05 24 of CardReadingCodesG2.
        /// </summary>
        public static byte[] GNSS_PLACES_DIGITAL_SIGNATURE = { 0x05, 0x27, 0x03, 0x00, 0x40 };


        // Read border crossings for Gen2v2
        public static byte[] READ_BORDER_CROSSING_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x28 };
        public static byte[] READ_BORDER_CROSSING_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0x02 };
        public static byte[] BORDER_CROSSING_DIGITAL_SIGNATURE = { 0x05, 0x28, 0x03, 0x00, 0x40 };


        // Read load unload operations for Gen2v2
        public static byte[] READ_LOAD_UNLOAD_OPERATIONS_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x29 };
        public static byte[] READ_LOAD_UNLOAD_OPERATIONS_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0x02 };
        public static byte[] LOAD_UNLOAD_OPERATIONS_SIGNATURE = { 0x05, 0x29, 0x03, 0x00, 0x40 };

        // Load type entries for Gen2v2
        public static byte[] READ_LOAD_TYPE_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x30 };
        /// <summary>
        /// The load type file identifier bytes are 05 30 in hex.
        /// </summary>
        public static byte[] READ_LOAD_TYPE_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0x02 };
        public static byte[] LOAD_TYPE_SIGNATURE = { 0x05, 0x30, 0x03, 0x00, 0x40 };


    }
}
