/*
 * Builds a read-only record of one user's permission on a notification from the current
 * SqlDataReader row, copying each column only when it is not DBNull so that absent values keep the
 * field initializers.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;


using BIG.Static.Enum;
using BIG.Static;

namespace BIG.Database.Classes
{
	[ClassInterface(ClassInterfaceType.None), ComVisible(true)]
	public class BIGNotificationUsers : IBIGNotificationUsers
	{
		private int notificationID = -1;
		public int NotificationID
		{
			get { return notificationID; }
		}

		private int userID = -1;
		public int UserID
		{
			get { return userID; }
		}

		private NotificationKind notificationKind;
		public NotificationKind NotificationKind
		{
			get { return notificationKind; }
		}

		/// <summary>
		/// Defaults to -1, so a DBNull PERMISSION can be told apart from a stored 0; the user-group
		/// record defaults this field to 0 instead.
		/// </summary>
		private int permission = -1;
		public int Permission
		{
			get { return permission; }
		}

		private string userName = "";
		public string UserName
		{
			get { return userName; }
		}

		/// <summary>
		/// The properties have no setters, so an instance made here keeps -1 for both IDs and
		/// permission, the enum's zero value and an empty name.
		/// </summary>
		public BIGNotificationUsers()
		{
		}


		/// <summary>
		/// BIGNotificationUsers constructor
		/// </summary>
		/// <param name="Reader">Reader which carries all necessary data</param>
		public BIGNotificationUsers(ref SqlDataReader Reader)
		{
			// ID_NOTIFICATION
			if (!System.DBNull.Value.Equals(Reader["ID_NOTIFICATION"]))
			{
				this.notificationID = Convert.ToInt32(Reader["ID_NOTIFICATION"]);
			}

			// ID_USER
			if (!System.DBNull.Value.Equals(Reader["ID_USER"]))
			{
				this.userID = Convert.ToInt32(Reader["ID_USER"]);
			}

			// NOTIFICATION_KIND
			if (!System.DBNull.Value.Equals(Reader["NOTIFICATION_KIND"]))
			{
				// An integer outside the enum's named members passes this cast unchecked.
				this.notificationKind = (NotificationKind)Convert.ToInt32(Reader["NOTIFICATION_KIND"]);
			}

			// PERMISSION
			if (!System.DBNull.Value.Equals(Reader["PERMISSION"]))
			{
				this.permission = Convert.ToInt32(Reader["PERMISSION"]);
			}

			// USERNAME
			if (!System.DBNull.Value.Equals(Reader["USERNAME"]))
			{
				this.userName = Convert.ToString(Reader["USERNAME"]);
			}
		}

	}
}
