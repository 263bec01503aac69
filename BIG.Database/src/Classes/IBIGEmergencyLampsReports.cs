/*
 * Declares the contract for a report record. It has an integer key, edit-user and
 * connection-string fields, and bool-returning save and delete methods. Its seven current
 * properties are a name, a start and end DateTime, and four integers, and each is mirrored by a
 * Previous_ property of the same type.
 */
using System;

namespace BIG.Database.Classes
{
    public interface IBIGEmergencyLampsReports
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);

        #region Properties

        string Name { get; set; }

        /// <summary>
        /// The using System directive above lets DateTime appear unqualified in this interface.
        /// </summary>
        DateTime TimestampStart { get; set; }

        DateTime TimestampEnd { get; set; }

        /// <summary>
        /// Kind, ObjectKind, ObjectID and Result are plain ints, so the interface itself places no
        /// limit on their range.
        /// </summary>
        int Kind { get; set; }

        int ObjectKind { get; set; }

        int ObjectID { get; set; }

        int Result { get; set; }

        #endregion

        #region Previous Properties

        string Previous_Name { get; set; }

        DateTime Previous_TimestampStart { get; set; }

        DateTime Previous_TimestampEnd { get; set; }

        int Previous_Kind { get; set; }

        int Previous_ObjectKind { get; set; }

        int Previous_ObjectID { get; set; }

        int Previous_Result { get; set; }

        #endregion
    }
}
