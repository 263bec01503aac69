/*
 * Holds one card-programmer record: its instance GUID, gateway kind, description and IDMac, read
 * from the current row. A DBNull column keeps its default. Every field has a setter, so the object
 * can also be built by hand.
 */
namespace BIG.Database.Classes.Web
{
    using BIG.Static;
    using System;
    using System.Data.SqlClient;
    using Enum = BIG.Static.Enum;

    /// <summary>
    /// Classe di comodo utilizzata per la programmazione  
    /// </summary>
    public class BIGCardProgrammer
    {

        private string instanceguid = "";

        public string InstanceGUID
        {
            get { return instanceguid; }
            set { instanceguid = value; }
        }

        /// <summary>
        /// This cast default remains when KIND is null. Any integer read from the column is cast
        /// without a range check.
        /// </summary>
        private Enum.GatewayKind kind = (Enum.GatewayKind)999;

        public Enum.GatewayKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }


        private string description = "";

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        private int idMac = 0;

        public int IDMac
        {
            get { return idMac; }
            set { idMac = value; }
        }

        public BIGCardProgrammer()
        { }

        public BIGCardProgrammer(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["INSTANCEGUID"]))
                instanceguid = Conversion.SQLToStr(Reader["INSTANCEGUID"].ToString());
            if (!DBNull.Value.Equals(Reader["KIND"]))
                kind = (Enum.GatewayKind)Convert.ToInt32(Reader["KIND"]);
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                description = Conversion.SQLToStr(Reader["DESCRIPTION"].ToString());
            // SqlDataReader looks up the mixed-case name "IDMac" case-sensitively first and then
            // case-insensitively.
            if (!DBNull.Value.Equals(Reader["IDMac"]))
                idMac = Convert.ToInt32(Reader["IDMac"]);
        }
    }

}
