using System;
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
	/** @addtogroup DatabaseClasses
	 * @{
	 */

	/// <summary>
	/// Database Class for item <code>WCSBlindShutterActuatorStateBoxMaster</code> in database.
	/// </summary>
	///
	public class WCSBlindShutterActuatorStateBoxMaster : BIGAbstractClassDB
	{
		/// <summary>
		/// One row of WCS_BLINDSHUTTERACTUATOR_STATEBOX_MASTER: where a box sits on a custom
		/// interface and which master function it shows. An ID of -1 marks a record that is not yet
		/// in the database.
		/// </summary>
		private int idCustomInterface = -1;
		private bool visible = false;
		private int left = 0;
		private int top = 0;
		private int width = 0;
		private int height = 0;
		/// <summary>
		/// -1 is the unset value. There is no device output here, so saving never writes
		/// DEVICES_CUSTOM_DESCRIPTIONS.
		/// </summary>
		private int idMasterFunction = -1;

		#region PROPERTIES
		public int IDCustomInterface
		{
			get { return idCustomInterface; }
			set
			{
				idCustomInterface = value;
			}
		}

		public bool Visible
		{
			get { return visible; }
			set
			{
				visible = value;
			}
		}

		public int Left
		{
			get { return left; }
			set
			{
				left = value;
			}
		}

		public int Top
		{
			get { return top; }
			set
			{
				top = value;
			}
		}

		public int Height
		{
			get { return height; }
			set
			{
				height = value;
			}
		}

		public int Width
		{
			get { return width; }
			set
			{
				width = value;
			}
		}

		public int IDMasterFunction
		{
			get { return idMasterFunction; }
			set
			{
				idMasterFunction = value;
			}
		}

		#endregion




		#region PREVIOUSVALUES
		/// <summary>
		/// Snapshot of the last saved state. The defaults equal the field defaults, so a fresh
		/// object reports no changes until a tracked property is set.
		/// </summary>
		private int previous_idCustomInterface = -1;
		private bool previous_visible = false;
		private int previous_left = 0;
		private int previous_top = 0;
		private int previous_width = 0;
		private int previous_height = 0;
		private int previous_idMasterFunction = -1;

		#endregion

		/// <summary>
		/// Normal constructor
		/// </summary>
		public WCSBlindShutterActuatorStateBoxMaster()
		{

		}

		/// <summary>
		/// Constructor with the values for creating a connection string to access the database and for activating the trace mechanism (shared at the application level).
		/// </summary>
		/// <param name="DBConnectionString">A string that contains everything necessary to get access to the database. Example: "Server=NOME_PC\\BIGDATABASE;Database=DB_BIG3000;Trusted_Connection=True" </param>
		/// <param name="TraceActive">True to register any change.</param>
		public WCSBlindShutterActuatorStateBoxMaster(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
		{

		}

		/// <summary>
		/// Constructor with the values for creating a connection string to access the database and for activating the trace mechanism (shared at the application level).
		/// </summary>
		/// <param name="BIGLogger">A Logger shared between classes of the application.</param>
		/// <param name="DBConnectionString">A string that contains everything necessary to get access to the database. Example: "Server=NOME_PC\\BIGDATABASE;Database=DB_BIG3000;Trusted_Connection=True" </param>
		/// <param name="TraceActive">True to register any change.</param>
		public WCSBlindShutterActuatorStateBoxMaster(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
		{

		}

		#region UPDATEPREVIOUSVALUES
		/// <summary>
		/// Save the current values in PreviousValues in order to retain them for any subsequent change.
		/// </summary>
		public override void UpdatePreviousValues()
		{
			// After this call GetSaveChangesTraceNotes returns an empty string until a tracked
			// field changes again.
			previous_idCustomInterface = idCustomInterface;
			previous_visible = visible;
			previous_left = left;
			previous_top = top;
			previous_width = width;
			previous_height = height;
			previous_idMasterFunction = idMasterFunction;
		}

		#endregion

		#region GETSAVECHANGESTRACENOTES


		/// <summary>
		/// Lists the tracked columns whose value differs from the snapshot. An empty result makes
		/// SaveChanges skip the update.
		/// </summary>
		protected override string GetSaveChangesTraceNotes()
		{
			string traceNote = "";

			if (previous_idCustomInterface != idCustomInterface)
			{
				AddDifferenceToTraceNote("ID_CUSTOM_INTERFACE", previous_idCustomInterface, idCustomInterface, ref traceNote);
			}

			if (previous_visible != visible)
			{
				AddDifferenceToTraceNote("VISIBLE", previous_visible, visible, ref traceNote);
			}

			if (previous_left != left)
			{
				AddDifferenceToTraceNote("LEFT", previous_left, left, ref traceNote);
			}

			if (previous_top != top)
			{
				AddDifferenceToTraceNote("TOP", previous_top, top, ref traceNote);
			}

			if (previous_width != width)
			{
				AddDifferenceToTraceNote("WIDTH", previous_width, width, ref traceNote);
			}

			if (previous_height != height)
			{
				AddDifferenceToTraceNote("HEIGHT", previous_height, height, ref traceNote);
			}

			if (previous_idMasterFunction != idMasterFunction)
			{
				AddDifferenceToTraceNote("ID_MASTER_FUNCTION", previous_idMasterFunction, idMasterFunction, ref traceNote);
			}


			return traceNote;

		}

		#endregion

		#region SETTRACEDETAILS

		/// <summary>
		/// Set the trace default fields
		/// </summary>
		protected override void SetTraceDetails()
		{
			traceArea = BlackBox.Area.UNDEFINED;
			traceSection = BlackBox.Section.UNDEFINED;
			traceCategory = BlackBox.Category.UNDEFINED;
			traceSubCategory = BlackBox.SubCategory.UNDEFINED;

			traceTableName = "WCS_BLINDSHUTTERACTUATOR_STATEBOX_MASTER";
		}

		#endregion

		#region SAVECHANGES

		/// <summary>
		/// Writes a new record using the current values when it's a new entry (ID&lt0) or writes the changed values to the database.
		/// </summary>
		/// <param name="CurrentUsernameEdit">The BIG3Web platform username</param>
		/// <returns>True if no exceptions ere raised.</returns>
		public override bool SaveChanges(string CurrentUsernameEdit)
		{

			// The exception message is discarded. A failure shows only as false and in the logger.
			return SaveChanges(CurrentUsernameEdit, out _);

		}


		/// <summary>
		/// Writes a new record using the current values when it's a new entry (ID&lt0) or writes the changed values to the database.
		/// </summary>
		/// <param name="CurrentUsernameEdit">The BIG3Web platform username</param>
		/// <param name="ExceptionMessage">Output parameter containing the exception message.</param>
		/// <returns>True if no exceptions ere raised.</returns>
		public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
		{
			bool ret = false;

			SqlConnection conn = new SqlConnection();
			ExceptionMessage = "";

			try
			{
				conn.ConnectionString = connectionString;
				SqlCommand comm = new SqlCommand
				{
					Connection = conn,
					CommandType = CommandType.Text
				};
				// A null username is stored as an empty string.
				comm.Parameters.AddWithValue("@username", CurrentUsernameEdit ?? "");


				conn.Open();

				// Only exactly -1 inserts. Any other value is treated as an existing row and
				// updated.
				if (ID == -1)
				{
					// SCOPE_IDENTITY in the same batch returns the identity made by this insert.
					// It comes back as numeric, hence Convert.ToInt32.
					comm.CommandText = "SET NOCOUNT ON; "
						+ "INSERT INTO WCS_BLINDSHUTTERACTUATOR_STATEBOX_MASTER "
						+ "([ID_CUSTOM_INTERFACE],[VISIBLE],[LEFT],[TOP],[WIDTH],[HEIGHT],[ID_MASTER_FUNCTION], [USERNAME], [TIMESTAMP]) "
						+ "VALUES("
						+ idCustomInterface + ","
						+ Conversion.GetBitFromBoolean(visible) + ","
						+ left + ","
						+ top + ","
						+ width + ","
						+ height + ","
						+ idMasterFunction
						+ ","
						+ "@username" + ","
						+ "GETDATE()"
						+ ") "
						+ "SELECT SCOPE_IDENTITY() AS ANAID;";

					ID = Convert.ToInt32(comm.ExecuteScalar());

					ret = true;

				}
				else
				{
					// With no tracked change no statement runs, and the save still counts as
					// successful.
					if (GetSaveChangesTraceNotes().Length > 0)
					{

						comm.CommandText = "UPDATE WCS_BLINDSHUTTERACTUATOR_STATEBOX_MASTER SET "
							+ "[ID_CUSTOM_INTERFACE]=" + idCustomInterface
							+ ",[VISIBLE]=" + Conversion.GetBitFromBoolean(visible)
							+ ",[LEFT]=" + left
							+ ",[TOP]=" + top
							+ ",[WIDTH]=" + width
							+ ",[HEIGHT]=" + height
							+ ",[ID_MASTER_FUNCTION]=" + idMasterFunction
							+
							", [USERNAME] = @username" +
							", [TIMESTAMP] = GETDATE()" +
							" WHERE ID=" + ID + ";";

						// True only when a row with this ID was updated.
						ret = (comm.ExecuteNonQuery() > 0);
					}
					else
					{
						ret = true;
					}
				}

				// Reached only without an exception. After a failure the snapshot still differs,
				// so the next save retries the same changes.
				UpdatePreviousValues();

			}
			catch (Exception exc)
			{
				// Exceptions never propagate. They are logged when a logger exists and returned
				// through ExceptionMessage.
				if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SaveChanges", exc.Message);
				ExceptionMessage = exc.Message;
				ret = false;
			}
			finally
			{
				if (!(conn is null) && conn.State != ConnectionState.Closed) conn.Close();
			}

			return ret;
		}

		#endregion

		#region DELETE

		/// <summary>
		/// Deletes the record by ID (the current one, in ID property).
		/// </summary>
		/// <param name="CurrentUsernameEdit">The BIG3Web platform username</param>
		/// <returns>True if no exceptions ere raised.</returns>
		public override bool Delete(string CurrentUsernameEdit)
		{
			bool ret = false;

			SqlConnection conn = new SqlConnection();

			try
			{

				conn.ConnectionString = connectionString;

				SqlCommand comm = new SqlCommand
				{
					Connection = conn,
					CommandType = CommandType.Text
				};


				conn.Open();

				comm.CommandText = "DELETE FROM WCS_BLINDSHUTTERACTUATOR_STATEBOX_MASTER WHERE ID=" + ID;
				// The affected row count is ignored, so Delete returns true even when no row
				// matched.
				comm.ExecuteNonQuery();

				// With ID back at -1, a later SaveChanges inserts a new row instead of updating
				// the deleted one.
				ID = -1;
				ret = true;

			}
			catch (Exception exc)
			{
				if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "Delete", exc.Message);
				ret = false;
			}
			finally
			{
				if (!(conn is null) && conn.State != ConnectionState.Closed) conn.Close();
			}

			return ret;
		}

		#endregion


	}

	/** @} */

}
