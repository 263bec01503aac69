/*
 * Plain data holder for one Telegram user record, with one property per private field and no
 * database access of its own. Each property reads and writes its field directly, with no checks.
 * The only computed value is CompleteName, built from Name, Surname and TelegramName. String
 * fields start null and numeric fields start at zero.
 */
namespace BIG.Database.Classes
{
    using System;
    using System.Runtime.InteropServices;
    using BIG.Static;
    using Enum = BIG.Static.Enum;

    /// <summary>
    /// Marked ComVisible with no generated class interface, and it implements no interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGTelegramUserThin
    {
        public int ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                this._ID = value;
            }
        }

        /// <summary>
        /// Held as a 64-bit value, unlike the other int identifiers in this class.
        /// </summary>
        public long ChatID
        {
            get
            {
                return this._chatID;
            }
            set
            {
                this._chatID = value;
            }
        }

        public Enum.TelegramUserStatus Status
        {
            get
            {
                return this._status;
            }
            set
            {
                this._status = value;
            }
        }

        public int UserID
        {
            get
            {
                return this._userID;
            }
            set
            {
                this._userID = value;
            }
        }

        public int LevelProtection
        {
            get
            {
                return this._LevelProtection;
            }
            set
            {
                this._LevelProtection = value;
            }
        }

        public int CustID
        {
            get
            {
                return this._custID;
            }
            set
            {
                this._custID = value;
            }
        }

        public int CustType
        {
            get
            {
                return this._custType;
            }
            set
            {
                this._custType = value;
            }
        }

        public String Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        public String Surname
        {
            get
            {
                return this._surname;
            }
            set
            {
                this._surname = value;
            }
        }

        public String TelegramName
        {
            get
            {
                return this._telegramName;
            }
            set
            {
                this._telegramName = value;
            }
        }

        public String PhoneNumber
        {
            get
            {
                return this._phoneNumber;
            }
            set
            {
                this._phoneNumber = value;
            }
        }

        public int CheckMediaTelegram
        {
            get
            {
                return this._checkMediaTelegram;
            }
            set
            {
                this._checkMediaTelegram = value;
            }
        }

        /// <summary>
        /// Read-only; each null part becomes an empty string, so the result is never null. Example:
        /// Name "A", Surname null and TelegramName "b" give "A  (b)" with two spaces, and all three
        /// null give "  ()".
        /// </summary>
        public String CompleteName
        {
            get
            {
                return (this._name != null ? this._name: "") + " " +
                    (this._surname != null ? this._surname : "") + " (" +  
                    (this._telegramName != null ? this._telegramName : "") + ")";
            }
        }


        /// <summary>
        /// No initializers: the ints and ChatID start at 0, Status at the enum's zero value, and
        /// the strings at null, which only CompleteName guards against.
        /// </summary>
        private int _ID;
        private long _chatID;
        private Enum.TelegramUserStatus _status;
        private int _userID;
        private int _LevelProtection;
        private int _custID;
        private int _custType;
        private String _name;
        private String _surname;
        private String _telegramName;
        private String _phoneNumber;
        private int _checkMediaTelegram;

        /// <summary>
        /// Leaves every field at its default; callers fill the properties afterwards.
        /// </summary>
        public BIGTelegramUserThin()
        {
        }
    }
}
