/*
 * Holds one binary media row for the IMAGES table, identified by the MD5 hash of its bytes, and
 * tracks name, hash and format against a snapshot for trace notes. Bytes come in through
 * SetByteArray or LoadFromFile, but only LoadFromFile also computes the hash. After SetByteArray,
 * CalculateHashCode must run before SaveChanges so the stored hash matches the bytes. On insert,
 * SaveChanges first looks for a row with the same hash and adopts it instead of adding a
 * duplicate, and Delete touches no database rows.
 */
using System;
using System.IO;
using System.Drawing;
using System.Security.Cryptography;
using BIG.Shared.Classes;
using BIG.Static;
using System.Data.SqlClient;
using System.Data;

namespace BIG.Database.Classes
{
    // The ClassInterface attribute is set to 'ClassInterface.None' in order to prevent the .NET runc from
    // default generation of a class interface. It is goot practice to manually specify each public interface
    // which a COM class wishes to expose to its client. 
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGImageDB : BIGAbstractClassDB, IBIGImageDB
    {
        /// <summary>
        /// Name, hash and format are compared with the previous_ fields below. The byte array is
        /// not part of the snapshot, so a change in bytes only shows up through the hash.
        /// </summary>
        private string name = "";
        private string hashCode = "";
        /// <summary>
        /// One MD5 provider is created per object in the constructor and reused for every hash.
        /// </summary>
        private MD5CryptoServiceProvider crypto;
        private byte[] streamByteArray;
        private string format = "";

        /// <summary>
        /// Each read decodes a new Image from the bytes, except that formats "wav" and "mp3" return
        /// null. The comparison is case-sensitive, so a format of "WAV" is still decoded as an
        /// image.
        /// </summary>
        public Image Image
        {
            get
            {

                if (!format.Equals("wav") && !format.Equals("mp3"))
                    return Image.FromStream(new MemoryStream(streamByteArray));
                else
                    return null;
            }
        }

        /// <summary>
        /// Stores the array reference as given and leaves the hash unchanged; call
        /// CalculateHashCode afterwards to keep the two in step.
        /// </summary>
        public void SetByteArray(byte[] ByteArray)
        {
            streamByteArray = ByteArray;
        }

        public byte[] GetByteArray()
        {
            return streamByteArray;
        }

        public string Format
        {
            get { return format; }
            set { format = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        private string previous_name = "";
        private string previous_hashCode = "";
        private string previous_format = "";
        public string Name
        {
            get { return name; }
            set { name = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        public string HashCode
        {
            get { return hashCode; }
            set { hashCode = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        public BIGImageDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) :
            base(ref BIGLogger, DBConnectionString, TraceActive)
        {
            crypto = new MD5CryptoServiceProvider();
        }

        /// <summary>
        /// MD5 yields 16 bytes, each written as two uppercase hex digits, so the hash is always 32
        /// characters; for example, a first byte of 0x0A contributes "0A".
        /// </summary>
        public void CalculateHashCode()
        {
            byte[] hash = crypto.ComputeHash(streamByteArray);
            hashCode = "";
            for (int i = 0; i < 16; ++i)
            {
                hashCode = hashCode + hash[i].ToString("X2");
            }
        }

        /// <summary>
        /// Any failure is swallowed and clears the byte array and hash, so the previous ones are not kept.
        /// </summary>
        public void LoadFromFile(string FilePath)
        {
            try
            {
                // Reads the whole file, and the hash is computed only after that full read
                // succeeds.
                FileStream fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                streamByteArray = br.ReadBytes((int)fs.Length);
                br.Close();
                fs.Close();
                CalculateHashCode();
            }
            catch (Exception)
            {
                streamByteArray = null;
                hashCode = "";
            }
        }

        /// <summary>
        /// Snapshots name, hash and format; SaveChanges calls it after any save that did not throw.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_name = name;
            previous_hashCode = hashCode;
            previous_format = format;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll true all three fields are listed, as the insert trace does; otherwise
        /// only the fields that differ from the snapshot are listed. Errors are logged and the
        /// partial notes are returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string notes = "";
            try
            {
                if (bTraceAll || previous_name != name)
                    AddDifferenceToTraceNote("NAME", previous_name, name, ref notes);
                if (bTraceAll || previous_hashCode != hashCode)
                    AddDifferenceToTraceNote("HASHCODE", previous_hashCode, hashCode, ref notes);
                if (bTraceAll || previous_format != format)
                    AddDifferenceToTraceNote("FORMAT", previous_format, format, ref notes);
            }
            catch (Exception exc)
            {
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetSaveChangesTraceNotes", exc.Message);
            }
            return notes;
        }

        protected override void SetTraceDetails()
        {
            this.traceArea = BIG.Static.Enum.BlackBox.Area.DataManagement;
            this.traceSection = BIG.Static.Enum.BlackBox.Section.Multimedia;
            this.traceCategory = BIG.Static.Enum.BlackBox.Category.MULTIMEDIA_IMAGES;
            this.traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.NO_SUBCATEGORY;
            this.fj = "IMAGES";
        }

        protected override string GetTraceKeywords()
        {
            return name;
        }

        /// <summary>
        /// The result starts true, so adopting an existing row by hash counts as success. Only an
        /// UPDATE that matched no row, or an exception, returns false.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bChangesSaved = true;
            SqlConnection con = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader sqlRead = null;
            ExceptionMessage = "";

            try
            {
                con.ConnectionString = connectionString;
                cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = CommandType.Text;
                con.Open();

                cmd.Parameters.AddWithValue("@HASHCODE", hashCode ?? "");
                cmd.Parameters.AddWithValue("@FORMAT", format ?? "");
                cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                if (fi == -1)
                {
                    // If any row already has this hash, fi, name and format are taken from that
                    // row, replacing the local name and format, and nothing is inserted or traced.
                    cmd.CommandText = "SELECT * FROM IMAGES WHERE HASHCODE = @HASHCODE";
                    sqlRead = cmd.ExecuteReader();
                    if (sqlRead.HasRows)
                    {
                        sqlRead.Read();
                        fi = Convert.ToInt32(sqlRead["ID"]);
                        this.name = sqlRead["NAME"].ToString();
                        this.format = sqlRead["FORMAT"].ToString();
                        sqlRead.Close();
                    }
                    else
                    {
                        // The reader must be closed before the same command and connection run the
                        // INSERT.
                        sqlRead.Close();
                        // The byte array is bound as an image parameter, and the INSERT ends with
                        // SELECT SCOPE_IDENTITY(), whose value ExecuteScalar returns into fi.
                        cmd.Parameters.Add("@IMAGE", SqlDbType.Image).Value = this.GetByteArray();
                        cmd.CommandText = "SET NOCOUNT ON; INSERT INTO Images(NAME, HASHCODE, IMAGE, FORMAT, USERNAME, [TIMESTAMP]) VALUES ('" + BIG.Static.Conversion.StrToSQL(this.name) + "', @HASHCODE, @IMAGE, @FORMAT, @USERNAME, GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";
                        fi = Convert.ToInt32(cmd.ExecuteScalar());
                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.ADD, cmd.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                    }
                }
                else
                {
                    // The update rewrites every column, including the bytes, whether or not
                    // anything changed.
                    cmd.Parameters.Add("@IMAGE", SqlDbType.Image).Value = this.GetByteArray();
                    cmd.CommandText = "UPDATE Images SET NAME='" + BIG.Static.Conversion.StrToSQL(this.name) + "', HASHCODE=@HASHCODE, IMAGE = @IMAGE, FORMAT=@FORMAT, USERNAME = @USERNAME, [TIMESTAMP] = GETDATE() WHERE ID=" + fi.ToString() + ";";
                    bChangesSaved = cmd.ExecuteNonQuery() > 0;

                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.EDIT, cmd.CommandText, GetSaveChangesTraceNotes());
                }
                // Runs on both paths when nothing threw, so the snapshot matches what was saved or
                // adopted.
                UpdatePreviousValues();
            }
            catch (Exception exc)
            {
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "SaveChanges " + this.name + "|" + this.hashCode, exc.Message);
                ExceptionMessage = exc.Message;
                bChangesSaved = false;
            }
            finally
            {
                if (sqlRead != null && !sqlRead.IsClosed)
                    sqlRead.Close();
                if (con != null && con.State != ConnectionState.Closed)
                    con.Close();
            }
            return bChangesSaved;
        }

        /// <summary>
        /// Clears only the local state: fi goes back to -1 and the bytes to null. No SQL runs and
        /// no trace is written, so the IMAGES row stays in the table.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bChangesSaved = false;
            try
            {
                fi = -1;
                streamByteArray = null;
                bChangesSaved = true;
            }
            catch (Exception exc)
            {
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "Delete", exc.Message);
                bChangesSaved = false;
            }
            return bChangesSaved;
        }
    }
}
