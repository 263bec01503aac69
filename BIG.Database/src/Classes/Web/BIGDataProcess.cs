/*
 * Turns one row of a SqlDataReader result into a read-only record of a data process. The record
 * holds its folder, target object, address, gateway, function settings and last end time. The
 * reader constructor is the only code that sets the fields, and the properties expose them without
 * setters, so the object does not change after it is built. Each column is checked for DBNull
 * before it is converted. A NULL column leaves that field at its initializer, and the
 * parameterless constructor leaves every field there.
 */
using System;
using System.Data.SqlClient;
using BIG.Static;

namespace BIG.Database.Classes.Web
{
  /// <summary>
  /// All properties are get-only, so a change to any value means building a new instance from a
  /// row.
  /// </summary>
  public class BIGDataProcess
  {
    private int id = 0;
    private int idFolder = 0;
    private bool active = false;
    /// <summary>
    /// The initial 10 survives when RANGE is NULL, so Range returns 10 rather than 0 for such rows.
    /// </summary>
    private int range = 10;
    private int rangeUM = 0;
    private int objectKind = 0;
    private int idObject = 0;
    private string objectName = "";
    private string address = "";
    private string instanceGUID = "";
    private string gatewayName = "";
    /// <summary>
    /// The initial 1 is kept when FUNCTION is NULL, so ProcessFunction is never 0 for a row whose
    /// FUNCTION column is NULL.
    /// </summary>
    private int processFunction = 1;
    private bool ignoreMinValue = false;
    private bool ignoreMaxValue = false;
    /// <summary>
    /// Stays DateTime.MinValue when EndProcess is NULL, so LastProcessed equal to MinValue means
    /// the row carried no end time.
    /// </summary>
    private DateTime lastProcessedTimeStamp = DateTime.MinValue;
    private int addressesReadInterval = 0;
    private string outputVariable = "";
    private string name = "";

    public int ID
    {
      get
      {
        return id;
      }
    }

    public string Name
    {
      get
      {
        return name;
      }
    }

    public int ID_Folder
    {
      get
      {
        return idFolder;
      }
    }

    public string ObjectName
    {
      get
      {
        return objectName;
      }
    }

    public bool Active
    {
      get
      {
        return active;
      }
    }

    public int Range
    {
      get
      {
        return range;
      }
    }

    public int RangeUM
    {
      get
      {
        return rangeUM;
      }
    }

    public int ObjectKind
    {
      get
      {
        return objectKind;
      }
    }

    public int ID_Object
    {
      get
      {
        return idObject;
      }
    }

    public string Address
    {
      get
      {
        return address;
      }
    }

    public string InstanceGUID
    {
      get
      {
        return instanceGUID;
      }
    }

    public string GatewayName
    {
      get
      {
        return gatewayName;
      }
    }

    public int ProcessFunction
    {
      get
      {
        return processFunction;
      }
    }

    public bool IgnoreMinValue
    {
      get
      {
        return ignoreMinValue;
      }
    }

    public bool IgnoreMaxValue
    {
      get
      {
        return ignoreMaxValue;
      }
    }

    public DateTime LastProcessed
    {
      get
      {
        return lastProcessedTimeStamp;
      }
    }

    public int AddressesReadInterval
    {
      get
      {
        return addressesReadInterval;
      }
    }

    public string OutputVariable
    {
      get
      {
        return outputVariable;
      }
    }
    
    /// <summary>
    /// Leaves every field at its initializer: zeros, empty strings, Range 10, ProcessFunction 1 and
    /// LastProcessed DateTime.MinValue.
    /// </summary>
    public BIGDataProcess()
    {
    }

    /// <summary>
    /// Reads only the row the reader is already positioned on and never calls Read, so the caller
    /// must have advanced the reader first. Every column named here must be present in the query,
    /// because looking up a missing name on the reader throws. Convert.ToInt32 throws on text that
    /// is not a number and on values outside the int range.
    /// </summary>
    public BIGDataProcess(ref SqlDataReader Reader)
    {
      if (!DBNull.Value.Equals(Reader["ID"]))
        id = Convert.ToInt32(Reader["ID"]);
      if (!DBNull.Value.Equals(Reader["ID_Folder"]))
        idFolder = Convert.ToInt32(Reader["ID_Folder"]);
      if (!DBNull.Value.Equals(Reader["ADDRESSES_READINTERVAL"]))
        addressesReadInterval = Convert.ToInt32(Reader["ADDRESSES_READINTERVAL"]);
      // NAME and ACTIVE pass their text form through the Conversion helpers instead of Convert, so
      // the stored name is the helper's output, not the raw column text.
      if (!DBNull.Value.Equals(Reader["NAME"]))
        name = Conversion.SQLToStr(Reader["NAME"].ToString());
      if (!DBNull.Value.Equals(Reader["ACTIVE"]))
        active = Conversion.GetBoolFromObjectValue(Reader["ACTIVE"].ToString());
      if (!DBNull.Value.Equals(Reader["RANGE"]))
        range = Convert.ToInt32(Reader["RANGE"]);
      if (!DBNull.Value.Equals(Reader["RANGE_UM"]))
        rangeUM = Convert.ToInt32(Reader["RANGE_UM"]);
      if (!DBNull.Value.Equals(Reader["ObjectID"]))
        idObject = Convert.ToInt32(Reader["ObjectID"]);
      if (!DBNull.Value.Equals(Reader["ObjectKind"]))
        objectKind = Convert.ToInt32(Reader["ObjectKind"]);
      if (!DBNull.Value.Equals(Reader["ObjectName"]))
        objectName = Convert.ToString(Reader["ObjectName"]);
      if (!DBNull.Value.Equals(Reader["INSTANCEGUID"]))
        instanceGUID = Convert.ToString(Reader["INSTANCEGUID"]);
      if (!DBNull.Value.Equals(Reader["GatewayName"]))
        gatewayName = Convert.ToString(Reader["GatewayName"]);
      if (!DBNull.Value.Equals(Reader["ADDRESS"]))
        address = Convert.ToString(Reader["ADDRESS"]);
      if (!DBNull.Value.Equals(Reader["FUNCTION"]))
        processFunction = Convert.ToInt32(Reader["FUNCTION"]);
      if (!DBNull.Value.Equals(Reader["FUNCTION_IGNORE_MINVALUE"]))
        ignoreMinValue = Conversion.GetBoolFromObjectValue(Reader["FUNCTION_IGNORE_MINVALUE"].ToString());
      if (!DBNull.Value.Equals(Reader["FUNCTION_IGNORE_MAXVALUE"]))
        ignoreMaxValue = Conversion.GetBoolFromObjectValue(Reader["FUNCTION_IGNORE_MAXVALUE"].ToString());
      // The culture from BIG.Static.BIG.ITCultureInfo is used only when the column comes back as
      // text; a DateTime value is returned unchanged by Convert.ToDateTime.
      if (!DBNull.Value.Equals(Reader["EndProcess"]))
        lastProcessedTimeStamp = Convert.ToDateTime(Reader["EndProcess"], BIG.Static.BIG.ITCultureInfo());
      if (!DBNull.Value.Equals(Reader["OUTPUT_VARIABLE"]))
        outputVariable = Convert.ToString(Reader["OUTPUT_VARIABLE"]);
    }
  }
}
