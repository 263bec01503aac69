/*
 * Groups notification IDs by object kind for one device. The reader constructor first builds one
 * counter and one ID list for each index from 0 to the largest NotificationObjectKind value. It
 * then fills the device data and records the row's notification under its ObjectKind. Further rows
 * for the same device are merged with AddKindNotification, so each counter matches its list length
 * as long as both are changed only here.
 */
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace BIG.Database.Classes.Web
{
    public class BIGDeviceNotification
    {
        int idDevice;
        string description = "";
        int gatewayKind;
        string gatewayDescription = "";
        public List<int> Counters = new List<int>();
        public List<List<int>> IDNotifications = new List<List<int>>();

        public int IDDevice
        {
            get
            {
                return idDevice;
            }
        }
        public string Description
        {
            get
            {
                return description;
            }
        }
        public int GatewayKind
        {
            get
            {
                return gatewayKind;
            }
        }
        public string GatewayDescription
        {
            get
            {
                return gatewayDescription;
            }
        }

        /// <summary>
        /// ObjectKind must index an existing slot, so the lists must have been built by the reader
        /// constructor. Example: after a row with ObjectKind 2 and ID 15, calling this with (2, 15)
        /// changes nothing, while (2, 20) raises Counters[2] to 2 and appends 20.
        /// </summary>
        public void AddKindNotification(int ObjectKind, int IDNotification)
        {
            if (!IDNotifications[ObjectKind].Contains(IDNotification))
            {
                Counters[ObjectKind]++;
                IDNotifications[ObjectKind].Add(IDNotification);
            }
        }

        public BIGDeviceNotification()
        {

        }

        public BIGDeviceNotification(ref SqlDataReader Reader)
        {
            // Slots are sized by the largest enum value, not by the number of values, so the
            // ObjectKind column can be used directly as an index.
            for (int i = 0; i <= (int)Enum.GetValues(typeof(NotificationObjectKind)).Cast<NotificationObjectKind>().Max(); i++)
            {
                Counters.Add(0);
                IDNotifications.Add(new List<int>());
            }

            if (!System.DBNull.Value.Equals(Reader["ObjectID"]))
                idDevice = Convert.ToInt32(Reader["ObjectID"]);

            if (!System.DBNull.Value.Equals(Reader["DESCRIPTION"]))
                description = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));

            if (!System.DBNull.Value.Equals(Reader["GatewayDescription"]))
                gatewayDescription = Conversion.SQLToStr(Convert.ToString(Reader["GatewayDescription"]));

            if (!System.DBNull.Value.Equals(Reader["Kind"]))
                gatewayKind = Convert.ToInt32(Reader["Kind"]);

            if (!System.DBNull.Value.Equals(Reader["ObjectKind"]))
            {
                Counters[Convert.ToInt32(Reader["ObjectKind"])] = 1;
                IDNotifications[Convert.ToInt32(Reader["ObjectKind"])].Add(Convert.ToInt32(Reader["ID_Notification"]));
            }
        }
    }
}
