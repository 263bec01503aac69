/*
 * Holds the position, size, visibility, device id, abThermostat value, header and simplified flag
 * of one thermostat state box, and writes them to the WCS_THERMOSTAT_STATEBOX table. It uses the
 * same snapshot scheme as WCSStateBox. UpdatePreviousValues records the saved values,
 * GetSaveChangesTraceNotes lists differences, and SaveChanges inserts when jv is -1 or updates
 * only when a difference exists. An update also writes the header text as the device's custom
 * description in DEVICES_CUSTOM_DESCRIPTIONS. That step updates the row for the device and key,
 * and inserts one when none matched.
 */
using System;

using BIG.Static;
using BIG.Static.Enum.BlackBox;
using BIG.Shared.Classes;
using System.Data;
using System.Data.SqlClient;

namespace BIG.Database.Classes {
	public class WCSThermostatStateBox : BIGAbstractClassDB {		
		#region Field
		private bool visible = false;
		private int left = 0;
		private int top = 0;
		private int width = 0;
		private int height = 0;
		private bool semplified = false;
		
		private int idCustomInterface = -1;
		/// <summary>
		/// SaveChanges compares this value case-insensitively with "A" and "B" to choose the
		/// description key.
		/// </summary>
		private string abThermostat = "";
		private int idDevice = -1;
		/// <summary>
		/// deviceName and deviceAddress feed only DeviceAddressAndName; they are neither compared
		/// nor saved by this class.
		/// </summary>
		private string deviceName = "";
		private string deviceAddress = "";
		private string headerText = "";
		private bool headerVisible = true;

		/// <summary>
		/// Snapshot taken by UpdatePreviousValues; nothing here keeps previous values for the
		/// device name or address.
		/// </summary>
		private bool previous_visible = false;
		private int previous_left = 0;
		private int previous_top = 0;
		private int previous_width = 0;
		private int previous_height = 0;
		private bool previous_semplified = false;

		private int previous_idCustomInterface = -1;
		private string previous_abThermostat = "";
		private int previous_idDevice = -1;
		private string previous_headerText = "";
		private bool previous_headerVisible = true;
		#endregion

		#region Constructors
		public WCSThermostatStateBox() {
		}

		public WCSThermostatStateBox(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive) {
		}

		public WCSThermostatStateBox(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive) {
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

		public int IDDevice {
			get { return idDevice; }
			set { idDevice = value;	}
		}

		public string DeviceName {
			get { return deviceName; }
			// Passes through Conversion.DelphiValueToString, as the other string setters do,
			// except DeviceAddress.
			set {	deviceName = Conversion.DelphiValueToString(value); }
		}

		public string DeviceAddress {
			get { return deviceAddress; }
			// Stored exactly as given, with no conversion.
			set {	deviceAddress = value;	}
		}

		/// <summary>
		/// Gives "address - name" when an address is set, or just the name when the address is
		/// empty. For example, "1.1.5" and "Kitchen" give "1.1.5 - Kitchen".
		/// </summary>
		public string DeviceAddressAndName {
			get {
				if(deviceAddress.Length > 0) {
					return deviceAddress + " - " + deviceName;
				} else {
					return deviceName;
				}
			}
		}

		public string AB_Thermostat {
			get { return abThermostat; }
			set { abThermostat = Conversion.DelphiValueToString(value);	}
		}

		public string HeaderText {
			get { return headerText; }
			set { headerText = Conversion.DelphiValueToString(value); }
		}

		public bool HeaderVisible {
			get { return headerVisible; }
			set {	headerVisible = value; }
		}

		public bool Semplified {
			get { return semplified; }
			set { semplified = value; }
		}
		#endregion

		#region Method
		/// <summary>
		/// Records the state that GetSaveChangesTraceNotes compares against. SaveChanges calls it
		/// after each save that does not throw.
		/// </summary>
		public override void UpdatePreviousValues() {
			previous_idCustomInterface = idCustomInterface;
			previous_visible = visible;
			previous_left = left;
			previous_top = top;
			previous_width = width;
			previous_height = height;
			previous_abThermostat = abThermostat;
			previous_idDevice = idDevice;
			previous_headerVisible = headerVisible;
			previous_headerText = headerText;
			previous_semplified = semplified;
		}

		/// <summary>
		/// Builds sRet through AddDifferenceToTraceNote. An empty result makes SaveChanges skip
		/// both the row UPDATE and the description write.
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
			if(previous_abThermostat != abThermostat) {
				AddDifferenceToTraceNote("AB_THERMOSTAT", previous_abThermostat, abThermostat, ref sRet);
			}
			if(previous_idDevice != idDevice) {
				AddDifferenceToTraceNote("ID_DEVICE", previous_idDevice, idDevice, ref sRet);
			}
			if(previous_headerText != headerText) {
				AddDifferenceToTraceNote("HEADER_TEXT", previous_headerText, headerText, ref sRet);
			}
			if(previous_headerVisible != headerVisible) {
				AddDifferenceToTraceNote("HEADER_VISIBLE", previous_headerVisible, headerVisible, ref sRet);
			}
			if(previous_headerText != headerText) {
				AddDifferenceToTraceNote("STATE_VISIBLE", previous_headerText, headerText, ref sRet);
			}

			if(previous_semplified != semplified) {
				AddDifferenceToTraceNote("SEMPLIFIED", previous_semplified, semplified, ref sRet);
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
			jw = "WCS_THERMOSTAT_STATEBOX";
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
			SqlConnection cn = new SqlConnection();
			ExceptionMessage = "";
			try {
				cn.ConnectionString = connectionString;
				SqlCommand cm = new SqlCommand();
				cm.Connection = cn;
				cm.CommandType = CommandType.Text;
				cn.Open();

				// Only the two text fields and the user name are parameters. The description
				// statements below reuse them on the same command, and numeric and bit values are
				// concatenated into the SQL.
				cm.Parameters.AddWithValue("@AB_THERMOSTAT", abThermostat ?? "");
				cm.Parameters.AddWithValue("@HEADER_TEXT", headerText ?? "");
				cm.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

				// The INSERT path does not touch DEVICES_CUSTOM_DESCRIPTIONS; only the UPDATE path
				// writes the description.
				if(jv == -1) {
					cm.CommandText =
					"SET NOCOUNT ON; "+
						"INSERT INTO WCS_THERMOSTAT_STATEBOX (" +
							"[ID_CUSTOM_INTERFACE]" +
							",[VISIBLE]" +
							",[LEFT]" +
							",[TOP]" +
							",[WIDTH]" +
							",[HEIGHT]" +
							",[ID_DEVICE]" +
							",[AB_THERMOSTAT]" +
							",[HEADER_TEXT]" +
							",[HEADER_VISIBLE]" +
							",[USERNAME]" +
							",[TIMESTAMP]"+
							",[SEMPLIFIED]" +
						")" +
						" VALUES("
						+ idCustomInterface.ToString()
						+ "," + Conversion.GetBitFromBoolean(visible)
						+ "," + left.ToString()
						+ "," + top.ToString()
						+ "," + width.ToString()
						+ "," + height.ToString()
						+ "," + idDevice.ToString()
						+ ",@AB_THERMOSTAT"
						+ ",@HEADER_TEXT"
						+ "," + Conversion.GetBitFromBoolean(headerVisible)
						+ ",@USERNAME, GETDATE(), " + Conversion.GetBitFromBoolean(semplified) + ") SELECT SCOPE_IDENTITY() AS ANAID;";

					// The identity from SCOPE_IDENTITY is converted to int and stored in jv, so
					// the next save takes the UPDATE path.
					jv = Convert.ToInt32(cm.ExecuteScalar());

					bRet = true;
				} else {
					// Skipped entirely when no tracked field differs; success is then reported
					// without any database write.
					if(GetSaveChangesTraceNotes().Length > 0) {
						cm.CommandText =
							"UPDATE WCS_THERMOSTAT_STATEBOX SET" +
							" [ID_CUSTOM_INTERFACE]=" + idCustomInterface.ToString() +
							",[VISIBLE]=" + Conversion.GetBitFromBoolean(visible) +
							",[LEFT]=" + left.ToString() +
							",[TOP]=" + top.ToString() +
							",[WIDTH]=" + width.ToString() +
							",[HEIGHT]=" + height.ToString() +
							",[ID_DEVICE]=" + idDevice.ToString() +
							",[AB_THERMOSTAT]=@AB_THERMOSTAT" +
							",[HEADER_TEXT]=@HEADER_TEXT" +
							",[HEADER_VISIBLE]=" + Conversion.GetBitFromBoolean(headerVisible) +
							",[SEMPLIFIED]=" + Conversion.GetBitFromBoolean(semplified) +
							", [USERNAME] = @USERNAME, [TIMESTAMP] = GETDATE()" +
							" WHERE ID=" + jv + ";";
						// bRet reflects only this UPDATE. The description statements below do not
						// change it, but an exception in them still makes the method return false.
						bRet = cm.ExecuteNonQuery() > 0;

						// Maps abThermostat to the description key: "A" or "a" gives 1, "B" or "b"
						// gives 2, and anything else, including an empty string, gives 0.
						string sKey = "0";
						if(abThermostat.ToUpper() == "A") {
							sKey = "1";
						} else if(abThermostat.ToUpper() == "B") {
							sKey = "2";
						}

						// Update first, then insert: when no row exists for this device and key,
						// ExecuteNonQuery returns 0 and one is inserted with the same header text
						// and user name.
						cm.CommandText = "UPDATE DEVICES_CUSTOM_DESCRIPTIONS SET [USERNAME] = @USERNAME, [TIMESTAMP] = GETDATE(), CUSTOM_DESCRIPTION=@HEADER_TEXT WHERE [KEY]=" + sKey + " AND ID_DEVICE="+idDevice.ToString()+";";
						if(cm.ExecuteNonQuery() == 0) {
							cm.CommandText = "INSERT INTO DEVICES_CUSTOM_DESCRIPTIONS (ID_DEVICE, [KEY], CUSTOM_DESCRIPTION, [USERNAME], [TIMESTAMP]) VALUES (" +
								idDevice.ToString() + ", " +
								sKey + ", " +
								"@HEADER_TEXT, " +
								"@USERNAME, GETDATE());";
							cm.ExecuteNonQuery();
						}

					} else {
						bRet = true;
					}
				}
				// Not reached after an exception, so a failed save keeps the old snapshot and the
				// next call sees the same differences.
				UpdatePreviousValues();
			} catch(Exception E) {
				// The exception is logged when a logger exists and returned through
				// ExceptionMessage, not rethrown.
				if(bigLogger != null)
					bigLogger.Log(99, GetType().Name, "SaveChanges", E.Message);
				ExceptionMessage = E.Message;
				bRet = false;
			} finally {
				// Closes the connection on every path, including when Open failed.
				if(cn != null && cn.State != ConnectionState.Closed) cn.Close();
			}
			return bRet;
		}

		/// <summary>
		/// Deletes only the state box row, not its custom description, and resets jv to -1. Returns
		/// true even when no row matched.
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
				cm.CommandText = "DELETE FROM WCS_THERMOSTAT_STATEBOX WHERE ID=" + jv;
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
