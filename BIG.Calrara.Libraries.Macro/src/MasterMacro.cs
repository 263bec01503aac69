using BIG.Database.Classes;
using BIG.Static;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace BIG.Calrara.Libraries.Macro
{
    /// <summary>
    /// Master class for using macro from the OMNIA devices.
    /// </summary>
    public abstract class MasterMacro
    {
        /// <summary>
        /// The database object containing all relevant informations about the macro functionality.
        /// </summary>
        protected BIGMacroDB macro;

        /// <summary>
        /// Reference to the class IMacroController
        /// </summary>
        private IMacroController macroController;

        /// <summary>
        /// ID of the the macro from the database
        /// </summary>
        private int idCustomMacro = -1;

        /// <summary>
        /// Gets the database object containing all relevant informations about the macro functionality.
        /// </summary>
        public BIGMacroDB Macro
        {
            get
            {
                return macro;
            }
        }

        /// <summary>
        /// Gets or sets reference to the class IMacroController
        /// </summary>
        public IMacroController MacroController
        {
            get { return macroController; }
            set { macroController = value; }
        }
        /// <summary>
        /// Gets or sets the ID of the macro from the database
        /// </summary>
        public int IDCustomMacro
        {
            get { return idCustomMacro; }
            set { idCustomMacro = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public MasterMacro()
        {
            macro = new BIGMacroDB();
        }

        /// <summary>
        /// This private method is used to create the custom macro detail database object from the SQL data reader
        /// </summary>
        /// <param name="Reader">Reference to the SQL Data Reader pointing to the macro detail in the database.</param>
        /// <returns>The custom macro detail database object.</returns>
        private BIGCustomMacroDetailDB CustomMacroDetailData(ref SqlDataReader Reader)
        {
            BIGCustomMacroDetailDB detail = new BIGCustomMacroDetailDB();

            if (!DBNull.Value.Equals(Reader["ID"]))
                detail.ID = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["ID_CUSTOM_MACRO"]))
                detail.ID_CustomMacro = Convert.ToInt32(Reader["ID_CUSTOM_MACRO"]);

            if (!DBNull.Value.Equals(Reader["ID_MACRO_DETAIL"]))
                detail.ID_MacroDetail = Convert.ToInt32(Reader["ID_MACRO_DETAIL"]);

            if (!DBNull.Value.Equals(Reader["CUSTOM_NAME"]))
                detail.CustomName = Convert.ToString(Reader["CUSTOM_NAME"]);

            if (!DBNull.Value.Equals(Reader["USERNAME"]))
                detail.UserNameEdit = Convert.ToString(Reader["USERNAME"]);

            if (!DBNull.Value.Equals(Reader["TIMESTAMP"]))
                detail.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());

            if (!DBNull.Value.Equals(Reader["VALUE"]))
                detail.Value = Convert.ToString(Reader["VALUE"]);

            return detail;
        }

        /// <summary>
        /// This procedure is used to query the GUID and the Value of each input from the database
        /// </summary>
        /// <returns>TRUE if the procedure was executed succesfully. FALSE if there was an error.</returns>
        public bool LoadDetailsValue()
        {
            
            string guid = null;
            string addr = null;
            string value;

            bool success = true;

            // A negative ID means no macro was assigned, so nothing is queried and the method
            // returns true with every signal left as it was.
            if (idCustomMacro > -1)
            {
                // The connection and reader sit outside the try so the finally block can close
                // them whether the query succeeds or throws.
                SqlConnection con = new SqlConnection();
                SqlDataReader rec = null;
                List<BIGCustomMacroDetailDB> details = new List<BIGCustomMacroDetailDB>();

                try
                {
                    con.ConnectionString = macro.ConnectionString;
                    SqlCommand cmd = new SqlCommand();
                    
                    cmd.Connection = con;
                    cmd.CommandType = CommandType.Text;

                    con.Open();

                    cmd.CommandText = "SELECT * FROM CUSTOM_MACRO_DETAILS WHERE ID_CUSTOM_MACRO=@ID_CUSTOM_MACRO;";
                    // The macro ID is passed as a parameter rather than joined into the SQL text,
                    // so its value cannot change the statement.
                    cmd.Parameters.AddWithValue("@ID_CUSTOM_MACRO", idCustomMacro);
                    rec = cmd.ExecuteReader();

                    // When the macro has no saved rows, no signal, optional value or parameter is
                    // touched, and the optional value lists keep their previous contents.
                    if (rec.HasRows)
                    {
                        while (rec.Read())
                        {
                            // Every row is buffered first, so the lookups below can search the
                            // whole set once per signal while the reader stays open.
                            details.Add(CustomMacroDetailData(ref rec));
                        }

                        string error;
                        // This runs after the rows are buffered and before the signal lists are
                        // walked, so the loops below see the lists it leaves behind. Its error
                        // text is discarded and does not affect the return value.
                        macro.UpdateDetails(out error);

                        int k;

                        // Load the values for the mandatory inputs
                        for (int i = 0; i < macro.InputSignals.Count; i++)
                        {
                            // Only the first saved row matching the signal ID is used. Any later
                            // duplicate rows for the same ID are ignored.
                            k = details.FindIndex(detail => detail.ID_MacroDetail == macro.InputSignals[i].ID);

                            if (k > -1)
                            {
                                // A value in GUID-address form binds the input to a device, and
                                // the live value is read from it. Any other text is taken as a
                                // fixed literal value.
                                if (BIG.Static.BIG.IsValidGuidAddress(details[k].Value))
                                {
                                    macro.InputSignals[i].InstanceGUID_Address = details[k].Value;

                                    //Try to read the value
                                    BIG.Static.BIG.AddressSplit(macro.InputSignals[i].InstanceGUID_Address, out guid, out addr);

                                    if (macroController.GetDeviceValue(addr, guid, out value))
                                    {
                                        macro.InputSignals[i].Value = value;
                                        macro.InputSignals[i].ValueAssigned = true;
                                    }
                                    else
                                    {
                                        // The binding is kept, but the input is marked unassigned
                                        // so the evaluation treats it as missing rather than as an
                                        // empty value.
                                        macro.InputSignals[i].Value = "";
                                        macro.InputSignals[i].ValueAssigned = false;
                                    }

                                }
                                else
                                {
                                    macro.InputSignals[i].Value = details[k].Value;
                                    macro.InputSignals[i].ValueAssigned = true;
                                    // A literal value clears any earlier device binding, so the
                                    // input is not later read from an old address.
                                    macro.InputSignals[i].InstanceGUID_Address = "";
                                }

                            }
                        }

                        // Load the values for the optional inputs
                        List<BIGCustomMacroDetailDB> findList;

                        for (int i = 0; i < macro.OptionalInputs.Count; i++)
                        {
                            // Optional inputs may have many saved rows, one per entry, so all
                            // matches are collected, in the order the reader returned them.
                            findList = details.FindAll(detail => detail.ID_MacroDetail == macro.OptionalInputs[i].ID);

                            // Always clear of its values to be sure that the values are up to date with the database
                            macro.OptionalInputs[i].OptionalValues.Clear();

                            if (findList != null &&
                                findList.Count > 0)
                            {
                                for (int k2 = 0; k2 < findList.Count; k2++)
                                {
                                    if (BIG.Static.BIG.IsValidGuidAddress(findList[k2].Value))
                                    {
                                        //Try to read the value
                                        BIG.Static.BIG.AddressSplit(findList[k2].Value, out guid, out addr);

                                        if (macroController.GetDeviceValue(addr, guid, out value))
                                        {
                                            // Each entry keeps its address, so a device read that
                                            // fails still leaves a bound entry, only flagged as
                                            // not assigned.
                                            macro.OptionalInputs[i].OptionalValues.Add(new MacroDetailOptionalValue(value, findList[k2].Value, true));
                                        }
                                        else
                                        {
                                            macro.OptionalInputs[i].OptionalValues.Add(new MacroDetailOptionalValue("", findList[k2].Value, false));
                                        }
                                    }
                                    else
                                    {
                                        // A literal entry has no address and counts as assigned
                                        // straight away.
                                        macro.OptionalInputs[i].OptionalValues.Add(new MacroDetailOptionalValue(findList[k2].Value, "", true));
                                    }
                                }
                            }
                        }

                        // Load the GUID and the addresses for each relevant output signal
                        for (int i = 0; i < macro.OutputSignals.Count; i++)
                        {
                            k = details.FindIndex(detail => detail.ID_MacroDetail == macro.OutputSignals[i].ID);

                            if (k > -1)
                            {
                                // Outputs only carry a destination. Anything that is not a GUID
                                // address leaves the output unbound rather than holding stale
                                // text.
                                if (BIG.Static.BIG.IsValidGuidAddress(details[k].Value))
                                {
                                    macro.OutputSignals[i].InstanceGUID_Address = details[k].Value;
                                }
                                else
                                {
                                    macro.OutputSignals[i].InstanceGUID_Address = "";
                                }

                            }
                        }

                        // Load the GUID and the addresses for each optional output signal
                        for (int i = 0; i < macro.OptionalOutputs.Count; i++)
                        {
                            findList = details.FindAll(detail => detail.ID_MacroDetail == macro.OptionalOutputs[i].ID);

                            // Always clear of its values to be sure that the values are up to date with the database
                            macro.OptionalOutputs[i].OptionalValues.Clear();

                            if (findList != null &&
                                findList.Count > 0)
                            {
                                for (int k2 = 0; k2 < findList.Count; k2++)
                                {
                                    if (BIG.Static.BIG.IsValidGuidAddress(findList[k2].Value))
                                    {
                                        // Optional outputs start with no value and unassigned,
                                        // whether they are bound or not. A literal row still adds
                                        // an entry with an empty address, so the entry count
                                        // matches the saved rows.
                                        macro.OptionalOutputs[i].OptionalValues.Add(new MacroDetailOptionalValue("", findList[k2].Value, false));
                                    }
                                    else
                                    {
                                        macro.OptionalOutputs[i].OptionalValues.Add(new MacroDetailOptionalValue("", "", false));
                                    }
                                }
                            }
                        }

                        // Load the GUID and the addresses for each relevant macro parameters
                        for (int i = 0; i < macro.Parameters.Count; i++)
                        {
                            k = details.FindIndex(detail => detail.ID_MacroDetail == macro.Parameters[i].ID);

                            if (k > -1)
                            {
                                // Parameters are always stored as literal values and never bound
                                // to a device.
                                macro.Parameters[i].Value = details[k].Value;
                                macro.Parameters[i].InstanceGUID_Address = "";
                            }
                        }
                    }

                    rec.Close();
                    con.Close();
                }
                catch (System.Exception)
                {
                    // Any failure, including a connection or conversion error partway through the
                    // loops, returns false. Signals already updated before the failure keep their
                    // new values.
                    success = false;
                }
                finally
                {
                    // Covers the error path, where the explicit Close calls in the try block were
                    // skipped.
                    if (rec != null && !rec.IsClosed)
                    {
                        rec.Close();
                    }
                    if (con != null && con.State != ConnectionState.Closed)
                    {
                        con.Close();
                    }
                }
            }

            return success;
        }
    }
}
