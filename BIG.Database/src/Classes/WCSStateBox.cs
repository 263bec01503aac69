/*
 * Holds the position, size, visibility, command and state addresses, header, image ids and click
 * text of one state box, and writes them to the WCS_STATEBOX table. Setters only store values.
 * UpdatePreviousValues copies them into the previous_ fields, and GetSaveChangesTraceNotes
 * compares the two sets. SaveChanges inserts a row when jv is -1 and reads back the new identity
 * into jv; otherwise it runs an UPDATE only when that comparison finds a difference. Either way it
 * then calls UpdatePreviousValues, so the next comparison starts from what was just saved. Delete
 * removes the row by jv and sets jv back to -1.
 */
using System;

using BIG.Static;
using BIG.Static.Enum.BlackBox;
using BIG.Shared.Classes;
using System.Data;
using System.Data.SqlClient;

namespace BIG.Database.Classes {
	public class WCSStateBox : BIGAbstractClassDB {
		#region Field
		private bool visible = false;
		private int left = 0;
		private int top = 0;
		private int width = 0;
		private int height = 0;
		private string addressCommand = "";
		private string addressCommandName = "";
		private string addressState = "";
		private string addressStateName = "";
		private string instanceGuid = "";
		private string headerText = "";
		private bool headerVisible = true;
		private bool stateVisible = true;
		/// <summary>
		/// -1 marks no image here, but SaveChanges writes NULL for any id not above 0, so 0 or a
		/// negative id is stored as NULL too.
		/// </summary>
		private int idImageOn = -1;
		private int idImageOff = -1;
		/// <summary>
		/// Raw image bytes, set only through ImageByteArrayOn and ImageByteArrayOff. They are
		/// neither compared nor saved; ImageOn and ImageOff decode them on each read.
		/// </summary>
		private byte[] streamByteArrayOn;
		private byte[] streamByteArrayOff;
		private string onClick = "";

		/// <summary>
		/// The previous_ fields hold the values from the last UpdatePreviousValues call. There are
		/// none for the two name fields or the byte arrays, so changing only those leaves
		/// GetSaveChangesTraceNotes empty.
		/// </summary>
		private int idCustomInterface = -1;
		private bool previous_visible = false;
		private int previous_left = 0;
		private int previous_top = 0;
		private int previous_width = 0;
		private int previous_height = 0;
		private string previous_addressCommand = "";
		private string previous_addressState = "";
		private string previous_instanceGuid = "";
		private string previous_headerText = "";
		private bool previous_headerVisible = true;
		private bool previous_stateVisible = true;
		private int previous_idImageOn = -1;
		private int previous_idImageOff = -1;
		private string previous_onClick = "";

		private int previous_idCustomInterface = -1;
		#endregion

		#region Constructors
		public WCSStateBox() {
		}

		public WCSStateBox(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive) {
		}

		public WCSStateBox(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive) {
		}
		#endregion

		#region Property
		public int IDCustomInterface {
			get { return idCustomInterface; }
			set {	idCustomInterface = value;	}
		}

		public bool Visible {
			get { return visible; }
			set {	visible = value; }
		}

		public int Left {
			get { return left; }
			set { left = value; }
		}

		public int Top {
			get { return top; }
			set { top = value; }

		}

		public int Height {
			get { return height; }
			set { height = value; }
		}

		public int Width {
			get { return width; }
			set { width = value; }
		}

		public string AddressCommand {
			get { return addressCommand; }
			// The value passes through Conversion.DelphiValueToString before it is stored, as in
			// every string setter of this class.
			set { addressCommand = Conversion.DelphiValueToString(value); }
		}

		public string AddressState {
			get { return addressState; }
			set { addressState = Conversion.DelphiValueToString(value);	}
		}

		public string AddressCommandName {
			get { return addressCommandName; }
			set { addressCommandName = Conversion.DelphiValueToString(value); }
		}

		/// <summary>
		/// Joins the address and its name with one space, and drops the space when the name is
		/// empty. For example, address "1/2/3" with name "Lamp" gives "1/2/3 Lamp", and with name
		/// "" gives "1/2/3".
		/// </summary>
		public string Command {
			get {
				string sRet = addressCommand;
				if(addressCommandName.Length > 0) {
					sRet += " "+addressCommandName;
				}
				return sRet;
			}
		}

		public string AddressStateName {
			get { return addressStateName; }
			set { addressStateName = Conversion.DelphiValueToString(value);	}
		}

		/// <summary>
		/// Built the same way as Command, from the state address and its name.
		/// </summary>
		public string State {
			get {
				string sRet = addressState;
				if(addressStateName.Length > 0) {
					sRet += " "+addressStateName;
				}
				return sRet;
			}
		}

		public string InstanceGuid {
			get { return instanceGuid; }
			set { instanceGuid = Conversion.DelphiValueToString(value); }
		}

		public string HeaderText {
			get { return headerText; }
			set { headerText = Conversion.DelphiValueToString(value); }
		}

		public bool HeaderVisible {
			get { return headerVisible; }
			set {	headerVisible = value; }
		}

		public bool StateVisible {
			get { return stateVisible; }
			set {	stateVisible = value; }
		}

		public int IDImageOn {
			get { return idImageOn;	}
			set {	idImageOn = value;	}
		}

		/// <summary>
		/// Write-only: the bytes can be read back only as a decoded image through ImageOn.
		/// </summary>
		public byte[] ImageByteArrayOn {
			set { streamByteArrayOn = value;	}
		}

		/// <summary>
		/// Decodes a new Image from the stored bytes on every read, or returns null when no bytes
		/// were set. Image.FromStream throws if the bytes are not a valid image.
		/// </summary>
		public System.Drawing.Image ImageOn {
			get {
				if(streamByteArrayOn != null) {
					return System.Drawing.Image.FromStream(new System.IO.MemoryStream(streamByteArrayOn));
				} else {
					return null;
				}
			}
		}

		public int IDImageOff {
			get { return idImageOff; }
			set {	idImageOff = value; }
		}

		public byte[] ImageByteArrayOff {
			set { streamByteArrayOff = value; }
		}

		/// <summary>
		/// Same decoding as ImageOn, applied to the off-state bytes.
		/// </summary>
		public System.Drawing.Image ImageOff {
			get {
				if(streamByteArrayOff != null) {
					return System.Drawing.Image.FromStream(new System.IO.MemoryStream(streamByteArrayOff));
				} else {
					return null;
				}
			}
		}

		public string OnClick {
			get { return onClick;	}
			set { onClick = Conversion.DelphiValueToString(value); }
		}
		#endregion

		#region Method
		/// <summary>
		/// Takes the snapshot that GetSaveChangesTraceNotes compares against. If it is not called
		/// after the fields are filled, SaveChanges treats any field that differs from its default
		/// as changed and issues an UPDATE.
		/// </summary>
		public override void UpdatePreviousValues() {
			previous_idCustomInterface = idCustomInterface;
			previous_visible = visible;
			previous_left = left;
			previous_top = top;
			previous_width = width;
			previous_height = height;
			previous_addressCommand = addressCommand;
			previous_addressState = addressState;
			previous_instanceGuid = instanceGuid;
			previous_headerText = headerText;
			previous_headerVisible = headerVisible;
			previous_stateVisible = stateVisible;
			previous_idImageOn = idImageOn;
			previous_idImageOff = idImageOff;
			previous_onClick = onClick;
		}

		/// <summary>
		/// Passes each differing field to AddDifferenceToTraceNote, which builds sRet by ref.
		/// SaveChanges reads an empty result as no change and skips the UPDATE.
		/// </summary>
		protected override string GetSaveChangesTraceNotes() {
			string sRet = "";
			if(previous_idCustomInterface != idCustomInterface) {
				AddDifferenceToTraceNote("ID_CUSTOM_INTERFACE", previous_idCustomInterface, idCustomInterface, ref sRet);
			}
			if(previous_visible != visible) {
				AddDifferenceToTraceNote("VISIBLE", previous_visible, visible, ref sRet);
			}
			if(previous_left != left) {
				AddDifferenceToTraceNote("LEFT", previous_left, left, ref sRet);
			}
			if(previous_top != top) {
				AddDifferenceToTraceNote("TOP", previous_top, top, ref sRet);
			}
			if(previous_width != width) {
				AddDifferenceToTraceNote("WIDTH", previous_width, width, ref sRet);
			}
			if(previous_height != height) {
				AddDifferenceToTraceNote("HEIGHT", previous_height, height, ref sRet);
			}
			if(previous_addressCommand != addressCommand) {
				AddDifferenceToTraceNote("ADDRESS_COMMAND", previous_addressCommand, addressCommand, ref sRet);
			}
			if(previous_addressState != addressState) {
				AddDifferenceToTraceNote("ADDRESS_STATE", previous_addressState, addressState, ref sRet);
			}
			if(previous_instanceGuid != instanceGuid) {
				AddDifferenceToTraceNote("INSTANCEGUID", previous_instanceGuid, instanceGuid, ref sRet);
			}
			if(previous_headerText != headerText) {
				AddDifferenceToTraceNote("HEADER_TEXT", previous_headerText, headerText, ref sRet);
			}
			if(previous_headerVisible != headerVisible) {
				AddDifferenceToTraceNote("HEADER_VISIBLE", previous_headerVisible, headerVisible, ref sRet);
			}
			if(previous_stateVisible != stateVisible) {
				AddDifferenceToTraceNote("STATE_VISIBLE", previous_stateVisible, stateVisible, ref sRet);
			}
			if(previous_idImageOn != idImageOn) {
				AddDifferenceToTraceNote("ID_IMAGE_ON", previous_idImageOn, idImageOn, ref sRet);
			}
			if(previous_idImageOff != idImageOff) {
				AddDifferenceToTraceNote("ID_IMAGE_OFF", previous_idImageOff, idImageOff, ref sRet);
			}
			if(previous_onClick != onClick) {
				AddDifferenceToTraceNote("ON_CLICK", previous_onClick, onClick, ref sRet);
			}
			return sRet;
		}

		/// <summary>
		/// Sets all four trace categories to None and assigns the table name string to jw.
		/// </summary>
		protected override void SetTraceDetails() {
			traceArea = Area.None;
			traceSection = Section.None;
			traceCategory = Category.None;
			traceSubCategory = SubCategory.None;
			jw = "WCS_STATEBOX";
		}

		/// <summary>
		/// Overload that calls the full SaveChanges and discards its exception message.
		/// </summary>
		public override bool SaveChanges(string CurrentUsernameEdit) {
			string sExceptionMessage;
			return SaveChanges(CurrentUsernameEdit, out sExceptionMessage);
		}

		public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage) {
			bool bRet = false;
			// A new connection is opened for each call and closed in the finally block.
			SqlConnection cn = new SqlConnection();
			ExceptionMessage = "";
			try {
				cn.ConnectionString = connectionString;
				SqlCommand cm = new SqlCommand();
				cm.Connection = cn;
				cm.CommandType = CommandType.Text;
				cn.Open();

				// Text values go in as parameters, with null replaced by an empty string. Numbers
				// and bits are concatenated straight into the SQL text.
				cm.Parameters.AddWithValue("@ADDRESS_COMMAND", addressCommand ?? "");
				cm.Parameters.AddWithValue("@ADDRESS_STATE", addressState ?? "");
				cm.Parameters.AddWithValue("@INSTANCEGUID", instanceGuid ?? "");
				cm.Parameters.AddWithValue("@HEADER_TEXT", headerText ?? "");
				cm.Parameters.AddWithValue("@ON_CLICK", onClick ?? "");
				cm.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

				// An image id is written only when above 0. For example, idImageOn 7 gives "7",
				// while -1 or 0 gives the SQL literal NULL.
				string sIDImageOn = "";
				if(idImageOn > 0)
					sIDImageOn = Convert.ToString(idImageOn);
				else
					sIDImageOn = "NULL";
				string sIDImageOff = "";
				if(idImageOff > 0)
					sIDImageOff = Convert.ToString(idImageOff);
				else
					sIDImageOff = "NULL";
				// A jv of -1 selects the INSERT path; any other value selects the UPDATE path.
				if(jv == -1) {
					// SCOPE_IDENTITY returns the identity created by this INSERT, and it is the
					// first column of the first row that ExecuteScalar reads.
					cm.CommandText =
					"SET NOCOUNT ON; "+
						"INSERT INTO WCS_STATEBOX (" +
							"[ID_CUSTOM_INTERFACE]" +
							",[VISIBLE]" +
							",[LEFT]" +
							",[TOP]" +
							",[WIDTH]" +
							",[HEIGHT]" +
							",[ADDRESS_COMMAND]" +
							",[ADDRESS_STATE]" +
							",[INSTANCEGUID]" +
							",[HEADER_TEXT]" +
							",[HEADER_VISIBLE]" +
							",[STATE_VISIBLE]" +
							",[ID_IMAGE_ON]" +
							",[ID_IMAGE_OFF]" +
							",[ON_CLICK]"+
							",[USERNAME]" +
							",[TIMESTAMP]"+
						")" +
						" VALUES("
						+ idCustomInterface.ToString()
						+ "," + Conversion.GetBitFromBoolean(visible)
						+ "," + left.ToString()
						+ "," + top.ToString()
						+ "," + width.ToString()
						+ "," + height.ToString()
						+ ",@ADDRESS_COMMAND"
						+ ",@ADDRESS_STATE"
						+ ",@INSTANCEGUID"
						+ ",@HEADER_TEXT"
						+ "," + Conversion.GetBitFromBoolean(headerVisible)
						+ "," + Conversion.GetBitFromBoolean(stateVisible)
						+ "," + sIDImageOn
						+ "," + sIDImageOff
						+ ",@ON_CLICK"
						+ ",@USERNAME, GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";

					// SCOPE_IDENTITY yields a decimal, converted here to int. Storing it in jv
					// sends later calls down the UPDATE path.
					jv = Convert.ToInt32(cm.ExecuteScalar());

					bRet = true;
				} else {
					// Updates only when at least one tracked field differs from the snapshot.
					// Otherwise it reports success without touching the database.
					if(GetSaveChangesTraceNotes().Length > 0) {
						cm.CommandText =
							"UPDATE WCS_STATEBOX SET" +
							" [ID_CUSTOM_INTERFACE]=" + idCustomInterface.ToString() +
							",[VISIBLE]=" + Conversion.GetBitFromBoolean(visible) +
							",[LEFT]=" + left.ToString() +
							",[TOP]=" + top.ToString() +
							",[WIDTH]=" + width.ToString() +
							",[HEIGHT]=" + height.ToString() +
							",[ADDRESS_COMMAND]=@ADDRESS_COMMAND" +
							",[ADDRESS_STATE]=@ADDRESS_STATE" +
							",[INSTANCEGUID]=@INSTANCEGUID" +
							",[HEADER_TEXT]=@HEADER_TEXT" +
							",[HEADER_VISIBLE]=" + Conversion.GetBitFromBoolean(headerVisible) +
							",[STATE_VISIBLE]=" + Conversion.GetBitFromBoolean(stateVisible) +
							",[ID_IMAGE_ON]=" + sIDImageOn +
							",[ID_IMAGE_OFF]=" + sIDImageOff +
							",[ON_CLICK]=@ON_CLICK"+
							", USERNAME = @USERNAME, [TIMESTAMP] = GETDATE() " +
							" WHERE ID=" + ID + ";";
						// Returns true only if at least one row was changed. A result of zero rows
						// gives false, yet execution still reaches UpdatePreviousValues.
						bRet = cm.ExecuteNonQuery() > 0;
					} else {
						bRet = true;
					}
				}
				// Runs after an insert, an update or a skipped update, but not after an exception.
				// A failed save therefore keeps the old snapshot, and the next call sees the same
				// differences.
				UpdatePreviousValues();
			} catch(Exception E) {
				// The exception is logged when a logger was supplied and handed back through
				// ExceptionMessage; it is not rethrown.
				if(bigLogger != null)
					bigLogger.Log(99, GetType().Name, "SaveChanges", E.Message);
				ExceptionMessage = E.Message;
				bRet = false;
			} finally {
				// Closes the connection on every path, including when Open itself failed.
				if(cn != null && cn.State != ConnectionState.Closed) cn.Close();
			}
			return bRet;
		}

		/// <summary>
		/// Deletes by jv and resets jv to -1, so a later SaveChanges inserts a new row. Returns
		/// true even if no row matched, and false with a log entry on an exception.
		/// </summary>
		public override bool Delete(string CurrentUsernameEdit) {
			bool bRet = false;
			SqlConnection cn = new SqlConnection();
			try {
				cn.ConnectionString = connectionString;
				SqlCommand cm = new SqlCommand();
				cm.Connection = cn;
				cm.CommandType = CommandType.Text;
				cn.Open();
				cm.CommandText = "DELETE FROM WCS_STATEBOX WHERE ID=" + jv;
				cm.ExecuteNonQuery();
				jv = -1;
				bRet = true;
			} catch(Exception E) {
				if(bigLogger != null)
					bigLogger.Log(99, GetType().Name, "Delete", E.Message);
				bRet = false;
			} finally {
				if(cn != null && cn.State != ConnectionState.Closed) cn.Close();
			}
			return bRet;
		}
		#endregion
	}
}
