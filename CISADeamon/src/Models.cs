/*
 * Defines the value types passed to the native CISA functions by ref or through pointers, along
 * with the error codes and the stop delegate. Each struct uses the default sequential layout, and
 * every array field carries ByValArray with a fixed size, so the marshaled bytes sit inline and
 * the native side gets a layout of fixed size. The wrappers fill CARD and its nested types from
 * request text and read them back after decoding. CISAError values travel to the pipe client as
 * plain integers in each reply.
 */
using System.Runtime.InteropServices;

namespace CISADeamon
{
    //--------------------------------------------------------
    // COMMON DATA FORMATS

    public struct CSDATE
    {
        /// <summary>
        /// BIGCISADeamon stores Year - 1988 here and adds 1988 back when reading, so 36 means 2024
        /// and only 1988 to 2243 fit.
        /// </summary>
        public byte year;		// CISA format (1988+year)
        public byte month;	// CISA format (1Jan-12)
        public byte day;		// CISA format (1-31)
    };

    public struct CSTIME
    {
        public byte hours;	// CISA format (0-23)
        public byte minutes;	// CISA format (0-59)
    };

    //--------------------------------------------------------

    public struct ACCESSTIME
    {
        public CSDATE dateStart;		// Start date
        public CSDATE dateEnd;		// Expire date
        public CSTIME timeStart;		// Start hour
        public CSTIME timeEnd; 		// Expire hour
        /// <summary>
        /// The marshaler copies exactly four TIMESHIFT entries inline; BIGCISADeamon always
        /// allocates an array of four before a call.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.Struct)]
        public TIMESHIFT[] timeshift;
    };

    public struct TIMESHIFT
    {
        /// <summary>
        /// Each period bound is a count of quarter hours built as hours*4 + minutes/15, so 35
        /// stands for 08:45.
        /// </summary>
        public byte start1;			// 1st period start (from 00:00 to 23:45)
        public byte end1;				// 1st period end (from 00:15 to 00:00)
        public byte start2;			// 2nd period start (from 00:00 to 00:45)
        public byte end2;				// 2nd period end (from 00:15 to 00:15)
        /// <summary>
        /// BIGCISADeamon fills this from a binary string of day bits, so "1111100" becomes 124.
        /// </summary>
        public byte days;				// Day of the week : 1=enabled , 0=disabled
    };

    public struct ACCESSTARGET
    {
        public ushort idLock;		// Lock identifier
        public byte bed;				// Bed number (used for EPD9 only)
    }

    public struct LOCKPARAMS
    {
        public byte flags;			// Lock management flags (see LOCKPARAMS_FLAG_*)
        public byte hierlev;		// Hierarchical level
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] groupmap;		// Authorized groups
        public short hierprofiles;		// Authorized access profiles (AND'd with profiles of the same hierarchical level)
    };

    //--------------------------------------------------------
    // CARD OBJECT

    public struct CARDINFO
    {
        public ushort status;		// Card current status (see CARD_STATUS_*)

        public ushort ncard;			// Card number from 1
        public byte  ncopy;			// Number of copies. It can be increased incrementing icopy or by COPYCARD
        public byte  icopy;			// Card number within a series of copies (1=original, till 255)
        public byte  fCancelled;		// 0xFF=Card is cancelled

        public ushort  ncardOp;		// Card number saved into the operations memory
        public byte fPMS;				// 0xFF = card is a PMS card (card linked to a room number)

        public CSDATE  dateStartValid;	// Validity start date (when the card was created)
        public CSTIME  timeStartValid;	// Validity start time (when the card was created)
        public CSDATE  dateEndValid;		// Validity expire date (user selects this when he creates the card)
        public CSTIME  timeEndValid;		// Validity expire hour (when the card was created)
        public ushort  nCardToDo;			// Card to do (CARD_TO_DO_*)
        public byte fSuspended;			// 0xFF = card is suspended (hasn't checked-in yet)
    };

    public struct ACCESSPARAMS
    {
        // Terminal to dial
        public byte modemSignalMode;		// 1=DTMF mode

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] portGroupPhone;		// number of phone group to dial (only the number: the ending "*" is automatically added when needed)
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] telnet;				// optional Telnet address ("IP_address:IP_port") of a Moxa box connected to the terminal. if set to 0x00, only the modem is used

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] idPortAdmin;			// idPortAdmin of previous terminal
        public byte idDevice;					// idDevice of previous terminal
    };

    public struct CATEGORYPARAMSEX
    {
        public short cardtypemap;		// Cardtype authorization map
        public byte HierLev;			// Necessary hierarchical level permission
        public short hierprofiles;	// necessary hierarchical levels profiles permission (just one hier level is allowed)
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] accesstdescr;		// Access descriptor
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 254)]
        public byte[] lockmap;			// Time-schedules (refer.LOCK_WEEKMAP)
    };

    /// <summary>
    /// Passed by ref to CSECard2Buffer and CSEBuffer2Card, so field order and array sizes have to
    /// keep the layout the native side expects.
    /// </summary>
    public struct CARD
    {
        public byte cardtype;					// Card type (from the menu of the EPS)

        /// <summary>
        /// Marshaled as exactly 16 bytes; the building code resizes the customer name to this
        /// length before the call.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] accessid;				// Card name string

        /// <summary>
        /// Its start and end values are set equal to those in accesstime when a card is built.
        /// </summary>
        public CARDINFO cardinfo;				// The Cardinfo structure must be shared with EPD7,8,and 9

        /// <summary>
        /// Never set by BIGCISADeamon, so it stays null when a CARD is built.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5, ArraySubType = UnmanagedType.Struct)]
        public ACCESSTARGET[] accesstarget;	// Selected lock(s)

        public ACCESSTIME  accesstime;			// Validity dates and times

        public byte fOvrPrivacy;				// 0xFF=ignore privacy (only configurable through CISA)
        public byte fOffice;					// 0xFF=office card (can then memorize privacy state)
        public OPERATORINFO operatorinfo;		// Operator profile
        public ushort lockoutmap;				// 0xFFFF=programmed skippings
        /// <summary>
        /// Always 0 for cards built here.
        /// </summary>
        public uint credits;					// Count of credits (0=no counter)
        public byte fCardHistory;				// 0xFF=store card history on card
        /// <summary>
        /// Always 0x0000 for cards built here.
        /// </summary>
        public ushort nhoursvalid;			// 0x0000=all days are valid 0x0001=the validity will expire after some hours since the first use
    };

    public struct CARDSEARCH
    {
        public byte cardType;			//IN => 0=generic, 1=guest
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] accessid;     //IN => Card name
        public ACCESSTARGET accessTarget; //IN => Access target
        public short ncard;			//IN (0=search first OUT card number, otherwise search within this card number)
        public short ncardOp;			//IN (like ncard above, but within the save/restore operations file)
        public byte fPMS;				//IN (0=return any type card, 255=search only for PMS cards, 254=search for any card but PMS, 253=search only for cards not belonging to any PMS)
        public byte fActiveOnly;		//IN (0=return also cancelled cards, 255=skip over cancelled cards)
    }

    public struct OPERATION
    {
        public short nrecord;			// OUT => Progressive global counter
        public short ncardOp;			// IN/OUT => Progressive operation counter
        public byte OpCode;			// IN/OUT => Operation type
        public short ncard;			// IN/OUT => Card number into the control units memory (from 1 to 1000, can be cleared through CSEClearMemCards
        public byte ndevice;			// IN/OUT => Door number on the card
        public byte fPMS;				// IN => TRUE=card is a PMS card, FALSE=Normal card (no card validity support by PMS)
        public CSDATE dateOperation;		// IN/OUT => Date of the operation
        public CSTIME timeOperation;		// IN/OUT => Time of the operation
        public CSDATE dateStartCard;		// OUT => Validity start date on the card (if any)
    }

    public struct OPERATIONSEARCH
    {
        public short ncardOp;			//IN/OUT
        public byte opCode;			//IN/OUT
        public short ncard;			//IN/OUT
        public byte ndevice;			//IN/OUT
        public byte DeviceType;		//IN/OUT
        public byte fPMS;				//IN
        public CSDATE dateOperation;		//IN/OUT
    }

    public struct OPERATORINFO
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] passwd;			// Operator ASCII password
        public byte hierlev;			// Hierarchical level (for programmers only)
    };

    // ACCESSORY DEVICES
    [StructLayout(LayoutKind.Sequential, Pack = 2, Size = 10)] // pack = 2 ensures .Net reflects the data as C type
    public struct GLA
    {
        /// <summary>
        /// Eight type bytes plus the two-byte number give the declared size of 10, and Pack = 2
        /// keeps number right after the array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] type;	// Device type (allowed = EPL1, EPR1, EPN1, EPD7)
        [MarshalAs(UnmanagedType.U2)]
        public ushort number;	// Device number (1 to 255)
    }

    /// <summary>
    /// Replies carry these as integers: -99 when the encoder clock cannot be read, 19 for bad
    /// request fields and 22 for unknown commands or exception text.
    /// </summary>
    public enum CISAError
    {
        /// <summary>
        /// Never returned by the native functions; BIGCISADeamon sets it when ReadDateTime fails.
        /// </summary>
        EncoderDoNotResponse = -99,
        // Success
        NoError = 0,  // No error - operation successfully completed
                      // Errors due to the given argument
        CommunicationError = 1,	// Communication error - check serial line
        ItemNotFound = 2,       // Item not found(this error may occur with CodeUser, CodeCard, CodeOperation and CodeCategory)
        EncoderIsBusy = 3,		// Control Unit answers it's busy
        PCUserIsNotLoggedIn = 4,  // PC user is not a valid operator of our Control Unit
        BadDataFormat = 5,      // Card structure or item number error
        UnauthorizedOperation = 6,    // Operator not authorised to this operation
        CardIsFromAnotherPlant = 7,   // The Control Unit cannot manage your card
        CardFileIsFull = 8,    // No memory space within the Control Unit card file
        OperatorsFileIsFull = 9,   // No memory space into the operator file
        WarningAccessTargetIsBusy = 10,   // Some locks of the access target are hold open when the card was created
        CardWritingOrVerifyingError = 11, // Error while writing or reading control
        TooManyCopiesOfTheCard = 12,  // Too many copies of the card
        UnsupportedSmartCardFormat = 13,  // The card Data area hasn't been formatted since it has been produced by another company
        TooManyCategories = 14,   // Too many expiry category
        DuplicatedCategory = 15,  // Responding code of the syncronized template function when the category does exists on the receiver
        CardToDoAlreadyDone = 16, // Card to do rejected since the same one is already actived in order not to overlig the previous one (automatic rejecting function of the double card to todo cards - v164-a)
                                  // Errors due to the programming mode:
        BadCardType = 17,   // Card type bad selected
                            // Errors due to invalid arguments:
        BadArgument = 19,   // DLL function parameters invalid (Buffer too short, NULL pointer, etc..)
                            // Errors due to the system:
        NoPCSCReader = 20,	 // No PCSC reader found
        PCSCError = 21,	 // PCSC error during communication
                         //_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_
                         // BIGCISADeamon defines again the errors above
                         // Check the manual to get additional details about them.
                         // These errors concern the application communication, so
                         // the most part of them can be easily avoided
        IllegalCallFromClientPC = 22, // Illegal call or communication error
                                      // To catch the exceptions
        GenericException = 99,	// Generic exception of the application
    };

    //--------------------------------------------------------

    public delegate void OnStoppingRequestReceived();
}
