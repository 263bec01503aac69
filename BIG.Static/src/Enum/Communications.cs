using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum Communications_InOut
    {
        In,
        Out,
        // Names used by the access manager and its PMS interfaces (027).
        Print = Out,
        Send = Out
    }

    /// <summary>
    /// Values are implicit, Call = 0 through Push = 10, with Unknown fixed at 99. Adding a member
    /// anywhere but the end shifts the numbers COM clients receive.
    /// </summary>
    [ComVisible(true)]
    public enum Communications_Kind
    {
        Call,
        SMS,
        Mail,
        Telegram_Msg,
        Telegram_Contact,
        Telegram_Callback,
        PrintColor,
        PrintBlackWhite,
        Scan,
        Copy,
        Push,
        Unknown = 99,
        // Names used by BIG.Database callers.
        NotSet = 100,
        // Names used by the access manager and its PMS interfaces (027).
        XeroxColorPrint = PrintColor,
        XeroxBlackAndWhitePrint = PrintBlackWhite,
        XeroxScanDocument = Scan,
        XeroxeMailSend = Mail
    }

    [ComVisible(true)]
    public enum Communications_Result
    {
        Starting,
        Sended,
        SendFailed,
        Received,
        CallStarted,
        CallEndedWithResponse,
        CallEndedWithoutResponse,
        CallEndedWithResponseFalse,
        ReceivedLater,
        Unsupported,
        // Names used by BIG.Database callers.
        NOT_EXECUTED = 10,
        // Names used by the access manager and its PMS interfaces (027).
        Success = Sended
    }
}
