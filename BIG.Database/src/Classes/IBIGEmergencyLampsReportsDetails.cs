/*
 * Declares the contract for one report-detail record. It links an IdReport and an IdEmergencyLamp
 * with a start and end DateTime and an int Result, and each of these five values has a Previous_
 * mirror of the same type.
 */
using System;

namespace BIG.Database.Classes
{
    public interface IBIGEmergencyLampsReportsDetails 
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);

        #region Properties

        /// <summary>
        /// IdReport is a bare int with no navigation member, so nothing in this interface ties it
        /// to a report instance.
        /// </summary>
        int IdReport { get; set; }

        int IdEmergencyLamp { get; set; }

        DateTime TimestampStart { get; set; }

        DateTime TimestampEnd { get; set; }

        int Result { get; set; }

        #endregion

        #region Previous Properties

        int Previous_IdReport { get; set; }

        int Previous_IdEmergencyLamp { get; set; }

        DateTime Previous_TimestampStart { get; set; }

        DateTime Previous_TimestampEnd { get; set; }

        int Previous_Result { get; set; }

        #endregion
    }
}
