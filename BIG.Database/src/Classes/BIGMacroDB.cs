using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using BIG.Shared.Classes;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// A macro plug-in (a row of MACROS) with its signals (rows of MACRO_DETAILS): fixed inputs and
    /// outputs, optional inputs and outputs (FIXED = 0) and parameters. A plug-in declares its
    /// signals in code with the Add* methods; SaveChanges registers the macro (found again by DLL
    /// file name and name) and its signals, which gives every signal its database ID.
    /// </summary>
    public class BIGMacroDB : BIGRecordDB, IBIGMacroDB
    {
        private byte[] helpFile = null;

        public string Name { get; set; } = "";
        public string Description { get; set; } = "";
        public string DLLFileName { get; set; } = "";
        public string HelpFileName { get; set; } = "";

        public List<BIGMacroDetailDB> InputSignals { get; private set; } = new List<BIGMacroDetailDB>();
        public List<BIGMacroDetailDB> OutputSignals { get; private set; } = new List<BIGMacroDetailDB>();
        public List<BIGMacroDetailDB> OptionalInputs { get; private set; } = new List<BIGMacroDetailDB>();
        public List<BIGMacroDetailDB> OptionalOutputs { get; private set; } = new List<BIGMacroDetailDB>();
        public List<BIGMacroDetailDB> Parameters { get; private set; } = new List<BIGMacroDetailDB>();

        public BIGMacroDB() : base()
        { }

        public BIGMacroDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        { }

        protected override Dictionary<string, object> GetColumnValues()
        {
            return new Dictionary<string, object>()
            {
                { "NAME", Name ?? "" },
                { "DESCRIPTION", Description ?? "" },
                { "DLL_FILENAME", DLLFileName ?? "" },
                { "HELPFILE_NAME", HelpFileName ?? "" },
            };
        }

        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.LogicsAndAlarms;
            traceSection = BIG.Static.Enum.BlackBox.Section.LogicsAndAlarms_Macro;
            traceCategory = BIG.Static.Enum.BlackBox.Category.Unknown;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.Unknown;
            tableName = "MACROS";
        }

        #region help file
        public byte[] GetByteArray()
        {
            return helpFile;
        }

        public void SetByteArray(byte[] ByteArray)
        {
            helpFile = ByteArray;
        }

        public void LoadHelpFromFile(string FilePath)
        {
            helpFile = File.ReadAllBytes(FilePath);
            HelpFileName = Path.GetFileName(FilePath);
        }
        #endregion

        #region save
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool result = false;
            ExceptionMessage = "";
            SqlConnection cn = new SqlConnection();
            try
            {
                SetTraceDetails();
                cn.ConnectionString = connectionString;
                cn.Open();
                if (id <= 0)
                {
                    SqlCommand find = new SqlCommand("SELECT ID, [TIMESTAMP] FROM MACROS WHERE DLL_FILENAME=@DLL AND NAME=@NAME", cn);
                    find.Parameters.AddWithValue("@DLL", DLLFileName ?? "");
                    find.Parameters.AddWithValue("@NAME", Name ?? "");
                    using (SqlDataReader rd = find.ExecuteReader())
                    {
                        if (rd.Read())
                        {
                            id = Convert.ToInt32(rd["ID"]);
                            timeStamp = rd["TIMESTAMP"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(rd["TIMESTAMP"]);
                        }
                    }
                }
                result = SaveChanges(ref cn, CurrentUsernameEdit);
                if (result && helpFile != null)
                {
                    SqlCommand help = new SqlCommand("UPDATE MACROS SET HELPFILE=@HELPFILE WHERE ID=@ID", cn);
                    help.Parameters.Add("@HELPFILE", SqlDbType.VarBinary).Value = helpFile;
                    help.Parameters.AddWithValue("@ID", id);
                    help.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SaveChanges", e.Message);
                ExceptionMessage = e.Message;
                result = false;
            }
            finally
            {
                if (cn.State != ConnectionState.Closed) cn.Close();
            }
            if (result) result = UpdateDetails(out ExceptionMessage);
            return result;
        }

        public override bool Delete(string CurrentUsernameEdit)
        {
            string error;
            if (!LoadDetails(out error)) return false;
            foreach (BIGMacroDetailDB detail in AllDetails()) detail.Delete(CurrentUsernameEdit);
            return base.Delete(CurrentUsernameEdit);
        }
        #endregion

        #region details
        private IEnumerable<BIGMacroDetailDB> AllDetails()
        {
            return InputSignals.Concat(OutputSignals).Concat(OptionalInputs).Concat(OptionalOutputs).Concat(Parameters);
        }

        /// <summary>
        /// Writes the declared signals under this macro; a signal already stored with the same
        /// name, kind, format and position keeps its row and gets its ID.
        /// </summary>
        public bool UpdateDetails(out string ExceptionMessage)
        {
            ExceptionMessage = "";
            bool result = true;
            foreach (BIGMacroDetailDB detail in AllDetails())
            {
                string error;
                detail.ConnectionString = connectionString;
                detail.IDMacro = id;
                if (!detail.SaveChanges(detail.Fixed, usernameEdit, out error))
                {
                    result = false;
                    ExceptionMessage = error;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the signals stored for this macro into the signal lists.
        /// </summary>
        public bool LoadDetails(out string ExceptionMessage)
        {
            ExceptionMessage = "";
            SqlConnection cn = new SqlConnection();
            try
            {
                List<BIGMacroDetailDB> details = new List<BIGMacroDetailDB>();
                cn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand("SELECT * FROM MACRO_DETAILS WHERE ID_MACRO=@ID ORDER BY POSITION", cn);
                cmd.Parameters.AddWithValue("@ID", id);
                cn.Open();
                using (SqlDataReader rd = cmd.ExecuteReader())
                {
                    while (rd.Read())
                    {
                        BIGMacroDetailDB detail = new BIGMacroDetailDB(ref bigLogger, connectionString, traceActive);
                        detail.ID = Convert.ToInt32(rd["ID"]);
                        detail.IDMacro = id;
                        if (rd["NAME"] != DBNull.Value) detail.Name = Convert.ToString(rd["NAME"]);
                        if (rd["KIND"] != DBNull.Value) detail.Kind = (MacroDetailKind)Convert.ToInt32(rd["KIND"]);
                        if (rd["HILEVELDATAFORMAT"] != DBNull.Value) detail.HiLevelDataFormat = (HiLevelDataFormat)Convert.ToInt32(rd["HILEVELDATAFORMAT"]);
                        if (rd["POSITION"] != DBNull.Value) detail.Position = Convert.ToInt32(rd["POSITION"]);
                        if (rd["FIXED"] != DBNull.Value) detail.Fixed = Convert.ToBoolean(rd["FIXED"]);
                        if (rd["RAISE_EVENT_MODE"] != DBNull.Value) detail.RaiseEventMode = (MacroSignalRaiseEvent)Convert.ToInt32(rd["RAISE_EVENT_MODE"]);
                        if (rd["USERNAME"] != DBNull.Value) detail.UserNameEdit = Convert.ToString(rd["USERNAME"]);
                        if (rd["TIMESTAMP"] != DBNull.Value) detail.TimeStamp = Convert.ToDateTime(rd["TIMESTAMP"]);
                        detail.UpdatePreviousValues();
                        details.Add(detail);
                    }
                }
                InputSignals = details.Where(d => d.Kind == MacroDetailKind.Input && d.Fixed).ToList();
                OptionalInputs = details.Where(d => d.Kind == MacroDetailKind.Input && !d.Fixed).ToList();
                OutputSignals = details.Where(d => d.Kind == MacroDetailKind.Output && d.Fixed).ToList();
                OptionalOutputs = details.Where(d => d.Kind == MacroDetailKind.Output && !d.Fixed).ToList();
                Parameters = details.Where(d => d.Kind == MacroDetailKind.Parameter).ToList();
                return true;
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "LoadDetails", e.Message);
                ExceptionMessage = e.Message;
                return false;
            }
            finally
            {
                if (cn.State != ConnectionState.Closed) cn.Close();
            }
        }

        private int AddDetail(List<BIGMacroDetailDB> List, string Name, int Position, HiLevelDataFormat HilevelDataFormat, MacroDetailKind Kind, bool Fixed, MacroSignalRaiseEvent RaiseEventMode)
        {
            BIGMacroDetailDB detail = new BIGMacroDetailDB(ref bigLogger, connectionString, traceActive);
            detail.IDMacro = id;
            detail.Name = Name;
            detail.Position = Position;
            detail.HiLevelDataFormat = HilevelDataFormat;
            detail.Kind = Kind;
            detail.Fixed = Fixed;
            detail.RaiseEventMode = RaiseEventMode;
            List.Add(detail);
            return List.Count - 1;
        }

        private static BIGMacroDetailDB Get(List<BIGMacroDetailDB> List, int Index)
        {
            return Index >= 0 && Index < List.Count ? List[Index] : null;
        }

        private static BIGMacroDetailDB Get(List<BIGMacroDetailDB> List, string Name)
        {
            return List.Find(d => d.Name == Name);
        }

        private static void Remove(List<BIGMacroDetailDB> List, int Index)
        {
            if (Index >= 0 && Index < List.Count) List.RemoveAt(Index);
        }

        public int InputSignalsCount { get { return InputSignals.Count; } }
        public BIGMacroDetailDB GetInputSignal(int Index) { return Get(InputSignals, Index); }
        public BIGMacroDetailDB GetInputSignal(string InputSignalName) { return Get(InputSignals, InputSignalName); }
        public void RemoveInputSignal(int Index) { Remove(InputSignals, Index); }
        public void RemoveInputSignal(string InputSignalName) { InputSignals.RemoveAll(d => d.Name == InputSignalName); }
        public int AddInputSignal(string InputSignalName, int Position, HiLevelDataFormat HilevelDataFormat, MacroSignalRaiseEvent RaiseEventMode)
        {
            return AddDetail(InputSignals, InputSignalName, Position, HilevelDataFormat, MacroDetailKind.Input, true, RaiseEventMode);
        }

        public int OutputSignalsCount { get { return OutputSignals.Count; } }
        public BIGMacroDetailDB GetOutputSignal(int Index) { return Get(OutputSignals, Index); }
        public BIGMacroDetailDB GetOutputSignal(string OutputSignalName) { return Get(OutputSignals, OutputSignalName); }
        public void RemoveOutputSignal(int Index) { Remove(OutputSignals, Index); }
        public void RemoveOutputSignal(string OutputSignalName) { OutputSignals.RemoveAll(d => d.Name == OutputSignalName); }
        public int AddOutputSignal(string OutputSignalName, int Position, HiLevelDataFormat HilevelDataFormat, MacroSignalRaiseEvent RaiseEventMode)
        {
            return AddDetail(OutputSignals, OutputSignalName, Position, HilevelDataFormat, MacroDetailKind.Output, true, RaiseEventMode);
        }

        public int OptionalInputsCount { get { return OptionalInputs.Count; } }
        public BIGMacroDetailDB GetOptionalInput(int Index) { return Get(OptionalInputs, Index); }
        public BIGMacroDetailDB GetOptionalInput(string OptionalInputName) { return Get(OptionalInputs, OptionalInputName); }
        public void RemoveOptionalInput(int Index) { Remove(OptionalInputs, Index); }
        public void RemoveOptionalInput(string OptionalInputName) { OptionalInputs.RemoveAll(d => d.Name == OptionalInputName); }
        public int AddOptionalInput(string OptionalInputName, int Position, HiLevelDataFormat HilevelDataFormat, MacroSignalRaiseEvent RaiseEventMode)
        {
            return AddDetail(OptionalInputs, OptionalInputName, Position, HilevelDataFormat, MacroDetailKind.Input, false, RaiseEventMode);
        }

        public int OptionalOutputsCount { get { return OptionalOutputs.Count; } }
        public BIGMacroDetailDB GetOptionalOutput(int Index) { return Get(OptionalOutputs, Index); }
        public BIGMacroDetailDB GetOptionalOutput(string OptionalOutputName) { return Get(OptionalOutputs, OptionalOutputName); }
        public void RemoveOptionalOutput(int Index) { Remove(OptionalOutputs, Index); }
        public void RemoveOptionalOutput(string OptionalOutputName) { OptionalOutputs.RemoveAll(d => d.Name == OptionalOutputName); }
        public int AddOptionalOutput(string OptionalOutputName, int Position, HiLevelDataFormat HilevelDataFormat, MacroSignalRaiseEvent RaiseEventMode)
        {
            return AddDetail(OptionalOutputs, OptionalOutputName, Position, HilevelDataFormat, MacroDetailKind.Output, false, RaiseEventMode);
        }

        public int ParametersCount { get { return Parameters.Count; } }
        public BIGMacroDetailDB GetParameter(int Index) { return Get(Parameters, Index); }
        public BIGMacroDetailDB GetParameter(string ParameterName) { return Get(Parameters, ParameterName); }
        public void RemoveParameter(int Index) { Remove(Parameters, Index); }
        public void RemoveParameter(string ParameterName) { Parameters.RemoveAll(d => d.Name == ParameterName); }
        public int AddParameter(string ParameterName, int Position, HiLevelDataFormat HilevelDataFormat)
        {
            return AddDetail(Parameters, ParameterName, Position, HilevelDataFormat, MacroDetailKind.Parameter, true, default(MacroSignalRaiseEvent));
        }
        #endregion
    }

    /// <summary>
    /// One value of an optional macro signal: the value and, when the value comes from the bus,
    /// the "instanceguid_address" it is bound to.
    /// </summary>
    public class MacroDetailOptionalValue
    {
        public MacroDetailOptionalValue()
        { }

        public MacroDetailOptionalValue(string Value, string InstanceGUID_Address, bool ValueAssigned)
        {
            this.Value = Value;
            this.InstanceGUID_Address = InstanceGUID_Address;
            this.ValueAssigned = ValueAssigned;
        }

        public string Value { get; set; } = "";
        public string InstanceGUID_Address { get; set; } = "";
        public bool ValueAssigned { get; set; } = false;
    }
}
