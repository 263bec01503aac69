/*
 * Maps one database row describing a card's link to an environment: the access time slots, area,
 * calendar, manufacturer system and kind of link. It works like the card classes: each column is
 * copied only when it is not NULL, otherwise the field keeps its declared default.
 * BIGCardEnvironmentExtended builds on this constructor to add descriptive text. The parameterless
 * constructor leaves every field at its default so callers can fill the properties themselves.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGCardEnvironment
    {
        private int id = 0;
        private bool active= false;
        private int idEnvironment=0;
        private int idTimeSlot = 0;

        /// <summary>
        /// The default 3 is kept when TYPE_ENVIRONMENT is NULL.
        /// </summary>
        private int environmentKind = 3;

        private Static.Enum.ManufacturerSystem accessControlManufacturerSystem = Static.Enum.ManufacturerSystem.Melveto_DUEH;

        private string instanceGUID = "";

        /// <summary>
        /// locked and timeSlotEnable are not read by the reader constructor; they keep the enum's
        /// zero value and false unless set through their properties.
        /// </summary>
        private Static.Enum.EnvironmentDeviceLockedState locked;

        private bool timeSlotEnable = false;

        private int idArea = 0;

        private int idCalendar = 0;
        private int idTimeslot2 = 0;

        /// <summary>
        /// Keeps the enum's zero value when CardEnvironmentKind is NULL.
        /// </summary>
        private Static.Enum.CardEnvironmentKind kind;



        public int ID
        {
            get { return this.id; }
            set { this.id = value; }
        }

        public int EnvironmentKind
        {
            get { return this.environmentKind; }
            set { this.environmentKind = value; }
        }

        public bool Active
        {
            get { return this.active; }
            set { this.active = value; }
        }

        public Static.Enum.ManufacturerSystem AccessControlManufacturerSystem
        {
            get { return this.accessControlManufacturerSystem; }
            set { this.accessControlManufacturerSystem = value; }
        }

        public string InstanceGUID
        {
            get { return this.instanceGUID; }
            set { this.instanceGUID = value; }
        }

        public int IDTimeSlot
        {
            get { return this.idTimeSlot; }
            set { this.idTimeSlot = value; }
        }

        public int IDEnvironment
        {
            get { return idEnvironment; }
            set { idEnvironment = value; }
        }

        public int IDArea
        {
            get { return this.idArea; }
            set { this.idArea = value; }
        }

        public Static.Enum.EnvironmentDeviceLockedState Locked
        {
            get { return this.locked; }
            set { this.locked = value; }
        }

        public bool TimeSlotEnable
        {
            get { return this.timeSlotEnable; }
            set { this.timeSlotEnable = value; }
        }

        public int IDCalendar
        {
            get { return this.idCalendar; }
            set { this.idCalendar = value; }
        }

        public int IDTimeSlot2
        {
            get { return this.idTimeslot2; }
            set { this.idTimeslot2 = value; }
        }

        public Static.Enum.CardEnvironmentKind Kind
        {
            get { return this.kind; }
            set { this.kind = value; }
        }



        public BIGCardEnvironment()
        {

        }

        /// <summary>
        /// Column names mix styles (TYPE_ENVIRONMENT, IDTimeSlots, IDEnvironment,
        /// CardEnvironmentKind) and must match the query exactly; a missing column makes the
        /// indexer throw.
        /// </summary>
        public BIGCardEnvironment(ref SqlDataReader Reader)
        {
            if (DBNull.Value.Equals(Reader["ID"]) == false)
            {
                this.id = System.Convert.ToInt32(Reader["ID"]);
            };

            if (DBNull.Value.Equals(Reader["TYPE_ENVIRONMENT"]) == false)
            {
                this.environmentKind = System.Convert.ToInt32(Reader["TYPE_ENVIRONMENT"]);
            };

            if (DBNull.Value.Equals(Reader["VALID"]) == false)
            {
                this.active = Static.Conversion.GetBoolFromObjectValue(Reader["VALID"].ToString());
            }

            if (DBNull.Value.Equals(Reader["MANUFACTURER_SYSTEM"]) == false)
            {
                // Cast without a range check; an unknown code is stored as a raw enum value.
                this.accessControlManufacturerSystem = (Static.Enum.ManufacturerSystem)Convert.ToInt32(Reader["MANUFACTURER_SYSTEM"]);
            }

            if (DBNull.Value.Equals(Reader["INSTANCEGUID"]) == false)
            {
                this.instanceGUID = System.Convert.ToString(Reader["INSTANCEGUID"]);
            };

            if (DBNull.Value.Equals(Reader["IDTimeSlots"]) == false)
            {
                this.idTimeSlot = System.Convert.ToInt32(Reader["IDTimeSlots"]);
            };

            if (DBNull.Value.Equals(Reader["IDEnvironment"]) == false)
            {
                this.idEnvironment = System.Convert.ToInt32(Reader["IDEnvironment"]);
            };



            if (DBNull.Value.Equals(Reader["ID_AREA"]) == false)
            {
                this.idArea = System.Convert.ToInt32(Reader["ID_AREA"]);
            };

            if (DBNull.Value.Equals(Reader["ID_CALENDAR"]) == false)
            {
                this.idCalendar = System.Convert.ToInt32(Reader["ID_CALENDAR"]);
            }

            // ID_TIMESLOT_2 is stored separately from IDTimeSlots; the two are not combined here.
            if (DBNull.Value.Equals(Reader["ID_TIMESLOT_2"]) == false)
            {
                this.idTimeslot2 = System.Convert.ToInt32(Reader["ID_TIMESLOT_2"]);
            }
            if (DBNull.Value.Equals(Reader["CardEnvironmentKind"]) == false)
            {
                this.kind = (Static.Enum.CardEnvironmentKind)System.Convert.ToInt32(Reader["CardEnvironmentKind"]);
            }

        }
    }
}
