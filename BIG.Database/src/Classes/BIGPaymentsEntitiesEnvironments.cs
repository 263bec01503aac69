/*
 * Represents one environment for payment handling. The constructor loads it from a data-reader row
 * and remembers the connection string, and SaveChanges writes part of it back to the Environment
 * table by ID. Only N_CITY_UP, UNIT_CODE, OWNER and TENANT are written, so changes to the other
 * settable properties stay in memory. An object built with the parameterless constructor keeps an
 * empty connection string, so its SaveChanges cannot open a connection and returns false.
 */
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Classe di servizio, rappresenta un singolo ambiente
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGPaymentsEntitiesEnvironments : IBIGPaymentsEntitiesEnvironments
    {
        private int id = 0;
        private string gateways = "";
        private string nroom = "";
        private string description = "";
        /// <summary>
        /// These defaults remain when the matching column is NULL: type Quadrupla, counter 0 and
        /// DateTime.MinValue for a missing last payment date.
        /// </summary>
        private EnvironmentType type = EnvironmentType.Quadrupla;
        private int numCounter = 0;
        private DateTime dateLastPayment = DateTime.MinValue;
        private int nCityUp = 0;
        private string unitCode = "";
        private string owner = "";
        private string tenant = "";

        /// <summary>
        /// Set only by the reader constructor; SaveChanges opens a fresh connection with it on each
        /// call.
        /// </summary>
        private string connectionString = "";
        private Logger bigLogger;

        #region PROPRIETÀ

        /// <summary>
        /// Proprietà: Id univoco dell'environment
        /// </summary>
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Proprietà: idenficativo univoco dei gateway separati dal carattere ';'
        /// </summary>
        public string Gateways
        {
            get { return gateways; }
            set { gateways = value; }
        }

        /// <summary>
        /// Proprietà: numero interno dell'environment
        /// </summary>
        public string NRoom
        {
            get { return nroom; }
            set { nroom = value; }
        }

        /// <summary>
        /// Proprietà: descrizione dell'environment
        /// </summary>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Proprietà: tipo di environment
        /// </summary>
        public EnvironmentType TypeEnvironment
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Proprietà: numero del contatore per la ricerca del'impianto su DB
        /// </summary>
        public int NumCounter
        {
            get { return numCounter; }
            set { numCounter = value; }
        }

        /// <summary>
        /// Proprietà: data dell'ultimo pagamento effettuato
        /// ATTENZIONE: NON VA MODIFICATO DA CLIENT
        /// </summary>
        public DateTime DateLastPayment
        {
            get { return dateLastPayment; }
            set { dateLastPayment = value; }
        }

        /// <summary>
        /// Proprietà: data dell'ultimo pagamento come stringa
        /// ATTENZIONE: NON VA MODIFICATO DA CLIENT
        /// </summary>
        public string DateLastPaymentAsString
        {
            get { return Static.BIG.GetTimeStampWelbeRiaFormat(dateLastPayment, false); }
        }

        /// <summary>
        /// Proprietà: numero del pulsante master utilizzato
        /// </summary>
        public int NCityUP
        {
            get { return nCityUp; }
            set { nCityUp = value; }
        }

        /// <summary>
        /// Proprietà: codice univoco per la struttura
        /// </summary>
        public string UnitCode
        {
            get { return unitCode; }
            set { unitCode = value; }
        }

        /// <summary>
        /// Proprietà: proprietario
        /// </summary>
        public string Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        /// <summary>
        /// Proprietà: inquilino
        /// </summary>
        public string Tenant
        {
            get { return tenant; }
            set { tenant = value; }
        }

        #endregion

        public BIGPaymentsEntitiesEnvironments()
        {

        }

        /// <summary>
        /// Text columns pass through Conversion.SQLToStr. The date is converted with
        /// Static.BIG.ITCultureInfo(), which matters only if it arrives as text. BIGLogger is
        /// passed by ref, but only its reference is stored.
        /// </summary>
        public BIGPaymentsEntitiesEnvironments(ref SqlDataReader Reader, ref Logger BIGLogger, string ConnectionString)
        {
            if (!Convert.IsDBNull(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);

            if (!Convert.IsDBNull(Reader["N_ROOM"]))
                nroom = Conversion.SQLToStr(Reader["N_ROOM"].ToString());

            if (!Convert.IsDBNull(Reader["CUSTOM_DESCRIPTION"]))
                description = Conversion.SQLToStr(Reader["CUSTOM_DESCRIPTION"].ToString());

            if (!Convert.IsDBNull(Reader["GATEWAYS_DESCRIPTION"]))
                gateways = Conversion.SQLToStr(Reader["GATEWAYS_DESCRIPTION"].ToString());

            if (!Convert.IsDBNull(Reader["TYPE_ENVIRONMENT"]))
                type = (BIG.Static.Enum.EnvironmentType)Convert.ToInt32(Reader["TYPE_ENVIRONMENT"]);

            if (!Convert.IsDBNull(Reader["NUMCOUNTER"]))
                numCounter = Convert.ToInt32(Reader["NUMCOUNTER"]);

            if (!Convert.IsDBNull(Reader["DATE_LAST_PAYMENT"]))
                dateLastPayment = Convert.ToDateTime(Reader["DATE_LAST_PAYMENT"], Static.BIG.ITCultureInfo());

            if (!Convert.IsDBNull(Reader["N_CITY_UP"]))
                nCityUp = Convert.ToInt32(Reader["N_CITY_UP"]);

            if (!Convert.IsDBNull(Reader["UNIT_CODE"]))
                unitCode = Conversion.SQLToStr(Reader["UNIT_CODE"].ToString());

            if (!Convert.IsDBNull(Reader["OWNER"]))
                owner = Conversion.SQLToStr(Reader["OWNER"].ToString());

            if (!Convert.IsDBNull(Reader["TENANT"]))
                tenant = Conversion.SQLToStr(Reader["TENANT"].ToString());

            bigLogger = BIGLogger;
            connectionString = ConnectionString;
        }

        /// <summary>
        /// Runs a parameterised UPDATE on the row whose ID matches this object. It returns true
        /// when at least one row changed, and false when no row has this ID or when anything
        /// throws. Any exception, including a failed Open, is caught and turned into false.
        /// </summary>
        public bool SaveChanges(string CurrentUsernameEdit)
        {
            bool result = false;
            SqlConnection bigConnection = new SqlConnection();

            try
            {
                bigConnection.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = bigConnection;
                cmd.CommandType = System.Data.CommandType.Text;
                bigConnection.Open();
                cmd.CommandText = "UPDATE Environment SET "+
                          " [N_CITY_UP] = @N_CITY_UP" +
                          " ,[UNIT_CODE] = @UNIT_CODE" +
                          " ,[OWNER] = @OWNER" +
                          " ,[TENANT] = @TENANT" +
                          " WHERE ID = @ID";
                // Null strings are sent as empty strings. For example, NCityUP = 3 and Owner =
                // null on environment 12 sets N_CITY_UP to 3 and OWNER to '' on the row with ID
                // 12.
                cmd.Parameters.AddWithValue("@N_CITY_UP", nCityUp);
                cmd.Parameters.AddWithValue("@UNIT_CODE", unitCode ?? "");
                cmd.Parameters.AddWithValue("@OWNER", owner ?? "");
                cmd.Parameters.AddWithValue("@TENANT", tenant ?? "");
                cmd.Parameters.AddWithValue("@ID", id);
                result =  cmd.ExecuteNonQuery() > 0;
            }
            catch (Exception)
            {
                    result = false;
            }
            finally
            {
                // Closes the connection in every outcome if it was opened. When Open itself
                // failed, the state is already Closed and nothing is done.
                if (bigConnection != null && bigConnection.State != System.Data.ConnectionState.Closed)
                    bigConnection.Close();
            }

            return result;
        }
    }
}
