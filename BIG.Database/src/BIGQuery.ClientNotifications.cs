/*
 * Sends notifications over Telegram, SMS, GSM calls and, through a shared generic sender, mail,
 * and reads custom interface folders and address-forward rows from SQL Server. The Notify*ToClient
 * methods first suppress repeats inside a masking window, then pick the default or a custom text
 * and hand it to this partial class's send helpers. SendNotificationToCustomer runs the customer
 * path: it loads notifications, temporarily adds the customer's contacts to the stored receivers,
 * fills template keywords through ReplaceCustomerStaffKeyword and ReplaceCardKeyword, sends, and
 * then restores the receivers. The folder readers build a tree with recursive queries, and
 * AddressesForwardData maps one reader row to an object.
 */
namespace BIG.Database
{
    #region Using Directives

    #region General Using Directives

    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Data.SqlTypes;
    using System.Net.Mail;
    using System.Text.RegularExpressions;
    using ZXing.Common;
    using System.Drawing.Imaging;
    using ZXing;
    using System.Linq;
    using System.Security.Cryptography;
    using DocumentFormat.OpenXml.Spreadsheet;
    using PhoneNumbers;

    #endregion

    #region BIG Static Using Directives

    using BIG.Static;
    using BIG.Static.Enum;

    #endregion

    #region BIG Logger Using Directives

    using BIG.Shared.Classes;

    #endregion

    using BIG.Database.Classes;
    using BIGServer3;
    using Newtonsoft.Json.Linq;
    using System.ServiceProcess;

    #endregion


    /// <summary>
    /// This class implements all the methods used to query the database BIG.
    /// </summary>

    public partial class BIGQuery
    {
        #region Public methods

        #region Notification to client

        /// <summary>
        /// Notify Telegram to all numbers configured for receiving telegram
        /// </summary>
        /// <returns>This method returns a "bool" containing true if success or false if fail</returns>     
        public bool NotifyTelegramToClient(BIGNotificationDB Notification, NotificationObjectKind ObjectKind, int ObjectID, int IDTypeAlarm, int IDEnvironment, bool EvaluatedValue, DateTime Timestamp, string Text, string Message, DateTime LastNotificationWithTelegram_Timestamp_True, DateTime LastNotificationWithTelegram_Timestamp_False, ref BIGServer3.BIGServer bigSrv3)
        {
            // Result stays false and is returned only when the message is masked; otherwise the
            // send helper's result is returned.
            bool Result = false;

            // Masking applies only with a positive window, so zero or a negative value sends every
            // call. True and false values keep separate timestamps, so a recent false notice never
            // masks a true one.
            if (Notification.TelegramMaskingTime > 0)
            {
                // Example: with a 60 s window, a last true notice at 10:00:00 and a new true event
                // at 10:00:30, the check compares 10:01:00 >= 10:00:30, so nothing is sent.
                // Because of >=, an event at exactly 10:01:00 is still masked, while the SMS check
                // uses > and sends at that instant.
                if ((EvaluatedValue && LastNotificationWithTelegram_Timestamp_True.AddSeconds(Notification.TelegramMaskingTime).CompareTo(Timestamp) >= 0) ||
                    (!EvaluatedValue && LastNotificationWithTelegram_Timestamp_False.AddSeconds(Notification.TelegramMaskingTime).CompareTo(Timestamp) >= 0))
                {
                    return Result;
                }
            }

            // Text is the fallback. It is kept when the default text is requested or when the
            // chosen custom text is empty.
            string TelegramText = Text;

            if (ObjectKind == NotificationObjectKind.TypeAlarmConfiguration || ObjectKind == NotificationObjectKind.AlarmValues)
            {
                GetMailMessageForAlarmNotification(ObjectKind, ObjectID, IDTypeAlarm, IDEnvironment, Message);
            }

            // A true value on a variable, device, island, health-check or alarm-configuration kind
            // takes TelegramCustomText. A false value on an alarm-value or point kind also takes
            // TelegramCustomText. Every other combination, such as a true value on a point or a
            // false value on a device, takes TelegramCustomText_False.
            if (Notification.UseDefaultText == false)
            {
                if (EvaluatedValue && (ObjectKind == NotificationObjectKind.TypeAlarmConfiguration || ObjectKind == NotificationObjectKind.MeasurementVariable || ObjectKind == NotificationObjectKind.SystemVariable || ObjectKind == NotificationObjectKind.ModuleVariable ||
                                       ObjectKind == NotificationObjectKind.BACnetDevice || ObjectKind == NotificationObjectKind.KNXDevice || ObjectKind == NotificationObjectKind.ModbusDevice || ObjectKind == NotificationObjectKind.MBusDevice || ObjectKind == NotificationObjectKind.DALIDevice || ObjectKind == NotificationObjectKind.vSCADAData || ObjectKind == NotificationObjectKind.vSCADADevice || ObjectKind == NotificationObjectKind.Island || ObjectKind == NotificationObjectKind.HealthCheck))
                {
                    if (Notification.TelegramCustomText.Length > 0)
                    {
                        TelegramText = Notification.TelegramCustomText;
                    }
                }
                else
                {
                    if ((!EvaluatedValue && (ObjectKind == NotificationObjectKind.AlarmValues ||
                                             ObjectKind == NotificationObjectKind.BACnetPoint || ObjectKind == NotificationObjectKind.KNXFunction || ObjectKind == NotificationObjectKind.ModbusPoint || ObjectKind == NotificationObjectKind.MBusPoint || ObjectKind == NotificationObjectKind.DALIPoint || ObjectKind == NotificationObjectKind.vSCADAPoint)))
                    {
                        if (Notification.TelegramCustomText.Length > 0)
                        {
                            TelegramText = Notification.TelegramCustomText;
                        }
                    }
                    else
                    {
                        if (Notification.TelegramCustomText_False.Length > 0)
                        {
                            TelegramText = Notification.TelegramCustomText_False;
                        }
                    }
                }
            }


            string LogMessage;

            // Gateway and receivers come from the notification. The empty argument and the
            // returned log text are not used here.
            return SendTelegram(Notification.TelegramGUIDGateway, Notification.TelegramReceivers, TelegramText, ObjectKind, ObjectID, "", ref bigSrv3, out LogMessage);

        }

        /// <summary>
        /// Notify SMS to all numbers configured for receiving SMS
        /// </summary>
        /// <returns>This method returns a "bool" containing true if success or false if fail</returns>     
        public bool NotifySMSToClient(BIGNotificationDB Notification, NotificationObjectKind ObjectKind, int ObjectID, int IDTypeAlarm, int IDEnvironment, bool EvaluatedValue, DateTime Timestamp, string Text, string Message, DateTime LastNotificationWithSMS_Timestamp_True, DateTime LastNotificationWithSMS_Timestamp_False, ref BIGServer3.BIGServer bigSrv3)
        {
            bool Result = false;

            // Masking works as on the Telegram path but uses the SMS window and timestamps with a
            // strict >. Example: with a 120 s window, a last false SMS at 08:00:00 and a false
            // event at 08:02:00, the times are equal, not greater, so the SMS goes out.
            if (Notification.SMSMaskingTimeSeconds > 0)
            {
                if ((EvaluatedValue && LastNotificationWithSMS_Timestamp_True.AddSeconds(Notification.SMSMaskingTimeSeconds).CompareTo(Timestamp) > 0) ||
                    (!EvaluatedValue && LastNotificationWithSMS_Timestamp_False.AddSeconds(Notification.SMSMaskingTimeSeconds).CompareTo(Timestamp) > 0))
                {
                    return Result;
                }
            }

            string SMSText = Text;

            if (ObjectKind == NotificationObjectKind.TypeAlarmConfiguration || ObjectKind == NotificationObjectKind.AlarmValues)
            {
                GetMailMessageForAlarmNotification(ObjectKind, ObjectID, IDTypeAlarm, IDEnvironment, Message);
            }

            // The selection rules match the Telegram path, applied to SMSCustomText and
            // SMSCustomText_False.
            if (Notification.UseDefaultText == false)
            {
                if (EvaluatedValue && (ObjectKind == NotificationObjectKind.TypeAlarmConfiguration || ObjectKind == NotificationObjectKind.MeasurementVariable || ObjectKind == NotificationObjectKind.SystemVariable || ObjectKind == NotificationObjectKind.ModuleVariable ||
                                       ObjectKind == NotificationObjectKind.BACnetDevice || ObjectKind == NotificationObjectKind.KNXDevice || ObjectKind == NotificationObjectKind.ModbusDevice || ObjectKind == NotificationObjectKind.MBusDevice || ObjectKind == NotificationObjectKind.DALIDevice || ObjectKind == NotificationObjectKind.vSCADAData || ObjectKind == NotificationObjectKind.vSCADADevice || ObjectKind == NotificationObjectKind.Island || ObjectKind == NotificationObjectKind.HealthCheck))
                {
                    if (Notification.SMSCustomText.Length > 0)
                    {
                        SMSText = Notification.SMSCustomText;
                    }
                }
                else
                {
                    if ((!EvaluatedValue && (ObjectKind == NotificationObjectKind.AlarmValues ||
                                             ObjectKind == NotificationObjectKind.BACnetPoint || ObjectKind == NotificationObjectKind.KNXFunction || ObjectKind == NotificationObjectKind.ModbusPoint || ObjectKind == NotificationObjectKind.MBusPoint || ObjectKind == NotificationObjectKind.DALIPoint || ObjectKind == NotificationObjectKind.vSCADAPoint)))
                    {
                        if (Notification.SMSCustomText.Length > 0)
                        {
                            SMSText = Notification.SMSCustomText;
                        }
                    }
                    else
                    {
                        if (Notification.SMSCustomText_False.Length > 0)
                        {
                            SMSText = Notification.SMSCustomText_False;
                        }
                    }
                }
            }


            string LogMessage;

            // Only the final text reaches SendSMS, and the log message it produces is discarded.
            return SendSMS(Notification.SMSGUIDGSMGateway, Notification.SMSReceivers, SMSText, "", ref bigSrv3, out LogMessage);

        }

        /// <summary>
        /// Notify Call GSM to all numbers configured for receiving SMS
        /// </summary>
        /// <returns>This method returns a "bool" containing true if success or false if fail</returns>     
        public bool NotifyCallGSMToClient(BIGNotificationDB Notification, NotificationObjectKind ObjectKind, int ObjectID, int IDTypeAlarm, int IDEnvironment, bool EvaluatedValue, DateTime Timestamp, string Text, string Message, DateTime LastNotificationWithSMS_Timestamp_True, DateTime LastNotificationWithSMS_Timestamp_False, ref BIGServer3.BIGServer bigSrv3)
        {
            // Calls reuse the SMS settings: the SMS masking window, the SMS timestamps, the
            // gateway and the receivers. A masked SMS window therefore also masks the call.
            bool Result = false;

            if (Notification.SMSMaskingTimeSeconds > 0)
            {
                if ((EvaluatedValue && LastNotificationWithSMS_Timestamp_True.AddSeconds(Notification.SMSMaskingTimeSeconds).CompareTo(Timestamp) > 0) ||
                    (!EvaluatedValue && LastNotificationWithSMS_Timestamp_False.AddSeconds(Notification.SMSMaskingTimeSeconds).CompareTo(Timestamp) > 0))
                {
                    return Result;
                }
            }

            string LogMessage;

            // A call carries no text, so no text selection happens before dialing.
            return MakeCall(Notification.SMSGUIDGSMGateway, Notification.SMSReceivers, "", ref bigSrv3, out LogMessage);

        }

        /// <summary>
        /// Entry point for callers without a server object. The null reference is passed down the
        /// send chain, and the caller's IDNotification is forwarded unchanged.
        /// </summary>
        public bool SendNotificationToCustomerWithoutBIGSrv3(BIGCustomerStaffDB CurrentCustomer, BIGCardDB CurrentCard, int IDNotification)
        {
            BIGServer3.BIGServer bigSrv3 = null;
            return SendNotificationToCustomer(ref bigSrv3, CurrentCustomer, CurrentCard, IDNotification);
        }

        /// <summary>
        /// When IDNotification is below zero, the notification IDs come from the
        /// AccessControl_NotificationID setting; otherwise only the given ID is used. Result starts
        /// true and turns false if any send fails, but the loop still tries the remaining IDs.
        /// </summary>
        public bool SendNotificationToCustomer(ref BIGServer3.BIGServer bigSrv3, BIGCustomerStaffDB CurrentCustomer, BIGCardDB CurrentCard, int IDNotification = -1)
        {
            bool Result = true;
            try
            {
                List<BIGSetting> BIGSettingsNotification;
                List<Attachment> ListAttachment = new List<Attachment>();
                List<string> ListIdNotification = new List<string>();

                if (IDNotification < 0)
                {
                    if (GetSettingsByNames("'AccessControl_NotificationID'", -1, out BIGSettingsNotification))
                    {
                        // Only the first returned setting is read. Its value is a comma list with
                        // empty entries dropped, so "3,,7," yields the IDs 3 and 7.
                        ListIdNotification = BIGSettingsNotification[0].Value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                    }
                }
                else
                {
                    ListIdNotification.Add(IDNotification.ToString());
                }

                // No IDs, whether from a missing setting or an empty value, means nothing is sent
                // and false is returned.
                if (ListIdNotification.Count() <= 0)
                {
                    return false;
                }

                foreach (string IDNotif in ListIdNotification)
                {
                    BIGNotificationDB Notification;
                    // A non-numeric entry makes Convert.ToInt32 throw, which ends the loop through
                    // the outer catch. An ID that is not found is skipped without changing Result.
                    if (GetNotificationByID(Convert.ToInt32(IDNotif), out Notification))
                    {
                        string TextToSend = "";

                        // The original receiver strings are kept so the finally block can undo the
                        // temporary additions made below.
                        string OldMailReceivers = Notification.MailReceivers;
                        string OldTelegramReceivers = Notification.TelegramReceivers;
                        string OldSMSReceivers = Notification.SMSReceivers;

                        string MailCC = "";
                        string MailHtml = "";
                        BIGReportHTMLDB ReportHtml;

                        // The HTML report is looked up for every channel, but it becomes the text
                        // only on the mail path.
                        if (GetBIGReportHTMLByID(Notification.MailReportHTMLID, out ReportHtml))
                        {
                            MailHtml = ReportHtml.Html;
                        }

                        // Only one channel is prepared, checked in the order mail, Telegram, SMS.
                        // A notification with mail enabled never gets the customer's phones added,
                        // even if Telegram or SMS is also enabled.
                        if (Notification.WithMail)
                        {
                            TextToSend = MailHtml;
                            // Both customer addresses are appended, each followed by a separator.
                            // For example, "a@x;" becomes "a@x;p@y;w@z;".
                            Notification.MailReceivers += CurrentCustomer.EmailPersonal + ";" + CurrentCustomer.EmailWork + ";";
                            // The CC string is read only on the mail path; the other channels keep
                            // it empty.
                            MailCC = DB.GetDatabaseParameter(ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AccessControl_NotificationCC", "VALUE", "", true);
                        }
                        else if (Notification.WithTelegram)
                        {
                            TextToSend = Notification.TelegramCustomText;
                            // Personal and work phones and mobiles are appended, but no separator
                            // is added before them. The existing string is therefore expected to
                            // end with ";" or be empty.
                            Notification.TelegramReceivers += CurrentCustomer.PhonePersonal + ";" + CurrentCustomer.PhoneWork + ";" + CurrentCustomer.MobilePersonal + ";" + CurrentCustomer.MobileWork;
                        }
                        else if (Notification.WithSMS)
                        {
                            TextToSend = Notification.SMSCustomText;
                            Notification.SMSReceivers += CurrentCustomer.PhonePersonal + ";" + CurrentCustomer.PhoneWork + ";" + CurrentCustomer.MobilePersonal + ";" + CurrentCustomer.MobileWork;
                        }
                        // The widened receiver list is saved before sending, and the finally block
                        // saves again after restoring it. The stored notification therefore
                        // carries the customer's contacts only while this send runs.
                        Notification.SaveChanges("sender");
                        try
                        {
                        // Customer keywords are filled first, so any customer keyword inside a
                        // list block is already replaced before the block is repeated per card.
                        TextToSend = ReplaceCustomerStaffKeyword(TextToSend, CurrentCustomer);
                        bool ListReplaced = false;

                        // A list block is handled only when both markers appear, and the text
                        // between them is a per-card template. Example: "A#STARTLIST_KEYPADcard
                        // #CARDNUMBER#ENDLIST_KEYPADB" yields the template "card #CARDNUMBER"
                        // after skipping the 17-character start marker.
                        if (TextToSend.Contains("#STARTLIST_KEYPAD") && TextToSend.Contains("#ENDLIST_KEYPAD"))
                        {
                            string REplaceText = "";
                            string TextCardPerKeyPad = TextToSend.Substring(TextToSend.IndexOf("#STARTLIST_KEYPAD") + 17);
                            // If the end marker occurs only before the start marker, IndexOf
                            // returns -1 here and Substring throws. The finally block still
                            // restores the receivers, and the outer catch returns false.
                            TextCardPerKeyPad = TextCardPerKeyPad.Substring(0, TextCardPerKeyPad.IndexOf("#ENDLIST_KEYPAD"));
                            List<BIGCardDB> Cards;
                            // Only the customer's valid, written, unexpired cards of the APori
                            // manufacturer system fill this block. Each card adds one copy of the
                            // template followed by a newline, and with no matching cards the block
                            // becomes an empty string.
                            if (GetCardsByWhereClause("CARDS.ID_CUSTOMER = "+CurrentCustomer.ID.ToString()+" AND CARDS.VALID = 1 AND CARDS.BUS_WRITTEN = 1 AND CARDS.EXPIRATION_DATE >= GETDATE() AND CARDS.MANUFACTURER_SYSTEM = "+((int)global::BIG.Static.Enum.ManufacturerSystem.APori).ToString(), out Cards))
                            {
                                for (int i = 0; i < Cards.Count; i++)
                                {
                                    REplaceText += ReplaceCardKeyword(TextCardPerKeyPad, Cards[i], CurrentCustomer, ref ListAttachment) + Environment.NewLine;
                                }

                            }
                            // The span runs from the start marker to the end of the 15-character
                            // end marker, so both markers and the template are removed together.
                            // In the example above the start is at index 1 and the end marker at
                            // 34, giving length (34 + 15) - 1 = 48.
                            string ComposedKeyword = TextToSend.Substring(TextToSend.IndexOf("#STARTLIST_KEYPAD"), (TextToSend.IndexOf("#ENDLIST_KEYPAD") +15) - TextToSend.IndexOf("#STARTLIST_KEYPAD"));
                            // Replace swaps every occurrence of this exact block, so an identical
                            // repeated block is expanded too.
                            TextToSend = TextToSend.Replace(ComposedKeyword, REplaceText);
                            ListReplaced = true;
                        }
                        // The QR block works the same way: its start marker also has 17 characters
                        // and its end marker 15. Cards are selected by QR-code kind instead of
                        // manufacturer system, and each QR card adds an image attachment through
                        // ReplaceCardKeyword.
                        if (TextToSend.Contains("#STARTLIST_QRCODE") && TextToSend.Contains("#ENDLIST_QRCODE"))
                        {
                            string REplaceText = "";
                            string TextCardPerKeyPad = TextToSend.Substring(TextToSend.IndexOf("#STARTLIST_QRCODE") + 17);
                            TextCardPerKeyPad = TextCardPerKeyPad.Substring(0, TextCardPerKeyPad.IndexOf("#ENDLIST_QRCODE"));
                            List<BIGCardDB> Cards;
                            if (GetCardsByWhereClause("CARDS.ID_CUSTOMER = " + CurrentCustomer.ID.ToString() + " AND CARDS.VALID = 1 AND CARDS.BUS_WRITTEN = 1 AND CARDS.EXPIRATION_DATE >= GETDATE() AND CARDS.CARD_KIND = " + ((int)CardKind.QRCode).ToString(), out Cards))
                            {
                                for (int i = 0; i < Cards.Count; i++)
                                {
                                    REplaceText += ReplaceCardKeyword(TextCardPerKeyPad, Cards[i], CurrentCustomer, ref ListAttachment) + Environment.NewLine;
                                }

                            }
                            string ComposedKeyword = TextToSend.Substring(TextToSend.IndexOf("#STARTLIST_QRCODE"), (TextToSend.IndexOf("#ENDLIST_QRCODE") + 15) - TextToSend.IndexOf("#STARTLIST_QRCODE"));
                            TextToSend = TextToSend.Replace(ComposedKeyword, REplaceText);
                            ListReplaced = true;
                        }
                        // When either list block was expanded, the single-card keywords are not
                        // applied to the rest of the text, so keywords outside the blocks stay as
                        // typed. Without a card and without lists, the card keywords also stay.
                        if (!ListReplaced && CurrentCard != null)
                        {
                            TextToSend = ReplaceCardKeyword(TextToSend, CurrentCard, CurrentCustomer, ref ListAttachment);
                        }

                        // The notification is passed by its ID, together with the text, mail
                        // title, attachments and CC string. The CC string is empty except on the
                        // mail path.
                        if (!SendGenericNotification(ref bigSrv3, Notification.ID, false, TextToSend, Notification.MailCustomTitle, ListAttachment, MailCC))
                        {
                            Result = false;
                        }

                        }
                        finally
                        {
                        // The same else-if order as above restores exactly the one receiver string
                        // that was widened, then saves it back.
                        if (Notification.WithMail)
                        {
                            Notification.MailReceivers = OldMailReceivers;
                        }
                        else if (Notification.WithTelegram)
                        {
                            Notification.TelegramReceivers = OldTelegramReceivers;
                        }
                        else if (Notification.WithSMS)
                        {
                            Notification.SMSReceivers = OldSMSReceivers;
                        }
                        Notification.SaveChanges("sender");
                        }
                    }

                }
                return Result;
            }
            catch (Exception ex)
            {
               // Any exception, including one from a single notification, stops the remaining IDs
               // and returns false after logging.
               _bigLogger.Log(99, GetType().Name, "SendNotificationToCustomer: ", ex.Message);
               Result = false;
            }

            return Result;
        }

        /// <summary>
        /// Fills card keywords in a template. It is called once per card inside list blocks, or
        /// once for the single current card otherwise. QR cards add to ListAttachment, so the
        /// caller's list grows with each QR card handled.
        /// </summary>
        public string ReplaceCardKeyword(string TextToReplace, BIGCardDB CurrentCard, BIGCustomerStaffDB CurrentCustomer, ref List<Attachment> ListAttachment)
        {
            // The date and code keywords are replaced for every card kind. #CARDNUMBER depends on
            // the kind below, and kinds not listed leave it untouched.
            TextToReplace = TextToReplace.Replace("#EXPIRATIONDATE", CurrentCard.ExpirationDateAsString);
            TextToReplace = TextToReplace.Replace("#STARTDATE", CurrentCard.ValidFromDateAsString);
            TextToReplace = TextToReplace.Replace("#CARDCODE", CurrentCard.CardCode);
            switch (CurrentCard.CardKind)
            {
                case CardKind.Numeric:
                    // Only numeric cards show CardNumber; alphanumeric, barcode and mobile cards
                    // show CardCode in its place.
                    TextToReplace = TextToReplace.Replace("#CARDNUMBER", CurrentCard.CardNumber.ToString());
                    break;
                case CardKind.Alphanumeric:
                    TextToReplace = TextToReplace.Replace("#CARDNUMBER", CurrentCard.CardCode.ToString());
                    break;
                case CardKind.BarCode:
                    TextToReplace = TextToReplace.Replace("#CARDNUMBER", CurrentCard.CardCode.ToString());
                    break;
                case CardKind.QRCode:
                    MemoryStream Ms = null;
                    // The regex only tests whether the keyword appears. Without a match, no image
                    // or attachment is produced.
                    if (Regex.Matches(TextToReplace, "#CARDNUMBER").Cast<Match>().Select(match => match.Value).ToList().Count > 0)
                    {
                        var writer = new BarcodeWriter();
                        writer.Format = ZXing.BarcodeFormat.QR_CODE;
                        // The image is a fixed 200 by 200 pixels with a margin of 4, matching the
                        // size written into the img tag below.
                        writer.Options = new EncodingOptions
                        {
                            Width = 200,
                            Height = 200,
                            Margin = 4
                        };
                        // The QR code encodes CardNumber, not CardCode.
                        Bitmap result = writer.Write(CurrentCard.CardNumber.ToString());
                        Ms = new MemoryStream();
                        result.Save(Ms, System.Drawing.Imaging.ImageFormat.Jpeg);

                        // Position is reset so the attachment reads the stream from the start. The
                        // stream is handed to the attachment and is not disposed here.
                        Ms.Position = 0;
                        string img_base64 = Convert.ToBase64String(Ms.ToArray());
                        ListAttachment.Add(new Attachment(Ms, "Access", "image/jpg"));
                        // The same image is both embedded inline as base64 and attached, so each
                        // QR card adds one attachment named "Access".
                        TextToReplace = TextToReplace.Replace("#CARDNUMBER", "<IMG src=\"data:image/bmp;base64," + img_base64 + "\"" + " _width=\"200\" _height=\"200\">");
                    }
                    break;
                case CardKind.Mobile:
                    TextToReplace = TextToReplace.Replace("#CARDNUMBER", CurrentCard.CardCode.ToString());
                    break;
            }

            List<string> ListRoomNumber = new List<string>();
            List<BIGCardEnvironmentDB> ListCardEnvironment;

            // Room numbers come from the card's environment links, counting only valid links whose
            // environment is a room; failed lookups are skipped. Example: rooms 101 and 102 give
            // "101,102", and no rooms give an empty string.
            if (GetCardEnvironmentByIDCard(CurrentCard.ID, out ListCardEnvironment))
            {
                for(int i = 0; i < ListCardEnvironment.Count; i++)
                {
                    BIGEnvironmentDB Room;
                    if (ListCardEnvironment[i].IsValid && GetEnvironmentByID(ListCardEnvironment[i].IDEnvironment, out Room))
                    {
                        if (Room.TypeEnvironment == EnvironmentType.Room)
                        {
                            ListRoomNumber.Add(Room.NRoom);
                        }
                    }
                }
            }
            TextToReplace = TextToReplace.Replace("#ROOMNUMBER", string.Join(",", ListRoomNumber));


            return TextToReplace;
        }

        /// <summary>
        /// Fills customer keywords. If the associated user cannot be loaded, both login keywords
        /// become "UNKNOWN" rather than staying in the text.
        /// </summary>
        public string ReplaceCustomerStaffKeyword(string textToReplace, BIGCustomerStaffDB CurrentCustomer)
        {
            // Replacements are literal and case-sensitive, and every occurrence is replaced.
            textToReplace = textToReplace.Replace("#SURNAME", CurrentCustomer.Surname);
            textToReplace = textToReplace.Replace("#NAME", CurrentCustomer.Name);
            BIGUserDB User;
            if (GetUserByID(CurrentCustomer.IDUserAssociated, out User))
            {
                textToReplace = textToReplace.Replace("#LOGINUSERNAME", User.Username);
                textToReplace = textToReplace.Replace("#LOGINPASSWORD", User.Password);
            }
            else
            {
                textToReplace = textToReplace.Replace("#LOGINUSERNAME", "UNKNOWN");
                textToReplace = textToReplace.Replace("#LOGINPASSWORD", "UNKNOWN");
            }
            textToReplace = textToReplace.Replace("#MAILPERSONAL", CurrentCustomer.EmailPersonal);
            textToReplace = textToReplace.Replace("#MAILWORK", CurrentCustomer.EmailWork);
            // #PASSWORDPERSONAL takes the customer's Password and #PASSWORDWORK takes Password2.
            textToReplace = textToReplace.Replace("#PASSWORDPERSONAL", CurrentCustomer.Password);
            textToReplace = textToReplace.Replace("#PASSWORDWORK", CurrentCustomer.Password2);
            textToReplace = textToReplace.Replace("#CUSTOMERNOTE", CurrentCustomer.Notes);

            return textToReplace;
        }

        /// <summary>
        /// Builds the folder tree under IDParent with one query per folder, recursing into each
        /// row's ID while the parent reader is still open. Every level therefore holds its own open
        /// connection, and the recursion depth equals the tree depth. Parent links must form a
        /// tree.
        /// </summary>
        public bool GetCustomInterfaceFolderByIDParent(int IDParent, out List<BIGCustomInterfaceFolderDB> CustomInterfaceFolders)
        {
            bool Result = false;
            SqlConnection Connection = new SqlConnection();
            SqlDataReader Reader = null;
            CustomInterfaceFolders = new List<BIGCustomInterfaceFolderDB>();
            try
            {
                SqlCommand Command = new SqlCommand();
                Connection.ConnectionString = _connectionString;
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;
                Connection.Open();
                // ISNULL maps a missing parent to -1, so IDParent -1 returns the root folders;
                // GetCustomInterfaceFolder relies on this to get the top level.
                Command.CommandText = "SELECT * FROM CUSTOM_INTERFACE_FOLDER WHERE ISNULL(ID_PARENT, -1) = " + IDParent.ToString();
                Reader = Command.ExecuteReader();
                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        BIGCustomInterfaceFolderDB CustomInterfaceFolder = CustomInterfaceFolderData(ref Reader);
                        List<BIGCustomInterfaceFolderDB> ListChildFolder;
                        // The child call's result is ignored: a leaf returns false with an empty
                        // list, and the loop then adds nothing.
                        GetCustomInterfaceFolderByIDParent(CustomInterfaceFolder.ID, out ListChildFolder);
                        for (int i = 0; i < ListChildFolder.Count; i++)
                        {
                            CustomInterfaceFolder.AddChildFolder(ListChildFolder[i]);
                        }
                        CustomInterfaceFolders.Add(CustomInterfaceFolder);
                    }
                    Result = true;
                }
                else
                {
                    // An empty level returns false, but the out list is still a valid empty list,
                    // not null.
                    Result = false;
                }
                Reader.Close();
                Connection.Close();
                // Reader and connection are closed here and checked again in finally, so an
                // exception during the read also releases them.
                return Result;
            }
            catch (Exception ex)
            {
                // The logger may be null, so it is checked first. An exception in a child call is
                // caught at that level, which leaves that subtree partly filled or empty while the
                // parent continues.
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetCustomInterfaceFolderByIDParent, exception: ", ex.Message);
                }
                Result = false;
                return Result;
            }
            finally
            {
                if (Reader != null)
                {
                    if (!Reader.IsClosed)
                    {
                        Reader.Close();
                    }
                }
                if (Connection != null)
                {
                    if (Connection.State != System.Data.ConnectionState.Closed)
                    {
                        Connection.Close();
                    }
                }
            }
        }

        public bool GetCustomInterfaceFolder(out List<BIGCustomInterfaceFolderDB> CustomInterfaceFolders)
        {
            return GetCustomInterfaceFolderByIDParent(-1, out CustomInterfaceFolders);
        }

        /// <summary>
        /// Loads one folder by ID without its children, and the out value stays null when no row
        /// matches. If several rows matched, the last one read would be kept.
        /// </summary>
        public bool GetCustomInterfaceFolderByID(int ID, out BIGCustomInterfaceFolderDB CustomInterfaceFolder)
        {
            bool Result = false;
            SqlConnection Connection = new SqlConnection();
            SqlDataReader Reader = null;
            CustomInterfaceFolder = null;
            try
            {
                SqlCommand Command = new SqlCommand();
                Connection.ConnectionString = _connectionString;
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;
                Connection.Open();
                Command.CommandText = "SELECT * FROM CUSTOM_INTERFACE_FOLDER WHERE ID = " + ID.ToString();
                Reader = Command.ExecuteReader();
                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        CustomInterfaceFolder = CustomInterfaceFolderData(ref Reader);
                    }
                    Result = true;
                }
                else
                {
                    Result = false;
                }
                Reader.Close();
                Connection.Close();
                return Result;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetCustomInterfaceFolderByID, exception: ", ex.Message);
                }
                Result = false;
                return Result;
            }
            finally
            {
                if (Reader != null)
                {
                    if (!Reader.IsClosed)
                    {
                        Reader.Close();
                    }
                }
                if (Connection != null)
                {
                    if (Connection.State != System.Data.ConnectionState.Closed)
                    {
                        Connection.Close();
                    }
                }
            }
        }

        #region Addresses Forward

        /// <summary>
        /// Parser of DataReader for Addresses Forward Table.
        /// </summary>
        /// <returns>This method returns a BIGAddressesForwardDB .</returns>
        public BIGAddressesForwardDB AddressesForwardData(ref SqlDataReader Reader)
        {
            // Maps the current reader row, so the caller must already have advanced the reader
            // with Read. Each column is copied only when it is not DBNull; a null column keeps the
            // value set by the constructor.
            BIGAddressesForwardDB AddressesForward = new BIGAddressesForwardDB(ref _bigLogger, _connectionString, traceActive);

            if (!Convert.IsDBNull(Reader["ID"]))
            {
                AddressesForward.ID = Convert.ToInt32(Reader["ID"]);
            }

            if (!Convert.IsDBNull(Reader["DESCRIPTION"]))
            {
                AddressesForward.Description = Convert.ToString(Reader["DESCRIPTION"]);
            }

            if (!Convert.IsDBNull(Reader["SOURCE_ADDRESS"]))
            {
                AddressesForward.SourceAddress = Convert.ToString(Reader["SOURCE_ADDRESS"]);
            }

            if (!Convert.IsDBNull(Reader["INSTANCEGUID_SOURCE_ADDRESS"]))
            {
                AddressesForward.InstanceGUIDSourceAddress = Convert.ToString(Reader["INSTANCEGUID_SOURCE_ADDRESS"]);
            }

            if (!Convert.IsDBNull(Reader["NAME_SOURCE_ADDRESS"]))
            {
                AddressesForward.NameSourceAddress = Convert.ToString(Reader["NAME_SOURCE_ADDRESS"]);
            }

            if (!Convert.IsDBNull(Reader["DESTINATION_ADDRESS"]))
            {
                AddressesForward.DestinationAddress = Convert.ToString(Reader["DESTINATION_ADDRESS"]);
            }

            if (!Convert.IsDBNull(Reader["INSTANCEGUID_DESTINATION_ADDRESS"]))
            {
                AddressesForward.InstanceGUIDDestinationAddress = Convert.ToString(Reader["INSTANCEGUID_DESTINATION_ADDRESS"]);
            }

            if (!Convert.IsDBNull(Reader["NAME_DESTINATION_ADDRESS"]))
            {
                AddressesForward.NameDestinationAddress = Convert.ToString(Reader["NAME_DESTINATION_ADDRESS"]);
            }

            if (!Convert.IsDBNull(Reader["ACTIVE"]))
            {
                // ACTIVE is converted by GetBoolFromObjectValue rather than Convert.ToBoolean, so
                // the column's stored form is interpreted there.
                AddressesForward.Active = Conversion.GetBoolFromObjectValue(Reader["ACTIVE"]);
            }

            if (!Convert.IsDBNull(Reader["ID_LOGIC"]))
            {
                AddressesForward.IdLogic = Convert.ToInt32(Reader["ID_LOGIC"]);
            }

            if (!Convert.IsDBNull(Reader["LOGIC_DESCRITPION"]))
            {
                AddressesForward.LogicDescription = Convert.ToString(Reader["LOGIC_DESCRITPION"]);
            }

            if (!Convert.IsDBNull(Reader["FACTOR"]))
            {
                // Floating-point columns are read as text and parsed by SQLToFloat, which applies
                // to FACTOR, OFFSET and both limits.
                AddressesForward.Factor = Conversion.SQLToFloat(Reader["FACTOR"].ToString());
            }

            if (!Convert.IsDBNull(Reader["OFFSET"]))
            {
                AddressesForward.Offset = Conversion.SQLToFloat(Reader["OFFSET"].ToString());
            }

            if (!Convert.IsDBNull(Reader["FIXED_VALUE"]))
            {
                AddressesForward.FixedValue = Convert.ToString(Reader["FIXED_VALUE"].ToString());
            }

            if (!Convert.IsDBNull(Reader["MAX_ALLOWED_VALUE"]))
            {
                AddressesForward.MaxAllowedValue = Conversion.SQLToFloat(Reader["MAX_ALLOWED_VALUE"].ToString());
            }

            if (!Convert.IsDBNull(Reader["MIN_ALLOWED_VALUE"]))
            {
                AddressesForward.MinAllowedValue = Conversion.SQLToFloat(Reader["MIN_ALLOWED_VALUE"].ToString());
            }

            if (!Convert.IsDBNull(Reader["SEND_ON_CHANGE"]))
            {
                // The stored number is cast directly to BIGLogicNotificationKind; a number with no
                // named member is kept as-is by the cast.
                AddressesForward.SendValueOnChange = (BIGLogicNotificationKind)Convert.ToInt16(Reader["SEND_ON_CHANGE"].ToString());
            }

            if (!Convert.IsDBNull(Reader["USERNAME"]))
            {
                AddressesForward.Username = Convert.ToString(Reader["USERNAME"]);
            }

            if (!Convert.IsDBNull(Reader["TIMESTAMP"]))
            {
                // The timestamp is converted with the culture returned by ITCultureInfo.
                AddressesForward.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], global::BIG.Static.BIG.ITCultureInfo());
            }

            // Called after every field is assigned, so whatever it records reflects the loaded
            // row; calling it earlier would capture the constructor defaults.
            AddressesForward.UpdatePreviousValues();
            return AddressesForward;
        }

        #endregion

        #endregion

        #endregion
    }
}
