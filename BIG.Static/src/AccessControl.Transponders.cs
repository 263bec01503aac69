/*
 * Builds the command payloads and destination addresses used to add or remove access tags on many
 * vendor systems, choosing the format from the instance's manufacturerSystem, GatewayKind and
 * deviceFamily values. Payloads take three shapes: a hex frame from GetArrayForAddTag or
 * GetArrayForRemoveTag for the KNX-style systems, a fixed-width decimal record for access-control
 * components and the BIGVirtual systems, and underscore- or pipe-joined text for Dahua, Salto,
 * Mikrotik and similar systems. Each address method pairs with the payload methods for the same
 * system, and cases it does not handle fall back to an empty payload or the given GuestData. A
 * private MAC_TimeSlot type stores one weekly time window, and BIGTransponderMAC holds protocol
 * property ids plus settable state for transits, PBI status, authorization requests, errors,
 * faults, device addresses and a waiting-for-response flag. DayOfWeek is aliased to
 * BIG.Static.Enum.DayOfWeek so that it does not resolve to System.DayOfWeek.
 */
using System;
using BIG.Static.Enum;
using DayOfWeek = BIG.Static.Enum.DayOfWeek;

namespace BIG.Static
{
    public static partial class AccessControl
    {
        public partial class BIGTransponder : IBIGTransponder
        {
            /// <summary>
            /// Builds the add-tag payload for the configured manufacturerSystem, and only some
            /// arguments are read by each system: CardCode by Dahua non-keypads and Mikrotik,
            /// StartValidityDate by Dahua non-keypads, Password and MaxConnections by Mikrotik, and
            /// the three ids and CardUID by the fixed-width record. It returns an empty string for
            /// an unlisted system, for a KNX-style system on a gateway other than KNX or
            /// AccessControlComponent, for ABB_Millenium off an access-control component, or for a
            /// tag code that fails to parse.
            /// </summary>
            public string GetStringForAddTag(
                string TagCode,
                string ExpireDate,
                string CardCode,
                string StartValidityDate,
                int MaxConnections,
                string Password,
                int IDTimeSlot,
                int IDCalendar,
                int IDPaymentProfile,
                string CardUID = "000000")
            {
                string result = "";
                // Every branch that reads tmpExpiredDate first overwrites it with the parsed
                // ExpireDate, so the DateTime.Now starting value never reaches the output.
                DateTime tmpExpiredDate = DateTime.Now;
                // Several systems share one case block, so moving a system into a block gives it
                // that block's payload format.
                switch (manufacturerSystem)
                {
                    case ManufacturerSystem.Melveto_eElectron:
                    case ManufacturerSystem.Melveto_TalteTiaPlus:
                    case ManufacturerSystem.Schneider:
                    case ManufacturerSystem.Siemens:
                    case ManufacturerSystem.eElectron:
                    case ManufacturerSystem.Gewiss:
                    case ManufacturerSystem.Blumotix5:
                    case ManufacturerSystem.Blumotix10:
                    case ManufacturerSystem.eElectron_Keypad:
                        // KNX gateways get a binary frame written out as hex. The tag code must
                        // parse as an unsigned 64-bit decimal, so "00123" becomes 123, while
                        // "12A", "-1" or an empty string fail and leave result empty.
                        if (GatewayKind == GatewayKind.KNX)
                        {
                            UInt64 tmpTagCode;
                            if (UInt64.TryParse(TagCode, out tmpTagCode))
                            {
                                // Appending a space and then trimming passes
                                // GetDateTimeWelbeRiaFormat the date without surrounding
                                // whitespace. A null ExpireDate becomes " " and then an empty
                                // string rather than null.
                                string tmpExpireDateText = ExpireDate + " ";
                                result = BIG.GetHexStringFromByteArray(this.GetArrayForAddTag(tmpTagCode, BIG.GetDateTimeWelbeRiaFormat(tmpExpireDateText.Trim())), false, false);
                            }
                        }
                        else if (GatewayKind == GatewayKind.AccessControlComponent)
                        {
                            tmpExpiredDate = BIG.GetDateTimeWelbeRiaFormat(ExpireDate);
                            // Layout: the tag padded to six characters, then the expiry's day,
                            // month, year, hour and minute, three six-digit ids and CardUID.
                            // PadLeft never truncates, so a four-digit year, a tag longer than six
                            // characters or an id above 999999 widens its field. Ids of zero or
                            // below become "000000". Example: tag "123", expiry 5 March 2025
                            // 09:07, IDTimeSlot 2, IDCalendar 0, IDPaymentProfile 15 and the
                            // default CardUID give 000123 05 03 2025 09 07 000002 000000 000015
                            // 000000, 42 characters with no separators.
                            result = TagCode.PadLeft(6, '0') +
                                tmpExpiredDate.Day.ToString().PadLeft(2, '0') +
                                tmpExpiredDate.Month.ToString().PadLeft(2, '0') +
                                tmpExpiredDate.Year.ToString().PadLeft(2, '0') +
                                tmpExpiredDate.Hour.ToString().PadLeft(2, '0') +
                                tmpExpiredDate.Minute.ToString().PadLeft(2, '0') +
                                (IDTimeSlot > 0 ? IDTimeSlot.ToString().PadLeft(6, '0') : "000000") +
                                (IDCalendar > 0 ? IDCalendar.ToString().PadLeft(6, '0') : "000000") +
                                (IDPaymentProfile > 0 ? IDPaymentProfile.ToString().PadLeft(6, '0') : "000000") +
                                CardUID;
                        }
                        break;
                    case ManufacturerSystem.Electrone:
                        // Electrone builds its text in GetStringForAddTagElectrone from the tag
                        // and the parsed expiry alone, so every other argument is ignored.
                        result = this.GetStringForAddTagElectrone(TagCode, BIG.GetDateTimeWelbeRiaFormat(ExpireDate));
                        break;
                    case ManufacturerSystem.SaltoKS:
                        // Every space in the expiry becomes '|'. For example, tag "77" with
                        // "2025-12-31 10:00" gives "77_2025-12-31|10:00".
                        result = TagCode + "_" + ExpireDate.Replace(' ', '|');
                        break;
                    case ManufacturerSystem.Dahua:
                        // Numeric keypads receive only tag and expiry. Every other Dahua family
                        // gets card code, tag, expiry and start validity as four
                        // underscore-separated fields, with spaces in both dates turned into '|'.
                        // GetAddressForAddTag likewise splits keypads (suffix 2) from other
                        // families (suffix 7).
                        if (deviceFamily == DeviceFamily.NumericKeypad)
                        {
                            result = TagCode + "_" + ExpireDate.Replace(' ', '|');
                        }
                        else
                        {
                            result = CardCode + "_" + TagCode + "_" + ExpireDate.Replace(' ', '|') + "_" + StartValidityDate.Replace(' ', '|');
                        }
                        break;
                    case ManufacturerSystem.DahuaCardReader:
                        // Card readers are keyed by CardUID rather than TagCode, so with the
                        // default argument the payload begins "000000_".
                        result = CardUID + "_" +  ExpireDate.Replace(' ', '|');
                        break;
                    case ManufacturerSystem.CalraVia:
                        // CalraVia receives the bare tag code, with no expiry or other field.
                        result = TagCode;
                        break;
                    case ManufacturerSystem.Mikrotik:
                        // Produces key=value pairs joined by '|'. For example, CardCode "room12",
                        // Password "abc" and MaxConnections 2 give
                        // "name=room12|password=abc|sharedUsers=2".
                        result = "name="+ CardCode + "|" + "password=" + Password + "|" + "sharedUsers=" + MaxConnections.ToString();
                        break;
                    case ManufacturerSystem.ABB_Millenium:
                        // This is the same fixed-width record as the access-control-component
                        // branch above. On any other gateway kind the result stays empty.
                        if (GatewayKind == GatewayKind.AccessControlComponent)
                        {
                            tmpExpiredDate = BIG.GetDateTimeWelbeRiaFormat(ExpireDate);
                            result = TagCode.PadLeft(6, '0') +
                                tmpExpiredDate.Day.ToString().PadLeft(2, '0') +
                                tmpExpiredDate.Month.ToString().PadLeft(2, '0') +
                                tmpExpiredDate.Year.ToString().PadLeft(2, '0') +
                                tmpExpiredDate.Hour.ToString().PadLeft(2, '0') +
                                tmpExpiredDate.Minute.ToString().PadLeft(2, '0') +
                                (IDTimeSlot > 0 ? IDTimeSlot.ToString().PadLeft(6, '0') : "000000") +
                                (IDCalendar > 0 ? IDCalendar.ToString().PadLeft(6, '0') : "000000") +
                                (IDPaymentProfile > 0 ? IDPaymentProfile.ToString().PadLeft(6, '0') : "000000") +
                                CardUID;
                        }
                        break;
                    case ManufacturerSystem.BIGVirtual:
                    case ManufacturerSystem.BIGVirtualKeypad:
                    case ManufacturerSystem.BIGVirtualMifare:
                        // The BIGVirtual systems always build the fixed-width record, whatever the
                        // GatewayKind or deviceFamily.
                        tmpExpiredDate = BIG.GetDateTimeWelbeRiaFormat(ExpireDate);
                        result = TagCode.PadLeft(6, '0') +
                            tmpExpiredDate.Day.ToString().PadLeft(2, '0') +
                            tmpExpiredDate.Month.ToString().PadLeft(2, '0') +
                            tmpExpiredDate.Year.ToString().PadLeft(2, '0') +
                            tmpExpiredDate.Hour.ToString().PadLeft(2, '0') +
                            tmpExpiredDate.Minute.ToString().PadLeft(2, '0') +
                            (IDTimeSlot > 0 ? IDTimeSlot.ToString().PadLeft(6, '0') : "000000") +
                            (IDCalendar > 0 ? IDCalendar.ToString().PadLeft(6, '0') : "000000") +
                            (IDPaymentProfile > 0 ? IDPaymentProfile.ToString().PadLeft(6, '0') : "000000") +
                            CardUID;
                        break;
                }


                // One empty result covers every unsupported, unparsable or skipped case, so the
                // string alone does not show which one happened.
                return result;
            }

            /// <summary>
            /// identificativo device
            /// </summary>
            public string GetAddressForAddTag(string GuestData, int IDDevice)
            {
                // Starts from GuestData, which comes back unchanged for any system not handled
                // below and for CalraVia devices that are not card readers.
                string result = GuestData;
                switch (manufacturerSystem)
                {
                    case ManufacturerSystem.Dahua:
                    case ManufacturerSystem.DahuaCardReader:
                        // Keypads and card readers share suffix 2 and other Dahua families use 7.
                        // For IDDevice 12 this gives "DAHUA/12/2" or "DAHUA/12/7".
                        if (deviceFamily == DeviceFamily.NumericKeypad || deviceFamily == DeviceFamily.CardReader)
                        {
                            result = "DAHUA/" + IDDevice.ToString() + "/2";
                        }
                        else
                        {
                            result = "DAHUA/" + IDDevice.ToString() + "/7";
                        }
                        break;
                    case ManufacturerSystem.CalraVia:
                        if (deviceFamily == DeviceFamily.CardReader)
                        {
                            // Only a CalraVia card reader gets the generic address built from "1";
                            // other CalraVia families keep GuestData.
                            result = Gateways.CalraViaMyHome.GenerateGenericAddressString("1");
                        }
                        break;
                    case ManufacturerSystem.Mikrotik:
                        // For example, IDDevice 5 gives "MIKROTIK/5/1". The removal address for
                        // the same device ends in 2.
                        result = "MIKROTIK/" + IDDevice.ToString() + "/1";
                     break;
                }

                return result;
            }

            /// <summary>
            /// Removal counterpart of GetAddressForAddTag, with the same GuestData fallback. Dahua
            /// uses suffixes 3 and 8 in place of 2 and 7, Mikrotik uses suffix 2, and SaltoKS gets
            /// an address here while GetAddressForAddTag returns GuestData for it.
            /// </summary>
            public string GetAddressForRemoveTag(string GuestData, int IDDevice)
            {
                string result = GuestData;
                switch (manufacturerSystem)
                {
                    case ManufacturerSystem.Dahua:
                    case ManufacturerSystem.DahuaCardReader:
                        if (deviceFamily == DeviceFamily.NumericKeypad || DeviceFamily == DeviceFamily.CardReader)
                        {
                            result = "DAHUA/" + IDDevice.ToString() + "/3";
                        }
                        else
                        {
                            result = "DAHUA/" + IDDevice.ToString() + "/8";
                        }
                        break;
                    case ManufacturerSystem.CalraVia:
                        if (deviceFamily == DeviceFamily.CardReader)
                        {
                            // As on the add side, only CalraVia card readers get the generic
                            // address, built from the same argument "1".
                            result = Gateways.CalraViaMyHome.GenerateGenericAddressString("1");
                        }
                        break;
                    case ManufacturerSystem.Mikrotik:
                        result = "MIKROTIK/" + IDDevice.ToString() + "/2";
                        break;
                    case ManufacturerSystem.SaltoKS:
                        // For example, IDDevice 9 gives "Salto/9/5".
                        result = "Salto/" + IDDevice.ToString() + "/5";
                        break;
                }

                return result;
            }

            /// <summary>
            /// Overload that takes an already parsed DateTime. It covers only the KNX-style systems
            /// and Electrone and does not check GatewayKind. It returns an empty string for every
            /// other system and for a tag code that is not an unsigned 64-bit decimal.
            /// </summary>
            public string GetStringForAddTag(
                string TagCode,
                DateTime ExpireDate)
            {
                string result = "";
                UInt64 tmpTagCode;

                switch (manufacturerSystem)
                {
                    case ManufacturerSystem.Melveto_eElectron:
                    case ManufacturerSystem.Melveto_TalteTiaPlus:
                    case ManufacturerSystem.Schneider:
                    case ManufacturerSystem.Siemens:
                    case ManufacturerSystem.eElectron:
                    case ManufacturerSystem.Gewiss:
                    case ManufacturerSystem.Blumotix5:
                    case ManufacturerSystem.Blumotix10:
                    case ManufacturerSystem.eElectron_Keypad:
                        if (UInt64.TryParse(TagCode, out tmpTagCode))
                        {
                            // Same hex rendering as the KNX branch of the string overload, except
                            // the DateTime goes straight to GetArrayForAddTag without
                            // GetDateTimeWelbeRiaFormat.
                            result = BIG.GetHexStringFromByteArray(this.GetArrayForAddTag(tmpTagCode, ExpireDate), false, false);
                        }
                        break;
                    case ManufacturerSystem.Electrone:
                        result = this.GetStringForAddTagElectrone(TagCode, ExpireDate);
                        break;
                }

                return result;
            }
            /// <summary>
            /// Builds the remove-tag payload. KNX-style systems get a hex frame that needs only the
            /// tag, Electrone uses its own builder, and the listed pass-through systems get the tag
            /// unchanged. The destination comes separately from GetAddressForRemoveTag.
            /// </summary>
            public string GetStringForRemoveTag(string TagCode)
            {
                string result = "";
                UInt64 tmpTagCode;

                switch (manufacturerSystem)
                {
                    case ManufacturerSystem.Melveto_eElectron:
                    case ManufacturerSystem.Melveto_TalteTiaPlus:
                    case ManufacturerSystem.Schneider:
                    case ManufacturerSystem.Siemens:
                    case ManufacturerSystem.eElectron:
                    case ManufacturerSystem.Gewiss:
                    case ManufacturerSystem.Blumotix5:
                    case ManufacturerSystem.Blumotix10:
                    case ManufacturerSystem.eElectron_Keypad:
                        // Parse failure leaves result empty, so an input such as "" or "-1"
                        // produces no frame.
                        if (UInt64.TryParse(TagCode, out tmpTagCode))
                        {
                            result = BIG.GetHexStringFromByteArray(this.GetArrayForRemoveTag(tmpTagCode), false, false);
                        }
                        break;
                    case ManufacturerSystem.Electrone:
                        result = this.GetStringForRemoveTagElectrone(TagCode);
                        break;
                    case ManufacturerSystem.Dahua:
                    case ManufacturerSystem.Mikrotik:
                    case ManufacturerSystem.DahuaCardReader:
                    case ManufacturerSystem.SaltoKS:
                    case ManufacturerSystem.CalraVia:
                        // These systems receive the tag code exactly as given, with no padding or
                        // expiry.
                        result = TagCode;
                        break;
                    case ManufacturerSystem.BIGVirtual:
                    case ManufacturerSystem.BIGVirtualKeypad:
                        // Returns at once with the tag padded to six characters followed by 34
                        // zeros. For example, "123" gives "000123" plus 34 '0' characters, 40
                        // characters for any tag of up to six characters.
                        return TagCode.PadLeft(6, '0') + new string('0', 34);
                    // Any other system returns an empty string.
                    default:
                        break;
                }

                return result;
            }

        }

        /// <summary>
        /// Stores one weekly time window: start and end day with hour and minute, an AllDays flag,
        /// a Positive flag and an Index. It only holds values, so nothing here checks that hours
        /// lie in 0-23, minutes in 0-59, or that the end comes after the start.
        /// </summary>
        private class MAC_TimeSlot
        {
            private bool allDays;
            /// <summary>
            /// This DayOfWeek is the enum from BIG.Static.Enum through the using alias, so
            /// System.DayOfWeek values do not fit here.
            /// </summary>
            private DayOfWeek startDay;
            private int startHour;
            private int startMinute;
            private DayOfWeek endDay;
            private int endHour;
            private int endMinute;
            /// <summary>
            /// Positive alone starts true, so a slot made with the parameterless constructor is
            /// positive until set otherwise. The other fields start at false, 0 or the enum's zero
            /// value.
            /// </summary>
            private bool positive = true;
            /// <summary>
            /// Index is only stored, and nothing here makes it unique among slots.
            /// </summary>
            private int index;
            public bool AllDays
            {
                set
                {
                    this.allDays = value;
                }
                get
                {
                    return this.allDays;
                }
            }
            public DayOfWeek StartDay
            {
                set
                {
                    this.startDay = value;
                }
                get
                {
                    return this.startDay;
                }
            }
            public int StartHour
            {
                set
                {
                    this.startHour = value;
                }
                get
                {
                    return this.startHour;
                }
            }
            public int StartMinute
            {
                set
                {
                    this.startMinute = value;
                }
                get
                {
                    return this.startMinute;
                }
            }
            public DayOfWeek EndDay
            {
                set
                {
                    this.endDay = value;
                }
                get
                {
                    return this.endDay;
                }
            }
            public int EndHour
            {
                set
                {
                    this.endHour = value;
                }
                get
                {
                    return this.endHour;
                }
            }
            public int EndMinute
            {
                set
                {
                    this.endMinute = value;
                }
                get
                {
                    return this.endMinute;
                }
            }
            public bool Positive
            {
                set
                {
                    this.positive = value;
                }
                get
                {
                    return this.positive;
                }
            }
            public int Index
            {
                set
                {
                    this.index = value;
                }
                get
                {
                    return this.index;
                }
            }
            /// <summary>
            /// Leaves every field at its initializer or type default, so the slot is filled in
            /// through the setters.
            /// </summary>
            public MAC_TimeSlot()
            {
                // do nothing
            }
            /// <summary>
            /// Sets all nine fields at once, exactly as given. An explicit Positive of false
            /// replaces the true default.
            /// </summary>
            public MAC_TimeSlot(int Index, bool AllDays, DayOfWeek StartDay, int StartHour, int StartMinute, DayOfWeek EndDay, int EndHour, int EndMinute, bool Positive)
            {
                this.index = Index;
                this.allDays = AllDays;
                this.startDay = StartDay;
                this.startHour = StartHour;
                this.startMinute = StartMinute;
                this.endDay = EndDay;
                this.endHour = EndHour;
                this.endMinute = EndMinute;
                this.positive = Positive;
            }

        }

        public partial class BIGTransponderMAC : IBIGTransponderMAC
        {
            #region costanti
            // MAC and Tacteo property id
            private const int READ_FIRMWARE_VERSION = 0x4A;
            /// <summary>
            /// Read ids run from 0x40 to 0x4E, below most write ids (0x80 to 0xB1) and the send ids
            /// (0xC0 to 0xD9).
            /// </summary>
            private const int READ_DEVICE_STATUS = 0x40;
            private const int READ_WHITE_LIST = 0x42;
            private const int READ_PBI_STATUS = 0x4C;
            private const int READ_ACC_DATA = 0x48;
            private const int READ_ACC_DATA14 = 0x49;
            private const int READ_KEY = 0x4E;
            
            // MAC and Tacteo property id
            protected const int WRITE_CD_ACK = 0xCE;
            /// <summary>
            /// Most enable and disable pairs are consecutive values: 0x80/0x81, 0x86/0x87,
            /// 0x93/0x94, 0x9A/0x9B and 0x9C/0x9D.
            /// </summary>
            private const int WRITE_ENABLE_MAC = 0x80;
            private const int WRITE_DISABLE_MAC = 0x81;
            private const int WRITE_ENABLE_CD_ACK = 0x93;
            private const int WRITE_DISABLE_CD_ACK = 0x94;
            private const int WRITE_ENABLE_TIMESLOTS = 0x86;
            private const int WRITE_DISABLE_TIMESLOTS = 0x87;
            private const int WRITE_AUTH_TYPE_WHITE_LIST = 0x82;
            private const int WRITE_AUTH_TYPE_BLACK_LIST = 0x83;
            private const int WRITE_AUTH_TYPE_CENTRALIZED = 0x84;
            private const int WRITE_AUTH_TYPE_NOLIST = 0x84;
            private const int WRITE_AUTH_TYPE_NOTAG = 0x85;
            private const int WRITE_NOTIFICATION_METHOD_POLLING = 0x90;
            private const int WRITE_NOTIFICATION_METHOD_SPONTANEOUS_EMISSION = 0x91;
            private const int WRITE_ENABLE_PBI = 0x9A;
            private const int WRITE_DISABLE_PBI = 0x9B;
            private const int WRITE_ENABLE_POS = 0x9C;
            private const int WRITE_DISABLE_POS = 0x9D;
            /// <summary>
            /// Add and delete ids are not laid out evenly. White-list ids 0x88-0x8A and black-list
            /// ids 0x8B-0x8D are consecutive, while plant-code and timeslot ids are scattered, so
            /// each id has to be looked up rather than computed by offset.
            /// </summary>
            private const int WRITE_DELETE_ALL_PLANT_CODES = 0xA7;
            private const int WRITE_ADD_PLANT_CODES = 0x8E;
            private const int WRITE_DELETE_PLANT_CODES = 0x97;
            private const int WRITE_CLEAR_ERROR_REGISTER = 0x99;
            private const int WRITE_ENC_KEY_1 = 0xB0;
            private const int WRITE_ENC_KEY_2 = 0xB1;
            private const int WRITE_DELETE_ALL_KEYS_FROM_WHITE_LIST = 0x8A;
            private const int WRITE_ADD_KEYS_TO_WHITE_LIST = 0x88;
            private const int WRITE_DELETE_KEYS_FROM_WHITE_LIST = 0x89;
            private const int WRITE_DELETE_ALL_KEYS_FROM_BLACK_LIST = 0x8D;
            private const int WRITE_ADD_KEYS_TO_BLACK_LIST = 0x8B;
            private const int WRITE_DELETE_KEYS_FROM_BLACK_LIST = 0x8C;
            private const int WRITE_DELETE_ALL_GROUPS_TIMESLOTS_RELATIONS = 0xA6;
            private const int WRITE_DELETE_ALL_TIMESLOTS = 0xA9;
            private const int WRITE_ADD_TIMESLOTS = 0x92;
            private const int WRITE_DELETE_TIMESLOTS = 0xA8;
            private const int WRITE_ADD_TIMESLOT_INDEXES = 0x98;
            private const int WRITE_DELETE_TIMESLOT_INDEXES = 0xA5;
            private const int WRITE_DATE_TIME = 0x8F;
            private const int WRITE_PRICE_TABLE = 0x9E;
            /// <summary>
            /// Key writes use two block ids and a separate execute id. SEND_KEY_BLOCK1 and
            /// SEND_KEY_BLOCK2 follow the same two-block pattern in the send group.
            /// </summary>
            private const int WRITE_KEY_BLOCK1 = 0xA1;
            private const int WRITE_KEY_BLOCK2 = 0xA2;
            private const int WRITE_KEY_EXECUTE = 0xA3;
            // ID proprietà lette a cascata
            private const int SEND_FIRMWARE_VERSION = 0xCC;
            /// <summary>
            /// Values overlap across groups: 0xCC is both SEND_FIRMWARE_VERSION and RD_DEV_STATUS,
            /// 0xCE is SEND_FIRMWARE_VERSION_TACTEO, WRITE_CD_ACK and RD_FIRMWARE_VERSION, and 0xCA
            /// is SEND_AUTH_REQUEST and WR_PROPERTY. A bare number does not show which constant it
            /// stands for.
            /// </summary>
            private const int SEND_KEY_BLOCK1 = 0xD8;
            private const int SEND_KEY_BLOCK2 = 0xD9;
            private const int SEND_FIRMWARE_VERSION_TACTEO = 0xCE;
            //costanti comuni MAC e TACTEO
            protected const int SEND_DEVICE_STATUS = 0xC1;
            protected const int SEND_ACC_DATA = 0xC0;
            protected const int SEND_ROOM_DATA = 0xD6;
            protected const int SEND_PBI_STATUS =0xD2;
            protected const int SEND_AUTH_REQUEST = 0xCA;
            protected const int SEND_ERR_FLT = 0xD1;
            //valori comuni applicazione
            public const int RD_DEV_STATUS = 0xCC;
            /// <summary>
            /// These RD_ and WR_ values are the only public constants here. The protected ones are
            /// visible to derived classes, and the rest stay inside this class.
            /// </summary>
            public const int RD_ACC_DATA = 0xCD;
            public const int RD_FIRMWARE_VERSION = 0xCE;
            public const int WR_PROPERTY = 0xCA;
            public const int WR_PROPERTY_EXTENDED = 0xCB;
            // Tactec property
            protected const int WRITE_ACC_AUTH_1 = 0xD0;
            #endregion
            #region attributi
            /// <summary>
            /// Backing fields for the public properties below. They start at false, 0 or null, and
            /// no setter validates what it stores.
            /// </summary>
            private int mDeviceType;
            private bool mIsTacteo;
            private bool mIsMillenium;
            private string mPhysicalAddress;
            private string mMAC_ACC1_Address;
            private string mMAC_ACC14_Address;
            private string mMAC_Address_AccessData;
            private string mMAC_Address_CleanRoom;
            private string mMAC_Address_UsableRoom;
            private string mMAC_Address_MiniBarFull;
            private string mMAC_Address_Maintenance;
            private string mMAC_Address_Presence;
            /// <summary>
            /// These three fields back IsWaitingResponse, WaitingResponse and InstanceGUID
            /// independently, so clearing the flag does not reset the expected response type or the
            /// GUID.
            /// </summary>
            private bool mMAC_IsWaitingResponse;
            private MAC_Response mMAC_WaitingResponse;
            private string mMAC_InstanceGUID;
            private string mMAC_WaitingResponseAddress;
            private int mMAC_FirmwareHour;
            private int mMAC_FirmwareSecond;
            
            private AccessNotificationMethod mMAC_DeviceNotificationMethod;
            private bool mMAC_DeviceFailurePresent;
            private bool mMAC_DeviceErrorPresent;
            private int mMAC_DeviceLastFailureCode;
            private int mMAC_DeviceLastErrorCode;
            private int mMAC_DeviceHour;
            private int mMAC_DeviceSecond;
            private int mMAC_DeviceTransitToRead;
            private bool mMAC_DeviceIsPBI;
            private bool mMAC_DeviceIsPOS;
            private bool mMAC_DeviceRelayBGuestAssociated;
            private bool mMAC_DeviceRelayBServiceAssociated;
            private int mMAC_GroupIndex;
            private bool mMAC_ReadedCard_IsWhite;
            private MAC_CardType mMAC_CardData_Type;
            private int mMAC_CardData_ExpirationHour;
            private int mMAC_CardData_ExpirationMinute;
            private bool mMAC_CardData_IsPOS;
            private int mMAC_CardData_FloorNumber;
            private bool mMAC_CardData_WriteFloorNumber;
            #endregion
            #region propietà
            /// <summary>
            /// Starts at 0. The property only stores the value, so any counting or wrap-around is
            /// up to whoever sets it.
            /// </summary>
            private int packageCounter = 0;
            public int PackageCounter
            {
                set
                {
                    this.packageCounter = value;
                }
                get
                {
                    return this.packageCounter;
                }
            }
            /// <summary>
            /// Transit 1 is held as separate year, month, day, hour, minute and second values, a
            /// result code and a card number, all 0 until set. Unlike errors and faults, transits,
            /// PBI and authorization requests have no combined DateTime property.
            /// </summary>
            private int transit1_Year = 0;
            public int Transit1_Year
            {
                set
                {
                    this.transit1_Year = value;
                }
                get
                {
                    return this.transit1_Year;
                }
            }
            private int transit1_Month = 0;
            public int Transit1_Month
            {
                set
                {
                    this.transit1_Month = value;
                }
                get
                {
                    return this.transit1_Month;
                }
            }
            private int transit1_Day = 0;
            public int Transit1_Day
            {
                set
                {
                    this.transit1_Day = value;
                }
                get
                {
                    return this.transit1_Day;
                }
            }
            private int transit1_Hour = 0;
            public int Transit1_Hour
            {
                set
                {
                    this.transit1_Hour = value;
                }
                get
                {
                    return this.transit1_Hour;
                }
            }
            private int transit1_Minute = 0;
            public int Transit1_Minute
            {
                set
                {
                    this.transit1_Minute = value;
                }
                get
                {
                    return this.transit1_Minute;
                }
            }
            private int transit1_Second = 0;
            public int Transit1_Second
            {
                set
                {
                    this.transit1_Second = value;
                }
                get
                {
                    return this.transit1_Second;
                }
            }
            private int transit1_Result = 0;
            public int Transit1_Result
            {
                set
                {
                    this.transit1_Result = value;
                }
                get
                {
                    return this.transit1_Result;
                }
            }
            /// <summary>
            /// Transit and PBI card numbers are ulong, so they take values up to
            /// 18446744073709551615.
            /// </summary>
            private ulong transit1_CardNumber = 0;
            public ulong Transit1_CardNumber
            {
                set
                {
                    this.transit1_CardNumber = value;
                }
                get
                {
                    return this.transit1_CardNumber;
                }
            }
            /// <summary>
            /// Transit 2 copies the transit 1 layout field for field, so two records can be held
            /// side by side.
            /// </summary>
            private int transit2_Year = 0;
            public int Transit2_Year
            {
                set
                {
                    this.transit2_Year = value;
                }
                get
                {
                    return this.transit2_Year;
                }
            }
            private int transit2_Month = 0;
            public int Transit2_Month
            {
                set
                {
                    this.transit2_Month = value;
                }
                get
                {
                    return this.transit2_Month;
                }
            }
            private int transit2_Day = 0;
            public int Transit2_Day
            {
                set
                {
                    this.transit2_Day = value;
                }
                get
                {
                    return this.transit2_Day;
                }
            }
            private int transit2_Hour = 0;
            public int Transit2_Hour
            {
                set
                {
                    this.transit2_Hour = value;
                }
                get
                {
                    return this.transit2_Hour;
                }
            }
            private int transit2_Minute = 0;
            public int Transit2_Minute
            {
                set
                {
                    this.transit2_Minute = value;
                }
                get
                {
                    return this.transit2_Minute;
                }
            }
            private int transit2_Second = 0;
            public int Transit2_Second
            {
                set
                {
                    this.transit2_Second = value;
                }
                get
                {
                    return this.transit2_Second;
                }
            }
            private int transit2_Result = 0;
            public int Transit2_Result
            {
                set
                {
                    this.transit2_Result = value;
                }
                get
                {
                    return this.transit2_Result;
                }
            }
            private ulong transit2_CardNumber = 0;
            public ulong Transit2_CardNumber
            {
                set
                {
                    this.transit2_CardNumber = value;
                }
                get
                {
                    return this.transit2_CardNumber;
                }
            }
            /// <summary>
            /// PBI fields use the transit layout (date-time parts, result, card number) and add
            /// four room-state booleans further down.
            /// </summary>
            private int pbi_Year = 0;
            public int PBI_Year
            {
                set
                {
                    this.pbi_Year = value;
                }
                get
                {
                    return this.pbi_Year;
                }
            }
            private int pbi_Month = 0;
            public int PBI_Month
            {
                set
                {
                    this.pbi_Month = value;
                }
                get
                {
                    return this.pbi_Month;
                }
            }
            private int pbi_Day = 0;
            public int PBI_Day
            {
                set
                {
                    this.pbi_Day = value;
                }
                get
                {
                    return this.pbi_Day;
                }
            }
            private int pbi_Hour = 0;
            public int PBI_Hour
            {
                set
                {
                    this.pbi_Hour = value;
                }
                get
                {
                    return this.pbi_Hour;
                }
            }
            private int pbi_Minute = 0;
            public int PBI_Minute
            {
                set
                {
                    this.pbi_Minute = value;
                }
                get
                {
                    return this.pbi_Minute;
                }
            }
            private int pbi_Second = 0;
            public int PBI_Second
            {
                set
                {
                    this.pbi_Second = value;
                }
                get
                {
                    return this.pbi_Second;
                }
            }
            private int pbi_Result = 0;
            public int PBI_Result
            {
                set
                {
                    this.pbi_Result = value;
                }
                get
                {
                    return this.pbi_Result;
                }
            }
            private ulong pbi_CardNumber = 0;
            public ulong PBI_CardNumber
            {
                set
                {
                    this.pbi_CardNumber = value;
                }
                get
                {
                    return this.pbi_CardNumber;
                }
            }
            /// <summary>
            /// The four room flags start false and are independent, so nothing here keeps them
            /// consistent with each other or with the PBI timestamp.
            /// </summary>
            private bool pbi_RoomDirty;
            public bool PBI_RoomDirty
            {
                set
                {
                    this.pbi_RoomDirty = value;
                }
                get
                {
                    return this.pbi_RoomDirty;
                }
            }
            private bool pbi_MiniBarFull;
            public bool PBI_MiniBarFull
            {
                set
                {
                    this.pbi_MiniBarFull = value;
                }
                get
                {
                    return this.pbi_MiniBarFull;
                }
            }
            private bool pbi_MaintenanceNotRequired;
            public bool PBI_MaintenanceNotRequired
            {
                set
                {
                    this.pbi_MaintenanceNotRequired = value;
                }
                get
                {
                    return this.pbi_MaintenanceNotRequired;
                }
            }
            private bool pbi_RoomAvailable;
            public bool PBI_RoomAvailable
            {
                set
                {
                    this.pbi_RoomAvailable = value;
                }
                get
                {
                    return this.pbi_RoomAvailable;
                }
            }
            /// <summary>
            /// Authorization-request fields hold date-time parts, a plant code and a card number,
            /// all 0 until set.
            /// </summary>
            private int authRequest_Year = 0;
            public int AuthRequest_Year
            {
                set
                {
                    this.authRequest_Year = value;
                }
                get
                {
                    return this.authRequest_Year;
                }
            }
            private int authRequest_Month = 0;
            public int AuthRequest_Month
            {
                set
                {
                    this.authRequest_Month = value;
                }
                get
                {
                    return this.authRequest_Month;
                }
            }
            private int authRequest_Day = 0;
            public int AuthRequest_Day
            {
                set
                {
                    this.authRequest_Day = value;
                }
                get
                {
                    return this.authRequest_Day;
                }
            }
            private int authRequest_Hour = 0;
            public int AuthRequest_Hour
            {
                set
                {
                    this.authRequest_Hour = value;
                }
                get
                {
                    return this.authRequest_Hour;
                }
            }
            private int authRequest_Minute = 0;
            public int AuthRequest_Minute
            {
                set
                {
                    this.authRequest_Minute = value;
                }
                get
                {
                    return this.authRequest_Minute;
                }
            }
            private int authRequest_Second = 0;
            public int AuthRequest_Second
            {
                set
                {
                    this.authRequest_Second = value;
                }
                get
                {
                    return this.authRequest_Second;
                }
            }
            private int authRequest_PlantCode = 0;
            public int AuthRequest_PlantCode
            {
                set
                {
                    this.authRequest_PlantCode = value;
                }
                get
                {
                    return this.authRequest_PlantCode;
                }
            }
            /// <summary>
            /// Unlike the ulong transit and PBI card numbers, this one is an int, with a limit of
            /// 2147483647.
            /// </summary>
            private int authRequest_CardNumber = 0;
            public int AuthRequest_CardNumber
            {
                set
                {
                    this.authRequest_CardNumber = value;
                }
                get
                {
                    return this.authRequest_CardNumber;
                }
            }
            private int err_Year = 0;
            public int Err_Year
            {
                set
                {
                    this.err_Year = value;
                }
                get
                {
                    return this.err_Year;
                }
            }
            private int err_Month = 0;
            public int Err_Month
            {
                set
                {
                    this.err_Month = value;
                }
                get
                {
                    return this.err_Month;
                }
            }
            private int err_Day = 0;
            public int Err_Day
            {
                set
                {
                    this.err_Day = value;
                }
                get
                {
                    return this.err_Day;
                }
            }
            private int err_Hour = 0;
            public int Err_Hour
            {
                set
                {
                    this.err_Hour = value;
                }
                get
                {
                    return this.err_Hour;
                }
            }
            private int err_Minute = 0;
            public int Err_Minute
            {
                set
                {
                    this.err_Minute = value;
                }
                get
                {
                    return this.err_Minute;
                }
            }
            private int err_Second = 0;
            public int Err_Second
            {
                set
                {
                    this.err_Second = value;
                }
                get
                {
                    return this.err_Second;
                }
            }
            private int err_Code = 0;
            public int Err_Code
            {
                set
                {
                    this.err_Code = value;
                }
                get
                {
                    return this.err_Code;
                }
            }
            /// <summary>
            /// Rebuilt from the six err_ values on every read, so together they must form a valid
            /// date and time. With the initial zeros, or with a month outside 1-12 or a day the
            /// month lacks, the DateTime constructor throws ArgumentOutOfRangeException. For
            /// example, 2025, 3, 5, 9, 7, 0 gives 5 March 2025 09:07:00 with Kind Unspecified.
            /// </summary>
            public DateTime Err_DateTime {
                get
                {
                    return new DateTime(err_Year, err_Month, err_Day, err_Hour, err_Minute, err_Second);
                }
            }

            private int flt_Year = 0;
            public int Flt_Year
            {
                set
                {
                    this.flt_Year = value;
                }
                get
                {
                    return this.flt_Year;
                }
            }
            private int flt_Month = 0;
            public int Flt_Month
            {
                set
                {
                    this.flt_Month = value;
                }
                get
                {
                    return this.flt_Month;
                }
            }
            private int flt_Day = 0;
            public int Flt_Day
            {
                set
                {
                    this.flt_Day = value;
                }
                get
                {
                    return this.flt_Day;
                }
            }
            private int flt_Hour = 0;
            public int Flt_Hour
            {
                set
                {
                    this.flt_Hour = value;
                }
                get
                {
                    return this.flt_Hour;
                }
            }
            private int flt_Minute = 0;
            public int Flt_Minute
            {
                set
                {
                    this.flt_Minute = value;
                }
                get
                {
                    return this.flt_Minute;
                }
            }
            private int flt_Second = 0;
            public int Flt_Second
            {
                set
                {
                    this.flt_Second = value;
                }
                get
                {
                    return this.flt_Second;
                }
            }
            private int flt_Code = 0;
            public int Flt_Code
            {
                set
                {
                    this.flt_Code = value;
                }
                get
                {
                    return this.flt_Code;
                }
            }
            /// <summary>
            /// Same rule as Err_DateTime but built from the flt_ values, so reading it before they
            /// hold a valid date throws ArgumentOutOfRangeException.
            /// </summary>
            public DateTime Flt_DateTime
            {
                get
                {
                    return new DateTime(flt_Year, flt_Month, flt_Day, flt_Hour, flt_Minute, flt_Second);
                }
            }
            /// <summary>
            /// Maps any integer to Italian text that starts with "Codice di errore", the code and "
            /// - ". Codes 1 to 4 have fixed descriptions, and every other value, including 0 and
            /// negatives, ends in "Sconosciuto". For example, 7 yields "Codice di errore 7 -
            /// Sconosciuto".
            /// </summary>
            public string GetErrorFaultDescriptionByCode(int Code)
            {
                string tmpStr = "";
                switch (Code)
                {
                    case 1:
                        tmpStr = "Codice di errore " + Code.ToString() + " - Mancata ricezione dell'acknowledge in modalità spontanea";
                        break;
                    case 2:
                        tmpStr = "Codice di errore " + Code.ToString() + " - Buffer dei transiti completamente pieno";
                        break;
                    case 3:
                        tmpStr = "Codice di errore " + Code.ToString() + " - Buffer dei transiti pieno al 75%";
                        break;
                    case 4:
                        tmpStr = "Codice di errore " + Code.ToString() + " - Mancata ricezione dell'acknowledge in modalità centralizzata";
                        break;
                    default:
                        tmpStr = "Codice di errore " + Code.ToString() + " - Sconosciuto";
                        break;
                }
                return tmpStr;
            }

            /// <summary>
            /// The address properties are plain accessors. They return null until set and do not
            /// normalize or check the text.
            /// </summary>
            public string ACC1_Address
            {
                set
                {
                    this.mMAC_ACC1_Address = value;
                }
                get
                {
                    return mMAC_ACC1_Address;
                }
            }

            public string ACC14_Address
            {
                set
                {
                    this.mMAC_ACC14_Address = value;
                }
                get
                {
                    return mMAC_ACC14_Address;
                }
            }

            public string Address_AccessData
            {
                set
                {
                    this.mMAC_Address_AccessData = value;
                }
                get
                {
                    return mMAC_Address_AccessData;
                }
            }

            /// <summary>
            /// An auto-property, and unlike the other addresses it has no m-prefixed backing field.
            /// It also starts null.
            /// </summary>
            public string Address_PropertyFirmwareVersion{
                get; set;
            }

            public string PhysicalAddress
            {
                set
                {
                    this.mPhysicalAddress = value;
                }
                get
                {
                    return mPhysicalAddress;
                }
            }
            /// <summary>
            /// Stored as an int rather than an enum, so any integer is accepted.
            /// </summary>
            public int DeviceType
            {
                set
                {
                    this.mDeviceType = value;
                }
                get
                {
                    return mDeviceType;
                }
            }
            /// <summary>
            /// IsTacteo and IsMillenium are separate flags, and nothing here stops both being true
            /// at once.
            /// </summary>
            public bool IsTacteo
            {
                set
                {
                    this.mIsTacteo = value;
                }
                get
                {
                    return mIsTacteo;
                }
            }
            public bool IsMillenium
            {
                set
                {
                    this.mIsMillenium = value;
                }
                get
                {
                    return mIsMillenium;
                }
            }

            public string Address_CleanRoom
            {
                set
                {
                    this.mMAC_Address_CleanRoom = value;
                }
                get
                {
                    return mMAC_Address_CleanRoom;
                }
            }

            public string Address_UsableRoom
            {
                set
                {
                    this.mMAC_Address_UsableRoom = value;
                }
                get
                {
                    return mMAC_Address_UsableRoom;
                }
            }

            public string Address_MiniBarFull
            {
                set
                {
                    this.mMAC_Address_MiniBarFull = value;
                }
                get
                {
                    return mMAC_Address_MiniBarFull;
                }
            }
            
            public string Address_Presence
            {
                set
                {
                    this.mMAC_Address_Presence = value;
                }
                get
                {
                    return mMAC_Address_Presence;
                }
            }

            public string Address_Maintenance
            {
                set
                {
                    this.mMAC_Address_Maintenance = value;
                }
                get
                {
                    return mMAC_Address_Maintenance;
                }
            }
                        
            /// <summary>
            /// in attesa di una risposta dal dispositivo
            /// </summary>
            public bool IsWaitingResponse
            {
                // A plain flag: setting it starts no timer, sends nothing and leaves
                // WaitingResponse unchanged.
                set
                {
                    this.mMAC_IsWaitingResponse = value;
                }
                get
                {
                    return mMAC_IsWaitingResponse;
                }
            }
            
            /// <summary>
            /// tipo di risposta attesa quando IsWaitingResponse è vero
            /// </summary>
            public MAC_Response WaitingResponse
            {
                set
                {
                    this.mMAC_WaitingResponse = value;
                }
                get
                {
                    return mMAC_WaitingResponse;
                }
            }

            /// <summary>
            /// id aggiuntivo per poter avere attese diverse su device diversi
            /// </summary>
            public string InstanceGUID
            {
                // Stored as a string, so any text is accepted. Nothing here generates or checks a
                // GUID format.
                set
                {
                    this.mMAC_InstanceGUID = value;
                }
                get
                {
                    return mMAC_InstanceGUID;
                }
            }

            #endregion
        }
    }
}
