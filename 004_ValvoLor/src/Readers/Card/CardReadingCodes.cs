/*
 * Holds the fixed byte sequences and index constants used to talk to the card, grouped by the card
 * file they address. Most groups follow one shape: a select array ending in two identifying bytes,
 * a header array that starts with those same two bytes, a read array whose last byte matches the
 * header's last byte, and a signature array made of the two bytes followed by 0x01, 0x00, 0x80.
 * All members are static, so every reader shares the same array instances.
 */
using System;

namespace ValvoLor.Readers.Card
{
	/// <summary>
	/// Only static fields; nothing here is computed at run time.
	/// </summary>
	public class CardReadingCodes
	{
		/// <summary>
		/// Empty constructor; every member is static, so an instance carries nothing.
		/// </summary>
		public CardReadingCodes()
		{

		}

		/// <summary>
		/// Arrays compare by reference with ==, so checking a reply against this needs an
		/// element-by-element comparison.
		/// </summary>
		public static Byte[] VALID_RESPONSE = { 0x90, 0x00 };
		public static Byte CARD_TYPE_DRIVER = 0x01;

		//Aseguramos el paquete
		public static Byte[] START_BYTES = { 0x0C, 0x0E, 0x19, 0x55 };
		/// <summary>
		/// Paired with START_BYTES; both are four-byte arrays.
		/// </summary>
		public static Byte[] END_BYTES = { 0x5C, 0x2D, 0x3F, 0x2D };



		//Vemos si la tarjeta es válida
		public static Byte[] IS_CARD_VALID = { 0x00, 0xA4, 0x04, 0x0C, 0x06, 0xFF, 0x54, 0x41, 0x43, 0x48, 0x4F };

		//Position to read the icc file
		public static Byte[] ICC_SELECT_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x00, 0x02 };
		/// <summary>
		/// Starts with 0x00, 0x02, the last two bytes of ICC_SELECT_FILE_POSITION, and ends with
		/// 0x19, the last byte of ICC_READ_WRITE_NODE_INFO; the same ties between select, header
		/// and read arrays repeat in each group below.
		/// </summary>
		public static Byte[] ICC_HEADER = { 0x00, 0x02, 0x00, 0x00, 0x19 };
		/// <summary>
		/// Every read array in this class shares 0x00, 0xB0, 0x00, 0x00 and differs only in its
		/// final byte.
		/// </summary>
		public static Byte[] ICC_READ_WRITE_NODE_INFO = { 0x00, 0xB0, 0x00, 0x00, 0x19 };

		//Position to read the IC file
		public static Byte[] IC_SELECT_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x00, 0x05 };
		public static Byte[] IC_HEADER = { 0x00, 0x05, 0x00, 0x00, 0x08 };
		public static Byte[] IC_READ_WRITE_NODE_INFO = { 0x00, 0xB0, 0x00, 0x00, 0x08 };

		//Card type code
		public static Byte[] CARD_TYPE_SELECT_FILE = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x01 };
		public static Byte[] CARD_TYPE_READ_TYPE = { 0x00, 0xB0, 0x00, 0x00, 0x05 };

		//Hash Perfrom
		public static Byte[] HASH_PERFORM_CODE = { 0x80, 0x2A, 0x90, 0x00 };

		//Car Get (Sign) Application Identification code
		public static Byte[] GET_DIGITAL_SIGNATURE_CODE = { 0x00, 0x2A, 0x9E, 0x9A, 0x80 };

		//Reading Apllication Identification Code
		public static Byte[] GET_APP_IDENTIFICATION_SELCT_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x01 };
		/// <summary>
		/// Its select array above is byte-for-byte equal to CARD_TYPE_SELECT_FILE, so both groups
		/// address the same file bytes 0x05, 0x01; this header's final 0x0A matches
		/// GET_APP_IDENTIFICATION_READ_WRITE_NODE.
		/// </summary>
		public static Byte[] GET_APP_IDENTIFICATION_HEADER = { 0x05, 0x01, 0x00, 0x00, 0x0A };
		public static Byte[] GET_APP_IDENTIFICATION_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0x0A };
		/// <summary>
		/// Signature arrays follow one shape: the group's two file bytes, then 0x01, 0x00, 0x80.
		/// </summary>
		public static Byte[] APPLICATION_IDENTIFICATION_DIGITAL_SIGNATURE = { 0x05, 0x01, 0x01, 0x00, 0x80 };

		//Events and Faults Data Codes
		public static int NUMBER_OF_EVENTS_PER_TYPE_POSITION = 3;
		/// <summary>
		/// These ints are positions, not command bytes; the events and faults groups below have no
		/// header or read array of their own.
		/// </summary>
		public static int NUMBER_OF_FAULTS_PER_TYPE_POSITION = 4;

		// Driver activity and vehicle used
		//The number of place records 
		public static int NUMBER_OF_PLACE_RECORDS_POSITION = 9;

		// These codes represent the bytes to read the total number
		// of activity and vehicle records
		public static int NUMBER_OF_ACTIVITY_RECORDS_POSITION_BYTE1 = 6;
		/// <summary>
		/// BYTE1 is the higher index in each pair: 6 and 5 here, 8 and 7 for vehicles.
		/// </summary>
		public static int NUMBER_OF_ACTIVITY_RECORDS_POSITION_BYTE2 = 5;

		public static int NUMBER_OF_VEHICLE_RECORDS_POSITION_BYTE1 = 8;
		public static int NUMBER_OF_VEHICLE_RECORDS_POSITION_BYTE2 = 7;

		//Read Card Certificate Codes
		public static Byte[] READ_CARD_CERTIFICATE_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0xC1, 0x00 };
		public static Byte[] CARD_CERTIFICATE_HEADER = { 0xC1, 0x00, 0x00, 0x00, 0xC2 };
		public static Byte[] READ_CARD_CERTIFICATE_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0xC2 };

		//Read CA Certificate Codes
		public static Byte[] READ_CA_CERTIFICATE_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0xC1, 0x08 };
		/// <summary>
		/// Same select shape as the card certificate above, with last byte 0x08 instead of 0x00;
		/// header and read array end in the same 0xC2.
		/// </summary>
		public static Byte[] CA_CERTIFICATE_HEADER = { 0xC1, 0x08, 0x00, 0x00, 0xC2 };
		public static Byte[] READ_CA_CERTIFICATE_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0xC2 };

		//Read identification codes
		public static Byte[] READIDENTIFICATION_SELECT_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x20 };
		public static Byte[] READIDENTIFICATION_HEADER = { 0x05, 0x20, 0x00, 0x00, 0x8F };
		public static Byte[] READIDENTIFICATION_READ_WRITE_NODE_INFO = { 0x00, 0xB0, 0x00, 0x00, 0x8F };
		public static Byte[] IDENTIFICATION_DIGITAL_SIGNATURE = { 0x05, 0x20, 0x01, 0x00, 0x80 };

		//Read card download (Date Card Downloaded)
		public static Byte[] READCARDDOWNLOAD_SELECT_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x0E };
		public static Byte[] READCARDDOWNLOAD_HEADER = { 0x05, 0x0E, 0x00, 0x00, 0x04 };
		/// <summary>
		/// Identical bytes to READDRIVERACTIVITYDATA_DATA further down.
		/// </summary>
		public static Byte[] READCARDDOWNLOAD_READ_WRITE_NODE_INFO = { 0x00, 0xB0, 0x00, 0x00, 0x04 };
		public static Byte[] READCARDDOWNLOAD_DIGITAL_SIGNATURE = { 0x05, 0x0E, 0x01, 0x00, 0x80 };

		//Read Driving Licence Codes
		public static Byte[] READDRIVINGLICENCE_SELECT_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x21 };
		public static Byte[] READDRIVINGLICENCE_HEADER = { 0x05, 0x21, 0x00, 0x00, 0x35 };
		public static Byte[] READDRIVINGLICENCE_READ_WRITE_NODE_INFO = { 0x00, 0xB0, 0x00, 0x00, 0x35 };
		public static Byte[] READDRIVINLICENCE_DIGITAL_SIGNATURE = { 0x05, 0x21, 0x01, 0x00, 0x80 };

		//Read Events Data Codes
		public static Byte[] READEVENTSDATA_SELECT_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x02 };
		public static Byte[] RADEVENTSDATA_DIGITAL_SIGNATURE = { 0x05, 0x02, 0x01, 0x00, 0x80 };

		//Read Faults Data Codes
		public static Byte[] READFAULTSDATA_SELECT_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x03 };
		public static Byte[] READFAULTSDATA_DIGITAL_SIGNATURE = { 0x05, 0x03, 0x01, 0x00, 0x80 };

		//Read driver activity data
		public static Byte[] READDRIVERACTIVITYDATA_SELECT_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x04 };
		/// <summary>
		/// Equal to READCARDDOWNLOAD_READ_WRITE_NODE_INFO; the two names refer to separate arrays
		/// holding the same bytes.
		/// </summary>
		public static Byte[] READDRIVERACTIVITYDATA_DATA = { 0x00, 0xB0, 0x00, 0x00, 0x04 };
		public static Byte[] READDRIVERACTIVITY_DATA_DIGITAL_SIGNATURE = { 0x05, 0x04, 0x01, 0x00, 0x80 };

		//Read Vehicle Used Codes
		public static Byte[] READ_VEHICLE_USED_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x05 };
		/// <summary>
		/// Final byte 0x02 here and 0x01 for places, the smallest final bytes among the read
		/// arrays.
		/// </summary>
		public static Byte[] READ_VEHICLE_USED_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0x02 };
		public static Byte[] READ_VEHICLE_USED_DIGITAL_SIGNATURE = { 0x05, 0x05, 0x01, 0x00, 0x80 };

		//Read places codes
		public static Byte[] READ_PLACES_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x06 };
		public static Byte[] READ_PLACES_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0x01 };
		public static Byte[] READ_PLACES_SIGNATURE_HEADER = { 0x05, 0x06, 0x01, 0x00, 0x80 };

		//Read Current Card Usage Data
		public static Byte[] READ_CURRENT_USAGE_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x07 };
		public static Byte[] CURRENT_USAGE_HEADER = { 0x05, 0x07, 0x00, 0x00, 0x13 };
		public static Byte[] READ_CURRENT_USAGE_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0x13 };
		public static Byte[] CURRENT_USAGE_DIGITAL_SIGNATURE = { 0x05, 0x07, 0x01, 0x00, 0x80 };

		//Read Control Activity Data
		public static Byte[] READ_CONTROL_ACTIVITY_DATA_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x08 };
		public static Byte[] CONTROL_ACTIVITY_DATA_HEADER = { 0x05, 0x08, 0x00, 0x00, 0x2E };
		public static Byte[] READ_CONTROL_ACTIVITY_DATA_READ_WRITE_NODE = { 0x00, 0xB0, 0x00, 0x00, 0x2E };
		public static Byte[] CONTROL_ACTIVITY_DATA_DIGITAL_SIGNATURE = { 0x05, 0x08, 0x01, 0x00, 0x80 };

		//Read specific conditions
		public static Byte[] READ_SPECIFIC_CONDITIONS_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x22 };
		/// <summary>
		/// Unlike the other headers, the fourth byte is 0x01, and this group has no read array.
		/// </summary>
		public static Byte[] SPECIFIC_CONDITIONS_HEADER = { 0x05, 0x22, 0x00, 0x01, 0x18 };
		public static Byte[] SPECIFIC_CONDITIONS_DIGITAL_SIGNATURE = { 0x05, 0x22, 0x01, 0x00, 0x80 };

		//Write Date selection
		public static Byte[] WRITE_DATE_SELECT_FILE_POSITION = { 0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x0E };
	}
}
