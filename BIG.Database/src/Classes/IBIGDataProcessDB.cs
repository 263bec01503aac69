/*
 * Declares a stored data process: its folder, name, state flags, a time range with its unit, the
 * object and address it reads, the function applied, min/max ignore flags, the output variable,
 * and a kind and time.
 */
using System;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGDataProcessDB
    {
        #region ***     Database properties     ***

        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        #endregion

        #region ***     Database methods     ***

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool SaveChanges(string CurrentUsernameEdit);

        bool Delete(string CurrentUsernameEdit);
        #endregion

        int ID_Folder { get; set; }

        string Name { get; set; }

        bool Active { get; set; }

        bool Updated { get; set; }

        bool Deleted { get; set; }

        /// <summary>
        /// Range is a bare int; its unit is the separate Time_UM value in RangeUM, so the two must
        /// be read together.
        /// </summary>
        int Range { get; set; }

        Time_UM RangeUM { get; set; }

        DataProcessObjectKind ObjectKind { get; set; }

        int ID_Object { get; set; }
        string ObjectName { get; set; }

        string InstanceGUID { get; set; }
        string GatewayName { get; set; }
        string Address { get; set; }

        DataProcess_Function ProcessFunction { get; set; }

        bool IgnoreMinValue { get; set; }
        bool IgnoreMaxValue { get; set; }

        string LastProcessedTimeStampAsString { get; set; }
        int AddressesReadIntervalForModBusRangeID { get; set; }

        string OutputVariable { get; set; }

        bool RepeatElaborationWithoutValue { get; set; }

        DataProcessKind Kind { get; set; }
        /// <summary>
        /// Time has a DateTime form and a separate string form, TimeAsString, both settable.
        /// </summary>
        DateTime Time { get; set; }
        string TimeAsString { get; set; }
    }
}
