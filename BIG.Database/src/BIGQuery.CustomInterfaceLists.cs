/*
 * Builds lists of custom interfaces for the web layer and for the mobile app, filtered by what the
 * current user may see. GetCustomInterfaceListByID only wraps the component loader in a
 * BIGCustomInterface, while the two combo methods each open their own connection, run one text
 * query with the caller's fragment appended, and keep a row only if the permission check for
 * this.currentUserID passes. Any thrown exception is logged and the method returns null instead of
 * a list, so callers must tell null (error) apart from an empty list (no visible rows). Readers
 * and connections are closed in the try and again, if still open, in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BIG.Database.Classes.Web;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Restituisce l'iterfaccia custom in un tipo pronto per il web, completo di tutti i componenti,immagini,etc...
        /// </summary>
        /// <param name="IDCustomInterface">ID dell'interfaccia da caricare</param>
        /// <param name="ShowGroups">Indica se aggiungere in coda le persiane esterne e interne</param>
        /// <returns>Se in errore restituisce null</returns>
        public BIGCustomInterface GetCustomInterfaceListByID(int IDCustomInterface, string UserLanguage, bool ShowGroups, bool ShowDesktopComponent)
        {
            // The ID is set before the components are loaded, and the loader's out exception is
            // not examined here, so only an exception thrown out of the loader turns the result
            // into null.
            BIGCustomInterface ret = new BIGCustomInterface();
            Exception ex = null;

            try
            {
                ret.ID = IDCustomInterface;
                ret.Components = this.GetGUIComponentByIDCustomInterface(ret.ID, UserLanguage, ShowGroups, ShowDesktopComponent, out ex);
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetCustomInterfaceListByID (IDCustomInterface = " + IDCustomInterface + ")", e.Message);
                ret = null;
            }
            return ret;
        }

        /// <summary>
        /// Ritorna la lista delle interfacce
        /// </summary>
        /// <param name="where"></param>
        /// <returns></returns>
        public List<BIGGenericItemWithParentAndImage> GetComboCustomInterfaceWithParentAndImage(string where)
        {
            List<BIGGenericItemWithParentAndImage> ret = new List<BIGGenericItemWithParentAndImage>();

            SqlConnection MyCN = new SqlConnection();
            SqlDataReader dr = null;

            try
            {
                MyCN.ConnectionString = _connectionString;
                SqlCommand cm = new SqlCommand
                {
                    Connection = MyCN,
                    CommandType = CommandType.Text
                };

                MyCN.Open();
                // The caller's fragment is appended after "ISNULL(VIRTUAL,0) = 0 ", so it must
                // begin with AND and it filters only the first SELECT, the non-virtual interfaces,
                // which carry ID_ENVIRONMENT 0 and -1 or '' for missing folder and image. The
                // second SELECT yields one row per virtual interface and matching environment,
                // named GUIDNAME plus a space plus N_ROOM. The matching wraps the environment id
                // in commas, so ASSOCIATED_ROOMS ",3,12," matches environments 3 and 12 but not
                // 13, and a list without leading and trailing commas, such as "3,12", matches
                // neither. UNION drops duplicate rows, and ORDER BY sorts the combined result.
                cm.CommandText = "SELECT CUSTOM_INTERFACE.ID, GUIDNAME AS NAME, DisplayOrder, 0 AS ID_ENVIRONMENT, ISNULL(ID_Folder, -1) AS ID_PARENT, ISNULL(IMAGES.ID, -1) AS ID_SCREEN_IMAGE, ISNULL(IMAGES.NAME, '') AS SCREEN_NAME, ISNULL(IMAGES.FORMAT, '') AS FORMAT_SCREEN_IMAGE FROM CUSTOM_INTERFACE LEFT OUTER JOIN IMAGES ON IMAGES.ID = CUSTOM_INTERFACE.[ID_SCREENSHOT_IMAGE] WHERE 1=1 AND ISNULL(VIRTUAL,0)  = 0 " + where +
                                " UNION " +
                                "SELECT CUSTOM_INTERFACE.ID, GUIDNAME+' '+N_ROOM AS NAME,  DisplayOrder, ENVIRONMENT.ID AS ID_ENVIRONMENT , ISNULL(ID_Folder, -1) AS ID_PARENT, '' AS ID_SCREEN_IMAGE, '' AS SCREEN_NAME, '' AS FORMAT_SCREEN_IMAGE FROM CUSTOM_INTERFACE CROSS JOIN ENVIRONMENT " +
                                "WHERE VIRTUAL = 1 AND CHARINDEX(','+CONVERT(varchar(10), ENVIRONMENT.id)+',', ASSOCIATED_ROOMS) > 0 " +
                                "ORDER BY DisplayOrder, NAME ";

                dr = cm.ExecuteReader();

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        // Every row needs permission on the interface itself; virtual rows, whose
                        // ID_ENVIRONMENT is above 0, also need permission on that environment.
                        if (this.GetPermissionObjectByIDUserObjectID(this.currentUserID, Convert.ToInt32(dr["ID"]), BIG.Static.Enum.PermissionObjectKind.CustomInterface))
                        {
                            if (Convert.ToInt32(dr["ID_ENVIRONMENT"]) == 0 || (Convert.ToInt32(dr["ID_ENVIRONMENT"]) > 0 && this.GetPermissionObjectByIDUserObjectID(this.currentUserID, Convert.ToInt32(dr["ID_ENVIRONMENT"]), BIG.Static.Enum.PermissionObjectKind.Environment)))
                            {
                                // The item is built from the reader's current row, so this must
                                // run before the next Read.
                                ret.Add(new BIGGenericItemWithParentAndImage(ref dr));
                            }
                        }
                    }
                }
                dr.Close();
                MyCN.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetComboCustomInterfaceWithParentAndImage", ex.Message);
                // null marks a failure; a query that succeeds but has no permitted rows still
                // returns an empty list.
                ret = null;
            }
            finally
            {
                // On success both objects are already closed and these checks do nothing; after an
                // exception they release what the try left open.
                if ((dr != null) && (!dr.IsClosed))
                    dr.Close();
                if ((MyCN != null) && (MyCN.State != System.Data.ConnectionState.Closed))
                    MyCN.Close();
            }
            return ret;
        }

        /// <summary>
        /// Lists the interfaces that have at least one component flagged for mobile display,
        /// together with that count, keeping only those the current user has permission on; it
        /// returns null on any error.
        /// </summary>
        public List<BIGGenericItem> GetComboCustomInterfaceForAPP(string where)
        {
            List<BIGGenericItem> ret = new List<BIGGenericItem>();

            SqlConnection MyCN = new SqlConnection();
            SqlDataReader dr = null;

            try
            {
                MyCN.ConnectionString = _connectionString;
                SqlCommand cm = new SqlCommand
                {
                    Connection = MyCN,
                    CommandType = CommandType.Text
                };

                MyCN.Open();

                // The INNER JOIN with MOBILE_VISUALIZATION = 1 drops interfaces that have no
                // mobile components, and COUNT(*) counts only the mobile ones, so an interface
                // with 5 components, 2 of them mobile, gets ComponentsCount 2. The fragment lands
                // in WHERE before GROUP BY, so it must begin with AND and it filters component
                // rows.
                cm.CommandText = " SELECT CUSTOM_INTERFACE.ID, CUSTOM_INTERFACE.GUIDNAME AS NAME ,CUSTOM_INTERFACE.DisplayOrderMobile, COUNT(*) as ComponentsCount " +
                                 " FROM CUSTOM_INTERFACE " +
                                 " INNER JOIN CUSTOM_INTERFACE_COMPONENTS ON CUSTOM_INTERFACE.ID = CUSTOM_INTERFACE_COMPONENTS.ID_CUSTOMINTERFACE " +
                                 "  WHERE CUSTOM_INTERFACE_COMPONENTS.MOBILE_VISUALIZATION = 1 " + where +
                                 "  GROUP BY CUSTOM_INTERFACE.ID, CUSTOM_INTERFACE.GUIDNAME ,CUSTOM_INTERFACE.DisplayOrderMobile " +
                                 "  ORDER BY CUSTOM_INTERFACE.DisplayOrderMobile,CUSTOM_INTERFACE.GUIDNAME ";

                dr = cm.ExecuteReader();

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        // Unlike the web list, there are no virtual rows here, so only the
                        // interface permission is checked.
                        if (this.GetPermissionObjectByIDUserObjectID(this.currentUserID, Convert.ToInt32(dr["ID"]), BIG.Static.Enum.PermissionObjectKind.CustomInterface))
                        {
                            ret.Add(new BIGGenericItem(ref dr));
                        }
                    }
                }
                dr.Close();
                MyCN.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetComboCustomInterfaceForAPP", ex.Message);
                ret = null;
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
