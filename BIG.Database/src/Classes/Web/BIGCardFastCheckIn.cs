/*
 * Holds the input for a quick check-in: customer details, card template, room, areas, the validity
 * period as date and time strings, and notification ids. Nothing is parsed or validated here.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGCardFastCheckIn
    {
        public Static.Enum.CustomerStaffTypeID Kind { get; set; } = Static.Enum.CustomerStaffTypeID.Customer;

        public string CustomerSurname { get; set; } = "";

        public string CustomerName { get; set; } = "";

        public string CustomerEmailPersonal { get; set; } = "";

        public string CustomerPhonePersonal { get; set; } = "";

        /// <summary>
        /// -1 is the default for both IDCardTemplate and IDEnvironmentRoom when the caller sets
        /// nothing.
        /// </summary>
        public int IDCardTemplate { get; set; } = -1;

        public int IDEnvironmentRoom { get; set; } = -1;

        /// <summary>
        /// No initializer, so this stays null until assigned, unlike ListIDNotifications, which
        /// starts as an empty list.
        /// </summary>
        public List<int> ListIDAreas { get; set; }

        public string StartDate { get; set; } = "";

        public string StartTime { get; set; } = "";

        public string EndDate { get; set; } = "";

        public string EndTime { get; set; } = "";

        public List<int> ListIDNotifications { get; set; } = new List<int>();

        public BIGCardFastCheckIn()
        {

        }
    }
}
