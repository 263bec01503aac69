/*
 * Lists license check outcomes with fixed integer values: negative for registration failures, 1 to
 * 5 for trial variants, and separate codes for the other cases.
 */
using BIG.Static.Enum;


namespace BIG.Shared.Classes
{
    public enum LicenceStatus
    {
        RegistrationUnknown = -10,

        RegistrationError = -1,

        SystemClockMovedBack = 99,
        TrialPeriodExpired = 90,

        Full = 40,

        NotFound = 50,

        // Trial Mode
        TrialModeDaysExpiration = 1,
        TrialModeDateExpiration = 2,
        TrialModeRunExpiration = 3,
        TrialModeNoExpiration = 4,
        TrialKeyAlreadyUsed = 5,
    }
}
