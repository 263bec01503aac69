/*
 * Builds an image or sound entry from the reader's current row, turning the binary column into a
 * Base64 string so it can be carried as text. A null column leaves name and format null, the
 * content empty and ID 0.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGImageSound
    {
        private int id;
        private string name;
        private string format;
        private string base64Content                = "";

        public int ID
        {
            get { return id; }
        }

        public string Name
        {
            get { return name; }
        }

        public string Base64Content
        {
            get { return base64Content; }
        }

        public string Format
        {
            get { return format; }
        }

        public BIGImageSound()
        {
        }

        public BIGImageSound(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id                      = Convert.ToInt32(Reader["ID"].ToString());

            if (!DBNull.Value.Equals(Reader["NAME"]))
                name                    = BIG.Static.Conversion.SQLToStr(Reader["NAME"].ToString());

            if (!DBNull.Value.Equals(Reader["FORMAT"]))
                format                  = BIG.Static.Conversion.SQLToStr(Reader["FORMAT"].ToString());

            // The cast requires the column to hold a byte array. For example, the three bytes 01
            // 02 03 become "AQID".
            if (!DBNull.Value.Equals(Reader["IMAGE"]))
                base64Content           = Convert.ToBase64String((System.Byte[])Reader["Image"]);
        }
    }
}
