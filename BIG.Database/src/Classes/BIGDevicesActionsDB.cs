/*
 * Maps one DEVICES_ACTIONS row. The public properties hold the working values, and a parallel set
 * of previous_ fields holds the copy taken by the last UpdatePreviousValues call. SaveChanges
 * inserts when fi is -1 and stores the new identity. Otherwise it asks GetSaveChangesTraceNotes
 * whether any field differs from the baseline and issues an UPDATE only if one does. Every save
 * that completes ends with UpdatePreviousValues, so the next comparison starts from what was just
 * written. Delete removes the row and sets fi back to -1; each operation opens its own connection
 * and closes it in a finally block.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Static.Enum.BlackBox;
using Action = BIG.Static.Enum.BlackBox.Action;

namespace BIG.Database.Classes
{
    /// <summary>
    /// With ClassInterfaceType.None and ComVisible, COM clients reach this object only through the
    /// interfaces it implements (IBIGDevicesActionsDB here) and get no generated class interface,
    /// so any member COM callers need must be declared on that interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGDevicesActionsDB : BIGAbstractClassDB, IBIGDevicesActionsDB
    {
        /// <summary>
        /// Working values that the next SaveChanges writes; the previous_ copies below are the
        /// baseline they are compared against.
        /// </summary>
        private int idDevice = 0;
        private Boolean enabled = false;
        private CardType cardType = CardType.UNKNOWN;
        /// <summary>
        /// Without an initializer, cardDirection and accessResult start at the enum's zero value,
        /// the same as their previous_ copies.
        /// </summary>
        private MelvetoWCS_AccessControlResult cardDirection;
        private MelvetoWCS_AccessControlResult accessResult;
        private String trueComands = "";
        private int idScenario = 0;

        /// <summary>
        /// Each previous_ field starts equal to its working field, so a new object reports no
        /// differences until a property is set.
        /// </summary>
        private int previous_idDevice = 0;
        private Boolean previous_enabled = false;
        private CardType previous_cardType = CardType.UNKNOWN;
        private MelvetoWCS_AccessControlResult previous_cardDirection;
        private MelvetoWCS_AccessControlResult previous_accessResult;
        private String previous_trueComands = "";
        private int previous_idScenario = 0;
        
        public int IdDevice
        {
            set { this.idDevice = value; }
            get { return this.idDevice; }
        }
        public Boolean Enabled
        {
            set { this.enabled = value; }
            get { return this.enabled; }
        }
        public CardType CardType
        {
            set { this.cardType = value; }
            get { return this.cardType; }
        }
        public MelvetoWCS_AccessControlResult CardDirection
        {
            set { this.cardDirection = value; }
            get { return this.cardDirection; }
        }
        public MelvetoWCS_AccessControlResult AccessResult
        {
            set { this.accessResult = value; }
            get { return this.accessResult; }
        }
        public String TrueCommands
        {
            set { this.trueComands = value; }
            get { return this.trueComands; }
        }
        public int IdScenario
        {
            set { this.idScenario = value; }
            get { return this.idScenario; }
        }

        public BIGDevicesActionsDB()
            : base()
        {
        }
        public BIGDevicesActionsDB(String DBConnectionString, Boolean TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }
        public BIGDevicesActionsDB(ref BIG.Shared.Classes.Logger BIGLogger, String DBConnectionString, Boolean TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// SaveChanges calls this after a write completes, so the next GetSaveChangesTraceNotes
        /// compares against the values just stored; when an exception skips it, the old baseline
        /// stays and the same differences are found again on the next save.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_accessResult = accessResult;
            previous_cardDirection = cardDirection;
            previous_cardType = cardType;
            previous_enabled = enabled;
            previous_idDevice = idDevice;
            previous_idScenario = idScenario;
            previous_trueComands = trueComands;
        }
        /// <summary>
        /// Reports only changed fields; SaveChanges treats an empty result as nothing to update and
        /// skips the UPDATE entirely.
        /// </summary>
        protected override String GetSaveChangesTraceNotes()
        {
            return (GetSaveChangesTraceNotes(false));
        }
        /// <summary>
        /// Each differing field's label, old value and new value are handed to
        /// AddDifferenceToTraceNote, which appends to ret by reference; with bTraceAll true every
        /// field is passed, as the insert and delete traces need. Example: if only Enabled went
        /// from false to true, only the ENABLED call is made. If a call throws, the error is logged
        /// and whatever text was gathered so far is returned.
        /// </summary>
        protected String GetSaveChangesTraceNotes(Boolean bTraceAll)
        {
            String ret = "";
            try
            {
                if (bTraceAll || previous_accessResult != accessResult)
                {
                    base.AddDifferenceToTraceNote("ACCESS_RESULT",
                        previous_accessResult, accessResult, ref ret);
                }
                if (bTraceAll || previous_cardDirection != cardDirection)
                {
                    base.AddDifferenceToTraceNote("CARD_DIRECTION",
                        previous_cardDirection, cardDirection, ref ret);
                }
                if (bTraceAll || previous_cardType != cardType)
                {
                    base.AddDifferenceToTraceNote("CARD_TYPE",
                        previous_cardType, cardType, ref ret);
                }
                if (bTraceAll || previous_enabled != enabled)
                {
                    base.AddDifferenceToTraceNote("ENABLED",
                        previous_enabled, enabled, ref ret);
                }
                if (bTraceAll || previous_idDevice != idDevice)
                {
                    base.AddDifferenceToTraceNote("ID_DEVICE",
                        previous_idDevice, idDevice, ref ret);
                }
                if (bTraceAll || previous_idScenario != idScenario)
                {
                    base.AddDifferenceToTraceNote("ID_SCENARIO",
                        previous_idScenario, idScenario, ref ret);
                }
                if (bTraceAll || previous_trueComands != trueComands)
                {
                    base.AddDifferenceToTraceNote("TRUECOMMANDS", previous_trueComands, trueComands, ref ret);
                }
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
                }
            }
            return ret;
        }
        protected override void SetTraceDetails()
        {
            this.traceArea = Area.FRONTOFFICE;
            this.traceSection = Section.FAW_WHITEMODULE;
            this.traceCategory = Category.OUTPUTS_ACTIONS;
            this.traceSubCategory = SubCategory.NONE;
            
            this.fj = "DEVICES_ACTIONS";
        }
        /// <summary>
        /// Returns true after an insert, after an update that matched at least one row, or when
        /// nothing differed; returns false with ExceptionMessage set when any step throws.
        /// </summary>
        public override Boolean SaveChanges(String CurrentUsernameEdit, out String ExceptionMessage)
        {
            Boolean ret = false;
            SqlConnection con = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                con.ConnectionString = this.connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = CommandType.Text;
                con.Open();

                // fi equal to -1 selects the insert branch; because the identity read back is
                // stored in fi, a second SaveChanges on the same object takes the update branch.
                if (this.fi == -1)
                {
                    // Enum and numeric values go into the text as integer literals, so renumbering
                    // CardType or MelvetoWCS_AccessControlResult would change what stored rows
                    // mean; only TRUECOMMANDS is passed as a parameter. NOCOUNT ON suppresses the
                    // insert's row-count message so ExecuteScalar reads the value of SELECT
                    // SCOPE_IDENTITY().
                    cmd.CommandText = " SET NOCOUNT ON; INSERT INTO DEVICES_ACTIONS " +
                    "(ID_DEVICE,ENABLED,CARD_TYPE,CARD_DIRECTION,ACCESS_RESULT, TRUECOMMANDS, ID_SCENARIO) " +
                    "VALUES (" +
                    this.idDevice.ToString() + "," +
                    Conversion.GetBitFromBoolean(this.enabled).ToString() + "," +
                    ((int)this.cardType).ToString() + "," +
                    ((int)this.cardDirection).ToString() + "," +
                    ((int)this.accessResult).ToString() + "," +
                    "@TRUECOMMANDS," +
                    this.idScenario.ToString() +
                    ") SELECT SCOPE_IDENTITY() AS ANAID;";
                    // A null TrueCommands is stored as an empty string.
                    cmd.Parameters.AddWithValue("@TRUECOMMANDS", this.trueComands ?? "");

                    // SCOPE_IDENTITY returns a numeric value rather than an int, hence the
                    // conversion.
                    this.fi = Convert.ToInt32(cmd.ExecuteScalar());

                    // The insert trace lists every field because there is no earlier row to
                    // compare against.
                    if (traceActive)
                    {
                        base.SaveTrace(CurrentUsernameEdit, Action.INSERT, cmd.CommandText,
                            "New record ID = " + this.fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                    }
                    ret = true;
                }
                else
                {
                    // An empty note means no field differs from the baseline; the else branch then
                    // returns true without running any statement.
                    String TraceNotes = GetSaveChangesTraceNotes();
                    if (TraceNotes.Length > 0)
                    {
                        // All seven columns are rewritten, not only the changed ones, and the row
                        // is selected by this.ID.
                        cmd.CommandText = "UPDATE DEVICES_ACTIONS " +
                            "SET  ID_DEVICE = " + this.idDevice.ToString() + ", " +
                            "ENABLED = " + Conversion.GetBitFromBoolean(this.enabled).ToString() + ", " +
                            "CARD_TYPE = " + ((int)this.cardType).ToString() + ", " +
                            "CARD_DIRECTION = " + ((int)this.cardDirection).ToString() + ", " +
                            "ACCESS_RESULT = " + ((int)this.accessResult).ToString() + ", " +
                            "TRUECOMMANDS = @TRUECOMMANDS, " +
                            "ID_SCENARIO = " + this.idScenario.ToString() +
                            " WHERE ID=" + this.ID.ToString() + ";";
                        cmd.Parameters.AddWithValue("@TRUECOMMANDS", this.trueComands ?? "");
                        // True only if at least one row matched. With zero rows, ret is false but
                        // the trace is still written and the baseline is still advanced below.
                        ret = (cmd.ExecuteNonQuery() > 0);
                        if (traceActive)
                        {
                            base.SaveTrace(CurrentUsernameEdit, Action.UPDATE, cmd.CommandText, TraceNotes);
                        }
                        if (ret)
                        {
                            ret = true;
                        }
                    }
                    else
                    {
                        ret = true;
                    }
                }
                // Reached on every path that did not throw, including an update that matched no
                // row.
                this.UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Logging is skipped when bigLogger is null; the message still reaches the caller
                // through ExceptionMessage.
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", ex.Message);
                }
                ExceptionMessage = ex.Message;
                ret = false;
            }
            finally
            {
                // The finally block runs on success and on failure, so the connection opened above
                // is closed before returning.
                if (con != null)
                {
                    if (con.State != System.Data.ConnectionState.Closed)
                    {
                        con.Close();
                    }
                }
            }
            return (ret);
        }
        /// <summary>
        /// Removes the row matched by fi. Returns true whenever the statement runs without an
        /// exception, even if no row matched, and false on any exception.
        /// </summary>
        public override Boolean Delete(String CurrentUsernameEdit)
        {
            Boolean ret = false;
            SqlConnection con = new SqlConnection();
            try
            {
                con.ConnectionString = this.connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = CommandType.Text;
                con.Open();

                cmd.CommandText = "DELETE FROM DEVICES_ACTIONS" +
                            " WHERE ID=" + this.fi.ToString();
                cmd.ExecuteNonQuery();


                if (traceActive)
                {
                    // The delete trace lists every field with the object's current values.
                    base.SaveTrace(CurrentUsernameEdit, Action.DELETE, cmd.CommandText,
                        "Removed record ID = " + this.fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }

                // Resetting fi to -1 means a later SaveChanges on this object inserts a new row
                // instead of updating.
                this.fi = -1;
                ret = true;
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", ex.Message);
                }
                ret = false;
            }
            finally
            {
                if (con != null)
                {
                    if (con.State != System.Data.ConnectionState.Closed)
                    {
                        con.Close();
                    }
                }
            }
            return (ret);
        }
    }
}
