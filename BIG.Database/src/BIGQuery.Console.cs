using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIGServer3;

namespace BIG.Database
{
    /// <summary>
    /// BIGQuery members that the WCS console (037) calls and that no piece held: card look-ups of a
    /// customer, the cloning of accesses that skips the environments hidden from the user, and the
    /// data set of addresses and devices the configuration trees read rows from.
    /// </summary>
    public partial class BIGQuery
    {
        /// <summary>
        /// Number of valid cards (CARDS.VALID=1) of the customer; 0 on error.
        /// </summary>
        public int GetValidCardsNumberByIDCustomer(int IDCustomer)
        {
            SqlConnection cn = new SqlConnection(_connectionString);
            try
            {
                SqlCommand cmd = new SqlCommand("SELECT COUNT(ID) FROM CARDS WHERE ID_CUSTOMER=@ID_CUSTOMER AND VALID=1", cn);
                cmd.Parameters.AddWithValue("@ID_CUSTOMER", IDCustomer);
                cn.Open();
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "GetValidCardsNumberByIDCustomer", ex.Message);
                return 0;
            }
            finally
            {
                if (cn.State != ConnectionState.Closed) cn.Close();
            }
        }

        /// <summary>
        /// The card of the customer with this CARD_IDENTIFICATION (the card's number among the
        /// customer's cards); Card is null when there is none.
        /// </summary>
        public bool GetCardByCardIdentificationAndIDCustomerStaff(int CardIdentification, int IDCustomer, out BIGCardDB Card)
        {
            return GetFirstCard("CARDS.CARD_IDENTIFICATION=@CARD_IDENTIFICATION AND CARDS.ID_CUSTOMER=@ID_CUSTOMER", out Card,
                new SqlParameter("@CARD_IDENTIFICATION", CardIdentification), new SqlParameter("@ID_CUSTOMER", IDCustomer));
        }

        /// <summary>
        /// The customer's cards that belong to a reservation other than IDReservation.
        /// </summary>
        public bool GetCardsByDifferentIDReservation(int IDReservation, int IDCustomer, out List<BIGCardDB> Cards)
        {
            return GetCardsByQuery(CARDS_SELECT + "WHERE CARDS.ID_CUSTOMER=@ID_CUSTOMER AND CARDS.ID_ENVIRONMENT_CUSTOMER<>@ID_RESERVATION", out Cards,
                new SqlParameter("@ID_CUSTOMER", IDCustomer), new SqlParameter("@ID_RESERVATION", IDReservation));
        }

        /// <summary>
        /// Gives the destination card the accesses (CARD_ENVIRONMENT rows) of the source card, but
        /// those to the environments listed in InvisibleIDEnvironments (comma-separated IDs of the
        /// environments hidden from the user); with WriteToTransponders the card is also written to
        /// the transponders of the rooms.
        /// </summary>
        public bool CloneAccessBetweenCard(BIGCardDB CardSource, BIGCardDB CardDestination, string Username, string InvisibleIDEnvironments, ref BIGServer BIGServer, ref List<string> InstanceGUIDs, bool WriteToTransponders)
        {
            bool result = true;
            try
            {
                List<string> invisible = new List<string>((InvisibleIDEnvironments ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                List<BIGCardEnvironmentDB> accesses = null;
                if (!GetCardEnvironmentByIDCard(CardSource.ID, out accesses) || accesses == null) return true;
                foreach (BIGCardEnvironmentDB access in accesses)
                {
                    if (invisible.Contains(access.IDEnvironment.ToString())) continue;
                    access.ID = -1;
                    access.TimeStamp = DateTime.MinValue;
                    access.IDCard = CardDestination.ID;
                    result &= AccessControl_AddAccess(Username, System.Environment.MachineName, true, access, CardDestination, ref InstanceGUIDs, false, WriteToTransponders);
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "CloneAccessBetweenCard", ex.Message);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// The addresses (table "ADDRESSES_PARAMS": ID, ADDRESS, NAME) and the devices (table
        /// "DEVICES": ID, PHYSICALADDRESS, DESCRIPTION, IDMelvetoDevice) of the plant, each keyed
        /// on ID so that Rows.Find(id) works. Read from the database at each access, so rows added
        /// since are found; empty tables on error.
        /// </summary>
        public DataSet DefaultDataSet
        {
            get
            {
                DataSet ds = new DataSet();
                SqlConnection cn = new SqlConnection(_connectionString);
                try
                {
                    cn.Open();
                    FillKeyedTable(ds, cn, "ADDRESSES_PARAMS", "SELECT ID, ADDRESS, NAME FROM ADDRESSES");
                    FillKeyedTable(ds, cn, "DEVICES", "SELECT ID, PHYSICAL_ADDRESS AS PHYSICALADDRESS, DESCRIPTION, ID_MELVETO_DEVICE AS IDMelvetoDevice FROM DEVICES");
                }
                catch (Exception ex)
                {
                    if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "DefaultDataSet", ex.Message);
                    if (!ds.Tables.Contains("ADDRESSES_PARAMS")) ds.Tables.Add(KeyedTable("ADDRESSES_PARAMS", "ADDRESS", "NAME"));
                    if (!ds.Tables.Contains("DEVICES")) ds.Tables.Add(KeyedTable("DEVICES", "PHYSICALADDRESS", "DESCRIPTION", "IDMelvetoDevice"));
                }
                finally
                {
                    if (cn.State != ConnectionState.Closed) cn.Close();
                }
                return ds;
            }
        }

        private static void FillKeyedTable(DataSet DataSet, SqlConnection Connection, string TableName, string Query)
        {
            DataTable table = new DataTable(TableName);
            using (SqlDataAdapter adapter = new SqlDataAdapter(Query, Connection))
                adapter.Fill(table);
            table.PrimaryKey = new[] { table.Columns["ID"] };
            DataSet.Tables.Add(table);
        }

        private static DataTable KeyedTable(string TableName, params string[] Columns)
        {
            DataTable table = new DataTable(TableName);
            table.Columns.Add("ID", typeof(int));
            foreach (string column in Columns) table.Columns.Add(column);
            table.PrimaryKey = new[] { table.Columns["ID"] };
            return table;
        }
    }
}
