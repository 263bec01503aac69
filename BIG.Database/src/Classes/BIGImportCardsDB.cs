/*
 * Stores one import name as a row in IMPORT_CARDS and records each save or delete through the base
 * class trace. The object keeps importName next to a snapshot, previous_importName. SaveChanges
 * compares the two through GetSaveChangesTraceNotes to decide whether an UPDATE is needed, then
 * UpdatePreviousValues syncs them after any save that throws nothing. While fi is -1 a save
 * inserts, and the identity the insert returns is written into fi so later saves take the update
 * branch. Delete removes the row by fi and sets fi back to -1.
 */
using System;
using System.Data.SqlClient;
using Utility = BIG.Static.Conversion;
using Data = System.Data;
using Enum = BIG.Static.Enum;
using BIG.Shared.Classes;
using BIG.Static;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class BIGImportCardsDB: BIGAbstractClassDB, IBIGImportCardsDB
    {
        // --------------------------------------------------------
        // Properties
        // --------------------------------------------------------
        #region Properties
       
        private string importName = "";
     

        // -----------------------------------------

        // Previous Value Fields (For Trace)
        private string previous_importName = "";


        /// <summary>
        /// Setting the name changes only importName. previous_importName keeps the last saved value
        /// until UpdatePreviousValues runs, and that gap is how SaveChanges sees an edit.
        /// </summary>
        public string ImportName
        {
            get
            {
                return importName;
            }

            set
            {
                importName = value;
            }
        }

        #endregion

        // --------------------------------------------------------
        // Constructors
        // --------------------------------------------------------
        #region Constructors
        /// <summary>
        ///  Costruttore della classe
        /// </summary>
        public BIGImportCardsDB(): base() { }

        /// <summary>
        ///  Costruttore della classe
        /// </summary>  
        /// <param name="DBConnectionString">Stringa di connessione a db</param> 
        /// <param name="TraceActive">Trace di sistema</param>  
        public BIGImportCardsDB(string DBConnectionString, bool TraceActive): base(DBConnectionString, TraceActive) { }

        /// <summary>
        ///  Costruttore della classe
        /// </summary>
        /// <param name="BIGLogger">Riferimento a BIG.shared.classes.logger passata per ref</param> 
        /// <param name="DBConnectionString">Stringa di connessione a db</param> 
        /// <param name="TraceActive">Trace di sistema</param>  
        public BIGImportCardsDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive): base(ref BIGLogger, DBConnectionString, TraceActive) { }
        #endregion

        // --------------------------------------------------------
        // Override/implementation overload Functions/Procedures
        // --------------------------------------------------------
        #region Override/implementation overload Functions/Procedures
        public override void UpdatePreviousValues()
        {
            // Once the snapshot equals the current name, GetSaveChangesTraceNotes(false) returns
            // empty, so the next SaveChanges skips the UPDATE until the name changes again.
            previous_importName = importName;
        }

        /// <summary>
        ///  GetSaveChangesTraceNotes Restituisce la stringa di traccia del save changes
        /// </summary>
        /// <returns> traccia del save changes</returns> 
        /// <remarks>
        /// </remarks>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll true the name is always written into the notes, which the insert and
        /// delete traces use. With false it is written only when it differs from the snapshot, so
        /// an empty result means no change. An exception is logged and swallowed, and the notes
        /// built so far are returned, which SaveChanges then reads as no change.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
          string notes = "";
          try
          {
            // Example: previous "A" and current "B" adds an importName entry. Previous and current
            // both "A" with bTraceAll false adds nothing.
            if (bTraceAll || previous_importName != importName)
            {
              AddDifferenceToTraceNote("importName", previous_importName, importName, ref notes);
            }
          }
          catch (Exception e)
          {
            if (bigLogger != null)
            {
              bigLogger.Log(99, GetType().Name, "GetSaveChangesTraceNotes", e.Message);
            }
          }

          return notes; 
        }

        /// <summary>
        /// Funzione di traccia specifica per questa classe
        /// </summary> 
        /// <remarks>
        /// </remarks>
        protected override void  SetTraceDetails()
        {          
           traceArea = Enum.BlackBox.Area.General;
           traceSection = Enum.BlackBox.Section.General_User_Profiles;
           traceCategory = Enum.BlackBox.Category.User___General_Data;
           traceSubCategory = Enum.BlackBox.SubCategory.None;
           fj = "BIGImportCardsDB";            
        }

       
        protected override string GetTraceKeywords()
        {
          // The trace keyword is the current name, so after a rename it is the new name, not the
          // old one.
          return importName; 
        }

        /// <summary>
        /// Opens a new connection on every call and closes it in finally. The result is true after
        /// an insert, after an update that hits at least one row, or when nothing changed and no
        /// SQL ran. On an exception the message is logged and copied to ExceptionMessage, false is
        /// returned, and the snapshot is left as it was, so the same change is seen again on the
        /// next call.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool ret = false;

            SqlConnection conexion = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                conexion.ConnectionString = connectionString;
                SqlCommand comando = new SqlCommand();
                comando.Connection = conexion;
                comando.CommandType = Data.CommandType.Text;

                conexion.Open();

                if (fi == -1)
                {

                    // SET NOCOUNT ON with the trailing SELECT SCOPE_IDENTITY() lets ExecuteScalar
                    // return the identity made by this insert. The name goes through
                    // Utility.StrToSQL into a quoted literal, while the username is a parameter,
                    // with null turned into an empty string.
                    comando.CommandText = "SET NOCOUNT ON; INSERT INTO IMPORT_CARDS (IMPORT_NAME,username,timestamp) values ('" + Utility.StrToSQL(importName) + "',@USERNAME,GETDATE());SELECT SCOPE_IDENTITY() AS ANAID;";
                    comando.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                    // Restituisce l'ID appena generato
                    fi = Convert.ToInt32(comando.ExecuteScalar());

                    // The insert trace uses bTraceAll true, so the name appears even when it
                    // already matches the snapshot.
                    if (traceActive)
                    {
                        SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Insert, comando.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                    }
                    ret = true;
                }
                else
                {
                    // Change detection reuses the trace notes. An empty string means importName
                    // equals the last saved value, so the UPDATE and its trace are skipped and the
                    // call still returns true.
                    string tn = GetSaveChangesTraceNotes();
                    if (tn.Length > 0)
                    {
                        comando.CommandText = "UPDATE IMPORT_CARDS SET IMPORT_NAME = '" + Utility.StrToSQL(importName) + "', USERNAME = @USERNAME, TIMESTAMP = GETDATE()  WHERE  ID=" + ID.ToString();
                        comando.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                        // ret is true only when at least one row matched the WHERE clause. When
                        // none matched it stays false, but the snapshot is still updated below.
                        ret = (comando.ExecuteNonQuery() > 0);
                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Update, comando.CommandText, tn);
                        }
                        if (ret)
                        {
                            ret = true;
                        }
                    }
                    else
                    {
                        ret = true;
                    }

                }

                // Reached on every path that did not throw, including an update that matched no
                // row.
                UpdatePreviousValues();

            }
            catch (Exception e)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, GetType().Name, "SaveChanges", e.Message);
                }
                ExceptionMessage = e.Message;
                ret = false;
            }
            finally
            {
                // This covers both success and failure; a connection that never opened is already
                // Closed and is left alone.
                if (conexion != null)
                {
                    if (conexion.State != Data.ConnectionState.Closed)
                    {
                        conexion.Close();
                    }
                }
            }

            return ret;

        }

        /// <summary>
        /// Deletes the row whose ID equals fi and, if nothing throws, sets fi to -1 so a later
        /// SaveChanges inserts a new row; importName stays in memory. The affected row count is not
        /// read, so true is returned even when no row matched. An error is only logged, with no
        /// message passed back to the caller.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool ret = false;

            SqlConnection conexion = new SqlConnection();


            try
            {
                conexion.ConnectionString = connectionString;
                SqlCommand comando = new SqlCommand();
                comando.Connection = conexion;
                comando.CommandType = Data.CommandType.Text;

                conexion.Open();

                comando.CommandText = "DELETE FROM IMPORT_CARDS WHERE ID=" + fi.ToString();

                comando.ExecuteNonQuery();

                if (traceActive)
                {
                    // Runs before fi is reset, so the message shows the removed ID, and bTraceAll
                    // true records the name that was deleted.
                    SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Delete, comando.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }


                fi = -1;

                ret = true;


            }
            catch (Exception e)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, GetType().Name, "Delete", e.Message);
                }
                ret = false;
            }
            finally
            {
                if (conexion != null)
                {
                    if (conexion.State != Data.ConnectionState.Closed)
                    {
                        conexion.Close();
                    }
                }
            }


            return ret;

        }

        #endregion
    }
}
