/*
 * Fixed values for the 5577 card programmer gateway: its service name, the HID report framing, the
 * card-data separator, a transaction timeout, and the command and response codes exchanged with
 * the device.
 */
namespace BIG.Static.Gateways
{
    public static class CardProgrammerGateway5577
    {
        public const string NAME_SERVICE_5577CARDPROGRAMMER = "srvBIG5577CardProgrammerGateway";

        /// <summary>
        /// REPORT_ID and CARD_DATA_READ are both 0x01, so a byte equal to 1 cannot show by itself
        /// which of the two is meant.
        /// </summary>
        public const byte REPORT_ID = 0x01;                                         
        public const int REPORT_SIZE = 82;                                          
        public const byte HID_HEADER = 0x80;

        public const char CARDPROGRAMMER_AC_CARDDATA_SEPARATOR = '|';               

        public const int TRANSACT_TIMEOUT = 3500;     

        /// <summary>
        /// Reading and writing card data share one response code, 0x03. From CARD_TRAILER_WRITE on,
        /// each request is answered at request + 1; for example, CARD_UID_READ 0x0A is answered by
        /// 0x0B.
        /// </summary>
        public const byte CARD_DATA_READ            = 0x01;                         
        public const byte CARD_DATA_WRITE           = 0x02;                         
        public const byte CARD_DATA_RESPONSE        = 0x03;                         
        public const byte CARD_TRAILER_WRITE        = 0x04;                         
        public const byte CARD_TRAILER_RESPONSE     = 0x05;                         
        public const byte CARD_KEYB_READ            = 0x06;                         
        public const byte CARD_KEYB_RESPONSE        = 0x07;                         
        public const byte CARD_CCP_READ             = 0x08;                         
        public const byte CARD_CCP_RESPONSE         = 0x09;                         
        public const byte CARD_UID_READ             = 0x0A;                         
        public const byte CARD_UID_RESPONSE         = 0x0B;                         
        public const byte CARD_TYPE_READ            = 0x0C;                         
        public const byte CARD_TYPE_RESPONSE        = 0x0D;                         

        /// <summary>
        /// CARD_UID_EVENT (0x1A) stands outside the request/response pairs and has no request code
        /// of its own.
        /// </summary>
        public const byte CARD_UID_EVENT            = 0x1A;                         
        
        /// <summary>
        /// Status codes run from 0x53 to 0x57, plus ACK at 0x5C, and none of them equals a command
        /// code above.
        /// </summary>
        public const byte RESPONSE_ACK      = 0x5C;                                 
        public const byte RESPONSE_NACK     = 0x53;                                 
        public const byte RESPONSE_ERROR    = 0x54;                                 
        public const byte RESPONSE_COMMAND_END = 0x55;                              
        public const byte RESPONSE_INVALID_CMD = 0x56;                              
        public const byte RESPONSE_ERROR_TYPE = 0x57;   
    }
}
