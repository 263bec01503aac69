/*
 * Builds a read-only record of one user group's permission on a notification from the current row
 * of a SqlDataReader, which the caller must already have advanced with Read; each column is copied
 * only when it is not DBNull.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;


using BIG.Static.Enum;
using BIG.Static;

namespace BIG.Database.Classes
{
	[ClassInterface(ClassInterfaceType.None), ComVisible(true)]
	public class BIGNotificationUserGroups : IBIGNotificationUserGroups
	{
		private int notificationID = -1;
		public int NotificationID
		{
			get { return notificationID; }
		}

		private int userGroupID = -1;
		public int UserGroupID
		{
			get { return userGroupID; }
		}

		private NotificationKind notificationKind;
		public NotificationKind NotificationKind
		{
			get { return notificationKind; }
		}

		/// <summary>
		/// Unlike the IDs, permission has no initializer, so a DBNull PERMISSION column or the
		/// parameterless constructor leaves 0 rather than -1.
		/// </summary>
		private int permission;
		public int Permission
		{
			get { return permission; }
		}

		private string groupName = "";
		public string GroupName
		{
			get { return groupName; }
		}

		public BIGNotificationUserGroups()
		{
		}


		/// <summary>
		/// BIGNotificationUserGroups constructor
		/// </summary>
		/// <param name="Reader">Reader which carries all necessary data</param>
		public BIGNotificationUserGroups(ref SqlDataReader Reader)
		{
			// ID_NOTIFICATION
			if (!System.DBNull.Value.Equals(Reader["ID_NOTIFICATION"]))
			{
				// Columns are looked up by name, so a result set lacking any of the five names
				// makes the indexer throw and no object is built.
				this.notificationID = Convert.ToInt32(Reader["ID_NOTIFICATION"]);
			}

			// ID_USERGROUP
			if (!System.DBNull.Value.Equals(Reader["ID_USERGROUP"]))
			{
				this.userGroupID = Convert.ToInt32(Reader["ID_USERGROUP"]);
			}

			// NOTIFICATION_KIND
			if (!System.DBNull.Value.Equals(Reader["NOTIFICATION_KIND"]))
			{
				this.notificationKind = (NotificationKind)Convert.ToInt32(Reader["NOTIFICATION_KIND"]);
			}

			// PERMISSION
			if (!System.DBNull.Value.Equals(Reader["PERMISSION"]))
			{
				this.permission = Convert.ToInt32(Reader["PERMISSION"]);
			}

			// NAME_GROUP
			if (!System.DBNull.Value.Equals(Reader["NAME_GROUP"]))
			{
				this.groupName = Convert.ToString(Reader["NAME_GROUP"]);
			}
		}
	}
}
