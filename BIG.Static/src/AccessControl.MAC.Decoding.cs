/*
 * Holds the decoded state of a transponder device and turns raw response frames into that state.
 * Each protected Decode method reads one fixed frame layout from a byte array and writes straight
 * into the backing fields, so the clamps in the public setters never apply to decoded values.
 * Apart from the four-byte transit frame, no decoder reads byte 0. Transit, authorisation,
 * error/fault and PBI frames share a packed four-byte timestamp: a year offset from 2000, then
 * day, month, hour, minute and tens of seconds spread over bit fields of the next three bytes,
 * while device status and firmware frames use one plain byte per date part.
 * GetStringForReadFirmware resets the firmware fields and hands back the request text plus the
 * address to write and the address and response type to wait for, with a separate path for Tacteo
 * devices.
 */
using System;
using System.Collections.Generic;
using BIG.Static.Enum;

namespace BIG.Static
{
    public static partial class AccessControl
    {
        public partial class BIGTransponderMAC : IBIGTransponderMAC
        {
            #region Values
            /// <summary>
            /// Release, version and TAB start at -1; a decoded byte is always 0..255, so -1 shows
            /// that no firmware frame has been decoded since construction or the last reset in
            /// GetStringForReadFirmware.
            /// </summary>
            private int mMAC_FirmwareRelease = -1;
            private int mMAC_FirmwareVersion = -1;
            private int mMAC_FirmwareTAB = -1;
            private int mMAC_FirmwareYear = 2000;
            private int mMAC_FirmwareMonth = 1;
            private int mMAC_FirmwareDay = 1;
            private int mMAC_FirmwareMinute = 1;
            private bool mMAC_DeviceEnabled = true;
            private bool mMAC_DeviceTimeSlotsEnabled = true;
            /// <summary>
            /// Default before any status frame; WhiteList is also what a strategy bit value of 0
            /// decodes to.
            /// </summary>
            private global::BIG.Static.Enum.AccessStrategy mMAC_DeviceAccessStategy = global::BIG.Static.Enum.AccessStrategy.WhiteList;
            private int mMAC_DeviceYear = 2000;
            private int mMAC_DeviceMonth = 1;
            private int mMAC_DeviceDay = 1;
            private int mMAC_DeviceMinute = 1;
            /// <summary>
            /// These flags start true; narrow handshake and the relay A flags are only rewritten on
            /// the standard branch of DecodeDeviceStatusData, so on Tacteo and type 8 or 9 devices
            /// they keep these defaults unless set through their properties.
            /// </summary>
            private bool mMAC_DeviceNarrowHandshakeEnabled = true;
            private bool mMAC_DeviceRelayAGuestAssociated = true;
            private bool mMAC_DeviceRelayAServiceAssociated = true;
            private bool mMAC_ReadedCard_InvalidPosition = true;
            /// <summary>
            /// Card data starts at -1 sentinels with a 2000-01-01 expiration until
            /// DecodeCardData_Block1/Block2 run or a setter is used.
            /// </summary>
            private int mMAC_CardData_Number = -1;
            private int mMAC_CardData_PlantCode = -1;
            private int mMAC_CardData_TimeSlotsGroupIndex = -1;
            private int mMAC_CardData_ExpirationYear = 2000;
            private int mMAC_CardData_ExpirationMonth = 1;
            private int mMAC_CardData_ExpirationDay = 1;
            private int mMAC_CardData_Credit = -1;
            private int mMAC_CardData_POSProfileIndex = -1;
            private List<Int32> mMAC_PlantCodes = new List<Int32>();
            private List<UInt64> mMAC_KeyCodes = new List<UInt64>();
            private List<MAC_TimeSlot> mMAC_TimeSlots = new List<MAC_TimeSlot>();
            private List<Int32> mMAC_TimeSlotIndexes = new List<Int32>();
            #endregion

            #region Properties

            /// <summary>
            /// GetStringForReadFirmware has an out parameter with this same name that shadows the
            /// property inside it; that method fills only the out value and leaves this backing
            /// field unchanged.
            /// </summary>
            public string WaitingResponseAddress
            {
                get { return mMAC_WaitingResponseAddress; }
                set { mMAC_WaitingResponseAddress = value; }
            }

            public int FirmwareRelease
            {
                get { return mMAC_FirmwareRelease; }
                set { mMAC_FirmwareRelease = value; }
            }

            public int FirmwareVersion
            {
                get { return mMAC_FirmwareVersion; }
                set { mMAC_FirmwareVersion = value; }
            }

            public int FirmwareTAB
            {
                get { return mMAC_FirmwareTAB; }
                set { mMAC_FirmwareTAB = value; }
            }

            public int FirmwareYear
            {
                get { return mMAC_FirmwareYear; }
                set { mMAC_FirmwareYear = value; }
            }

            public int FirmwareMonth
            {
                get { return mMAC_FirmwareMonth; }
                set { mMAC_FirmwareMonth = value; }
            }

            /// <summary>
            /// DecodeFirmwareDataTacteo never writes the day and GetStringForReadFirmware does not
            /// reset it, so on Tacteo devices this keeps its initial 1 or whatever was last
            /// assigned.
            /// </summary>
            public int FirmwareDay
            {
                get { return mMAC_FirmwareDay; }
                set { mMAC_FirmwareDay = value; }
            }

            /// <summary>
            /// Hour and second are reset to 0 by GetStringForReadFirmware, while minute is reset to
            /// 1.
            /// </summary>
            public int FirmwareHour
            {
                get { return mMAC_FirmwareHour; }
                set { mMAC_FirmwareHour = value; }
            }

            public int FirmwareMinute
            {
                get { return mMAC_FirmwareMinute; }
                set { mMAC_FirmwareMinute = value; }
            }

            public int FirmwareSecond
            {
                get { return mMAC_FirmwareSecond; }
                set { mMAC_FirmwareSecond = value; }
            }

            /// <summary>
            /// Taken from bit 0 of status byte 1 as the negation of
            /// Conversion.GetBoolFromObjectValue on that bit, in both status layouts.
            /// </summary>
            public bool DeviceEnabled
            {
                get { return mMAC_DeviceEnabled; }
                set { mMAC_DeviceEnabled = value; }
            }

            public bool DeviceTimeSlotsEnabled
            {
                get { return mMAC_DeviceTimeSlotsEnabled; }
                set { mMAC_DeviceTimeSlotsEnabled = value; }
            }

            public AccessStrategy DeviceAccessStategy
            {
                get { return mMAC_DeviceAccessStategy; }
                set { mMAC_DeviceAccessStategy = value; }
            }

            /// <summary>
            /// Bit 4 of status byte 1: 0 gives Polling, 1 gives SpontaneousEmission.
            /// </summary>
            public AccessNotificationMethod DeviceNotificationMethod
            {
                get { return mMAC_DeviceNotificationMethod; }
                set { mMAC_DeviceNotificationMethod = value; }
            }

            /// <summary>
            /// Failure and error presence come from bits 5 and 6 of status byte 1 without negation,
            /// unlike the enabled and time-slot flags.
            /// </summary>
            public bool DeviceFailurePresent
            {
                get { return mMAC_DeviceFailurePresent; }
                set { mMAC_DeviceFailurePresent = value; }
            }

            public bool DeviceErrorPresent
            {
                get { return mMAC_DeviceErrorPresent; }
                set { mMAC_DeviceErrorPresent = value; }
            }

            public int DeviceLastFailureCode
            {
                get { return mMAC_DeviceLastFailureCode; }
                set { mMAC_DeviceLastFailureCode = value; }
            }

            /// <summary>
            /// Only refreshed by the standard status layout; the Tacteo/type 8/9 layout has no
            /// error-code byte and leaves this value as it was.
            /// </summary>
            public int DeviceLastErrorCode
            {
                get { return mMAC_DeviceLastErrorCode; }
                set { mMAC_DeviceLastErrorCode = value; }
            }

            /// <summary>
            /// Device date parts are one plain byte each; the year byte is added to 2000, so it
            /// ranges 2000..2255.
            /// </summary>
            public int DeviceYear
            {
                get { return mMAC_DeviceYear; }
                set { mMAC_DeviceYear = value; }
            }

            public int DeviceMonth
            {
                get { return mMAC_DeviceMonth; }
                set { mMAC_DeviceMonth = value; }
            }

            public int DeviceDay
            {
                get { return mMAC_DeviceDay; }
                set { mMAC_DeviceDay = value; }
            }

            public int DeviceHour
            {
                get { return mMAC_DeviceHour; }
                set { mMAC_DeviceHour = value; }
            }

            public int DeviceMinute
            {
                get { return mMAC_DeviceMinute; }
                set { mMAC_DeviceMinute = value; }
            }

            public int DeviceSecond
            {
                get { return mMAC_DeviceSecond; }
                set { mMAC_DeviceSecond = value; }
            }

            /// <summary>
            /// Byte 10 in the standard status layout, byte 9 in the Tacteo/type 8/9 layout.
            /// </summary>
            public int DeviceTransitToRead
            {
                get { return mMAC_DeviceTransitToRead; }
                set { mMAC_DeviceTransitToRead = value; }
            }

            public bool DeviceNarrowHandshakeEnabled
            {
                get { return mMAC_DeviceNarrowHandshakeEnabled; }
                set { mMAC_DeviceNarrowHandshakeEnabled = value; }
            }

            /// <summary>
            /// Polarity differs by layout: the negated bit 2 of byte 11 in the standard layout, but
            /// bit 7 of byte 1 taken as is otherwise.
            /// </summary>
            public bool DeviceIsPBI
            {
                get { return mMAC_DeviceIsPBI; }
                set { mMAC_DeviceIsPBI = value; }
            }

            /// <summary>
            /// Forced to false by the Tacteo/type 8/9 status layout; only the standard layout reads
            /// it, from byte 11 bit 2 negated.
            /// </summary>
            public bool DeviceIsPOS
            {
                get { return mMAC_DeviceIsPOS; }
                set { mMAC_DeviceIsPOS = value; }
            }

            public bool DeviceRelayAGuestAssociated
            {
                get { return mMAC_DeviceRelayAGuestAssociated; }
                set { mMAC_DeviceRelayAGuestAssociated = value; }
            }

            public bool DeviceRelayAServiceAssociated
            {
                get { return mMAC_DeviceRelayAServiceAssociated; }
                set { mMAC_DeviceRelayAServiceAssociated = value; }
            }

            public bool DeviceRelayBGuestAssociated
            {
                get { return mMAC_DeviceRelayBGuestAssociated; }
                set { mMAC_DeviceRelayBGuestAssociated = value; }
            }

            public bool DeviceRelayBServiceAssociated
            {
                get { return mMAC_DeviceRelayBServiceAssociated; }
                set { mMAC_DeviceRelayBServiceAssociated = value; }
            }

            /// <summary>
            /// Clamps instead of throwing: 0 or a negative value stores 1, 300 stores 255, and 17
            /// stores 17.
            /// </summary>
            public int GroupIndex
            {
                get { return mMAC_GroupIndex; }
                set
                {
                    if (value < 1)
                    {
                        mMAC_GroupIndex = 1;
                        return;
                    }
                    if (value > 255)
                    {
                        mMAC_GroupIndex = 255;
                        return;
                    }
                    mMAC_GroupIndex = value;
                }
            }

            public bool ReadedCard_InvalidPosition
            {
                get { return mMAC_ReadedCard_InvalidPosition; }
                set { mMAC_ReadedCard_InvalidPosition = value; }
            }

            public bool ReadedCard_IsWhite
            {
                get { return mMAC_ReadedCard_IsWhite; }
                set { mMAC_ReadedCard_IsWhite = value; }
            }

            /// <summary>
            /// Setter clamps to 1..MAC_MAXRANGE_CARD_CODE; DecodeCardData_Block1 writes the field
            /// directly, so a decoded 0 stays 0 here.
            /// </summary>
            public int CardData_Number
            {
                get { return mMAC_CardData_Number; }
                set
                {
                    if (value < 1)
                    {
                        mMAC_CardData_Number = 1;
                        return;
                    }
                    if (value > MAC_MAXRANGE_CARD_CODE)
                    {
                        mMAC_CardData_Number = MAC_MAXRANGE_CARD_CODE;
                        return;
                    }
                    mMAC_CardData_Number = value;
                }
            }

            /// <summary>
            /// Setter clamps to 1..MAC_MAXRANGE_PLANT_CODE, but the 24-bit plant code from
            /// DecodeCardData_Block1 bypasses the clamp and can reach 16777215.
            /// </summary>
            public int CardData_PlantCode
            {
                get { return mMAC_CardData_PlantCode; }
                set
                {
                    if (value < 1)
                    {
                        mMAC_CardData_PlantCode = 1;
                        return;
                    }
                    if (value > MAC_MAXRANGE_PLANT_CODE)
                    {
                        mMAC_CardData_PlantCode = MAC_MAXRANGE_PLANT_CODE;
                        return;
                    }
                    mMAC_CardData_PlantCode = value;
                }
            }

            /// <summary>
            /// Not clamped, unlike GroupIndex; decoding fills it from byte 3 of card block 1,
            /// giving 0..255.
            /// </summary>
            public int CardData_TimeSlotsGroupIndex
            {
                get { return mMAC_CardData_TimeSlotsGroupIndex; }
                set { mMAC_CardData_TimeSlotsGroupIndex = value; }
            }

            /// <summary>
            /// Cast straight from byte 4 of card block 1, so any byte value is stored whether or
            /// not the enum names it.
            /// </summary>
            public MAC_CardType CardData_Type
            {
                get { return mMAC_CardData_Type; }
                set { mMAC_CardData_Type = value; }
            }

            public int CardData_ExpirationYear
            {
                get { return mMAC_CardData_ExpirationYear; }
                set { mMAC_CardData_ExpirationYear = value; }
            }

            public int CardData_ExpirationMonth
            {
                get { return mMAC_CardData_ExpirationMonth; }
                set { mMAC_CardData_ExpirationMonth = value; }
            }

            public int CardData_ExpirationDay
            {
                get { return mMAC_CardData_ExpirationDay; }
                set { mMAC_CardData_ExpirationDay = value; }
            }

            public int CardData_ExpirationHour
            {
                get { return mMAC_CardData_ExpirationHour; }
                set { mMAC_CardData_ExpirationHour = value; }
            }

            public int CardData_ExpirationMinute
            {
                get { return mMAC_CardData_ExpirationMinute; }
                set { mMAC_CardData_ExpirationMinute = value; }
            }

            /// <summary>
            /// 24-bit value from bytes 6..8 of card block 2, range 0..16777215; -1 until decoded.
            /// </summary>
            public int CardData_Credit
            {
                get { return mMAC_CardData_Credit; }
                set { mMAC_CardData_Credit = value; }
            }

            public bool CardData_IsPOS
            {
                get { return mMAC_CardData_IsPOS; }
                set { mMAC_CardData_IsPOS = value; }
            }

            /// <summary>
            /// Decoded values fall in 1..4 (two bits plus one); -1 means no block 2 has been
            /// decoded.
            /// </summary>
            public int CardData_POSProfileIndex
            {
                get { return mMAC_CardData_POSProfileIndex; }
                set { mMAC_CardData_POSProfileIndex = value; }
            }

            public int CardData_FloorNumber
            {
                get { return mMAC_CardData_FloorNumber; }
                set { mMAC_CardData_FloorNumber = value; }
            }

            public bool CardData_WriteFloorNumber
            {
                get { return mMAC_CardData_WriteFloorNumber; }
                set { mMAC_CardData_WriteFloorNumber = value; }
            }

            #endregion

            /// <summary>
            /// All defaults come from the field initializers; the constructor adds nothing.
            /// </summary>
            public BIGTransponderMAC()
            {
                
            }

            /// <summary>
            /// Chooses the layout from the frame length: 14 bytes carry two transit records, 10
            /// bytes one record, 4 bytes a compact record with no timestamp, and 9 bytes only clear
            /// the second record; any other length leaves every transit field untouched.
            /// </summary>
            protected void DecodeTransitData(byte[] ByteArray)
            {
                if (ByteArray.Length == 14)
                {
                    // Byte 1 is the package counter; byte 0 is not read.
                    packageCounter = Convert.ToInt32(ByteArray[1]);

                    // A is the base offset of a six-byte record, so the same expressions decode
                    // the first record at bytes 2..7 and, after A = 8, the second at bytes 8..13.
                    Int32 A = 2;
                    // The year byte is an offset added to 2000, giving 2000..2255.
                    transit1_Year = Convert.ToInt32(ByteArray[A + 0]) + 2000;
                    // Day is the low five bits of the second byte, 0..31.
                    transit1_Day = Convert.ToInt32(ByteArray[A + 1] & Convert.ToByte("00011111", 2));
                    // Month is four bits: bits 5..7 of the second byte become bits 1..3 and bit 0
                    // of the third byte is bit 0; e.g. second byte 0x6F gives day 15 and (0x60 >>
                    // 4) = 6, and a third byte with bit 0 set adds 1 for month 7.
                    transit1_Month = Convert.ToInt32(((ByteArray[A + 1] & Convert.ToByte("11100000", 2)) >> 4) + (ByteArray[A + 2] & Convert.ToByte("00000001", 2)));
                    // Hour is bits 1..5 of the third byte; e.g. 0x8B >> 1 = 0x45, masked with 0x1F
                    // gives 5.
                    transit1_Hour = Convert.ToInt32((ByteArray[A + 2] >> 1) & Convert.ToByte("00011111", 2));
                    // Minute is six bits: bits 6..7 of the third byte land on bits 4..5 and the
                    // low nibble of the fourth byte fills bits 0..3; e.g. third byte 0x8B gives
                    // 0x22 & 0x30 = 32 and fourth byte 0x9A adds 10 for minute 42.
                    transit1_Minute = Convert.ToInt32(((ByteArray[A + 2] >> 2) & Convert.ToByte("00110000", 2)) + (ByteArray[A + 3] & Convert.ToByte("00001111", 2)));
                    // Only bits 4..6 of the fourth byte hold seconds, in tens; 0x9A gives (9 & 7)
                    // * 10 = 10 seconds, and the field can reach 70.
                    transit1_Second = Convert.ToInt32(((ByteArray[A + 3] >> 4) & Convert.ToByte("00000111", 2)) * 10);
                    // The top bit of the fourth byte is the result, 0 or 1; 0x9A gives 1.
                    transit1_Result = Convert.ToInt32(ByteArray[A + 3] >> 7);
                    // 16-bit card number, high byte first; 0x01, 0x2C gives 300.
                    transit1_CardNumber = Convert.ToUInt64((ByteArray[A + 4] << 8) + ByteArray[A + 5]);

                    A = 8;
                    transit2_Year = Convert.ToInt32(ByteArray[A + 0]) + 2000;
                    transit2_Day = Convert.ToInt32(ByteArray[A + 1] & Convert.ToByte("00011111", 2));
                    transit2_Month = Convert.ToInt32(((ByteArray[A + 1] & Convert.ToByte("11100000", 2)) >> 4) + (ByteArray[A + 2] & Convert.ToByte("00000001", 2)));
                    transit2_Hour = Convert.ToInt32((ByteArray[A + 2] >> 1) & Convert.ToByte("00011111", 2));
                    transit2_Minute = Convert.ToInt32(((ByteArray[A + 2] >> 2) & Convert.ToByte("00110000", 2)) + (ByteArray[A + 3] & Convert.ToByte("00001111", 2)));
                    transit2_Second = Convert.ToInt32(((ByteArray[A + 3] >> 4) & Convert.ToByte("00000111", 2)) * 10);
                    transit2_Result = Convert.ToInt32(ByteArray[A + 3] >> 7);
                    transit2_CardNumber = Convert.ToUInt64((ByteArray[A + 4] << 8) + ByteArray[A + 5]);
                }
                else if (ByteArray.Length == 4)
                {
                    // Each byte is printed as two hex digits and the concatenation is parsed as a
                    // decimal number, so the bytes act as packed decimal digits: 0x00, 0x12, 0x34
                    // gives "001234" and card 1234, while a nibble from A to F makes
                    // Convert.ToUInt64 throw a FormatException.
                    transit1_CardNumber = Convert.ToUInt64(ByteArray[0].ToString("X2") + ByteArray[1].ToString("X2") + ByteArray[2].ToString("X2"));
                    // Same packed-decimal reading for the result: 0x01 gives 1 and 0x10 gives 10.
                    transit1_Result = Convert.ToInt32(ByteArray[3].ToString("X2"));
                    // The frame carries no time, so the first record is stamped with the local
                    // clock at decode time.
                    transit1_Year = DateTime.Now.Year;
                    transit1_Day = DateTime.Now.Day;
                    transit1_Month = DateTime.Now.Month;
                    transit1_Hour = DateTime.Now.Hour;
                    transit1_Minute = DateTime.Now.Minute;
                    transit1_Second = DateTime.Now.Second;
                    // Clears any second record left by an earlier 14-byte frame, because this
                    // frame reports only one transit.
                    transit2_Year = 0;
                    transit2_Day = 0;
                    transit2_Month = 0;
                    transit2_Hour = 0;
                    transit2_Minute = 0;
                    transit2_Second = 0;
                    transit2_Result = 0;
                    transit2_CardNumber = 0;
                }
                else if (ByteArray.Length == 9)
                {
                    transit2_Year = 0;
                    transit2_Day = 0;
                    transit2_Month = 0;
                    transit2_Hour = 0;
                    transit2_Minute = 0;
                    transit2_Second = 0;
                    transit2_Result = 0;
                    transit2_CardNumber = 0;
                }
                else if (ByteArray.Length == 10)
                {
                    packageCounter = Convert.ToInt32(ByteArray[1]);

                    Int32 A = 2;
                    transit1_Year = Convert.ToInt32(ByteArray[A + 0]) + 2000;
                    transit1_Day = Convert.ToInt32(ByteArray[A + 1] & Convert.ToByte("00011111", 2));
                    transit1_Month = Convert.ToInt32(((ByteArray[A + 1] & Convert.ToByte("11100000", 2)) >> 4) + (ByteArray[A + 2] & Convert.ToByte("00000001", 2)));
                    transit1_Hour = Convert.ToInt32((ByteArray[A + 2] >> 1) & Convert.ToByte("00011111", 2));
                    transit1_Minute = Convert.ToInt32(((ByteArray[A + 2] >> 2) & Convert.ToByte("00110000", 2)) + (ByteArray[A + 3] & Convert.ToByte("00001111", 2)));
                    transit1_Second = Convert.ToInt32(((ByteArray[A + 3] >> 4) & Convert.ToByte("00000111", 2)) * 10);
                    transit1_Result = Convert.ToInt32(ByteArray[A + 3] >> 7);
                    transit1_CardNumber = Convert.ToUInt64((ByteArray[A + 4] << 8) + ByteArray[A + 5]);
                }
            }

            /// <summary>
            /// Card block 1: bytes 1..2 card number, byte 3 time-slot group, byte 4 card type,
            /// bytes 5..7 plant code, byte 8 expiration year offset.
            /// </summary>
            protected void DecodeCardData_Block1(byte[] ByteArray)
            {
                // High byte first; 0x01, 0x2C gives card 300.
                mMAC_CardData_Number = (ByteArray[1] << 8) + ByteArray[2];
                // 24-bit plant code, most significant byte first; 0x01, 0x00, 0x00 gives 65536.
                mMAC_CardData_PlantCode = (ByteArray[5] << 16) + (ByteArray[6] << 8) + ByteArray[7];
                mMAC_CardData_TimeSlotsGroupIndex = ByteArray[3];
                mMAC_CardData_Type = (MAC_CardType)ByteArray[4];
                mMAC_CardData_ExpirationYear = ByteArray[8] + 2000;
            }

            /// <summary>
            /// Card block 2: bytes 1..4 hold the expiration month, day, hour and minute as plain
            /// bytes, byte 5 holds the POS flag and profile bits, and bytes 6..8 hold the credit.
            /// </summary>
            protected void DecodeCardData_Block2(byte[] ByteArray)
            {
                mMAC_CardData_ExpirationMonth = ByteArray[1];
                mMAC_CardData_ExpirationDay = ByteArray[2];
                mMAC_CardData_ExpirationHour = ByteArray[3];
                mMAC_CardData_ExpirationMinute = ByteArray[4];
                // 24-bit credit, most significant byte first; 0x00, 0x03, 0xE8 gives 1000.
                mMAC_CardData_Credit = (ByteArray[6] << 16) + (ByteArray[7] << 8) + (ByteArray[8]);
                // IsPOS is the negation of Conversion.GetBoolFromObjectValue applied to bit 2 of
                // byte 5 (shifted down to 0 or 1).
                mMAC_CardData_IsPOS = !Conversion.GetBoolFromObjectValue((ByteArray[5] & 4) >> 2);
                // The low two bits of byte 5 plus one give the profile 1..4; e.g. byte 5 = 0x06
                // gives (0x06 & 3) + 1 = 3.
                mMAC_CardData_POSProfileIndex = (ByteArray[5] & 3) + 1;
            }

            /// <summary>
            /// Firmware frame with one plain byte per field: release, version and TAB in bytes
            /// 1..3, then year offset, month, day, hour, minute and second in bytes 4..9, so at
            /// least ten bytes are needed.
            /// </summary>
            protected void DecodeFirmwareData(byte[] ByteArray)
            {
                mMAC_FirmwareRelease = ByteArray[1];
                mMAC_FirmwareVersion = ByteArray[2];
                mMAC_FirmwareTAB = ByteArray[3];
                mMAC_FirmwareYear = ByteArray[4] + 2000;
                mMAC_FirmwareMonth = ByteArray[5];
                mMAC_FirmwareDay = ByteArray[6];
                mMAC_FirmwareHour = ByteArray[7];
                mMAC_FirmwareMinute = ByteArray[8];
                mMAC_FirmwareSecond = ByteArray[9];
            }

            /// <summary>
            /// Tacteo firmware frame is one byte shorter: there is no day byte, so byte 6 is the
            /// hour here rather than the day, and the day field is left as it was.
            /// </summary>
            protected void DecodeFirmwareDataTacteo(byte[] ByteArray)
            {
                mMAC_FirmwareRelease = ByteArray[1];
                mMAC_FirmwareVersion = ByteArray[2];
                mMAC_FirmwareTAB = ByteArray[3];
                mMAC_FirmwareYear = ByteArray[4] + 2000;
                mMAC_FirmwareMonth = ByteArray[5];
                mMAC_FirmwareHour = ByteArray[6];
                mMAC_FirmwareMinute = ByteArray[7];
                mMAC_FirmwareSecond = ByteArray[8];
            }

            /// <summary>
            /// Authorisation request: the packed timestamp sits at bytes 2..5 with no result bit
            /// read, then a 16-bit card number at bytes 6..7 and a 24-bit plant code at bytes
            /// 8..10, so at least eleven bytes are needed.
            /// </summary>
            protected void DecodeAuthRequestData(byte[] ByteArray)
            {
                authRequest_Year = Convert.ToInt32(ByteArray[2]) + 2000;
                authRequest_Day = Convert.ToInt32(ByteArray[3] & Convert.ToByte("00011111", 2));
                authRequest_Month = Convert.ToInt32(((ByteArray[3] & Convert.ToByte("11100000", 2)) >> 4) + (ByteArray[4] & Convert.ToByte("00000001", 2)));
                authRequest_Hour = Convert.ToInt32((ByteArray[4] >> 1) & Convert.ToByte("00011111", 2));
                authRequest_Minute = Convert.ToInt32(((ByteArray[4] >> 2) & Convert.ToByte("00110000", 2)) + (ByteArray[5] & Convert.ToByte("00001111", 2)));
                authRequest_Second = Convert.ToInt32(((ByteArray[5] >> 4) & Convert.ToByte("00000111", 2)) * 10);
                // High byte first, as in the transit and card frames.
                authRequest_CardNumber = (ByteArray[6] << 8) + ByteArray[7];
                authRequest_PlantCode = (ByteArray[8] << 16) + (ByteArray[9] << 8) + ByteArray[10];
            }

            /// <summary>
            /// Two back-to-back five-byte records, each a code byte followed by the packed
            /// timestamp: the error at bytes 1..5 and the fault at bytes 6..10.
            /// </summary>
            protected void DecodeErrorFaultData(byte[] ByteArray)
            {
                err_Code = ByteArray[1];
                err_Year = Convert.ToInt32(ByteArray[2]) + 2000;
                err_Day = Convert.ToInt32(ByteArray[3] & Convert.ToByte("00011111", 2));
                err_Month = Convert.ToInt32(((ByteArray[3] & Convert.ToByte("11100000", 2)) >> 4) + (ByteArray[4] & Convert.ToByte("00000001", 2)));
                err_Hour = Convert.ToInt32((ByteArray[4] >> 1) & Convert.ToByte("00011111", 2));
                err_Minute = Convert.ToInt32(((ByteArray[4] >> 2) & Convert.ToByte("00110000", 2)) + (ByteArray[5] & Convert.ToByte("00001111", 2)));
                err_Second = Convert.ToInt32(((ByteArray[5] >> 4) & Convert.ToByte("00000111", 2)) * 10);
                // The fault record uses the same bit layout shifted by five bytes.
                flt_Code = ByteArray[6];
                flt_Year = Convert.ToInt32(ByteArray[7]) + 2000;
                flt_Day = Convert.ToInt32(ByteArray[8] & Convert.ToByte("00011111", 2));
                flt_Month = Convert.ToInt32(((ByteArray[8] & Convert.ToByte("11100000", 2)) >> 4) + (ByteArray[9] & Convert.ToByte("00000001", 2)));
                flt_Hour = Convert.ToInt32((ByteArray[9] >> 1) & Convert.ToByte("00011111", 2));
                flt_Minute = Convert.ToInt32(((ByteArray[9] >> 2) & Convert.ToByte("00110000", 2)) + (ByteArray[10] & Convert.ToByte("00001111", 2)));
                flt_Second = Convert.ToInt32(((ByteArray[10] >> 4) & Convert.ToByte("00000111", 2)) * 10);
            }

            /// <summary>
            /// Fills the device status fields from one of two layouts; both share the bit meanings
            /// of byte 1 but differ in the bytes after it.
            /// </summary>
            protected void DecodeDeviceStatusData(byte[] ByteArray)
            {
                int A;
                int B;
                // The standard layout applies only when the device type is neither 8 nor 9 and the
                // device is not Tacteo; every other device takes the shorter layout in the else
                // branch.
                if (mDeviceType != 8 && mDeviceType != 9 && !mIsTacteo)
                {
                    // Enabled and time-slot flags are negations of the helper applied to bits 0
                    // and 1 of byte 1.
                    mMAC_DeviceEnabled = !Conversion.GetBoolFromObjectValue(ByteArray[1] & 1);
                    mMAC_DeviceTimeSlotsEnabled = !Conversion.GetBoolFromObjectValue(ByteArray[1] & 2);
                    // Bits 2..3 of byte 1 give the strategy 0..3; e.g. byte 1 = 0x19 gives (0x19 &
                    // 12) >> 2 = 2, CentralizedWhiteList, and its bit 4 selects
                    // SpontaneousEmission.
                    A = (ByteArray[1] & 12) >> 2;
                    switch (A)
                    {
                        case 0:
                            mMAC_DeviceAccessStategy = global::BIG.Static.Enum.AccessStrategy.WhiteList;
                            break;
                        case 1:
                            mMAC_DeviceAccessStategy = global::BIG.Static.Enum.AccessStrategy.BlackList;
                            break;
                        case 2:
                            mMAC_DeviceAccessStategy = global::BIG.Static.Enum.AccessStrategy.CentralizedWhiteList;
                            break;
                        case 3:
                            mMAC_DeviceAccessStategy = global::BIG.Static.Enum.AccessStrategy.NoTag;
                            break;
                        default:
                            mMAC_DeviceAccessStategy = global::BIG.Static.Enum.AccessStrategy.Unknown;
                            break;
                    }
                    B = (ByteArray[1] & 16) >> 4;
                    switch (B)
                    {
                        case 0:
                            mMAC_DeviceNotificationMethod = global::BIG.Static.Enum.AccessNotificationMethod.Polling;
                            break;
                        case 1:
                            mMAC_DeviceNotificationMethod = global::BIG.Static.Enum.AccessNotificationMethod.SpontaneousEmission;
                            break;
                        default:
                            mMAC_DeviceNotificationMethod = global::BIG.Static.Enum.AccessNotificationMethod.Unknown;
                            break;
                    }
                    mMAC_DeviceFailurePresent = Conversion.GetBoolFromObjectValue(ByteArray[1] & 32);
                    mMAC_DeviceErrorPresent = Conversion.GetBoolFromObjectValue(ByteArray[1] & 64);
                    // Byte 2 is the last failure code and byte 3 the last error code.
                    mMAC_DeviceLastFailureCode = ByteArray[2];
                    mMAC_DeviceLastErrorCode = ByteArray[3];
                    // Plain bytes in day, month, year order, unlike the year-first firmware frame;
                    // the year byte is an offset from 2000.
                    mMAC_DeviceDay = ByteArray[4];
                    mMAC_DeviceMonth = ByteArray[5];
                    mMAC_DeviceYear = ByteArray[6] + 2000;
                    mMAC_DeviceHour = ByteArray[7];
                    mMAC_DeviceMinute = ByteArray[8];
                    mMAC_DeviceSecond = ByteArray[9];
                    mMAC_DeviceTransitToRead = ByteArray[10];
                    // Bits 1..7 of byte 11 each feed one flag through the negated helper; bit 0 is
                    // not read.
                    mMAC_DeviceNarrowHandshakeEnabled = !Conversion.GetBoolFromObjectValue(ByteArray[11] & 2);
                    mMAC_DeviceIsPBI = !Conversion.GetBoolFromObjectValue(ByteArray[11] & 4);
                    mMAC_DeviceIsPOS = !Conversion.GetBoolFromObjectValue(ByteArray[11] & 8);
                    mMAC_DeviceRelayAGuestAssociated = !Conversion.GetBoolFromObjectValue(ByteArray[11] & 16);
                    mMAC_DeviceRelayAServiceAssociated = !Conversion.GetBoolFromObjectValue(ByteArray[11] & 32);
                    mMAC_DeviceRelayBGuestAssociated = !Conversion.GetBoolFromObjectValue(ByteArray[11] & 64);
                    mMAC_DeviceRelayBServiceAssociated = !Conversion.GetBoolFromObjectValue(ByteArray[11] & 128);
                }
                else
                {
                    // Shorter layout: byte 1 is read as in the standard layout and adds the PBI
                    // flag on bit 7, and byte 2 is followed directly by the date bytes.
                    mMAC_DeviceEnabled = !Conversion.GetBoolFromObjectValue(ByteArray[1] & 1);
                    mMAC_DeviceTimeSlotsEnabled = !Conversion.GetBoolFromObjectValue(ByteArray[1] & 2);
                    int C = (ByteArray[1] & 12) >> 2;
                    switch (C)
                    {
                        case 0:
                            mMAC_DeviceAccessStategy = global::BIG.Static.Enum.AccessStrategy.WhiteList;
                            break;
                        case 1:
                            mMAC_DeviceAccessStategy = global::BIG.Static.Enum.AccessStrategy.BlackList;
                            break;
                        case 2:
                            mMAC_DeviceAccessStategy = global::BIG.Static.Enum.AccessStrategy.CentralizedWhiteList;
                            break;
                        case 3:
                            mMAC_DeviceAccessStategy = global::BIG.Static.Enum.AccessStrategy.NoTag;
                            break;
                        default:
                            mMAC_DeviceAccessStategy = global::BIG.Static.Enum.AccessStrategy.Unknown;
                            break;
                    }
                    int D = (ByteArray[1] & 16) >> 4;
                    switch (D)
                    {
                        case 0:
                            mMAC_DeviceNotificationMethod = global::BIG.Static.Enum.AccessNotificationMethod.Polling;
                            break;
                        case 1:
                            mMAC_DeviceNotificationMethod = global::BIG.Static.Enum.AccessNotificationMethod.SpontaneousEmission;
                            break;
                        default:
                            mMAC_DeviceNotificationMethod = global::BIG.Static.Enum.AccessNotificationMethod.Unknown;
                            break;
                    }
                    mMAC_DeviceFailurePresent = Conversion.GetBoolFromObjectValue(ByteArray[1] & 32);
                    mMAC_DeviceErrorPresent = Conversion.GetBoolFromObjectValue(ByteArray[1] & 64);
                    // Taken from bit 7 of byte 1 without negation, unlike the standard layout's
                    // negated byte 11 bit.
                    mMAC_DeviceIsPBI = Conversion.GetBoolFromObjectValue(ByteArray[1] & 128);
                    mMAC_DeviceIsPOS = false;
                    // There is no error-code byte, so the date starts at byte 3;
                    // DeviceLastErrorCode, narrow handshake and all relay flags keep their
                    // previous values.
                    mMAC_DeviceLastFailureCode = ByteArray[2];
                    mMAC_DeviceDay = ByteArray[3];
                    mMAC_DeviceMonth = ByteArray[4];
                    mMAC_DeviceYear = ByteArray[5] + 2000;
                    mMAC_DeviceHour = ByteArray[6];
                    mMAC_DeviceMinute = ByteArray[7];
                    mMAC_DeviceSecond = ByteArray[8];
                    mMAC_DeviceTransitToRead = ByteArray[9];
                }
            }

            /// <summary>
            /// PBI status: packed timestamp at bytes 2..5, result in bit 7 of byte 5, 16-bit card
            /// number at bytes 6..7 and room flags in bits 0..3 of byte 8.
            /// </summary>
            protected void DecodePBIStatusData(byte[] ByteArray)
            {
                pbi_Year = Convert.ToInt32(ByteArray[2]) + 2000;
                pbi_Day = Convert.ToInt32(ByteArray[3] & Convert.ToByte("00011111", 2));
                pbi_Month = Convert.ToInt32(((ByteArray[3] & Convert.ToByte("11100000", 2)) >> 4) + (ByteArray[4] & Convert.ToByte("00000001", 2)));
                pbi_Hour = Convert.ToInt32((ByteArray[4] >> 1) & Convert.ToByte("00011111", 2));
                pbi_Minute = Convert.ToInt32(((ByteArray[4] >> 2) & Convert.ToByte("00110000", 2)) + (ByteArray[5] & Convert.ToByte("00001111", 2)));
                pbi_Second = Convert.ToInt32(((ByteArray[5] >> 4) & Convert.ToByte("00000111", 2)) * 10);
                // Same top bit of the fourth timestamp byte that the transit frames use for their
                // result.
                pbi_Result = (ByteArray[5] & 128) >> 7;
                pbi_CardNumber = Convert.ToUInt64((ByteArray[6] << 8) + ByteArray[7]);
                // Room flags compare each bit directly, so a set bit means true; they do not go
                // through the negated helper used for device status.
                pbi_RoomDirty = (ByteArray[8] & 1) == 1;
                pbi_MiniBarFull = ((ByteArray[8] & 2) >> 1) == 1;
                pbi_MaintenanceNotRequired = ((ByteArray[8] & 4) >> 2) == 1;
                pbi_RoomAvailable = ((ByteArray[8] & 8) >> 3) == 1;
            }

            /// <summary>
            /// Builds a firmware read request and returns, through out parameters, the address to
            /// write, the response type to wait for and the address it should arrive on.
            /// </summary>
            public string GetStringForReadFirmware(out string ToWriteAddress, out MAC_Response WaitingResponse, out string WaitingResponseAddress)
            {
                // Resets the firmware fields to their sentinel values before the request is sent;
                // the day is not reset.
                mMAC_FirmwareRelease = -1;
                mMAC_FirmwareVersion = -1;
                mMAC_FirmwareTAB = -1;
                mMAC_FirmwareYear = 2000;
                mMAC_FirmwareMonth = 1;
                mMAC_FirmwareHour = 0;
                mMAC_FirmwareMinute = 1;
                mMAC_FirmwareSecond = 0;
                // Non-Tacteo devices get one command byte written to ACC1, with the reply awaited
                // on ACC14.
                if (!IsTacteo)
                {
                    // The request text is the hex string of the single READ_FIRMWARE_VERSION byte
                    // produced by BIG.GetHexStringFromByteArray.
                    string sResult = BIG.GetHexStringFromByteArray(new byte[] { READ_FIRMWARE_VERSION }, true, true);
                    ToWriteAddress = mMAC_ACC1_Address;
                    WaitingResponseAddress = mMAC_ACC14_Address;
                    WaitingResponse = MAC_Response.ReadFirmwareResponse;
                    return sResult;
                }
                // Tacteo devices get an address built around mPhysicalAddress and an empty
                // payload; e.g. a physical address of 12 gives "PR.12.07.206.01.01.00.00.00".
                ToWriteAddress = "PR." + mPhysicalAddress + ".07." + 206.ToString() + ".01.01.00.00.00";
                // The reply is awaited on the same address the request is written to, still as a
                // ReadFirmwareResponse.
                WaitingResponseAddress = ToWriteAddress;
                WaitingResponse = MAC_Response.ReadFirmwareResponse;
                return "";
            }

            
        }
    }
}
