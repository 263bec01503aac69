using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Unknown = 0 is the default.
    /// </summary>
    [ComVisible(true)]
    public enum MediaKind
    {
        Unknown = 0,
        EMailAddress = 1,
        PhoneNumber = 2,
        Camera = 3,
        SipNumber = 4,
        Telegram = 5,
        // Names used by BIG.Database callers.
        TELEGRAM = Telegram,
        USER_TELEGRAM = 6,
        Sms = 7,
        Smart_EncryptPusher = 8,
        Regular_Mail = 9,
        Smart_Telegram = 10,
        Regular_SMS = 11,
        Smart_TextToSpeech = 12,
        IPTel = 13,
        // Names used by the core manager (026).
        NotSpecified = Unknown,
        mkEmail = EMailAddress,
        SMS = Sms,
        mkSMS = Sms,
        mkTelegram = Telegram,
        Call = PhoneNumber,
        IM = 14,
        mkTwitter = 15,
        // Names used by the access manager and its PMS interfaces (027).
        SmokeAlarmSMS = Regular_Mail,
        SmokeAlarmEmail = Smart_Telegram,
        UnauthorizedUserSMS = Regular_SMS,
        UnauthorizedUserEmail = Smart_TextToSpeech,
        NotDefined = Smart_EncryptPusher
    }
}
