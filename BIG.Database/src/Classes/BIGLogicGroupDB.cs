/*
 * Maps one BIGLOGIC_GROUPS row with a name and a description and writes it to SQL Server.
 * SaveChanges inserts when fi is -1. Otherwise it sends an UPDATE only when
 * GetSaveChangesTraceNotes reports a name or description change from the snapshot of
 * UpdatePreviousValues. That UPDATE matches on ID alone, and the timestamp is not read back.
 * Delete first clears the group reference in BIGLOGICS and then removes the group row. Failures
 * are logged and returned as false.
 */
using System;
using System.Runtime.InteropServices;
using BIG.Shared.Classes;
using BIG.Static;
using System.Data.SqlClient;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
  [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
  public class BIGLogicGroupDB : BIGAbstractClassDB, IBIGLogicGroupDB
  {
    private string name = "";
    private string description = "";
    private string previous_name = "";
    private string previous_description = "";

    /// <summary>
    /// The only constructor, so a logger, a connection string and the trace switch are always
    /// supplied.
    /// </summary>
    public BIGLogicGroupDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
    {
    }

    public string Name
    {
      get
      {
        return this.name;
      }
      set
      {
        this.name = Conversion.DelphiValueToString((object) value);
      }
    }

    public string Description
    {
      get
      {
        return this.description;
      }
      set
      {
        this.description = Conversion.DelphiValueToString((object) value);
      }
    }

    public override void UpdatePreviousValues()
    {
      this.previous_name = this.name;
      this.previous_description = this.description;
    }

    /// <summary>
    /// Change-only form used by the update branch of SaveChanges; insert and delete pass true so
    /// that both columns are traced.
    /// </summary>
    protected override string GetSaveChangesTraceNotes()
    {
      return this.GetSaveChangesTraceNotes(false);
    }

    /// <summary>
    /// Adds an entry for Name and for Description when each differs from its snapshot, or for both
    /// when bTraceAll is true. Example: previous_name Lights and name Lamps, with the description
    /// unchanged, gives only a Name entry. An empty result means SaveChanges skips the UPDATE.
    /// Exceptions are logged, and the partial text is returned.
    /// </summary>
    protected string GetSaveChangesTraceNotes(bool bTraceAll)
    {
      string stringAsMultilined = "";
      try
      {
        if (bTraceAll || this.previous_name != this.name)
          this.AddDifferenceToTraceNote("Name", this.previous_name, this.name, ref stringAsMultilined);
        if (bTraceAll || this.previous_description != this.description)
          this.AddDifferenceToTraceNote("Description", this.previous_description, this.description, ref stringAsMultilined);
      }
      catch (Exception ex)
      {
        Logger bigLogger = this.bigLogger;
        if (bigLogger != null)
          bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, nameof (GetSaveChangesTraceNotes), ex.Message);
      }
      return stringAsMultilined;
    }

    /// <summary>
    /// Sets fixed trace classification values for this row type and stores the BIGLOGIC_GROUPS
    /// table name in fj.
    /// </summary>
    protected override void SetTraceDetails()
    {
      this.traceArea = BlackBox.Area.Logic;
      this.traceSection = BlackBox.Section.BlackBoxSectionLogicsPanel;
      this.traceCategory = BlackBox.Category.BlackBoxCategoryNull;
      this.traceSubCategory = BlackBox.SubCategory.BlackBoxSubCategoryNull;
      this.fj = "BIGLOGIC_GROUPS";
    }

    /// <summary>
    /// Joins name and description with a pipe; for example, Lights and Ground floor give
    /// Lights|Ground floor.
    /// </summary>
    protected override string GetTraceKeywords()
    {
      return this.name + "|" + this.description;
    }

    /// <summary>
    /// Returns true for an insert, an update that hit a row, or no change. It returns false when no
    /// row has the ID or an exception occurred, with the message placed in ExceptionMessage.
    /// </summary>
    public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
    {
      bool flag = false;
      SqlConnection sqlConnection = new SqlConnection();
      ExceptionMessage = "";
      try
      {
        sqlConnection.ConnectionString = this.connectionString;
        SqlCommand sqlCommand = new SqlCommand();
        sqlCommand.Connection = sqlConnection;
        sqlCommand.CommandType = System.Data.CommandType.Text;
        // Only the user name is a parameter; name and description pass through Conversion.StrToSQL
        // and are embedded between single quotes in the SQL text.
        sqlCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
        sqlConnection.Open();
        if (this.fi == -1)
        {
          // SET NOCOUNT ON suppresses the insert's row-count message, and SELECT SCOPE_IDENTITY()
          // returns the new identity as the scalar stored in fi. TIMESTAMP is bracketed as a
          // column name.
          sqlCommand.CommandText = "SET NOCOUNT ON; INSERT INTO BIGLOGIC_GROUPS (" + "NAME, DESCRIPTION, " + "USERNAME, [TIMESTAMP])" + "VALUES(" + "'" + Conversion.StrToSQL(this.name) + "', " + "'" + Conversion.StrToSQL(this.description) + "', " + "@USERNAME, " + "GETDATE()) " + "SELECT SCOPE_IDENTITY() AS ANAID;";
          this.fi = Convert.ToInt32(sqlCommand.ExecuteScalar());
          flag = true;
          if (this.traceActive)
            this.SaveTrace(CurrentUsernameEdit, BlackBox.Action.BlackBoxActionAdd, sqlCommand.CommandText, "New record ID = " + this.fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
        }
        else
        {
          string changesTraceNotes = this.GetSaveChangesTraceNotes();
          // Empty notes mean neither column changed, so no UPDATE is sent and the call succeeds.
          if (changesTraceNotes.Length > 0)
          {
            // There is no timestamp condition here; the result is false only when no row has this
            // ID.
            sqlCommand.CommandText = "UPDATE BIGLOGIC_GROUPS SET NAME='" + Conversion.StrToSQL(this.name) + "', " + "DESCRIPTION='" + Conversion.StrToSQL(this.description) + "', " + "USERNAME = @USERNAME, " + "[TIMESTAMP] = GETDATE() " + "WHERE ID=" + this.fi.ToString() + ";";
            flag = sqlCommand.ExecuteNonQuery() > 0;
            if (this.traceActive)
              this.SaveTrace(CurrentUsernameEdit, BlackBox.Action.BlackBoxActionChange, sqlCommand.CommandText, changesTraceNotes);
          }
          else
            flag = true;
        }
        this.UpdatePreviousValues();
      }
      catch (Exception ex)
      {
        Logger bigLogger = this.bigLogger;
        if (bigLogger != null)
          bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, nameof (SaveChanges), ex.Message);
        ExceptionMessage = ex.Message;
        flag = false;
      }
      finally
      {
        if (sqlConnection != null && sqlConnection.State != System.Data.ConnectionState.Closed)
          sqlConnection.Close();
      }
      return flag;
    }

    /// <summary>
    /// Returns true once both statements ran, whether or not any rows matched, and then sets fi to
    /// -1 so that a later SaveChanges inserts.
    /// </summary>
    public override bool Delete(string CurrentUsernameEdit)
    {
      bool flag = false;
      SqlConnection sqlConnection = new SqlConnection();
      try
      {
        sqlConnection.ConnectionString = this.connectionString;
        SqlCommand sqlCommand = new SqlCommand();
        sqlCommand.Connection = sqlConnection;
        sqlCommand.CommandType = System.Data.CommandType.Text;
        sqlConnection.Open();
        // Clears GroupID on every BIGLOGICS row that points at this group before the group row is
        // deleted, so no such row keeps a GroupID without a matching group.
        sqlCommand.CommandText = "UPDATE BIGLOGICS SET GroupID=NULL WHERE GroupID=" + this.fi.ToString();
        sqlCommand.ExecuteNonQuery();
        sqlCommand.CommandText = "DELETE FROM BIGLOGIC_GROUPS WHERE ID=" + this.fi.ToString();
        sqlCommand.ExecuteNonQuery();
        // At this point CommandText holds the DELETE, so only that statement is recorded, with
        // both columns in the notes.
        if (this.traceActive)
          this.SaveTrace(CurrentUsernameEdit, BlackBox.Action.BlackBoxActionRemove, sqlCommand.CommandText, "Removed record ID = " + this.fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
        this.fi = -1;
        flag = true;
      }
      catch (Exception ex)
      {
        Logger bigLogger = this.bigLogger;
        if (bigLogger != null)
          bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, nameof (Delete), ex.Message);
        flag = false;
      }
      finally
      {
        // Closes the connection only if it is not already closed, for example after a failed Open.
        if (sqlConnection != null && sqlConnection.State != System.Data.ConnectionState.Closed)
          sqlConnection.Close();
      }
      return flag;
    }
  }
}
