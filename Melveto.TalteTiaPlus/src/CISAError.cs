/*
 * Numbered result codes where zero means success and 1 to 22 name failures.
 */
namespace Melveto.TalteTiaPlus
{
    public enum CISAError
    {
        /// <summary>
        /// Each value equals the ErrorTypes member of the same or a near name, so an integer cast
        /// between the two keeps the code.
        /// </summary>
        NoError = 0,
        CommunicationError = 1,
        ItemNotFound = 2,
        EncoderIsBusy = 3,
        PCUserIsNotLoggedIn = 4,
        BadDataFormat = 5,
        UnauthorizedOperation = 6,
        CardIsFromAnotherPlant = 7,
        CardFileIsFull = 8,
        OperatorsFileIsFull = 9,
        WarningAccessTargetIsBusy = 10,
        CardWritingOrVerifyingError = 11,
        TooManyCopiesOfTheCard = 12,
        UnsupportedSmartCardFormat = 13,
        TooManyCategories = 14,
        DuplicatedCategory = 15,
        CardToDoAlreadyDone = 16,
        BadCardType = 17,
        /// <summary>
        /// No member holds 18, so a cast of 18 yields an unnamed value.
        /// </summary>
        BadArgument = 19,
        NoPCSCReader = 20,
        PCSCError = 21,
        IllegalCallFromClientPC = 22
    }
}
