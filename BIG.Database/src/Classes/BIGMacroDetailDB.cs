/*
 * Holds one macro detail (an In or Out entry with a name, data format and position) in memory,
 * raises change events when its value is assigned, and saves or deletes its row in MACRO_DETAILS.
 * A fixed detail raises events from the Value setter, and a non-fixed one raises them from
 * SetOptionalValue, which works on its list of optional values. Kind and RaiseEventMode decide
 * which event fires and when. UpdatePreviousValues snapshots name, kind, format and position.
 * GetSaveChangesTraceNotes compares against that snapshot, so an update trace lists only what
 * changed since the last save. Each SaveChanges or Delete call opens its own connection and closes
 * it in finally.
 */
namespace BIG.Database.Classes
{
    using BIG.Shared.Classes;
    using Conversion = BIG.Static.Conversion;
    using Enum = BIG.Static.Enum;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Runtime.InteropServices;


    /// <summary>
    /// ClassInterfaceType.None generates no class interface for COM, so COM clients reach this
    /// object through IBIGMacroDetailDB.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGMacroDetailDB : BIGAbstractClassDB, IBIGMacroDetailDB
    { 
        private string name = "";
        /// <summary>
        /// Chooses the event family: In raises input events, Out raises OnMacroOutputValueChanged,
        /// and any other kind stores values without raising anything.
        /// </summary>
        private BIG.Static.Enum.MacroDetailKind kind;
        private BIG.Static.Enum.HiLevelDataFormat hiLevelDataFormat;
        private int position;
        /// <summary>
        /// Switches between the single-value model and the optional-value list. When true, only the
        /// Value setter raises events, and OptionalValuesCount and the indexed optional-value
        /// methods act as if the list were empty. SaveChanges writes FIXED from its FixedDetail
        /// argument, not from this field.
        /// </summary>
        private bool _fixed;
        /// <summary>
        /// Stays -1 until set; SaveChanges writes it as is into ID_MACRO, both in the key lookup
        /// and in the insert.
        /// </summary>
        int idMacro = -1;
        private string _value = "";
        /// <summary>
        /// Every Value assignment sets this to true, even one that stores the same text; only the
        /// ValueAssigned setter can clear it.
        /// </summary>
        private bool valueAssigned;
        /// <summary>
        /// Each entry carries its own value, assigned flag and instance address, which
        /// SetOptionalValue uses in place of this object's own fields.
        /// </summary>
        private List<MacroDetailOptionalValue> values = new List<MacroDetailOptionalValue>();
        private string instanceGUID_Address = "";
        /// <summary>
        /// OnSetAssignedValue raises an event on every assignment, and OnValueChange raises one
        /// only when the converted text differs from the stored text. Any other mode raises
        /// nothing, because the switches have no default.
        /// </summary>
        private BIG.Static.Enum.MacroSignalRaiseEvent raiseEventMode;

        /// <summary>
        /// Only these four fields are compared for trace notes, so changes to the fixed flag, the
        /// value or the raise mode never show up in a trace note.
        /// </summary>
        string previous_name = "";
        BIG.Static.Enum.MacroDetailKind previous_kind;
        BIG.Static.Enum.HiLevelDataFormat previous_hiLevelDataFormat;
        int previous_position;

        public event OnMacroInputSignalValueChanged_Handler OnMacroInputSignalValueChanged;
        public event OnMacroOptionalInputValueChanged_Handler OnMacroOptionalInputValueChanged;
        public event OnMacroOutputValueChanged_Handler OnMacroOutputValueChanged;

        public int IDMacro
        {
            get { return idMacro; }
            set { idMacro = value; }
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = Conversion.DelphiValueToString(value);
            }
        }
        public BIG.Static.Enum.MacroDetailKind Kind
        {
            get
            {
                return kind;
            }
            set
            {
                kind = value;
            }
        }
        public BIG.Static.Enum.HiLevelDataFormat HiLevelDataFormat
        {
            get
            {
                return hiLevelDataFormat;
            }
            set
            {
                hiLevelDataFormat = value;
            }
        }
        public int Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }
        public bool Fixed
        {
            get
            {
                return _fixed;
            }
            set
            {
                _fixed = value;
            }
        }
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Captured before conversion so OnValueChange can compare old and new stored text.
                // If the converted text equals the current text, no event fires, yet valueAssigned
                // still becomes true.
                string prevValue = _value;
                _value = Conversion.DelphiValueToString(value);
                valueAssigned = true;
                // A non-fixed detail stores Value without raising anything; its events come only
                // from SetOptionalValue.
                if (kind == Enum.MacroDetailKind.In)
                {
                    if (_fixed)
                    {
                        switch (raiseEventMode)
                        {
                            case Enum.MacroSignalRaiseEvent.OnSetAssignedValue:
                                if (OnMacroInputSignalValueChanged != null)
                                    OnMacroInputSignalValueChanged();
                                break;
                            case Enum.MacroSignalRaiseEvent.OnValueChange:
                                if ((prevValue != _value) && (OnMacroInputSignalValueChanged != null))
                                    OnMacroInputSignalValueChanged();
                                break;
                        }
                    }
                }
                else if (kind == Enum.MacroDetailKind.Out)
                {
                    if (_fixed)
                    {
                        // The handler receives the address, the new text and the detail's format.
                        // When IsValidGuidAddress rejects instanceGUID_Address, the value is
                        // stored and no event is raised.
                        if (BIG.Static.BIG.IsValidGuidAddress(instanceGUID_Address))
                        {
                            switch (raiseEventMode)
                            {
                                case Enum.MacroSignalRaiseEvent.OnSetAssignedValue:
                                    if (OnMacroOutputValueChanged != null)
                                        OnMacroOutputValueChanged(instanceGUID_Address, _value, hiLevelDataFormat);
                                    break;
                                case Enum.MacroSignalRaiseEvent.OnValueChange:
                                    if ((prevValue != _value) && (OnMacroOutputValueChanged != null))
                                        OnMacroOutputValueChanged(instanceGUID_Address, _value, hiLevelDataFormat);
                                    break;
                            }
                        }
                    }
                }
            }
        }
        public bool ValueAssigned
        {
            get
            {
                return valueAssigned;
            }
            set
            {
                valueAssigned = value;
            }
        }
        /// <summary>
        /// Returns the live list itself, whatever the value of _fixed, so entries added through it
        /// are what the indexed optional-value methods read.
        /// </summary>
        public List<MacroDetailOptionalValue> OptionalValues
        {
            get
            {
                return values;
            }
        }
        /// <summary>
        /// Reports 0 for a fixed detail even when the list has entries, so loops bounded by this
        /// count skip a fixed detail's optional values.
        /// </summary>
        public int OptionalValuesCount
        {
            get
            {
                if (!_fixed)
                    return values.Count;
                else
                    return 0;
            }
        }
        /// <summary>
        /// Returns "" for a fixed detail or when Index is at or past the count, which callers
        /// cannot tell apart from a stored empty value.
        /// </summary>
        public string GetOptionalValue(int Index)
        {
            if (!_fixed) 
                if (Index < values.Count)
                {
                    return values[Index].Value;
                }
            return "";            
        }
        public bool GetOptionalValueAssigned(int Index)
        {
            if (!_fixed)
                if (Index < values.Count)
                {
                    return values[Index].ValueAssigned;
                }
            return false;
        }
        /// <summary>
        /// For a non-fixed detail with Index below the count, stores the converted text and marks
        /// the entry assigned. It then raises OnMacroOptionalInputValueChanged(Index) for In, or
        /// OnMacroOutputValueChanged with the entry's own address for Out. RaiseEventMode gates the
        /// event the same way as in Value.
        /// </summary>
        public void SetOptionalValue(int Index, string Value)
        {
            if (!_fixed)
                if (Index < values.Count)
                {
                    // Read before overwriting so OnValueChange compares the entry's old text with
                    // the converted new text.
                    string prevValue = values[Index].Value;
                    values[Index].Value = Conversion.DelphiValueToString(Value);
                    values[Index].ValueAssigned = true;
                    if (kind == Enum.MacroDetailKind.In)
                    {
                        if (!_fixed)
                        {
                            switch (raiseEventMode)
                            {
                                case Enum.MacroSignalRaiseEvent.OnSetAssignedValue:
                                    if (OnMacroOptionalInputValueChanged != null)
                                        OnMacroOptionalInputValueChanged(Index);
                                    break;
                                case Enum.MacroSignalRaiseEvent.OnValueChange:
                                    if ((prevValue != values[Index].Value) && (OnMacroOptionalInputValueChanged != null))
                                        OnMacroOptionalInputValueChanged(Index);
                                    break;
                            }
                        }
                    }
                    else if (kind == Enum.MacroDetailKind.Out)
                    {
                        if (!_fixed)
                        {
                            // Checks the entry's address rather than this object's
                            // instanceGUID_Address, so each optional output reports its own
                            // address; the format passed is still the detail-wide
                            // hiLevelDataFormat.
                            if (BIG.Static.BIG.IsValidGuidAddress(values[Index].InstanceGUID_Address))
                            {
                                switch (raiseEventMode)
                                {
                                    case Enum.MacroSignalRaiseEvent.OnSetAssignedValue:
                                        if (OnMacroOutputValueChanged != null)
                                            OnMacroOutputValueChanged(values[Index].InstanceGUID_Address, values[Index].Value, hiLevelDataFormat);
                                        break;
                                    case Enum.MacroSignalRaiseEvent.OnValueChange:
                                        if ((prevValue != values[Index].Value) && (OnMacroOutputValueChanged != null))
                                            OnMacroOutputValueChanged(values[Index].InstanceGUID_Address, values[Index].Value, hiLevelDataFormat);
                                        break;
                                }
                            }
                        }
                    }
                }
        }
        public string InstanceGUID_Address
        {
            get
            {
                return instanceGUID_Address;
            }
            set
            {
                instanceGUID_Address = Conversion.DelphiValueToString(value);
            }
        }
        public BIG.Static.Enum.MacroSignalRaiseEvent RaiseEventMode
        {
            get
            {
                return raiseEventMode;
            }
            set
            {
                raiseEventMode = value;
            }
        }

        public BIGMacroDetailDB()
            : base()
        {
        }
        public BIGMacroDetailDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }
        public BIGMacroDetailDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// SaveChanges calls this after each write that throws no exception, so the next update
        /// trace compares against what was just written.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_name = name;
            previous_kind = kind;
            previous_hiLevelDataFormat = hiLevelDataFormat;
            previous_position = position;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Passing true lists all four fields, as the insert and delete traces need. Otherwise only
        /// differences are listed; for example, if position went from 2 to 3, only POSITION is
        /// appended. Any exception is logged with code 99 and the note built so far is returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string TraceNote = "";
            try
            {
                if (bTraceAll || (previous_name != name))
                    AddDifferenceToTraceNote("NAME", previous_name, name, ref TraceNote);
                if (bTraceAll || (previous_kind != kind))
                    AddDifferenceToTraceNote("KIND", previous_kind, kind, ref TraceNote);
                if (bTraceAll || (previous_hiLevelDataFormat != hiLevelDataFormat))
                    AddDifferenceToTraceNote("HILEVELDATAFORMAT", previous_hiLevelDataFormat, hiLevelDataFormat, ref TraceNote);
                if (bTraceAll || (previous_position != position))
                    AddDifferenceToTraceNote("POSITION", previous_position, position, ref TraceNote);
            }
            catch (Exception x)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", x.Message);
            }
            return TraceNote;
        }      

        protected override void SetTraceDetails()
        {
            traceArea = Enum.BlackBox.Area.EngineeringConfiguration;
            traceSection = Enum.BlackBox.Section.UI_Macro_Info;
            traceCategory = Enum.BlackBox.Category.General;
            traceSubCategory = Enum.BlackBox.SubCategory.General;
            fj = "MACRO_DETAILS";
        }

        public bool SaveChanges(bool FixedDetail, string CurrentUsernameEdit)
        {
            string ExceptionMessage;
            return SaveChanges(FixedDetail, CurrentUsernameEdit, out ExceptionMessage);
        }

        /// <summary>
        /// The base-class entry point passes FixedDetail as false whatever the _fixed field holds.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            return SaveChanges(false, CurrentUsernameEdit, out ExceptionMessage);
        }

        /// <summary>
        /// Uses the stored ID when one is set; otherwise finds the record by its full natural key,
        /// inserting a new row when no match exists.
        /// </summary>
        public bool SaveChanges(bool FixedDetail, string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool success = true;
            ExceptionMessage = "";
            SqlConnection cn = new SqlConnection();
            try
            {
                cn.ConnectionString = connectionString;
                SqlCommand cm = new SqlCommand();
                cm.Connection = cn;
                cm.CommandType = CommandType.Text;

                cn.Open();

                // The natural-key lookup runs only while fi is zero or less. Every key column must
                // match, FIXED included, so a row that differs in fixed flag, kind, format or
                // position is not found and a new row is inserted.
                if (fi <= 0)
                {
                cm.CommandText = "SELECT ID FROM MACRO_DETAILS WHERE ID_MACRO=" + idMacro.ToString() +
                    " AND NAME='" + Static.Conversion.StrToSQL(name) + "'" +
                    " AND FIXED=" + Static.Conversion.GetBitFromBoolean(FixedDetail) +
                    " AND KIND=" + ((int)kind).ToString() +
                    " AND HILEVELDATAFORMAT=" + ((int)hiLevelDataFormat).ToString() +
                    " AND POSITION=" + position.ToString() + ";";
                // When nothing matches, ExecuteScalar yields null and Convert.ToInt32 turns it
                // into 0, which sends control to the insert branch below.
                fi = System.Convert.ToInt32(cm.ExecuteScalar());
                }
                if (fi <= 0)
                {
                    // SCOPE_IDENTITY() returns the identity created by this INSERT in the same
                    // scope, and ExecuteScalar reads it from the trailing SELECT.
                    cm.CommandText = "SET NOCOUNT ON; INSERT INTO MACRO_DETAILS(ID_MACRO, NAME, FIXED, KIND, HILEVELDATAFORMAT, POSITION, TIMESTAMP, USERNAME, RAISE_EVENT_MODE)" +
                        " VALUES (" + idMacro.ToString() + ", '" + Conversion.StrToSQL(name) + "', " + Static.Conversion.GetBitFromBoolean(FixedDetail).ToString() + ", " +
                        ((int)kind).ToString() + ", " + ((int)hiLevelDataFormat).ToString() + ", " + position.ToString() + ", getdate(), '" + Conversion.StrToSQL(CurrentUsernameEdit) + "', " + ((int)raiseEventMode).ToString() + ")" +
                        " SELECT SCOPE_IDENTITY() AS ANAID;";

                    fi = System.Convert.ToInt32(cm.ExecuteScalar());

                    if (traceActive)
                    {
                        // Passes true so the insert trace lists all four fields, not just those
                        // that differ from the snapshot.
                        this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Add, cm.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                    }
                }
                else
                {
                    cm.CommandText = "UPDATE MACRO_DETAILS SET ID_MACRO=" + idMacro.ToString() +
                        ", NAME='" + Conversion.StrToSQL(name) + "'" +
                        ", FIXED=" + Static.Conversion.GetBitFromBoolean(FixedDetail).ToString() +
                        ", KIND=" + ((int)kind).ToString() +
                        ", HILEVELDATAFORMAT=" + ((int)hiLevelDataFormat).ToString() +
                        ", TIMESTAMP=getdate(), USERNAME='" + Conversion.StrToSQL(CurrentUsernameEdit) + "', POSITION=" + position.ToString() +
                        ", RAISE_EVENT_MODE=" + ((int)raiseEventMode).ToString() +
                        " WHERE ID=" + fi.ToString() + ";";

                    // Success is false when no row has that ID. UpdatePreviousValues below still
                    // runs in that case.
                    success = cm.ExecuteNonQuery() > 0;
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Update, cm.CommandText, GetSaveChangesTraceNotes());
                }
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                success = false;
            }
            finally
            {
                // The connection is created before try, so finally can close it whether Open, a
                // command or the trace failed.
                if ((cn != null) && (cn.State != ConnectionState.Closed))
                    cn.Close();
            }
            return success;
        }

        /// <summary>
        /// Deletes WHERE ID equals fi and returns true whenever no exception occurs, even if no row
        /// matched, because the affected count is not checked. On failure it logs with code 99 and
        /// leaves fi as it was.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool success = false;
            SqlConnection cn = new SqlConnection();
            try
            {
                cn.ConnectionString = connectionString;
                SqlCommand cm = new SqlCommand();
                cm.Connection = cn;
                cm.CommandType = CommandType.Text;

                cn.Open();

                cm.CommandText = "DELETE FROM MACRO_DETAILS WHERE ID=" + fi.ToString();
                cm.ExecuteNonQuery();
                if (traceActive)
                    this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Remove, cm.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                // Reset only after the trace so the removal note still shows the old ID; a later
                // SaveChanges then goes through the lookup-or-insert path.
                fi = -1;

                success = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                success = false;
            }
            finally
            {
                if ((cn != null) && (cn.State != ConnectionState.Closed))
                    cn.Close();
            }
            return success;
        }

    }

}
