/*
 * Time slot definition with an id, name, instance GUID, kind and default flag, plus one
 * BIGTimeSlot24 object and a list of BIGTimeSlot1 objects. The reader constructor fills only the
 * scalar fields. TimeSlot24 stays null and the list stays empty until a caller assigns them.
 */
using System;
using System.Collections.Generic;
using BIG.Static;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGTimeSlot
    {
        private int id;
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        private string name = "";
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string instanceGUiD = "";
        public string InstanceGUID
        {
            get { return instanceGUiD; }
            set { instanceGUiD = value; }
        }

        private Static.Enum.TimeSlotKind kind = Static.Enum.TimeSlotKind.Undefined;
        public Static.Enum.TimeSlotKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }

        private bool isDefault = false;
        public bool IsDefault
        {
            get { return isDefault; }
            set { isDefault = value; }
        }

        /// <summary>
        /// Null until assigned, so callers must check it before use.
        /// </summary>
        private BIGTimeSlot24 timeSlot24 = null;
        public BIGTimeSlot24 TimeSlot24
        {
            get { return timeSlot24; }
            set { timeSlot24 = value; }
        }

        private List<BIGTimeSlot1> listTimeSlot1 = new List<BIGTimeSlot1>();
        public List<BIGTimeSlot1> ListTimeSlot1
        {
            get { return listTimeSlot1; }
            set { listTimeSlot1 = value; }
        }

        public BIGTimeSlot()
        {
        }

        public BIGTimeSlot(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["NAME"]))
                name = Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));
            if (!DBNull.Value.Equals(Reader["INSTANCEGUID"]))
                instanceGUiD = Conversion.SQLToStr(Convert.ToString(Reader["INSTANCEGUID"]));
            // Unlike the other enum columns, KIND is unboxed and cast directly. The column value
            // must therefore be boxed as the enum's underlying integer type, or the cast throws
            // InvalidCastException.
            if (!DBNull.Value.Equals(Reader["KIND"]))
                kind = (Static.Enum.TimeSlotKind)Reader["KIND"];
            if (!DBNull.Value.Equals(Reader["IS_DEFAULT"]))
                isDefault = Conversion.GetBoolFromObjectValue((Convert.ToString(Reader["IS_DEFAULT"])));
        }
    }
}
