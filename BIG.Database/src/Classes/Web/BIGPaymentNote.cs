/*
 * Holds the header of a payment note read from one data-reader row, plus a list of detail lines
 * that the reader constructor leaves empty. Callers attach BIGPaymentNoteDetail objects through
 * Details after loading them separately. Dates are stored as text after Conversion.SQLToStr, and
 * amount and environment pass through Conversion.SQLToFloat. Null columns keep the empty-string
 * and zero defaults.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using BIG.Static;

namespace BIG.Database.Classes.Web
{
    public class BIGPaymentNote
    {
        private int id;
        private string identification                      = "";
        private string descriptionEntity                   = "";
        private string startDate                           = "";
        private string endDate                             = "";
        private string registrationDatetime                = "";
        private string notes                               = "";
        private double amount;
        private double idEnvironment;
        /// <summary>
        /// Starts as an empty list, so a freshly built note's Details is usable at once. Assigning
        /// Details replaces the list reference.
        /// </summary>
        private List<BIGPaymentNoteDetail> details         = new List<BIGPaymentNoteDetail>();

        public int                      ID                                  { get { return id; } }
        public string                   Identification                      { get { return identification; } }
        public string                   DescriptionEntity                   { get { return descriptionEntity; } }
        public string                   StartDate                           { get { return startDate; } }
        public string                   EndDate                             { get { return endDate; } }
        public string                   RegistrationDateTime                { get { return registrationDatetime; } }
        public string                   Notes                               { get { return notes; } }
        public double                   Amount                              { get { return amount; } }
        public double                   IDEnvironment                       { get { return idEnvironment; } }
        public List<BIGPaymentNoteDetail> Details                           { get { return details; } set { details = value; } }

        /// <summary>
        /// Leaves strings empty, numbers at 0 and Details as an empty list.
        /// </summary>
        public BIGPaymentNote()
        {
        }

        /// <summary>
        /// Uses only the reader's current row, and every column read below must be in the result
        /// set. Detail rows are not read here.
        /// </summary>
        public BIGPaymentNote(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id                                          = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["IDENTIFICATION"]))
                identification                              = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["IDENTIFICATION"]));

            if (!DBNull.Value.Equals(Reader["CUSTOM_DESCRIPTION"]))
                descriptionEntity                           = BIG.Static.Conversion.SQLToStr(Reader["CUSTOM_DESCRIPTION"].ToString());

            // The date columns go through ToString before SQLToStr, so a datetime value arrives as
            // culture-dependent text.
            if (!DBNull.Value.Equals(Reader["START_DATE"]))
                startDate                                   = BIG.Static.Conversion.SQLToStr(Reader["START_DATE"].ToString());

            if (!DBNull.Value.Equals(Reader["END_DATE"]))
                endDate                                     = BIG.Static.Conversion.SQLToStr(Reader["END_DATE"].ToString());

            if (!DBNull.Value.Equals(Reader["REGISTRATION_DATETIME"]))
                registrationDatetime                        = BIG.Static.Conversion.SQLToStr(Reader["REGISTRATION_DATETIME"].ToString());

            if (!DBNull.Value.Equals(Reader["NOTES"]))
                notes                                       = BIG.Static.Conversion.SQLToStr(Reader["NOTES"].ToString());

            // The amount is turned into text first and back into a number by
            // Conversion.SQLToFloat; a null AMOUNT leaves 0.
            if (!DBNull.Value.Equals(Reader["AMOUNT"]))
                amount                                      = BIG.Static.Conversion.SQLToFloat(Reader["AMOUNT"].ToString());

            if (!DBNull.Value.Equals(Reader["idEnvironment"]))
                idEnvironment                               = BIG.Static.Conversion.SQLToFloat(Reader["idEnvironment"].ToString());
        }
    }
}
