/*
 * Maps one ENVIRONMENT_ADDRESSES row, which ties an address to an environment with a property
 * identification string and a group index, and writes it to SQL Server. SaveChanges inserts when
 * fi is -1. Otherwise it sends an UPDATE only when GetSaveChangesTraceNotes finds a difference
 * from the snapshot taken by UpdatePreviousValues, and it guards that UPDATE with the last
 * timestamp read. Delete removes the row by fi and resets fi to -1. Each database call opens and
 * closes its own connection, logs exceptions and returns false rather than throwing.
 */
using BIG.Shared.Classes;
using System;
using System.Runtime.InteropServices;
using BIG.Static;
using System.Data.SqlClient;
using Newtonsoft.Json;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
  [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
  public class BIGEnvironmentAddressDB : BIGAbstractClassDB, IBIGEnvironmentAddressDB
  {
    private int idAddress;
    private int idEnvironment;
    private string propertyIdentification = "";
    private int groupIndex;
    /// <summary>
    /// Instance GUID, description and room are not saved by SaveChanges or tracked in the snapshot;
    /// only the four columns mirrored in the previous_ fields are.
    /// </summary>
    private string instanceGUID_Address = "";
    private string environmentDescription = "";
    private string environmentRoom = "";
    /// <summary>
    /// Snapshot of the saved columns, filled by UpdatePreviousValues and compared by
    /// GetSaveChangesTraceNotes to decide whether an UPDATE is needed.
    /// </summary>
    private int previous_idAddress;
    private int previous_idEnvironment;
    private string previous_propertyIdentification = "";
    private int previous_groupIndex;

    public BIGEnvironmentAddressDB()
    {
    }

    public BIGEnvironmentAddressDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
    {
    }

    public BIGEnvironmentAddressDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
    {
    }

    public int IDAddress
    {
      get
      {
        return this.idAddress;
      }
      set
      {
        this.idAddress = value;
      }
    }

    public int IDEnvironment
    {
      get
      {
        return this.idEnvironment;
      }
      set
      {
        this.idEnvironment = value;
      }
    }

    /// <summary>
    /// Unlike the other string properties, this setter stores the value as given, so the field can
    /// hold null; SaveChanges sends null as an empty string.
    /// </summary>
    public string PropertyIdentification
    {
      get
      {
        return this.propertyIdentification;
      }
      set
      {
        this.propertyIdentification = value;
      }
    }

    public int GroupIndex
    {
      get
      {
        return this.groupIndex;
      }
      set
      {
        this.groupIndex = value;
      }
    }

    public string InstanceGUID_Address
    {
      get
      {
        return this.instanceGUID_Address;
      }
      set
      {
        this.instanceGUID_Address = Conversion.DelphiValueToString((object) value);
      }
    }

    public string EnvironmentDescription
    {
      get
      {
        return this.environmentDescription;
      }
      set
      {
        this.environmentDescription = Conversion.DelphiValueToString((object) value);
      }
    }

    public string EnvironmentRoom
    {
      get
      {
        return this.environmentRoom;
      }
      set
      {
        this.environmentRoom = Conversion.DelphiValueToString((object) value);
      }
    }

    public override void UpdatePreviousValues()
    {
      this.previous_idAddress = this.idAddress;
      this.previous_idEnvironment = this.idEnvironment;
      this.previous_propertyIdentification = this.propertyIdentification;
      this.previous_groupIndex = this.groupIndex;
    }

    /// <summary>
    /// Change-only form used by the update branch; insert and delete pass true so that every column
    /// is traced.
    /// </summary>
    protected override string GetSaveChangesTraceNotes()
    {
      return this.GetSaveChangesTraceNotes(false);
    }

    /// <summary>
    /// Adds one entry through AddDifferenceToTraceNote for each differing column, or for all four
    /// when bTraceAll is true. Example: previous_groupIndex 1 and groupIndex 2, with the rest
    /// unchanged, yields only GROUP_INDEX. The property identification strings are compared by
    /// value, so "A" and "a" count as a change. An empty result tells SaveChanges there is nothing
    /// to update.
    /// </summary>
    protected string GetSaveChangesTraceNotes(bool bTraceAll)
    {
      string stringAsMultilined = "";
      try
      {
        if (bTraceAll || this.previous_idAddress != this.idAddress)
          this.AddDifferenceToTraceNote("ID_ADDRESS", (object) this.previous_idAddress, (object) this.idAddress, ref stringAsMultilined);
        if (bTraceAll || this.previous_idEnvironment != this.idEnvironment)
          this.AddDifferenceToTraceNote("ID_ENVIRONMENT", (object) this.previous_idEnvironment, (object) this.idEnvironment, ref stringAsMultilined);
        if (bTraceAll || this.previous_propertyIdentification != this.propertyIdentification)
          this.AddDifferenceToTraceNote("PROPERTY_IDENTIFICATION", this.previous_propertyIdentification, this.propertyIdentification, ref stringAsMultilined);
        if (bTraceAll || this.previous_groupIndex != this.groupIndex)
          this.AddDifferenceToTraceNote("GROUP_INDEX", (object) this.previous_groupIndex, (object) this.groupIndex, ref stringAsMultilined);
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
    /// Sets fixed trace classification values for this row type and stores the
    /// ENVIRONMENT_ADDRESSES table name in fj.
    /// </summary>
    protected override void SetTraceDetails()
    {
      this.traceArea = BlackBox.Area.Parameters;
      this.traceSection = BlackBox.Section.BlackBoxSectionDatabasePhoneAddresses;
      this.traceCategory = BlackBox.Category.BlackBoxCategoryDatabaseChange;
      this.traceSubCategory = BlackBox.SubCategory.BlackBoxSubCategoryNull;
      this.fj = "ENVIRONMENT_ADDRESSES";
    }

    /// <summary>
    /// Returns true for an insert, a successful update or an unchanged row. It returns false when
    /// the timestamp-guarded update matched nothing or an exception occurred; in the exception case
    /// the message is placed in ExceptionMessage.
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
        sqlCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
        // Property identification is the only string column, so it is sent as a parameter
        // alongside the user name, with null replaced by an empty string.
        sqlCommand.Parameters.AddWithValue("@PROPERTY_IDENTIFICATION", this.propertyIdentification ?? "");
        sqlConnection.Open();
        // When fi equals -1 the insert branch runs; any other value leads to an update of the row
        // whose ID is this.ID.
        if (this.fi == -1)
        {
          // SET NOCOUNT ON suppresses the row-count message of the INSERT. The trailing SELECT
          // SCOPE_IDENTITY() returns the new identity as the scalar, and Convert.ToInt32 converts
          // it from a decimal into fi.
          sqlCommand.CommandText = "SET NOCOUNT ON; INSERT INTO ENVIRONMENT_ADDRESSES" + "(ID_ENVIRONMENT,ID_ADDRESS,PROPERTY_IDENTIFICATION,GROUP_INDEX, USERNAME,TIMESTAMP)" + "VALUES(" + this.idEnvironment.ToString() + "," + this.idAddress.ToString() + ",@PROPERTY_IDENTIFICATION," + this.groupIndex.ToString() + ",@USERNAME,GETDATE())" + "SELECT SCOPE_IDENTITY() AS ANAID;";
          this.fi = Convert.ToInt32(sqlCommand.ExecuteScalar());
          if (this.traceActive)
            this.SaveTrace(CurrentUsernameEdit, BlackBox.Action.BlackBoxActionAdd, sqlCommand.CommandText, "New record ID = " + this.fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
          // Reads back the server-set timestamp so that a later update's TIMESTAMP condition
          // matches this row exactly.
          sqlCommand.CommandText = "SELECT TIMESTAMP FROM ENVIRONMENT_ADDRESSES WHERE ID=" + this.fi.ToString();
          this.timeStamp = Convert.ToDateTime(sqlCommand.ExecuteScalar(), (IFormatProvider) BIG.Static.BIG.ITCultureInfo());
          this.usernameEdit = CurrentUsernameEdit;
          flag = true;
        }
        else
        {
          // No differences from the snapshot means no UPDATE is sent, and the save still succeeds.
          string changesTraceNotes = this.GetSaveChangesTraceNotes();
          if (changesTraceNotes.Length > 0)
          {
            // The UPDATE matches only while the row still has the timestamp this object last read,
            // so a change made elsewhere in between makes it affect no rows. DateTime.MinValue
            // stands for a NULL timestamp in the condition.
            string condicionPorTimestamp = "TIMESTAMP=" + Conversion.DateTimeToSQL(this.TimeStamp);
            if (this.timeStamp == DateTime.MinValue)
              condicionPorTimestamp = "TIMESTAMP IS NULL";
            sqlCommand.CommandText = "UPDATE ENVIRONMENT_ADDRESSES SET ID_ENVIRONMENT=" + this.idEnvironment.ToString() + ", ID_ADDRESS=" + this.idAddress.ToString() + ", USERNAME=@USERNAME,PROPERTY_IDENTIFICATION = @PROPERTY_IDENTIFICATION,GROUP_INDEX = " + this.groupIndex.ToString() + ",TIMESTAMP=GETDATE() " + "WHERE " + condicionPorTimestamp + " AND ID=" + this.ID.ToString() + ";";
            // Zero affected rows, from a changed timestamp or a missing ID, leave flag false and
            // skip the timestamp refresh below.
            flag = sqlCommand.ExecuteNonQuery() > 0;
            if (this.traceActive)
              this.SaveTrace(CurrentUsernameEdit, BlackBox.Action.BlackBoxActionChange, sqlCommand.CommandText, changesTraceNotes);
            if (flag)
            {
              // Stores the new server timestamp so that the next guarded update matches.
              sqlCommand.CommandText = "SELECT TIMESTAMP FROM ENVIRONMENT_ADDRESSES WHERE ID=" + this.fi.ToString();
              this.timeStamp = Convert.ToDateTime(sqlCommand.ExecuteScalar(), (IFormatProvider) BIG.Static.BIG.ITCultureInfo());
              this.usernameEdit = CurrentUsernameEdit;
              flag = true;
            }
          }
          else
            flag = true;
        }
        // The snapshot is refreshed only when the save succeeded, so a retry after a failed
        // timestamp check still sees the differences.
        if (flag)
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
        // Closes the connection only if Open succeeded; a failed Open leaves it closed.
        if (sqlConnection != null && sqlConnection.State != System.Data.ConnectionState.Closed)
          sqlConnection.Close();
      }
      return flag;
    }

    /// <summary>
    /// Deletes the row whose ID equals fi, returning true even if no row matched, and then sets fi
    /// to -1 so that a later SaveChanges takes the insert branch.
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
        sqlCommand.CommandText = "DELETE FROM ENVIRONMENT_ADDRESSES WHERE ID=" + this.fi.ToString();
        sqlCommand.ExecuteNonQuery();
        // Every column is traced before fi is reset, so the trace keeps the removed ID and values.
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
        if (sqlConnection != null && sqlConnection.State != System.Data.ConnectionState.Closed)
          sqlConnection.Close();
      }
      return flag;
    }
  }
}
