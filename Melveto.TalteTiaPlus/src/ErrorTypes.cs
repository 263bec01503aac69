/*
 * Collects result codes in one enum: card results and device response bytes below 0x100, wider
 * codes from 0xF001, and a block that reuses 0x01 to 0x16 under other names.
 */
namespace Melveto.TalteTiaPlus
{
    public enum ErrorTypes
    {

        NoError = 0,
        CardNotPreset = 0xFF,
        CardNotCompliant = 0x01,
        AuthenticationFails = 0x02,
        ReadFails = 0x03,
        WriteFails = 0x04,
        TrailerBlockWrong = 0x05,
        UnknownError = 0x06,
        /// <summary>
        /// ACK is 0x5C, while the other response codes run from 0x53 to 0x57.
        /// </summary>
        ResponseACK = 0x5C,
        ResponseNACK = 0x53,
        ResponseError = 0x54,
        ResponseCommandEnd = 0x55,
        ResponseInvalidCommand = 0x56,
        ResponseErrorType = 0x57,

        /// <summary>
        /// Values from 0xF001 exceed one byte and fit only because the enum's underlying type is
        /// int.
        /// </summary>
        ProcedureException = 0xF001,

        CardProgrammerNotAssigned = 0xF002,
        InvalidCardApplication = 0xF003,
        CCPDataReadedNotValid = 0xF004,
        CommandTimeoutExpired = 0xF005,

        WriteReportFails = 0xF006,
        InvalidAESKey = 0xF007,

        OpenHIDDeviceError = 0xF010,

        OpenHIDDeviceInvalidIndex = 0xF011,
        OpenHIDDeviceException = 0xF012,

        CloseHIDDeviceException = 0xF013,

        // Aggiunte per gestire errori non coerenti con la tabella errori per una certa carta 

        // errori comuni tra accesso e wallet
        CommunicationError = 0x01,

        ItemNotFound = 0x02,
        EncoderIsBusy = 0x03,
        PCUserIsNotLoggedIn = 0x04,
        BadDataFormat = 0x05,
        UnauthorizedOperation = 0x06,
        CardIsFromAnotherPlant = 0x07,
        CardsFileIsFull = 0x08,
        OperatorsFileIsFull = 0x09,
        WarningAccessTargetIsBusy = 0x0A,
        CardWritingOrVerifyingError = 0x0B,
        TooManyCopiesOfTheCard = 0x0C,
        UnsupportedSmartCardFormat = 0x0D,
        TooManyCategories = 0x0E,
        DuplicatedCategory = 0x0F,
        CardToDoAlreadyDone = 0x10,
        BadCardType = 0x11,
        BadArgument = 0x13,
        NoPCSCReader = 0x14,
        PCSCError = 0x15,
        IllegalCallFromClientPC = 0x16

    }


}
