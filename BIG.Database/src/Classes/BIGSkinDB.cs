/*
 * Manages a skin as a binary row in the same IMAGES table the image class uses, keyed by the MD5
 * hash of its bytes. Unlike the image class, SetByteArray recomputes the hash on every call, so
 * the hash always matches the stored bytes and has no public setter. SaveChanges either reuses an
 * existing row with the same hash or inserts a new one. Delete only writes a trace and resets
 * local state.
 */
using BIG.Shared.Classes;
using BIG.Static;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System;


namespace BIG.Database.Classes
{
    public class BIGSkinDB : BIGAbstractClassDB
    {
        private string name = "";
        private string hashCode = "";
        private string format = "";
        private System.Security.Cryptography.MD5CryptoServiceProvider crypto;
        private byte[] streamByteArray;
        

        public string Name
        {
            get { return name; }
            set { name = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        public string HashCode
        {
            get { return hashCode; }
        }

        /// <summary>
        /// Each read wraps the current bytes in a new MemoryStream; with null bytes the
        /// MemoryStream constructor throws.
        /// </summary>
        public Stream Skin { get { return new MemoryStream(streamByteArray); } }

        public byte[] GetByteArray()
        {
            return streamByteArray;
        }

        /// <summary>
        /// A null array gives an empty hash; any other array gives 32 uppercase hex characters from
        /// the 16 MD5 bytes. For example, a leading hash byte of 0xFF starts the hash with "FF".
        /// </summary>
        public void SetByteArray(byte[] ByteArray)
        {
            streamByteArray = ByteArray;
            this.hashCode = "";
            if (ByteArray != null)
            {
                byte[] hash = crypto.ComputeHash(ByteArray);
                for (int i = 0; i < 16; ++i)
                {
                    this.hashCode = this.hashCode + hash[i].ToString("X2");
                }
            }
        }

        public string Format
        {
            get { return format; }
            set { format = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        private string previous_name = "";
        private string previous_hashCode = "";
        private string previous_format = "";

        public BIGSkinDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) :
			base(ref BIGLogger, DBConnectionString, TraceActive)
		{
		
            crypto = new System.Security.Cryptography.MD5CryptoServiceProvider();
        }

		/// <summary>
		/// The hash is computed as in images: 16 MD5 bytes make 32 hex characters. Errors clear
		/// the bytes and hash, so the earlier state is not kept, and return false.
		/// </summary>
		public bool LoadFromFile(string FilePath)
		{
			try
			{
                SetByteArray(File.ReadAllBytes(FilePath));
            }
			catch (Exception)
			{
				SetByteArray(null);
				return false;
			}
			return true;
		}	
	

		/// <summary>
		/// Snapshots name, hash and format; SaveChanges calls it after any save that did not throw.
		/// </summary>
		public override void UpdatePreviousValues()
		{
			previous_name = name;
			previous_hashCode = hashCode;
			previous_format=format;
		}

		/// <summary>
		/// Lists only the fields that differ from the snapshot; unlike the image class, it has no
		/// catch and no list-all mode.
		/// </summary>
		protected override string GetSaveChangesTraceNotes()
		{
			string notes = "";
			if(previous_name != name)
				AddDifferenceToTraceNote("NAME", previous_name, name, ref notes);
			if(previous_hashCode != hashCode)
				AddDifferenceToTraceNote("HASH_CODE", previous_hashCode, hashCode, ref notes);
			if(previous_format != format)
				AddDifferenceToTraceNote("FORMAT", previous_format, format, ref notes);

			return notes;
		}

		/// <summary>
		/// Trace entries for skins carry no area, section or category.
		/// </summary>
		protected override void SetTraceDetails()
		{
			this.traceArea = BIG.Static.Enum.BlackBox.Area.NoArea;
			this.traceSection = BIG.Static.Enum.BlackBox.Section.NoSection;
			this.traceCategory = BIG.Static.Enum.BlackBox.Category.NoCategory;
			this.traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.NO_SUBCATEGORY;
			this.fj="IMAGES";
		}

        /// <summary>
        /// Follows the same hash lookup as images, so a skin whose bytes match an existing row
        /// adopts that row's fi, name and format. Neither the insert path nor the update path
        /// writes a trace.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
		{
			bool bChangesSaved=true;
			SqlConnection con=new SqlConnection();
			SqlCommand cmd;
			SqlDataReader sqlRead=null;
            ExceptionMessage = "";

            try
			{
				con.ConnectionString=connectionString;
				cmd = new SqlCommand();
				cmd.Connection=con;
				cmd.CommandType=System.Data.CommandType.Text;
				con.Open();

				cmd.Parameters.AddWithValue("@HASHCODE", hashCode ?? "");
				cmd.Parameters.AddWithValue("@FORMAT", format ?? "");
				cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

				if(fi == -1)
				{
					cmd.CommandText="SELECT * FROM IMAGES WHERE HASHCODE = @HASHCODE";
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
						// The reader is closed before the INSERT runs on the same command and
						// connection.
						sqlRead.Close();
						cmd.Parameters.Add("@SKIN", SqlDbType.Image).Value= this.GetByteArray();
						cmd.CommandText="SET NOCOUNT ON; INSERT INTO Images(NAME, HASHCODE, IMAGE, FORMAT, USERNAME, [TIMESTAMP]) VALUES ('"+ BIG.Static.Conversion.StrToSQL(this.name)+"', @HASHCODE, @SKIN, @FORMAT, @USERNAME, GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";
						fi = Convert.ToInt32(cmd.ExecuteScalar());
					}
				}
				else
				{
            		// Rewrites every column, including the bytes, and the result is false when no
            		// row matched.
            		cmd.Parameters.Add("@SKIN", SqlDbType.Image).Value= this.GetByteArray();
					cmd.CommandText = "UPDATE Images SET NAME='" + BIG.Static.Conversion.StrToSQL(this.name) + "', HASHCODE=@HASHCODE, IMAGE = @SKIN, FORMAT=@FORMAT, USERNAME = @USERNAME, [TIMESTAMP] = GETDATE() WHERE ID=" + fi.ToString() + ";";
					bChangesSaved = cmd.ExecuteNonQuery() > 0;
				}
				UpdatePreviousValues();
			}
			catch (Exception exc)
			{
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "SaveChanges", exc.Message);
                ExceptionMessage = exc.Message;
                bChangesSaved = false;
			}
			finally
			{
				if (sqlRead!=null && !sqlRead.IsClosed)
					sqlRead.Close();
				if(con!=null && con.State!=ConnectionState.Closed)
					con.Close();
			}
			return bChangesSaved;
		}

		/// <summary>
		/// Writes a delete trace when tracing is on, then sets fi back to -1; the IMAGES row itself
		/// is not removed.
		/// </summary>
		public override bool Delete(string CurrentUsernameEdit)
		{
			bool bChangesSaved=false;
			try
			{
				if(traceActive)
						SaveTrace(CurrentUsernameEdit,BIG.Static.Enum.BlackBox.Action.DELETE, "", "Removed record ID = " + fi.ToString());
				fi=-1;
				bChangesSaved=true;
			}
			catch (Exception exc)
			{
				if(bigLogger!=null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR,GetType().Name,  "Delete", exc.Message);
				bChangesSaved=false;
			}
			return bChangesSaved;
		}
	}
}
