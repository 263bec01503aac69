/*
 * Reads custom interface rows, copies an interface with its components, properties and state
 * images into new rows, and assigns a Z_INDEX to components that have none. Cloning chains
 * identities: the new interface ID returned by SCOPE_IDENTITY becomes the parent of each copied
 * component, and each new component ID becomes the parent of its copied properties and state
 * images. Source component IDs are read on one connection while the inserts run on a second one,
 * because a SqlConnection cannot run another command while a reader is open on it. The statements
 * are not wrapped in a transaction, so rows inserted before an exception stay in the database
 * while the method reports 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Shared.Classes;
using BIG.Static;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Restituisce una lista di interfacce applicabili al WHERE clause passato come parametro
        /// </summary>
        /// <param name="WhereClause">Where clause da applicare alla query, se null recupera tutte le interfacce custom</param>
        /// <param name="ListCustomInterfaces">Lista restituita</param>
        /// <returns></returns>
        public bool GetCustomInterfacesDBByWhereClauseAll(string WhereClause, out List<BIGCustomInterfaceDB> ListCustomInterfaces)
        {
            // The out list is created before anything can fail, so callers always get a non-null
            // list; after a mid-read exception it holds the rows read so far while the method
            // returns false.
            ListCustomInterfaces = new List<BIGCustomInterfaceDB>();

            SqlConnection MyCN = new SqlConnection();
            SqlDataReader dr = null;

            // Unlike the fragments used elsewhere, this clause is a complete condition placed
            // right after WHERE; null or empty becomes "1=1", which returns every interface.
            if ((WhereClause == null) || (WhereClause == "")) { WhereClause = "1=1"; }

            Boolean ret = false;
            try
            {
                MyCN.ConnectionString = _connectionString;
                SqlCommand cm = new SqlCommand
                {
                    Connection = MyCN,
                    CommandType = CommandType.Text
                };

                MyCN.Open();
                // The LEFT OUTER JOIN keeps interfaces without a background image, leaving their
                // BACKGROUND_* columns null.
                cm.CommandText = "SELECT CUSTOM_INTERFACE.*, IMAGES.[FORMAT] AS BACKGROUND_FORMAT, IMAGES.WIDTH AS BACKGROUND_WIDTH, IMAGES.HEIGHT AS BACKGROUND_HEIGHT " +
                                 "FROM CUSTOM_INTERFACE LEFT OUTER JOIN [IMAGES] ON [IMAGES].ID=[CUSTOM_INTERFACE].[BACKGROUND_ID_IMAGE] " +
                                 "WHERE " + WhereClause;

                dr = cm.ExecuteReader();

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        // Each row is turned into an object through the reader, the logger field
                        // passed by reference, the connection string and a true flag.
                        ListCustomInterfaces.Add(new BIGCustomInterfaceDB(ref dr, ref _bigLogger, ConnectionString, true));
                    }
                }
                dr.Close();

                MyCN.Close();
                // true means the query ran, even if it returned no rows.
                ret = true;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetCustomInterfacesDBByWhereClause", ex.Message);
                ret = false;
            }
            finally
            {
                if ((dr != null) && (!dr.IsClosed))
                    dr.Close();
                if ((MyCN != null) && (MyCN.State != System.Data.ConnectionState.Closed))
                    MyCN.Close();
            }

            return ret;
        }

        /// <summary>
        /// Fa il clone di una Interface Custom
        /// </summary>
        /// <param name="SourceID">ID di origine</param>
        /// <param name="NewCustomInterfaceName">Nome della nuova interfaccia</param>
        /// <returns>Id della nuova interfaccia</returns>
        public int CloneCustomInterface(int SourceID, string NewCustomInterfaceName, string Username)
        {
            // 0 is the failure value returned when the source is missing, the identity does not
            // parse, or an exception occurs.
            int newID = 0;

            SqlConnection MyCN = new SqlConnection();
            // The second connection runs the inserts while the reader stays open on the first one.
            SqlConnection MyCN1 = new SqlConnection();
            SqlCommand cmd;
            SqlCommand cmd1;
            SqlDataReader dr = null;

            try
            {
                cmd = new SqlCommand();
                MyCN.ConnectionString = _connectionString;
                cmd.Connection = MyCN;
                cmd.CommandType = CommandType.Text;

                MyCN.Open();

                cmd1 = new SqlCommand();
                MyCN1.ConnectionString = _connectionString;
                cmd1.Connection = MyCN1;
                cmd1.CommandType = CommandType.Text;

                MyCN1.Open();

                // INSERT ... SELECT copies the source row's listed columns, replacing the name,
                // username and timestamp and setting DisplayOrder to 2; columns outside the list,
                // such as ID_Folder, VIRTUAL, ASSOCIATED_ROOMS and DisplayOrderMobile, take their
                // column defaults. NOCOUNT and the trailing SELECT SCOPE_IDENTITY() make the new
                // ID the scalar result.
                cmd1.CommandText = "SET NOCOUNT ON; " +
                                    "INSERT INTO [CUSTOM_INTERFACE] ([GUIDNAME],[GUIDDESCRIPTION],[BACKGROUND_ID_IMAGE]," +
                                    "[ID_ENVIRONMENT],[ID_MASTERZONE],[Kind],[DisplayOrder],[GUIDOPTIONS],[USERNAME],[TIMESTAMP]" +
                                    ",[SHOW_SCROLLBARS],[ASK_FOR_PASSWORD],[ALLOW_JUMP],[ALLOW_SOUND],[PASSWORD],[WIDTH],[HEIGHT]" +
                                    ",[BACKGROUND_FULLSCREEN],[BACKGROUND_VERSION]) " +
                                    "SELECT '" + BIG.Static.Conversion.StrToSQL(NewCustomInterfaceName) +
                                    "',[GUIDDESCRIPTION],[BACKGROUND_ID_IMAGE],[ID_ENVIRONMENT],[ID_MASTERZONE],[Kind],2,[GUIDOPTIONS],'" + BIG.Static.Conversion.StrToSQL(Username) + "',GETDATE()" +
                                    ",[SHOW_SCROLLBARS],[ASK_FOR_PASSWORD],[ALLOW_JUMP],[ALLOW_SOUND],[PASSWORD],[WIDTH]" +
                                    ",[HEIGHT],[BACKGROUND_FULLSCREEN],[BACKGROUND_VERSION] FROM [CUSTOM_INTERFACE] " +
                                    "WHERE ID=" + SourceID + " SELECT SCOPE_IDENTITY() AS ANAID;";
                // If SourceID matches no row, nothing is inserted and SCOPE_IDENTITY yields NULL,
                // which comes back as DBNull whose text does not parse, so newID stays 0 and no
                // components are copied; an identity of 42 comes back as a decimal whose text "42"
                // parses to 42.
                if (int.TryParse(cmd1.ExecuteScalar().ToString(), out newID))
                {

                    // Only the IDs of the source components are read; the column values are copied
                    // by the INSERT ... SELECT statements below.
                    cmd.CommandText = "SELECT ID FROM CUSTOM_INTERFACE_COMPONENTS WHERE ID_CUSTOMINTERFACE=" + SourceID;
                    dr = cmd.ExecuteReader();
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            int id;
                            // Only ID_COMPONENT, NAME and VISIBLE are copied, attached to newID;
                            // other component columns, such as Z_INDEX and MOBILE_VISUALIZATION,
                            // take their defaults in the copy.
                            cmd1.CommandText = "SET NOCOUNT ON; " +
                                                "INSERT INTO [CUSTOM_INTERFACE_COMPONENTS] ([ID_COMPONENT],[ID_CUSTOMINTERFACE],[NAME],[VISIBLE],[USERNAME],[TIMESTAMP]) " +
                                                "SELECT [ID_COMPONENT]," + newID + ",[NAME],[VISIBLE],'" + BIG.Static.Conversion.StrToSQL(Username) + "',GETDATE() FROM [CUSTOM_INTERFACE_COMPONENTS] " +
                                                "WHERE ID=" + dr["ID"] + " SELECT SCOPE_IDENTITY() AS ANAID;";
                            if (Int32.TryParse(cmd1.ExecuteScalar().ToString(), out id))
                            {
                                // Every property of the old component is copied under the new
                                // component ID.
                                cmd1.CommandText = "INSERT INTO [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES] ([ID_CUSTOMINTERFACE_COMPONENT],[ID_COMPONENT_PROPERTY],[VALUE],[USERNAME],[TIMESTAMP]) " +
                                                    "SELECT " + id + ",[ID_COMPONENT_PROPERTY],[VALUE],'" + BIG.Static.Conversion.StrToSQL(Username) + "',GETDATE() FROM [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES] " +
                                                    "WHERE ID_CUSTOMINTERFACE_COMPONENT=" + dr["ID"] + ";";
                                cmd1.ExecuteNonQuery();

                                // State images are copied with their ranges, bounds and inclusion
                                // flags unchanged, under the new component ID.
                                cmd1.CommandText = "INSERT INTO [CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES] ([ID_CUSTOMINTERFACE_COMPONENT],[ID_IMAGE],[IMAGE_STRETCH],[RANGE_STATE]," +
                                                    "[VALUE],[VALUE_FROM],[VALUE_TO],[VALUE_FROM_INCLUDED],[VALUE_TO_INCLUDED],[USERNAME],[TIMESTAMP]) " +
                                                    "SELECT " + id + ",[ID_IMAGE],[IMAGE_STRETCH],[RANGE_STATE],[VALUE],[VALUE_FROM],[VALUE_TO],[VALUE_FROM_INCLUDED]" +
                                                    ",[VALUE_TO_INCLUDED],'" + BIG.Static.Conversion.StrToSQL(Username) + "',GETDATE() " +
                                                    "FROM [CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES] WHERE ID_CUSTOMINTERFACE_COMPONENT=" + dr["ID"] + ";";
                                cmd1.ExecuteNonQuery();
                            }
                        }

                    }
                    // This is reached only when the interface insert produced an ID; otherwise dr
                    // was never opened.
                    dr.Close();
                }
                MyCN.Close();
                MyCN1.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "CloneCustomInterface exception: ", ex.Message);
                // Rows inserted before the exception are not removed; the caller only sees 0.
                newID = 0;
            }
            finally
            {
                if ((dr != null) && (!dr.IsClosed))
                    dr.Close();
                if ((MyCN != null) && (MyCN.State != System.Data.ConnectionState.Closed))
                    MyCN.Close();
                if ((MyCN1 != null) && (MyCN1.State != System.Data.ConnectionState.Closed))
                    MyCN1.Close();
            }
            return newID;
        }

        /// <summary>
        /// Gives each component whose Z_INDEX is -1 a value one above the highest Z_INDEX in its
        /// interface, one component at a time in ID order, so the components of an interface get
        /// increasing values.
        /// </summary>
        public bool ResetZIndexInCustomInterfaces()
        {
            bool ret = true;

            SqlConnection MyCN = new SqlConnection();
            SqlDataReader dr = null;

            try
            {
                SqlCommand cmd = new SqlCommand();
                MyCN.ConnectionString = _connectionString;
                cmd.Connection = MyCN;
                cmd.CommandType = CommandType.Text;

                MyCN.Open();

                // Sorting by interface and then ID fixes the order in which the new values are
                // handed out.
                cmd.CommandText = "SELECT * FROM CUSTOM_INTERFACE_COMPONENTS WHERE Z_INDEX = -1 order by ID_CUSTOMINTERFACE, ID";
                dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        // Each update re-reads the current maximum, so earlier updates raise it
                        // for later ones: with Z_INDEX values 3, -1, -1 (the last two on IDs 10
                        // and 11), ID 10 gets 4 and then ID 11 gets 5; if every value is -1, the
                        // maximum is -1, so the first gets 1 and the next gets 2. The result of
                        // ExecuteNonQueryRequest is not checked, so ret turns false only on a
                        // thrown exception.
                        ExecuteNonQueryRequest( "UPDATE [CUSTOM_INTERFACE_COMPONENTS] set Z_INDEX =  CASE " +
                                                "WHEN " +
                                                    "(" +
                                                        "SELECT MAX(Z_INDEX) FROM[CUSTOM_INTERFACE_COMPONENTS] " +
                                                        "AS C1 WHERE C1.ID_CUSTOMINTERFACE = [CUSTOM_INTERFACE_COMPONENTS].ID_CUSTOMINTERFACE" +
                                                    ") = -1 " +
                                                "THEN 1 " +
                                                    "ELSE " +
                                                    "(" +
                                                        "SELECT MAX(Z_INDEX) FROM[CUSTOM_INTERFACE_COMPONENTS] AS C1 WHERE C1.ID_CUSTOMINTERFACE = " +
                                                        "[CUSTOM_INTERFACE_COMPONENTS].ID_CUSTOMINTERFACE" +
                                                    ") + 1 " +
                                                "END " +
                                                "WHERE ID = " + dr["ID"], 30);
                    }
                }
                // The connection stays open here and is closed in finally.
                dr.Close();
                
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "ResetZIndexInCustomInterfaces exception: ", ex.Message);
                ret = false;
            }
            finally
            {
                if ((dr != null) && (!dr.IsClosed))
                    dr.Close();
                if ((MyCN != null) && (MyCN.State != System.Data.ConnectionState.Closed))
                    MyCN.Close();
            }
            return ret;
        }
    }
}
