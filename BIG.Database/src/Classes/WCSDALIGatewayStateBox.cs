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
	/// Database Class for item <code>WCSDALIGatewayStateBox</code> in database.
	/// </summary>
	///
	public class WCSDALIGatewayStateBox : BIGAbstractClassDB
	{
		/// <summary>
		/// One row of WCS_DALIGATEWAY_STATEBOX: where a box sits on a custom interface and which
		/// gateway channel it shows. An ID of -1 marks a record that is not yet in the database.
		/// </summary>
		private int idCustomInterface = -1;
		private bool visible = false;
		private int left = 0;
		private int top = 0;
		private int width = 0;
		private int height = 0;
		private int channel = -1;
		private int idDevice = -1;
		/// <summary>
		/// deviceName and deviceAddress are for display only. They are never saved or compared, so
		/// setting only these never causes an update.
		/// </summary>
		private string deviceName = "";
		private string deviceAddress = "";
		private string headerText = "";
		private bool headerVisible = true;
		/// <summary>
		/// Kind is stored as its integer value. Renumbering the enum members would change the
		/// meaning of rows already stored.
		/// </summary>
		private WCSStateBoxKind kind = WCSStateBoxKind.DALI_CHANNEL_LIGHTS;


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

		public int IDDevice
		{
			get { return idDevice; }
			set
			{
				idDevice = value;
			}
		}

		public string DeviceName
		{
			get { return deviceName; }
			set
			{
				// DeviceName goes through Conversion.DelphiValueToString, as HeaderText does, so
				// the getter returns the converted text.
				deviceName = Conversion.DelphiValueToString(value);
			}
		}

		public string DeviceAddress
		{
			get { return deviceAddress; }
			set
			{
				deviceAddress = value;
			}
		}

		/// <summary>
		/// Example: address "12" and name "Hall" give "12 - Hall", and an empty address gives just
		/// "Hall". Length is read here, so DeviceAddress must not be null.
		/// </summary>
		public string DeviceAddressAndName
		{
			get
			{
				if (deviceAddress.Length > 0)
				{
					return deviceAddress + " - " + deviceName;
				}
				else
				{
					return deviceName;
				}
			}
		}

		/// <summary>
		/// Channel is zero-based. The custom description key it maps to is Channel + 1.
		/// </summary>
		public int Channel
		{
			get { return channel; }
			set
			{
				channel = value;
			}
		}

		public string HeaderText
		{
			get { return headerText; }
			set
			{
				headerText = Conversion.DelphiValueToString(value);
			}
		}

		public bool HeaderVisible
		{
			get { return headerVisible; }
			set
			{
				headerVisible = value;
			}
		}

		public WCSStateBoxKind Kind
		{
			get { return kind; }
			set
			{
				kind = value;
			}
		}

		#endregion




		#region PREVIOUSVALUES
		/// <summary>
		/// Snapshot of the last saved state, including kind, so a change of Kind alone triggers an
		/// update. The defaults equal the field defaults.
		/// </summary>
		private int previous_idCustomInterface = -1;
		private bool previous_visible = false;
		private int previous_left = 0;
		private int previous_top = 0;
		private int previous_width = 0;
		private int previous_height = 0;
		private int previous_channel = -1;
		private int previous_idDevice = -1;
		private string previous_headerText = "";
		private bool previous_headerVisible = true;
		private WCSStateBoxKind previous_kind = WCSStateBoxKind.DALI_CHANNEL_LIGHTS;

		#endregion

		/// <summary>
		/// Normal constructor
		/// </summary>
		public WCSDALIGatewayStateBox()
		{

		}

		/// <summary>
		/// Constructor with the values for creating a connection string to access the database and for activating the trace mechanism (shared at the application level).
		/// </summary>
		/// <param name="DBConnectionString">A string that contains everything necessary to get access to the database. Example: "Server=NOME_PC\\BIGDATABASE;Database=DB_BIG3000;Trusted_Connection=True" </param>
		/// <param name="TraceActive">True to register any change.</param>
		public WCSDALIGatewayStateBox(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
		{

		}

		/// <summary>
		/// Constructor with the values for creating a connection string to access the database and for activating the trace mechanism (shared at the application level).
		/// </summary>
		/// <param name="BIGLogger">A Logger shared between classes of the application.</param>
		/// <param name="DBConnectionString">A string that contains everything necessary to get access to the database. Example: "Server=NOME_PC\\BIGDATABASE;Database=DB_BIG3000;Trusted_Connection=True" </param>
		/// <param name="TraceActive">True to register any change.</param>
		public WCSDALIGatewayStateBox(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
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
			previous_channel = channel;
			previous_idDevice = idDevice;
			previous_headerText = headerText;
			previous_headerVisible = headerVisible;
			previous_kind = kind;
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

			if (previous_channel != channel)
			{
				AddDifferenceToTraceNote("CHANNEL", previous_channel, channel, ref traceNote);
			}

			if (previous_idDevice != idDevice)
			{
				AddDifferenceToTraceNote("ID_DEVICE", previous_idDevice, idDevice, ref traceNote);
			}

			if (previous_headerText != headerText)
			{
				AddDifferenceToTraceNote("HEADER_TEXT", previous_headerText, headerText, ref traceNote);
			}

			if (previous_headerVisible != headerVisible)
			{
				AddDifferenceToTraceNote("HEADER_VISIBLE", previous_headerVisible, headerVisible, ref traceNote);
			}

			if (previous_kind != kind)
			{
				AddDifferenceToTraceNote("KIND", previous_kind, kind, ref traceNote);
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

			traceTableName = "WCS_DALIGATEWAY_STATEBOX";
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
					// KIND is last in the column list, and its value must stay last in VALUES.
					// SCOPE_IDENTITY in the same batch returns this insert's identity as numeric,
					// hence Convert.ToInt32. The insert does not write
					// DEVICES_CUSTOM_DESCRIPTIONS.
					comm.CommandText = "SET NOCOUNT ON; "
						+ "INSERT INTO WCS_DALIGATEWAY_STATEBOX "
						+ "([ID_CUSTOM_INTERFACE],[VISIBLE],[LEFT],[TOP],[WIDTH],[HEIGHT],[ID_DEVICE],[CHANNEL],[HEADER_TEXT],[HEADER_VISIBLE],[USERNAME], [TIMESTAMP], KIND) "
						+ "VALUES("
						+ idCustomInterface + ","
						+ Conversion.GetBitFromBoolean(visible) + ","
						+ left + ","
						+ top + ","
						+ width + ","
						+ height + ","
						+ idDevice + ","
						+ channel + ","
						+ "N'" + Conversion.StrToSQL(headerText) + "'" + ","
						+ Conversion.GetBitFromBoolean(headerVisible) + ","
						+ "@username" + ","
						+ "GETDATE()"
						+ "," + (int)kind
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

						comm.CommandText = "UPDATE WCS_DALIGATEWAY_STATEBOX SET "
							+ "[ID_CUSTOM_INTERFACE]=" + idCustomInterface
							+ ",[VISIBLE]=" + Conversion.GetBitFromBoolean(visible)
							+ ",[LEFT]=" + left
							+ ",[TOP]=" + top
							+ ",[WIDTH]=" + width
							+ ",[HEIGHT]=" + height
							+ ",[ID_DEVICE]=" + idDevice
							+ ",[CHANNEL]='" + channel + "'"
							+ ",[HEADER_TEXT]=N'" + Conversion.StrToSQL(headerText) + "'"
							+ ",[HEADER_VISIBLE]=" + Conversion.GetBitFromBoolean(headerVisible)
							+
							", [USERNAME] = @username" +
							", [TIMESTAMP] = GETDATE()" +
							",[KIND] = " + (int)kind +
							" WHERE ID=" + ID + ";";

						// The return value reflects only this update, not the description sync
						// below.
						ret = (comm.ExecuteNonQuery() > 0);

						// Keeps the channel's custom description equal to the header text. KEY is
						// one-based: Channel 0 maps to KEY 1 and Channel 7 to KEY 8.
						comm.CommandText = "UPDATE DEVICES_CUSTOM_DESCRIPTIONS " +
											   "SET [USERNAME] = @username" +
											   ", [TIMESTAMP] = GETDATE(), CUSTOM_DESCRIPTION=N'" + Conversion.StrToSQL(headerText) + "' " +
											   "WHERE [KEY]=" + (channel + 1) + " AND ID_DEVICE=" + idDevice + ";";

						// No description row matched, so one is created for this device and key.
						if (comm.ExecuteNonQuery() == 0)
						{
							comm.CommandText = "INSERT INTO DEVICES_CUSTOM_DESCRIPTIONS (ID_DEVICE, [KEY], CUSTOM_DESCRIPTION, [USERNAME], [TIMESTAMP]) " +
												   "VALUES (" + idDevice + ", " + (channel + 1) + ", " +
												   "N'" + Conversion.StrToSQL(headerText) + "', " +
												   "@username, " +
												   "GETDATE());";

							comm.ExecuteNonQuery();
						}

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

				comm.CommandText = "DELETE FROM WCS_DALIGATEWAY_STATEBOX WHERE ID=" + ID;
				// The affected row count is ignored, so Delete returns true even when no row
				// matched.
				comm.ExecuteNonQuery();

				// With ID back at -1, a later SaveChanges inserts a new row.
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
