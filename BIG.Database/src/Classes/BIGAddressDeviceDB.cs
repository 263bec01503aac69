/*
 * Maps one ADDRESSES_DEVICES row, which links an address to a device with a property
 * identification and a send flag, and writes it to SQL Server. Callers set the properties and then
 * call SaveChanges. SaveChanges first looks for a row holding the same four values and inserts
 * when that lookup fails or fi is already -1. Otherwise it sends an UPDATE only when
 * GetSaveChangesTraceNotes finds a difference from the snapshot taken by UpdatePreviousValues.
 * Each database method opens its own connection and closes it in finally, logs exceptions through
 * the shared logger and reports failure by returning false instead of throwing.
 */
using BIG.Shared.Classes;
using System;
using System.Runtime.InteropServices;
using BIG.Static;
using System.Data.SqlClient;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
  [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
  public class BIGAddressDeviceDB : BIGAbstractClassDB, IBIGAddressDeviceDB
  {
    private int idDevice;
    private int idAddress;
    /// <summary>
    /// Display-only here: deviceDescription and instanceGUID_Address are neither written by
    /// SaveChanges nor compared when building change notes.
    /// </summary>
    private string deviceDescription = "";
    private string instanceGUID_Address = "";
    private int propertyIdentification;
    private bool sendFlag;
    /// <summary>
    /// Snapshot of the four saved columns, filled by UpdatePreviousValues; GetSaveChangesTraceNotes
    /// compares the current values against it to decide whether an UPDATE is needed.
    /// </summary>
    private int previous_idDevice;
    private int previous_idAddress;
    private int previous_propertyIdentification;
    private bool previous_sendFlag;

    public BIGAddressDeviceDB()
    {
    }

    public BIGAddressDeviceDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
    {
    }

    public BIGAddressDeviceDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
    {
    }

    public int IDDevice
    {
      get
      {
        return this.idDevice;
      }
      set
      {
        this.idDevice = value;
      }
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

    public string DeviceDescription
    {
      get
      {
        return this.deviceDescription;
      }
      set
      {
        this.deviceDescription = Conversion.DelphiValueToString((object) value);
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

    public int PropertyIdentification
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

    public bool SendFlag
    {
      get
      {
        return this.sendFlag;
      }
      set
      {
        this.sendFlag = value;
      }
    }

    /// <summary>
    /// Runs at the end of a SaveChanges that did not throw, so the next change check compares
    /// against the values just written.
    /// </summary>
    public override void UpdatePreviousValues()
    {
      this.previous_idDevice = this.idDevice;
      this.previous_idAddress = this.idAddress;
      this.previous_propertyIdentification = this.propertyIdentification;
      this.previous_sendFlag = this.sendFlag;
    }

    /// <summary>
    /// Change-only form used by the update branch of SaveChanges; insert and delete call the
    /// overload with true so that every column is traced.
    /// </summary>
    protected override string GetSaveChangesTraceNotes()
    {
      return this.GetSaveChangesTraceNotes(false);
    }

    /// <summary>
    /// Calls AddDifferenceToTraceNote once for each column whose value differs from the snapshot,
    /// or for every column when bTraceAll is true. Example: previous_idDevice 3 and idDevice 5,
    /// with the rest unchanged, adds only ID_DEVICE. An empty result is what SaveChanges treats as
    /// nothing to update. Exceptions are logged, and whatever text was built so far is returned.
    /// </summary>
    protected string GetSaveChangesTraceNotes(bool bTraceAll)
    {
      string stringAsMultilined = "";
      try
      {
        if (bTraceAll || this.previous_idDevice != this.idDevice)
          this.AddDifferenceToTraceNote("ID_DEVICE", (object) this.previous_idDevice, (object) this.idDevice, ref stringAsMultilined);
        if (bTraceAll || this.previous_idAddress != this.idAddress)
          this.AddDifferenceToTraceNote("ID_ADDRESS", (object) this.previous_idAddress, (object) this.idAddress, ref stringAsMultilined);
        if (bTraceAll || this.previous_propertyIdentification != this.propertyIdentification)
          this.AddDifferenceToTraceNote("PROPERTY_IDENTIFICATION", (object) this.previous_propertyIdentification, (object) this.propertyIdentification, ref stringAsMultilined);
        if (bTraceAll || this.previous_sendFlag != this.sendFlag)
          this.AddDifferenceToTraceNote("SEND_FLAG", (object) this.previous_sendFlag, (object) this.sendFlag, ref stringAsMultilined);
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
    /// Sets fixed trace classification values for this row type and stores the ADDRESSES_DEVICES
    /// table name in fj.
    /// </summary>
    protected override void SetTraceDetails()
    {
      this.traceArea = BlackBox.Area.Right;
      this.traceSection = BlackBox.Section.BlackBoxSectionDBUsers;
      this.traceCategory = BlackBox.Category.BlackBoxCategoryNull;
      this.traceSubCategory = BlackBox.SubCategory.BlackBoxSubCategoryNull;
      this.fj = "ADDRESSES_DEVICES";
    }

    /// <summary>
    /// Returns true when the row was inserted, updated or needed no update. It returns false when
    /// an update matched no row or an exception occurred; in the exception case the message is
    /// placed in ExceptionMessage.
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
        // Only the user name is sent as a parameter; the numeric and boolean columns are written
        // into the SQL text directly.
        sqlCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
        sqlConnection.Open();
        // Looks for an existing row with all four current values. bool.ToString gives True or
        // False, so a sendFlag of true is compared as SEND_FLAG='True'.
        sqlCommand.CommandText = "SELECT ID FROM ADDRESSES_DEVICES " + "WHERE ID_ADDRESS=" + this.idAddress.ToString() + " " + "AND ID_DEVICE=" + this.idDevice.ToString() + " " + "AND PROPERTY_IDENTIFICATION=" + this.propertyIdentification.ToString() + " " + "AND SEND_FLAG='" + this.sendFlag.ToString() + "';";
        object obj = sqlCommand.ExecuteScalar();
        // ExecuteScalar yields null when no row matches. In that case, or when the result is not
        // an integer, fi becomes -1 and the insert branch runs. A match leaves fi as it was.
        if (obj == null || !int.TryParse(obj.ToString(), out this.id))
          this.fi = -1;
        if (this.fi == -1)
        {
          // SET NOCOUNT ON suppresses the row-count message of the INSERT. The trailing SELECT
          // SCOPE_IDENTITY() returns, as the scalar, the identity created by this insert in this
          // scope, and Convert.ToInt32 turns it from a decimal into fi.
          sqlCommand.CommandText = "SET NOCOUNT ON; INSERT INTO ADDRESSES_DEVICES(ID_ADDRESS,ID_DEVICE,PROPERTY_IDENTIFICATION,SEND_FLAG,USERNAME,TIMESTAMP)" + "VALUES(" + this.idAddress.ToString() + "," + this.idDevice.ToString() + "," + this.propertyIdentification.ToString() + ",'" + this.sendFlag.ToString() + "',@USERNAME,GETDATE())" + "SELECT SCOPE_IDENTITY() AS ANAID;";
          this.fi = Convert.ToInt32(sqlCommand.ExecuteScalar());
          if (this.traceActive)
            this.SaveTrace(CurrentUsernameEdit, BlackBox.Action.BlackBoxActionAdd, sqlCommand.CommandText, "New record ID = " + this.fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
          // Reads back the GETDATE() value the server stored, so timeStamp matches the row exactly
          // when a later update checks TIMESTAMP.
          sqlCommand.CommandText = "SELECT TIMESTAMP FROM ADDRESSES_DEVICES WHERE ID=" + this.fi.ToString();
          this.timeStamp = Convert.ToDateTime(sqlCommand.ExecuteScalar(), (IFormatProvider) BIG.Static.BIG.ITCultureInfo());
          this.usernameEdit = CurrentUsernameEdit;
          flag = true;
        }
        else
        {
          // Empty notes mean no saved column differs from the snapshot, so no UPDATE is sent and
          // the call still counts as a success.
          string changesTraceNotes = this.GetSaveChangesTraceNotes();
          if (changesTraceNotes.Length > 0)
          {
            // The UPDATE only matches while the row still carries the timestamp this object last
            // read. If the row was changed elsewhere in the meantime, zero rows are affected and
            // the result is false. A DateTime.MinValue timestamp is matched as NULL instead.
            string condicionPorTimestamp = "TIMESTAMP=" + Conversion.DateTimeToSQL(this.TimeStamp);
            if (this.timeStamp == DateTime.MinValue)
              condicionPorTimestamp = "TIMESTAMP IS NULL";
            sqlCommand.CommandText = "UPDATE ADDRESSES_DEVICES SET ID_ADDRESS=" + this.idAddress.ToString() + ", ID_DEVICE=" + this.idDevice.ToString() + ", PROPERTY_IDENTIFICATION=" + this.propertyIdentification.ToString() + ", SEND_FLAG='" + this.sendFlag.ToString() + "', USERNAME=@USERNAME,TIMESTAMP=GETDATE() " + "WHERE " + condicionPorTimestamp + " AND ID=" + this.ID.ToString() + ";";
            flag = sqlCommand.ExecuteNonQuery() > 0;
            // The change is traced whether or not the UPDATE matched a row.
            if (this.traceActive)
              this.SaveTrace(CurrentUsernameEdit, BlackBox.Action.BlackBoxActionChange, sqlCommand.CommandText, changesTraceNotes);
            if (flag)
            {
              // Refreshes timeStamp from the server's GETDATE() so that the condition of the next
              // update matches.
              sqlCommand.CommandText = "SELECT TIMESTAMP FROM ADDRESSES_DEVICES WHERE ID=" + this.fi.ToString();
              this.timeStamp = Convert.ToDateTime(sqlCommand.ExecuteScalar(), (IFormatProvider) BIG.Static.BIG.ITCultureInfo());
              this.usernameEdit = CurrentUsernameEdit;
              flag = true;
            }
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
        // Open may have thrown and left the connection closed; only a connection that is not
        // closed is closed here.
        if (sqlConnection != null && sqlConnection.State != System.Data.ConnectionState.Closed)
          sqlConnection.Close();
      }
      return flag;
    }

    /// <summary>
    /// Deletes the row whose ID equals fi and returns true even when no row matched. Afterwards it
    /// sets fi to -1.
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
        sqlCommand.CommandText = "DELETE FROM ADDRESSES_DEVICES WHERE ID=" + this.fi.ToString();
        sqlCommand.ExecuteNonQuery();
        // The notes are built with every column before fi is reset, so the trace shows the removed
        // ID and values.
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
