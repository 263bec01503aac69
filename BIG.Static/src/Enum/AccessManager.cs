namespace BIG.Static.Enum
{
    // Enums of the access manager (027) that no file held, with the values its twins use as literals.

    /// <summary>
    /// Component (last part) of an access-control component address, "AccessControl/CustomID/n": the transit written
    /// back as card number and result (1, as the QR-code scanner writes it), the result shown (2) and the holder's
    /// name shown (3).
    /// </summary>
    public enum ACAddress
    {
        caAuthorizationResult = 1,
        caAuthorization = 2,
        caAuthorizationData = 3
    }

    /// <summary>
    /// Address numbers of a MAC access-control server gateway: 1, the number a phone access is requested from.
    /// </summary>
    public enum MAC_Address
    {
        MACPresetDefaultNumber = 1
    }

    /// <summary>
    /// Address numbers of a WCS access-control server gateway: 1, the number a phone access is requested from.
    /// </summary>
    public enum MelvetoWCSAddress
    {
        vwcsaDayTime = 1
    }

    /// <summary>
    /// Address numbers of the GSM gateway ("GSM/n"): 16 an incoming message (number_text), 13 a missed call (number).
    /// </summary>
    public enum GSMAddress
    {
        gsmDayMissedCall = 13,
        gsmCellPhoneNumber = 16
    }

    /// <summary>
    /// Address numbers of the Telegram gateway ("TGM/n"): 5 an incoming message (sender_text).
    /// </summary>
    public enum xTGMAddress
    {
        tgmCellPhoneNumber = 5
    }

    /// <summary>
    /// ACCESS_HISTORY.EVENT: 1 an access (2 is a key removal or exit).
    /// </summary>
    public enum EventType
    {
        Grant = 1
    }

    /// <summary>
    /// ACCESS_HISTORY.RESULT_EVENT of an accepted access: 40.
    /// </summary>
    public enum GrantDenied
    {
        Accepted = 40
    }
}
