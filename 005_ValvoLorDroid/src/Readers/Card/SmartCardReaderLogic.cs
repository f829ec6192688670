using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using ValvoLor.Droid.Services;
using ValvoLor.Readers;
using ValvoLor.Readers.Card;

namespace ValvoLor.Droid.Readers.Card
{
    /// <summary>
    /// Logic of the driver card reading: the APDUs of the download of the card (.DDD file of the
    /// first generation tachograph application) and of the card holder identification for the login
    /// </summary>
    public class SmartCardReaderLogic
    {
        private const LogContext _context = LogContext.SmartCardReaderService;

        /// <summary>
        /// The most bytes asked in one READ BINARY
        /// </summary>
        private const int MAX_READ_LENGTH = 0xFF;

        /// <summary>
        /// The wait for the user's answer to the USB permission of the reader
        /// </summary>
        private const int PERMISSION_WAIT_MILLISECONDS = 100;
        private const int PERMISSION_WAIT_TIMES = 30;

        /// <summary>
        /// Positions in EF Identification: card issuing member state, card number, holder surname and first names
        /// </summary>
        private const int CARD_NUMBER_POSITION = 1;
        private const int CARD_NUMBER_LENGTH = 16;
        private const int HOLDER_SURNAME_POSITION = 65;
        private const int HOLDER_FIRST_NAMES_POSITION = 101;
        private const int NAME_LENGTH = 35;

        /// <summary>
        /// Sizes of the cyclic files: 6 event types and 2 fault types of records, the pointers before the
        /// activity, vehicle and place records, and the size of a record
        /// </summary>
        private const int EVENT_TYPES = 6;
        private const int FAULT_TYPES = 2;
        private const int EVENT_FAULT_RECORD_LENGTH = 24;
        private const int ACTIVITY_POINTERS_LENGTH = 4;
        private const int VEHICLE_POINTER_LENGTH = 2;
        private const int VEHICLE_RECORD_LENGTH = 31;
        private const int PLACE_POINTER_LENGTH = 1;
        private const int PLACE_RECORD_LENGTH = 10;

        /// <summary>
        /// The node in reading, to tell what failed
        /// </summary>
        private CardNodes _Node;

        /// <summary>
        /// The card gave no answer (taken out, reader unplugged)
        /// </summary>
        private bool _ConnectionLost;

        string DbPath
        {
            get
            {
                return new DBPathService().GetDataBasePath();
            }
        }

        /// <summary>
        /// Looks for the reader and asks for its permission
        /// </summary>
        /// <returns>the reader's card model, null on error</returns>
        public ConectedSmartCardModel GetConnectedCard()
        {
            ConectedSmartCardModel result = null;
            try
            {
                result = new ConectedSmartCardModel();
                result.GetConnectedCard();
                for (int i = 0; i < PERMISSION_WAIT_TIMES && !result.IsReaderConnected; i++)
                {
                    Thread.Sleep(PERMISSION_WAIT_MILLISECONDS);
                }
            }
            catch (Exception ex)
            {
                result = null;
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetConnectedCard", ex);
            }
            return result;
        }

        public void DisconnectCard(ConectedSmartCardModel card)
        {
            try
            {
                card.CloseReader();
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in DisconnectCard", ex);
            }
        }

        /// <summary>
        /// Downloads the driver card: each EF as a .DDD block (FID, type 00 data / 01 signature, length, value)
        /// </summary>
        /// <param name="card">the started reader's card</param>
        /// <returns>the file and its name, or the error of the node that failed</returns>
        public SmartCardReadingResponse ReadCard(ref ConectedSmartCardModel card)
        {
            var result = new SmartCardReadingResponse();
            try
            {
                _ConnectionLost = false;
                var file = new List<byte>();
                var readingData = new ReadingDataModel();
                byte[] data;

                bool readed =
                    ReadNode(card, CardNodes.ICC, CardReadingCodes.ICC_SELECT_FILE_POSITION, CardReadingCodes.ICC_HEADER, null, file, out data) &&
                    ReadNode(card, CardNodes.IC, CardReadingCodes.IC_SELECT_FILE_POSITION, CardReadingCodes.IC_HEADER, null, file, out data) &&
                    SelectDriverApplication(card) &&
                    ReadNode(card, CardNodes.AppIdentification, CardReadingCodes.GET_APP_IDENTIFICATION_SELCT_FILE_POSITION, CardReadingCodes.GET_APP_IDENTIFICATION_HEADER, CardReadingCodes.APPLICATION_IDENTIFICATION_DIGITAL_SIGNATURE, file, out data) &&
                    SetApplicationIdentification(readingData, data) &&
                    ReadNode(card, CardNodes.CardCert, CardReadingCodes.READ_CARD_CERTIFICATE_FILE_POSITION, CardReadingCodes.CARD_CERTIFICATE_HEADER, null, file, out data) &&
                    ReadNode(card, CardNodes.CACert, CardReadingCodes.READ_CA_CERTIFICATE_FILE_POSITION, CardReadingCodes.CA_CERTIFICATE_HEADER, null, file, out data) &&
                    ReadNode(card, CardNodes.Identification, CardReadingCodes.READIDENTIFICATION_SELECT_FILE_POSITION, CardReadingCodes.READIDENTIFICATION_HEADER, CardReadingCodes.IDENTIFICATION_DIGITAL_SIGNATURE, file, out data) &&
                    SetIdentification(readingData, data) &&
                    ReadNode(card, CardNodes.CardDownload, CardReadingCodes.READCARDDOWNLOAD_SELECT_FILE_POSITION, CardReadingCodes.READCARDDOWNLOAD_HEADER, CardReadingCodes.READCARDDOWNLOAD_DIGITAL_SIGNATURE, file, out data) &&
                    ReadNode(card, CardNodes.DriverLicence, CardReadingCodes.READDRIVINGLICENCE_SELECT_FILE_POSITION, CardReadingCodes.READDRIVINGLICENCE_HEADER, CardReadingCodes.READDRIVINLICENCE_DIGITAL_SIGNATURE, file, out data) &&
                    ReadNode(card, CardNodes.EventsData, CardReadingCodes.READEVENTSDATA_SELECT_FILE_POSITION,
                        GetDataHeader(CardReadingCodes.READEVENTSDATA_SELECT_FILE_POSITION, EVENT_TYPES * readingData.NumberOfEventsPerType * EVENT_FAULT_RECORD_LENGTH),
                        CardReadingCodes.RADEVENTSDATA_DIGITAL_SIGNATURE, file, out data) &&
                    ReadNode(card, CardNodes.FaultsData, CardReadingCodes.READFAULTSDATA_SELECT_FILE_POSITION,
                        GetDataHeader(CardReadingCodes.READFAULTSDATA_SELECT_FILE_POSITION, FAULT_TYPES * readingData.NumberOfFaultsPerType * EVENT_FAULT_RECORD_LENGTH),
                        CardReadingCodes.READFAULTSDATA_DIGITAL_SIGNATURE, file, out data) &&
                    ReadNode(card, CardNodes.DriverActivityData, CardReadingCodes.READDRIVERACTIVITYDATA_SELECT_FILE_POSITION,
                        GetDataHeader(CardReadingCodes.READDRIVERACTIVITYDATA_SELECT_FILE_POSITION, ACTIVITY_POINTERS_LENGTH + readingData.NumberOfActivityRecords),
                        CardReadingCodes.READDRIVERACTIVITY_DATA_DIGITAL_SIGNATURE, file, out data) &&
                    ReadNode(card, CardNodes.VehicleUsedData, CardReadingCodes.READ_VEHICLE_USED_FILE_POSITION,
                        GetDataHeader(CardReadingCodes.READ_VEHICLE_USED_FILE_POSITION, VEHICLE_POINTER_LENGTH + readingData.NumberOfVehicleRecords * VEHICLE_RECORD_LENGTH),
                        CardReadingCodes.READ_VEHICLE_USED_DIGITAL_SIGNATURE, file, out data) &&
                    ReadNode(card, CardNodes.PlacesData, CardReadingCodes.READ_PLACES_FILE_POSITION,
                        GetDataHeader(CardReadingCodes.READ_PLACES_FILE_POSITION, PLACE_POINTER_LENGTH + readingData.NumberOfPlaceRecords * PLACE_RECORD_LENGTH),
                        CardReadingCodes.READ_PLACES_SIGNATURE_HEADER, file, out data) &&
                    ReadNode(card, CardNodes.CurrentCardUsageData, CardReadingCodes.READ_CURRENT_USAGE_FILE_POSITION, CardReadingCodes.CURRENT_USAGE_HEADER, CardReadingCodes.CURRENT_USAGE_DIGITAL_SIGNATURE, file, out data) &&
                    ReadNode(card, CardNodes.ControlActivityData, CardReadingCodes.READ_CONTROL_ACTIVITY_DATA_FILE_POSITION, CardReadingCodes.CONTROL_ACTIVITY_DATA_HEADER, CardReadingCodes.CONTROL_ACTIVITY_DATA_DIGITAL_SIGNATURE, file, out data) &&
                    ReadNode(card, CardNodes.SpecificConditionsData, CardReadingCodes.READ_SPECIFIC_CONDITIONS_FILE_POSITION, CardReadingCodes.SPECIFIC_CONDITIONS_HEADER, CardReadingCodes.SPECIFIC_CONDITIONS_DIGITAL_SIGNATURE, file, out data);

                if (readed)
                {
                    result.SetSucces(file.ToArray(), readingData.GetFileName());
                    new LogRepository(DbPath).SaveLog(_context, LogType.Info, $"Driver card {readingData.CardNumber} read, {file.Count} bytes");
                }
                else
                {
                    SetReadingError(result);
                }
            }
            catch (Exception ex)
            {
                result = new SmartCardReadingResponse();
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in ReadCard", ex);
            }
            return result;
        }

        /// <summary>
        /// Reads the card holder's identification for the login
        /// </summary>
        /// <param name="card">the started reader's card</param>
        /// <returns>holder name, card number and issuing state, with the EF Identification block as read file</returns>
        public CardLoginModel GetCardLoginInfo(ref ConectedSmartCardModel card)
        {
            var result = new CardLoginModel();
            try
            {
                _ConnectionLost = false;
                var file = new List<byte>();
                var readingData = new ReadingDataModel();
                byte[] data;

                if (SelectDriverApplication(card) &&
                    ReadNode(card, CardNodes.Identification, CardReadingCodes.READIDENTIFICATION_SELECT_FILE_POSITION, CardReadingCodes.READIDENTIFICATION_HEADER, null, file, out data) &&
                    SetIdentification(readingData, data))
                {
                    result = new CardLoginModel(true, readingData, file.ToArray());
                }
                else
                {
                    new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Card login info not read, node {_Node}");
                }
            }
            catch (Exception ex)
            {
                result = new CardLoginModel();
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in GetCardLoginInfo", ex);
            }
            return result;
        }

        /// <summary>
        /// The method for notify the handler
        /// </summary>
        private void NotifyHandler(CardHandlerModel model)
        {
            if (CardReaderService.CardReaderHandler != null)
            {
                CardReaderService.CardReaderHandler(this, model);
            }
        }

        private void SetReadingError(SmartCardReadingResponse result)
        {
            new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Driver card not read, node {_Node}");
            if (_ConnectionLost)
            {
                NotifyHandler(new CardHandlerModel(CardHandlerEnum.CardDiconnected));
            }
            else
            {
                result.SetError(CardReadingHelper.GetReadingErrorNodeMessage(_Node));
            }
        }

        /// <summary>
        /// Selects the tachograph application and checks that it is a driver card
        /// </summary>
        private bool SelectDriverApplication(ConectedSmartCardModel card)
        {
            byte[] cardType;
            return SendNode(card, CardNodes.CardValidation, CardReadingCodes.IS_CARD_VALID, out _) &&
                   SendNode(card, CardNodes.CardType, CardReadingCodes.CARD_TYPE_SELECT_FILE, out _) &&
                   Transmit(card, CardReadingCodes.CARD_TYPE_READ_TYPE, out cardType) &&
                   cardType[0] == CardReadingCodes.CARD_TYPE_DRIVER;
        }

        private bool SendNode(ConectedSmartCardModel card, CardNodes node, byte[] code, out byte[] data)
        {
            _Node = node;
            NotifyHandler(new CardHandlerModel(CardHandlerEnum.ProgressChanged, CardReadingHelper.GetReadingNodeMessage(node)));
            return Transmit(card, code, out data);
        }

        /// <summary>
        /// Reads one EF into the file: select, hash, read by the length of the header, sign
        /// </summary>
        /// <param name="header">the block header of the data (FID, 00, length)</param>
        /// <param name="signatureHeader">the block header of the signature, null for a file not signed</param>
        /// <param name="data">the EF content</param>
        private bool ReadNode(ConectedSmartCardModel card, CardNodes node, byte[] selectFile, byte[] header, byte[] signatureHeader, List<byte> file, out byte[] data)
        {
            data = null;
            if (!SendNode(card, node, selectFile, out _))
            {
                return false;
            }
            if (signatureHeader != null)
            {
                _Node = CardNodes.PerformingHash;
                if (!Transmit(card, CardReadingCodes.HASH_PERFORM_CODE, out _))
                {
                    return false;
                }
                _Node = node;
            }
            data = ReadFile(card, (header[3] << 8) + header[4]);
            if (data == null)
            {
                return false;
            }
            file.AddRange(header);
            file.AddRange(data);
            if (signatureHeader != null)
            {
                _Node = CardNodes.GetDigitalSignature;
                if (!Transmit(card, CardReadingCodes.GET_DIGITAL_SIGNATURE_CODE, out var signature))
                {
                    return false;
                }
                file.AddRange(signatureHeader);
                file.AddRange(signature);
                _Node = node;
            }
            return true;
        }

        /// <summary>
        /// READ BINARY of the selected EF, in parts of MAX_READ_LENGTH
        /// </summary>
        /// <returns>the EF content, null when the card does not give the length asked</returns>
        private byte[] ReadFile(ConectedSmartCardModel card, int length)
        {
            var data = new List<byte>();
            while (data.Count < length)
            {
                int offset = data.Count;
                int size = Math.Min(MAX_READ_LENGTH, length - offset);
                var code = new byte[] { 0x00, 0xB0, (byte)(offset >> 8), (byte)offset, (byte)size };
                if (!Transmit(card, code, out var part) || part.Length != size)
                {
                    return null;
                }
                data.AddRange(part);
            }
            return data.ToArray();
        }

        /// <summary>
        /// Sends a command to the card
        /// </summary>
        /// <param name="data">the response without the status word</param>
        /// <returns>the card answered 90 00</returns>
        private bool Transmit(ConectedSmartCardModel card, byte[] code, out byte[] data)
        {
            data = null;
            var response = card.Transmit(code);
            if (response == null)
            {
                _ConnectionLost = true;
                return false;
            }
            if (!response.IsResponseValid)
            {
                var status = response.Response.Skip(response.ResponseLength - 2).Take(2).ToArray();
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Card answered {BitConverter.ToString(status)} to {BitConverter.ToString(code)}");
                return false;
            }
            data = response.Response.Take(response.ResponseLength - 2).ToArray();
            return true;
        }

        /// <summary>
        /// Block header of an EF whose length comes from the application identification
        /// </summary>
        private static byte[] GetDataHeader(byte[] selectFile, int length)
        {
            return new byte[] { selectFile[5], selectFile[6], 0x00, (byte)(length >> 8), (byte)length };
        }

        /// <summary>
        /// Sizes of the cyclic files from EF Application_Identification
        /// </summary>
        private static bool SetApplicationIdentification(ReadingDataModel readingData, byte[] data)
        {
            readingData.NumberOfEventsPerType = data[CardReadingCodes.NUMBER_OF_EVENTS_PER_TYPE_POSITION];
            readingData.NumberOfFaultsPerType = data[CardReadingCodes.NUMBER_OF_FAULTS_PER_TYPE_POSITION];
            readingData.NumberOfActivityRecords = (data[CardReadingCodes.NUMBER_OF_ACTIVITY_RECORDS_POSITION_BYTE2] << 8) + data[CardReadingCodes.NUMBER_OF_ACTIVITY_RECORDS_POSITION_BYTE1];
            readingData.NumberOfVehicleRecords = (data[CardReadingCodes.NUMBER_OF_VEHICLE_RECORDS_POSITION_BYTE2] << 8) + data[CardReadingCodes.NUMBER_OF_VEHICLE_RECORDS_POSITION_BYTE1];
            readingData.NumberOfPlaceRecords = data[CardReadingCodes.NUMBER_OF_PLACE_RECORDS_POSITION];
            return true;
        }

        /// <summary>
        /// Card issuing member state, card number and holder names from EF Identification
        /// </summary>
        private static bool SetIdentification(ReadingDataModel readingData, byte[] data)
        {
            readingData.CardIssuingMemberState = (NationNumericEnum)data[0];
            readingData.CardNumber = Encoding.ASCII.GetString(data, CARD_NUMBER_POSITION, CARD_NUMBER_LENGTH).Trim();
            readingData.HolderSurname = GetName(data, HOLDER_SURNAME_POSITION);
            readingData.HolderName = GetName(data, HOLDER_FIRST_NAMES_POSITION);
            return true;
        }

        /// <summary>
        /// A Name: the ISO/IEC 8859 part of its code page, then the name
        /// </summary>
        private static string GetName(byte[] data, int position)
        {
            Encoding encoding = Encoding.GetEncoding("iso-8859-1");
            try
            {
                encoding = Encoding.GetEncoding("iso-8859-" + data[position]);
            }
            catch (Exception)
            {
                // code page not on this platform: the names keep their Latin letters
            }
            return encoding.GetString(data, position + 1, NAME_LENGTH).Trim();
        }
    }
}
