// Stand-in for the CISA encoder library and the encoder it drives. Each function returns 0 on
// success and -1 on failure, the error number of the failure being read with CSELoadErrNo. The
// encoder's clock is this machine's clock; its card file (the cards made, by room, for copies)
// is held in memory for the life of the process.
//
// Card buffer (221 bytes): 0 format mark, 1 kind (1 card, 2 copy), 2 card type, 3-18 card name,
// 19 copies made, 20 copy number, 21-23 start date, 24-25 start time, 26-28 end date, 29-30 end
// time, 31-50 four time slots, 51 privacy override, 52 office, 53 history, 54-57 credits,
// 58-59 hours valid, 60-83 four rooms (6 bytes each), 84-89 category, 219-220 CRC-16 of 0-218.
// Wave-mode blocks (228 bytes): 0-220 the card buffer scrambled with a key stream drawn from the
// card serial number and line, 221 line, 222-225 first four serial bytes, 226-227 CRC-16 of the
// plain buffer.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace CSE
{
    public static unsafe class CSELibrary
    {
        public const int CardBufferLength = 221;
        public const int WaveBlocksLength = 228;
        private const int RoomLength = 6;
        private const byte FormatMark = 0xC5;
        private const byte KindCard = 1;
        private const byte KindCopy = 2;

        // Error numbers, as the encoder reports them.
        private const short NoError = 0;
        private const short ItemNotFound = 2;
        private const short BadDataFormat = 5;
        private const short CardWritingOrVerifyingError = 11;
        private const short TooManyCopiesOfTheCard = 12;
        private const short UnsupportedSmartCardFormat = 13;
        private const short BadCardType = 17;
        private const short BadArgument = 19;

        private static readonly object sync = new object();
        private static volatile short lastError;
        /// <summary>Card file of the encoder: last card buffer made for each first room.</summary>
        private static readonly Dictionary<string, byte[]> cardFile = new Dictionary<string, byte[]>();

        private static short Fail(short errorNumber)
        {
            lastError = errorNumber;
            return -1;
        }

        private static short Ok()
        {
            lastError = NoError;
            return 0;
        }

        /// <summary>Error number of the last function called.</summary>
        public static short CSELoadErrNo()
        {
            return lastError;
        }

        /// <summary>Reads the encoder clock: date (3 bytes), time (2 bytes) and seconds.</summary>
        public static short CSEReadDateTime(byte* date, byte* time, byte* seconds)
        {
            if (date == null || time == null || seconds == null)
                return Fail(BadArgument);
            DateTime now = DateTime.Now;
            date[0] = (byte)(now.Year - 1988);
            date[1] = (byte)now.Month;
            date[2] = (byte)now.Day;
            time[0] = (byte)now.Hour;
            time[1] = (byte)now.Minute;
            *seconds = (byte)now.Second;
            return Ok();
        }

        /// <summary>Encodes a card (a CARD structure), its rooms and category into a card buffer.</summary>
        public static short CSECard2Buffer(IntPtr card, byte* rooms, byte* rooms2, byte* rooms3, byte* rooms4, byte* category, byte* buffer)
        {
            if (card == IntPtr.Zero || rooms == null || rooms2 == null || rooms3 == null || rooms4 == null || category == null || buffer == null)
                return Fail(BadArgument);

            CARD c = (CARD)Marshal.PtrToStructure(card, typeof(CARD));
            if (c.cardtype > 1)
                return Fail(BadCardType);
            if (c.accessid == null)
                return Fail(BadArgument);
            if (!ValidDateTime(c.accesstime.dateStart, c.accesstime.timeStart) || !ValidDateTime(c.accesstime.dateEnd, c.accesstime.timeEnd))
                return Fail(BadDataFormat);
            if (ToDateTime(c.accesstime.dateEnd, c.accesstime.timeEnd) < ToDateTime(c.accesstime.dateStart, c.accesstime.timeStart))
                return Fail(BadDataFormat);
            if (c.accesstime.timeshift != null)
            {
                foreach (TIMESHIFT t in c.accesstime.timeshift)
                    if (t.start1 > 96 || t.end1 > 96 || t.start2 > 96 || t.end2 > 96)
                        return Fail(BadDataFormat);
            }
            string room = RoomKey(rooms);
            if (room.Length == 0)
                return Fail(BadDataFormat);

            byte[] b = new byte[CardBufferLength];
            b[0] = FormatMark;
            b[1] = KindCard;
            b[2] = c.cardtype;
            Array.Copy(c.accessid, 0, b, 3, Math.Min(16, c.accessid.Length));
            b[19] = c.cardinfo.ncopy;
            b[20] = c.cardinfo.icopy;
            PutDateTime(b, 21, c.accesstime.dateStart, c.accesstime.timeStart);
            PutDateTime(b, 26, c.accesstime.dateEnd, c.accesstime.timeEnd);
            if (c.accesstime.timeshift != null)
            {
                for (int i = 0; i < 4 && i < c.accesstime.timeshift.Length; i++)
                {
                    TIMESHIFT t = c.accesstime.timeshift[i];
                    b[31 + i * 5] = t.start1;
                    b[32 + i * 5] = t.end1;
                    b[33 + i * 5] = t.start2;
                    b[34 + i * 5] = t.end2;
                    b[35 + i * 5] = t.days;
                }
            }
            b[51] = c.fOvrPrivacy;
            b[52] = c.fOffice;
            b[53] = c.fCardHistory;
            b[54] = (byte)c.credits;
            b[55] = (byte)(c.credits >> 8);
            b[56] = (byte)(c.credits >> 16);
            b[57] = (byte)(c.credits >> 24);
            b[58] = (byte)c.nhoursvalid;
            b[59] = (byte)(c.nhoursvalid >> 8);
            Copy(rooms, b, 60);
            Copy(rooms2, b, 66);
            Copy(rooms3, b, 72);
            Copy(rooms4, b, 78);
            Copy(category, b, 84);
            SetCrc(b);

            lock (sync)
                cardFile[room] = b;
            Marshal.Copy(b, 0, (IntPtr)buffer, CardBufferLength);
            return Ok();
        }

        /// <summary>
        /// Makes the buffer of one more copy of the last card made for the room, from the card file.
        /// </summary>
        public static short CSECopy2Buffer(byte* rooms, byte* buffer)
        {
            if (rooms == null || buffer == null)
                return Fail(BadArgument);
            string room = RoomKey(rooms);
            byte[] b;
            lock (sync)
            {
                byte[] original;
                if (!cardFile.TryGetValue(room, out original))
                    return Fail(ItemNotFound);
                if (original[19] == 255)
                    return Fail(TooManyCopiesOfTheCard);
                original[19]++;
                SetCrc(original);
                b = (byte[])original.Clone();
            }
            b[1] = KindCopy;
            b[20] = b[19];
            SetCrc(b);
            Marshal.Copy(b, 0, (IntPtr)buffer, CardBufferLength);
            return Ok();
        }

        /// <summary>
        /// Decodes a card buffer into a CARD structure, its rooms and category; opFlag gets the
        /// buffer kind (1 card, 2 copy).
        /// </summary>
        public static short CSEBuffer2Card(byte* buffer, byte* rooms, byte* rooms2, byte* rooms3, byte* rooms4, byte* category, IntPtr card, byte* opFlag)
        {
            if (buffer == null || rooms == null || rooms2 == null || rooms3 == null || rooms4 == null || category == null || card == IntPtr.Zero || opFlag == null)
                return Fail(BadArgument);
            byte[] b = new byte[CardBufferLength];
            Marshal.Copy((IntPtr)buffer, b, 0, CardBufferLength);
            short check = CheckBuffer(b);
            if (check != NoError)
                return Fail(check);

            CARD c = (CARD)Marshal.PtrToStructure(card, typeof(CARD));
            c.cardtype = b[2];
            c.accessid = new byte[16];
            Array.Copy(b, 3, c.accessid, 0, 16);
            c.cardinfo.ncopy = b[19];
            c.cardinfo.icopy = b[20];
            GetDateTime(b, 21, out c.accesstime.dateStart, out c.accesstime.timeStart);
            GetDateTime(b, 26, out c.accesstime.dateEnd, out c.accesstime.timeEnd);
            c.cardinfo.dateStartValid = c.accesstime.dateStart;
            c.cardinfo.timeStartValid = c.accesstime.timeStart;
            c.cardinfo.dateEndValid = c.accesstime.dateEnd;
            c.cardinfo.timeEndValid = c.accesstime.timeEnd;
            c.accesstime.timeshift = new TIMESHIFT[4];
            for (int i = 0; i < 4; i++)
            {
                c.accesstime.timeshift[i].start1 = b[31 + i * 5];
                c.accesstime.timeshift[i].end1 = b[32 + i * 5];
                c.accesstime.timeshift[i].start2 = b[33 + i * 5];
                c.accesstime.timeshift[i].end2 = b[34 + i * 5];
                c.accesstime.timeshift[i].days = b[35 + i * 5];
            }
            c.fOvrPrivacy = b[51];
            c.fOffice = b[52];
            c.fCardHistory = b[53];
            c.credits = (uint)(b[54] | b[55] << 8 | b[56] << 16 | b[57] << 24);
            c.nhoursvalid = (ushort)(b[58] | b[59] << 8);
            Marshal.StructureToPtr(c, card, false);

            Marshal.Copy(b, 60, (IntPtr)rooms, RoomLength);
            Marshal.Copy(b, 66, (IntPtr)rooms2, RoomLength);
            Marshal.Copy(b, 72, (IntPtr)rooms3, RoomLength);
            Marshal.Copy(b, 78, (IntPtr)rooms4, RoomLength);
            Marshal.Copy(b, 84, (IntPtr)category, RoomLength);
            *opFlag = b[1];
            return Ok();
        }

        /// <summary>
        /// Binds a card buffer to a Mifare card: the buffer scrambled with the card serial number
        /// (8 bytes) and line number, as the 228 bytes of blocks to write on the card.
        /// </summary>
        public static short CSEWaveModeEncode(byte* buffer, byte* serial, byte line, byte* blocks)
        {
            if (buffer == null || serial == null || blocks == null)
                return Fail(BadArgument);
            byte[] b = new byte[CardBufferLength];
            Marshal.Copy((IntPtr)buffer, b, 0, CardBufferLength);
            short check = CheckBuffer(b);
            if (check != NoError)
                return Fail(check);

            byte[] blk = new byte[WaveBlocksLength];
            byte[] key = KeyStream(serial, line);
            for (int i = 0; i < CardBufferLength; i++)
                blk[i] = (byte)(b[i] ^ key[i]);
            blk[221] = line;
            for (int i = 0; i < 4; i++)
                blk[222 + i] = serial[i];
            ushort crc = Crc16(b, CardBufferLength);
            blk[226] = (byte)(crc >> 8);
            blk[227] = (byte)crc;
            Marshal.Copy(blk, 0, (IntPtr)blocks, WaveBlocksLength);
            return Ok();
        }

        /// <summary>
        /// Reads back the card buffer from the 228 bytes of blocks read on a Mifare card with this
        /// serial number; the output is the 221-byte buffer followed by zeros up to 228 bytes.
        /// </summary>
        public static short CSEWaveModeDecode(byte* blocks, byte* serial, byte* buffer)
        {
            if (blocks == null || serial == null || buffer == null)
                return Fail(BadArgument);
            byte[] blk = new byte[WaveBlocksLength];
            Marshal.Copy((IntPtr)blocks, blk, 0, WaveBlocksLength);
            for (int i = 0; i < 4; i++)
                if (blk[222 + i] != serial[i])
                    return Fail(CardWritingOrVerifyingError);

            byte[] key = KeyStream(serial, blk[221]);
            byte[] b = new byte[WaveBlocksLength];
            for (int i = 0; i < CardBufferLength; i++)
                b[i] = (byte)(blk[i] ^ key[i]);
            ushort crc = Crc16(b, CardBufferLength);
            if (blk[226] != (byte)(crc >> 8) || blk[227] != (byte)crc)
                return Fail(BadDataFormat);
            Marshal.Copy(b, 0, (IntPtr)buffer, WaveBlocksLength);
            return Ok();
        }

        private static short CheckBuffer(byte[] b)
        {
            if (b[0] != FormatMark || (b[1] != KindCard && b[1] != KindCopy))
                return UnsupportedSmartCardFormat;
            ushort crc = Crc16(b, CardBufferLength - 2);
            if (b[219] != (byte)(crc >> 8) || b[220] != (byte)crc)
                return BadDataFormat;
            return NoError;
        }

        private static void SetCrc(byte[] b)
        {
            ushort crc = Crc16(b, CardBufferLength - 2);
            b[219] = (byte)(crc >> 8);
            b[220] = (byte)crc;
        }

        /// <summary>CRC-16/CCITT (polynomial 0x1021, start 0xFFFF).</summary>
        private static ushort Crc16(byte[] data, int length)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }

        /// <summary>Key stream of xorshift32 seeded from the serial number and line.</summary>
        private static byte[] KeyStream(byte* serial, byte line)
        {
            uint state = 2166136261;
            for (int i = 0; i < 8; i++)
                state = (state ^ serial[i]) * 16777619;
            state = (state ^ line) * 16777619;
            if (state == 0)
                state = 1;
            byte[] key = new byte[CardBufferLength];
            for (int i = 0; i < key.Length; i++)
            {
                state ^= state << 13;
                state ^= state >> 17;
                state ^= state << 5;
                key[i] = (byte)state;
            }
            return key;
        }

        private static bool ValidDateTime(CSDATE date, CSTIME time)
        {
            if (date.month < 1 || date.month > 12 || date.day < 1)
                return false;
            if (date.day > DateTime.DaysInMonth(1988 + date.year, date.month))
                return false;
            return time.hours < 24 && time.minutes < 60;
        }

        private static DateTime ToDateTime(CSDATE date, CSTIME time)
        {
            return new DateTime(1988 + date.year, date.month, date.day, time.hours, time.minutes, 0);
        }

        private static void PutDateTime(byte[] b, int offset, CSDATE date, CSTIME time)
        {
            b[offset] = date.year;
            b[offset + 1] = date.month;
            b[offset + 2] = date.day;
            b[offset + 3] = time.hours;
            b[offset + 4] = time.minutes;
        }

        private static void GetDateTime(byte[] b, int offset, out CSDATE date, out CSTIME time)
        {
            date.year = b[offset];
            date.month = b[offset + 1];
            date.day = b[offset + 2];
            time.hours = b[offset + 3];
            time.minutes = b[offset + 4];
        }

        private static void Copy(byte* source, byte[] b, int offset)
        {
            Marshal.Copy((IntPtr)source, b, offset, RoomLength);
        }

        /// <summary>The room as text, without padding; empty for a blank room.</summary>
        private static string RoomKey(byte* rooms)
        {
            char[] text = new char[RoomLength];
            for (int i = 0; i < RoomLength; i++)
                text[i] = (char)rooms[i];
            return new string(text).Trim(' ', '\0');
        }
    }
}
