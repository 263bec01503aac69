/*
 * Defines two QR code entities: a simple one with name, description, content, kind, colour and
 * logo image id, and a derived one that adds a row id, a logo format and a replaced-content text.
 * The derived reader constructor first runs the base one, which reads the shared columns, then
 * reads its own two columns from the same row. ContentReplaced is never read from the row and is
 * left for callers to set.
 */
using BIG.Static;
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGQRCodeSimple
    {
        private string name = "";
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private string description = "";
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        /// <summary>
        /// Protected rather than private, so derived classes can reach the raw content directly.
        /// </summary>
        protected string content = "";
        public string Content
        {
            get { return content; }
            set { content = value; }
        }
        private Static.Enum.QRCodeKind kind;
        public Static.Enum.QRCodeKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }
        private string color = "";
        public string Color
        {
            get { return color; }
            set { color = value; }
        }
        /// <summary>
        /// Stays -1 when ID_IMAGE_LOGO is null.
        /// </summary>
        private int idLogo = -1;
        public int IDLogo
        {
            get { return idLogo; }
            set { idLogo = value; }
        }

        public BIGQRCodeSimple()
        {
        }

        /// <summary>
        /// Name and colour pass through SQLToStr, while description and content are kept exactly as
        /// Convert.ToString returns them. KIND goes through its string form before becoming an
        /// integer and then the enum.
        /// </summary>
        public BIGQRCodeSimple(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["NAME"]))
                name = Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                description = Convert.ToString(Reader["DESCRIPTION"]);
            if (!DBNull.Value.Equals(Reader["CONTENT"]))
                content = Convert.ToString(Reader["CONTENT"]);
            if (!DBNull.Value.Equals(Reader["KIND"]))
                kind = (Static.Enum.QRCodeKind)Convert.ToInt32(Reader["KIND"].ToString());
            if (!DBNull.Value.Equals(Reader["COLOR"]))
                color = Conversion.SQLToStr(Convert.ToString(Reader["COLOR"]));
            if (!DBNull.Value.Equals(Reader["ID_IMAGE_LOGO"]))
                idLogo = Convert.ToInt32(Reader["ID_IMAGE_LOGO"]);
        }
    }

    public class BIGQRCode : BIGQRCodeSimple
    {
        private int id;
        public int ID
        {
            get { return id; }
            set { id = value; }
        }
        /// <summary>
        /// Neither constructor reads this from the row, so it stays empty until a caller assigns
        /// it.
        /// </summary>
        private string contentReplaced = "";
        public string ContentReplaced
        {
            get { return contentReplaced; }
            set { contentReplaced = value; }
        }
        private string formatLogo = "";
        public string FormatLogo
        {
            get { return formatLogo; }
            set { formatLogo = value; }
        }

        public BIGQRCode()
        {
        }

        /// <summary>
        /// The row must contain every base column as well as ID and FORMAT_LOGO_IMAGE, because the
        /// base constructor reads its columns before this body runs.
        /// </summary>
        public BIGQRCode(ref SqlDataReader Reader) : base(ref Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["FORMAT_LOGO_IMAGE"]))
                formatLogo = Conversion.SQLToStr(Convert.ToString(Reader["FORMAT_LOGO_IMAGE"]));
        }
    }
}
