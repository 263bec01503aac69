/*
 * Holds one calendar record for building the calendar view. The reader constructor fills mostly
 * read-only fields from the current row, keeps defaults for DBNull columns, and turns the stored
 * integer colour into an HTML colour string. Only Visible and SlaveCalendarsIDs can change
 * afterwards. SlaveCalendarsCount comes from the query, while the ID list starts empty for callers
 * to fill, so nothing here keeps the two in step.
 */
namespace BIG.Database.Classes.Web
{
    using BIG.Static;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Drawing;
    using Enum = BIG.Static.Enum;

    /// <summary>
    /// Classe di comodo utilizzata per la creazione del calendario
    /// </summary>
    public class BIGCalendar
    {
        private int id = 0;

        /// <summary>
        /// Identificativo del calendario
        /// </summary>
        public int ID
        {
            get { return id; }
        }

        private string description = "";

        /// <summary>
        /// Descrizione del calendario
        /// </summary>
        public string Description
        {
            get { return description; }
        }

        /// <summary>
        /// The initializer makes a calendar active unless ACTIVE is present and converts to false.
        /// </summary>
        private bool active = true;

        /// <summary>
        /// Stato del calendario (attivo/non attivo)
        /// </summary>
        public bool Active
        {
            get { return active; }
        }

        private bool visible = true;

        /// <summary>
        /// Visibilità del calendario (visibile/non visibile)
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        private string name = "";

        /// <summary>
        /// Nome del calendario
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        private string color = "";

        /// <summary>
        /// Colore associato
        /// </summary>
        public string Color
        {
            get { return color; }
        }

        private Enum.CalendarSystemDefined systemDefined;

        public Enum.CalendarSystemDefined SystemDefined
        {
            get { return systemDefined; }
        }

        /// <summary>
        /// This cast default remains whenever the KIND column is null.
        /// </summary>
        private Enum.CalendarKind kind = (Enum.CalendarKind)1;

        public Enum.CalendarKind Kind
        {
            get { return kind; }
        }

        private string countryCode = "";

        public string CountryCode
        {
            get { return countryCode; }
        }

        private int slaveCalendarsCount = 0;

        public int SlaveCalendarsCount
        {
            get { return slaveCalendarsCount; }
        }

        private List<int> slaveCalendars = new List<int>();

        public List<int> SlaveCalendarsIDs
        {
            get { return slaveCalendars; }
            set { slaveCalendars = value; }
        }

        public BIGCalendar()
        { }

        public BIGCalendar(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                description = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));

            if (!DBNull.Value.Equals(Reader["NAME"]))
                name = Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));

            // ACTIVE is turned into a string and then into a bool by
            // Conversion.GetBoolFromObjectValue, so the column's type does not matter here.
            if (!DBNull.Value.Equals(Reader["ACTIVE"]))
                active = Conversion.GetBoolFromObjectValue(Convert.ToString(Reader["ACTIVE"]));

            if (!DBNull.Value.Equals(Reader["COLOR"]))
            {
                // The integer packs bytes from low to high. The low byte is passed as the first
                // argument to the three-argument FromArgb, which is red. Bits 8–15 become green,
                // bits 16–23 become blue, higher bits are dropped, and alpha is fully opaque. For
                // example, 0x123456 gives red 0x56, green 0x34 and blue 0x12.
                int OleColor = Convert.ToInt32(Reader["COLOR"]);

                int alpha = OleColor & (255);
                int blue = (OleColor & (255 << 8)) >> 8;
                int green = ((OleColor & (255 << 16))) >> 16;

                // A colour made by FromArgb is not a known colour, so ColorTranslator.ToHtml
                // returns the "#RRGGBB" form. The example above yields "#563412".
                color = ColorTranslator.ToHtml(System.Drawing.Color.FromArgb(alpha, blue, green));
            }

            if (!DBNull.Value.Equals(Reader["SYSTEM_DEFINED"]))
                systemDefined = (Enum.CalendarSystemDefined)Convert.ToInt32(Reader["SYSTEM_DEFINED"]);

            if (!DBNull.Value.Equals(Reader["KIND"]))
                kind = (Enum.CalendarKind)Convert.ToInt32(Reader["KIND"]);

            if (!DBNull.Value.Equals(Reader["COUNTRY_CODE"]))
                countryCode = Conversion.SQLToStr(Convert.ToString(Reader["COUNTRY_CODE"]));

            // This value is a count supplied by the query. It is not derived from
            // SlaveCalendarsIDs.
            if (!DBNull.Value.Equals(Reader["CALENDAR_SLAVE_COUNT"]))
                slaveCalendarsCount = Convert.ToInt32(Reader["CALENDAR_SLAVE_COUNT"]);
        }
    }
}
