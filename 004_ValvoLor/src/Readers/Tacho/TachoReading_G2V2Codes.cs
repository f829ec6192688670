/*
 * Constants for the tachograph download link: frame header bits, service identifiers with their
 * positive replies, unit addresses, retry and delay settings, and the transfer codes of each
 * tachograph generation. TachoReadingHelper turns a transfer code into a display name by trying
 * the first-generation, G2 and G2V2 tables in that order, so a value defined in more than one
 * table takes its name from the first switch that lists it.
 */
using Traducciones = MobileApi.Traducciones;

namespace ValvoLor.Readers.Tacho
{
    public class FmtHeader
    {
        /// <summary>
        /// The low six header bits hold the data length, 0 to 63; the top two bits pick the frame
        /// format that DecodeResponse switches on.
        /// </summary>
        public const byte MASK_LENGTH = 0x3f;
        public const byte ADR = 0x80;
        public const byte ADR_SID = 0x81;
        public const byte NO_ADR = 0x00;
        public const byte LOG_ADR = 0xc0;
    }

    /// <summary>
    /// Each positive reply is its request with bit 0x40 set: 0x10 becomes 0x50, 0x35 becomes 0x75,
    /// 0x81 becomes 0xC1.
    /// </summary>
    public class Sids
    {
        public const byte StartCommunicationRequest = 0x81;
        public const byte PositiveResponseStartCommunication = 0xC1;

        public const byte StartDiagnosticSessionRequest = 0x10;
        public const byte PositiveResponseStartDiagnostic = 0x50;

        public const byte LinkControlService = 0x87;
        public const byte LinkControlPositiveResponse = 0xc7;

        public const byte RequestUpload = 0x35;
        public const byte PositiveResponseRequestUpload = 0x75;

        public const byte TransferDataRequest = 0x36;
        public const byte PositiveResponseTransferData = 0x76;

        public const byte RequestTransferExit = 0x37;
        public const byte PositiveResponseRequestTransferExit = 0x77;

        public const byte StopCommunicationRequest = 0x82;
        public const byte PositiveResponseStopCommunication = 0xc2;

        public const byte AcknowledgeSubMessage = 0x83;

        /// <summary>
        /// DecodeResponse drops frames carrying this identifier with 0x78 two bytes after it.
        /// </summary>
        public const byte NegativeResponse = 0x7f;
    }
    public class TachoReadingCodes
    {
        public const byte VU_ADR = 0xEE;
        public const byte IDE_ADR = 0xF0;
        public const int MAX_RETRIES = 3;
        public const int BYTE_DELAY = 7;
        public const int PACKET_DELAY = 10;
        public const int BUFFER_SIZE = 260;
        /// <summary>
        /// Laid out as header, VU_ADR target, IDE_ADR source, StartCommunicationRequest, then the
        /// GetCrc checksum of the first four bytes: 0x81 + 0xEE + 0xF0 + 0x81 = 0x2E0, low byte
        /// 0xE0. Header 0x81 declares one data byte, giving 3 + 1 + 1 = 5 bytes.
        /// </summary>
        public static byte[] START_COM_PACKET = { 0x81, VU_ADR, IDE_ADR, 0x81, 0xE0 };
        public static byte[] DOWNLOAD_REQUES_TEMPLATE = { 0x00, 0x00, 0x00, 0x00, 0x00, 0xFF, 0xFF, 0xFF, 0xFF };
        public const byte START_DIAGNOSTIC_SESSION_EXT = 0x81; // StartDiagnosticSession: standard diagnostic session
        public const byte TACHO_NODE_RETURN_CODE_NOT_AVAILABLE = 0xFA; // negative response: data not available
        public const byte TACHO_NODE_RETURN_CODE_OTPOR = 0x31; // negative response: request out of range
    }
    /// <summary>
    /// First-generation transfer codes run 1 to 6 and 0x11 to 0x16; NONE is not a case in
    /// GetNameOfCurrentTrtp.
    /// </summary>
    public class TrtpCodes
    {
        public const byte NONE = 0;
        public const byte OVERVIEW = 1;
        public const byte ACTIVITIES = 2;
        public const byte EVENT_FAULTS = 3;
        public const byte DETAILED_SPEED = 4;
        public const byte TECHNICAL_DATA = 5;
        public const byte CARD_DOWNLOAD = 6;
        public const byte S_17 = 0x11;
        public const byte S_18 = 0x12;
        public const byte S_19 = 0x13;
        public const byte S_20 = 0x14;
        public const byte S_21 = 0x15;
        public const byte S_22 = 0x16;
    }

    /// <summary>
    /// G2 codes run from 0x21 to 0x26, right after the first-generation ones.
    /// </summary>
    public class TrtpCodes_G2
    {
        //G2 Archivos
        public const byte OVERVIEW = 0x21; //33
        public const byte ACTIVITIES = 34;
        public const byte EVENT_FAULTS = 35;
        public const byte DETAILED_SPEED = 36;
        public const byte TECHNICAL_DATA = 37;
        public const byte CARD_DOWNLOAD = 38;
    }

    //Segunda Version (2.X)
    public class TrtpCodes_G2V2
    {
        //G2 Archivos
        public const byte DOWNLOAD_INTERFACE_VERSION = 0x00;
        public const byte OVERVIEW = 0x31; //49
        public const byte ACTIVITIES = 50; //0x32;
        public const byte EVENT_FAULTS = 51; // 0x33;
        public const byte TECHNICAL_DATA = 53; // 0x35;
        /// <summary>
        /// 0x24 equals the G2 DETAILED_SPEED value, and this constant is not in the helper's G2V2
        /// switch, so 0x24 is named by the G2 branch.
        /// </summary>
        public const byte DETAILED_SPEED = 0x24;
    }

    public class TachoReadingHelper
    {
        /// <summary>
        /// Returns the translated node name for first-generation and G2 codes and a fixed English
        /// label for G2V2 codes.
        /// </summary>
        public static string GetNameOfCurrentTrtp(byte Trtp)
        {
            //G1
            switch (Trtp)
            {
                case TrtpCodes.OVERVIEW:
                    return Traducciones.Translations.node_overview;
                case TrtpCodes.ACTIVITIES:
                    return Traducciones.Translations.node_activities;
                case TrtpCodes.EVENT_FAULTS:
                    return Traducciones.Translations.node_events_faults;
                case TrtpCodes.DETAILED_SPEED:
                    return Traducciones.Translations.node_detailed_speed;
                case TrtpCodes.TECHNICAL_DATA:
                    return Traducciones.Translations.node_technical_data;
                case TrtpCodes.CARD_DOWNLOAD:
                    return Traducciones.Translations.node_card_download;
                case TrtpCodes.S_17:
                    return Traducciones.Translations.node_s17;
                case TrtpCodes.S_18:
                    return Traducciones.Translations.node_s18;
                case TrtpCodes.S_19:
                    return Traducciones.Translations.node_s19;
                case TrtpCodes.S_20:
                    return Traducciones.Translations.node_s20;
                case TrtpCodes.S_21:
                    return Traducciones.Translations.node_s21;
                case TrtpCodes.S_22:
                    return Traducciones.Translations.node_s22;
            }
            //G2
            switch (Trtp)
            {
                case TrtpCodes_G2.OVERVIEW:
                    return Traducciones.Translations.node_overview;
                case TrtpCodes_G2.ACTIVITIES:
                    return Traducciones.Translations.node_activities;
                case TrtpCodes_G2.EVENT_FAULTS:
                    return Traducciones.Translations.node_events_faults;
                case TrtpCodes_G2.DETAILED_SPEED:
                    return Traducciones.Translations.node_detailed_speed;
                case TrtpCodes_G2.TECHNICAL_DATA:
                    return Traducciones.Translations.node_technical_data;
                case TrtpCodes_G2.CARD_DOWNLOAD:
                    return Traducciones.Translations.node_card_download;
            }

            //G2 V2
            switch (Trtp)
            {
                // Code 0 is not matched by the first-generation switch, so it reaches this label.
                case TrtpCodes_G2V2.DOWNLOAD_INTERFACE_VERSION:
                    return "DOWNLOAD_INTERFACE_VERSION G2V2";
                case TrtpCodes_G2V2.OVERVIEW:
                    return "OVERVIEW G2V2";
                case TrtpCodes_G2V2.ACTIVITIES:
                    return "ACTIVITIES G2V2";
                case TrtpCodes_G2V2.EVENT_FAULTS:
                    return "EVENT_FAULTS G2V2";
                case TrtpCodes_G2V2.TECHNICAL_DATA:
                    return "TECHNICAL_DATA G2V2";
            }
            // Codes found in no table get the translated none text.
            return Traducciones.Translations.none;
        }
    }
}
