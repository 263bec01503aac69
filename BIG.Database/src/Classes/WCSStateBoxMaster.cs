/*
 * Maps one row of WCS_STATEBOX_MASTER: visibility, position, size, an image ID and an owner ID,
 * plus raw image bytes that can be decoded into a System.Drawing Image. Each saved field has a
 * previous_ copy. UpdatePreviousValues refreshes the copies, and GetSaveChangesTraceNotes compares
 * them with the live fields so SaveChanges can skip an unchanged row. SaveChanges inserts when jv
 * is -1 and stores the SCOPE_IDENTITY() result in jv; otherwise it updates the row whose ID equals
 * jv. ID_IMAGE and ID_MASTER_FUNCTION are written as NULL unless their value is positive. Delete
 * removes that row and sets jv back to -1.
 */
using BIG.Shared.Classes;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;

namespace BIG.Database.Classes
{
    /// <summary>
    /// The connection string, logger, trace fields, jv and jw are inherited, not declared here;
    /// this class supplies the table-specific SQL and change tracking.
    /// </summary>
    public class WCSStateBoxMaster : BIGAbstractClassDB
    {
        #region Internal variables
        /// <summary>
        /// Starts at -1 and is written as is; only idImage and idMasterFunction get the NULL
        /// mapping.
        /// </summary>
        private int idCustomInterface = -1;
        public int IDCustomInterface { get { return idCustomInterface; } set { idCustomInterface = value; } }

        private bool visible;
        public bool Visible { get { return visible; } set { visible = value; } }

        private int left;
        public int Left { get { return left; } set { left = value; } }

        private int top;
        public int Top { get { return top; } set { top = value; } }

        private int height;
        public int Height { get { return height; } set { height = value; } }

        private int width;
        public int Width { get { return width; } set { width = value; } }

        /// <summary>
        /// Starts at -1. SaveChanges writes any value below 1 as NULL in ID_IMAGE.
        /// </summary>
        private int idImage = -1;
        public int IDImage { get { return idImage; } set { idImage = value; } }

        /// <summary>
        /// Raw encoded image bytes. SaveChanges neither compares nor writes them; only idImage is
        /// saved.
        /// </summary>
        private byte[] streamByteArray;
        /// <summary>
        /// Write-only: the bytes can be read back only through the Image property.
        /// </summary>
        public byte[] ImageByteArray { set { streamByteArray = value; } }
        /// <summary>
        /// Each get decodes the bytes again and returns a new Image that the caller owns, or null
        /// when no bytes were set. The MemoryStream is left open because Image.FromStream needs its
        /// stream for the life of the image. Bytes that are not a valid image make FromStream throw
        /// ArgumentException.
        /// </summary>
        public Image Image
        {
            get
            {
                if (streamByteArray != null)
                {
                    return Image.FromStream(new MemoryStream(streamByteArray));
                }
                
                return null;
            }
        }

        /// <summary>
        /// Starts at -1. SaveChanges writes any value below 1 as NULL in ID_MASTER_FUNCTION.
        /// </summary>
        private int idMasterFunction = -1;
        public int IDMasterFunction { get { return idMasterFunction; } set { idMasterFunction = value; } }

        #endregion

        #region Previous values
        /// <summary>
        /// Each previous_ default equals its live field's default, so a newly constructed object
        /// reports no differences until a property is set.
        /// </summary>
        private int previous_idCustomInterface = -1;

        private bool previous_visible;

        private int previous_left;

        private int previous_top;

        private int previous_width;

        private int previous_height;

        private int previous_idImage = -1;

        private int previous_idMasterFunction = -1;
        #endregion

        #region Constructors and destructors

        public WCSStateBoxMaster()
        {
        }

        public WCSStateBoxMaster(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// The logger is taken by ref and handed to the base. The catch blocks log through
        /// bigLogger only when it is not null.
        /// </summary>
        public WCSStateBoxMaster(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        #endregion

        /// <summary>
        /// Snapshots the eight saved fields. streamByteArray is not included, so changing only the
        /// image bytes never causes an UPDATE.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_idCustomInterface = idCustomInterface;
            previous_visible = visible;
            previous_left = left;
            previous_top = top;
            previous_width = width;
            previous_height = height;
            previous_idImage = idImage;
            previous_idMasterFunction = idMasterFunction;
        }

        /// <summary>
        /// For each field that differs from its snapshot, passes the column name, the old value and
        /// the new value to AddDifferenceToTraceNote, with Notes passed by ref. With no
        /// differences, "" is returned and SaveChanges skips the UPDATE. The comparison uses
        /// in-memory values: if idImage moves from 0 to -1, it is reported and an UPDATE runs,
        /// although both values are written as NULL.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            string Notes = "";

            if (previous_idCustomInterface != idCustomInterface)
            {
                AddDifferenceToTraceNote("ID_CUSTOM_INTERFACE", previous_idCustomInterface, idCustomInterface, ref Notes);
            }
            if (previous_visible != visible)
            {
                AddDifferenceToTraceNote("VISIBLE", previous_visible, visible, ref Notes);
            }
            if (previous_left != left)
            {
                AddDifferenceToTraceNote("LEFT", previous_left, left, ref Notes);
            }
            if (previous_top != top)
            {
                AddDifferenceToTraceNote("TOP", previous_top, top, ref Notes);
            }
            if (previous_width != width)
            {
                AddDifferenceToTraceNote("WIDTH", previous_width, width, ref Notes);
            }
            if (previous_height != height)
            {
                AddDifferenceToTraceNote("HEIGHT", previous_height, height, ref Notes);
            }
            if (previous_idImage != idImage)
            {
                AddDifferenceToTraceNote("ID_IMAGE", previous_idImage, idImage, ref Notes);
            }
            if (previous_idMasterFunction != idMasterFunction)
            {
                AddDifferenceToTraceNote("ID_MASTER_FUNCTION", previous_idMasterFunction, idMasterFunction, ref Notes);
            }

            return Notes;
        }

        /// <summary>
        /// Sets all four trace enums to NA, and sets jw to the same table name the SQL below
        /// targets.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.NA;
            traceSection = BIG.Static.Enum.BlackBox.Section.NA;
            traceCategory = BIG.Static.Enum.BlackBox.Category.NA;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.NA;

            jw = "WCS_STATEBOX_MASTER";
        }

        /// <summary>
        /// Forwards to the two-argument overload and discards the exception message, so callers get
        /// only the bool.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit)
        {
            string ExceptionMessage = "";
            return SaveChanges(CurrentUsernameEdit, out ExceptionMessage);
        }

        /// <summary>
        /// Returns true after an insert, after an update that affected at least one row, or when
        /// nothing changed. Returns false on any exception and puts the exception's message in
        /// ExceptionMessage.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool result = false;
            // Created before the try so that the finally block can close it, whether Open, the
            // command or the ID conversion throws.
            SqlConnection sc = new SqlConnection();

            ExceptionMessage = "";

            try
            {
                sc.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = sc;
                cmd.CommandType = CommandType.Text;
                // Only the username is a SQL parameter, and null becomes an empty string. Every
                // other value, including the NULL literals below, is concatenated into the command
                // text.
                cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                sc.Open();

                // Example: idImage 12 gives "12", while 0 or -1 gives the SQL literal NULL, so
                // ID_IMAGE is set to NULL.
                string strIDimage = "";
                if (idImage > 0)
                {
                    strIDimage = Convert.ToString(idImage);
                }
                else
                {
                    strIDimage = "NULL";
                }

                // Same rule as idImage: a positive value is written as a number, and 0 or a
                // negative value as NULL.
                string strIDmasterFunction = "";
                if (idMasterFunction > 0)
                {
                    strIDmasterFunction = Convert.ToString(idMasterFunction);
                }
                else
                {
                    strIDmasterFunction = "NULL";
                }

                // If jv is -1, the INSERT path runs; any other value takes the UPDATE path.
                if (jv == -1)
                {
                    // SET NOCOUNT ON suppresses the INSERT's row-count message. The trailing
                    // SELECT returns SCOPE_IDENTITY(), the identity value this INSERT generated,
                    // as the scalar. TIMESTAMP comes from the server clock through GETDATE().
                    cmd.CommandText =
                        "SET NOCOUNT ON; INSERT INTO" +
                        " WCS_STATEBOX_MASTER" +
                        " ([ID_CUSTOM_INTERFACE],[VISIBLE],[LEFT],[TOP],[WIDTH],[HEIGHT],[ID_IMAGE],[ID_MASTER_FUNCTION],[USERNAME],[TIMESTAMP])" +
                        " VALUES(" +
                        idCustomInterface.ToString() + "," +
                        BIG.Static.Conversion.GetBitFromBoolean(visible) + "," +
                        left.ToString() + "," +
                        top.ToString() + "," +
                        width.ToString() + "," +
                        height.ToString() + "," +
                        strIDimage + "," +
                        strIDmasterFunction + "," +
                        "@USERNAME, " +
                        "GETDATE())" + " SELECT SCOPE_IDENTITY() AS ANAID;";

                    // SCOPE_IDENTITY() comes back as a decimal, so Convert.ToInt32 narrows it
                    // before it is stored in jv.
                    jv = Convert.ToInt32(cmd.ExecuteScalar());
                    result = true;
                }
                else
                {
                    // An existing row is rewritten only when at least one saved field differs from
                    // its snapshot. Otherwise the call succeeds without sending any SQL.
                    if (GetSaveChangesTraceNotes().Length > 0)
                    {
                        // Rewrites every column with the same NULL mapping as the INSERT, and
                        // refreshes USERNAME and TIMESTAMP. The row is matched on jv.
                        cmd.CommandText =
                            "UPDATE WCS_STATEBOX_MASTER SET " +
                            "[ID_CUSTOM_INTERFACE]=" + idCustomInterface.ToString() + "," +
                            "[VISIBLE]=" + BIG.Static.Conversion.GetBitFromBoolean(visible) + "," +
                            "[LEFT]=" + left.ToString() + "," +
                            "[TOP]=" + top.ToString() + "," +
                            "[WIDTH]=" + width.ToString() + "," +
                            "[HEIGHT]=" + height.ToString() + "," +
                            "[ID_IMAGE]=" + strIDimage + "," +
                            "[ID_MASTER_FUNCTION]=" + strIDmasterFunction + ", USERNAME = @USERNAME, [TIMESTAMP] = GETDATE()" +
                            " WHERE ID=" + jv + ";";

                        // If no rows are affected, the result is false, but no exception is
                        // thrown, so UpdatePreviousValues below still runs.
                        result = (cmd.ExecuteNonQuery() > 0);
                    }
                    else
                    {
                        result = true;
                    }
                }

                // Reached only when nothing threw. A failed save therefore keeps the old snapshot,
                // and the next attempt finds the same differences.
                this.UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Logging happens only when bigLogger is set; the message is returned through
                // ExceptionMessage either way.
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                }

                ExceptionMessage = ex.Message;

                result = false;
            }
            finally
            {
                // The state check skips Close when Open never succeeded.
                if (sc != null && sc.State != ConnectionState.Closed)
                {
                    sc.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Deletes the row whose ID equals jv. Returns true whenever the command runs without an
        /// exception, even if it matched no rows. On failure it logs and returns false, and jv is
        /// left unchanged.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool result = false;
            SqlConnection sc = new SqlConnection();

            try
            {
                sc.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand { Connection = sc, CommandType = CommandType.Text };

                sc.Open();

                cmd.CommandText = "DELETE FROM WCS_STATEBOX_MASTER WHERE ID=" + jv;
                cmd.ExecuteNonQuery();
                // Setting jv to -1 makes a later SaveChanges on this object take the INSERT path.
                jv = -1;
                result = true;

            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                }

                result = false;
            }
            finally
            {
                if (sc != null && sc.State != ConnectionState.Closed)
                {
                    sc.Close();
                }
            }

            return result;
        }
    }
}
