/*
 * Maps one measure-unit row to an object with an ID, description, symbol and kind. Null columns
 * keep their defaults, so a unit with no KIND reports TimeZone.
 */
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGMeasureUnit
    {
        private int id;
        private string description = "";
        private string symbol = "";
        private MeasureUnitKind measureKind = MeasureUnitKind.TimeZone;

        public int ID { get { return id; } }
        public string Description { get { return description; } }
        public string Symbol { get { return symbol; } }
        public MeasureUnitKind MeasureKind { get { return measureKind; } }

        public BIGMeasureUnit()
        {
        }

        public BIGMeasureUnit(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                description = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));

            if (!DBNull.Value.Equals(Reader["SYMBOL"]))
                symbol = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["SYMBOL"]));

            // The stored integer is cast to MeasureUnitKind without a check, so a code outside the
            // enum is kept as an unnamed value rather than rejected.
            if (!DBNull.Value.Equals(Reader["KIND"]))
                measureKind = (MeasureUnitKind)Convert.ToInt32(Reader["KIND"]);
        }
    }
}
