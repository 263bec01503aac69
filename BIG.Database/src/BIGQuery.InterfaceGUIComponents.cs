/*
 * Loads the saved layout of one custom interface from SQL Server as a list of GUI component
 * objects, in two variants with the same shape. Each method opens one connection and runs four
 * queries in a fixed order. The first is a joined query with one row per component property, and
 * its rows are grouped into component objects. Then state images, shape layouts and chart series
 * are each attached to the matching component already in that list, so the property query must run
 * first. The second method also hides components by state address or scenario and marks some
 * read-only; both return null when anything in the try block throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Shared.Classes;

namespace BIG.Database {

    /// <summary>
    /// Classe di interfacciamento con il database gestore delle query
    /// </summary>
    public partial class BIGQuery {

        /// <summary>
        /// Metodo che tramite l'id custom interface recupera le informazioni sui componenti e le relative proprietà
        /// </summary>
        /// <param name="IDCustomInterface">Codice dell'interfaccia</param>
        /// <param name="ExceptionObj">Eccezione in caso di fallimento</param>
        /// <returns>Lista di componenti</returns>
        public List<BIGComponentGUI> GetGUIComponentByIDCustomInterface(int IDCustomInterface, string UserLanguage, bool ShowGroups, bool ShowDesktopComponent, out Exception ExceptionObj) {

            // The out parameter starts as null, so a non-null value after the call means the load
            // failed and the returned list is null.
            ExceptionObj = null;
            List<BIGComponentGUI> componentsCustomInterface = new List<BIGComponentGUI>();
            // One connection serves all four queries in turn; it is opened once and closed in the
            // finally block even if a query throws.
            SqlConnection conn = new SqlConnection();
            SqlCommand myCommand;
            SqlDataReader reader = null;
            // Stays empty for desktop callers, so the WHERE clause then matches every component of
            // the interface.
            string sqlAddFilter = "";

            try {
                conn.ConnectionString = _connectionString;
                myCommand = new SqlCommand();
                myCommand.Connection = conn;
                myCommand.CommandType = CommandType.Text;
                conn.Open();

                // The property query (built just below) joins each placed component to its GUI
                // definition, its allowed properties and its stored values. The LEFT JOINs compare
                // the stored VALUE text with the IDs of IMAGES, SCENARIOS, CHARTS and
                // CUSTOM_INTERFACE cast to VARCHAR(10). For a value of 15, rows with ID 15 in all
                // four tables may match at once. The CASE columns keep only the one that fits the
                // property KIND, so an Image property gets Format and ID_Image, and the other
                // three come back NULL.
                if (!ShowDesktopComponent) {
                    // With ShowDesktopComponent false, only components flagged for mobile display
                    // are read. The later queries still select by interface only, and their rows
                    // for the excluded components find no match in the list and are dropped.
                    sqlAddFilter = " AND [CUSTOM_INTERFACE_COMPONENTS].MOBILE_VISUALIZATION = 1 ";
                }

                //Property
                myCommand.CommandText = "SELECT [GUI_COMPONENTS].[ID] AS IDComponent,[CUSTOM_INTERFACE_COMPONENTS].[ID] AS IDCustomInterfaceComponent,[CUSTOM_INTERFACE_COMPONENTS].[ID_CUSTOMINTERFACE] AS IDCustomInterface,[CUSTOM_INTERFACE_COMPONENTS].[Z_INDEX],"
                                + "[GUI_COMPONENTS].[CODE] AS ComponentCode,[GUI_COMPONENTS].[NAME_1040] AS ComponentName1040,[GUI_COMPONENTS].[NAME_1033] AS ComponentName1033,"
                                + "[GUI_COMPONENTS].[DESCRIPTION_1040] AS ComponentDescription1040,[GUI_COMPONENTS].[DESCRIPTION_1033] AS ComponentDescription1033,[CUSTOM_INTERFACE_COMPONENTS].[VISIBLE] AS ComponentVisible,[CUSTOM_INTERFACE_COMPONENTS].[NAME] AS CustomName,"
                                + "[GUI_PROPERTIES].[CODE] AS PropertyCode,[GUI_PROPERTIES].[NAME_1040] AS PropertyName1040,[GUI_PROPERTIES].[NAME_1033] AS PropertyName1033,[GUI_PROPERTIES].[DESCRIPTION_1040] AS PropertyDescription1040,"
                                + "[GUI_PROPERTIES].[DESCRIPTION_1033] AS PropertyDescription1033,[GUI_PROPERTIES].[KIND] AS PropertyKind,[GUI_PROPERTY_GROUPS].[ID] AS IDGroup,[GUI_PROPERTY_GROUPS].[NAME_1040] AS GroupName1040,[GUI_PROPERTY_GROUPS].[NAME_1033] AS GroupName1033,"
                                + "[GUI_COMPONENTS_PROPERTIES].[ID] AS ID_ComponentProperty,[CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[ID] AS ID_CustomInterfaceComponentProperty,[GUI_COMPONENTS_PROPERTIES].[SELECT_1040] AS PropertySelect1040,"
                                + "[GUI_COMPONENTS_PROPERTIES].[SELECT_1033] AS PropertySelect1033,[GUI_COMPONENTS_PROPERTIES].[DEFAULT_VALUE] AS PropertyDefaultValue,[CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[VALUE] AS PropertyValue,"
                                + " CASE [GUI_PROPERTIES].[KIND] WHEN " + ((int)global::BIG.Static.Enum.GUIPropertyKind.Image).ToString() + " THEN [IMAGES].[FORMAT] ELSE NULL END AS Format,"
                                + " CASE [GUI_PROPERTIES].[KIND] WHEN " + ((int)global::BIG.Static.Enum.GUIPropertyKind.Image).ToString() + " THEN [IMAGES].[ID] ELSE NULL END AS ID_Image,"
                                + " CASE [GUI_PROPERTIES].[KIND] WHEN " + ((int)global::BIG.Static.Enum.GUIPropertyKind.Scenario).ToString() + " THEN [SCENARIOS].[NAME] ELSE NULL END AS ScenarioName,"
                                + " CASE [GUI_PROPERTIES].[KIND] WHEN " + ((int)global::BIG.Static.Enum.GUIPropertyKind.Chart).ToString() + " THEN [CHARTS].[NAME] ELSE NULL END AS ChartName,"
                                + " CASE [GUI_PROPERTIES].[KIND] WHEN " + ((int)global::BIG.Static.Enum.GUIPropertyKind.Supervision).ToString() + " THEN [CUSTOM_INTERFACE].[GUIDNAME] ELSE NULL END AS SupervisionName "
                                + "FROM [CUSTOM_INTERFACE_COMPONENTS] "
                                + "INNER JOIN [GUI_COMPONENTS] ON [CUSTOM_INTERFACE_COMPONENTS].ID_COMPONENT=[GUI_COMPONENTS].[ID] "
                                + "INNER JOIN [GUI_COMPONENTS_PROPERTIES] ON [GUI_COMPONENTS_PROPERTIES].[ID_COMPONENT]=[GUI_COMPONENTS].[ID] "
                                + "INNER JOIN [GUI_PROPERTIES] ON [GUI_PROPERTIES].[ID]=[GUI_COMPONENTS_PROPERTIES].[ID_PROPERTY] "
                                + "INNER JOIN [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES] ON [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].ID_CUSTOMINTERFACE_COMPONENT=[CUSTOM_INTERFACE_COMPONENTS].[ID] AND [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[ID_COMPONENT_PROPERTY]=[GUI_COMPONENTS_PROPERTIES].[ID] "
                                + "LEFT OUTER JOIN [GUI_PROPERTY_GROUPS] ON [GUI_PROPERTY_GROUPS].[ID]=[GUI_PROPERTIES].[ID_GROUP] "
                                + "LEFT OUTER JOIN [IMAGES] ON CAST([IMAGES].[ID] AS VARCHAR(10))=CAST([CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[VALUE] AS VARCHAR(10)) "
                                + "LEFT OUTER JOIN [SCENARIOS] ON CAST([SCENARIOS].[ID] AS VARCHAR(10))=CAST([CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[VALUE] AS VARCHAR(10)) "
                                + "LEFT OUTER JOIN [CHARTS] ON CAST([CHARTS].[ID] AS VARCHAR(10))=CAST([CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[VALUE] AS VARCHAR(10)) "
                                + "LEFT OUTER JOIN [CUSTOM_INTERFACE] ON CAST([CUSTOM_INTERFACE].[ID] AS VARCHAR(10))=CAST([CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[VALUE] AS VARCHAR(10)) "
                                + "WHERE [CUSTOM_INTERFACE_COMPONENTS].[ID_CUSTOMINTERFACE]=" + IDCustomInterface.ToString() + " " + sqlAddFilter
                                + " ORDER BY [CUSTOM_INTERFACE_COMPONENTS].[Z_INDEX],  [CUSTOM_INTERFACE_COMPONENTS].[ID] ;";

                // The ORDER BY on Z_INDEX then component ID keeps all property rows of one
                // component together. Z_INDEX belongs to the component row, so its rows can't be
                // split by another component. The grouping loop below depends on this order.
                reader = myCommand.ExecuteReader();

                // On an empty result the loop is skipped and the list stays empty. A component
                // with no stored property values is also absent, because the INNER JOIN on
                // CUSTOM_INTERFACE_COMPONENTS_PROPERTIES removes it.
                if (reader.HasRows) {
                    // -1 means no component has been read yet, so the first row never adds
                    // anything to the list.
                    int previousID = -1;
                    BIGComponentGUI _lastComponent = null;

                    while (reader.Read()) {

                        // This is the key of the current row's component. A change in its value
                        // marks the start of the next component's block of rows.
                        int _idCustomInterfaceComponent = Convert.ToInt32(reader["IDCustomInterfaceComponent"]);

                        // Example: component IDs 7, 7, 9. Row 1 creates component 7. Row 2 only
                        // adds a property to it. Row 3 adds 7 to the list and creates 9. After the
                        // loop, 9 is added.
                        if (previousID != _idCustomInterfaceComponent) {

                            // The finished component is stored only when a new one begins; the
                            // last one is stored after the loop.
                            if (previousID > -1) {
                                componentsCustomInterface.Add(_lastComponent);
                            }


                            // The constructor receives the reader positioned on the component's
                            // first row, so the component-level columns are read from that row.
                            _lastComponent = new BIGComponentGUI(UserLanguage, ShowGroups, ref reader);
                            previousID = _idCustomInterfaceComponent;
                        }

                        // Runs for every row, including the one that just created the component,
                        // so each of the component's rows becomes one property.
                        _lastComponent.AddProperty(ref reader);
                    }


                    // Adds the component whose block ended with the last row, since no later ID
                    // change triggers the add inside the loop.
                    if (_lastComponent != null) {
                        componentsCustomInterface.Add(_lastComponent);
                    }
                }

                // Each reader must be closed before the next ExecuteReader on the same connection,
                // because SqlClient allows only one open reader per connection by default.
                reader.Close();

                //State images
                myCommand.CommandText = "SELECT [CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES].*,[NAME],[IMAGES].FORMAT FROM [CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES] LEFT OUTER JOIN [IMAGES] ON [IMAGES].ID=[CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES].[ID_IMAGE] WHERE ID_CUSTOMINTERFACE_COMPONENT IN (SELECT ID FROM CUSTOM_INTERFACE_COMPONENTS WHERE [ID_CUSTOMINTERFACE]=" + IDCustomInterface.ToString() + ");";
                // A component may own several state images; each row is appended to its owner
                // found by list lookup.
                reader = myCommand.ExecuteReader();
                if (reader.HasRows) {
                    while (reader.Read()) {
                        // Each row carries the placed component's ID in
                        // ID_CUSTOMINTERFACE_COMPONENT, which is the same key
                        // IDCustomInterfaceComponent held in the property query.
                        int _idCustomInterfaceComponent = Convert.ToInt32(reader["ID_CUSTOMINTERFACE_COMPONENT"]);
                        int index = componentsCustomInterface.FindIndex(delegate (BIGComponentGUI component) {
                            return component.IDCustomInterfaceComponent == _idCustomInterfaceComponent;
                        });

                        // -1 means the owner was not loaded, for example because it was filtered
                        // as desktop-only or had no properties. Such rows are skipped with no
                        // error.
                        if (index > -1)
                            componentsCustomInterface[index].AddStateImage(new BIGComponentGUIStateImage(ref reader));
                    }
                }

                // Closed before the shape-layout query reuses the command and connection.
                reader.Close();

                // Shape layouts are matched to components the same way as state images: select by
                // interface, then attach by list lookup.
                myCommand.CommandText = "SELECT * FROM [CUSTOM_INTERFACE_COMPONENTS_SHAPELAYOUTS] WHERE ID_CUSTOMINTERFACE_COMPONENT IN (SELECT ID FROM CUSTOM_INTERFACE_COMPONENTS WHERE [ID_CUSTOMINTERFACE]=" + IDCustomInterface.ToString() + ");";
                reader = myCommand.ExecuteReader();
                if (reader.HasRows) {
                    while (reader.Read()) {
                        int _idCustomInterfaceComponent = Convert.ToInt32(reader["ID_CUSTOMINTERFACE_COMPONENT"]);
                        int index = componentsCustomInterface.FindIndex(component => { return component.IDCustomInterfaceComponent == _idCustomInterfaceComponent; });

                        if (index > -1)
                            componentsCustomInterface[index].AddShapeLayout(new BIGComponentGUIShapeLayout(ref reader));
                    }
                }

                reader.Close();

                //chart series
                myCommand.CommandText = "SELECT CUSTOM_INTERFACE_COMPONENTS_CHART_SERIES.*,CHARTS_SERIES.NAME,CHARTS_SERIES.DESCRIPTION,CHARTS_SERIES.ID_DATAPROCESS,DATA_PROCESS.NAME AS DATAPROCESS_NAME,CHARTS_SERIES.ADDRESS,CHARTS_SERIES.INSTANCEGUID,TREENODES.FULL_NAME FROM [CUSTOM_INTERFACE_COMPONENTS_CHART_SERIES] INNER JOIN CHARTS_SERIES ON CHARTS_SERIES.ID=CUSTOM_INTERFACE_COMPONENTS_CHART_SERIES.ID_CHART_SERIE LEFT OUTER JOIN DATA_PROCESS ON DATA_PROCESS.ID=CHARTS_SERIES.ID_DataProcess LEFT OUTER JOIN ADDRESSES ON ADDRESSES.ADDRESS=CHARTS_SERIES.ADDRESS AND ADDRESSES.INSTANCEGUID=CHARTS_SERIES.INSTANCEGUID LEFT OUTER JOIN TREENODES ON TREENODES.ID_ADDRESS=ADDRESSES.ID WHERE ID_CUSTOMINTERFACE_COMPONENT IN (SELECT ID FROM CUSTOM_INTERFACE_COMPONENTS WHERE [ID_CUSTOMINTERFACE]=" + IDCustomInterface.ToString() + ");";
                // Before it runs, the chart-series query text is written to the logger at error
                // level whenever a logger is set.
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetGUIComponentByIDCustomInterface ", myCommand.CommandText);
                // The chart-series query joins each series to its definition. The LEFT JOINs keep
                // a series even when no data process, address or tree node matches, and leave
                // those columns NULL.
                reader = myCommand.ExecuteReader();
                if (reader.HasRows) {
                    while (reader.Read()) {
                        int _idCustomInterfaceComponent = Convert.ToInt32(reader["ID_CUSTOMINTERFACE_COMPONENT"]);
                        int index = componentsCustomInterface.FindIndex(component => { return component.IDCustomInterfaceComponent == _idCustomInterfaceComponent; });

                        if (index > -1)
                            componentsCustomInterface[index].AddChartSerie(new BIGComponentGUIChartSerie(ref reader));
                    }
                }
                // This is the normal exit; the finally block's close calls then find nothing open.
                reader.Close();
                conn.Close();
            }
            catch (Exception ex) {
                // The caller gets the exception itself, and the logger only gets its message.
                ExceptionObj = ex;
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetGUIComponentByIDCustomInterface (IDCustomInterface = " + IDCustomInterface.ToString() + ")", ex.Message);
                // Partial results are discarded, so on failure the caller sees null, never a
                // half-filled list.
                componentsCustomInterface = null;
            }
            finally {
                // Covers a throw that happens while a reader is still open.
                if (reader != null) {
                    if (!reader.IsClosed)
                        reader.Close();
                }

                // Closes the connection if an exception left it open; this runs on the success
                // path too.
                if (conn != null) {
                    if (conn.State != ConnectionState.Closed)
                        conn.Close();
                }
            }

            // Returns an empty list when the interface has no components with properties, and null
            // on failure.
            return componentsCustomInterface;
        }


           /// <summary>
    /// Metodo che tramite l'id custom interface recupera le informazioni sui componenti e le relative proprietà dove o Address di stato o Scenario non sono da visualizzare
    /// </summary>
    /// <param name="IDCustomInterface">Codice dell'interfaccia</param>
    /// <returns>Lista di componenti</returns>
        public List<BIGComponentGUIDB> GetGUIComponentDBByIDCustomInterface(int IDCustomInterface, string UserLanguage, bool ShowGroups,List<string> IDInvisibleStateAddresses,List<string> IDReadOnlyCommandAddress,List<int> IDInvisibleScenario, List<BIG.Database.Classes.Web.BIGCustomInterfaceAddress> BIGStateAddresses) {

            // This variant has no exception output, so a null return is the only sign of failure,
            // apart from the log entry.
            List<BIGComponentGUIDB> componentsCustomInterface = new List<BIGComponentGUIDB>();
            SqlConnection conn = new SqlConnection();
            SqlCommand myCommand;
            SqlDataReader reader = null;
            // These work variables are reused for each finished component; each is overwritten
            // before it is read.
            string stateAddress = "";
            string commandAddress = "";
            int idScenario = 0;
            // This holds the position of the matching entry in BIGStateAddresses, or -1 when there
            // is none.
            int iStateAddress = -1;
            try {
                // Same setup as the first method: one connection shared by four queries run in
                // order.
                conn.ConnectionString = _connectionString;
                myCommand = new SqlCommand();
                myCommand.Connection = conn;
                myCommand.CommandType = CommandType.Text;
                conn.Open();

                //Property
                myCommand.CommandText = "SELECT [GUI_COMPONENTS].[ID] AS IDComponent,[CUSTOM_INTERFACE_COMPONENTS].[ID] AS IDCustomInterfaceComponent,[CUSTOM_INTERFACE_COMPONENTS].[ID_CUSTOMINTERFACE] AS IDCustomInterface,[CUSTOM_INTERFACE_COMPONENTS].[Z_INDEX],"+
                                        "[CUSTOM_INTERFACE_COMPONENTS].[MOBILE_VISUALIZATION],"+ 
                                        "[GUI_COMPONENTS].[CODE] AS ComponentCode,[GUI_COMPONENTS].[NAME_1040] AS ComponentName1040,[GUI_COMPONENTS].[NAME_1033] AS ComponentName1033,"+
                                        "[GUI_COMPONENTS].[DESCRIPTION_1040] AS ComponentDescription1040,[GUI_COMPONENTS].[DESCRIPTION_1033] AS ComponentDescription1033,[CUSTOM_INTERFACE_COMPONENTS].[VISIBLE] AS ComponentVisible,[CUSTOM_INTERFACE_COMPONENTS].[NAME] AS CustomName," +
                                        "[GUI_PROPERTIES].[CODE] AS PropertyCode,[GUI_PROPERTIES].[NAME_1040] AS PropertyName1040,[GUI_PROPERTIES].[NAME_1033] AS PropertyName1033,[GUI_PROPERTIES].[DESCRIPTION_1040] AS PropertyDescription1040," +
                                        "[GUI_PROPERTIES].[DESCRIPTION_1033] AS PropertyDescription1033,[GUI_PROPERTIES].[KIND] AS PropertyKind,[GUI_PROPERTY_GROUPS].[ID] AS IDGroup,[GUI_PROPERTY_GROUPS].[NAME_1040] AS GroupName1040,[GUI_PROPERTY_GROUPS].[NAME_1033] AS GroupName1033," +
                                        "[GUI_COMPONENTS_PROPERTIES].[ID] AS ID_ComponentProperty,[CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[ID] AS ID_CustomInterfaceComponentProperty,[GUI_COMPONENTS_PROPERTIES].[SELECT_1040] AS PropertySelect1040," +
                                        "[GUI_COMPONENTS_PROPERTIES].[SELECT_1033] AS PropertySelect1033,[GUI_COMPONENTS_PROPERTIES].[DEFAULT_VALUE] AS PropertyDefaultValue,[CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[VALUE] AS PropertyValue," +
                                        " CASE [GUI_PROPERTIES].[KIND] WHEN " + ((int)global::BIG.Static.Enum.GUIPropertyKind.Image).ToString() + " THEN [IMAGES].[FORMAT] ELSE NULL END AS Format,"+
                                        " CASE [GUI_PROPERTIES].[KIND] WHEN " + ((int)global::BIG.Static.Enum.GUIPropertyKind.Image).ToString() + " THEN [IMAGES].[ID] ELSE NULL END AS ID_Image,"+
                                        " CASE [GUI_PROPERTIES].[KIND] WHEN " + ((int)global::BIG.Static.Enum.GUIPropertyKind.Scenario).ToString() + " THEN [SCENARIOS].[NAME] ELSE NULL END AS ScenarioName,"+
                                        " CASE [GUI_PROPERTIES].[KIND] WHEN " + ((int)global::BIG.Static.Enum.GUIPropertyKind.Chart).ToString() + " THEN [CHARTS].[NAME] ELSE NULL END AS ChartName,"+
                                        " CASE [GUI_PROPERTIES].[KIND] WHEN " + ((int)global::BIG.Static.Enum.GUIPropertyKind.Supervision).ToString() + " THEN [CUSTOM_INTERFACE].[GUIDNAME] ELSE NULL END AS SupervisionName " + 
                                        "FROM [CUSTOM_INTERFACE_COMPONENTS] "+
                                        "INNER JOIN [GUI_COMPONENTS] ON [CUSTOM_INTERFACE_COMPONENTS].ID_COMPONENT=[GUI_COMPONENTS].[ID] " +
                                        "INNER JOIN [GUI_COMPONENTS_PROPERTIES] ON [GUI_COMPONENTS_PROPERTIES].[ID_COMPONENT]=[GUI_COMPONENTS].[ID] " +
                                        "INNER JOIN [GUI_PROPERTIES] ON [GUI_PROPERTIES].[ID]=[GUI_COMPONENTS_PROPERTIES].[ID_PROPERTY] " +
                                        "INNER JOIN [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES] ON [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].ID_CUSTOMINTERFACE_COMPONENT=[CUSTOM_INTERFACE_COMPONENTS].[ID] AND [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[ID_COMPONENT_PROPERTY]=[GUI_COMPONENTS_PROPERTIES].[ID] " +
                                        "LEFT OUTER JOIN [GUI_PROPERTY_GROUPS] ON [GUI_PROPERTY_GROUPS].[ID]=[GUI_PROPERTIES].[ID_GROUP] "+
                                        "LEFT OUTER JOIN [IMAGES] ON CAST([IMAGES].[ID] AS VARCHAR(10))=CAST([CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[VALUE] AS VARCHAR(10)) "+
                                        "LEFT OUTER JOIN [SCENARIOS] ON CAST([SCENARIOS].[ID] AS VARCHAR(10))=CAST([CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[VALUE] AS VARCHAR(10)) "+
                                        "LEFT OUTER JOIN [CHARTS] ON CAST([CHARTS].[ID] AS VARCHAR(10))=CAST([CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[VALUE] AS VARCHAR(10)) "+
                                        "LEFT OUTER JOIN [CUSTOM_INTERFACE] ON CAST([CUSTOM_INTERFACE].[ID] AS VARCHAR(10))=CAST([CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[VALUE] AS VARCHAR(10)) "+
                                        "WHERE [CUSTOM_INTERFACE_COMPONENTS].[ID_CUSTOMINTERFACE]=" + IDCustomInterface.ToString() +
                                        " ORDER BY [CUSTOM_INTERFACE_COMPONENTS].[Z_INDEX], IDCustomInterfaceComponent;";

                // The property query matches the first method's query, with the added
                // MOBILE_VISUALIZATION column and no mobile filter, so every component is read
                // here. It is ordered by Z_INDEX, then component ID, so each component's rows are
                // contiguous for the grouping below.
                reader = myCommand.ExecuteReader();

                if (reader.HasRows)
                {
                    // Starts the grouping at -1 so the first row only creates a component, as in
                    // the first method.
                    int previousID = -1;
                    BIGComponentGUIDB _lastComponent = null;

                    while (reader.Read())
                    {

                        // A change in this value ends the current component, which is then
                        // filtered before it is added.
                        int _idCustomInterfaceComponent = Convert.ToInt32(reader["IDCustomInterfaceComponent"]);

                        if (previousID != _idCustomInterfaceComponent)
                        {

                            // The filtering for a finished component happens here, when the next
                            // one begins, and is repeated after the loop for the last component.
                            if (previousID > -1)
                            {
                                // The key is the instance GUID and the address joined by an
                                // underscore. For example, GUID "g1" and address "40" give
                                // "g1_40"; the same format is used for the lookup lists.
                                stateAddress = _lastComponent.PropertyValueByCode("InstanceGUIDState") + "_" + _lastComponent.PropertyValueByCode("AddressState");
                                // A component whose state key is in IDInvisibleStateAddresses is
                                // never added. Its state images, layouts and series are later
                                // skipped because it is not in the list.
                                if( (IDInvisibleStateAddresses == null) || (!IDInvisibleStateAddresses.Contains(stateAddress)) )
                                {
                                    // Links the component to the caller's state-address object
                                    // with the same key; when there is no match, StateAddress is
                                    // left untouched.
                                    if(BIGStateAddresses != null)
                                    {
                                        // The key is rebuilt for each candidate, so a match needs
                                        // the exact "GUID_address" text.
                                        iStateAddress = BIGStateAddresses.FindIndex(address => (address.InstanceGUID + "_" + address.Address)==stateAddress);
                                        if (iStateAddress >= 0){
                                            _lastComponent.StateAddress = BIGStateAddresses[iStateAddress];
                                        }
                                    }                            
                                // The command key uses the same GUID_address format, built from
                                // the command properties.
                                commandAddress = _lastComponent.PropertyValueByCode("InstanceGUIDCommand") + "_" + _lastComponent.PropertyValueByCode("AddressCommand");
                                     // A command address in the read-only list still shows the
                                     // component but marks it ReadOnly; a null list marks nothing.
                                     if((IDReadOnlyCommandAddress != null) && (IDReadOnlyCommandAddress.Contains(commandAddress)))
                                    {
                                        _lastComponent.ReadOnly = true;
                                    }


                                    // Scenario buttons have one more filter: the button is kept
                                    // unless IDInvisibleScenario contains its scenario id; a null
                                    // list hides nothing. All other component codes are added without
                                    // this check.
                                    if(_lastComponent.Code == "ScenarioButton")
                                    {
                                        // The Scenario property value must convert to an integer.
                                        // If it doesn't, the exception lands in the catch block
                                        // and the whole method returns null.
                                        idScenario = Convert.ToInt32(_lastComponent.PropertyValueByCode("Scenario"));
                                        if ((IDInvisibleScenario == null) || (!IDInvisibleScenario.Contains(idScenario)))
                                        {    
                                            componentsCustomInterface.Add(_lastComponent);
                                            // Logs each scenario button that is kept, when a
                                            // logger is set.
                                            if (_bigLogger != null)
                                                _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "GetGUIComponentDBByIDCustomInterface _visible idscenario:" + idScenario.ToString());
                                        }
                                    }
                                    else
                                        componentsCustomInterface.Add(_lastComponent);
                                }
                            }
                            
                            // A new component is created from its first row, after the previous
                            // one has been filtered.
                            _lastComponent = new BIGComponentGUIDB(UserLanguage, ShowGroups, ref reader,ref _bigLogger,_connectionString, true);
                            previousID = _idCustomInterfaceComponent;
                        }

                        // Each row, including the first, adds one property to the current
                        // component, so the filters above can later read the property values.
                        _lastComponent.AddProperty(ref reader, ref _bigLogger, _connectionString, true);
                    }


                    // Repeats the filtering for the last component. The loop's ID-change branch
                    // never sees this component finish.
                    if (_lastComponent != null)
                    {
                        // Same GUID_address state key as inside the loop.
                        stateAddress = _lastComponent.PropertyValueByCode("InstanceGUIDState") + "_" + _lastComponent.PropertyValueByCode("AddressState");
                        if ((IDInvisibleStateAddresses == null) || (!IDInvisibleStateAddresses.Contains(stateAddress)))
                        {
                            if (BIGStateAddresses != null)
                            {
                                // Same lookup as in the loop: the first entry whose rebuilt key
                                // equals stateAddress becomes the component's StateAddress.
                                iStateAddress = BIGStateAddresses.FindIndex(address => (address.InstanceGUID + "_" + address.Address) == stateAddress);
                                if (iStateAddress >= 0)
                                {
                                    _lastComponent.StateAddress = BIGStateAddresses[iStateAddress];
                                }
                            }                            
                        // Same read-only check as in the loop, applied to the last component.
                        commandAddress = _lastComponent.PropertyValueByCode("InstanceGUIDCommand") + "_" + _lastComponent.PropertyValueByCode("AddressCommand");
                            if((IDReadOnlyCommandAddress != null) && (IDReadOnlyCommandAddress.Contains(commandAddress)))
                            {
                                _lastComponent.ReadOnly = true;
                            }

                            // Same scenario filter as in the loop: a scenario button is kept
                            // unless its scenario ID is in IDInvisibleScenario.
                            if(_lastComponent.Code == "ScenarioButton")
                            {
                                idScenario = Convert.ToInt32(_lastComponent.PropertyValueByCode("Scenario"));
                                if ((IDInvisibleScenario == null) || (!IDInvisibleScenario.Contains(idScenario)))
                                {    
                                    componentsCustomInterface.Add(_lastComponent);
                                    if (_bigLogger != null)
                                        _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "GetGUIComponentDBByIDCustomInterface _visible idscenario:" + idScenario.ToString());
                                }
                            }
                            else
                                componentsCustomInterface.Add(_lastComponent);
                        }
                    }
                }

                // Closed so the state-image query can use the same connection.
                reader.Close();

                //State images
                myCommand.CommandText = "SELECT [CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES].*,[NAME],[IMAGES].FORMAT FROM [CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES] LEFT OUTER JOIN [IMAGES] ON [IMAGES].ID=[CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES].[ID_IMAGE] WHERE ID_CUSTOMINTERFACE_COMPONENT IN (SELECT ID FROM CUSTOM_INTERFACE_COMPONENTS WHERE [ID_CUSTOMINTERFACE]=" + IDCustomInterface.ToString() + ");";
                // State images are selected for every component of the interface, including hidden
                // ones. Rows whose component was filtered out find no list entry and are skipped.
                reader = myCommand.ExecuteReader();
                if (reader.HasRows) {
                    while (reader.Read()) {
                        int _idCustomInterfaceComponent = Convert.ToInt32(reader["ID_CUSTOMINTERFACE_COMPONENT"]);
                        // Matching uses the component's ID against ID_CUSTOMINTERFACE_COMPONENT,
                        // since the DB component type is looked up through ID here.
                        int index = componentsCustomInterface.FindIndex(delegate (BIGComponentGUIDB component) {
                            return component.ID == _idCustomInterfaceComponent;
                        });

                        // A state image attaches only when its component passed the filters above.
                        if (index > -1)
                            componentsCustomInterface[index].AddStateImage(new BIGComponentGUIStateImageDB(ref reader, ref _bigLogger, _connectionString,true));
                    }
                }

                reader.Close();

                // Shape layouts follow the same pattern: select by interface, attach by lookup,
                // skip rows of hidden components.
                myCommand.CommandText = "SELECT * FROM [CUSTOM_INTERFACE_COMPONENTS_SHAPELAYOUTS] WHERE ID_CUSTOMINTERFACE_COMPONENT IN (SELECT ID FROM CUSTOM_INTERFACE_COMPONENTS WHERE [ID_CUSTOMINTERFACE]=" + IDCustomInterface.ToString() + ");";
                reader = myCommand.ExecuteReader();
                if (reader.HasRows) {
                    while (reader.Read()) {
                        int _idCustomInterfaceComponent = Convert.ToInt32(reader["ID_CUSTOMINTERFACE_COMPONENT"]);
                        int index = componentsCustomInterface.FindIndex(component => { return component.ID == _idCustomInterfaceComponent; });

                        // -1 means the component was hidden or not loaded, so the layout row is
                        // dropped.
                        if (index > -1)
                            componentsCustomInterface[index].AddShapeLayout(new BIGComponentGUIShapeLayoutDB(ref reader,ref _bigLogger,_connectionString, true));
                    }
                }

                reader.Close();

                //chart series
                myCommand.CommandText = "SELECT CUSTOM_INTERFACE_COMPONENTS_CHART_SERIES.*,CHARTS_SERIES.NAME,CHARTS_SERIES.DESCRIPTION,CHARTS_SERIES.ID_DATAPROCESS,DATA_PROCESS.NAME AS DATAPROCESS_NAME,CHARTS_SERIES.ADDRESS,CHARTS_SERIES.INSTANCEGUID,TREENODES.FULL_NAME FROM [CUSTOM_INTERFACE_COMPONENTS_CHART_SERIES] INNER JOIN CHARTS_SERIES ON CHARTS_SERIES.ID=CUSTOM_INTERFACE_COMPONENTS_CHART_SERIES.ID_CHART_SERIE LEFT OUTER JOIN DATA_PROCESS ON DATA_PROCESS.ID=CHARTS_SERIES.ID_DataProcess LEFT OUTER JOIN ADDRESSES ON ADDRESSES.ADDRESS=CHARTS_SERIES.ADDRESS AND ADDRESSES.INSTANCEGUID=CHARTS_SERIES.INSTANCEGUID LEFT OUTER JOIN TREENODES ON TREENODES.ID_ADDRESS=ADDRESSES.ID WHERE ID_CUSTOMINTERFACE_COMPONENT IN (SELECT ID FROM CUSTOM_INTERFACE_COMPONENTS WHERE [ID_CUSTOMINTERFACE]=" + IDCustomInterface.ToString() + ");";
                // Chart series use the same joins as in the first method, without logging the
                // query text first.
                reader = myCommand.ExecuteReader();
                if (reader.HasRows) {
                    while (reader.Read()) {
                        int _idCustomInterfaceComponent = Convert.ToInt32(reader["ID_CUSTOMINTERFACE_COMPONENT"]);
                        int index = componentsCustomInterface.FindIndex(component => { return component.ID == _idCustomInterfaceComponent; });

                        // Series rows of components hidden by state address or scenario are
                        // dropped here.
                        if (index > -1)
                            componentsCustomInterface[index].AddChartSerie(new BIGComponentGUIChartSerieDB(ref reader, ref _bigLogger, _connectionString, true));
                    }
                }
                // Normal path; the finally block then finds the reader and connection already
                // closed.
                reader.Close();
                conn.Close();
            }
            catch (Exception ex) {
                // The error is only logged; callers can't see the exception.
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetGUIComponentDBByIDCustomInterface (IDCustomInterface = " + IDCustomInterface.ToString() + ")", ex.Message);
                // Any failure, including a scenario value that can't convert, discards all
                // results.
                componentsCustomInterface = null;
            }
            finally
            {
                // Closes a reader left open when an exception interrupted a query loop.
                if (reader != null)
                {
                    if (!reader.IsClosed)
                        reader.Close();
                }

                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed)
                        conn.Close();
                }
            }

            // Returns the filtered components ordered by Z_INDEX and ID, an empty list if none
            // pass, or null on failure.
            return componentsCustomInterface;
        }         
  

    }



}
