/*
 * Holds one device-kind row of DEVICE_KINDS: a name, a methods string and a states string for each
 * of five language suffixes, image ids and objects, data formats, value limits, a gateway kind and
 * a default click action. Reads and writes through Name, Methods and States pick one suffix by
 * matching _userLanguage. Methods and states are "|"-separated "name=value" strings that
 * MethodsCount and StatesCount parse lazily into lists. Method, State and the ByValue lookups read
 * those lists, so a count property must run first. SaveMethods and SaveStates write the lists back
 * into the strings. UpdatePreviousValues snapshots every stored field, so that
 * GetSaveChangesTraceNotes can report what changed, and SaveChanges uses that report to choose
 * between inserting, updating or skipping the write.
 */
using BIG.Static;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Runtime.InteropServices;
using Enum = BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// The COM attributes expose this record type to callers outside .NET, and the localized
    /// accessors depend on UserLanguage being set before use.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]		//Exclude all classmembers other than what is explicitly selected for exposure to COM
    [ComVisible(true)]								//For external access through COM

    public class BIGDeviceKindDB: BIGAbstractClassDB, IBIGDeviceKindDB
    {
        /// <summary>
        /// Each suffix has its own name text. Name selects one of them from _userLanguage, and the
        /// Name1040 to Name1036 properties reach each one directly.
        /// </summary>
        private string _name1031 = "";   //German
        private string _name1033 = "";   //English
        private string _name1034 = "";   //Spanish
        private string _name1036 = "";   //French
        private string _name1040 = "";   //Italian
        /// <summary>
        /// Per-language states text in "name=value|name=value" form, where an entry may also be a
        /// bare name. StatesCount parses the selected one into _statesList.
        /// </summary>
        private string _states1031 = "";   //German
        private string _states1033 = "";   //English
        private string _states1034 = "";   //Spanish
        private string _states1036 = "";   //French
        private string _states1040 = "";   //Italian
        /// <summary>
        /// Per-language methods text in the same "|"-separated form. MethodsCount parses the
        /// selected one into _methodsList.
        /// </summary>
        private string _methods1031 = "";   //German
        private string _methods1033 = "";	//English
        private string _methods1034 = "";   //Spanish
        private string _methods1036 = "";   //French
        private string _methods1040 = "";   //Italian
        /// <summary>
        /// The _previous_ fields are snapshots written by UpdatePreviousValues.
        /// GetSaveChangesTraceNotes compares them with the live fields to find changes.
        /// </summary>
        private string _previous_name1031 = "";
        private string _previous_name1033 = "";
        private string _previous_name1034 = "";
        private string _previous_name1036 = "";
        private string _previous_name1040 = "";
        private string _previous_methods1031 = "";
        private string _previous_methods1033 = "";
        private string _previous_methods1034 = "";
        private string _previous_methods1036 = "";
        private string _previous_methods1040 = "";
        private string _previous_states1040 = "";
        private string _previous_states1031 = "";
        private string _previous_states1033 = "";
        private string _previous_states1034 = "";
        private string _previous_states1036 = "";
        private string _gatewayDataFormat = "";
        private string _previous_gatewayDataFormat= "";
        private bool _isDefault = false;
        private bool _previous_isDefault = false;
        private bool _displayed = false;
        private bool _previous_displayed = false;
        /// <summary>
        /// Image ids are stored in the table. The BIGImageDB objects beside them are only held in
        /// memory, assigned from outside, and read by the Picture properties.
        /// </summary>
        private int _idImageOn = 0;
        private int _previous_idImageOn = 0;
        private BIGImageDB _imageOn = null;
        private int _idImageOff = 0;
        private int _previous_idImageOff = 0;
        private BIGImageDB _imageOff = null;
        private int _idImageRunning = 0;
        private int _previous_idImageRunning = 0;
        private BIGImageDB _imageRunning = null;
        /// <summary>
        /// A "|"-separated list of image ids that lines up by position with the parsed states, for
        /// example "12|-1" for two states. It is shared by all languages.
        /// </summary>
        private string _idImageStates = "";
        private string _previous_idImageStates = "";
        private string _defaultClickAction = "#NOACTIONS";			//DefaultClickAction is the name of the method of first position, possile values: #POPUP, #NOACTION
        private string _previous_defaultClickAction = "#NOACTIONS";
        private string _hiLevelDataFormat = "";
        private string _previous_hiLevelDataFormat= "";
        private string _defaultValue = "";
        private string _previous_defaultValue = "";
        private string _minValue = "";
        private string _previous_minValue = "";
        private string _maxValue = "";		
        private string _previous_maxValue = "";
        /// <summary>
        /// Matched by case-insensitive substring, so "en-US" selects the 1033 fields. An unmatched
        /// value makes the localized setters store nothing, and the getters fall back.
        /// </summary>
        private string _userLanguage = "";
        /// <summary>
        /// Written to SQL as its integer value, both on insert and on update.
        /// </summary>
        private Enum.GatewayKind _gatewayKind = Enum.GatewayKind.UNKNOWN;
        private Enum.GatewayKind _previous_gatewayKind = Enum.GatewayKind.UNKNOWN;
        /// <summary>
        /// Kept in memory only. Neither query writes it, and an insert always stores a fixed '0' in
        /// SYSTEM_DEFINED.
        /// </summary>
        private bool _systemDefined = false;

        /// <summary>
        /// A cache that StatesCount builds on demand. An empty list is read as "not parsed yet", so
        /// a kind with no states is parsed again on every count.
        /// </summary>
        List<BIGStateDeviceKind> _statesList = new List<BIGStateDeviceKind>();
        /// <summary>
        /// A cache that MethodsCount builds on demand, with the same empty-means-unparsed rule as
        /// _statesList.
        /// </summary>
        List<BIGMethodDeviceKind> _methodsList = new List<BIGMethodDeviceKind>();

        /// <summary>
        /// Orders kinds by the current-language Name, so the sort order changes with UserLanguage.
        /// A null or any other type fails the pattern test and throws ArgumentException.
        /// </summary>
        public override int CompareTo(object obj)
        {
            if (obj is BIGDeviceKindDB bigDeviceKindDB)
            {
                return this.Name.CompareTo(bigDeviceKindDB.Name);
            }
            throw new ArgumentException("Object is not a BIGDeviceKindDB");
      }

        /// <summary>
        /// An empty device kind with no connection, for callers that fill it with GetDeviceKindByID.
        /// </summary>
        public BIGDeviceKindDB() : base()
        {
        }

        /// <summary>
        /// Sets the language as passed, without the DelphiValueToString conversion that the
        /// UserLanguage setter applies.
        /// </summary>
        [Obsolete("This constructor is obsolete, suggested use of (Logger, BIGQuery, CurrentUserLanguage)")]
        public BIGDeviceKindDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, string CurrentUserLanguage, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
            _userLanguage = CurrentUserLanguage;
        }

        /// <summary>
        /// Stores the language as passed. Logger and query handling belong to the base constructor.
        /// </summary>
        public BIGDeviceKindDB(BIG.Shared.Classes.Logger Logger, BIGQuery BIGQuery, string CurrentUserLanguage) : base(Logger, BIGQuery)
        {
            _userLanguage = CurrentUserLanguage;
        }

        /// <summary>
        /// Set this before using Name, Methods or States. A value such as "it-IT" selects the 1040
        /// fields.
        /// </summary>
        public string UserLanguage
        {
            get => _userLanguage;
            set => _userLanguage = Conversion.DelphiValueToString(value);
        }

        /// <summary>
        /// The getter tests "it", "en", "es", "fr" and "de" in that order against the lowercased
        /// language. The first match wins, so a value containing "it" always selects 1040. The
        /// setter writes only the matched field, and a language with no match drops the value.
        /// </summary>
        public string Name
        {
            get
            {
                string retVal = "";
                if (_userLanguage.ToLower().Contains("it")) { retVal = _name1040; }
                else if (_userLanguage.ToLower().Contains("en")) { retVal = _name1033; }
                else if (_userLanguage.ToLower().Contains("es")) { retVal = _name1034; }
                else if (_userLanguage.ToLower().Contains("fr")) { retVal = _name1036; }
                else if (_userLanguage.ToLower().Contains("de")) { retVal = _name1031; }

                // When the selected text is empty, fall back through 1040, 1033, 1034, 1036 and
                // 1031 in turn. For example, language "fr" with an empty _name1036 and _name1040
                // "Lampada" returns "Lampada". The result is "" only if every field is empty.
                if (retVal == "") { retVal = _name1040; }
                if (retVal == "") { retVal = _name1033; }
                if (retVal == "") { retVal = _name1034; }
                if (retVal == "") { retVal = _name1036; }
                if (retVal == "") { retVal = _name1031; }

                return retVal;
            }
            set
            {
                if (_userLanguage.ToLower().Contains("it")) { _name1040 = Conversion.DelphiValueToString(value); }
                else if (_userLanguage.ToLower().Contains("en")) { _name1033 = Conversion.DelphiValueToString(value); }
                else if (_userLanguage.ToLower().Contains("es")) { _name1034 = Conversion.DelphiValueToString(value); }
                else if (_userLanguage.ToLower().Contains("fr")) { _name1036 = Conversion.DelphiValueToString(value); }
                else if (_userLanguage.ToLower().Contains("de")) { _name1031 = Conversion.DelphiValueToString(value); }
            }
        }

        /// <summary>
        /// Uses the same language selection and fallback chain as Name. For example, language "es"
        /// with an empty _methods1034 and a filled _methods1040 returns the 1040 text.
        /// </summary>
        public string Methods
        {
            get
            {
                string retVal = "";
                if (_userLanguage.ToLower().Contains("it")) { retVal = _methods1040; }
                else if (_userLanguage.ToLower().Contains("en")) { retVal = _methods1033; }
                else if (_userLanguage.ToLower().Contains("es")) { retVal = _methods1034; }
                else if (_userLanguage.ToLower().Contains("fr")) { retVal = _methods1036; }
                else if (_userLanguage.ToLower().Contains("de")) { retVal = _methods1031; }

                if (retVal == "") { retVal = _methods1040; }
                if (retVal == "") { retVal = _methods1033; }
                if (retVal == "") { retVal = _methods1034; }
                if (retVal == "") { retVal = _methods1036; }
                if (retVal == "") { retVal = _methods1031; }

                return retVal;
            }
            set
            {
                if (_userLanguage.ToLower().Contains("it")) { _methods1040 = Conversion.DelphiValueToString(value); }
                else if (_userLanguage.ToLower().Contains("en")) { _methods1033 = Conversion.DelphiValueToString(value); }
                else if (_userLanguage.ToLower().Contains("es")) { _methods1034 = Conversion.DelphiValueToString(value); }
                else if (_userLanguage.ToLower().Contains("fr")) { _methods1036 = Conversion.DelphiValueToString(value); }
                else if (_userLanguage.ToLower().Contains("de")) { _methods1031 = Conversion.DelphiValueToString(value); }
            }
        }

        /// <summary>
        /// Removes the first method and the first state whose value matches exactly, with case and
        /// spaces counted, unlike MethodByValue. Only the lists change. The strings are rewritten
        /// only by SaveMethods or SaveStates. The method returns true even when nothing matched.
        /// </summary>
        public bool DeleteStateAndMethodByValue(string Value)
        {
            bool retVal = true;
            try
            {
                var idx = _methodsList.FindIndex(m => m.MethodValue == Value);
                if (idx >= 0) { _methodsList.RemoveAt(idx); }
                idx = _statesList.FindIndex(s => s.StateValue == Value);
                if (idx >= 0) { _statesList.RemoveAt(idx); }
            }
            catch (Exception ex)
            {
                bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, $"DeleteStateAndMethodByValue {ex.Message}");
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Reads only the cached list, so call MethodsCount first. An index past the end gives
        /// null, and a negative index throws from the list indexer.
        /// </summary>
        public BIGMethodDeviceKind Method(int Index)
        {
            if (_methodsList.Count > Index)
            {
                return _methodsList[Index];
            }
            return null;
        }

        /// <summary>
        /// Compares after trimming and upper-casing both sides, so " on " finds "ON". It returns
        /// null when nothing matches, and a null Value throws inside the predicate.
        /// </summary>
        public BIGMethodDeviceKind MethodByValue(string Value)
        {
            return _methodsList.Find(sdk => sdk.MethodValue.ToUpper().Trim() == Value.ToUpper().Trim());
        }

        /// <summary>
        /// Parses Methods only while the list is empty, so later changes to the Methods text are
        /// not seen until the list is emptied. For example, "On=1|Off=0|Toggle" gives ("On","1"),
        /// ("Off","0") and ("Toggle",""). "A=B=C" keeps name "A" and value "B" and drops "C". A
        /// parse exception is logged and the partial list stays.
        /// </summary>
        public int MethodsCount
        {
            get
            {
                if (_methodsList.Count == 0)
                {
                    try
                    {
                        _methodsList.Clear();
                        var stringList = Methods.Split('|');
                        // Splitting "" yields one empty element. This check returns 0 so that no
                        // blank method is added.
                        if(stringList.Length==1 && stringList[0] == "") { return 0; }
                        for (var count = 0; count < stringList.Length; count++)
                        {
                            if(stringList[count].Contains("="))
                                _methodsList.Add(new BIGMethodDeviceKind(stringList[count].Split('=')[0], stringList[count].Split('=')[1]));
                            else
                                _methodsList.Add(new BIGMethodDeviceKind(stringList[count], ""));
                        }
                    }
                    catch (Exception)
                    {
                        bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "EXCEPTION ");
                    }
                }
                return _methodsList.Count;
            }
        }

        /// <summary>
        /// Rebuilds the methods text from the list, writing "name=value" or a bare name when the
        /// value is empty. For example, ("On","1") and ("Toggle","") become "On=1|Toggle". The text
        /// goes through the Methods setter, so only the current language's field changes. Any
        /// exception, including one from SaveChanges, is swallowed without logging.
        /// </summary>
        public void SaveMethods()
        {
            try
            {
                string methodsToSave = "";
                for (int i = 0; i < _methodsList.Count; i++)
                {
                    if(_methodsList[i].MethodValue != "")
                        methodsToSave+= _methodsList[i].MethodName + "=" + _methodsList[i].MethodValue + "|";
                    else
                        methodsToSave += _methodsList[i].MethodName + "|";
                }
                // Drops the trailing "|". An empty list leaves "", which clears the methods for
                // this language.
                if (methodsToSave.Length > 0)
                    methodsToSave = methodsToSave.Substring(0, methodsToSave.Length - 1);

                Methods = methodsToSave;                
                SaveChanges("test");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Numbers the new state one past the last entry's value, when that value is an integer.
        /// For example, a last value "7" gives "8". The last entry is checked, not the largest, and
        /// otherwise the value is "NEW". The state gets image id -1 and is appended, so SaveStates
        /// must run to persist it.
        /// </summary>
        public BIGStateDeviceKind GetNewState()
        {
            BIGStateDeviceKind newState = null;
            int stateID = 0;
            if (_statesList != null && _statesList.Count>0 && int.TryParse(_statesList[_statesList.Count - 1].StateValue, out stateID)) {
                newState = new BIGStateDeviceKind("NEW", (stateID + 1).ToString(), -1);
            }
            else
            {
                newState = new BIGStateDeviceKind("NEW", "NEW", -1);
            }
            _statesList.Add(newState);
            return newState;
        }

        /// <summary>
        /// Numbers the new method in the same way as GetNewState: the last entry's integer value
        /// plus one, or "NEW". The method is appended to the list and is saved only by SaveMethods.
        /// </summary>
        public BIGMethodDeviceKind GetNewMethod()
        {
            BIGMethodDeviceKind newMethod = null;
            int methodID = 0;
            if (_methodsList != null && _methodsList.Count > 0 && int.TryParse(_methodsList[_methodsList.Count - 1].MethodValue, out methodID)) {
                newMethod = new BIGMethodDeviceKind("NEW", (methodID + 1).ToString());
            }
            else
            {
                newMethod = new BIGMethodDeviceKind("NEW", "NEW");
            }
            _methodsList.Add(newMethod);
            return newMethod;
        }

        /// <summary>
        /// Uses the same trimmed, case-insensitive matching as MethodByValue and returns null when
        /// no state matches.
        /// </summary>
        public BIGStateDeviceKind StateByValue(string Value)
        {
            return _statesList.Find(sdk => sdk.StateValue.ToUpper().Trim() == Value.ToUpper().Trim());
        }

        /// <summary>
        /// Reads only the cached list, so StatesCount must have run. An index past the end gives
        /// null.
        /// </summary>
        public BIGStateDeviceKind State(int Index)
        {
            if (_statesList.Count > Index)
            {
                return _statesList[Index];
            }
            return null;
        }

        /// <summary>
        /// Parses States together with _idImageStates, matching them by position. For example,
        /// "Off=0|On=1" with "12|" gives (Off,0,12) and (On,1,-1), because an empty id becomes -1.
        /// A bare-name entry always gets -1. A non-numeric id throws in Convert.ToInt32, which is
        /// logged and leaves the list partial.
        /// </summary>
        public int StatesCount
        {
            get
            {
                if (_statesList.Count == 0)
                {
                    try
                    {
                        _statesList.Clear();
                        var stringList = States.Split('|');
                        if (stringList.Length == 1 && stringList[0] == "") { return 0; }
                        var stringListImg = _idImageStates.Split('|');
                        // If the image list has a different number of entries, none can be trusted
                        // by position, so every state gets -1.
                        if (stringListImg.Length != stringList.Length)
                        {
                            stringListImg = new string[stringList.Length];
                            for(int i=0; i<stringList.Length; i++)
                            {
                                stringListImg[i] = "-1";
                            }
                        }
                        for (var count = 0; count < stringList.Length; count++)
                        {
                            if (stringList[count].Contains("="))
                                _statesList.Add(new BIGStateDeviceKind(stringList[count].Split('=')[0], stringList[count].Split('=')[1], stringListImg[count] == "" ? -1 : Convert.ToInt32(stringListImg[count])));
                            else
                                _statesList.Add(new BIGStateDeviceKind(stringList[count], "", -1));
                        }
                    }
                    catch (Exception)
                    {
                        bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "EXCEPTION ");
                    }
                }
                return _statesList.Count;
            }
        }

        /// <summary>
        /// Builds the states text and the image-id text side by side. Every entry adds an id, bare
        /// names included, so the positions stay aligned for StatesCount. States is written through
        /// the language setter, while IDImageStates is written directly, because it is shared by
        /// all languages. Exceptions are swallowed.
        /// </summary>
        public void SaveStates()
        {
            try
            {
                string statesToSave = "";
                string stateImgToSave = "";
                for (int i = 0; i < _statesList.Count; i++)
                {
                    if (_statesList[i].StateValue != "")
                        statesToSave += _statesList[i].StateName + "=" + _statesList[i].StateValue + "|";
                    else
                        statesToSave += _statesList[i].StateName + "|";
                    stateImgToSave += _statesList[i].IdStateImage.ToString() + "|";
                }
                // Both strings grow by one entry per state, so checking one length is enough to
                // trim both.
                if (statesToSave.Length > 0)
                {
                    statesToSave = statesToSave.Substring(0, statesToSave.Length - 1);
                    stateImgToSave = stateImgToSave.Substring(0, stateImgToSave.Length - 1);
                }
                States = statesToSave;
                IDImageStates = stateImgToSave;
                SaveChanges("test");
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Checks a proposed methods text (when methods is true) or states text against the
        /// current-language one. When values may not change, the entry count must match and each
        /// value after "=" must stay the same. Bare entries must be identical, but names may
        /// change: old "On=1|Off=0" and new "Acceso=1|Spento=0" pass.
        /// </summary>
        public bool CheckNewMethodsString(bool methods, string newMethods, bool AllowChangeValues, out string Error)
        {
            bool retVal = true;
            Error = "";
            try
            {
                string[] oldMethodsList;
                if (methods)
                    oldMethodsList = Methods.Split('|');
                else
                    oldMethodsList = States.Split('|');
                string[] newMethodsList = newMethods.Split('|');
                // A count mismatch sets Error to "DIFF_LENGTH" but leaves the result true, so
                // callers must check Error as well.
                if (!AllowChangeValues) {
                    if (newMethodsList.Length == oldMethodsList.Length) {
                        for (int i = 0; i < oldMethodsList.Length; i++)
                        {
                            if (oldMethodsList[i].Contains("="))
                                retVal &= (newMethodsList[i].Contains("=") && oldMethodsList[i].Split('=')[1] == newMethodsList[i].Split('=')[1]);
                            else
                                retVal &= (oldMethodsList[i] == newMethodsList[i]);
                        }
                        if (!retVal)
                        {
                            Error = "DIFF_VALUES";
                        }
                    }
                    else {
                        Error = "DIFF_LENGTH";
                    }
                }
                else
                {
                    // When values may change, each entry only needs to have no "=" or exactly one.
                    // "a=b=c" fails with "DIFF_VALUES", while "a" and "a=b" pass.
                    for (int i = 0; i < newMethodsList.Length; i++)
                    {
                        retVal &=
                            (!newMethodsList[i].Contains("=")) || 
                            (newMethodsList[i].Contains("=") & newMethodsList[i].Split('=').Length==2);
                    }
                    if (!retVal)
                    {
                        Error = "DIFF_VALUES";
                    }
                }
            }
            catch (Exception)
            {
            }
            // An exception, such as a null newMethods, is swallowed, and the result is returned as
            // it stood with Error unchanged.
            return retVal;
        }

        /// <summary>
        /// Puts each method entry on its own CRLF line, for display in a text box.
        /// </summary>
        public string Methods_NewLine
        {
            get => Methods.Replace("|", "\r\n");
        }

        /// <summary>
        /// Uses the same language selection and 1040-first fallback as Name and Methods, applied to
        /// the states fields.
        /// </summary>
        public string States
        {
            get
            {
                string retVal = "";
                if (_userLanguage.ToLower().Contains("it")) { retVal = _states1040; }
                else if (_userLanguage.ToLower().Contains("en")) { retVal = _states1033; }
                else if (_userLanguage.ToLower().Contains("es")) { retVal = _states1034; }
                else if (_userLanguage.ToLower().Contains("fr")) { retVal = _states1036; }
                else if (_userLanguage.ToLower().Contains("de")) { retVal = _states1031; }

                if (retVal == "") { retVal = _states1040; }
                if (retVal == "") { retVal = _states1033; }
                if (retVal == "") { retVal = _states1034; }
                if (retVal == "") { retVal = _states1036; }
                if (retVal == "") { retVal = _states1031; }

                return retVal;
            }
            set
            {
                if (_userLanguage.ToLower().Contains("it")) { _states1040 = Conversion.DelphiValueToString(value); }
                else if (_userLanguage.ToLower().Contains("en")) { _states1033 = Conversion.DelphiValueToString(value); }
                else if (_userLanguage.ToLower().Contains("es")) { _states1034 = Conversion.DelphiValueToString(value); }
                else if (_userLanguage.ToLower().Contains("fr")) { _states1036 = Conversion.DelphiValueToString(value); }
                else if (_userLanguage.ToLower().Contains("de")) { _states1031 = Conversion.DelphiValueToString(value); }
            }
        }

        public string States_NewLine {
            get => States.Replace("|", "\r\n");
        }

        /// <summary>
        /// These properties read and write one language field directly, whatever UserLanguage is,
        /// and apply the same string conversion as the localized setters.
        /// </summary>
        public string Name1040 { get => _name1040;  set => _name1040 = Conversion.DelphiValueToString(value); }
        public string Name1031 { get => _name1031;  set => _name1031 = Conversion.DelphiValueToString(value); }
        public string Name1033 { get => _name1033;  set => _name1033 = Conversion.DelphiValueToString(value); }
        public string Name1034 { get => _name1034;  set => _name1034 = Conversion.DelphiValueToString(value); }
        public string Name1036 { get => _name1036;  set => _name1036 = Conversion.DelphiValueToString(value); }

        public string States1040 { get => _states1040; set => _states1040 = Conversion.DelphiValueToString(value); }
        public string States1031 { get => _states1031; set => _states1031 = Conversion.DelphiValueToString(value); }
        public string States1033 { get => _states1033; set => _states1033 = Conversion.DelphiValueToString(value); }
        public string States1034 { get => _states1034; set => _states1034 = Conversion.DelphiValueToString(value); }
        public string States1036 { get => _states1036; set => _states1036 = Conversion.DelphiValueToString(value); }

        public string Methods1040 { get => _methods1040; set => _methods1040 = Conversion.DelphiValueToString(value); }
        public string Methods1031 { get => _methods1031; set => _methods1031 = Conversion.DelphiValueToString(value); }
        public string Methods1033 { get => _methods1033; set => _methods1033 = Conversion.DelphiValueToString(value); }
        public string Methods1034 { get => _methods1034; set => _methods1034 = Conversion.DelphiValueToString(value); }
        public string Methods1036 { get => _methods1036; set => _methods1036 = Conversion.DelphiValueToString(value); }

        public string GatewayDataFormat { get => _gatewayDataFormat;  set => _gatewayDataFormat = Conversion.DelphiValueToString(value); }
        public bool IsDefault { get => _isDefault; set => _isDefault = value; }
        public bool Displayed { get => _displayed; set => _displayed = value; }
        public int IDImageOn { get => _idImageOn; set => _idImageOn = value; }
        /// <summary>
        /// This property reads and writes the "running" image id under another name.
        /// </summary>
        public int IDImagePressed { get => _idImageRunning; set => _idImageRunning = value; }
        /// <summary>
        /// Stored without DelphiValueToString, unlike the other string setters. Its format must
        /// stay aligned with the parsed states.
        /// </summary>
        public string IDImageStates { get => _idImageStates; set => _idImageStates = value; }

        public int IDImageOff { get => _idImageOff; set => _idImageOff = value; }
        /// <summary>
        /// The image objects are not saved. Only the IDImage ids reach the table.
        /// </summary>
        public BIGImageDB ImageOn { get => _imageOn; set => _imageOn = value; }
        public BIGImageDB ImageRunning { get => _imageRunning; set => _imageRunning = value; }
        public BIGImageDB ImageOff { get => _imageOff; set => _imageOff = value; }

        /// <summary>
        /// Returns null until an image object has been assigned.
        /// </summary>
        public Image PictureOn
        {
            get {
                if (_imageOn != null)
                    return _imageOn.Image;
                else
                    return null;
            }
        }
        public Image PictureRunning
        {
            get {
                if (_imageRunning != null)
                    return _imageRunning.Image;
                else
                    return null;
            }
        }
        public Image PictureOff
        {
            get {
                if (_imageOff != null)
                    return _imageOff.Image;
                else
                    return null;
            }
        }

        /// <summary>
        /// The stored action is the method name from the 1040 list. The value is looked up by
        /// position in the current language's Methods, and that position is read from _methods1040.
        /// For example, with Methods "On=1|Off=0", _methods1040 "Acceso=1|Spento=0" and value
        /// "Off", position 1 is chosen and "Spento" is stored. The languages must list methods in
        /// the same order. If the 1040 list has no method at that position, the value is stored
        /// unchanged.
        /// </summary>
        public string DefaultClickAction
        {
            get => _defaultClickAction;
            set
            {
                // Matching is by substring, so the first entry that contains the text wins. For
                // example, the value "On" against "Lights On=2|On=1" picks position 0.
                string methods = Methods;
                if (methods.Contains(Conversion.DelphiValueToString(value)))
                {
                    string[] methodsArray = methods.Split('|');
                    int methodI = -1;
                    for (int i = 0; i <= methodsArray.GetUpperBound(0); i++)
                    {
                        if (methodsArray[i].Contains(Conversion.DelphiValueToString(value)))
                        {
                            methodI = i;
                            break;
                        }
                    }
                    if (methodI > -1)
                    {
                        methodsArray = _methods1040.Split('|');
                        // If the 1040 list is shorter or empty at that position, the value is kept
                        // as given.
                        _defaultClickAction = methodI <= methodsArray.GetUpperBound(0) && methodsArray[methodI].Length > 0 ? methodsArray[methodI].Split('=')[0] : Conversion.DelphiValueToString(value);
                    }
                    else
                    {
                        _defaultClickAction = Conversion.DelphiValueToString(value);
                    }
                }
                // _defaultClickAction calcolato sulla base dei Methods (dal Main Language)
                else
                {
                    // Values that are not in the current-language methods, such as "#POPUP", are
                    // stored unchanged.
                    _defaultClickAction = Conversion.DelphiValueToString(value);
                }
            }
        }

        /// <summary>
        /// Reverses the DefaultClickAction setter. It finds the first _methods1040 entry containing
        /// the stored action and returns the name at the same position in the current Methods. For
        /// example, "Spento" with _methods1040 "Acceso=1|Spento=0" and Methods "On=1|Off=0" gives
        /// "Off". Other stored values are returned as they are.
        /// </summary>
        public string DefaultClickAction_Language
        {
            get
            {
                string newDCAlanguage = _defaultClickAction;
                if (_methods1040.Contains(_defaultClickAction))
                {
                    string[] methods1040Array = _methods1040.Split('|');
                    int methodI = -1;
                    for (int i = 0; i <= methods1040Array.GetUpperBound(0); i++)
                    {
                        if (methods1040Array[i].Contains(_defaultClickAction))
                        {
                            methodI = i;
                            break;
                        }
                    }
                    if (methodI > -1)
                    {
                        methods1040Array = Methods.Split('|');
                        // If the current-language list has fewer entries, the stored 1040 name is
                        // returned instead.
                        if (methodI <= methods1040Array.GetUpperBound(0))
                        {
                            newDCAlanguage = methods1040Array[methodI].Split('=')[0];
                        }
                    }
                }
                else if (newDCAlanguage == "#NOACTION")
                {
                    // Only a language containing "it" gets a translated label here. Every other
                    // language gets the English text.
                    newDCAlanguage = "No action";
                    if (_userLanguage.ToLower().Contains("it")) { newDCAlanguage = "Nessuna azione"; }
                }
                else if (newDCAlanguage == "#POPUP")
                {
                    newDCAlanguage = "Popup";
                }
                return newDCAlanguage;
            }
        }

        /// <summary>
        /// The data-format and limit strings are kept as text and sent to SQL as parameters, with
        /// no parsing here.
        /// </summary>
        public string HiLevellDataFormat { get => _hiLevelDataFormat; set => _hiLevelDataFormat = Conversion.DelphiValueToString(value); }
        public string DefaultValue { get => _defaultValue; set => _defaultValue = Conversion.DelphiValueToString(value); }
        public string MinValue { get => _minValue; set => _minValue = Conversion.DelphiValueToString(value); }
        public string MaxValue { get => _maxValue; set => _maxValue = Conversion.DelphiValueToString(value); }
        public Enum.GatewayKind GatewayKind { get => _gatewayKind; set => _gatewayKind = value; }
        public bool SystemDefined { get => _systemDefined; set => _systemDefined = value; }

        /// <summary>
        /// Follows the current language, so a list showing these objects changes labels with
        /// UserLanguage.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Snapshots every field that the queries write. SaveChanges runs this after a successful
        /// write. If fields are filled without calling it, every filled field counts as changed,
        /// and the next SaveChanges issues an UPDATE.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            _previous_name1040 = _name1040;
            _previous_methods1040 = _methods1040;
            _previous_states1040 = _states1040;
            _previous_gatewayDataFormat = _gatewayDataFormat;
            _previous_isDefault = _isDefault;
            _previous_displayed = _displayed;
            _previous_idImageOn = _idImageOn;
            _previous_idImageRunning = _idImageRunning;
            _previous_idImageStates = _idImageStates;
            _previous_idImageOff = _idImageOff;
            _previous_defaultClickAction = _defaultClickAction;
            _previous_name1031 = _name1031;
            _previous_methods1031 = _methods1031;
            _previous_states1031 = _states1031;
            _previous_name1033 = _name1033;
            _previous_methods1033 = _methods1033;
            _previous_states1033 = _states1033;
            _previous_name1034 = _name1034;
            _previous_methods1034 = _methods1034;
            _previous_states1034 = _states1034;
            _previous_name1036 = _name1036;
            _previous_methods1036 = _methods1036;
            _previous_states1036 = _states1036;
            _previous_hiLevelDataFormat = _hiLevelDataFormat;
            _previous_defaultValue = _defaultValue;
            _previous_minValue = _minValue;
            _previous_maxValue = _maxValue;
            _previous_gatewayKind = _gatewayKind;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Adds one labelled entry for each persisted field that differs from its snapshot, or for
        /// every field when bTraceAll is true. SaveChanges writes an UPDATE only when this result
        /// is non-empty. SystemDefined is not compared.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string retVal = "";

            try
            {
                if (bTraceAll || (_previous_name1040 != _name1040)) { AddDifferenceToTraceNote("NAME", _previous_name1040, _name1040, ref retVal); }
                if (bTraceAll || (_previous_methods1040 != _methods1040)) { AddDifferenceToTraceNote("METHODS", _previous_methods1040, _methods1040, ref retVal); }
                if (bTraceAll || (_previous_states1040 != _states1040)) { AddDifferenceToTraceNote("STATES", _previous_states1040, _states1040, ref retVal); }
                if (bTraceAll || (_previous_gatewayDataFormat != _gatewayDataFormat)) { AddDifferenceToTraceNote("GATEWAYDATAFORMAT", _previous_gatewayDataFormat, _gatewayDataFormat, ref retVal); }
                if (bTraceAll || (_previous_isDefault != _isDefault)) { AddDifferenceToTraceNote("IS_DEFAULT", _previous_isDefault, _isDefault, ref retVal); }
                if (bTraceAll || (_previous_displayed != _displayed)) { AddDifferenceToTraceNote("DISPLAEYD", _previous_displayed, _displayed, ref retVal); }
                if (bTraceAll || (_previous_idImageOn != _idImageOn)) { AddDifferenceToTraceNote("ID_IMAGEON", _previous_idImageOn, _idImageOn, ref retVal); }
                if (bTraceAll || (_previous_idImageRunning != _idImageRunning)) { AddDifferenceToTraceNote("ID_IMAGERUNNING", _previous_idImageRunning, _idImageRunning, ref retVal); }
                if (bTraceAll || (_previous_idImageStates != _idImageStates)) { AddDifferenceToTraceNote("ID_IMAGESTATES", _previous_idImageStates, _idImageStates, ref retVal); }
                if (bTraceAll || (_previous_idImageOff != _idImageOff)) { AddDifferenceToTraceNote("ID_IMAGEOFF", _previous_idImageOff, _idImageOff, ref retVal); }
                if (bTraceAll || (_previous_defaultClickAction != _defaultClickAction)) { AddDifferenceToTraceNote("DEFAULTCLICKACTION", _previous_defaultClickAction, _defaultClickAction, ref retVal); }

                if (bTraceAll || (_previous_name1031 != _name1031)) { AddDifferenceToTraceNote("NAME_1031", _previous_name1031, _name1031, ref retVal); }
                if (bTraceAll || (_previous_methods1031 != _methods1031)) { AddDifferenceToTraceNote("METHODS_1031", _previous_methods1031, _methods1031, ref retVal); }
                if (bTraceAll || (_previous_states1031 != _states1031)) { AddDifferenceToTraceNote("STATES_1031", _previous_states1031, _states1031, ref retVal); }

                if (bTraceAll || (_previous_name1033 != _name1033)) { AddDifferenceToTraceNote("NAME_1033", _previous_name1033, _name1033, ref retVal); }
                if (bTraceAll || (_previous_methods1033 != _methods1033)) { AddDifferenceToTraceNote("METHODS_1033", _previous_methods1033, _methods1033, ref retVal); }
                if (bTraceAll || (_previous_states1033 != _states1033)) { AddDifferenceToTraceNote("STATES_1033", _previous_states1033, _states1033, ref retVal); }

                if (bTraceAll || (_previous_name1034 != _name1034)) { AddDifferenceToTraceNote("NAME1034", _previous_name1034, _name1034, ref retVal); }
                if (bTraceAll || (_previous_methods1034 != _methods1034)) { AddDifferenceToTraceNote("METHODS_1034", _previous_methods1034, _methods1034, ref retVal); }
                if (bTraceAll || (_previous_states1034 != _states1034)) { AddDifferenceToTraceNote("STATES_1034", _previous_states1034, _states1034, ref retVal); }

                if (bTraceAll || (_previous_name1036 != _name1036)) { AddDifferenceToTraceNote("NAME_1036", _previous_name1036, _name1036, ref retVal); }
                if (bTraceAll || (_previous_methods1036 != _methods1036)) { AddDifferenceToTraceNote("METHODS_1036", _previous_methods1036, _methods1036, ref retVal); }
                if (bTraceAll || (_previous_states1036 != _states1036)) { AddDifferenceToTraceNote("STATES_1036", _previous_states1036, _states1036, ref retVal); }

                if (bTraceAll || (_previous_hiLevelDataFormat != _hiLevelDataFormat)) { AddDifferenceToTraceNote("HILEVELDATAFORMAT", _previous_hiLevelDataFormat, _hiLevelDataFormat, ref retVal); }

                if (bTraceAll || (_previous_defaultValue != _defaultValue)) { AddDifferenceToTraceNote("DEFAULTVALUE", _previous_defaultValue, _defaultValue, ref retVal); }
                if (bTraceAll || (_previous_minValue != _minValue)) { AddDifferenceToTraceNote("MINVALUE", _previous_minValue, _minValue, ref retVal); }
                if (bTraceAll || (_previous_maxValue != _maxValue)) { AddDifferenceToTraceNote("MAXVALUE", _previous_maxValue, _maxValue, ref retVal); }

                if (bTraceAll || (_previous_gatewayKind != _gatewayKind)) { AddDifferenceToTraceNote("GATEWAY_KIND", _previous_gatewayKind, _gatewayKind, ref retVal); }
            }
            catch (Exception ex)
            {
                bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Sets the classification used by the base class trace. fj receives the same text as the
        /// table name in the queries.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = Enum.BlackBox.Area.DEVICE;
            traceSection = Enum.BlackBox.Section.TABLE;
            traceCategory = Enum.BlackBox.Category.UNKNOWN;
            traceSubCategory = Enum.BlackBox.SubCategory.UNKNOWN;
            fj = "DEVICE_KINDS";
        }

        /// <summary>
        /// Joins the 1040 and 1033 names with "|". Either part may be empty.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return _name1040 + '|' + _name1033;
        }

        /// <summary>
        /// Opens its own connection for each call. Strings go in as parameters, while booleans,
        /// image ids and the gateway kind are put into the SQL text. For example, true becomes
        /// 'True'. Returns false and sets ExceptionMessage on any exception, and then the snapshot
        /// is not refreshed.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool retVal = false;
            SqlConnection cnx = new SqlConnection();
            ExceptionMessage = "";
            try
            {

                cnx.ConnectionString = this.connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cnx;
                cmd.CommandType = CommandType.Text;
                cnx.Open();

                // A null field becomes "", so that every named parameter carries a value.
                cmd.Parameters.AddWithValue("@idImageStates", (object)_idImageStates ?? "");
                cmd.Parameters.AddWithValue("@defaultClickAction", (object)_defaultClickAction ?? "");
                cmd.Parameters.AddWithValue("@username", (object)CurrentUsernameEdit ?? "");
                cmd.Parameters.AddWithValue("@name1040", (object)_name1040 ?? "");
                cmd.Parameters.AddWithValue("@methods1040", (object)_methods1040 ?? "");
                cmd.Parameters.AddWithValue("@states1040", (object)_states1040 ?? "");
                cmd.Parameters.AddWithValue("@gatewayDataFormat", (object)_gatewayDataFormat ?? "");
                cmd.Parameters.AddWithValue("@name1031", (object)_name1031 ?? "");
                cmd.Parameters.AddWithValue("@methods1031", (object)_methods1031 ?? "");
                cmd.Parameters.AddWithValue("@states1031", (object)_states1031 ?? "");
                cmd.Parameters.AddWithValue("@name1033", (object)_name1033 ?? "");
                cmd.Parameters.AddWithValue("@methods1033", (object)_methods1033 ?? "");
                cmd.Parameters.AddWithValue("@states1033", (object)_states1033 ?? "");
                cmd.Parameters.AddWithValue("@name1034", (object)_name1034 ?? "");
                cmd.Parameters.AddWithValue("@methods1034", (object)_methods1034 ?? "");
                cmd.Parameters.AddWithValue("@states1034", (object)_states1034 ?? "");
                cmd.Parameters.AddWithValue("@name1036", (object)_name1036 ?? "");
                cmd.Parameters.AddWithValue("@methods1036", (object)_methods1036 ?? "");
                cmd.Parameters.AddWithValue("@states1036", (object)_states1036 ?? "");
                cmd.Parameters.AddWithValue("@hiLevelDataFormat", (object)_hiLevelDataFormat ?? "");
                cmd.Parameters.AddWithValue("@defaultValue", (object)_defaultValue ?? "");
                cmd.Parameters.AddWithValue("@minValue", (object)_minValue ?? "");
                cmd.Parameters.AddWithValue("@maxValue", (object)_maxValue ?? "");

                // When fi is -1, this takes the INSERT branch. Any other value takes the UPDATE
                // branch keyed on ID.
                if (fi == -1)
                {
                    // New. Uses INSERT without performing RollBack so can be executed without using an outer transaction

                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO DEVICE_KINDS(NAME,METHODS,STATES,GATEWAYDATAFORMAT,IS_DEFAULT,DISPLAYED,ID_IMAGEON, ID_IMAGERUNNING, ID_IMAGE_STATES ,ID_IMAGEOFF,DEFAULTCLICKACTION,NAME_1031,METHODS_1031,STATES_1031,NAME_1033,METHODS_1033,STATES_1033,NAME_1034,METHODS_1034,STATES_1034,NAME_1036,METHODS_1036,STATES_1036,HILEVELDATAFORMAT,DEFAULTVALUE,MINVALUE,MAXVALUE,GATEWAY_KIND,USERNAME,[TIMESTAMP], SYSTEM_DEFINED)VALUES(@name1040,@methods1040,@states1040,@gatewayDataFormat,'" + _isDefault.ToString() + "','" + _displayed.ToString() + "'," + _idImageOn.ToString() + "," + _idImageRunning.ToString() + ",@idImageStates," + _idImageOff.ToString() + ",@defaultClickAction,@name1031,@methods1031,@states1031,@name1033,@methods1033,@states1033,@name1034,@methods1034,@states1034,@name1036,@methods1036,@states1036,@hiLevelDataFormat,@defaultValue,@minValue,@maxValue," + ((int)_gatewayKind).ToString() + ",@username, GETDATE(),'0') SELECT SCOPE_IDENTITY() AS ANAID;";
                    // SET NOCOUNT ON leaves the SELECT as the first result, so ExecuteScalar
                    // returns the new identity, which is stored in fi.
                    fi = Convert.ToInt32(cmd.ExecuteScalar());

                    if (this.traceActive)
                    {
                        // Runs before UpdatePreviousValues and with tracing of all fields, so the
                        // note lists every value of the new row.
                        SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.ADD, cmd.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                    }

                    cmd.CommandText = "SELECT TIMESTAMP FROM DEVICES WHERE ID=" + this.ID.ToString();

                    retVal = true;
                }
                else
                {
                    // Update
                    var notes = GetSaveChangesTraceNotes();
                    // No differences from the snapshot means there is nothing to write, so no
                    // UPDATE is sent.
                    if (notes.Length > 0)
                    {
                        cmd.CommandText = "UPDATE DEVICE_KINDS SET NAME=@name1040, METHODS=@methods1040, " +
                                    "STATES=@states1040, GATEWAYDATAFORMAT=@gatewayDataFormat, " +
                                    "IS_DEFAULT='" + _isDefault.ToString() + "', DISPLAYED='" + _displayed.ToString() + "', ID_IMAGEON=" + _idImageOn.ToString() + ",ID_IMAGERUNNING=" + _idImageRunning.ToString() + ",ID_IMAGE_STATES=@idImageStates, ID_IMAGEOFF=" + _idImageOff.ToString() + ", " +
                                    "DEFAULTCLICKACTION=@defaultClickAction," +
                                    "NAME_1031=@name1031, METHODS_1031=@methods1031, STATES_1031=@states1031," +
                                    "NAME_1033=@name1033, METHODS_1033=@methods1033, STATES_1033=@states1033," +
                                    "NAME_1034=@name1034, METHODS_1034=@methods1034, STATES_1034=@states1034," +
                                    "NAME_1036=@name1036, METHODS_1036=@methods1036, STATES_1036=@states1036, " +
                                    "HILEVELDATAFORMAT=@hiLevelDataFormat," +
                                    "DEFAULTVALUE=@defaultValue,MINVALUE=@minValue,MAXVALUE=@maxValue," +
                                    "GATEWAY_KIND=" + ((int)_gatewayKind).ToString() + ", USERNAME = @username, [TIMESTAMP] = GETDATE() " +
                            "WHERE ID=" + ID.ToString() + ";";

                        int i = cmd.ExecuteNonQuery();
                        // Success here means at least one row matched ID. A missing row gives
                        // false.
                        retVal = (i > 0);

                        if (this.traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.CHANGE, cmd.CommandText, notes);
                        }
                    }
                    else
                    {
                        // An unchanged record counts as saved without any database call.
                        retVal = true;
                    }
                }

                // Runs only after a successful insert, update or skipped update, so later trace
                // notes show only edits made after this save.
                UpdatePreviousValues();

            }
            catch (Exception ex)
            {
                bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                retVal = false;
            }
            finally
            {
                if (cnx != null)
                {
                    // The connection is closed even when opening or a query throws, since an
                    // exception skips the earlier steps.
                    if (cnx.State != ConnectionState.Closed)
                    {
                        cnx.Close();
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Deletes the row matched by fi, then traces every field value. Resetting fi to -1 makes a
        /// later SaveChanges insert a new row. The result is true even when no row matched, and any
        /// exception is logged and returns false.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool retVal = false;
            SqlConnection cnx = new SqlConnection();
            try
            {

                cnx.ConnectionString = this.connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cnx;
                cmd.CommandType = CommandType.Text;
                cnx.Open();

                cmd.CommandText = "DELETE FROM DEVICE_KINDS WHERE ID=" + this.fi.ToString();
                cmd.ExecuteNonQuery();

                if (this.traceActive)
                {
                    SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.REMOVE, cmd.CommandText, "Removed record ID = " + this.fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }

                fi = -1;
                retVal = true;
            }
            catch (Exception ex)
            {
                bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", ex.Message);
                retVal = false;
            }
            finally
            {
                if (cnx != null)
                {
                    if (cnx.State != ConnectionState.Closed)
                    {
                        cnx.Close();
                    }
                }
            }
            return retVal;
        }

    }

}
