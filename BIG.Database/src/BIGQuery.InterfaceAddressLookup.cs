/*
 * Loads GUI component templates and address records from SQL Server and turns reader rows into
 * BIGComponentGUI and BIGCustomInterfaceAddress objects for custom interfaces. Each method opens
 * its own connection from _connectionString and runs a text query. It builds objects from the
 * current reader row, then closes the reader and connection in finally, so no connection outlives
 * a call. Most address lookups match the composite key INSTANCEGUID + '_' + ADDRESS, and most then
 * attach per-state images and the off image from GetDeviceKindByID. Failures are logged through
 * _bigLogger with code 99 when a logger is set, and are returned as null or false instead of
 * thrown.
 */
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Shared.Classes;
using System;
using System.Collections.Generic;

namespace BIG.Database
{
	public partial class BIGQuery
	{
		/// <summary>
		/// Builds a new, unsaved component of the given kind, with every property at its default
		/// value. The kind is turned into the English component name, matched against
		/// GUI_COMPONENTS.NAME_1033, and one row is read per component property. Returns null when
		/// no component of that name exists or when the query fails.
		/// </summary>
		public BIGComponentGUI GetNewGUIComponentByKind(string UserLanguage, bool ShowGroups, BIG.Static.Enum.GUIComponent ComponentKind)
		{
			string cmdText;

			// The strings must equal the NAME_1033 values stored in GUI_COMPONENTS exactly,
			// because the WHERE clause compares against them. A kind with no case here falls
			// through to the default.
			switch(ComponentKind)
			{
				case BIG.Static.Enum.GUIComponent.AppButton:
					cmdText = "Application button";
					break;
				case BIG.Static.Enum.GUIComponent.CommandButton:
					cmdText = "Command button";
					break;
				case BIG.Static.Enum.GUIComponent.EnvironmentStatus:
					cmdText = "Environment status";
					break;
				case BIG.Static.Enum.GUIComponent.Label:
					cmdText = "Label";
					break;
				case BIG.Static.Enum.GUIComponent.LinkButton:
					cmdText = "Link button";
					break;
				case BIG.Static.Enum.GUIComponent.ScenarioButton:
					cmdText = "Scenario button";
					break;
				case BIG.Static.Enum.GUIComponent.SupervisionButton:
					cmdText = "Supervision button";
					break;
				case BIG.Static.Enum.GUIComponent.ValueBar:
					cmdText = "Value bar";
					break;
				case BIG.Static.Enum.GUIComponent.ValueChart:
					cmdText = "Value chart";
					break;
				case BIG.Static.Enum.GUIComponent.Shape:
					cmdText = "Shape";
					break;
				case BIG.Static.Enum.GUIComponent.VLCCamera:
					cmdText = "VLCCamera";
					break;
				case BIG.Static.Enum.GUIComponent.Image:
					cmdText = "Image";
					break;
				case BIG.Static.Enum.GUIComponent.Gauge:
					cmdText = "Gauge";
					break;
				// Any kind not listed, including values added to the enum later, loads the Command
				// button template instead of failing.
				default:
					cmdText = "Command button";
					break;
			}

			System.Data.SqlClient.SqlConnection cnn = new System.Data.SqlClient.SqlConnection();
			System.Data.SqlClient.SqlDataReader rdr = null;
			BIGComponentGUI CmpGUI = null;

			try
			{
				cnn.ConnectionString = this._connectionString;

				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
				cmd.Connection = cnn;
				cmd.CommandType = System.Data.CommandType.Text;

				cnn.Open();

				// The custom interface columns are filled with constants (ids 0, visible 1,
				// Z_INDEX -1, empty CustomName, NULL image and names), and PropertyValue repeats
				// DEFAULT_VALUE. The row therefore has the shape of a saved component while
				// describing a fresh one. The LEFT JOIN keeps properties that have no group, with
				// IDGroup NULL.
				cmd.CommandText = "SELECT " +
								  "		  [GUI_COMPONENTS].[ID] AS IDComponent, " +
								  "		  0 AS IDCustomInterfaceComponent, " +
								  "       0 AS IDCustomInterface, " +
								  "       [GUI_COMPONENTS].[NAME_1040] AS ComponentName1040, " +
								  "       [GUI_COMPONENTS].[NAME_1033] AS ComponentName1033, " +
								  "       [GUI_COMPONENTS].[DESCRIPTION_1040] AS ComponentDescription1040, " +
								  "       [GUI_COMPONENTS].[DESCRIPTION_1033] AS ComponentDescription1033, " +
								  "       [GUI_COMPONENTS].[CODE] AS ComponentCode, " +
								  "       1 AS ComponentVisible, " +
								  "       -1 AS Z_INDEX, " +
								  "       '' AS CustomName, " +
								  "       [GUI_PROPERTIES].[CODE] AS PropertyCode, " +
								  "       [GUI_PROPERTIES].[NAME_1040] AS PropertyName1040, " +
								  "       [GUI_PROPERTIES].[NAME_1033] AS PropertyName1033, " +
								  "       [GUI_PROPERTIES].[DESCRIPTION_1040] AS PropertyDescription1040, " +
								  "       [GUI_PROPERTIES].[DESCRIPTION_1033] AS PropertyDescription1033, " +
								  "       [GUI_PROPERTIES].[KIND] AS PropertyKind, " +
								  "       [GUI_PROPERTY_GROUPS].[ID] AS IDGroup, " +
								  "       [GUI_PROPERTY_GROUPS].[NAME_1040] AS GroupName1040, " +
								  "       [GUI_PROPERTY_GROUPS].[NAME_1033] AS GroupName1033, " +
								  "       [GUI_COMPONENTS_PROPERTIES].[ID] AS ID_ComponentProperty, " +
								  "       0 AS ID_CustomInterfaceComponentProperty, " +
								  "       [GUI_COMPONENTS_PROPERTIES].[SELECT_1040] AS PropertySelect1040, " +
								  "       [GUI_COMPONENTS_PROPERTIES].[SELECT_1033] AS PropertySelect1033, " +
								  "       [GUI_COMPONENTS_PROPERTIES].[DEFAULT_VALUE] AS PropertyDefaultValue, " +
								  "       [GUI_COMPONENTS_PROPERTIES].[DEFAULT_VALUE] AS PropertyValue, " +
								  "       NULL AS ID_Image, " +
								  "       NULL AS FORMAT, " +
								  "       NULL AS ScenarioName, " +
								  "       NULL AS ChartName, " +
								  "       NULL AS SupervisionName " +
								  "FROM [GUI_COMPONENTS] " +
								  "	INNER JOIN [GUI_COMPONENTS_PROPERTIES] " +
								  "		ON [GUI_COMPONENTS_PROPERTIES].[ID_COMPONENT]=[GUI_COMPONENTS].[ID] " +
								  "	INNER JOIN [GUI_PROPERTIES] " +
								  "		ON [GUI_PROPERTIES].[ID]=[GUI_COMPONENTS_PROPERTIES].[ID_PROPERTY] " +
								  "	LEFT OUTER JOIN [GUI_PROPERTY_GROUPS] " +
								  "		ON [GUI_PROPERTY_GROUPS].[ID]=[GUI_PROPERTIES].[ID_GROUP] " +
								  "WHERE [GUI_COMPONENTS].[NAME_1033]='" + cmdText + "';";

				rdr = cmd.ExecuteReader();

				// With no rows, CmpGUI stays null, and that null is what the caller gets for an
				// unknown component name.
				if(rdr.HasRows)
				{
					bool IsFirst = true;

					while(rdr.Read())
					{
						// Only the first row creates the component, since every row repeats the
						// same component columns. The IsFirst flag makes sure the constructor runs
						// once.
						if(IsFirst)
						{
							CmpGUI = new BIGComponentGUI(UserLanguage, ShowGroups, ref rdr);
							IsFirst = false;
						}

						// This runs for every row, the first included, so a component with three
						// joined property rows ends up with three AddProperty calls.
						CmpGUI.AddProperty(ref rdr);
					}
				}

				rdr.Close();
				cnn.Close();
			}
			catch(Exception ex)
			{
				// The kind is logged as its integer value, and CmpGUI is reset so that a partly
				// built component is never returned.
				if(this._bigLogger != null)
					this._bigLogger.Log(99, this.GetType().Name, "GetNewGUIComponentByKind (ComponentKind = " + ((int)ComponentKind).ToString() + ")", ex.Message);

				CmpGUI = null;
			}
			finally
			{
				// This covers the exception path, where the Close calls inside try were skipped.
				// On the normal path both are already closed and these checks do nothing.
				if(rdr != null && !rdr.IsClosed)
					rdr.Close();

				if(cnn != null && cnn.State != System.Data.ConnectionState.Closed)
					cnn.Close();
			}

			return CmpGUI;
		}

		/// <summary>
		/// Looks up one active address by matching INSTANCEGUID and ADDRESS as two separate
		/// parameters, and uses empty strings in place of nulls. Measure unit and environment
		/// columns come back as empty strings, so only tree node and device kind data are joined.
		/// Returns null when nothing matches or on error.
		/// </summary>
		public BIGCustomInterfaceAddress GetAddressSimpleByInstanceGUIDAddress(string InstanceGUID, string Address, string UserLanguage, string ConnectionString)
		{
			BIGCustomInterfaceAddress Add = null;
			System.Data.SqlClient.SqlConnection cnn = new System.Data.SqlClient.SqlConnection();
			System.Data.SqlClient.SqlCommand cmd;
			System.Data.SqlClient.SqlDataReader rdr = null;

			try
			{
				// The connection always uses the instance's _connectionString. The
				// ConnectionString argument is only handed on to the BIGCustomInterfaceAddress
				// constructor.
				cnn.ConnectionString = this._connectionString;

				cmd = new System.Data.SqlClient.SqlCommand();
				cmd.Connection = cnn;
				cmd.CommandType = System.Data.CommandType.Text;

				cnn.Open();

				// The constant '' columns keep the column set the same as the richer lookups, so
				// one BIGCustomInterfaceAddress constructor can read rows from any of these
				// queries.
				cmd.CommandText = "SELECT DISTINCT ADDRESSES.ID, ADDRESSES.[ADDRESS], ADDRESSES.INSTANCEGUID,  ADDRESSES.NAME, HILEVELDATAFORMAT, " +
								 "                 ADDRESSES.MAX_ALLOWED_VALUE, ADDRESSES.MIN_ALLOWED_VALUE, ADDRESSES.[REFERENCE_USER_VALUE], ADDRESSES.[USER_OFFSET_LOWER], ADDRESSES.[USER_OFFSET_GREATER], " +
								 "                LASTTECHVALUE, LASTVALUE, LASTVALUE_TIMESTAMP, ADDRESSES.READONLY,DEVICE_KINDS.ID AS ID_DEVICE_KIND, " +
								 "                DEVICE_KINDS.[STATES], DEVICE_KINDS.[STATES_1031], DEVICE_KINDS.[STATES_1033], DEVICE_KINDS.[STATES_1034], DEVICE_KINDS.[STATES_1036]," +
								 "                '' as measure_unit, TREENODES.FULL_NAME,'' as N_ROOM, '' as CUSTOM_DESCRIPTION, '' as TRANSLATED_N_ROOM, '' as TRANSLATED_CUSTOM_DESCRIPTION  " +
								 "                FROM ADDRESSES" +
								 "                INNER JOIN DEVICE_KINDS ON DEVICE_KINDS.ID = ADDRESSES.ID_DEVICE_KIND" +
								 "                LEFT JOIN TREENODES ON TREENODES.ID_ADDRESS = ADDRESSES.ID" +
								 "                WHERE ADDRESSES.Active <> 0  AND ADDRESSES.INSTANCEGUID = @InstanceGUID and ADDRESSES.[ADDRESS] = @Address" +
								 "                ORDER BY ADDRESSES.ADDRESS";

				// A null InstanceGUID or Address is sent as an empty string, so the query just
				// finds no row instead of failing on a null parameter value.
				cmd.Parameters.AddWithValue("@InstanceGUID", InstanceGUID ?? "");
				cmd.Parameters.AddWithValue("@Address", Address ?? "");

				rdr = cmd.ExecuteReader();

				if(rdr.HasRows)
				{
					// If several rows come back, for example because more than one tree node
					// points to the address, each row builds a new object and only the last one is
					// returned.
					while(rdr.Read())
					{
						Add = new BIGCustomInterfaceAddress(UserLanguage, ConnectionString, ref rdr, false);

						BIGDeviceKindDB DK;

						// When the device kind is not found, the address is returned without state
						// images or an off image.
						if(this.GetDeviceKindByID(Add.IDDeviceKind, out DK))
						{
							// States whose StateValue is an empty string are skipped, so only
							// states with a value get an image mapping.
							for(int i = 0; i < DK.StatesCount; i++)
							{
								if(DK.State(i).StateValue != "")
								{
									Add.SetImageStateByValue(DK.State(i).StateValue, DK.State(i).IdStateImage);
								}
							}

							// An IDImageOff of 0 or less is treated as absent, and IDNormalImage
							// keeps whatever the constructor set.
							if(DK.IDImageOff > 0)
							{
								Add.IDNormalImage = DK.IDImageOff;
							}
						}
					}
				}

				rdr.Close();
				cnn.Close();
			}
			catch(Exception ex)
			{
				if(this._bigLogger != null)
					this._bigLogger.Log(99, this.GetType().Name, "GetAddressSimpleByInstanceGUIDAddress (InstanceGUID_Address = " + InstanceGUID + "_" + Address + ")", ex.Message);

				Add = null;
			}
			finally
			{
				if(rdr != null && !rdr.IsClosed)
					rdr.Close();

				if(cnn != null && cnn.State != System.Data.ConnectionState.Closed)
					cnn.Close();
			}

			return Add;
		}
		/// <summary>
		/// Same result shape as GetAddressSimpleByInstanceGUIDAddress, but the query also fills
		/// measure unit, full name and environment room and description. Matching is on the
		/// composite key, so InstanceGUID "g1" and Address "1/1/1" become the parameter "g1_1/1/1".
		/// </summary>
		public BIGCustomInterfaceAddress GetBIGCustomInterfaceAddressByInstanceGUIDAddress(string InstanceGUID, string Address, string UserLanguage, string ConnectionString)
		{
			BIGCustomInterfaceAddress Add = null;
			System.Data.SqlClient.SqlConnection cnn = new System.Data.SqlClient.SqlConnection();
			System.Data.SqlClient.SqlCommand cmd;
			System.Data.SqlClient.SqlDataReader rdr = null;

			try
			{
				cnn.ConnectionString = this._connectionString;

				cmd = new System.Data.SqlClient.SqlCommand();
				cmd.Connection = cnn;
				cmd.CommandType = System.Data.CommandType.Text;

				cnn.Open();

                // ISNULL falls back to ADDRESSES.NAME when the address has no tree node, so
                // FULL_NAME is never NULL because of a missing node. The LEFT JOINs on environment
                // tables can give one row per environment, and the reading loop keeps the last
                // one.
                cmd.CommandText = "SELECT DISTINCT ADDRESSES.ID, ADDRESSES.[ADDRESS], ADDRESSES.INSTANCEGUID,  ADDRESSES.NAME" +
                                  ",MEASURE_UNITS.SYMBOL as measure_unit, ISNULL(TREENODES.FULL_NAME, ADDRESSES.NAME) AS FULL_NAME, HILEVELDATAFORMAT, " +
                                 "ADDRESSES.MAX_ALLOWED_VALUE, ADDRESSES.MIN_ALLOWED_VALUE, ADDRESSES.[REFERENCE_USER_VALUE], ADDRESSES.[USER_OFFSET_LOWER], ADDRESSES.[USER_OFFSET_GREATER]," +
                                 "LASTTECHVALUE, LASTVALUE, LASTVALUE_TIMESTAMP, ADDRESSES.READONLY" +
                                 ",DEVICE_KINDS.ID AS ID_DEVICE_KIND, ENVIRONMENT.N_ROOM, ENVIRONMENT.CUSTOM_DESCRIPTION" +
                                 ",ENVIRONMENT.TRANSLATED_N_ROOM, ENVIRONMENT.TRANSLATED_CUSTOM_DESCRIPTION, " +
                                 "DEVICE_KINDS.[STATES], DEVICE_KINDS.[STATES_1031], DEVICE_KINDS.[STATES_1033], DEVICE_KINDS.[STATES_1034], DEVICE_KINDS.[STATES_1036] " +
                                 "FROM ADDRESSES " +
                                 "LEFT JOIN GATEWAYS ON ADDRESSES.INSTANCEGUID=GATEWAYS.INSTANCEGUID " +
                                 "INNER JOIN DEVICE_KINDS ON DEVICE_KINDS.ID=ADDRESSES.ID_DEVICE_KIND " +
                                 "LEFT JOIN ENVIRONMENT_ADDRESSES ON ENVIRONMENT_ADDRESSES.ID_ADDRESS=ADDRESSES.ID " +
                                 "LEFT JOIN ENVIRONMENT ON ENVIRONMENT.ID=ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT " +
                                 "LEFT JOIN TREENODES ON TREENODES.ID_ADDRESS=ADDRESSES.ID  " +
                                 "LEFT join MEASURE_UNITS on ID_MEASURE_UNIT = MEASURE_UNITS.id " +
                                 "WHERE ADDRESSES.Active<>0  AND ADDRESSES.INSTANCEGUID+'_'+ADDRESSES.[ADDRESS] = @InstanceGUIDAddress " +
                                 "ORDER BY ADDRESSES.ADDRESS";

				// A null InstanceGUID or Address concatenates as an empty string, so a null
				// Address yields "g1_", which matches only an address stored as empty.
				cmd.Parameters.AddWithValue("@InstanceGUIDAddress", InstanceGUID + "_" + Address);

				rdr = cmd.ExecuteReader();

				if(rdr.HasRows)
				{
					while(rdr.Read())
					{
						Add = new BIGCustomInterfaceAddress(UserLanguage, ConnectionString, ref rdr, false);

						BIGDeviceKindDB DK;

						// State image handling is the same as in the simple lookup: empty state
						// values are skipped, and the off image is used only when its id is
						// positive.
						if(this.GetDeviceKindByID(Add.IDDeviceKind, out DK))
						{
							for(int i = 0; i < DK.StatesCount; i++)
							{
								if(DK.State(i).StateValue != "")
								{
									Add.SetImageStateByValue(DK.State(i).StateValue, DK.State(i).IdStateImage);
								}
							}

							if(DK.IDImageOff > 0)
							{
								Add.IDNormalImage = DK.IDImageOff;
							}
						}
					}
				}

				rdr.Close();
				cnn.Close();
			}
			catch(Exception ex)
			{
				if(this._bigLogger != null)
					this._bigLogger.Log(99, this.GetType().Name, "GetBIGCustomInterfaceAddressByInstanceGUIDAddress (InstanceGUID_Address = " + InstanceGUID + "_" + Address + ")", ex.Message);

				Add = null;
			}
			finally
			{
				if(rdr != null && !rdr.IsClosed)
					rdr.Close();

				if(cnn != null && cnn.State != System.Data.ConnectionState.Closed)
					cnn.Close();
			}

			return Add;
		}

		/// <summary>
		/// Loads many addresses in one query from composite "InstanceGUID_Address" keys. Every row
		/// becomes an entry, so an address joined to two environments appears twice. Returns an
		/// empty list when nothing matches and null on error.
		/// </summary>
		public List<BIGCustomInterfaceAddress> GetBIGCustomInterfaceAddressesByInstanceGUIDAddress(List<string> InstanceGUID_Address, string UserLanguage, string ConnectionString, bool LoadMelvetoProperty = false)
		{
			List<BIGCustomInterfaceAddress> Add = new List<BIGCustomInterfaceAddress>();
			System.Data.SqlClient.SqlConnection cnn = new System.Data.SqlClient.SqlConnection();
			System.Data.SqlClient.SqlCommand cmd;
			System.Data.SqlClient.SqlDataReader rdr = null;

			// This quoted, comma-joined text is used only in the log message, never in the query
			// itself.
			string InstanceGUID_AddressSQL = "'" + string.Join("','", InstanceGUID_Address) + "'";
			try
			{
				cnn.ConnectionString = this._connectionString;

				cmd = new System.Data.SqlClient.SqlCommand();
				cmd.Connection = cnn;
				cmd.CommandType = System.Data.CommandType.Text;

				cnn.Open();
				// With LoadMelvetoProperty the device kind id is read from
				// ADDRESSES_DEVICES.ID_DEVICE, otherwise from DEVICE_KINDS. The alias stays
				// ID_DEVICE_KIND either way, so the reader code does not change.
				string DEVICE_KINDS_ID = "ADDRESSES_dEVICEs.ID_DEVICE AS ID_DEVICE_KIND";

				if (!LoadMelvetoProperty)
				{
					DEVICE_KINDS_ID = "DEVICE_KINDS.ID AS ID_DEVICE_KIND";
				}

				// An empty input list is replaced by one empty-string value, so the IN clause
				// becomes "in (@InstanceGUIDAddress0)" and not "in ()", which SQL Server would
				// reject.
				List<string> InValues = InstanceGUID_Address.Count > 0 ? InstanceGUID_Address : new List<string> { "" };
				List<string> InParameters = new List<string>();

				// Each key gets its own numbered parameter, for example three keys give
				// @InstanceGUIDAddress0, @InstanceGUIDAddress1 and @InstanceGUIDAddress2, and
				// these names are joined into the IN list.
				for (int p = 0; p < InValues.Count; p++)
				{
					string ParamName = "@InstanceGUIDAddress" + p.ToString();
					cmd.Parameters.AddWithValue(ParamName, InValues[p] ?? "");
					InParameters.Add(ParamName);
				}

				// PROPERTY comes from ENVIRONMENT_ADDRESSES.PROPERTY_IDENTIFICATION and is read
				// along with the rest of the row. ADDRESSES_dEVICEs is LEFT JOINed, so when
				// LoadMelvetoProperty is set and an address has no such row, ID_DEVICE_KIND is
				// NULL.
				cmd.CommandText = "SELECT DISTINCT ENVIRONMENT_ADDRESSES.PROPERTY_IDENTIFICATION as PROPERTY,ADDRESSES.ID, MEASURE_UNITS.SYMBOL as measure_unit, ADDRESSES.[ADDRESS], ADDRESSES.INSTANCEGUID,  ADDRESSES.NAME, " +
								 " ISNULL(TREENODES.FULL_NAME, ADDRESSES.NAME) AS FULL_NAME, HILEVELDATAFORMAT,ADDRESSES.readonly,ADDRESSES.[REFERENCE_USER_VALUE], ADDRESSES.[USER_OFFSET_LOWER], ADDRESSES.[USER_OFFSET_GREATER],LASTTECHVALUE, " +
								 " LASTVALUE, LASTVALUE_TIMESTAMP, "+ DEVICE_KINDS_ID + ",  ADDRESSES.MAX_ALLOWED_VALUE, ADDRESSES.MIN_ALLOWED_VALUE, ADDRESSES.[REFERENCE_USER_VALUE], ADDRESSES.[USER_OFFSET_LOWER]," +
								 " ADDRESSES.[USER_OFFSET_GREATER],ENVIRONMENT.N_ROOM, ENVIRONMENT.CUSTOM_DESCRIPTION," +
								 "ENVIRONMENT.TRANSLATED_N_ROOM, ENVIRONMENT.TRANSLATED_CUSTOM_DESCRIPTION, " +
								  "DEVICE_KINDS.[STATES], DEVICE_KINDS.[STATES_1031], DEVICE_KINDS.[STATES_1033], DEVICE_KINDS.[STATES_1034], DEVICE_KINDS.[STATES_1036] " +
                                  "FROM ADDRESSES  " +
								  "LEFT JOIN ADDRESSES_dEVICEs ON ADDRESSES_dEVICEs.ID_ADDRESS = ADDRESSES.ID " +
								  "LEFT JOIN GATEWAYS ON ADDRESSES.INSTANCEGUID=GATEWAYS.INSTANCEGUID " +
                                 "INNER JOIN DEVICE_KINDS ON DEVICE_KINDS.ID=ADDRESSES.ID_DEVICE_KIND " +
                                 "LEFT JOIN ENVIRONMENT_ADDRESSES ON ENVIRONMENT_ADDRESSES.ID_ADDRESS=ADDRESSES.ID " +
                                 "LEFT JOIN ENVIRONMENT ON ENVIRONMENT.ID=ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT " +
                                 "LEFT JOIN TREENODES ON TREENODES.ID_ADDRESS=ADDRESSES.ID  " +
                                  "LEFT join MEASURE_UNITS on ID_MEASURE_UNIT = MEASURE_UNITS.id " +
                                 "WHERE ADDRESSES.Active<>0  AND ADDRESSES.INSTANCEGUID+'_'+ADDRESSES.[ADDRESS] in (" + string.Join(",", InParameters) + ")"+
                                 "ORDER BY ADDRESSES.ADDRESS"; 

				rdr = cmd.ExecuteReader();

				if(rdr.HasRows)
				{
					while(rdr.Read())
					{
						// LoadMelvetoProperty is also handed to the constructor, so the flag
						// changes both the selected id column and how the row is read.
						Add.Add(new BIGCustomInterfaceAddress(UserLanguage, ConnectionString, ref rdr, LoadMelvetoProperty));

						BIGDeviceKindDB DK;

						if(this.GetDeviceKindByID(Add[Add.Count - 1].IDDeviceKind, out DK))
						{
							for(int i = 0; i < DK.StatesCount; i++)
							{
								// Unlike the single-address lookups, this loop does not skip
								// states whose StateValue is empty. Every state of the device kind
								// is passed to SetImageStateByValue.
								Add[Add.Count - 1].SetImageStateByValue(DK.State(i).StateValue, DK.State(i).IdStateImage);
							}

							if(DK.IDImageOff > 0)
							{
								Add[Add.Count - 1].IDNormalImage = DK.IDImageOff;
							}
						}
					}
				}

				rdr.Close();
				cnn.Close();
			}
			catch(Exception ex)
			{
				if(this._bigLogger != null)
					this._bigLogger.Log(99, this.GetType().Name, "GetBIGCustomInterfaceAddressesByInstanceGUIDAddress (InstanceGUID_Address = " + InstanceGUID_AddressSQL + ")", ex.Message);

				// Returning null here, not the partly filled list, lets callers tell a failed
				// query from an empty result.
				Add = null;
			}
			finally
			{
				if(rdr != null && !rdr.IsClosed)
					rdr.Close();

				if(cnn != null && cnn.State != System.Data.ConnectionState.Closed)
					cnn.Close();
			}

			return Add;
		}

		/// <summary>
		/// Reads one address by its composite "InstanceGUID_Address" key into StateAddresses and
		/// returns whether the query ran. A true result with no matching row leaves StateAddresses
		/// as the parameterless instance created at the start. No device kind state images are
		/// applied here.
		/// </summary>
		public bool GetStateAddressesByAddresses(string Address, string UserLanguage, out BIGCustomInterfaceAddress StateAddresses, out Exception ExceptionObj)
		{
			bool StateAddressOK = false;
			// StateAddresses and ExceptionObj are both assigned before the try, because C#
			// requires out parameters to be set on every path, including the exception path.
			StateAddresses = new BIGCustomInterfaceAddress();
			ExceptionObj = null;

			System.Data.SqlClient.SqlConnection cnn = new System.Data.SqlClient.SqlConnection();
			System.Data.SqlClient.SqlDataReader rdr = null;

			try
			{
				cnn.ConnectionString = this._connectionString;

				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
				cmd.Connection = cnn;
				cmd.CommandType = System.Data.CommandType.Text;

				cnn.Open();

                // DEVICE_KINDS is LEFT JOINed here, not INNER JOINed as in the other lookups, so
                // an address with no device kind row is still found, with NULL device kind
                // columns.
                cmd.CommandText = "SELECT DISTINCT ADDRESSES.ID, ADDRESSES.[ADDRESS], ADDRESSES.INSTANCEGUID,  ADDRESSES.NAME, " +
                                 "MEASURE_UNITS.SYMBOL as measure_unit, ISNULL(TREENODES.FULL_NAME, ADDRESSES.NAME) AS FULL_NAME, HILEVELDATAFORMAT,LASTTECHVALUE, LASTVALUE, LASTVALUE_TIMESTAMP,ADDRESSES.readonly," +
                                 "ADDRESSES.[REFERENCE_USER_VALUE], ADDRESSES.[USER_OFFSET_LOWER], ADDRESSES.[USER_OFFSET_GREATER], " +
                                 " ENVIRONMENT.N_ROOM, ENVIRONMENT.CUSTOM_DESCRIPTION, " +
                                 "ENVIRONMENT.TRANSLATED_N_ROOM, ENVIRONMENT.TRANSLATED_CUSTOM_DESCRIPTION, " +
                                 "DEVICE_KINDS.id as ID_DEVICE_KIND,DEVICE_KINDS.[STATES], DEVICE_KINDS.[STATES_1031], DEVICE_KINDS.[STATES_1033], DEVICE_KINDS.[STATES_1034], DEVICE_KINDS.[STATES_1036], "+
                                 "ADDRESSES.MAX_ALLOWED_VALUE, ADDRESSES.MIN_ALLOWED_VALUE  " +
                                 "FROM ADDRESSES " +
                                 "LEFT JOIN GATEWAYS ON ADDRESSES.INSTANCEGUID=GATEWAYS.INSTANCEGUID " +
                                 "LEFT JOIN DEVICE_KINDS ON DEVICE_KINDS.ID=ADDRESSES.ID_DEVICE_KIND " +
                                 "LEFT JOIN ENVIRONMENT_ADDRESSES ON ENVIRONMENT_ADDRESSES.ID_ADDRESS=ADDRESSES.ID " +
                                 "LEFT JOIN ENVIRONMENT ON ENVIRONMENT.ID=ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT " +
                                 "LEFT JOIN TREENODES ON TREENODES.ID_ADDRESS=ADDRESSES.ID " +
                                 "LEFT JOIN MEASURE_UNITS on ID_MEASURE_UNIT = MEASURE_UNITS.id "+
                                 "WHERE ADDRESSES.Active<>0 " +
                                 "AND ADDRESSES.INSTANCEGUID+'_'+ADDRESSES.[ADDRESS] = @Address " +
                                 "ORDER BY ADDRESSES.ADDRESS";

				// Address must already be the composite key, for example "g1_1/1/1", because it is
				// compared with INSTANCEGUID+'_'+ADDRESS.
				cmd.Parameters.AddWithValue("@Address", Address ?? "");

				rdr = cmd.ExecuteReader();

				if(rdr.HasRows)
				{
					while(rdr.Read())
					{
						// When several rows match, each one replaces the previous object, so the
						// last row read wins.
						StateAddresses = new BIGCustomInterfaceAddress(UserLanguage, this._connectionString, ref rdr, false);
					}
				}

				rdr.Close();

				// Success means the query ran without an exception, not that a row was found.
				StateAddressOK = true;
			}
			catch(Exception ex)
			{
				ExceptionObj = ex;

				if(this._bigLogger != null)
					this._bigLogger.Log(99, this.GetType().Name, "GetStateAddressesByAddresses (Address = " + Address.ToString() + ")", ex.Message);

				StateAddressOK = false;
			}
			finally
			{
				if(rdr != null && !rdr.IsClosed)
					rdr.Close();

				if(cnn != null && cnn.State != System.Data.ConnectionState.Closed)
					cnn.Close();
			}

			return StateAddressOK;
		}
		/// <summary>
		/// Gathers the addresses that a custom interface's components name through their
		/// InstanceGUIDState and AddressState properties. It runs two queries on one command and
		/// connection. The first reads the property pairs and turns them into composite keys, and
		/// the second loads the active addresses for those keys. Returns an empty list when no pair
		/// is complete and null on error.
		/// </summary>
		public List<BIGCustomInterfaceAddress> GetStateAddressesByIDCustomInterface(int IDCustomInterface, string UserLanguage, out Exception ExceptionObj)
		{
			List<BIGCustomInterfaceAddress> StateAddresses = new List<BIGCustomInterfaceAddress>();
			ExceptionObj = null;

			System.Data.SqlClient.SqlConnection cnn = new System.Data.SqlClient.SqlConnection();
			System.Data.SqlClient.SqlCommand cmd;
			System.Data.SqlClient.SqlDataReader rdr = null;

			try
			{
				cnn.ConnectionString = this._connectionString;

				cmd = new System.Data.SqlClient.SqlCommand();
				cmd.Connection = cnn;
				cmd.CommandType = System.Data.CommandType.Text;

				cnn.Open();

				// ORDER BY CODE DESC puts 'InstanceGUIDState' before 'AddressState' within each
				// component, because 'I' sorts after 'A'. ReadStateAddressPairs depends on this
				// pairing.
				cmd.CommandText = "SELECT [CUSTOM_INTERFACE_COMPONENTS].[ID],[CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[VALUE] " +
								  "FROM [CUSTOM_INTERFACE_COMPONENTS] " +
								  "INNER JOIN [GUI_COMPONENTS] " +
								  "	ON [CUSTOM_INTERFACE_COMPONENTS].ID_COMPONENT=[GUI_COMPONENTS].[ID] " +
								  "INNER JOIN [GUI_COMPONENTS_PROPERTIES] " +
								  "	ON [GUI_COMPONENTS_PROPERTIES].[ID_COMPONENT]=[GUI_COMPONENTS].[ID] " +
								  "INNER JOIN [GUI_PROPERTIES] " +
								  "	ON [GUI_PROPERTIES].[ID]=[GUI_COMPONENTS_PROPERTIES].[ID_PROPERTY] " +
								  "INNER JOIN [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES] " +
								  "	ON [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].ID_CUSTOMINTERFACE_COMPONENT=[CUSTOM_INTERFACE_COMPONENTS].[ID] " +
								  "	AND [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[ID_COMPONENT_PROPERTY]=[GUI_COMPONENTS_PROPERTIES].[ID] " +
								  "WHERE [CUSTOM_INTERFACE_COMPONENTS].[ID_CUSTOMINTERFACE]=" + IDCustomInterface.ToString() + " AND [GUI_PROPERTIES].[CODE] IN ('InstanceGUIDState', 'AddressState') " +
								  "ORDER BY [CUSTOM_INTERFACE_COMPONENTS].[ID], [GUI_PROPERTIES].[CODE] DESC;";

				// This builds the IN list of parameter names, for example
				// "@InstanceGUIDAddress0,@InstanceGUIDAddress1".
				string AddressesIN = "";

				rdr = cmd.ExecuteReader();

				// Pairs where either value is empty are skipped by ReadStateAddressPairs, so no
				// parameter is added for them.
				List<string> InstanceGUID_AddressList = new List<string>();
				foreach(string InstanceGUID_Address in ReadStateAddressPairs(rdr))
				{
					// The list's Count is the index of the next parameter, so names run 0, 1, 2…
					// in the order the pairs are read. Parameters are only attached here, and they
					// are sent with the second ExecuteReader.
					string ParamName = "@InstanceGUIDAddress" + InstanceGUID_AddressList.Count.ToString();
					if(AddressesIN.Length > 0)
						AddressesIN += ",";

					AddressesIN += ParamName;
					cmd.Parameters.AddWithValue(ParamName, InstanceGUID_Address ?? "");

					InstanceGUID_AddressList.Add(InstanceGUID_Address);
				}

				// The first reader has to be closed before the same connection can run the second
				// ExecuteReader, because SqlClient allows only one open reader per connection
				// unless MARS is enabled.
				rdr.Close();

				// With no complete pair the second query is skipped entirely, so an interface
				// without state addresses returns an empty list and runs no IN () query.
				if(AddressesIN.Length > 0)
				{
					BIGCustomInterfaceAddress StateAdd;

					// The command still holds the parameters added above, and this text refers to
					// them by name. Changing the naming scheme in the loop means changing this IN
					// list the same way.
					cmd.CommandText = "SELECT DISTINCT ADDRESSES.ID, ADDRESSES.[ADDRESS], ADDRESSES.INSTANCEGUID,  ADDRESSES.NAME, " +
									  "MEASURE_UNITS.SYMBOL as measure_unit, ISNULL(TREENODES.FULL_NAME, ADDRESSES.NAME) AS FULL_NAME, HILEVELDATAFORMAT,LASTTECHVALUE, LASTVALUE, LASTVALUE_TIMESTAMP,ADDRESSES.readonly, " +
								      "  ADDRESSES.MAX_ALLOWED_VALUE, ADDRESSES.MIN_ALLOWED_VALUE, ADDRESSES.[REFERENCE_USER_VALUE], ADDRESSES.[USER_OFFSET_LOWER], ADDRESSES.[USER_OFFSET_GREATER], " +
                                     "ENVIRONMENT.N_ROOM, ENVIRONMENT.CUSTOM_DESCRIPTION, " +
                                     "ENVIRONMENT.TRANSLATED_N_ROOM, ENVIRONMENT.TRANSLATED_CUSTOM_DESCRIPTION, " +
                                     "DEVICE_KINDS.id as ID_DEVICE_KIND,DEVICE_KINDS.[STATES], DEVICE_KINDS.[STATES_1031], DEVICE_KINDS.[STATES_1033], DEVICE_KINDS.[STATES_1034], DEVICE_KINDS.[STATES_1036]  " +
							          "FROM ADDRESSES  " +
							          "LEFT JOIN GATEWAYS ON ADDRESSES.INSTANCEGUID=GATEWAYS.INSTANCEGUID  " +
							          "LEFT JOIN DEVICE_KINDS ON DEVICE_KINDS.ID=ADDRESSES.ID_DEVICE_KIND  " +
							          "LEFT JOIN ENVIRONMENT_ADDRESSES ON ENVIRONMENT_ADDRESSES.ID_ADDRESS=ADDRESSES.ID  " +
							          "LEFT JOIN ENVIRONMENT ON ENVIRONMENT.ID=ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT  " +
							          "LEFT JOIN TREENODES ON TREENODES.ID_ADDRESS=ADDRESSES.ID  " +
									  "LEFT JOIN MEASURE_UNITS on ID_MEASURE_UNIT = MEASURE_UNITS.id " +
									  "WHERE ADDRESSES.Active<>0 AND ADDRESSES.INSTANCEGUID+'_'+ADDRESSES.[ADDRESS] IN (" + AddressesIN + ") " + 
							          "ORDER BY ADDRESSES.ADDRESS";

					rdr = cmd.ExecuteReader();

					if(rdr.HasRows)
					{
						while(rdr.Read())
						{
							StateAdd = new BIGCustomInterfaceAddress(UserLanguage, this._connectionString, ref rdr, false);

							// Several components can point to the same state address, and the
							// joins can repeat an address. The linear FindIndex keeps only the
							// first object for each InstanceGUID and Address pair.
							if(StateAddresses.FindIndex(add => add.InstanceGUID == StateAdd.InstanceGUID && add.Address == StateAdd.Address) < 0)
								StateAddresses.Add(StateAdd);
						}
					}

					rdr.Close();
				}

				cnn.Close();
			}
			catch(Exception ex)
			{
				ExceptionObj = ex;

				if(this._bigLogger != null)
					this._bigLogger.Log(99, this.GetType().Name, "GetStateAddressesByIDCustomInterface (IDCustomInterface = " + IDCustomInterface.ToString() + ")", ex.Message);

				// The list is dropped on failure even when the first query succeeded, and the
				// caller gets the cause through ExceptionObj.
				StateAddresses = null;
			}
			finally
			{
				if(rdr != null && !rdr.IsClosed)
					rdr.Close();

				if(cnn != null && cnn.State != System.Data.ConnectionState.Closed)
					cnn.Close();
			}

			return StateAddresses;
		}
	}
}
