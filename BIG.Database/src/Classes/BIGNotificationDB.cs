/*
 * Holds one notification definition in memory and moves it between these properties and a SQL
 * Server NOTIFICATIONS table. FillData copies the current reader row into the fields, and the
 * per-channel association strings only when asked. It then snapshots the traced fields into the
 * previous_* fields, while the setters change only the live fields. SaveChanges compares live
 * values against that snapshot through GetSaveChangesTraceNotes. When fi is -1 it INSERTs the row,
 * links the groups from an unfiltered user-group query for each NotificationKind and copies their
 * names into the group strings; otherwise it runs one UPDATE only if some traced value differs. A
 * save that does not throw ends by retaking the snapshot, and Delete removes the relation rows and
 * the row and then resets fi to -1.
 */
using System;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Data;
using BIG.Shared.Classes;
using System.Collections.Generic;


namespace BIG.Database.Classes
{
    /// <summary>
    /// ClassInterfaceType.None stops COM interop from generating a class interface, so COM clients
    /// reach this object only through IBIGNotificationDB, and ComVisible(true) exposes the type to
    /// COM registration. A member meant for COM callers therefore has to be declared on that
    /// interface, not only made public here. Each notification channel (popup, balloon, audio, page
    /// jump, mail, SMS, Telegram, report, SIP, push) is kept as a block of flat fields, and most
    /// scalar settings have a previous_* twin further down that is used for change detection.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public class BIGNotificationDB : BIGAbstractClassDB, IBIGNotificationDB
    {

        #region First level class attributes

        /// <summary>
        /// Every string field starts as "" rather than null. The != comparisons in
        /// GetSaveChangesTraceNotes and the StrToSQL calls in SaveChanges therefore see a string
        /// even on a fresh object that was never filled from the database.
        /// </summary>
        private string name = "";

        /// <summary>
        /// Values set by callers go through Conversion.DelphiValueToString before they are stored.
        /// FillData writes the field directly from SQLToStr, so the setter's conversion applies
        /// only to caller-supplied values; most string properties below follow the same split.
        /// </summary>
        public string Name 
        { 
            get 
            { 
                return this.name; 
            } 
            set 
            { 
                this.name = BIG.Static.Conversion.DelphiValueToString(value); 
            }
        }

        /// <summary>
        /// Stored in the Description column. Like Name, it is compared in the trace notes and
        /// rewritten in full by every UPDATE.
        /// </summary>
        private string description = "";
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Starts as true, and previous_useDefaultText also starts as true. A new object therefore
        /// does not report this flag as changed until a caller actually flips it, and FillData
        /// overwrites it only when the UseDefaultText column is not NULL.
        /// </summary>
        private bool useDefaultText = true;        
        public bool UseDefaultText 
        { 
            get { 
                return this.useDefaultText; 
            } 
            set { 
                this.useDefaultText = value; 
            } 
        }



        /// <summary>
        /// The popup channel starts here: a switch, a masking time, a closure flag and two
        /// title/text pairs. Each maps to a NOTIFICATIONS column of the same name, except the
        /// masking time, whose column is PopupMaskingTime without the Seconds suffix.
        /// </summary>
        private bool withPopup = false;
        public bool WithPopup {
            get { 
                return this.withPopup; 
            } 
            set { 
                this.withPopup = value; 
            } 
        }

        /// <summary>
        /// The integer is kept exactly as given, with no range check. A negative or very large
        /// number therefore reaches the PopupMaskingTime column unchanged through ToString.
        /// </summary>
        private int popupMaskingTimeSeconds = 0;
        public int PopupMaskingTimeSeconds {
            get { 
                return this.popupMaskingTimeSeconds; 
            } 
            set { 
                this.popupMaskingTimeSeconds = value; 
            } 
        }

        /// <summary>
        /// Starts as true, and previous_allowPopupClosure shares that default, which keeps an
        /// unfilled object free of false trace differences.
        /// </summary>
        private bool allowPopupClosure = true;
        public bool AllowPopupClosure {
            get { 
                return this.allowPopupClosure; 
            } 
            set { 
                this.allowPopupClosure = value; 
            } 
        }
        
        /// <summary>
        /// Titles and texts are stored as entered. SaveChanges passes them through StrToSQL and
        /// wraps the result in single quotes inside the SQL text it builds.
        /// </summary>
        private string popupCustomTitle = "";
        public string PopupCustomTitle {
            get { 
                return this.popupCustomTitle; 
            } 
            set { 
                this.popupCustomTitle = BIG.Static.Conversion.DelphiValueToString(value); 
            } 
        }
        
        private string popupCustomText = "";
        public string PopupCustomText {
            get { 
                return this.popupCustomText; 
            } 
            set { 
                this.popupCustomText = BIG.Static.Conversion.DelphiValueToString(value); 
            } 
        }
        
        /// <summary>
        /// The _False title and text form a second pair with their own *_False columns. They are
        /// loaded, traced and saved independently of the plain pair, so changing one never alters
        /// the other.
        /// </summary>
        private string popupCustomTitle_False = "";
        public string PopupCustomTitle_False {
            get { 
                return this.popupCustomTitle_False; 
            } 
            set { 
                this.popupCustomTitle_False = BIG.Static.Conversion.DelphiValueToString(value); 
            } 
        }
        
        private string popupCustomText_False = "";
        public string PopupCustomText_False {
            get { 
                return this.popupCustomText_False; 
            } 
            set { 
                this.popupCustomText_False = BIG.Static.Conversion.DelphiValueToString(value); 
            } 
        }


        /// <summary>
        /// The balloon channel has a switch, a masking time, a display timeout, an icon, a kind and
        /// two title/text pairs.
        /// </summary>
        private bool withBalloon = false;
        public bool WithBalloon {
            get { 
                return this.withBalloon; 
            } 
            set { 
                this.withBalloon = value; 
            } 
        }

        private int balloonMaskingTimeSeconds = 0;
        public int BalloonMaskingTimeSeconds {
            get { 
                return this.balloonMaskingTimeSeconds; 
            } 
            set { 
                this.balloonMaskingTimeSeconds = value; 
            } 
        }
        
        /// <summary>
        /// Defaults to 3 and maps to the BalloonTimeout column, not BalloonSecondsTimeout. The
        /// trace note also labels it BalloonTimeout, so search by that column name when following
        /// it through the SQL.
        /// </summary>
        private int balloonSecondsTimeout = 3;
        public int BalloonSecondsTimeout {
            get { 
                return this.balloonSecondsTimeout; 
            } 
            set { 
                this.balloonSecondsTimeout = value; 
            } 
        }
        
        /// <summary>
        /// Saved as its integer via (int)balloonIcon and read back by unboxing the column value
        /// straight into the enum. The round trip therefore depends on the column holding integers
        /// that match the enum's numeric values; the default is Information.
        /// </summary>
        private BIG.Static.Enum.BalloonIcon balloonIcon = BIG.Static.Enum.BalloonIcon.Information;
        public BIG.Static.Enum.BalloonIcon BalloonIcon {
            get { 
                return this.balloonIcon; 
            } 
            set { 
                this.balloonIcon = value; 
            } 
        }
        
        /// <summary>
        /// Uses the same integer round trip as BalloonIcon, in the BalloonKind column, and the
        /// default is System.
        /// </summary>
        private BIG.Static.Enum.BalloonKind balloonKind = BIG.Static.Enum.BalloonKind.System;
        public BIG.Static.Enum.BalloonKind BalloonKind {
            get { 
                return this.balloonKind; 
            } 
            set { 
                this.balloonKind = value; 
            } 
        }
        
        /// <summary>
        /// The balloon title/text pairs follow the popup pattern, with separate _False columns for
        /// the second pair.
        /// </summary>
        private string balloonCustomTitle = "";
        public string BalloonCustomTitle {
            get { 
                return this.balloonCustomTitle; 
            } 
            set { 
                this.balloonCustomTitle = BIG.Static.Conversion.DelphiValueToString(value); 
            } 
        }
        
        private string balloonCustomText = "";
        public string BalloonCustomText {
            get { 
                return this.balloonCustomText; 
            } 
            set { 
                this.balloonCustomText = BIG.Static.Conversion.DelphiValueToString(value); 
            } 
        }
        
        private string balloonCustomTitle_False = "";
        public string BalloonCustomTitle_False {
            get { 
                return this.balloonCustomTitle_False; 
            } 
            set { 
                this.balloonCustomTitle_False = BIG.Static.Conversion.DelphiValueToString(value); 
            } 
        }
        
        private string balloonCustomText_False = "";
        public string BalloonCustomText_False {
            get { 
                return this.balloonCustomText_False; 
            } 
            set { 
                this.balloonCustomText_False = BIG.Static.Conversion.DelphiValueToString(value); 
            } 
        }


        /// <summary>
        /// The audio channel has a switch, a masking time, an audio file reference and a repeat
        /// policy made of three settings.
        /// </summary>
        private bool withAudio = false;
        public bool WithAudio {
            get { 
                return this.withAudio; 
            } 
            set { 
                this.withAudio = value; 
            } 
        }

        private int audioMaskingTimeSeconds = 0;
        public int AudioMaskingTimeSeconds {
            get 
            { 
                return this.audioMaskingTimeSeconds; 
            } 
            set 
            { 
                this.audioMaskingTimeSeconds = value; 
            } 
        }
        
        /// <summary>
        /// Stored in the ID_AudioFile column. It starts at 0, and 0 is written as a plain number,
        /// not as NULL, when no file is chosen.
        /// </summary>
        private int audioID = 0;
        public int AudioID {
            get { 
                return this.audioID; 
            } 
            set { 
                this.audioID = value; 
            } 
        }

        /// <summary>
        /// Saved to AudioRepeatUntilSolution as a bit value. It is stored next to AudioRepeatTimes,
        /// and nothing in this class makes one override the other.
        /// </summary>
        private bool audioRepeatUntilSolution = false;
        public bool AudioRepeatUntilSolution {
            get { 
                return this.audioRepeatUntilSolution; 
            } 
            set { 
                this.audioRepeatUntilSolution = value; 
            } 
        }

        /// <summary>
        /// Defaults to 1, and previous_audioRepeatTimes has the same default, so an untouched new
        /// object shows no difference here.
        /// </summary>
        private int audioRepeatTimes = 1;
        public int AudioRepeatTimes {
            get { 
                return this.audioRepeatTimes; 
            } 
            set { 
                this.audioRepeatTimes = value; 
            } 
        }
        
        /// <summary>
        /// Defaults to 5 and maps to the AudioRepeatInterval column; the Seconds suffix exists only
        /// on the C# side.
        /// </summary>
        private int audioRepeatSecondsInterval = 5;
        public int AudioRepeatSecondsInterval {
            get { 
                return this.audioRepeatSecondsInterval; 
            } 
            set { 
                this.audioRepeatSecondsInterval = value; 
            } 
        }


        /// <summary>
        /// The page jump channel has a switch, a masking time and two integer references stored in
        /// ID_PageJump and ID_Environment_PageJump.
        /// </summary>
        private bool withPageJump = false;
        public bool WithPageJump {
            get { 
                return this.withPageJump; 
            } 
            set { 
                this.withPageJump = value; 
            } 
        }

        private int pageJumpID = 0;
        public int PageJumpID {
            get 
            { 
                return this.pageJumpID; 
            } 
            set 
            { 
                this.pageJumpID = value; 
            } 
        }
        
        /// <summary>
        /// Written to ID_Environment_PageJump. It is kept separate from PageJumpID and compared on
        /// its own in the trace notes.
        /// </summary>
        private int pageJumpEnvironmentID = 0;
        public int PageJumpEnvironmentID {
            get 
            { 
                return this.pageJumpEnvironmentID; 
            } 
            set 
            { 
                this.pageJumpEnvironmentID = value; 
            } 
        }
        
        private int pageJumpMaskingTimeSeconds = 0;
        public int PageJumpMaskingTimeSeconds {
            get 
            { 
                return this.pageJumpMaskingTimeSeconds; 
            } 
            set 
            { 
                this.pageJumpMaskingTimeSeconds = value; 
            } 
        }


        /// <summary>
        /// The mail channel has a switch, a masking time, receivers, a title/text pair, an HTML
        /// report reference and a _False title/text pair.
        /// </summary>
        private bool withMail = false;
        public bool WithMail {
            get 
            { 
                return this.withMail; 
            } 
            set 
            { 
                this.withMail = value; 
            } 
        }

        private int mailMaskingTimeSeconds = 0;
        public int MailMaskingTimeSeconds {
            get 
            { 
                return this.mailMaskingTimeSeconds; 
            } 
            set 
            { 
                this.mailMaskingTimeSeconds = value; 
            } 
        }
        
        /// <summary>
        /// The receivers are kept as one string exactly as supplied, with no splitting or
        /// validation, and the whole string is written to MailReceivers.
        /// </summary>
        private string mailReceivers = "";
        public string MailReceivers {
            get 
            { 
                return this.mailReceivers; 
            } 
            set 
            { 
                this.mailReceivers = BIG.Static.Conversion.DelphiValueToString(value); 
            } 
        }

        private string mailCustomTitle = "";
        public string MailCustomTitle {
            get { 
                return this.mailCustomTitle; 
            } 
            set { 
                this.mailCustomTitle = BIG.Static.Conversion.DelphiValueToString(value); 
            }
        }

        private string mailCustomText = "";
        public string MailCustomText {
            get 
            { 
                return this.mailCustomText; 
            } 
            set 
            { 
                this.mailCustomText = BIG.Static.Conversion.DelphiValueToString(value); 
            }
        }

        /// <summary>
        /// Integer written to MailReportHTMLID. It is stored independently of reportID in the
        /// report channel.
        /// </summary>
        private int mailReportHTMLID = 0;
        public int MailReportHTMLID {
            get 
            { 
                return this.mailReportHTMLID; 
            } 
            set 
            { 
                this.mailReportHTMLID = value; 
            }
        }
        
        /// <summary>
        /// UpdatePreviousValues and SaveChanges read the two mail _False values through their
        /// properties rather than the fields. The getters return the fields unchanged, so the
        /// result is the same.
        /// </summary>
        private string mailCustomTitle_False = "";
        public string MailCustomTitle_False {
            get 
            { 
                return this.mailCustomTitle_False; 
            } 
            set 
            { 
                this.mailCustomTitle_False = BIG.Static.Conversion.DelphiValueToString(value); 
            }
        }

        private string mailCustomText_False = "";
        public string MailCustomText_False {
            get 
            { 
                return this.mailCustomText_False; 
            } 
            set 
            { 
                this.mailCustomText_False = BIG.Static.Conversion.DelphiValueToString(value); 
            }
        }


        /// <summary>
        /// The SMS channel has a switch, a masking time, receivers, two texts, a gateway string and
        /// the GSMMakeCall flag. Unlike popup and mail, it has no title fields.
        /// </summary>
        private bool withSMS = false;
        public bool WithSMS {
            get 
            { 
                return this.withSMS; 
            } 
            set 
            { 
                this.withSMS = value; 
            } 
        }

        private int smsMaskingTimeSeconds = 0;
        public int SMSMaskingTimeSeconds {
            get 
            { 
                return this.smsMaskingTimeSeconds; 
            } 
            set 
            { 
                this.smsMaskingTimeSeconds = value; 
            } 
        }
        
        private string smsReceivers = "";
        public string SMSReceivers {
            get 
            { 
                return this.smsReceivers; 
            } 
            set 
            { 
                this.smsReceivers = BIG.Static.Conversion.DelphiValueToString(value); 
            } 
        }
        
        private string smsCustomText = "";
        public string SMSCustomText {
            get 
            { 
                return this.smsCustomText; 
            } 
            set 
            { 
                this.smsCustomText = BIG.Static.Conversion.DelphiValueToString(value); 
            } 
        }
        
        private string smsCustomText_False = "";
        public string SMSCustomText_False {
            get 
            { 
                return this.smsCustomText_False; 
            } 
            set 
            { 
                this.smsCustomText_False = BIG.Static.Conversion.DelphiValueToString(value); 
            } 
        }

        /// <summary>
        /// The gateway identifier is kept as a string in the SMSGUIDGSMGateway column, and its
        /// format is not checked here.
        /// </summary>
        private string smsGUIDGSMGateway = "";
        public string SMSGUIDGSMGateway
        {
            get
            {
                return this.smsGUIDGSMGateway;
            }
            set
            {
                this.smsGUIDGSMGateway = BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Stored in the GSM_MAKECALL column but labelled GSMMakeCall in the trace notes, so the
        /// two names must be matched by hand when tracing a change.
        /// </summary>
        private bool gsmMakeCall = false;
        public bool GSMMakeCall
        {
            get
            {
                return this.gsmMakeCall;
            }
            set
            {
                this.gsmMakeCall = value;
            }
        }

        /// <summary>
        /// Telegram channel. Its columns are spelled with a lower-case t, such as Withtelegram and
        /// telegramReceivers, and the reader and the trace labels use those spellings.
        /// </summary>
        private bool withTelegram = false;
        public bool WithTelegram {
            get 
            { 
                return this.withTelegram; 
            } 
            set 
            { 
                this.withTelegram = value; 
            } 
        }

        private int telegramMaskingTimeSeconds = 0;
        /// <summary>
        /// The property is named TelegramMaskingTime while the field carries the Seconds suffix,
        /// and both go to the telegramMaskingTime column.
        /// </summary>
        public int TelegramMaskingTime {
            get 
            { 
                return this.telegramMaskingTimeSeconds; 
            } 
            set 
            { 
                this.telegramMaskingTimeSeconds = value; 
            } 
        }

        private string telegramReceivers = "";
        public string TelegramReceivers {
            get 
            { 
                return this.telegramReceivers; 
            } 
            set 
            { 
                this.telegramReceivers = BIG.Static.Conversion.DelphiValueToString(value); 
            } 
        }
        
        private string telegramCustomText = "";
        public string TelegramCustomText {
            get 
            { 
                return this.telegramCustomText; 
            } 
            set 
            { 
                this.telegramCustomText = BIG.Static.Conversion.DelphiValueToString(value); 
            } 
        }
        
        private string telegramCustomText_False = "";
        public string TelegramCustomText_False {
            get 
            { 
                return this.telegramCustomText_False; 
            } 
            set 
            { 
                this.telegramCustomText_False = BIG.Static.Conversion.DelphiValueToString(value); 
            } 
        }

        /// <summary>
        /// Gateway identifier for Telegram, read from telegramGUIDGateway and written by both the
        /// INSERT and the UPDATE.
        /// </summary>
        private string telegramGUIDGateway = "";
        public string TelegramGUIDGateway
        {
            get
            {
                return this.telegramGUIDGateway;
            }
            set
            {
                this.telegramGUIDGateway = BIG.Static.Conversion.DelphiValueToString(value);
            }
        }


        /// <summary>
        /// The report channel has a switch, a report reference, a masking time, receivers and one
        /// title/text pair. Unlike the other text-bearing channels, it has no _False pair.
        /// </summary>
        private bool withReport = false;
        public bool WithReport {
            get 
            { 
                return this.withReport; 
            } 
            set 
            { 
                this.withReport = value; 
            } 
        }

        /// <summary>
        /// Written to ID_Report, and the trace notes also label it ID_Report.
        /// </summary>
        private int reportID = 0;
        public int ReportID {
            get 
            { 
                return this.reportID; 
            } 
            set 
            { 
                this.reportID = value; 
            } 
        }

        private int reportMaskingTimeSeconds = 0;
        public int ReportMaskingTimeSeconds {
            get 
            { 
                return this.reportMaskingTimeSeconds; 
            } 
            set 
            { 
                this.reportMaskingTimeSeconds = value; 
            } 
        }
        
        private string reportReceivers = "";
        public string ReportReceivers {
            get 
            { 
                return this.reportReceivers; 
            } 
            set 
            { 
                this.reportReceivers = BIG.Static.Conversion.DelphiValueToString(value); 
            } 
        }
        
        private string reportCustomTitle = "";
        public string ReportCustomTitle {
            get 
            { 
                return this.reportCustomTitle; 
            } 
            set 
            { 
                this.reportCustomTitle = BIG.Static.Conversion.DelphiValueToString(value); 
            } 
        }
        
        private string reportCustomText = "";
        public string ReportCustomText {
            get 
            { 
                return this.reportCustomText; 
            } 
            set 
            { 
                this.reportCustomText = BIG.Static.Conversion.DelphiValueToString(value); 
            } 
        }

        private string tag = "";
        public string Tag {
            get 
            { 
                return this.tag; 
            } 
            set 
            { 
                this.tag = BIG.Static.Conversion.DelphiValueToString(value); 
            } 
        }
        
        /// <summary>
        /// Saved to SystemDefined as a bit and compared like any other flag. Nothing in this class
        /// blocks edits or Delete when it is true.
        /// </summary>
        private bool systemDefined = false;
        public bool SystemDefined {
            get 
            { 
                return this.systemDefined; 
            } 
            set 
            { 
                this.systemDefined = value; 
            } 
        }


        private string language = "";
        public string Language
        {
            get
            {
                return this.language;
            }
            set
            {
                this.language = value;
            }
        }

        /// <summary>
        /// The SIP channel has a switch, receivers, a masking time, a sender number and a gateway.
        /// Its setters store values as given, without DelphiValueToString.
        /// </summary>
        private bool withSIP = false;
        public bool WithSIP
        {
            get
            {
                return this.withSIP;
            }
            set
            {
                this.withSIP = value;
            }
        }

        private string sipReceivers = "";
        public string SIPReceivers
        {
            get
            {
                return this.sipReceivers;
            }
            set
            {
                this.sipReceivers = value;
            }
        }

        private int sipMaskingTimeSeconds = 0;
        public int SIPMaskingTimeSeconds
        {
            get
            {
                return this.sipMaskingTimeSeconds;
            }
            set
            {
                this.sipMaskingTimeSeconds = value;
            }
        }

        /// <summary>
        /// Integer written to the SIPSenderID column and compared on its own in the trace notes.
        /// </summary>
        private int sipSenderID = 0;
        public int SIPSenderID
        {
            get
            {
                return this.sipSenderID;
            }
            set
            {
                this.sipSenderID = value;
            }
        }

        private string sipGUIDGateway = "";
        public string SIPGUIDGateway
        {
            get
            {
                return this.sipGUIDGateway;
            }
            set
            {
                this.sipGUIDGateway = value;
            }
        }


        /// <summary>
        /// The push channel has a switch, a masking time and two title/text pairs. It mirrors the
        /// popup layout without the closure flag.
        /// </summary>
        private bool withPush = false;
        public bool WithPush
        {
            get
            {
                return this.withPush;
            }
            set
            {
                this.withPush = value;
            }
        }

        private int pushMaskingTimeSeconds = 0;
        /// <summary>
        /// The PushMaskingTime property reads and writes the pushMaskingTimeSeconds field, which
        /// goes to the PushMaskingTime column.
        /// </summary>
        public int PushMaskingTime
        {
            get
            {
                return this.pushMaskingTimeSeconds;
            }
            set
            {
                this.pushMaskingTimeSeconds = value;
            }
        }

        private string pushCustomTitle = "";
        public string PushCustomTitle
        {
            get
            {
                return this.pushCustomTitle;
            }
            set
            {
                this.pushCustomTitle = BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        private string pushCustomText = "";
        public string PushCustomText
        {
            get
            {
                return this.pushCustomText;
            }
            set
            {
                this.pushCustomText = BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        private string pushCustomTitle_False = "";
        public string PushCustomTitle_False
        {
            get
            {
                return this.pushCustomTitle_False;
            }
            set
            {
                this.pushCustomTitle_False = BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        private string pushCustomText_False = "";
        public string PushCustomText_False
        {
            get
            {
                return this.pushCustomText_False;
            }
            set
            {
                this.pushCustomText_False = BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        #endregion

        #region Second level class references

        /// <summary>
        /// Per-channel user association strings, which FillData fills only when LoadRelatedObjects
        /// is true. They have no previous_* twins, are not in the trace notes and are not in the
        /// INSERT or the UPDATE, so changing them alone does not make SaveChanges write anything.
        /// </summary>
        private string associatedUsers_popup = "";
        public string AssociatedUsers_popup
        {
            get
            {
                return this.associatedUsers_popup;
            }
            set
            {
                this.associatedUsers_popup = value;
            }
        }

        private string associatedUsers_balloon = "";
        public string AssociatedUsers_balloon
        {
            get
            {
                return this.associatedUsers_balloon;
            }
            set
            {
                this.associatedUsers_balloon = value;
            }
        }

        private string associatedUsers_mail = "";
        public string AssociatedUsers_mail
        {
            get
            {
                return this.associatedUsers_mail;
            }
            set
            {
                this.associatedUsers_mail = value;
            }
        }

        private string associatedUsers_audio = "";
        public string AssociatedUsers_audio
        {
            get
            {
                return this.associatedUsers_audio;
            }
            set
            {
                this.associatedUsers_audio = value;
            }
        }

        private string associatedUsers_pagejump = "";
        public string AssociatedUsers_pagejump
        {
            get
            {
                return this.associatedUsers_pagejump;
            }
            set
            {
                this.associatedUsers_pagejump = value;
            }
        }

        private string associatedUsers_report = "";
        public string AssociatedUsers_report
        {
            get
            {
                return this.associatedUsers_report;
            }
            set
            {
                this.associatedUsers_report = value;
            }
        }


        private string associatedUsers_sip = "";
        public string AssociatedUsers_SIP
        {
            get
            {
                return this.associatedUsers_sip;
            }
            set
            {
                this.associatedUsers_sip = value;
            }
        }

        private string associatedUsers_sms = "";
        public string AssociatedUsers_SMS
        {
            get
            {
                return this.associatedUsers_sms;
            }
            set
            {
                this.associatedUsers_sms = value;
            }
        }

        private string associatedUsers_telegram = "";
        public string AssociatedUsers_Telegram
        {
            get
            {
                return this.associatedUsers_telegram;
            }
            set
            {
                this.associatedUsers_telegram = value;
            }
        }

        private string associatedUsers_push = "";
        public string AssociatedUsers_Push
        {
            get
            {
                return this.associatedUsers_push;
            }
            set
            {
                this.associatedUsers_push = value;
            }
        }


        /// <summary>
        /// Per-channel user-group strings. After an INSERT, SaveChanges overwrites all ten with the
        /// comma-separated names of the groups it linked; for example, "Ops,Admins," keeps its
        /// trailing comma.
        /// </summary>
        private string associatedUserGroups_popup = "";
        public string AssociatedUserGroups_popup
        {
            get
            {
                return this.associatedUserGroups_popup;
            }
            set
            {
                this.associatedUserGroups_popup = value;
            }
        }

        private string associatedUserGroups_balloon = "";
        public string AssociatedUserGroups_balloon
        {
            get
            {
                return this.associatedUserGroups_balloon;
            }
            set
            {
                this.associatedUserGroups_balloon = value;
            }
        }

        private string associatedUserGroups_mail = "";
        public string AssociatedUserGroups_mail
        {
            get
            {
                return this.associatedUserGroups_mail;
            }
            set
            {
                this.associatedUserGroups_mail = value;
            }
        }

        private string associatedUserGroups_audio = "";
        public string AssociatedUserGroups_audio
        {
            get
            {
                return this.associatedUserGroups_audio;
            }
            set
            {
                this.associatedUserGroups_audio = value;
            }
        }

        private string associatedUserGroups_pagejump = "";
        public string AssociatedUserGroups_pagejump
        {
            get
            {
                return this.associatedUserGroups_pagejump;
            }
            set
            {
                this.associatedUserGroups_pagejump = value;
            }
        }

        private string associatedUserGroups_report = "";
        public string AssociatedUserGroups_report
        {
            get
            {
                return this.associatedUserGroups_report;
            }
            set
            {
                this.associatedUserGroups_report = value;
            }
        }


        private string associatedUserGroups_sip = "";
        public string AssociatedUserGroups_SIP
        {
            get
            {
                return this.associatedUserGroups_sip;
            }
            set
            {
                this.associatedUserGroups_sip = value;
            }
        }

        private string associatedUserGroups_sms = "";
        public string AssociatedUserGroups_SMS
        {
            get
            {
                return this.associatedUserGroups_sms;
            }
            set
            {
                this.associatedUserGroups_sms = value;
            }
        }

        private string associatedUserGroups_telegram = "";
        public string AssociatedUserGroups_Telegram
        {
            get
            {
                return this.associatedUserGroups_telegram;
            }
            set
            {
                this.associatedUserGroups_telegram = value;
            }
        }

        private string associatedUserGroups_push = "";
        public string AssociatedUserGroups_Push
        {
            get
            {
                return this.associatedUserGroups_push;
            }
            set
            {
                this.associatedUserGroups_push = value;
            }
        }




        /// <summary>
        /// Per-channel time-slot strings, read from the ASSOCIATEDTIMESLOT_* columns only when
        /// related objects are requested. Nothing in this class writes them back.
        /// </summary>
        private string associatedTimeSlots_popup = "";
        public string AssociatedTimeSlots_popup
        {
            get
            {
                return this.associatedTimeSlots_popup;
            }
            set
            {
                this.associatedTimeSlots_popup = value;
            }
        }

        private string associatedTimeSlots_balloon = "";
        public string AssociatedTimeSlots_balloon
        {
            get
            {
                return this.associatedTimeSlots_balloon;
            }
            set
            {
                this.associatedTimeSlots_balloon = value;
            }
        }

        private string associatedTimeSlots_mail = "";
        public string AssociatedTimeSlots_mail
        {
            get
            {
                return this.associatedTimeSlots_mail;
            }
            set
            {
                this.associatedTimeSlots_mail = value;
            }
        }

        private string associatedTimeSlots_audio = "";
        public string AssociatedTimeSlots_audio
        {
            get
            {
                return this.associatedTimeSlots_audio;
            }
            set
            {
                this.associatedTimeSlots_audio = value;
            }
        }

        private string associatedTimeSlots_pagejump = "";
        public string AssociatedTimeSlots_pagejump
        {
            get
            {
                return this.associatedTimeSlots_pagejump;
            }
            set
            {
                this.associatedTimeSlots_pagejump = value;
            }
        }

        private string associatedTimeSlots_report = "";
        public string AssociatedTimeSlots_report
        {
            get
            {
                return this.associatedTimeSlots_report;
            }
            set
            {
                this.associatedTimeSlots_report = value;
            }
        }


        private string associatedTimeSlots_sip = "";
        public string AssociatedTimeSlots_SIP
        {
            get
            {
                return this.associatedTimeSlots_sip;
            }
            set
            {
                this.associatedTimeSlots_sip = value;
            }
        }

        private string associatedTimeSlots_sms = "";
        public string AssociatedTimeSlots_SMS
        {
            get
            {
                return this.associatedTimeSlots_sms;
            }
            set
            {
                this.associatedTimeSlots_sms = value;
            }
        }

        private string associatedTimeSlots_telegram = "";
        public string AssociatedTimeSlots_Telegram
        {
            get
            {
                return this.associatedTimeSlots_telegram;
            }
            set
            {
                this.associatedTimeSlots_telegram = value;
            }
        }
        
        private string associatedTimeSlots_push = "";
        public string AssociatedTimeSlots_Push
        {
            get
            {
                return this.associatedTimeSlots_push;
            }
            set
            {
                this.associatedTimeSlots_push = value;
            }
        }

        /// <summary>
        /// Per-channel calendar strings, read from the ASSOCIATEDCALENDAR_* columns under the same
        /// LoadRelatedObjects condition.
        /// </summary>
        private string associatedCalendars_popup = "";
        public string AssociatedCalendars_popup
        {
            get
            {
                return this.associatedCalendars_popup;
            }
            set
            {
                this.associatedCalendars_popup = value;
            }
        }

        private string associatedCalendars_balloon = "";
        public string AssociatedCalendars_balloon
        {
            get
            {
                return this.associatedCalendars_balloon;
            }
            set
            {
                this.associatedCalendars_balloon = value;
            }
        }

        private string associatedCalendars_mail = "";
        public string AssociatedCalendars_mail
        {
            get
            {
                return this.associatedCalendars_mail;
            }
            set
            {
                this.associatedCalendars_mail = value;
            }
        }

        private string associatedCalendars_audio = "";
        public string AssociatedCalendars_audio
        {
            get
            {
                return this.associatedCalendars_audio;
            }
            set
            {
                this.associatedCalendars_audio = value;
            }
        }

        private string associatedCalendars_pagejump = "";
        public string AssociatedCalendars_pagejump
        {
            get
            {
                return this.associatedCalendars_pagejump;
            }
            set
            {
                this.associatedCalendars_pagejump = value;
            }
        }

        private string associatedCalendars_report = "";
        public string AssociatedCalendars_report
        {
            get
            {
                return this.associatedCalendars_report;
            }
            set
            {
                this.associatedCalendars_report = value;
            }
        }


        private string associatedCalendars_sip = "";
        public string AssociatedCalendars_SIP
        {
            get
            {
                return this.associatedCalendars_sip;
            }
            set
            {
                this.associatedCalendars_sip = value;
            }
        }

        private string associatedCalendars_sms = "";
        public string AssociatedCalendars_SMS
        {
            get
            {
                return this.associatedCalendars_sms;
            }
            set
            {
                this.associatedCalendars_sms = value;
            }
        }

        private string associatedCalendars_Telegram = "";
        public string AssociatedCalendars_Telegram
        {
            get
            {
                return this.associatedCalendars_Telegram;
            }
            set
            {
                this.associatedCalendars_Telegram = value;
            }
        }

        private string associatedCalendars_push = "";
        public string AssociatedCalendars_Push
        {
            get
            {
                return this.associatedCalendars_push;
            }
            set
            {
                this.associatedCalendars_push = value;
            }
        }


        #endregion

        /// <summary>
        /// Copies the current row of a reader the caller has already advanced with Read() into the
        /// fields, then takes the snapshot. Every column named below must exist in the row: the
        /// SqlDataReader indexer throws IndexOutOfRangeException for an unknown name, and nothing
        /// here catches it, so the fill stops part-way and the snapshot is skipped. NULL columns
        /// are skipped, leaving the earlier value, which is the default on a fresh object.
        /// </summary>
        public void FillData(ref System.Data.SqlClient.SqlDataReader Reader, bool LoadRelatedObjects)
        {
            // The ID column goes into fi. A NULL ID leaves fi as it was, which matters because
            // SaveChanges chooses between INSERT and UPDATE by testing fi against -1.
            if (!System.DBNull.Value.Equals(Reader["ID"]))
                this.fi = Convert.ToInt32(Reader["ID"]);

            // Strings go through SQLToStr and are assigned to the field directly, bypassing the
            // property setter and its DelphiValueToString call.
            if (!System.DBNull.Value.Equals(Reader["Name"]))
                this.name = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["Name"]));

            if (!System.DBNull.Value.Equals(Reader["Description"]))
                this.description = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["Description"]));

            // Flags are read through ToString() and GetBoolFromObjectValue. For example, a bit
            // column holding true is first rendered as "True" and then converted back to a bool.
            if (!System.DBNull.Value.Equals(Reader["UseDefaultText"]))
                this.useDefaultText = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["UseDefaultText"].ToString());

            if (!System.DBNull.Value.Equals(Reader["SystemDefined"]))
                this.systemDefined = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["SystemDefined"].ToString());


            // Popup block. Integer columns use Convert.ToInt32 on the boxed value, which accepts
            // int, smallint, tinyint or decimal columns alike.
            if (!System.DBNull.Value.Equals(Reader["WithPopup"]))
                this.withPopup = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["WithPopup"].ToString());
            if (!System.DBNull.Value.Equals(Reader["PopupMaskingTime"]))
                this.popupMaskingTimeSeconds = Convert.ToInt32(Reader["PopupMaskingTime"]);
            if (!System.DBNull.Value.Equals(Reader["AllowPopupClosure"]))
                this.allowPopupClosure = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["AllowPopupClosure"].ToString());
            if (!System.DBNull.Value.Equals(Reader["PopupCustomTitle"]))
                this.popupCustomTitle = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["PopupCustomTitle"]));
            if (!System.DBNull.Value.Equals(Reader["PopupCustomText"]))
                this.popupCustomText = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["PopupCustomText"]));
            if (!System.DBNull.Value.Equals(Reader["PopupCustomTitle_False"]))
                this.popupCustomTitle_False = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["PopupCustomTitle_False"]));
            if (!System.DBNull.Value.Equals(Reader["PopupCustomText_False"]))
                this.popupCustomText_False = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["PopupCustomText_False"]));


            // Balloon block. The flag, masking time and texts follow the same NULL-skip pattern as
            // the popup block.
            if (!System.DBNull.Value.Equals(Reader["WithBalloon"]))
                this.withBalloon = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["WithBalloon"].ToString());
            if (!System.DBNull.Value.Equals(Reader["BalloonMaskingTime"]))
                this.balloonMaskingTimeSeconds = Convert.ToInt32(Reader["BalloonMaskingTime"]);
            // The BalloonTimeout column fills balloonSecondsTimeout, and a NULL keeps the default
            // 3 on a fresh object.
            if (!System.DBNull.Value.Equals(Reader["BalloonTimeout"]))
                this.balloonSecondsTimeout = Convert.ToInt32(Reader["BalloonTimeout"]);
            // This cast unboxes the object, so it succeeds only when the column's CLR type is
            // exactly the enum's underlying type. Unlike the integer columns above, Convert is not
            // applied here, and BalloonKind below works the same way.
            if (!System.DBNull.Value.Equals(Reader["BalloonIcon"]))
                this.balloonIcon = (BIG.Static.Enum.BalloonIcon)Reader["BalloonIcon"];
            if (!System.DBNull.Value.Equals(Reader["BalloonKind"]))
                this.balloonKind = (BIG.Static.Enum.BalloonKind)Reader["BalloonKind"];
            if (!System.DBNull.Value.Equals(Reader["BalloonCustomTitle"]))
                this.balloonCustomTitle = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["BalloonCustomTitle"]));
            if (!System.DBNull.Value.Equals(Reader["BalloonCustomText"]))
                this.balloonCustomText = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["BalloonCustomText"]));
            if (!System.DBNull.Value.Equals(Reader["BalloonCustomTitle_False"]))
                this.balloonCustomTitle_False = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["BalloonCustomTitle_False"]));
            if (!System.DBNull.Value.Equals(Reader["BalloonCustomText_False"]))
                this.balloonCustomText_False = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["BalloonCustomText_False"]));


            // Audio block. When AudioRepeatTimes or AudioRepeatInterval are NULL, a fresh object
            // keeps 1 and 5.
            if (!System.DBNull.Value.Equals(Reader["WithAudio"]))
                this.withAudio = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["WithAudio"].ToString());
            if (!System.DBNull.Value.Equals(Reader["AudioMaskingTime"]))
                this.audioMaskingTimeSeconds = Convert.ToInt32(Reader["AudioMaskingTime"]);
            // This value goes through its string form. For example, a column value 12 becomes "12"
            // and then 12, while text that is not a whole number throws FormatException.
            if (!System.DBNull.Value.Equals(Reader["ID_AudioFile"]))
                this.audioID = Convert.ToInt32(Reader["ID_AudioFile"].ToString());
            if (!System.DBNull.Value.Equals(Reader["AudioRepeatTimes"]))
                this.audioRepeatTimes = Convert.ToInt32(Reader["AudioRepeatTimes"]);
            if (!System.DBNull.Value.Equals(Reader["AudioRepeatInterval"]))
                this.audioRepeatSecondsInterval = Convert.ToInt32(Reader["AudioRepeatInterval"]);
            if (!System.DBNull.Value.Equals(Reader["AudioRepeatUntilSolution"]))
                this.audioRepeatUntilSolution = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["AudioRepeatUntilSolution"].ToString());


            // Page jump block. ID_PageJump and ID_Environment_PageJump fill the two integer
            // references.
            if (!System.DBNull.Value.Equals(Reader["WithPageJump"]))
                this.withPageJump = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["WithPageJump"].ToString());
            if (!System.DBNull.Value.Equals(Reader["PageJumpMaskingTime"]))
                this.pageJumpMaskingTimeSeconds = Convert.ToInt32(Reader["PageJumpMaskingTime"]);
            if (!System.DBNull.Value.Equals(Reader["ID_PageJump"]))
                this.pageJumpID = Convert.ToInt32(Reader["ID_PageJump"]);
            if (!System.DBNull.Value.Equals(Reader["ID_Environment_PageJump"]))
                this.pageJumpEnvironmentID = Convert.ToInt32(Reader["ID_Environment_PageJump"]);


            // Mail block. MailReportHTMLID is the only integer in it besides the masking time.
            if (!System.DBNull.Value.Equals(Reader["WithMail"]))
                this.withMail = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["WithMail"].ToString());
            if (!System.DBNull.Value.Equals(Reader["MailMaskingTime"]))
                this.mailMaskingTimeSeconds = Convert.ToInt32(Reader["MailMaskingTime"]);
            if (!System.DBNull.Value.Equals(Reader["MailReceivers"]))
                this.mailReceivers = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["MailReceivers"]));
            if (!System.DBNull.Value.Equals(Reader["MailCustomTitle"]))
                this.mailCustomTitle = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["MailCustomTitle"]));
            if (!System.DBNull.Value.Equals(Reader["MailCustomText"]))
                this.mailCustomText = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["MailCustomText"]));
            if (!System.DBNull.Value.Equals(Reader["MailReportHTMLID"]))
                this.mailReportHTMLID = Convert.ToInt32(Reader["MailReportHTMLID"]);
            if (!System.DBNull.Value.Equals(Reader["MailCustomTitle_False"]))
                this.mailCustomTitle_False = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["MailCustomTitle_False"]));
            if (!System.DBNull.Value.Equals(Reader["MailCustomText_False"]))
                this.mailCustomText_False = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["MailCustomText_False"]));


            // The push block is read before SMS. These assignments are independent, so their order
            // has no effect on the result.
            if (!System.DBNull.Value.Equals(Reader["WithPush"]))
                this.withPush = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["WithPush"].ToString());
            if (!System.DBNull.Value.Equals(Reader["PushMaskingTime"]))
                this.pushMaskingTimeSeconds = Convert.ToInt32(Reader["PushMaskingTime"]);
            if (!System.DBNull.Value.Equals(Reader["PushCustomTitle"]))
                this.pushCustomTitle = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["PushCustomTitle"]));
            if (!System.DBNull.Value.Equals(Reader["PushCustomText"]))
                this.pushCustomText = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["PushCustomText"]));
            if (!System.DBNull.Value.Equals(Reader["PushCustomTitle_False"]))
                this.pushCustomTitle_False = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["PushCustomTitle_False"]));
            if (!System.DBNull.Value.Equals(Reader["PushCustomText_False"]))
                this.pushCustomText_False = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["PushCustomText_False"]));


            // SMS block, including the gateway string. The call flag follows as a separate column.
            if (!System.DBNull.Value.Equals(Reader["WithSMS"]))
                this.withSMS = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["WithSMS"].ToString());
            if (!System.DBNull.Value.Equals(Reader["SMSMaskingTime"]))
                this.smsMaskingTimeSeconds = Convert.ToInt32(Reader["SMSMaskingTime"]);
            if (!System.DBNull.Value.Equals(Reader["SMSReceivers"]))
                this.smsReceivers = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["SMSReceivers"]));            
            if (!System.DBNull.Value.Equals(Reader["SMSCustomText"]))
                this.smsCustomText = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["SMSCustomText"]));
            if (!System.DBNull.Value.Equals(Reader["SMSCustomText_False"]))
                this.smsCustomText_False = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["SMSCustomText_False"]));
            if (!System.DBNull.Value.Equals(Reader["SMSGUIDGSMGateway"]))
                this.smsGUIDGSMGateway = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["SMSGUIDGSMGateway"]));
            // The GSM_MAKECALL column fills gsmMakeCall, converted the same way as the With*
            // switches.
            if (!System.DBNull.Value.Equals(Reader["GSM_MAKECALL"]))
                this.gsmMakeCall = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["GSM_MAKECALL"].ToString());

            // The Telegram columns are looked up with lower-case names. SqlDataReader's name
            // lookup tries an exact match first and then a case-insensitive one, so a table that
            // spells them differently in case still resolves.
            if (!System.DBNull.Value.Equals(Reader["Withtelegram"]))
                this.withTelegram = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["Withtelegram"].ToString());
            if (!System.DBNull.Value.Equals(Reader["telegramMaskingTime"]))
                this.telegramMaskingTimeSeconds = Convert.ToInt32(Reader["telegramMaskingTime"]);
            if (!System.DBNull.Value.Equals(Reader["telegramReceivers"]))
                this.telegramReceivers = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["telegramReceivers"]));
            if (!System.DBNull.Value.Equals(Reader["telegramCustomText"]))
                this.telegramCustomText = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["telegramCustomText"]));
            if (!System.DBNull.Value.Equals(Reader["telegramCustomText_False"]))
                this.telegramCustomText_False = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["telegramCustomText_False"]));
            if (!System.DBNull.Value.Equals(Reader["telegramGUIDGateway"]))
                this.telegramGUIDGateway = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["telegramGUIDGateway"]));


            // Report block. ID_Report fills reportID, and the receivers and texts follow.
            if (!System.DBNull.Value.Equals(Reader["WithReport"]))
                this.withReport = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["WithReport"].ToString());
            if (!System.DBNull.Value.Equals(Reader["ID_Report"]))
                this.reportID = Convert.ToInt32(Reader["ID_Report"]);
            if (!System.DBNull.Value.Equals(Reader["ReportMaskingTime"]))
                this.reportMaskingTimeSeconds = Convert.ToInt32(Reader["ReportMaskingTime"]);
            if (!System.DBNull.Value.Equals(Reader["ReportReceivers"]))
                this.reportReceivers = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ReportReceivers"]));            
            if (!System.DBNull.Value.Equals(Reader["ReportCustomTitle"]))
                this.reportCustomTitle = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ReportCustomTitle"]));
            if (!System.DBNull.Value.Equals(Reader["ReportCustomText"]))
                this.reportCustomText = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ReportCustomText"]));

            if (!System.DBNull.Value.Equals(Reader["ReportCustomText"]))
                this.reportCustomText = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ReportCustomText"]));


            // The LANGUAGE column goes into language through SQLToStr, like the other strings read
            // here.
            if (!System.DBNull.Value.Equals(Reader["LANGUAGE"]))
                this.language = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["LANGUAGE"]));

            // SIP block. Although the SIP setters store values unchanged, this read path does
            // apply SQLToStr to the SIP strings.
            if (!System.DBNull.Value.Equals(Reader["WithSIP"]))
                this.withSIP = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["WithSIP"].ToString());

            if (!System.DBNull.Value.Equals(Reader["SIPReceivers"]))
                this.sipReceivers = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["SIPReceivers"]));

            if (!System.DBNull.Value.Equals(Reader["SIPMaskingTime"]))
                this.sipMaskingTimeSeconds = Convert.ToInt32(Reader["SIPMaskingTime"]);

            if (!System.DBNull.Value.Equals(Reader["SIPSenderID"]))
                this.sipSenderID = Convert.ToInt32(Reader["SIPSenderID"]);

            if (!System.DBNull.Value.Equals(Reader["SIPGUIDGateway"]))
                this.sipGUIDGateway = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["SIPGUIDGateway"]));


            // The association columns are indexed only inside this block, so a caller passing
            // false can use a query without any ASSOCIATED* columns. The association strings then
            // keep their previous contents.
            if (LoadRelatedObjects)
            {
                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDUSER_POPUP"]))
                    this.associatedUsers_popup = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDUSER_POPUP"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDUSER_MAIL"]))
                    this.associatedUsers_mail = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDUSER_MAIL"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDUSER_AUDIO"]))
                    this.associatedUsers_audio = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDUSER_AUDIO"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDUSER_PAGEJUMP"]))
                    this.associatedUsers_pagejump = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDUSER_PAGEJUMP"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDUSER_BALLOON"]))
                    this.associatedUsers_balloon = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDUSER_BALLOON"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDUSER_REPORT"]))
                    this.associatedUsers_report = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDUSER_REPORT"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDUSER_SIP"]))
                    this.associatedUsers_sip = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDUSER_SIP"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDUSER_SMS"]))
                    this.associatedUsers_sms = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDUSER_SMS"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDUSER_TELEGRAM"]))
                    this.associatedUsers_telegram = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDUSER_TELEGRAM"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDUSER_PUSH"]))
                    this.associatedUsers_push = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDUSER_PUSH"]));


                // User-group associations, one column per channel, following the same pattern as
                // the user columns above.
                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDUSERGROUP_POPUP"]))
                    this.associatedUserGroups_popup = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDUSERGROUP_POPUP"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDUSERGROUP_MAIL"]))
                    this.associatedUserGroups_mail = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDUSERGROUP_MAIL"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDUSERGROUP_AUDIO"]))
                    this.associatedUserGroups_audio = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDUSERGROUP_AUDIO"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDUSERGROUP_PAGEJUMP"]))
                    this.associatedUserGroups_pagejump = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDUSERGROUP_PAGEJUMP"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDUSERGROUP_BALLOON"]))
                    this.associatedUserGroups_balloon = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDUSERGROUP_BALLOON"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDUSERGROUP_REPORT"]))
                    this.associatedUserGroups_report = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDUSERGROUP_REPORT"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDUSERGROUP_SIP"]))
                    this.associatedUserGroups_sip = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDUSERGROUP_SIP"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDUSERGROUP_SMS"]))
                    this.associatedUserGroups_sms = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDUSERGROUP_SMS"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDUSERGROUP_TELEGRAM"]))
                    this.associatedUserGroups_telegram = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDUSERGROUP_TELEGRAM"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDUSERGROUP_PUSH"]))
                    this.associatedUserGroups_push = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDUSERGROUP_PUSH"]));


                // Time-slot associations, one column per channel.
                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDTIMESLOT_POPUP"]))
                    this.associatedTimeSlots_popup = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDTIMESLOT_POPUP"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDTIMESLOT_MAIL"]))
                    this.associatedTimeSlots_mail = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDTIMESLOT_MAIL"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDTIMESLOT_AUDIO"]))
                    this.associatedTimeSlots_audio = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDTIMESLOT_AUDIO"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDTIMESLOT_PAGEJUMP"]))
                    this.associatedTimeSlots_pagejump = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDTIMESLOT_PAGEJUMP"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDTIMESLOT_BALLOON"]))
                    this.associatedTimeSlots_balloon = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDTIMESLOT_BALLOON"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDTIMESLOT_REPORT"]))
                    this.associatedTimeSlots_report = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDTIMESLOT_REPORT"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDTIMESLOT_SIP"]))
                    this.associatedTimeSlots_sip = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDTIMESLOT_SIP"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDTIMESLOT_SMS"]))
                    this.associatedTimeSlots_sms = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDTIMESLOT_SMS"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDTIMESLOT_TELEGRAM"]))
                    this.associatedTimeSlots_telegram = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDTIMESLOT_TELEGRAM"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDTIMESLOT_PUSH"]))
                    this.associatedTimeSlots_push = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDTIMESLOT_PUSH"]));


                // Calendar associations, one column per channel. The Telegram one is stored in
                // associatedCalendars_Telegram.
                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDCALENDAR_POPUP"]))
                    this.associatedCalendars_popup = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDCALENDAR_POPUP"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDCALENDAR_MAIL"]))
                    this.associatedCalendars_mail = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDCALENDAR_MAIL"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDCALENDAR_AUDIO"]))
                    this.associatedCalendars_audio = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDCALENDAR_AUDIO"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDCALENDAR_PAGEJUMP"]))
                    this.associatedCalendars_pagejump = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDCALENDAR_PAGEJUMP"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDCALENDAR_BALLOON"]))
                    this.associatedCalendars_balloon = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDCALENDAR_BALLOON"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDCALENDAR_REPORT"]))
                    this.associatedCalendars_report = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDCALENDAR_REPORT"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDCALENDAR_SIP"]))
                    this.associatedCalendars_sip = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDCALENDAR_SIP"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDCALENDAR_SMS"]))
                    this.associatedCalendars_sms = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDCALENDAR_SMS"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDCALENDAR_TELEGRAM"]))
                    this.associatedCalendars_Telegram = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDCALENDAR_TELEGRAM"]));

                if (!System.DBNull.Value.Equals(Reader["ASSOCIATEDCALENDAR_PUSH"]))
                    this.associatedCalendars_push = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ASSOCIATEDCALENDAR_PUSH"]));
            }

            //Se deben copiar los valores actuales de cada uno de los atributos en variables que denoten 
            //cuál fue el último valor leído desde SQL Server, para que cuando el usuario termine de 
            //trabajar con el objeto y decida enviarlos para que se actualicen en el equipo de trabajo,
            //se pueda determinar fácilmente cuáles fueron los cambios realizados de esta forma se ataca
            //a la vez dos problemas:
            //  El primero es que como se trata de una lilbrería estática, y que por lo tanto, se creará una instancia para hacer las operaciones que haya que hacer y luego se destruirá al finalizar el método, lo ideal es que el modal invoque el método que enviará los últimos cambios a SQL Server, y que este sea el que almacene los datos del "trace", pero esa condición exige que pueda determinar los cambios que se han producido y cuáles son los valores antes y después del cambio.        
            //  El segundo, es que es más seguro tanto desde el punto de vista del trace, como de la seguridad y desde el punto de vista de la actualización del Equipo el que sea el código en la libería estática el que se encargue de saber de qué atributos han cambiado y por lo tanto es necesario lanzar una instrucción UPDATE hacia SQL Server. Es más seguro, porque no depende del programador externo de la DLL de que se acuerde de lanzar los appropiados UPDATE. No es más rápido, porque en realidad al final de todo hay que analizar los cambios para poder hacer los INSERT en el trace, así que es un trabajo doble. Lo ideal sería que se pueda meter un parámetro más para la función SaveChanges, donde se de la opción de forzar las actualizaciones y de esta forma ejecutar el SQL aún cuando no haya cambiado nada.
            UpdatePreviousValues();
        }

        /// <summary>
        /// Snapshot of the last loaded or saved values, filled by UpdatePreviousValues. Each starts
        /// with the same default as its live field, so on a new object every comparison in
        /// GetSaveChangesTraceNotes is equal until a property is set. Changing a live default
        /// without changing its previous_* twin would make an untouched new object look modified.
        /// </summary>
        private string previous_name = "";
        private string previous_description = "";
        private bool previous_useDefaultText = true;
        private bool previous_systemDefined = false;

        /// <summary>
        /// The popup snapshot mirrors the popup fields one for one, including the true default of
        /// AllowPopupClosure.
        /// </summary>
        private bool previous_withPopup = false;
        private int previous_popupMaskingTimeSeconds = 0;
        private bool previous_allowPopupClosure = true;
        private string previous_popupCustomTitle = "";
        private string previous_popupCustomText = "";
        private string previous_popupCustomTitle_False = "";
        private string previous_popupCustomText_False = "";

        /// <summary>
        /// Balloon snapshot. previous_balloonSecondsTimeout defaults to 3 and the enums default to
        /// Information and System, matching the live fields.
        /// </summary>
        private bool previous_withBalloon = false;
        private int previous_balloonMaskingTimeSeconds = 0;
        private int previous_balloonSecondsTimeout = 3;
        private BIG.Static.Enum.BalloonIcon previous_balloonIcon = BIG.Static.Enum.BalloonIcon.Information;
        private BIG.Static.Enum.BalloonKind previous_balloonKind = BIG.Static.Enum.BalloonKind.System;

        private string previous_balloonCustomTitle = "";
        private string previous_balloonCustomText = "";
        private string previous_balloonCustomTitle_False = "";
        private string previous_balloonCustomText_False = "";
        
        /// <summary>
        /// The audio snapshot carries the same 1 and 5 repeat defaults as the live audio fields.
        /// </summary>
        private bool previous_withAudio = false;
        private int previous_audioMaskingTimeSeconds = 0;
        private int previous_audioID = 0;
        private bool previous_audioRepeatUntilSolution = false;
        private int previous_audioRepeatTimes = 1;
        private int previous_audioRepeatSecondsInterval = 5;

        private bool previous_withPageJump = false;
        private int previous_pageJumpMaskingTimeSeconds = 0;
        private int previous_pageJumpID = 0;
        private int previous_pageJumpEnvironmentID = 0;

        /// <summary>
        /// Mail snapshot, including the _False pair and the HTML report reference.
        /// </summary>
        private bool previous_withMail = false;
        private int previous_mailMaskingTimeSeconds = 0;
        private string previous_mailReceivers = "";
        private string previous_mailCustomTitle = "";
        private string previous_mailCustomText = "";
        private int previous_mailReportHTMLID = 0;
        private string previous_mailCustomTitle_False = "";
        private string previous_mailCustomText_False = "";

        /// <summary>
        /// SMS snapshot, including the gateway string and the call flag.
        /// </summary>
        private bool previous_withSMS = false;
        private int previous_smsMaskingTimeSeconds = 0;
        private string previous_smsReceivers = "";
        private string previous_smsCustomText = "";
        private string previous_smsCustomText_False = "";
        private string previous_smsGUIDGSMGateway = "";
        private bool previous_gsmMakeCall = false;

        /// <summary>
        /// Report snapshot. Like the live report fields, it has no _False pair.
        /// </summary>
        private bool previous_withReport = false;
        private int previous_reportID = 0;
        private int previous_reportMaskingTimeSeconds = 0;
        private string previous_reportReceivers = "";
        private string previous_reportCustomTitle = "";
        private string previous_reportCustomText = "";

        /// <summary>
        /// Language snapshot. A change in language alone is enough for SaveChanges to run its
        /// UPDATE.
        /// </summary>
        private string previous_language = "";

        private bool previous_withSIP = false;
        private string previous_sipReceivers = "";
        /// <summary>
        /// Declared without an initializer, so it starts at 0, the same value sipMaskingTimeSeconds
        /// starts with.
        /// </summary>
        private int previous_sipMaskingTime;
        private int previous_sipSenderID = 0;
        private string previous_sipGUIDGateway = "";

        /// <summary>
        /// Telegram snapshot. These names use a capital T where the live fields use lower case.
        /// </summary>
        private bool previous_withTelegram = false;
        private int previous_TelegramMaskingTimeSeconds = 0;
        private string previous_TelegramReceivers = "";
        private string previous_TelegramCustomText = "";
        private string previous_TelegramCustomText_False = "";       
        private string previous_TelegramGUIDGateway = "";


        /// <summary>
        /// The push snapshot mirrors the push fields, including both _False values.
        /// </summary>
        private bool previous_withPush = false;
        private int previous_pushMaskingTimeSeconds = 0;
        private string previous_pushCustomTitle = "";
        private string previous_pushCustomText = "";
        private string previous_pushCustomTitle_False = "";
        private string previous_pushCustomText_False = "";

        #region Construction / Destruction

        /// <summary>
        /// Leaves all setup to the parameterless base constructor; the field initializers above
        /// still give every setting its default.
        /// </summary>
        public BIGNotificationDB()
            : base()
        {
        }

        /// <summary>
        /// Passes the connection string and trace switch to the base class. SaveChanges and Delete
        /// each build their own SqlConnection from connectionString on every call.
        /// </summary>
        public BIGNotificationDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Constructor for notifications object. This constructor should be used when you want to share a single Log file object. This constructor is usually called from BIG.Database.Classes.BIGQuery
        /// </summary>
        public BIGNotificationDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        #endregion

        #region Comparison of current values to previous read from SQL values

        /// <summary>
        /// AbstractClass override.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // Copies every traced live field into its previous_* twin. FillData calls this after
            // loading and SaveChanges after writing, so later differences are only those made
            // since then. The association strings are not copied.
            previous_name = this.name;
            previous_description = this.description;
            previous_useDefaultText = this.useDefaultText;
            previous_systemDefined = this.systemDefined;

            previous_withPopup = this.withPopup;
            previous_popupMaskingTimeSeconds = this.popupMaskingTimeSeconds;
            previous_allowPopupClosure = this.allowPopupClosure;
            previous_popupCustomTitle = this.popupCustomTitle;
            previous_popupCustomText = this.popupCustomText;
            previous_popupCustomTitle_False = this.popupCustomTitle_False;
            previous_popupCustomText_False = this.popupCustomText_False;

            previous_withBalloon = this.withBalloon;
            previous_balloonMaskingTimeSeconds = this.balloonMaskingTimeSeconds;
            previous_balloonSecondsTimeout = this.balloonSecondsTimeout;
            previous_balloonIcon = this.balloonIcon;
            previous_balloonKind = this.balloonKind;
            previous_balloonCustomTitle = this.balloonCustomTitle;
            previous_balloonCustomText = this.balloonCustomText;
            previous_balloonCustomTitle_False = this.balloonCustomTitle_False;
            previous_balloonCustomText_False = this.balloonCustomText_False;

            previous_withAudio = this.withAudio;
            previous_audioMaskingTimeSeconds = this.audioMaskingTimeSeconds;
            previous_audioID = this.audioID;
            previous_audioRepeatUntilSolution = this.audioRepeatUntilSolution;
            previous_audioRepeatTimes = this.audioRepeatTimes;
            previous_audioRepeatSecondsInterval = this.audioRepeatSecondsInterval;

            previous_withPageJump = this.withPageJump;
            previous_pageJumpMaskingTimeSeconds = this.pageJumpMaskingTimeSeconds;
            previous_pageJumpID = this.pageJumpID;
            previous_pageJumpEnvironmentID = this.pageJumpEnvironmentID;

            previous_withMail = this.withMail;
            previous_mailMaskingTimeSeconds = this.mailMaskingTimeSeconds;
            previous_mailReceivers = this.mailReceivers;
            previous_mailCustomTitle = this.mailCustomTitle;
            previous_mailCustomText = this.mailCustomText;
            previous_mailReportHTMLID = this.mailReportHTMLID;
            // These lines read through properties (MailCustomTitle_False, SMSCustomText_False,
            // SMSGUIDGSMGateway, GSMMakeCall and others) instead of fields. The getters return the
            // fields, so the snapshot is identical.
            previous_mailCustomTitle_False = this.MailCustomTitle_False;
            previous_mailCustomText_False = this.MailCustomText_False;                        

            previous_withSMS = this.withSMS;
            previous_smsMaskingTimeSeconds = this.smsMaskingTimeSeconds;
            previous_smsReceivers = this.smsReceivers;
            previous_smsCustomText = this.smsCustomText;
            previous_smsCustomText_False = this.SMSCustomText_False;
            previous_smsGUIDGSMGateway = this.SMSGUIDGSMGateway;
            previous_gsmMakeCall = this.GSMMakeCall;

            previous_withReport = this.withReport;
            previous_reportID = this.reportID;
            previous_reportMaskingTimeSeconds = this.reportMaskingTimeSeconds;
            previous_reportReceivers = this.reportReceivers;
            previous_reportCustomTitle = this.reportCustomTitle;
            previous_reportCustomText = this.reportCustomText;

            previous_language = this.language;

            previous_withSIP = this.withSIP;
            previous_sipReceivers = this.sipReceivers;
            previous_sipMaskingTime = this.sipMaskingTimeSeconds;
            previous_sipSenderID = this.sipSenderID;
            previous_sipGUIDGateway = this.SIPGUIDGateway;


            previous_withTelegram = this.WithTelegram;
            previous_TelegramMaskingTimeSeconds = this.telegramMaskingTimeSeconds;
            previous_TelegramReceivers = this.telegramReceivers;
            previous_TelegramCustomText = this.telegramCustomText;
            previous_TelegramCustomText_False = this.telegramCustomText_False;
            previous_TelegramGUIDGateway = this.telegramGUIDGateway;         

            // Push snapshot. Each line copies one independent value, so the order inside this
            // method does not matter.
            previous_withPush = this.withPush;
            previous_pushCustomText = this.pushCustomText;
            previous_pushCustomTitle = this.pushCustomTitle;
            previous_pushCustomText_False = this.pushCustomText_False;
            previous_pushCustomTitle_False = this.pushCustomTitle_False;
            previous_pushMaskingTimeSeconds = this.PushMaskingTime;            
        }

        /// <summary>
        /// AbstractClass override
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            // Reports only the values that differ from the snapshot. SaveChanges uses the length
            // of this result to decide whether an UPDATE is needed at all.
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Builds one trace string by calling AddDifferenceToTraceNote for each tracked value that
        /// differs from its previous_* copy, or for all of them when bTraceAll is true. The labels
        /// are database column names; for example, audioID is reported as ID_AudioFile. With
        /// bTraceAll false and nothing changed it returns "", and an exception stops the scan but
        /// the text collected so far is still returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string strResult = "";
            try
            {
                // String != is an ordinal value comparison, so a change of letter case alone, such
                // as "Alarm" to "alarm", counts as a difference and leads to an UPDATE.
                if (bTraceAll || previous_name != name)
                    AddDifferenceToTraceNote("Name", previous_name, name, ref strResult);
                if (bTraceAll || previous_description != description)
                    AddDifferenceToTraceNote("Description", previous_description, description, ref strResult);

                if (bTraceAll || previous_useDefaultText != useDefaultText)
                    AddDifferenceToTraceNote("UseDefaultText", previous_useDefaultText, useDefaultText, ref strResult);
                if (bTraceAll || previous_systemDefined != systemDefined)
                    AddDifferenceToTraceNote("SystemDefined", previous_systemDefined, systemDefined, ref strResult);

                // Popup comparisons. PopupMaskingTime drops the Seconds suffix so that the label
                // matches the column.
                if (bTraceAll || previous_withPopup != withPopup)
                    AddDifferenceToTraceNote("WithPopup", previous_withPopup, withPopup, ref strResult);
                if (bTraceAll || previous_popupMaskingTimeSeconds != popupMaskingTimeSeconds)
                    AddDifferenceToTraceNote("PopupMaskingTime", previous_popupMaskingTimeSeconds, popupMaskingTimeSeconds, ref strResult);
                if (bTraceAll || previous_allowPopupClosure != allowPopupClosure)
                    AddDifferenceToTraceNote("AllowPopupClosure", previous_allowPopupClosure, allowPopupClosure, ref strResult);
                if (bTraceAll || previous_popupCustomTitle != popupCustomTitle)
                    AddDifferenceToTraceNote("PopupCustomTitle", previous_popupCustomTitle, popupCustomTitle, ref strResult);
                if (bTraceAll || previous_popupCustomText != popupCustomText)
                    AddDifferenceToTraceNote("PopupCustomText", previous_popupCustomText, popupCustomText, ref strResult);
                if (bTraceAll || previous_popupCustomTitle_False != popupCustomTitle_False)
                    AddDifferenceToTraceNote("PopupCustomTitle_False", previous_popupCustomTitle_False, popupCustomTitle_False, ref strResult);
                if (bTraceAll || previous_popupCustomText_False != popupCustomText_False)
                    AddDifferenceToTraceNote("PopupCustomText_False", previous_popupCustomText_False, popupCustomText_False, ref strResult);

                if (bTraceAll || previous_withBalloon != withBalloon)
                    AddDifferenceToTraceNote("WithBalloon", previous_withBalloon, withBalloon, ref strResult);
                if (bTraceAll || previous_balloonMaskingTimeSeconds != balloonMaskingTimeSeconds)
                    AddDifferenceToTraceNote("BalloonMaskingTime", previous_balloonMaskingTimeSeconds, balloonMaskingTimeSeconds, ref strResult);
                if (bTraceAll || previous_balloonSecondsTimeout != balloonSecondsTimeout)
                    AddDifferenceToTraceNote("BalloonTimeout", previous_balloonSecondsTimeout, balloonSecondsTimeout, ref strResult);
                // Enums, bools and ints are compared by value, so setting a property to its
                // current value produces no entry.
                if (bTraceAll || previous_balloonIcon != balloonIcon)
                    AddDifferenceToTraceNote("BalloonIcon", previous_balloonIcon, balloonIcon, ref strResult);
                if (bTraceAll || previous_balloonKind != balloonKind)
                    AddDifferenceToTraceNote("BalloonKind", previous_balloonKind, balloonKind, ref strResult);
                if (bTraceAll || previous_balloonCustomTitle != balloonCustomTitle)
                    AddDifferenceToTraceNote("BalloonCustomTitle", previous_balloonCustomTitle, balloonCustomTitle, ref strResult);
                if (bTraceAll || previous_balloonCustomText != balloonCustomText)
                    AddDifferenceToTraceNote("BalloonCustomText", previous_balloonCustomText, balloonCustomText, ref strResult);
                if (bTraceAll || previous_balloonCustomTitle_False != balloonCustomTitle_False)
                    AddDifferenceToTraceNote("BalloonCustomTitle_False", previous_balloonCustomTitle_False, balloonCustomTitle_False, ref strResult);
                if (bTraceAll || previous_balloonCustomText_False != balloonCustomText_False)
                    AddDifferenceToTraceNote("BalloonCustomText_False", previous_balloonCustomText_False, balloonCustomText_False, ref strResult);

                // In the audio comparisons, ID_AudioFile and AudioRepeatInterval are the labels
                // for audioID and audioRepeatSecondsInterval.
                if (bTraceAll || previous_withAudio != withAudio)
                    AddDifferenceToTraceNote("WithAudio", previous_withAudio, withAudio, ref strResult);
                if (bTraceAll || previous_audioMaskingTimeSeconds != audioMaskingTimeSeconds)
                    AddDifferenceToTraceNote("AudioMaskingTime", previous_audioMaskingTimeSeconds, audioMaskingTimeSeconds, ref strResult);
                if (bTraceAll || previous_audioID != audioID)
                    AddDifferenceToTraceNote("ID_AudioFile", previous_audioID, audioID, ref strResult);
                if (bTraceAll || previous_audioRepeatUntilSolution != audioRepeatUntilSolution)
                    AddDifferenceToTraceNote("AudioRepeatUntilSolution", previous_audioRepeatUntilSolution, audioRepeatUntilSolution, ref strResult);
                if (bTraceAll || previous_audioRepeatTimes != audioRepeatTimes)
                    AddDifferenceToTraceNote("AudioRepeatTimes", previous_audioRepeatTimes, audioRepeatTimes, ref strResult);
                if (bTraceAll || previous_audioRepeatSecondsInterval != audioRepeatSecondsInterval)
                    AddDifferenceToTraceNote("AudioRepeatInterval", previous_audioRepeatSecondsInterval, audioRepeatSecondsInterval, ref strResult);

                if (bTraceAll || previous_withPageJump != withPageJump)
                    AddDifferenceToTraceNote("WithPageJump", previous_withPageJump, withPageJump, ref strResult);
                if (bTraceAll || previous_pageJumpMaskingTimeSeconds != pageJumpMaskingTimeSeconds)
                    AddDifferenceToTraceNote("PageJumpMaskingTime", previous_pageJumpMaskingTimeSeconds, pageJumpMaskingTimeSeconds, ref strResult);
                if (bTraceAll || previous_pageJumpID != pageJumpID)
                    AddDifferenceToTraceNote("ID_PageJump", previous_pageJumpID, pageJumpID, ref strResult);
                if (bTraceAll || previous_pageJumpEnvironmentID != pageJumpEnvironmentID)
                    AddDifferenceToTraceNote("ID_Environment_PageJump", previous_pageJumpEnvironmentID, pageJumpEnvironmentID, ref strResult);

                // Mail comparisons. MailReportHTMLID is traced with the same name as its column.
                if (bTraceAll || previous_withMail != withMail)
                    AddDifferenceToTraceNote("WithMail", previous_withMail, withMail, ref strResult);
                if (bTraceAll || previous_mailMaskingTimeSeconds != mailMaskingTimeSeconds)
                    AddDifferenceToTraceNote("MailMaskingTime", previous_mailMaskingTimeSeconds, mailMaskingTimeSeconds, ref strResult);
                if (bTraceAll || previous_mailReceivers != mailReceivers)
                    AddDifferenceToTraceNote("MailReceivers", previous_mailReceivers, mailReceivers, ref strResult);
                if (bTraceAll || previous_mailCustomTitle != mailCustomTitle)
                    AddDifferenceToTraceNote("MailCustomTitle", previous_mailCustomTitle, mailCustomTitle, ref strResult);
                if (bTraceAll || previous_mailCustomText != mailCustomText)
                    AddDifferenceToTraceNote("MailCustomText", previous_mailCustomText, mailCustomText, ref strResult);
                if (bTraceAll || previous_mailReportHTMLID != mailReportHTMLID)
                    AddDifferenceToTraceNote("MailReportHTMLID", previous_mailReportHTMLID, mailReportHTMLID, ref strResult);
                if (bTraceAll || previous_mailCustomTitle_False != mailCustomTitle_False)
                    AddDifferenceToTraceNote("MailCustomTitle_False", previous_mailCustomTitle_False, mailCustomTitle_False, ref strResult);
                if (bTraceAll || previous_mailCustomText_False != mailCustomText_False)
                    AddDifferenceToTraceNote("MailCustomText_False", previous_mailCustomText_False, mailCustomText_False, ref strResult);

                // SMS comparisons. The call flag is labelled GSMMakeCall here but written to
                // GSM_MAKECALL in the SQL.
                if (bTraceAll || previous_withSMS != withSMS)
                    AddDifferenceToTraceNote("WithSMS", previous_withSMS, withSMS, ref strResult);
                if (bTraceAll || previous_smsMaskingTimeSeconds != smsMaskingTimeSeconds)
                    AddDifferenceToTraceNote("SMSMaskingTime", previous_smsMaskingTimeSeconds, smsMaskingTimeSeconds, ref strResult);
                if (bTraceAll || previous_smsReceivers != smsReceivers)
                    AddDifferenceToTraceNote("SMSReceivers", previous_smsReceivers, smsReceivers, ref strResult);
                if (bTraceAll || previous_smsCustomText != smsCustomText)
                    AddDifferenceToTraceNote("SMSCustomText", previous_smsCustomText, smsCustomText, ref strResult);
                if (bTraceAll || previous_smsCustomText_False != smsCustomText_False)
                    AddDifferenceToTraceNote("SMSCustomText_False", previous_smsCustomText_False, smsCustomText_False, ref strResult);
                if (bTraceAll || previous_smsGUIDGSMGateway != smsGUIDGSMGateway)
                    AddDifferenceToTraceNote("SMSGUIDGSMGateway", previous_smsGUIDGSMGateway, smsGUIDGSMGateway, ref strResult);
                if (bTraceAll || previous_gsmMakeCall != gsmMakeCall)
                    AddDifferenceToTraceNote("GSMMakeCall", previous_gsmMakeCall, gsmMakeCall, ref strResult);

                // In the report comparisons, ID_Report labels reportID.
                if (bTraceAll || previous_withReport != withReport)
                    AddDifferenceToTraceNote("WithReport", previous_withReport, withReport, ref strResult);
                if (bTraceAll || previous_reportID != reportID)
                    AddDifferenceToTraceNote("ID_Report", previous_reportID, reportID, ref strResult);
                if (bTraceAll || previous_reportMaskingTimeSeconds != reportMaskingTimeSeconds)
                    AddDifferenceToTraceNote("ReportMaskingTime", previous_reportMaskingTimeSeconds, reportMaskingTimeSeconds, ref strResult);
                if (bTraceAll || previous_reportReceivers != reportReceivers)
                    AddDifferenceToTraceNote("ReportReceivers", previous_reportReceivers, reportReceivers, ref strResult);
                if (bTraceAll || previous_reportCustomTitle != reportCustomTitle)
                    AddDifferenceToTraceNote("ReportCustomTitle", previous_reportCustomTitle, reportCustomTitle, ref strResult);
                if (bTraceAll || previous_reportCustomText != reportCustomText)
                    AddDifferenceToTraceNote("ReportCustomText", previous_reportCustomText, reportCustomText, ref strResult);

                // LANGUAGE is traced with its column spelling.
                if (bTraceAll || previous_language != language)
                    AddDifferenceToTraceNote("LANGUAGE", previous_language, language, ref strResult);

                // SIP comparisons. previous_sipMaskingTime lacks the Seconds suffix but still
                // pairs with sipMaskingTimeSeconds.
                if (bTraceAll || previous_withSIP != withSIP)
                    AddDifferenceToTraceNote("WithSIP", previous_withSIP, withSIP, ref strResult);
                if (bTraceAll || previous_sipReceivers != sipReceivers)
                    AddDifferenceToTraceNote("SIPReceivers", previous_sipReceivers, sipReceivers, ref strResult);
                if (bTraceAll || previous_sipMaskingTime != sipMaskingTimeSeconds)
                    AddDifferenceToTraceNote("SIPMaskingTime", previous_sipMaskingTime, sipMaskingTimeSeconds, ref strResult);
                if (bTraceAll || previous_sipSenderID != sipSenderID)
                    AddDifferenceToTraceNote("SIPSenderID", previous_sipSenderID, sipSenderID, ref strResult);
                if (bTraceAll || previous_sipGUIDGateway != sipGUIDGateway)
                    AddDifferenceToTraceNote("SIPGUIDGateway", previous_sipGUIDGateway, sipGUIDGateway, ref strResult);

                // The condition reads the WithTelegram property while the note receives the field.
                // Both hold the same value, and the label keeps the lower-case column spelling.
                if (bTraceAll || previous_withTelegram != this.WithTelegram)
                    AddDifferenceToTraceNote("Withtelegram", previous_withTelegram, withTelegram, ref strResult);
                if (bTraceAll || previous_TelegramMaskingTimeSeconds != this.telegramMaskingTimeSeconds)
                    AddDifferenceToTraceNote("telegramMaskingTime", previous_TelegramMaskingTimeSeconds, telegramMaskingTimeSeconds, ref strResult);
                if (bTraceAll || previous_TelegramReceivers != this.telegramReceivers)
                    AddDifferenceToTraceNote("telegramReceivers", previous_TelegramReceivers, telegramReceivers, ref strResult);
                if (bTraceAll || previous_TelegramCustomText != this.telegramCustomText)
                    AddDifferenceToTraceNote("telegramCustomText", previous_TelegramCustomText, telegramCustomText, ref strResult);
                if (bTraceAll || previous_TelegramCustomText_False != this.telegramCustomText_False)
                    AddDifferenceToTraceNote("telegramCustomText_False", previous_TelegramCustomText_False, telegramCustomText_False, ref strResult);
                if (bTraceAll || previous_TelegramGUIDGateway != this.telegramGUIDGateway)
                    AddDifferenceToTraceNote("telegramGUIDGateway", previous_TelegramGUIDGateway, telegramGUIDGateway, ref strResult);

                // Push comparisons. PushMaskingTime is the label for pushMaskingTimeSeconds.
                if (bTraceAll || previous_withPush != withPush)
                    AddDifferenceToTraceNote("WithPush", previous_withPush, withPush, ref strResult);
                if (bTraceAll || previous_pushMaskingTimeSeconds != pushMaskingTimeSeconds)
                    AddDifferenceToTraceNote("PushMaskingTime", previous_pushMaskingTimeSeconds, pushMaskingTimeSeconds, ref strResult);
                if (bTraceAll || previous_pushCustomTitle != pushCustomTitle)
                    AddDifferenceToTraceNote("PushCustomTitle", previous_pushCustomTitle, pushCustomTitle, ref strResult);
                if (bTraceAll || previous_pushCustomText != pushCustomText)
                    AddDifferenceToTraceNote("PushCustomText", previous_pushCustomText, pushCustomText, ref strResult);
                if (bTraceAll || previous_pushCustomTitle_False != pushCustomTitle_False)
                    AddDifferenceToTraceNote("PushCustomTitle_False", previous_pushCustomTitle_False, pushCustomTitle_False, ref strResult);
                if (bTraceAll || previous_pushCustomText_False != pushCustomText_False)
                    AddDifferenceToTraceNote("PushCustomText_False", previous_pushCustomText_False, pushCustomText_False, ref strResult);
            }
            catch (Exception ex)
            {
                // Logs only when a logger exists. The caller gets no error signal other than a
                // possibly shorter string.
                if (this.bigLogger != null)
                    this.bigLogger.Log(Convert.ToInt32(global::BIG.Shared.Classes.Logger.LOG_ERROR), GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }
            return strResult;
        }

        #endregion

        #region Save / Delete notification in SQL Server

        /// <summary>
        /// AbstractClass override        
        /// </summary>
        protected override void SetTraceDetails()
        {
            // Sets the trace classification the base class keeps for this object type: object
            // area, notifications section, category ALL and subcategory NONE.
            traceArea = BIG.Static.Enum.BlackBox.Area.bxaObject;
            traceSection = BIG.Static.Enum.BlackBox.Section.bxsNotifications;
            traceCategory = BIG.Static.Enum.BlackBox.Category.bxcALL;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.bxscNONE;
            // The string assigned here is the same table name the SQL in this class reads and
            // writes.
            this.fj = "NOTIFICATIONS";
        }

        /// <summary>
        /// AbstractClass override. Stores current object's values in SQL Server using its internal ID.        
        /// </summary>
        /// <param name="CurrentUsernameEdit">
        /// User name of the currently logged user. Used for auditing purposes
        /// </param>
        /// <param name="ExceptionMessage">
        /// Returns any possible exception message happended during the saving process.
        /// </param>
        /// <returns>
        /// True if the object was saved successfully. False if any error occurred.
        /// </returns>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            // Writes the object to NOTIFICATIONS: an INSERT when fi is -1, otherwise an UPDATE
            // only if the trace notes show a difference. It returns true with no database write
            // when nothing changed, and false with ExceptionMessage set when anything throws. The
            // connection is opened per call and closed in finally.
            bool bResult = false;
            // The connection is created outside the try so that the finally block can close it
            // wherever a failure happens.
            SqlConnection cnConnection = new SqlConnection();
            // ExceptionMessage is an out parameter and so must be assigned on every path; "" here
            // means no error occurred.
            ExceptionMessage = "";

            try
            {
                cnConnection.ConnectionString = this.connectionString;
                System.Data.SqlClient.SqlCommand command = new SqlCommand();
                command.Connection = cnConnection;
                command.CommandType = CommandType.Text;

                // A failed Open throws into the catch, so neither branch runs and the snapshot is
                // left unchanged.
                cnConnection.Open();

                // -1 selects the INSERT branch. Delete sets fi back to -1, so saving a deleted
                // object inserts it again as a new row.
                if (this.fi == -1) //New item
                {
                    // Builds one batch: SET NOCOUNT ON suppresses row-count messages, the INSERT
                    // supplies the listed columns, and SELECT SCOPE_IDENTITY() returns the
                    // identity created by this INSERT in this scope. Strings pass through StrToSQL
                    // inside single quotes, flags through GetBitFromBoolean, enums as integers and
                    // numbers via ToString, and TimeStamp comes from GETDATE(). When editing, keep
                    // each value at the same position as its column.
                    command.CommandText = "SET NOCOUNT ON; INSERT INTO NOTIFICATIONS ([Name],[Description],[UseDefaultText],[WithPopup],[PopupMaskingTime],[AllowPopupClosure],[PopupCustomTitle],[PopupCustomText],[PopupCustomTitle_False],[PopupCustomText_False],[WithBalloon],[BalloonMaskingTime],[BalloonTimeout],[BalloonIcon],[BalloonKind] ,[BalloonCustomTitle],[BalloonCustomText],[BalloonCustomTitle_False],[BalloonCustomText_False],[WithAudio],[AudioMaskingTime],[ID_AudioFile],[AudioRepeatUntilSolution],[AudioRepeatTimes],[AudioRepeatInterval],[WithPageJump],[PageJumpMaskingTime],[ID_PageJump],[ID_Environment_PageJump],[WithMail],[MailReceivers],[MailMaskingTime],[MailCustomTitle],[MailCustomText],[MailReportHTMLID],[MailCustomTitle_False],[MailCustomText_False],[WithSMS],[SMSReceivers],[SMSMaskingTime],[SMSCustomText],[SMSCustomText_False],[WithReport],[ID_Report],[ReportReceivers],[ReportMaskingTime],[ReportCustomTitle],[ReportCustomText],[SystemDefined],[UserName],[LANGUAGE], [WithSIP],[SIPReceivers],[SIPMaskingTime],[SIPSenderID], [TimeStamp], SMSGUIDGSMGateway,GSM_MAKECALL, SIPGUIDGateway, [Withtelegram],[telegramReceivers],[telegramMaskingTime],[telegramCustomText],[telegramCustomText_False], TelegramGUIDGateway, WithPush, PushMaskingTime, PushCustomTitle, PushCustomText, PushCustomTitle_False, PushCustomText_False)VALUES('" + BIG.Static.Conversion.StrToSQL(name) + "','" + BIG.Static.Conversion.StrToSQL(description) + "'," + BIG.Static.Conversion.GetBitFromBoolean(useDefaultText).ToString() + "," + BIG.Static.Conversion.GetBitFromBoolean(withPopup).ToString() + "," + popupMaskingTimeSeconds.ToString() + "," + BIG.Static.Conversion.GetBitFromBoolean(allowPopupClosure).ToString() + ",'" + BIG.Static.Conversion.StrToSQL(popupCustomTitle) + "','" + BIG.Static.Conversion.StrToSQL(popupCustomText) + "','" + BIG.Static.Conversion.StrToSQL(popupCustomTitle_False) + "','" + BIG.Static.Conversion.StrToSQL(popupCustomText_False) + "'," + BIG.Static.Conversion.GetBitFromBoolean(withBalloon).ToString() + "," + balloonMaskingTimeSeconds.ToString() + "," + balloonSecondsTimeout.ToString() + "," + ((int)balloonIcon).ToString() + "," + ((int)balloonKind).ToString() + ",'" + BIG.Static.Conversion.StrToSQL(balloonCustomTitle) + "','" + BIG.Static.Conversion.StrToSQL(balloonCustomText) + "','" + BIG.Static.Conversion.StrToSQL(balloonCustomTitle_False) + "','" + BIG.Static.Conversion.StrToSQL(balloonCustomText_False) + "'," + BIG.Static.Conversion.GetBitFromBoolean(withAudio).ToString() + "," + audioMaskingTimeSeconds.ToString() + "," + audioID.ToString() + "," + BIG.Static.Conversion.GetBitFromBoolean(audioRepeatUntilSolution).ToString() + "," + audioRepeatTimes.ToString() + "," + audioRepeatSecondsInterval.ToString() + "," + BIG.Static.Conversion.GetBitFromBoolean(withPageJump).ToString() + "," + pageJumpMaskingTimeSeconds.ToString() + "," + pageJumpID.ToString() + "," + pageJumpEnvironmentID.ToString() + "," + BIG.Static.Conversion.GetBitFromBoolean(withMail).ToString() + ",'" + BIG.Static.Conversion.StrToSQL(mailReceivers) + "'," + mailMaskingTimeSeconds.ToString() + ",'" + BIG.Static.Conversion.StrToSQL(mailCustomTitle) + "','" + BIG.Static.Conversion.StrToSQL(mailCustomText) + "'," + mailReportHTMLID.ToString() + ",'" + BIG.Static.Conversion.StrToSQL(MailCustomTitle_False) + "','" + BIG.Static.Conversion.StrToSQL(MailCustomText_False) + "'," + BIG.Static.Conversion.GetBitFromBoolean(withSMS).ToString() + ",'" + BIG.Static.Conversion.StrToSQL(smsReceivers) + "'," + smsMaskingTimeSeconds.ToString() + ",'" + BIG.Static.Conversion.StrToSQL(smsCustomText) + "','" + BIG.Static.Conversion.StrToSQL(smsCustomText_False) + "'," + BIG.Static.Conversion.GetBitFromBoolean(withReport).ToString() + "," + reportID.ToString() + ",'" + BIG.Static.Conversion.StrToSQL(reportReceivers) + "'," + reportMaskingTimeSeconds.ToString() + ",'" + BIG.Static.Conversion.StrToSQL(reportCustomTitle) + "','" + BIG.Static.Conversion.StrToSQL(reportCustomText) + "'," + BIG.Static.Conversion.GetBitFromBoolean(systemDefined).ToString() + ",@UserName, @Language, " + BIG.Static.Conversion.GetBitFromBoolean(withSIP).ToString() + ", '" + BIG.Static.Conversion.StrToSQL(sipReceivers) + "', " + this.sipMaskingTimeSeconds.ToString() + "," + this.sipSenderID.ToString() + ", GETDATE(), '" + BIG.Static.Conversion.StrToSQL(smsGUIDGSMGateway) + "'," + BIG.Static.Conversion.GetBitFromBoolean(gsmMakeCall).ToString() + ", '" + BIG.Static.Conversion.StrToSQL(sipGUIDGateway) + "'," + BIG.Static.Conversion.GetBitFromBoolean(this.withTelegram).ToString() + ",'" + BIG.Static.Conversion.StrToSQL(this.telegramReceivers) + "'," + this.telegramMaskingTimeSeconds.ToString() + ",'" + BIG.Static.Conversion.StrToSQL(this.telegramCustomText) + "','" + BIG.Static.Conversion.StrToSQL(this.telegramCustomText_False) + "','" + BIG.Static.Conversion.StrToSQL(this.telegramGUIDGateway) + "', " + BIG.Static.Conversion.GetBitFromBoolean(withPush).ToString() + "," + this.pushMaskingTimeSeconds.ToString() + ",'" + BIG.Static.Conversion.StrToSQL(pushCustomTitle) + "','" + BIG.Static.Conversion.StrToSQL(pushCustomText) + "','" + BIG.Static.Conversion.StrToSQL(pushCustomTitle_False) + "','" + BIG.Static.Conversion.StrToSQL(pushCustomText_False) + "') SELECT SCOPE_IDENTITY() AS ANAID;";
                    // UserName and Language are sent as parameters, and AddWithValue infers their
                    // SQL type from the .NET string. The ?? "" keeps a null result out, because a
                    // parameter whose value is null counts as not supplied.
                    command.Parameters.AddWithValue("@UserName", BIG.Static.Conversion.DelphiValueToString(CurrentUsernameEdit) ?? "");
                    command.Parameters.AddWithValue("@Language", BIG.Static.Conversion.DelphiValueToString(this.language) ?? "");

                    // ExecuteScalar returns the first column of the first row, here the
                    // SCOPE_IDENTITY value. It comes back as a numeric that Convert turns into an
                    // int, which is stored in fi.
                    this.fi = System.Convert.ToInt32(command.ExecuteScalar());
                    
                    // Set right after the INSERT. If a later step throws, the catch sets bResult
                    // back to false even though the row already exists.
                    bResult = true;                    

                    // The creation trace passes true so that every value is listed, not only the
                    // differences. The new ID goes in front; for example, "New record ID = 42 " is
                    // followed by all the notes.
                    if (this.traceActive)
                        this.SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.bxaCreate, command.CommandText, "New record ID = " + this.fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));

                    //Save all user groups associated to this notification
                    BIGQuery BigQuery = new BIGQuery(this.connectionString);
                    // BIGQuery is built from the connection string, not from cnConnection, and
                    // handles both reading the groups and writing the links.
                    List<BIGUserGroupDB> BigUserGroupsFound = null;
                    // An empty where clause is passed, so the query is unfiltered. The returned
                    // list supplies the groups the new notification is linked to.
                    BigQuery.GetUserGroupsByWhereClause("", out BigUserGroupsFound);

                    // Two accumulators: IDs joined with '|' and names joined with ','. Each
                    // separator is appended after every item, so both strings end with one.
                    string AllUserGroupsNames = "";
                    string AllUserGroupsIDs = "";
                    // For example, groups with IDs 3 and 7 named Ops and Admins give "3|7|" and
                    // "Ops,Admins,". With an empty list, both strings stay "".
                    for (int i = 0; i < BigUserGroupsFound.Count; i++)
                    {
                        AllUserGroupsIDs = AllUserGroupsIDs + BigUserGroupsFound[i].ID.ToString() + "|";
                        AllUserGroupsNames = AllUserGroupsNames + BigUserGroupsFound[i].Name + ",";
                    }

                    // Links that ID list once for each value of NotificationKind, so every kind
                    // gets the same set of groups. The number of calls follows the enum, so adding
                    // an enum member adds a call here with no change to this method.
                    foreach (BIG.Static.Enum.NotificationKind NotificationKindFound in Enum.GetValues(typeof(BIG.Static.Enum.NotificationKind)))
                        BigQuery.SaveNotificationUserGroups(this.fi, AllUserGroupsIDs, NotificationKindFound);

                    // The in-memory group strings of all ten channels are set to the linked names,
                    // so the object matches the links without another read. The user, time-slot
                    // and calendar strings are left unchanged.
                    this.associatedUserGroups_audio = AllUserGroupsNames;
                    this.associatedUserGroups_balloon = AllUserGroupsNames;
                    this.associatedUserGroups_mail = AllUserGroupsNames;
                    this.associatedUserGroups_pagejump = AllUserGroupsNames;
                    this.associatedUserGroups_popup = AllUserGroupsNames;
                    this.associatedUserGroups_report = AllUserGroupsNames;

                    this.associatedUserGroups_sip = AllUserGroupsNames;
                    this.associatedUserGroups_sms = AllUserGroupsNames;
                    this.associatedUserGroups_telegram = AllUserGroupsNames;

                    this.associatedUserGroups_push = AllUserGroupsNames;
                }
                else //Update item
                {
                    //Si no hay ningún cambio no hacer el UPDATE.
                    string strTraceInsert = GetSaveChangesTraceNotes();
                    // A non-empty note means at least one traced value differs from the snapshot.
                    // Association strings are not traced, so changes to them never open this
                    // branch.
                    if (strTraceInsert.Length > 0)
                    {
                        // The UPDATE rewrites every column, not only the changed ones, stamps
                        // USERNAME and TIMESTAMP, and matches the row with WHERE ID=fi. WithPush
                        // is concatenated without ToString(), which string concatenation applies
                        // anyway. LANGUAGE is embedded in the text here, whereas the INSERT uses a
                        // parameter.
                        command.CommandText = "UPDATE NOTIFICATIONS SET [Name]='" + BIG.Static.Conversion.StrToSQL(name) + "',[Description]='" + BIG.Static.Conversion.StrToSQL(description) + "',[UseDefaultText]=" + BIG.Static.Conversion.GetBitFromBoolean(useDefaultText).ToString() + ",[WithPopup]=" + BIG.Static.Conversion.GetBitFromBoolean(withPopup).ToString() + ",[PopupMaskingTime]=" + popupMaskingTimeSeconds.ToString() + ",[AllowPopupClosure]=" + BIG.Static.Conversion.GetBitFromBoolean(allowPopupClosure).ToString() + ",[PopupCustomTitle]='" + BIG.Static.Conversion.StrToSQL(popupCustomTitle) + "',[PopupCustomText]='" + BIG.Static.Conversion.StrToSQL(popupCustomText) + "',[PopupCustomTitle_False]='" + BIG.Static.Conversion.StrToSQL(popupCustomTitle_False) + "',[PopupCustomText_False]='" + BIG.Static.Conversion.StrToSQL(popupCustomText_False) + "',[WithBalloon]=" + BIG.Static.Conversion.GetBitFromBoolean(withBalloon).ToString() + ",[BalloonMaskingTime]=" + balloonMaskingTimeSeconds.ToString() + ",[BalloonTimeout]=" + balloonSecondsTimeout.ToString() + ",[BalloonIcon]=" + ((int)balloonIcon).ToString() + ",[BalloonKind]=" + ((int)balloonKind).ToString() + ",[BalloonCustomTitle]='" + BIG.Static.Conversion.StrToSQL(balloonCustomTitle) + "',[BalloonCustomText]='" + BIG.Static.Conversion.StrToSQL(balloonCustomText) + "',[BalloonCustomTitle_False]='" + BIG.Static.Conversion.StrToSQL(balloonCustomTitle_False) + "',[BalloonCustomText_False]='" + BIG.Static.Conversion.StrToSQL(balloonCustomText_False) + "',[WithAudio]=" + BIG.Static.Conversion.GetBitFromBoolean(withAudio).ToString() + ",[AudioMaskingTime]=" + audioMaskingTimeSeconds.ToString() + ",[ID_AudioFile]=" + audioID.ToString() + ",[AudioRepeatTimes]=" + audioRepeatTimes.ToString() + ",[AudioRepeatUntilSolution]=" + BIG.Static.Conversion.GetBitFromBoolean(audioRepeatUntilSolution).ToString() + ",[AudioRepeatInterval]=" + audioRepeatSecondsInterval.ToString() + ",[WithPageJump]=" + BIG.Static.Conversion.GetBitFromBoolean(withPageJump).ToString() + ",[PageJumpMaskingTime]=" + pageJumpMaskingTimeSeconds.ToString() + ",[ID_PageJump]=" + pageJumpID.ToString() + ",[ID_Environment_PageJump]=" + pageJumpEnvironmentID.ToString() + ",[WithMail]=" + BIG.Static.Conversion.GetBitFromBoolean(withMail).ToString() + ",[MailReceivers]='" + BIG.Static.Conversion.StrToSQL(mailReceivers) + "',[MailMaskingTime]=" + mailMaskingTimeSeconds.ToString() + ",[MailCustomTitle]='" + BIG.Static.Conversion.StrToSQL(mailCustomTitle) + "',[MailCustomText]='" + BIG.Static.Conversion.StrToSQL(mailCustomText) + "',[MailReportHTMLID]=" + mailReportHTMLID.ToString() + ",[MailCustomTitle_False]='" + BIG.Static.Conversion.StrToSQL(MailCustomTitle_False) + "',[MailCustomText_False]='" + BIG.Static.Conversion.StrToSQL(MailCustomText_False) + "',[WithSMS]=" + BIG.Static.Conversion.GetBitFromBoolean(withSMS).ToString() + ",[SMSReceivers]='" + BIG.Static.Conversion.StrToSQL(smsReceivers) + "',[SMSMaskingTime]=" + smsMaskingTimeSeconds.ToString() + ",[SMSCustomText]='" + BIG.Static.Conversion.StrToSQL(smsCustomText) + "',[SMSCustomText_False]='" + BIG.Static.Conversion.StrToSQL(smsCustomText_False) + "',[GSM_MAKECALL]=" + BIG.Static.Conversion.GetBitFromBoolean(gsmMakeCall).ToString() + ",[SMSGUIDGSMGateway]='" + BIG.Static.Conversion.StrToSQL(smsGUIDGSMGateway) + "',[WithReport]=" + BIG.Static.Conversion.GetBitFromBoolean(withReport).ToString() + ",[ID_Report]=" + reportID.ToString() + ",[ReportReceivers]='" + BIG.Static.Conversion.StrToSQL(reportReceivers) + "',[ReportMaskingTime]=" + reportMaskingTimeSeconds.ToString() + ",[ReportCustomTitle]='" + BIG.Static.Conversion.StrToSQL(reportCustomTitle) + "',[ReportCustomText]='" + BIG.Static.Conversion.StrToSQL(reportCustomText) + "',[SystemDefined]=" + BIG.Static.Conversion.GetBitFromBoolean(systemDefined).ToString() + ",[LANGUAGE]='" + BIG.Static.Conversion.StrToSQL(this.language) + "',[WithSIP]=" + BIG.Static.Conversion.GetBitFromBoolean(this.withSIP).ToString() + ",[SIPReceivers]='" + BIG.Static.Conversion.StrToSQL(this.sipReceivers) + "',[SIPMaskingTime]=" + this.sipMaskingTimeSeconds.ToString() + ",[SIPSenderID]=" + this.sipSenderID.ToString() + ",[SIPGUIDGateway]='" + BIG.Static.Conversion.StrToSQL(this.sipGUIDGateway) + "',[Withtelegram]=" + BIG.Static.Conversion.GetBitFromBoolean(this.withTelegram).ToString() + ",[telegramReceivers]='" + BIG.Static.Conversion.StrToSQL(this.telegramReceivers) + "',[telegramMaskingTime]=" + this.telegramMaskingTimeSeconds.ToString() + ",[telegramCustomText]='" + BIG.Static.Conversion.StrToSQL(this.telegramCustomText) + "',[telegramCustomText_False]='" + BIG.Static.Conversion.StrToSQL(this.telegramCustomText_False) + "',[telegramGUIDGateway]='" + BIG.Static.Conversion.StrToSQL(this.telegramGUIDGateway) + "',WithPush=" + BIG.Static.Conversion.GetBitFromBoolean(this.withPush) + ",PushMaskingTime=" + this.pushMaskingTimeSeconds.ToString() + ",PushCustomTitle='" + BIG.Static.Conversion.StrToSQL(pushCustomTitle) + "',PushCustomText='" + BIG.Static.Conversion.StrToSQL(pushCustomText) + "',PushCustomTitle_False='" + BIG.Static.Conversion.StrToSQL(pushCustomTitle_False) + "',PushCustomText_False='" + BIG.Static.Conversion.StrToSQL(pushCustomText_False) + "',USERNAME = @UserName, [TIMESTAMP] = GETDATE() WHERE ID=" + fi.ToString() + ";";
                        // @UserName is the only parameter in this statement.
                        command.Parameters.AddWithValue("@UserName", BIG.Static.Conversion.DelphiValueToString(CurrentUsernameEdit) ?? "");
                        // True only when at least one row matched the ID. A row already gone makes
                        // this false without an exception, and ExceptionMessage then stays "".
                        bResult = command.ExecuteNonQuery() > 0;
                        // The modification trace reuses the note computed above, so it lists only
                        // the changed values with their old and new values.
                        if (traceActive)
                            this.SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.bxaModify, command.CommandText, strTraceInsert);
                    }
                    else
                        bResult = true;
                }

                // Retakes the snapshot after either branch finishes without throwing, including an
                // UPDATE that affected no rows. A second SaveChanges with no edits in between then
                // finds no difference. An exception skips this line, so the differences stay in
                // place for a retry.
                this.UpdatePreviousValues();
                
            }
            catch (Exception ex)
            {
                // Failures are logged only when a logger exists, but ExceptionMessage still
                // carries the message back to the caller.
                if (this.bigLogger != null)
                    this.bigLogger.Log(Convert.ToInt32(global::BIG.Shared.Classes.Logger.LOG_ERROR), GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                bResult = false;
            }
            finally
            {
                // Close runs for any state other than Closed, including after an Open that failed
                // part-way.
                if (cnConnection != null)
                    if (cnConnection.State != System.Data.ConnectionState.Closed)
                        cnConnection.Close();
            }
            return bResult;
        }

        /// <summary>
        /// AbstractClass override        
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            // Deletes the relation rows and then the NOTIFICATIONS row, both matched by fi, then
            // traces the removal and resets fi to -1. It returns true when both statements run
            // without throwing, even if no rows matched, and logs errors without returning any
            // message.
            bool bResult = false;
            SqlConnection cnConnection = new SqlConnection();
            try
            {
                cnConnection.ConnectionString = this.connectionString;
                System.Data.SqlClient.SqlCommand command = new SqlCommand();
                command.Connection = cnConnection;
                command.CommandType = CommandType.Text;

                cnConnection.Open();
                // Relation rows are deleted first, so no NOTIFICATION_RELATIONS row is left
                // pointing at the removed ID. The two statements run one after the other on the
                // same open connection.
                command.CommandText = "DELETE FROM NOTIFICATION_RELATIONS WHERE ID_NOTIFICATION=" + fi.ToString() + ";";
                command.ExecuteNonQuery();
                command.CommandText = "DELETE FROM NOTIFICATIONS WHERE ID=" + fi.ToString() + ";";
                command.ExecuteNonQuery();

                // CommandText now holds only the second DELETE, so that statement is what the
                // trace records. The note lists every value because true is passed; for example,
                // "Removed record ID = 42 " is followed by all the fields.
                if (this.traceActive)
                    this.SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.bxaDelete, command.CommandText, "Removed record ID = " + this.fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));

                // Resetting to -1 makes a later SaveChanges on this object take the INSERT path.
                // The previous_* snapshot is left as it was.
                fi = -1;
                bResult = true;
                
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                    this.bigLogger.Log(Convert.ToInt32(global::BIG.Shared.Classes.Logger.LOG_ERROR), GetType().Name, "Delete", ex.Message);
                // Unlike SaveChanges, Delete has no out message, so this boolean is the caller's
                // only signal.
                bResult = false;
            }
            finally
            {
                if (cnConnection != null)
                    if (cnConnection.State != System.Data.ConnectionState.Closed)
                        cnConnection.Close();
            }
            return bResult;
        }

        #endregion

    }
}
