namespace ValvoLor.Readers.Tacho
{
    public class LinkErrors
    {
        //Communication result codes
        public const byte NoError = 0x01;
        public const byte Info = 3;
        public const byte ReadTimeout = 4;		//!< read timeout when expecting this from port
        public const byte Warn = 7;				//!< not used
        public const byte SerialPortError = 8;	//!< serial port read/write error
        public const byte CommandCollision = 9;	//!< a command is in operation
        public const byte ResponseHeaderError = 10;	//!< response from the tachograph has an invalid header
        public const byte CRCError = 11;		//!< CRC of the block is not correct (probably is needed different baudrate) Try to lower this 
        public const byte Internal = 15;		//!< internal error
        public const byte NrGeneralReject = 16;	//!< the tachograph returned error code "General reject"
        public const byte NrServiceNotSupported = 17;
        public const byte NrSubfunctionNotSupported = 18;
        public const byte NrIncorrectMessageLength = 19;
        public const byte NrConditionsOrSequenceError = 0x22;
        public const byte NrRequestOutofRange = 0x31;
        public const byte NrUploadNotAccepted = 0x50;
        public const byte NrResponsePending = 0x78;
        public const byte NrDataNotAvailable = 250;
    }
    public class ComComunicationStartResponses
    {
        public const byte LengthInFormatByte = 0x01;
        public const byte byteAddLengthByte = 0x02;
        public const byte NoTgtSrcInHeader = 0x04;
        public const byte TgtSrcInHeader = 0x08;
        public const byte ExtentedTiming = 0x10;
        public const byte NormalTiming = 0x20;
        public const byte OneByteHeader = 0x00;
        public const byte NoOneByteHeader = 0x00;
        public const byte Start = 0xe9;
        public const byte Default = 0xea;
    }


}
