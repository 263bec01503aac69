/*
 * Holds one gateway setting: a name and value pair with its own ID and the ID of its gateway.
 * Values come either from a SqlDataReader row or from the public properties.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGGatewaySettings
    {
        private int _id;
        public int Id { get => _id; set => _id = value; }
        private int _idGateway;
        public int IdGateway { get => _idGateway; set => _idGateway = value; }
        private string _name = "";
        public string Name { get => _name; set => _name = value; }
        private string _value = "";
        public string Value { get => _value; set => _value = value; }

        public BIGGatewaySettings() { }
        /// <summary>
        /// Values are assigned through the properties. NAME and VALUE use ToString without
        /// Conversion.SQLToStr, so their text is kept unchanged.
        /// </summary>
        public BIGGatewaySettings(ref SqlDataReader Reader)
        {
            if (!System.DBNull.Value.Equals(Reader["ID"]))
                Id = Convert.ToInt32(Reader["ID"]);

            if (!System.DBNull.Value.Equals(Reader["NAME"]))
                Name = Reader["NAME"].ToString();
            if (!System.DBNull.Value.Equals(Reader["VALUE"]))
                Value = Reader["VALUE"].ToString();

            if (!System.DBNull.Value.Equals(Reader["ID_GATEWAY"]))
                IdGateway = Convert.ToInt32(Reader["ID_GATEWAY"]);
        }
    }

}
