/*
 * Holds one command row tied to a state: its ids, address, timing, order, kind and a raw command
 * code, plus the method and state name texts in five language variants. One constructor copies a
 * whole row from a reader that is already on a row. The other takes address, instance, timing and
 * value as arguments and reads only the language texts, from the first row of a reader it advances
 * itself. The user language given at construction picks which variant Methods and States return.
 * LastState and CommandValue resolve the raw lastValue and commandValue through those texts on
 * every read, and nothing here writes back to the database.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using BIG.Static;
using System.Security.AccessControl;
using System.Security.Principal;
using BIG.Shared.Classes;

using System.Data.Sql;
using System.Data.SqlTypes;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    /// <summary>
    /// ClassInterfaceType.None means COM generates no class interface, so COM clients reach this
    /// object only through the members of IBIGCommand.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGCommand : IBIGCommand
    {
        //*****************************************************
        // Database fields
        //*****************************************************
        private int id;

        /// <summary>
        /// Read-only from outside; id is set only by the row-copying constructor and stays 0 for
        /// the other two constructors.
        /// </summary>
        public int ID
        {
            get
            {
                return id;
            }
        }
        //l'instanceguid che identifica lo stato
        private string instanceGUID = "";
        public string InstanceGUID
        {
            get
            {
                return instanceGUID;
            }
            set
            {
                instanceGUID = value;
            }
        }
        //l'address che identifica lo stato
        private string address = "";
        public string Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
            }
        }

        //nome dsella proprietà address
        private string name = "";
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        //valore correnete dello stato associaro ad idstate
        private string lastValue = "";
        public string LastValue
        {
            get
            {
                return lastValue;
            }
            set
            {
                lastValue = value;
            }
        }

        //il nome dello stato associato al commando Id
        public string LastState
        {
            get
            {
                // Recomputed on every read by passing the localized States text and the raw
                // lastValue to Static.BIG.GetStateNameByValue. With the default constructor
                // userLanguage is empty, so the fallback order inside States decides which text is
                // used.
                return Static.BIG.GetStateNameByValue(States, lastValue, false);
            }
        }

        //tipo di comando
        private Static.Enum.OperationKind commandKind;
        public Static.Enum.OperationKind CommandKind
        {
            get
            {
                return commandKind;
            }
            set
            {
                commandKind = value;
            }
        }


        //si esegue prima o dopo lo stato
        private int commandTiming;
        public int CommandTiming
        {
            get
            {
                return commandTiming;
            }
            set
            {
                commandTiming = value;
            }
        }

        //l'ordine con cui vanno eseguiti i comandi     
        private int commandOrder;
        public int CommandOrder
        {
            get
            {
                return commandOrder;
            }
            set
            {
                commandOrder = value;
            }
        }

        //il comando che va eseguito prima o dopo lo stato, il significato dipente da commandKind: per StateValue il comando che cambia lo stato
        //, per Button far cambiare lo stato, per MultipleLogicState far cambiare lo stato logico, per Offset modificare cambaire una property del device...
        private string commandValue = "";
        public string Value
        {
            get
            {
                return commandValue;
            }
            set
            {
                commandValue = value;
            }
        }

        //il nome del metodo chiamato nel driver per eseguire il comando
        public string CommandValue
        {
            get
            {
                // Same lookup as LastState, but against the localized Methods text, turning the
                // raw commandValue into the name returned here; Value returns the raw code itself.
                return Static.BIG.GetStateNameByValue(Methods, commandValue, false);
            }
        }


        //lo stato è sincronizzato con il client
        private bool synchronized;
        public bool Synchronized
        {
            get
            {
                return synchronized;
            }
            set
            {
                synchronized = value;
            }
        }


        //lo stato è in sola lettura
        private bool readOnly;
        public bool ReadOnly
        {
            get
            {
                return readOnly;
            }
            set
            {
                readOnly = value;
            }
        }

        //***********************************
        //Fields added from BIGStatus
        //***********************************

        //lingua dell'utente corrente
        private string userLanguage = "";

        //metodi di esecuzione associabili allo stato
        private string methods1040 = "";
        public string Methods
        {
            get
            {
                string strResult = "";

                // Matching is by substring on the lower-cased language, tested in the order it,
                // en, es, fr, de, and the first hit wins. "en-US" becomes "en-us" and picks
                // methods1033, while a value such as "fr-IT" already matches "it" and picks
                // methods1040. A null userLanguage throws here because ToLower is called on it.
                if (userLanguage.ToLower().Contains("it"))
                {
                    strResult = methods1040;
                }
                else if (userLanguage.ToLower().Contains("en"))
                {
                    strResult = methods1033;
                }
                else if (userLanguage.ToLower().Contains("es"))
                {
                    strResult = methods1034;
                }
                else if (userLanguage.ToLower().Contains("fr"))
                {
                    strResult = methods1036;
                }
                else if (userLanguage.ToLower().Contains("de"))
                {
                    strResult = methods1031;
                }

                // Fallback when the chosen variant is empty or no language matched: the variants
                // are tried in the fixed order 1040, 1033, 1034, 1036, 1031 and the first
                // non-empty one wins. Example: userLanguage "de" with methods1031 and methods1040
                // empty and methods1033 = "A;B" returns "A;B". If every variant is empty the
                // result is "".
                if (strResult == "")
                {
                    strResult = methods1040;
                }

                if (strResult == "")
                {
                    strResult = methods1033;
                }
                if (strResult == "")
                {
                    strResult = methods1034;
                }

                if (strResult == "")
                {
                    strResult = methods1036;
                }
                if (strResult == "")
                {
                    strResult = methods1031;
                }

                return strResult;
            }
        }

        //testo di in o piu stati associabili ai comandi
        private string states1040 = "";
        public string States
        {
            get
            {
                string strResult = "";

                // Uses the same substring match and the same fallback order as Methods, applied to
                // the states variants.
                if (userLanguage.ToLower().Contains("it"))
                {
                    strResult = states1040;
                }
                else if (userLanguage.ToLower().Contains("en"))
                {
                    strResult = states1033;
                }
                else if (userLanguage.ToLower().Contains("es"))
                {
                    strResult = states1034;
                }
                else if (userLanguage.ToLower().Contains("fr"))
                {
                    strResult = states1036;
                }
                else if (userLanguage.ToLower().Contains("de"))
                {
                    strResult = states1031;
                }

                if (strResult == "")
                {
                    strResult = states1040;
                }

                if (strResult == "")
                {
                    strResult = states1033;
                }
                if (strResult == "")
                {
                    strResult = states1034;
                }

                if (strResult == "")
                {
                    strResult = states1036;
                }
                if (strResult == "")
                {
                    strResult = states1031;
                }

                return strResult;
            }
        }

        /// <summary>
        /// Each variant is filled from the column with the matching suffix; methods1040 and
        /// states1040 come from the unsuffixed METHODS and STATES columns instead.
        /// </summary>
        private string methods1031 = "";
        private string states1031 = "";

        private string methods1033 = "";
        private string states1033 = "";

        private string methods1034 = "";
        private string states1034 = "";

        private string methods1036 = "";
        private string states1036 = "";

        //---------------------------------------------
        //Virtual Context
        //---------------------------------------------
        public BIGCommand() : base()
        {
        }

        /// <summary>
        /// Copies the reader's current row, so the caller must already have called Read to position
        /// it; this constructor never advances the reader. Every listed column must be in the
        /// result set, because the name indexer throws for an unknown column. A DBNull column
        /// leaves its field at the default: "" for text, 0 or false otherwise.
        /// </summary>
        public BIGCommand(string UserLanguage, ref SqlDataReader Reader)
        {
            userLanguage = UserLanguage;
            //Datbase Fields
            if (!System.DBNull.Value.Equals(Reader["ID"]))
            {
                this.id = System.Convert.ToInt32(Reader["ID"]);
            }

            if (!System.DBNull.Value.Equals(Reader["ADDRESS_NAME"]))
            {
                this.name = Conversion.SQLToStr(System.Convert.ToString(Reader["ADDRESS_NAME"]));
            }

            if (!System.DBNull.Value.Equals(Reader["ADDRESS"]))
            {
                this.address = Conversion.SQLToStr(System.Convert.ToString(Reader["ADDRESS"]));
            }

            if (!System.DBNull.Value.Equals(Reader["INSTANCEGUID"]))
            {
                this.instanceGUID = Conversion.SQLToStr(System.Convert.ToString(Reader["INSTANCEGUID"]));
            }

            if (!System.DBNull.Value.Equals(Reader["COMMAND_KIND"]))
            {
                // The integer is cast straight to OperationKind, so a number with no matching enum
                // member is stored unchanged; DBNull leaves the enum's zero value.
                this.commandKind = (Static.Enum.OperationKind)System.Convert.ToInt32(Reader["COMMAND_KIND"]);
            }

            if (!System.DBNull.Value.Equals(Reader["COMMAND_TIMING"]))
            {
                this.commandTiming = System.Convert.ToInt32(Reader["COMMAND_TIMING"]);
            }

            if (!System.DBNull.Value.Equals(Reader["COMMAND_ORDER"]))
            {
                this.commandOrder = System.Convert.ToInt32(Reader["COMMAND_ORDER"]);
            }

            if (!System.DBNull.Value.Equals(Reader["COMMAND_VALUE"]))
            {
                this.commandValue = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["COMMAND_VALUE"]));
            }

            if (!System.DBNull.Value.Equals(Reader["LASTVALUE"]))
            {
                this.lastValue = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["LASTVALUE"]));
            }

            if (!System.DBNull.Value.Equals(Reader["Synchronized"]))
            {
                // Converted from the value's text form through Conversion.GetBoolFromObjectValue,
                // so the accepted spellings depend on that helper rather than on the column type.
                this.synchronized = Static.Conversion.GetBoolFromObjectValue(Reader["Synchronized"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["READONLY"]))
            {
                this.readOnly = Static.Conversion.GetBoolFromObjectValue(Reader["READONLY"].ToString());
            }


            // The unsuffixed columns feed the 1040 variants, which are also the first fallback in
            // Methods and States.
            if (!System.DBNull.Value.Equals(Reader["METHODS"]))
            {
                this.methods1040 = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["METHODS"]));
            }

            if (!System.DBNull.Value.Equals(Reader["STATES"]))
            {
                this.states1040 = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["STATES"]));
            }

            //-----------------

            if (!System.DBNull.Value.Equals(Reader["METHODS_1031"]))
            {
                this.methods1031 = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["METHODS_1031"]));
            }

            if (!System.DBNull.Value.Equals(Reader["STATES_1031"]))
            {
                this.states1031 = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["STATES_1031"]));
            }

            //-----------------

            if (!System.DBNull.Value.Equals(Reader["METHODS_1033"]))
            {
                this.methods1033 = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["METHODS_1033"]));
            }

            if (!System.DBNull.Value.Equals(Reader["STATES_1033"]))
            {
                this.states1033 = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["STATES_1033"]));
            }

            //-----------------

            if (!System.DBNull.Value.Equals(Reader["METHODS_1034"]))
            {
                this.methods1034 = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["METHODS_1034"]));
            }

            if (!System.DBNull.Value.Equals(Reader["STATES_1034"]))
            {
                this.states1034 = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["STATES_1034"]));
            }

            //-----------------  

            if (!System.DBNull.Value.Equals(Reader["METHODS_1036"]))
            {
                this.methods1036 = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["METHODS_1036"]));
            }

            if (!System.DBNull.Value.Equals(Reader["STATES_1036"]))
            {
                this.states1036 = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["STATES_1036"]));
            }
        }

        //istanzia massivamente le proprietà dalla tabella dei comandi usata per creare quella unita dei comandi usata in BIGDevice durante BIGDevice.CalculateSendLists
        public BIGCommand(string UserLanguage, ref SqlDataReader Reader, string Address, string InstanceGUID, string Timing, string Value)
        {
            // Unlike the row-copying constructor, this one advances the reader itself with Read
            // and uses only the first row, so the caller should pass a reader that has not been
            // read yet; a reader already on a row would move on to the next one. Only the
            // localized texts come from the reader, so id, name, lastValue, kind and order keep
            // their defaults.
            userLanguage = UserLanguage;

            address = Address;

            instanceGUID = InstanceGUID;

            // Convert.ToInt32 gives 0 for a null Timing and throws FormatException for text that
            // is not an integer; the exception leaves the constructor.
            commandTiming = System.Convert.ToInt32(Timing);

            commandValue = Value;


            // With no rows every language variant stays "", so Methods and States return "" and
            // the lookups in LastState and CommandValue get an empty text.
            if (Reader.HasRows)
            {
                // HasRows stays true even after the rows have been consumed, in which case Read
                // returns false here and nothing is loaded.
                if (Reader.Read())
                {
                    //----------------- 

                    if (!System.DBNull.Value.Equals(Reader["METHODS"]))
                    {
                        this.methods1040 = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["METHODS"]));
                    }

                    if (!System.DBNull.Value.Equals(Reader["STATES"]))
                    {
                        this.states1040 = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["STATES"]));
                    }

                    //-----------------

                    if (!System.DBNull.Value.Equals(Reader["METHODS_1031"]))
                    {
                        this.methods1031 = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["METHODS_1031"]));
                    }

                    if (!System.DBNull.Value.Equals(Reader["STATES_1031"]))
                    {
                        this.states1031 = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["STATES_1031"]));
                    }

                    //-----------------

                    if (!System.DBNull.Value.Equals(Reader["METHODS_1033"]))
                    {
                        this.methods1033 = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["METHODS_1033"]));
                    }

                    if (!System.DBNull.Value.Equals(Reader["STATES_1033"]))
                    {
                        this.states1033 = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["STATES_1033"]));
                    }

                    //-----------------

                    if (!System.DBNull.Value.Equals(Reader["METHODS_1034"]))
                    {
                        this.methods1034 = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["METHODS_1034"]));
                    }

                    if (!System.DBNull.Value.Equals(Reader["STATES_1034"]))
                    {
                        this.states1034 = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["STATES_1034"]));
                    }

                    //-----------------  

                    if (!System.DBNull.Value.Equals(Reader["METHODS_1036"]))
                    {
                        this.methods1036 = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["METHODS_1036"]));
                    }

                    if (!System.DBNull.Value.Equals(Reader["STATES_1036"]))
                    {
                        this.states1036 = Static.Conversion.SQLToStr(System.Convert.ToString(Reader["STATES_1036"]));
                    }
                }
            }
        }
    }
}
