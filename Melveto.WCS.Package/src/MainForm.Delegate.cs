using BIG.Static.Enum;

using Melveto.WCS.Package.AnalyticDevice;

namespace Melveto.WCS.Package
{
	/// <summary>
	/// Standard is 0, the default value of the type.
	/// </summary>
	public enum WCSTheme
	{
		Standard = 0
	}

	/// <summary>
	/// Elenco forms disponibili per l'apertura accessi
	/// </summary>
	public enum CheckInOutDefaultFormType
	{
		/// <summary>
		/// Undefined is -1, so no real form type collides with it. Values 5 and 6 are not used.
		/// </summary>
		Undefined = -1,
		/// <summary>
		/// Card written successfully
		/// </summary>
		CardWriteOK = 1,
		/// <summary>
		/// Unable to write the card
		/// </summary>
		CardWriteError = 2,
		/// <summary>
		/// Card inserted, go to card detail
		/// </summary>
		CardInsertedGoCardDetail = 3,
		/// <summary>
		/// card inserted and check in reservation found, go deskreception
		/// </summary>
		CardInsertedGoCheckInList = 4,	
		/// <summary>
		/// Some selected reservation are already flagged as CheckIn , restore them before
		/// </summary>
		CheckInErrorExistingReservation = 7,
		/// <summary>
		/// CardInit sulla porta utilizzata è stato comunicato un errore
		/// </summary>
		CardInitError = 8,
		/// <summary>
		/// Card write error with errors list
		/// </summary>
		CardWriteErrorsWithDetails = 9,		
		/// <summary>
		/// Errori accessi di tipo generico con dettaglio
		/// </summary>
		BusWriteErrorWithDetails = 10,
		/// <summary>
		/// MissingHardwareKey
		/// </summary>
		MissingHardwareKey = 11,
		/// <summary>
		/// Values from here on carry no doc comments. The numbers are explicit, so a new entry must
		/// take an unused value.
		/// </summary>
		WarningUnwantedAccesses = 12,
		ErrorServerDisconnection = 13,
		/// <summary>
		/// L'hardware key cercata non corrisponde
		/// </summary>
		ErrorWrongHardwareKey = 14,
		ErrorServerConnectionNotAllowed = 15,
		AccessDenied = 16,		
		InfoConfigurationProceeding = 17,
		ErrorCardRead = 18,
        /// <summary>
        /// The values stay contiguous from 19 to 65, so the next free value is 66.
        /// </summary>
        RequestWaitRestoreDBAfterTimeout = 19,
        ErrorWrongCryptographySettings = 20,
		CardReaderConnected = 21,
        CardReaderConnecting = 22,
        CardReaderDisconnected = 23,
        GatewayConnected = 24,
        GatewayDisconnected = 25,
        KNXConnected = 26,
        KNXConnecting = 27,
        KNXDisconnected = 28,
        ClientConnectedDuringRestore = 29,
        ErrorDBDisconnected = 30,
        RequestServerBackup = 31,
        RequestHistoryDelete = 32,
        HistoryDeleteSuccess = 33,
        RequestUnregisteredCardsDelete = 34,
        UnregisteredCardsDeleted = 35,
        ErrorBusReadWithInfo = 36,
        MailSent = 37,
        ErrorSendMail = 38,
        CardCodesUploaded = 39,
        StartUploadingCardCodes = 40,
        CalendarSeriesSelection = 41,
	    RequestDeleteCalendars = 42,
        RequestDeleteCalendarAssignment = 43,
		RequestClearCard = 44,
        CardCleared = 45,
	    ErrorCardCleaning = 46,
		ErrorCollidingSectorsWCSCisa = 47,
		RequestDeleteElement = 48,
		RequestCISAWriteConfirmation = 49,
		ErrorMissingEnvironmentForByMeDevice = 50,
		ErrorKNXConnectionAdvanced = 51,
		ErrorKNXConfiguration = 52,
		AlreadyExistingFunction = 53,
		ErrorCISAWrite = 54,
		ErrorCISAWriteVerifyAccesses = 55,
		/// <summary>
		/// ErrorCISA56 to ErrorCISA59 are named only by their number.
		/// </summary>
		ErrorCISA56 = 56,
		ErrorCISA57 = 57,
		ErrorCISA58 = 58,
		ErrorCISA59 = 59,
		AssaAbloyDoorIDNotValid = 60,
		AssaAbloyDoorIDAlreadyExist = 61,
		SaltoDoorIDNotValid = 62,
		SaltoDoorIDAlreadyExist = 63,
		SaltoDoorNumberNotValid = 64,
		SaltoDoorNumberAlreadyExist = 65,
		// The form types below are named by callers and held nowhere; they take the next free values.
		CheckIn = 66,
		CheckOut = 67,
		CheckInOut = 68,
		FirstConnectionMasterGateway = 69,
		// RESERVED_CARD_DOWNLOAD_STATE values are added to BuildNewCard, so it stays the last one.
		BuildNewCard = 70
	}
}
