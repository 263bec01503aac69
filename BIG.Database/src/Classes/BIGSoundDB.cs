/*
 * Stores an audio clip as bytes in the IMAGES table, de-duplicated by an MD5 hash of its content.
 * Callers load the bytes with LoadFromFile, or with SetByteArray followed by CalculateHashCode, so
 * that HashCode matches the bytes before SaveChanges runs. On a new object, SaveChanges first
 * looks for an existing row with the same hash and adopts it, inserting only when none is found;
 * an object that already has a row is updated in place. The previous_ fields, refreshed by
 * UpdatePreviousValues, feed the change notes written to the trace.
 */
using BIG.Shared.Classes;
using System;
using BIG.Static;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using Enum = BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public class BIGSoundDB : BIGAbstractClassDB
    {
        private string name;
        private string previous_name = "";
        private string hashCode;
        private string previous_hashCode = "";
        private string format;
        private string previous_format = "";
        /// <summary>
        /// The hasher is created once in the constructor and reused for every hash.
        /// </summary>
        private MD5CryptoServiceProvider crypto;
        private byte[] streamByteArray;
        public string Name
        {
            get { return name; }
            set { name = Conversion.DelphiValueToString(value); }
        }

        /// <summary>
        /// Hash Code in esadecimale con la seguente stringa di formattazione: X2
        /// </summary>
        public string HashCode
        {
            get { return hashCode; }
            set { hashCode = Conversion.DelphiValueToString(value); }
        }

        /// <summary>
        /// Stream
        /// </summary>
        public Stream Audio
        {
            // Each read wraps the current byte array in a new MemoryStream; reading before any
            // bytes are set throws, because MemoryStream rejects a null buffer.
            get { return new MemoryStream(streamByteArray); }
        }

        public byte[] GetByteArray()
        {
            // The stored array itself is returned, so a caller that changes it alters this
            // object's audio without updating HashCode.
            return streamByteArray;
        }

        public void SetByteArray(byte[] ByteArray)
        {
            // The reference is stored without hashing, so call CalculateHashCode afterwards;
            // otherwise SaveChanges searches and writes with the old hash.
            streamByteArray = ByteArray;
        }


        public string Format
        {
            get { return format; }
            set { format = Conversion.DelphiValueToString(value); }
        }

        /// <summary>
		/// Costruttore
		/// </summary>
		/// <param name="DBConnectionString">Connessione al Database</param>
        /// <param name="TraceActive">Attiva Traccia</param>
        public BIGSoundDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
            this.crypto = new MD5CryptoServiceProvider();
        }

        /// <summary>
        /// The audio bytes are not part of this snapshot, so a new clip shows in the trace only
        /// through its hash.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            this.previous_name = this.name;
            this.previous_hashCode = this.hashCode;
            this.previous_format = this.format;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll, all three fields are written; otherwise only those that differ from the
        /// snapshot are written.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string r = "";

            try
            {
                if (bTraceAll || this.previous_name != this.name) AddDifferenceToTraceNote("NAME", previous_name, name, ref r);
                if (bTraceAll || this.previous_hashCode != this.hashCode) AddDifferenceToTraceNote("HASH_CODE", previous_hashCode, hashCode, ref r);
                if (bTraceAll || this.previous_format != this.format) AddDifferenceToTraceNote("FORMAT", previous_format, format, ref r);
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", e.Message);
            }

            return r;
        }

        protected override void SetTraceDetails()
        {
            traceArea = Enum.BlackBox.Area.Cad;
            traceSection = Enum.BlackBox.Section.Image;
            traceCategory = Enum.BlackBox.Category.Undefined;
            traceSubCategory = Enum.BlackBox.SubCategory.Undefined;
            fj = "IMAGES";
        }

        public void CalculateHashCode()
        {
            // MD5 yields 16 bytes, which the loop turns into 32 uppercase hex characters, two per
            // byte; for example, byte 0x0A becomes "0A". ComputeHash throws if no bytes are
            // loaded.
            byte[] HashCode = crypto.ComputeHash(this.streamByteArray);
            this.hashCode = "";
            for (int i = 0; i < 16; i++)
            {
                this.hashCode += HashCode[i].ToString("X2");
            }
        }

        /// <summary>
        /// Any read failure is logged and clears the bytes and hash, so the previous clip is not kept.
        /// </summary>
        public void LoadFromFile(string FilePath)
        {
            try
            {
                // ReadAllBytes loads the whole file into memory before hashing.
                streamByteArray = File.ReadAllBytes(FilePath);
                CalculateHashCode();
            }
            catch (Exception ex)
            {
                streamByteArray = null;
                hashCode = null;
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "LoadFromFile", ex.Message);
            }
        }

        /// <summary>
        /// Funzione di salvataggio.
        /// </summary>
        /// <param name="ExceptionMessage">Stringa vuota in caso di risposta con successo.</param>
        /// <returns>true = Operazione andata a buon fine - false = Errore Generico (vedi Log).</returns>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            // The result starts true: the insert and adopt paths leave it true, and only the
            // update's row count or an exception sets it false.
            bool result = true;

            SqlConnection cn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader rd = null;
            ExceptionMessage = "";

            try
            {
                cn.ConnectionString = connectionString;

                cmd = new SqlCommand();
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;

                cn.Open();
                // @HASHCODE is added before branching because both the duplicate lookup and the
                // UPDATE use it.
                cmd.Parameters.Add("@HASHCODE", System.Data.SqlDbType.NVarChar).Value = HashCode ?? "";
                if (fi == -1)
                {
                    cmd.CommandText = "SELECT * FROM IMAGES WHERE HASHCODE = @HASHCODE";
                    rd = cmd.ExecuteReader();
                    if (rd.HasRows)
                    {
                        rd.Read();
                        // The existing row's ID, NAME and FORMAT overwrite the local values, and
                        // no insert or trace entry is made.
                        fi = Convert.ToInt32(rd["ID"]);
                        name = rd["NAME"].ToString();
                        format = rd["FORMAT"].ToString();
                        rd.Close();
                    }
                    else
                    {
                        rd.Close();
                        // The bytes go to the IMAGE column as SqlDbType.Image.
                        cmd.Parameters.Add("@SOUND", System.Data.SqlDbType.Image).Value = streamByteArray;
                        cmd.Parameters.Add("@NAME", System.Data.SqlDbType.NVarChar).Value = name ?? "";
                        cmd.Parameters.Add("@FORMAT", System.Data.SqlDbType.NVarChar).Value = Format ?? "";
                        cmd.Parameters.Add("@USERNAME", System.Data.SqlDbType.NVarChar).Value = CurrentUsernameEdit ?? "";
                        cmd.CommandText = "SET NOCOUNT ON; " +
                            "INSERT INTO Images(NAME, HASHCODE, IMAGE, FORMAT, USERNAME, [TIMESTAMP]) " +
                            "VALUES (@NAME, " +
                                    "@HASHCODE, " +
                                    "@SOUND, " +
                                    "@FORMAT," +
                                    "@USERNAME, " +
                                    "GETDATE()) " +
                            "SELECT SCOPE_IDENTITY() AS ANAID;";
                        // SET NOCOUNT ON lets ExecuteScalar return the SCOPE_IDENTITY value, which
                        // is converted from decimal and stored in fi.
                        fi = Convert.ToInt32(cmd.ExecuteScalar());
                        if (this.traceActive) this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Create, cmd.CommandText, "New record ID = " + this.fi + " " + GetSaveChangesTraceNotes(true));
                    }
                }
                else
                {
                    // Every column is rewritten, whether or not it changed.
                    cmd.Parameters.Add("@SOUND", System.Data.SqlDbType.Image).Value = streamByteArray;
                    cmd.Parameters.Add("@NAME", System.Data.SqlDbType.NVarChar).Value = Name ?? "";
                    cmd.Parameters.Add("@FORMAT", System.Data.SqlDbType.NVarChar).Value = Format ?? "";
                    cmd.Parameters.Add("@USERNAME", System.Data.SqlDbType.NVarChar).Value = CurrentUsernameEdit ?? "";
                    cmd.CommandText = "UPDATE Images " +
                              "SET NAME=@NAME, " +
                                  "HASHCODE=@HASHCODE, " +
                                  "IMAGE = @SOUND, " +
                                  "FORMAT=@FORMAT, " +
                                  "USERNAME = @USERNAME, " +
                                  "[TIMESTAMP] = GETDATE() " +
                              "WHERE ID=" + fi + ";";
                    // The result is false when no row has an ID equal to fi; no timestamp
                    // condition is applied here.
                    result = (cmd.ExecuteNonQuery() > 0);

                    if (this.traceActive) this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Modify, cmd.CommandText, GetSaveChangesTraceNotes());
                }
                // This runs after both paths, so after an adopted duplicate the snapshot holds the
                // adopted name and format.
                this.UpdatePreviousValues();
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SaveChanges", e.Message);

                ExceptionMessage = e.Message;
                result = false;
            }
            finally
            {
                // The reader and the connection are closed on every path, including after an
                // exception.
                if (rd != null && !(rd.IsClosed)) rd.Close();
                if (cn != null && cn.State != ConnectionState.Closed) cn.Close();
            }

            return result;

        }

        /// <summary>
        /// Funzione di eliminazione
        /// </summary>
        /// <returns>true = Operazione andata a buon fine - false = Errore Generico (vedi Log).</returns>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool result = false;

            try
            {
                // Only this object is reset: fi becomes -1 and the bytes are dropped, so a later
                // SaveChanges goes down the insert path and its hash lookup.
                this.fi = -1;
                streamByteArray = null;
                result = true;
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "Delete", e.Message);

                result = false;
            }

            return result;
        }
    }
}
