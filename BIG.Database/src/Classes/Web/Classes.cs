/*
 * Maps SqlDataReader rows onto record types: a flag grid of weekdays and hours, a weekly slot with
 * two time windows, a user–environment link, and user functions and protection levels with
 * per-language descriptions. Each reader constructor reads only the current row and checks every
 * column for DBNull, leaving the field initializer in place when a column is NULL. The two
 * description classes keep the language passed at construction. Their Description setter writes
 * only the slot for that language, while the getter reads that slot first and falls back to the
 * others when it is empty.
 */
using System;
using System.Data.SqlClient;
using BIG.Static;

namespace BIG.Database.Classes.Web
{
  /// <summary>
  /// Seven weekday flags and one set of 24 hour flags. The hour flags are shared by all days, with
  /// one Hour0 to Hour23 set rather than one set per day.
  /// </summary>
  public class BIGTimeSlot24
  {
    private int id = 0;
    private bool monday = false;
    private bool tuesday = false;
    private bool wednesday = false;
    private bool thursday = false;
    private bool friday = false;
    private bool saturday = false;
    private bool sunday = false;
    private bool hour0 = false;
    private bool hour1 = false;
    private bool hour2 = false;
    private bool hour3 = false;
    private bool hour4 = false;
    private bool hour5 = false;
    private bool hour6 = false;
    private bool hour7 = false;
    private bool hour8 = false;
    private bool hour9 = false;
    private bool hour10 = false;
    private bool hour11 = false;
    private bool hour12 = false;
    private bool hour13 = false;
    private bool hour14 = false;
    private bool hour15 = false;
    private bool hour16 = false;
    private bool hour17 = false;
    private bool hour18 = false;
    private bool hour19 = false;
    private bool hour20 = false;
    private bool hour21 = false;
    private bool hour22 = false;
    private bool hour23 = false;

    public int ID
    {
      get
      {
        return id;
      }
    }

    public bool Monday
    {
      get
      {
        return monday;
      }
    }

    public bool Tuesday
    {
      get
      {
        return tuesday;
      }
    }

    public bool Wednesday
    {
      get
      {
        return wednesday;
      }
    }

    public bool Thursday
    {
      get
      {
        return thursday;
      }
    }

    public bool Friday
    {
      get
      {
        return friday;
      }
    }

    public bool Saturday
    {
      get
      {
        return saturday;
      }
    }

    public bool Sunday
    {
      get
      {
        return sunday;
      }
    }

    public bool Hour0
    {
      get
      {
        return hour0;
      }
    }

    public bool Hour1
    {
      get
      {
        return hour1;
      }
    }

    public bool Hour2
    {
      get
      {
        return hour2;
      }
    }

    public bool Hour3
    {
      get
      {
        return hour3;
      }
    }

    public bool Hour4
    {
      get
      {
        return hour4;
      }
    }

    public bool Hour5
    {
      get
      {
        return hour5;
      }
    }

    public bool Hour6
    {
      get
      {
        return hour6;
      }
    }

    public bool Hour7
    {
      get
      {
        return hour7;
      }
    }

    public bool Hour8
    {
      get
      {
        return hour8;
      }
    }

    public bool Hour9
    {
      get
      {
        return hour9;
      }
    }

    public bool Hour10
    {
      get
      {
        return hour10;
      }
    }

    public bool Hour11
    {
      get
      {
        return hour11;
      }
    }

    public bool Hour12
    {
      get
      {
        return hour12;
      }
    }

    public bool Hour13
    {
      get
      {
        return hour13;
      }
    }

    public bool Hour14
    {
      get
      {
        return hour14;
      }
    }

    public bool Hour15
    {
      get
      {
        return hour15;
      }
    }

    public bool Hour16
    {
      get
      {
        return hour16;
      }
    }

    public bool Hour17
    {
      get
      {
        return hour17;
      }
    }

    public bool Hour18
    {
      get
      {
        return hour18;
      }
    }

    public bool Hour19
    {
      get
      {
        return hour19;
      }
    }

    public bool Hour20
    {
      get
      {
        return hour20;
      }
    }

    public bool Hour21
    {
      get
      {
        return hour21;
      }
    }

    public bool Hour22
    {
      get
      {
        return hour22;
      }
    }

    public bool Hour23
    {
      get
      {
        return hour23;
      }
    }

    /// <summary>
    /// Leaves ID 0 and all 31 flags false.
    /// </summary>
    public BIGTimeSlot24()
    {
    }

    /// <summary>
    /// Each of the 31 flag columns, plus ID, is read under the same name as its property. A NULL
    /// flag column leaves that flag false. Flags go through Conversion.GetBoolFromObjectValue on
    /// the column's text, so the result is whatever that helper makes of the string. The caller
    /// must have positioned the reader on a row, and every named column must exist in the result.
    /// </summary>
    public BIGTimeSlot24(ref SqlDataReader Reader)
    {
      if(!DBNull.Value.Equals(Reader["ID"]))
        id = Convert.ToInt32(Reader["ID"]);
      if(!DBNull.Value.Equals(Reader["Monday"]))
        monday = Conversion.GetBoolFromObjectValue(Reader["Monday"].ToString());
      if(!DBNull.Value.Equals(Reader["Tuesday"]))
        tuesday = Conversion.GetBoolFromObjectValue(Reader["Tuesday"].ToString());
      if(!DBNull.Value.Equals(Reader["Wednesday"]))
        wednesday = Conversion.GetBoolFromObjectValue(Reader["Wednesday"].ToString());
      if(!DBNull.Value.Equals(Reader["Thursday"]))
        thursday = Conversion.GetBoolFromObjectValue(Reader["Thursday"].ToString());
      if(!DBNull.Value.Equals(Reader["Friday"]))
        friday = Conversion.GetBoolFromObjectValue(Reader["Friday"].ToString());
      if(!DBNull.Value.Equals(Reader["Saturday"]))
        saturday = Conversion.GetBoolFromObjectValue(Reader["Saturday"].ToString());
      if(!DBNull.Value.Equals(Reader["Sunday"]))
        sunday = Conversion.GetBoolFromObjectValue(Reader["Sunday"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour0"]))
        hour0 = Conversion.GetBoolFromObjectValue(Reader["Hour0"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour1"]))
        hour1 = Conversion.GetBoolFromObjectValue(Reader["Hour1"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour2"]))
        hour2 = Conversion.GetBoolFromObjectValue(Reader["Hour2"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour3"]))
        hour3 = Conversion.GetBoolFromObjectValue(Reader["Hour3"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour4"]))
        hour4 = Conversion.GetBoolFromObjectValue(Reader["Hour4"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour5"]))
        hour5 = Conversion.GetBoolFromObjectValue(Reader["Hour5"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour6"]))
        hour6 = Conversion.GetBoolFromObjectValue(Reader["Hour6"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour7"]))
        hour7 = Conversion.GetBoolFromObjectValue(Reader["Hour7"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour8"]))
        hour8 = Conversion.GetBoolFromObjectValue(Reader["Hour8"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour9"]))
        hour9 = Conversion.GetBoolFromObjectValue(Reader["Hour9"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour10"]))
        hour10 = Conversion.GetBoolFromObjectValue(Reader["Hour10"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour11"]))
        hour11 = Conversion.GetBoolFromObjectValue(Reader["Hour11"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour12"]))
        hour12 = Conversion.GetBoolFromObjectValue(Reader["Hour12"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour13"]))
        hour13 = Conversion.GetBoolFromObjectValue(Reader["Hour13"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour14"]))
        hour14 = Conversion.GetBoolFromObjectValue(Reader["Hour14"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour15"]))
        hour15 = Conversion.GetBoolFromObjectValue(Reader["Hour15"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour16"]))
        hour16 = Conversion.GetBoolFromObjectValue(Reader["Hour16"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour17"]))
        hour17 = Conversion.GetBoolFromObjectValue(Reader["Hour17"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour18"]))
        hour18 = Conversion.GetBoolFromObjectValue(Reader["Hour18"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour19"]))
        hour19 = Conversion.GetBoolFromObjectValue(Reader["Hour19"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour20"]))
        hour20 = Conversion.GetBoolFromObjectValue(Reader["Hour20"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour21"]))
        hour21 = Conversion.GetBoolFromObjectValue(Reader["Hour21"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour22"]))
        hour22 = Conversion.GetBoolFromObjectValue(Reader["Hour22"].ToString());
      if(!DBNull.Value.Equals(Reader["Hour23"]))
        hour23 = Conversion.GetBoolFromObjectValue(Reader["Hour23"].ToString());

    }
  }

  /// <summary>
  /// Describes a weekly slot in two ways at once. One is a start day and end day with two time
  /// windows (StartTime/EndTime and StartTime2/EndTime2). The other is seven per-day flags loaded
  /// from numbered columns. Only the days and times have setters; the day flags, Positive and
  /// AllDays are fixed once built.
  /// </summary>
  public class BIGTimeSlot1
  {
    private int id = 0;
    private bool monday = false;
    private bool tuesday = false;
    private bool wednesday = false;
    private bool thursday = false;
    private bool friday = false;
    private bool saturday = false;
    private bool sunday = false;
    /// <summary>
    /// Both days start as Monday, so a row with NULL START_DAY and END_DAY reads as a
    /// Monday-to-Monday slot.
    /// </summary>
    private BIG.Static.Enum.DayOfWeek startDay = BIG.Static.Enum.DayOfWeek.Monday;
    private BIG.Static.Enum.DayOfWeek endDay = BIG.Static.Enum.DayOfWeek.Monday;
    /// <summary>
    /// These four stay DateTime.MinValue when their column is NULL or the parameterless constructor
    /// is used.
    /// </summary>
    private DateTime startTime = DateTime.MinValue;
    private DateTime endTime = DateTime.MinValue;
    private DateTime startTime2 = DateTime.MinValue;
    private DateTime endTime2 = DateTime.MinValue;
    private bool positive = false;
    private bool allDays = false;

    public int ID
    {
      get
      {
        return id;
      }
    }

    public BIG.Static.Enum.DayOfWeek StartDay
    {
      get
      {
        return startDay;
      }
      set
      {
        startDay = value;
      }
    }

    public BIG.Static.Enum.DayOfWeek EndDay
    {
      get
      {
        return endDay;
      }
      set
      {
        endDay = value;
      }
    }

    public DateTime StartTime
    {
      get
      {
        return startTime;
      }
      set
      {
        startTime = value;
      }
    }

    public DateTime EndTime
    {
      get
      {
        return endTime;
      }
      set
      {
        endTime = value;
      }
    }

    public DateTime StartTime2
    {
      get
      {
        return startTime2;
      }
      set
      {
        startTime2 = value;
      }
    }

    public DateTime EndTime2
    {
      get
      {
        return endTime2;
      }
      set
      {
        endTime2 = value;
      }
    }

    public bool Monday
    {
      get
      {
        return monday;
      }
    }

    public bool Tuesday
    {
      get
      {
        return tuesday;
      }
    }

    public bool Wednesday
    {
      get
      {
        return wednesday;
      }
    }

    public bool Thursday
    {
      get
      {
        return thursday;
      }
    }

    public bool Friday
    {
      get
      {
        return friday;
      }
    }

    public bool Saturday
    {
      get
      {
        return saturday;
      }
    }

    public bool Sunday
    {
      get
      {
        return sunday;
      }
    }

    public bool Positive
    {
      get
      {
        return positive;
      }
    }

    public bool AllDays
    {
      get
      {
        return allDays;
      }
    }

    /// <summary>
    /// Leaves the start and end day at Monday, all four times at DateTime.MinValue and every flag
    /// false.
    /// </summary>
    public BIGTimeSlot1()
    {
    }

    /// <summary>
    /// Reads the current row only. ID, the two days, the four times, Positive, AllDays and the
    /// seven ACTIVE_DAY columns must all be present, because a missing name throws.
    /// </summary>
    public BIGTimeSlot1(ref SqlDataReader Reader)
    {
      if(!DBNull.Value.Equals(Reader["ID"]))
        id = Convert.ToInt32(Reader["ID"]);
      // This is an unboxing cast, not a conversion. The boxed column value must be exactly the
      // enum's underlying type or the enum itself, or an InvalidCastException is thrown. A column
      // whose type does not box to that type fails here, even where Convert.ToInt32 would succeed.
      if(!DBNull.Value.Equals(Reader["START_DAY"]))
        startDay = (Static.Enum.DayOfWeek) Reader["START_DAY"];
      if(!DBNull.Value.Equals(Reader["END_DAY"]))
        endDay = (Static.Enum.DayOfWeek) Reader["END_DAY"];
      // The ITCultureInfo culture matters only if the time column arrives as text; a DateTime
      // value passes through unchanged.
      if(!DBNull.Value.Equals(Reader["START_TIME"]))
        startTime = Convert.ToDateTime(Reader["START_TIME"],BIG.Static.BIG.ITCultureInfo());
      if(!DBNull.Value.Equals(Reader["END_TIME"]))
        endTime = Convert.ToDateTime(Reader["END_TIME"],BIG.Static.BIG.ITCultureInfo());
      if(!DBNull.Value.Equals(Reader["START_TIME2"]))
        startTime2 = Convert.ToDateTime(Reader["START_TIME2"],BIG.Static.BIG.ITCultureInfo());
      if(!DBNull.Value.Equals(Reader["END_TIME2"]))
        endTime2 = Convert.ToDateTime(Reader["END_TIME2"],BIG.Static.BIG.ITCultureInfo());
      if(!DBNull.Value.Equals(Reader["POSITIVE"]))
        positive = Conversion.GetBoolFromObjectValue(Reader["POSITIVE"].ToString());
      if(!DBNull.Value.Equals(Reader["ALL_DAYS"]))
        allDays = Conversion.GetBoolFromObjectValue(Reader["ALL_DAYS"].ToString());
      // Day columns are numbered from Monday: ACTIVE_DAY_0 fills Monday and ACTIVE_DAY_6 fills
      // Sunday. Reordering these pairs would shift every day flag by one or more days.
      if (!DBNull.Value.Equals(Reader["ACTIVE_DAY_0"]))
        monday = Conversion.GetBoolFromObjectValue(Reader["ACTIVE_DAY_0"].ToString());
      if (!DBNull.Value.Equals(Reader["ACTIVE_DAY_1"]))
        tuesday = Conversion.GetBoolFromObjectValue(Reader["ACTIVE_DAY_1"].ToString());
      if (!DBNull.Value.Equals(Reader["ACTIVE_DAY_2"]))
        wednesday = Conversion.GetBoolFromObjectValue(Reader["ACTIVE_DAY_2"].ToString());
      if (!DBNull.Value.Equals(Reader["ACTIVE_DAY_3"]))
        thursday = Conversion.GetBoolFromObjectValue(Reader["ACTIVE_DAY_3"].ToString());
      if (!DBNull.Value.Equals(Reader["ACTIVE_DAY_4"]))
        friday = Conversion.GetBoolFromObjectValue(Reader["ACTIVE_DAY_4"].ToString());
      if (!DBNull.Value.Equals(Reader["ACTIVE_DAY_5"]))
        saturday = Conversion.GetBoolFromObjectValue(Reader["ACTIVE_DAY_5"].ToString());
      if (!DBNull.Value.Equals(Reader["ACTIVE_DAY_6"]))
        sunday = Conversion.GetBoolFromObjectValue(Reader["ACTIVE_DAY_6"].ToString());
    }
  }

  /// <summary>
  /// A user–environment record with public setters and no reader constructor, so callers fill it
  /// one property at a time.
  /// </summary>
  public class BIGUserEnvironments
  {
    private int id = 0;
    private int idUser = 0;
    private int idEnvironment = 0;
    private int permission = 0;
    private int favourite = 0;
    /// <summary>
    /// Has no initializer, unlike the other fields, so Username is null rather than empty until it
    /// is set.
    /// </summary>
    private string username;
    private DateTime timestamp = DateTime.MinValue;
    private int read = 0;

    public int ID
    {
      get
      {
        return id;
      }
      set
      {
        id = value;
      }
    }
    
    public int ID_User
    {
      get
      {
        return idUser;
      }
      set
      {
        idUser = value;
      }
    }

    public int ID_Environment
    {
      get
      {
        return idEnvironment;
      }
      set
      {
        idEnvironment = value;
      }
    }

    public int Permission
    {
      get
      {
        return permission;
      }
      set
      {
        permission = value;
      }
    }

    public int Favourite
    {
      get
      {
        return favourite;
      }
      set
      {
        favourite = value;
      }
    }

    public string Username
    {
      get
      {
        return username;
      }
      set
      {
        username = value;
      }
    }

    /// <summary>
    /// Formats only the time of day on a 24-hour clock. For example, a timestamp at 2:05:09 PM
    /// gives "14:05:09". Any value not later than DateTime.MinValue, including the initial one,
    /// gives an empty string, so "00:00:00" is never shown for an unset time.
    /// </summary>
    public string Timestamp
    {
      get
      {
        if (timestamp.CompareTo(DateTime.MinValue) > 0)
          return timestamp.ToString("HH:mm:ss");
        else
          return "";
      }
    }

    /// <summary>
    /// Backed by the int field read, not a bool, so callers compare against numbers.
    /// </summary>
    public int Readonly
    {
      get
      {
        return read;
      }
      set
      {
        read = value;
      }
    }
    
    public BIGUserEnvironments()
    {
    }
  }

  /// <summary>
  /// A named function whose description is held in five language slots, plus a text list of
  /// protection-level IDs. The language given at construction decides which slot Description reads
  /// and writes.
  /// </summary>
  public class BIGUserFunction
  {
    private string name = "";
    /// <summary>
    /// The slot used for "it", and also the one filled from the plain DESCRIPTION column, since no
    /// DESCRIPTION_1040 column is read.
    /// </summary>
    private string description1040 = "";
    private string description1031 = "";
    private string description1033 = "";
    private string description1034 = "";
    private string description1036 = "";
    private string levelProtectionIDs = "";
    private int id = 0;
    /// <summary>
    /// Defaults to "it", so an instance built with the parameterless constructor reads and writes
    /// description1040.
    /// </summary>
    private string userLanguage = "it";

    public int ID
    {
      get
      {
        return id;
      }
      set
      {
        id = value;
      }
    }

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

    public string Description
    {
      get
      {
        string ret = "";
        // Matches by substring on the lowercased code, testing in the order it, en, es, fr, de.
        // "en-US" selects description1033 and "it-IT" selects description1040. The first test that
        // matches wins, so a code containing both "it" and "en" selects description1040.
        if (userLanguage.ToLower().Contains("it"))
          ret = description1040;
        else if (userLanguage.ToLower().Contains("en"))
          ret = description1033;
        else if (userLanguage.ToLower().Contains("es"))
          ret = description1034;
        else if (userLanguage.ToLower().Contains("fr"))
          ret = description1036;
        else if (userLanguage.ToLower().Contains("de"))
          ret = description1031;
        // Runs when the chosen slot is empty or no code matched. It takes the first non-empty slot
        // in the order 1040, 1033, 1034, 1036, 1031. For example, language "fr" with
        // description1036 empty and description1033 set to "Print" returns "Print". If all five
        // slots are empty, the result is "".
        if (ret == "")
          ret = description1040;
        if (ret == "")
          ret = description1033;
        if (ret == "")
          ret = description1034;
        if (ret == "")
          ret = description1036;
        if (ret == "")
          ret = description1031;
        return ret;
      }
      set
      {
        // Writes only the slot chosen by the same substring tests, after
        // Conversion.DelphiValueToString. If the language contains none of the five codes, the
        // value is not stored, and a later get returns the fallback chain instead.
        if (userLanguage.ToLower().Contains("it"))
          description1040 = Conversion.DelphiValueToString(value);
        else if (userLanguage.ToLower().Contains("en"))
          description1033 = Conversion.DelphiValueToString(value);
        else if (userLanguage.ToLower().Contains("es"))
          description1034 = Conversion.DelphiValueToString(value);
        else if (userLanguage.ToLower().Contains("fr"))
          description1036 = Conversion.DelphiValueToString(value);
        else if (userLanguage.ToLower().Contains("de"))
          description1031 = Conversion.DelphiValueToString(value);
      }
    }

    public string LevelProtectionIDs
    {
      get
      {
        return levelProtectionIDs;
      }
      set
      {
        // The stored value is the output of Conversion.DelphiValueToString, so the getter returns
        // the converted text.
        levelProtectionIDs = Conversion.DelphiValueToString(value);
      }
    }

    /// <summary>
    /// Leaves the language at "it", ID 0 and every text empty.
    /// </summary>
    public BIGUserFunction()
    {
    }

    /// <summary>
    /// Stores the language before reading columns, so Description on the built object follows that
    /// language. A null UserLanguage is accepted here, but then ToLower throws
    /// NullReferenceException in both Description accessors. LevelProtectionIDs is not read from
    /// the row and stays empty. The reader must already be on a row, and all six named columns must
    /// exist.
    /// </summary>
    public BIGUserFunction(string UserLanguage, ref SqlDataReader Reader)
    {
      userLanguage = UserLanguage;
      if(!DBNull.Value.Equals(Reader["ID"]))
        id = Convert.ToInt32(Reader["ID"]);
      if (!DBNull.Value.Equals(Reader["NAME"]))
        name = Conversion.SQLToStr(Reader["NAME"].ToString());
      if(!DBNull.Value.Equals(Reader["DESCRIPTION"]))
        description1040 = Conversion.SQLToStr(Reader["DESCRIPTION"].ToString());
      if (!DBNull.Value.Equals(Reader["DESCRIPTION_1031"]))
        description1031 = Conversion.SQLToStr(Reader["DESCRIPTION_1031"].ToString());
      if (!DBNull.Value.Equals(Reader["DESCRIPTION_1033"]))
        description1033 = Conversion.SQLToStr(Reader["DESCRIPTION_1033"].ToString());
      if (!DBNull.Value.Equals(Reader["DESCRIPTION_1034"]))
        description1034 = Conversion.SQLToStr(Reader["DESCRIPTION_1034"].ToString());
      if (!DBNull.Value.Equals(Reader["DESCRIPTION_1036"]))
        description1036 = Conversion.SQLToStr(Reader["DESCRIPTION_1036"].ToString());
    }
  }

  /// <summary>
  /// Uses the same language-slot scheme as BIGUserFunction, for a protection level with a numeric
  /// level, a version and a text list of function IDs.
  /// </summary>
  public class BIGUserLevelsProtection
  {
    private string description1040 = "";
    private string description1031 = "";
    private string description1033 = "";
    private string description1034 = "";
    private string description1036 = "";
    private string functionIDs = "";
    private int id = 0;
    private int levelProtection = 0;
    private int version = 0;
    /// <summary>
    /// Defaults to "it", so the parameterless constructor routes Description to description1040.
    /// </summary>
    private string userLanguage = "it";

    public int ID
    {
      get
      {
        return id;
      }
      set
      {
        id = value;
      }
    }

    public int LevelProtection
    {
      get
      {
        return levelProtection;
      }
      set
      {
        levelProtection = value;
      }
    }

    public int Version
    {
      get
      {
        return version;
      }
      set
      {
        version = value;
      }
    }


    public string Description
    {
      get
      {
        string ret = "";
        // Uses the same substring tests in the same order: it, en, es, fr, de. "de-DE" therefore
        // selects description1031.
        if (userLanguage.ToLower().Contains("it"))
          ret = description1040;
        else if (userLanguage.ToLower().Contains("en"))
          ret = description1033;
        else if (userLanguage.ToLower().Contains("es"))
          ret = description1034;
        else if (userLanguage.ToLower().Contains("fr"))
          ret = description1036;
        else if (userLanguage.ToLower().Contains("de"))
          ret = description1031;
        // Falls back through description1040, 1033, 1034, 1036 and 1031, taking the first
        // non-empty slot, and returns "" when all five are empty.
        if (ret == "")
          ret = description1040;
        if (ret == "")
          ret = description1033;
        if (ret == "")
          ret = description1034;
        if (ret == "")
          ret = description1036;
        if (ret == "")
          ret = description1031;
        return ret;
      }
      set
      {
        // Only the slot for a matched code is written, after Conversion.DelphiValueToString. An
        // unmatched language stores nothing.
        if (userLanguage.ToLower().Contains("it"))
          description1040 = Conversion.DelphiValueToString(value);
        else if (userLanguage.ToLower().Contains("en"))
          description1033 = Conversion.DelphiValueToString(value);
        else if (userLanguage.ToLower().Contains("es"))
          description1034 = Conversion.DelphiValueToString(value);
        else if (userLanguage.ToLower().Contains("fr"))
          description1036 = Conversion.DelphiValueToString(value);
        else if (userLanguage.ToLower().Contains("de"))
          description1031 = Conversion.DelphiValueToString(value);
      }
    }
    

    public string FunctionIDs
    {
      get
      {
        return functionIDs;
      }
      set
      {
        // Holds the converted form from Conversion.DelphiValueToString, not the assigned text.
        functionIDs = Conversion.DelphiValueToString(value);
      }
    }

    public BIGUserLevelsProtection()
    {
    }

    /// <summary>
    /// Stores the language first so Description reads the right slot. A null UserLanguage makes the
    /// Description accessors throw. The plain DESCRIPTION column fills description1040. FunctionIDs
    /// is not read from the row and stays empty until set.
    /// </summary>
    public BIGUserLevelsProtection(string UserLanguage, ref SqlDataReader Reader)
    {
      userLanguage = UserLanguage;
      if (!DBNull.Value.Equals(Reader["ID"]))
        id = Convert.ToInt32(Reader["ID"]);
      if(!DBNull.Value.Equals(Reader["LEVEL_PROTECTION"]))
        levelProtection = Convert.ToInt32(Reader["LEVEL_PROTECTION"]);
      if (!DBNull.Value.Equals(Reader["VERSION"]))
        version = Convert.ToInt32(Reader["VERSION"]);
      if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
        description1040 = Conversion.SQLToStr(Reader["DESCRIPTION"].ToString());
      if (!DBNull.Value.Equals(Reader["DESCRIPTION_1031"]))
        description1031 = Conversion.SQLToStr(Reader["DESCRIPTION_1031"].ToString());
      if (!DBNull.Value.Equals(Reader["DESCRIPTION_1033"]))
        description1033 = Conversion.SQLToStr(Reader["DESCRIPTION_1033"].ToString());
      if (!DBNull.Value.Equals(Reader["DESCRIPTION_1034"]))
        description1034 = Conversion.SQLToStr(Reader["DESCRIPTION_1034"].ToString());
      if (!DBNull.Value.Equals(Reader["DESCRIPTION_1036"]))
        description1036 = Conversion.SQLToStr(Reader["DESCRIPTION_1036"].ToString());
    }
  }
}
