/*
 * Links one notification to one time slot, holding both IDs, the notification kind and the slot
 * name as read from a data-reader row.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGNotificationTimeSlots : IBIGNotificationTimeSlots
    {
        /// <summary>
        /// -1 remains when the ID column is NULL or the parameterless constructor is used, and
        /// notificationKind then keeps the enum's zero value.
        /// </summary>
        private int notificationID = -1;
        private int timeSlotID = -1;
        private BIG.Static.Enum.NotificationKind notificationKind;
        private string timeSlotName = "";

        public int NotificationID
        {
            get { return notificationID; }
        }

        public int TimeSlotID
        {
            get { return timeSlotID; }
        }

        public BIG.Static.Enum.NotificationKind NotificationKind
        {
            get { return notificationKind; }
        }

        public string TimeSlotName
        {
            get { return timeSlotName; }
        }

        public BIGNotificationTimeSlots()
        {

        }
        /// <summary>
        /// Reads the current row only, so the caller must advance the reader before constructing.
        /// </summary>
        public BIGNotificationTimeSlots(ref SqlDataReader Reader)
        {
            if (!Convert.IsDBNull(Reader["ID_NOTIFICATION"]))
                notificationID = Convert.ToInt32(Reader["ID_NOTIFICATION"]);

            if (!Convert.IsDBNull(Reader["ID_TIMESLOT"]))
                timeSlotID = Convert.ToInt32(Reader["ID_TIMESLOT"]);

            if (!Convert.IsDBNull(Reader["NOTIFICATION_KIND"]))
                notificationKind = (BIG.Static.Enum.NotificationKind)Convert.ToInt32(Reader["NOTIFICATION_KIND"]);

            if (!Convert.IsDBNull(Reader["TIMESLOT_NAME"]))
                timeSlotName = Convert.ToString(Reader["TIMESLOT_NAME"]);
        }


    }
}
