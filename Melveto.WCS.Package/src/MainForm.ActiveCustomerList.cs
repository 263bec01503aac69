/*
 * Rebuilds the rows of the active-customer table in _mDataSet and binds them to the main grid,
 * giving each customer a translated display state. The path depends on Globals.KeyLicence_Type.
 * When it is Unknown, one UNION query returns reservation rows plus customers with no reservation
 * data; names are decrypted and the state is worked out from dates and stored states. Otherwise
 * the code selects customer IDs and loads each customer, their archived reservations and their
 * card count through Globals.BigQuery. CustomerPresenceByEnvironment reads presence for some rows
 * and registers each watched address in Globals.DataChangeCustomerListEventsDispatcher, keyed to
 * the index the new row will take.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Static;
using BIG.Static.Enum;

namespace Melveto.WCS.Package
{
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Clears and refills the active-customer table, then rebinds grdGeneralGridControl to it.
        /// A non-empty SearchSQLString is added to the first SELECT as it is. For the customer-only
        /// SELECT, only the part from "SURNAME" onward is reused, minus its last character, so the
        /// string must contain "SURNAME". For example, " AND (SURNAME LIKE 'x%')" yields "SURNAME
        /// LIKE 'x%'", dropping the closing parenthesis. ShowOvertimeMessage becomes true only in
        /// the Unknown-licence branch, when a row is classed as overtime.
        /// </summary>
        private void LoadCustomerActiveList(string SearchSQLString, out bool ShowOvertimeMessage)
        {
            // Filled by GetCustomerStaffByID for each ID in the licensed branch and reset to null
            // after each row; the other branch does not use it.
            BIGCustomerStaffDB Customer = null;
            // Inizializzazione parametro di output
            ShowOvertimeMessage = false;
            // Apertura connessione con il DB
            SqlConnection cn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader dr = null;
            // Uses the same connection string as Globals.BigQuery, so both branches read the
            // database that the helper queries also use.
            cn.ConnectionString = Globals.BigQuery.ConnectionString;
            cmd = new SqlCommand();
            cmd.Connection = cn;
            cmd.CommandType = CommandType.Text;
            // Pulizia eventi della lista di clienti attivi
            Globals.DataChangeCustomerListEventsDispatcher.Clear();
            // The wait form is shown before the try block, and CloseFormWaiting in finally hides
            // it again on both success and failure.
            Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingCustomerDetail, ConstantsTranslatable.MessagePleaseWait);
            try {
                // Removing the old rows first means each call replaces the list instead of
                // appending to it.
                _mDataSet.Tables[Globals.NameDataSetCustomerActiveList].Rows.Clear();
                if (Globals.KeyLicence_Type == Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown) {
                    cn.Open();
                    // The first half of the UNION returns one row per reservation, joined to its
                    // environment and its customer. NUMCARD is a correlated count of that
                    // customer's cards whose VALID column is 'True'.
                    cmd.CommandText = "SELECT ENVIRONMENT_CUSTOMERS.ID_CUSTOMER, ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT, " +
                      "ENVIRONMENT_CUSTOMERS.DATE_ARRIVAL, ENVIRONMENT_CUSTOMERS.DATE_DEPARTURE, " +
                      "ENVIRONMENT_CUSTOMERS.STATE, ENVIRONMENT.TYPE_ENVIRONMENT, ENVIRONMENT.N_ROOM, CUSTOMERS_STAFF.TITLE, CUSTOMERS_STAFF.SURNAME, CUSTOMERS_STAFF.NAME, " +
                      "CUSTOMERS_STAFF.STATE_PERSON, (SELECT COUNT(*) FROM CARDS WHERE CARDS.VALID='True' AND CARDS.ID_CUSTOMER=ENVIRONMENT_CUSTOMERS.ID_CUSTOMER) AS NUMCARD ";
                    // Keeps only reservations not tied to a suite: a NULL ID_SUITE_RESERVATION
                    // becomes 0 and passes "<1". It also drops rows whose STATE equals any of the
                    // strings EnumToString produces for the listed reservation states, so those
                    // strings must match the stored values.
                    cmd.CommandText += "FROM ENVIRONMENT_CUSTOMERS INNER JOIN ENVIRONMENT ON ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT = ENVIRONMENT.ID INNER JOIN " +
                      "CUSTOMERS_STAFF ON ENVIRONMENT_CUSTOMERS.ID_CUSTOMER = CUSTOMERS_STAFF.ID " +
                      "WHERE ISNULL(ENVIRONMENT_CUSTOMERS.ID_SUITE_RESERVATION,0)<1 AND STATE!='" +
                      EnumToString.ReservationStateAsString(ReservationState.CheckIn) + "' AND STATE!='" +
                      EnumToString.ReservationStateAsString(ReservationState.CheckIn) + "' AND STATE!='" +
                      EnumToString.ReservationStateAsString(ReservationState.Booked) + "' AND STATE!='" +
                      EnumToString.ReservationStateAsString(ReservationState.Archived) + "' ";
                    // InvisibleIdEnvs is inserted as is inside NOT IN (...), so it must be a valid
                    // SQL value list. An empty string hides no environment.
                    if (!Globals.InvisibleIdEnvs.Equals("")) {
                        cmd.CommandText += " AND ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT NOT IN (" + Globals.InvisibleIdEnvs + ") ";
                    }
                    // Caller-supplied search conditions narrow only the reservation half. The
                    // customer-only half below gets its own copy, cut from "SURNAME".
                    cmd.CommandText += SearchSQLString;
                    cmd.CommandText += " UNION ";
                    // The second half lists customers with no reservation data. Its NULL columns
                    // keep the same count and order as the first SELECT, as UNION requires. It
                    // includes customers in the Authorized state, or Blocked customers whose ID
                    // never appears in ENVIRONMENT_CUSTOMERS.
                    if (SearchSQLString.Equals("")) {
                        cmd.CommandText += "SELECT CUSTOMERS_STAFF.ID AS ID_CUSTOMER, NULL AS ID_ENVIRONMENT, NULL AS DATE_ARRIVAL, NULL AS DATE_DEPARTURE, " +
                           "NULL AS STATE, NULL AS TYPE_ENVIRONMENT, NULL AS N_ROOM, CUSTOMERS_STAFF.TITLE, CUSTOMERS_STAFF.SURNAME, CUSTOMERS_STAFF.NAME, " +
                           "CUSTOMERS_STAFF.STATE_PERSON, " +
                           "(SELECT COUNT(*) FROM CARDS WHERE CARDS.VALID='True' AND CARDS.ID_CUSTOMER=CUSTOMERS_STAFF.ID) AS NUMCARD ";
                        cmd.CommandText += "FROM CUSTOMERS_STAFF,TYPE_PERSON " +
                           "WHERE CUSTOMERS_STAFF.ID_TYPE=TYPE_PERSON.ID AND DESCRIPTION_TYPE_PERSON='Customer' AND " +
                           "((STATE_PERSON='" + EnumToString.CustomerStaffStateAsString(CustomerStaffState.Authorized) + "') OR " +
                           " ((CUSTOMERS_STAFF.ID NOT IN (SELECT ID_CUSTOMER FROM ENVIRONMENT_CUSTOMERS WHERE ID_CUSTOMER IS NOT NULL)) AND " +
                           "(STATE_PERSON='" + EnumToString.CustomerStaffStateAsString(CustomerStaffState.Blocked) + "')))";
                    }
                    else {
                        // Same customer-only SELECT as above, with the SURNAME search condition
                        // appended after the state filter.
                        cmd.CommandText += "SELECT CUSTOMERS_STAFF.ID AS ID_CUSTOMER, NULL AS ID_ENVIRONMENT, NULL AS DATE_ARRIVAL, NULL AS DATE_DEPARTURE, " +
                          "NULL AS STATE, NULL AS TYPE_ENVIRONMENT, NULL AS N_ROOM, CUSTOMERS_STAFF.TITLE, CUSTOMERS_STAFF.SURNAME, CUSTOMERS_STAFF.NAME, " +
                          "CUSTOMERS_STAFF.STATE_PERSON, (SELECT COUNT(*) FROM CARDS WHERE CARDS.VALID='True' AND CARDS.ID_CUSTOMER=CUSTOMERS_STAFF.ID) AS NUMCARD ";
                        cmd.CommandText += "FROM CUSTOMERS_STAFF, TYPE_PERSON " +
                          "WHERE CUSTOMERS_STAFF.ID_TYPE=TYPE_PERSON.ID AND DESCRIPTION_TYPE_PERSON='Customer' AND " +
                          "((STATE_PERSON='" + EnumToString.CustomerStaffStateAsString(CustomerStaffState.Authorized) + "') OR " +
                          " ((CUSTOMERS_STAFF.ID NOT IN (SELECT ID_CUSTOMER FROM ENVIRONMENT_CUSTOMERS  WHERE ID_CUSTOMER IS NOT NULL)) AND " +
                          "(STATE_PERSON='" + EnumToString.CustomerStaffStateAsString(CustomerStaffState.Blocked) + "'))) AND " +
                          SearchSQLString.Substring(SearchSQLString.IndexOf("SURNAME"), SearchSQLString.Length - SearchSQLString.IndexOf("SURNAME") - 1);
                    }
                    // Reading stays on the UI thread. Each row read is mapped to a grid row below.
                    dr = cmd.ExecuteReader();
                    while (dr.Read()) {
                        // Outdoor is only a placeholder used when TYPE_ENVIRONMENT is NULL. Such
                        // rows pass the check below through the DBNull test, not through this
                        // value.
                        EnvironmentType typeEnv = EnvironmentType.Outdoor;
                        if (!DBNull.Value.Equals(dr["TYPE_ENVIRONMENT"])) {
                            typeEnv = (EnvironmentType)Convert.ToInt32(dr["TYPE_ENVIRONMENT"]);
                        }
                        DataRow row = _mDataSet.Tables[Globals.NameDataSetCustomerActiveList].NewRow();
                        // Rows from the customer-only half (NULL type) and rows for Room or
                        // SuperPro environments become grid rows. Reservations in other
                        // environment types are read and skipped.
                        if (DBNull.Value.Equals(dr["TYPE_ENVIRONMENT"]) || (typeEnv == EnvironmentType.Room) || (typeEnv == EnvironmentType.SuperPro)) {
                            if (!DBNull.Value.Equals(dr["N_ROOM"])) row["Room"] = dr["N_ROOM"].ToString();
                            else row["Room"] = string.Empty;
                            // NAME, TITLE and SURNAME are stored AES-encrypted. Each is decrypted
                            // with the fixed passphrase argument, then passed through
                            // Conversion.SQLToStr, and NULL becomes an empty string.
                            if (!DBNull.Value.Equals(dr["NAME"])) row["Name"] = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(dr["NAME"]), "<CUSTOMER_DATA_PASSPHRASE>"));
                            else row["Name"] = string.Empty;
                            if (!DBNull.Value.Equals(dr["TITLE"])) row["SigSigra"] = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(dr["TITLE"]), "<CUSTOMER_DATA_PASSPHRASE>"));
                            else row["SigSigra"] = string.Empty;
                            if (!DBNull.Value.Equals(dr["SURNAME"])) row["Surname"] = Conversion.SQLToStr(Cryptography.DecryptMessage(CryptographyAlgorithm.AES, Convert.ToString(dr["SURNAME"]), "<CUSTOMER_DATA_PASSPHRASE>"));
                            else row["Surname"] = string.Empty;
                            // The date is written as day/month/year without zero padding: day 5 of
                            // month 3 gives "5/3/" followed by the year. The state checks below
                            // parse this text back with the same ITCultureInfo, so both must agree
                            // on field order.
                            if (!DBNull.Value.Equals(dr["DATE_ARRIVAL"])) row["ArrivalDate"] = Convert.ToDateTime(dr["DATE_ARRIVAL"], BIG.Static.BIG.ITCultureInfo()).Date.Day.ToString() + "/" +
                               Convert.ToDateTime(dr["DATE_ARRIVAL"], BIG.Static.BIG.ITCultureInfo()).Date.Month.ToString() + "/" +
                               Convert.ToDateTime(dr["DATE_ARRIVAL"], BIG.Static.BIG.ITCultureInfo()).Date.Year.ToString();
                            else row["ArrivalDate"] = string.Empty;
                            if (!DBNull.Value.Equals(dr["DATE_DEPARTURE"])) row["DepartureDate"] = Convert.ToDateTime(dr["DATE_DEPARTURE"], BIG.Static.BIG.ITCultureInfo()).Date.Day.ToString() + "/" +
                               Convert.ToDateTime(dr["DATE_DEPARTURE"], BIG.Static.BIG.ITCultureInfo()).Date.Month.ToString() + "/" +
                               Convert.ToDateTime(dr["DATE_DEPARTURE"], BIG.Static.BIG.ITCultureInfo()).Date.Year.ToString();
                            else row["DepartureDate"] = string.Empty;
                            //Stabilisco lo stato in cui si trova il cliente
                            if (row["ArrivalDate"].ToString().Equals(string.Empty)) {
                                // An empty arrival date marks a row from the customer-only half,
                                // so the stored STATE_PERSON alone decides the label. A state not
                                // listed in this switch leaves StatePerson unset.
                                switch (StringToEnum.CustomerStaffStateFromString(dr["STATE_PERSON"].ToString())) {
                                    case CustomerStaffState.Authorized:
                                        row["StatePerson"] = ConstantsTranslatable.CustomerStateAutorizzato;
                                        break;
                                    case CustomerStaffState.Blocked:
                                        row["StatePerson"] = ConstantsTranslatable.CustomerStateBloccato;
                                        break;
                                    case CustomerStaffState.CheckIn:
                                        row["StatePerson"] = ConstantsTranslatable.CustomerStateCheckIn;
                                        break;
                                    case CustomerStaffState.Incoming:
                                        row["StatePerson"] = ConstantsTranslatable.CustomerStateInArrivo;
                                        break;
                                    case CustomerStaffState.Outgoing:
                                        row["StatePerson"] = ConstantsTranslatable.CustomerStateInPartenza;
                                        break;
                                    case CustomerStaffState.NotArrived:
                                        row["StatePerson"] = ConstantsTranslatable.CustomerStateNonArrivato;
                                        break;
                                    case CustomerStaffState.Overtime:
                                        row["StatePerson"] = ConstantsTranslatable.CustomerStateOvertime;
                                        break;
                                    case CustomerStaffState.Booked:
                                        row["StatePerson"] = ConstantsTranslatable.CustomerStatePrenotato;
                                        break;
                                }
                            }
                            else if (DateTime.Compare(DateTime.Now.Date, Convert.ToDateTime(row["ArrivalDate"], BIG.Static.BIG.ITCultureInfo()).Date) == 0 &&
                                       StringToEnum.ReservationStateFromString(dr["STATE"].ToString()) == ReservationState.Booked) {
                                // The branches are tested in order, and the first match wins.
                                // Booked with arrival today gives incoming; checked in with
                                // departure today gives outgoing; booked with arrival already past
                                // gives not arrived; checked in with departure already past gives
                                // overtime.
                                row["StatePerson"] = ConstantsTranslatable.CustomerStateInArrivo;
                            }
                            else if (DateTime.Compare(DateTime.Now.Date, Convert.ToDateTime(row["DepartureDate"], BIG.Static.BIG.ITCultureInfo()).Date) == 0 &&
                                       StringToEnum.ReservationStateFromString(dr["STATE"].ToString()) == ReservationState.CheckIn) {
                                row["StatePerson"] = ConstantsTranslatable.CustomerStateInPartenza;
                                // Presence is checked only for outgoing and checked-in rows. The
                                // call also registers dispatcher keys using the current row count,
                                // which is the index this row gets when it is added below.
                                if (CustomerPresenceByEnvironment(Convert.ToInt32(dr["ID_ENVIRONMENT"]))) row["CustomerPresence"] = 1;
                                else row["CustomerPresence"] = 0;
                            }
                            else if (DateTime.Compare(DateTime.Now.Date, Convert.ToDateTime(row["ArrivalDate"], BIG.Static.BIG.ITCultureInfo()).Date) > 0 &&
                                       StringToEnum.ReservationStateFromString(dr["STATE"].ToString()) == ReservationState.Booked) {
                                row["StatePerson"] = ConstantsTranslatable.CustomerStateNonArrivato;
                            }
                            else if (DateTime.Compare(DateTime.Now.Date, Convert.ToDateTime(row["DepartureDate"], BIG.Static.BIG.ITCultureInfo()).Date) > 0 &&
                                       StringToEnum.ReservationStateFromString(dr["STATE"].ToString()) == ReservationState.CheckIn) {
                                // A checked-in stay whose departure date has passed is labelled
                                // overtime. The caller is told through ShowOvertimeMessage, which
                                // stays true once set.
                                row["StatePerson"] = ConstantsTranslatable.CustomerStateOvertime;
                                ShowOvertimeMessage = true;
                            }
                            else {
                                // The fallback starts from the raw STATE_PERSON text. A Booked
                                // reservation state replaces it with the booked label. If the text
                                // parses to Authorized, Blocked or CheckIn, it is replaced by that
                                // translated label; other values are shown as stored.
                                if (!DBNull.Value.Equals(dr["STATE_PERSON"])) row["StatePerson"] = dr["STATE_PERSON"].ToString();
                                else row["StatePerson"] = string.Empty;
                                // Reads the column as "State" while the query returns STATE.
                                // SqlDataReader resolves the name case-insensitively when no exact
                                // match exists.
                                if (StringToEnum.ReservationStateFromString(dr["State"].ToString()) == ReservationState.Booked) row["StatePerson"] = ConstantsTranslatable.CustomerStatePrenotato;
                                if (StringToEnum.CustomerStaffStateFromString(row["StatePerson"].ToString()) == CustomerStaffState.Authorized) row["StatePerson"] = ConstantsTranslatable.CustomerStateAutorizzato;
                                else if (StringToEnum.CustomerStaffStateFromString(row["StatePerson"].ToString()) == CustomerStaffState.Blocked) row["StatePerson"] = ConstantsTranslatable.CustomerStateBloccato;
                                else if (StringToEnum.CustomerStaffStateFromString(row["StatePerson"].ToString()) == CustomerStaffState.CheckIn) {
                                    row["StatePerson"] = ConstantsTranslatable.CustomerStateCheckIn;
                                    // Checked-in rows reaching the fallback also get a presence
                                    // flag of 1 or 0. As above, this registers dispatcher keys for
                                    // this row's index.
                                    if (CustomerPresenceByEnvironment(Convert.ToInt32(dr["ID_ENVIRONMENT"]))) row["CustomerPresence"] = 1;
                                    else row["CustomerPresence"] = 0;
                                }
                            }
                            // NCards holds the card count as text, defaulting to "0". Guid holds
                            // the customer ID that other grid actions use to find the customer.
                            if (!DBNull.Value.Equals(dr["NUMCARD"])) row["NCards"] = dr["NUMCARD"].ToString();
                            else row["NCards"] = "0";
                            if (!DBNull.Value.Equals(dr["ID_CUSTOMER"])) row["Guid"] = dr["ID_CUSTOMER"].ToString();
                            else row["Guid"] = "0";
                            _mDataSet.Tables[Globals.NameDataSetCustomerActiveList].Rows.Add(row);
                            // Lets the UI process pending messages while a long list loads row by
                            // row.
                            Application.DoEvents();
                        }
                    }
                    dr.Close();
                    cn.Close();
                }
                else {
                    // With a known licence, the list comes from CUSTOMERS_STAFF IDs only, and each
                    // customer's details are then loaded through Globals.BigQuery.
                    cn.Open();
                    if (SearchSQLString.Equals("")) {
                        // Without a search, the query takes customers whose ID_TYPE is the literal
                        // 1 and whose state is Active or Blocked.
                        cmd.CommandText = "SELECT ID FROM CUSTOMERS_STAFF WHERE CUSTOMERS_STAFF.ID_TYPE=" +
                                      1.ToString() + " AND " +
                                      "((STATE_PERSON='" + EnumToString.CustomerStaffStateAsString(CustomerStaffState.Active) + "') OR " +
                                      " (STATE_PERSON='" + EnumToString.CustomerStaffStateAsString(CustomerStaffState.Blocked) + "'))";
                    }
                    else {
                        // With a search, the query joins TYPE_PERSON, keeps Active or Blocked
                        // customers, and appends the SURNAME condition cut from SearchSQLString as
                        // described on the method.
                        cmd.CommandText = "SELECT CUSTOMERS_STAFF.ID" +
                              " FROM CUSTOMERS_STAFF,TYPE_PERSON WHERE CUSTOMERS_STAFF.ID_TYPE=TYPE_PERSON.ID AND" +
                              " ((STATE_PERSON='" + EnumToString.CustomerStaffStateAsString(CustomerStaffState.Active) + "') OR " +
                              " (STATE_PERSON='" + EnumToString.CustomerStaffStateAsString(CustomerStaffState.Blocked) + "')) AND "
                              + SearchSQLString.Substring(SearchSQLString.IndexOf("SURNAME"), SearchSQLString.Length - SearchSQLString.IndexOf("SURNAME") - 1);
                    }
                    dr = cmd.ExecuteReader();
                    if (dr.HasRows) {
                        while (dr.Read()) {
                            DataRow row = _mDataSet.Tables[Globals.NameDataSetCustomerActiveList].NewRow();
                            // Each ID costs several more queries: the customer record, its
                            // archived reservations, and its valid-card count.
                            Globals.BigQuery.GetCustomerStaffByID(Convert.ToInt32(dr["ID"]), out Customer, false);
                            List<SelraLio> _oReservations = new List<SelraLio>();
                            // Only the first reservation returned supplies the dates and the
                            // overtime test, so the order BigQuery returns them in decides which
                            // stay is shown.
                            Globals.BigQuery.GetReservationByIDCustomerAndState(Customer.ID, ReservationState.Archived, out _oReservations);
                            row["SigSigra"] = Customer.Title;
                            row["Name"] = Customer.Name;
                            row["Surname"] = Customer.Surname;
                            row["Room"] = string.Empty;
                            // Without an archived reservation, the row shows no dates and its
                            // state comes only from Customer.State.
                            if (_oReservations.Count == 0) {
                                row["ArrivalDate"] = string.Empty;
                                row["DepartureDate"] = string.Empty;
                            }
                            else {
                                row["ArrivalDate"] = _oReservations[0].ArrivalDate.Date.Day.ToString() + "/" +
                                  _oReservations[0].ArrivalDate.Date.Month.ToString() + "/" +
                                  _oReservations[0].ArrivalDate.Date.Year.ToString();
                                row["DepartureDate"] = _oReservations[0].DepartureDate.Date.Day.ToString() + "/" +
                                  _oReservations[0].DepartureDate.Date.Month.ToString() + "/" +
                                  _oReservations[0].DepartureDate.Date.Year.ToString();
                            }
                            // A departure date before today labels the row overtime whatever the
                            // stored state is. This branch does not set ShowOvertimeMessage.
                            if (_oReservations.Count > 0 && DateTime.Compare(DateTime.Now.Date, _oReservations[0].DepartureDate.Date) > 0)
                                row["StatePerson"] = ConstantsTranslatable.CustomerStateOvertime;
                            else {
                                // The Active case exists only in this branch, matching the Active
                                // filter in the queries above. States not listed leave StatePerson
                                // unset.
                                switch (Customer.State) {
                                    case CustomerStaffState.Active:
                                        row["StatePerson"] = ConstantsTranslatable.CustomerStateAttivo;
                                        break;
                                    case CustomerStaffState.Authorized:
                                        row["StatePerson"] = ConstantsTranslatable.CustomerStateAutorizzato;
                                        break;
                                    case CustomerStaffState.Blocked:
                                        row["StatePerson"] = ConstantsTranslatable.CustomerStateBloccato;
                                        break;
                                    case CustomerStaffState.CheckIn:
                                        row["StatePerson"] = ConstantsTranslatable.CustomerStateCheckIn;
                                        break;
                                    case CustomerStaffState.Incoming:
                                        row["StatePerson"] = ConstantsTranslatable.CustomerStateInArrivo;
                                        break;
                                    case CustomerStaffState.Outgoing:
                                        row["StatePerson"] = ConstantsTranslatable.CustomerStateInPartenza;
                                        break;
                                    case CustomerStaffState.NotArrived:
                                        row["StatePerson"] = ConstantsTranslatable.CustomerStateNonArrivato;
                                        break;
                                    case CustomerStaffState.Overtime:
                                        row["StatePerson"] = ConstantsTranslatable.CustomerStateOvertime;
                                        break;
                                    case CustomerStaffState.Booked:
                                        row["StatePerson"] = ConstantsTranslatable.CustomerStatePrenotato;
                                        break;
                                }
                            }
                            _oReservations.Clear();
                            _oReservations = null;
                            // The card count comes from a BigQuery call instead of the NUMCARD
                            // subquery used in the other branch.
                            row["NCards"] = Globals.BigQuery.GetValidCardsNumberByIDCustomer(Customer.ID);
                            row["Guid"] = Customer.ID;
                            _mDataSet.Tables[Globals.NameDataSetCustomerActiveList].Rows.Add(row);
                            Customer = null;
                            Application.DoEvents();
                        }
                    }
                    dr.Close();
                    cn.Close();
                }                
            }
            catch (Exception ex) {
                // Errors are logged, not rethrown. Rows added before the failure stay in the table
                // and are still shown by the finally block.
                Globals.BigLogger?.LogException(ex);
            }
            finally {
                // Setting DataSource to null before reassigning the same table makes the grid
                // rebind and show the rebuilt rows.
                grdGeneralGridControl.DataSource = null;
                grdGeneralGridControl.DataSource = _mDataSet.Tables[Globals.NameDataSetCustomerActiveList];
                // Closes the reader and connection when an exception skipped the normal close. The
                // checks allow for a reader that was never opened and a connection that is already
                // closed.
                if (dr != null) dr.Close();
                if (cn != null && cn.State != ConnectionState.Closed) cn.Close();
                CloseFormWaiting();
            }
        }

        //Funzione che controlla la presenza di clienti all'interno degli ambienti.
        private bool CustomerPresenceByEnvironment(int IDEnvironment)
        {
            // Stays false unless a holder address, or an access-code and guest-data address pair,
            // reports "1". Any exception also returns false.
            bool CustomerPresence = false;
            try
            {
                // A non-empty scalar result means the environment is linked to a device whose
                // ID_Melveto_Device equals Globals.IDMelvetoHolderDevice. Only then are holder
                // addresses looked up.
                if (Globals.BigQuery.GetScalarRequestValue("ID_Device", @"Environment_Devices, Devices", 
                    "ID_Environment=" + IDEnvironment.ToString() + " AND ID_Device=Devices.ID AND ID_Melveto_Device=" +
                    Globals.IDMelvetoHolderDevice.ToString()) != "")
                {
                    BIGCustomInterfaceAddress AddressHolder1 = null;
                    BIGCustomInterfaceAddress AddressHolder2 = null;
                    List<BIGCustomInterfaceAddress> _lst_Addresses = new List<BIGCustomInterfaceAddress>();
                    // HolderPID_AccessType1 is tried first, and HolderPID_Energy only if no
                    // address of that type is found. Only the first address of each list is used.
                    // Its dispatcher key is InstanceGUID, "_" and Address, mapped to the index the
                    // row being built will take.
                    if (Globals.BigQuery.GetWCSAddressesByPropertyIdentification("HolderPID_AccessType1", -1, IDEnvironment,
                        out _lst_Addresses) && _lst_Addresses.Count > 0)
                    {
                        AddressHolder1 = _lst_Addresses[0];
                        Globals.DataChangeCustomerListEventsDispatcher.Add(string.Concat(AddressHolder1.InstanceGUID, 
                            "_", AddressHolder1.Address), _mDataSet.Tables[Globals.NameDataSetCustomerActiveList].Rows.Count);
                    }
                    if (AddressHolder1 == null)
                    {
                        if (Globals.BigQuery.GetWCSAddressesByPropertyIdentification("HolderPID_Energy", -1, IDEnvironment,
                            out _lst_Addresses) && _lst_Addresses.Count > 0)
                        {
                            AddressHolder2 = _lst_Addresses[0];
                            Globals.DataChangeCustomerListEventsDispatcher.Add(string.Concat(AddressHolder2.InstanceGUID, 
                                "_", AddressHolder2.Address), _mDataSet.Tables[Globals.NameDataSetCustomerActiveList].Rows.Count);
                        }
                    }

                    // && binds tighter than ||, so the result is true when either holder address
                    // exists and has a LastValue of "1".
                    CustomerPresence = (AddressHolder1 != null) && (AddressHolder1.LastValue != "") && (AddressHolder1.LastValue.ToString() == "1") || 
                        (AddressHolder2 != null) && (AddressHolder2.LastValue != "") && (AddressHolder2.LastValue.ToString() == "1");
                    AddressHolder1 = null;
                    AddressHolder2 = null;
                }

                // When no holder reports presence, or there is no holder device, presence falls
                // back to the environment's access-address pairs. A pair counts only if both its
                // AccessCode and GuestData addresses resolve and both read "1".
                if (!CustomerPresence)
                {
                    BIGCustomInterfaceAddress CardPresence = null;
                    BIGCustomInterfaceAddress ContactPresence = null;
                    List<DeviceAccessAddresses> _lstDeviceAccessAddresses = Globals.GetDeviceAccessAddressesByIDEnvironment(IDEnvironment);
                    if (_lstDeviceAccessAddresses != null && _lstDeviceAccessAddresses.Count > 0)
                    {
                        for (int i = 0; i < _lstDeviceAccessAddresses.Count; i++)
                        {
                            if (_lstDeviceAccessAddresses[i].AccessCode != "" && _lstDeviceAccessAddresses[i].GuestData != "")
                            {
                                // Both addresses are resolved through the current gateway instance
                                // and the logged-in user's default language. A pair with an empty
                                // code or empty guest data is skipped.
                                CardPresence = Globals.BigQuery.Address2Address(Globals.CurrentFalconGatewayInstanceGuid,
                                   _lstDeviceAccessAddresses[i].AccessCode, Globals.CurrentUserLogged.DefaultLanguage);
                                if (CardPresence != null)
                                {
                                    ContactPresence = Globals.BigQuery.Address2Address(Globals.CurrentFalconGatewayInstanceGuid,
                                        _lstDeviceAccessAddresses[i].GuestData, Globals.CurrentUserLogged.DefaultLanguage);
                                    if (ContactPresence != null)
                                    {
                                        // The key combines gateway GUID, access code and guest
                                        // data, so a change on either address of the pair can be
                                        // traced back to this row.
                                        Globals.DataChangeCustomerListEventsDispatcher.Add(string.Concat(Globals.CurrentFalconGatewayInstanceGuid, "_",
                                        _lstDeviceAccessAddresses[i].AccessCode, "|", _lstDeviceAccessAddresses[i].GuestData),
                                            _mDataSet.Tables[Globals.NameDataSetCustomerActiveList].Rows.Count);
                                        // Each resolved pair overwrites the result, so when
                                        // several pairs exist the last pair that resolves decides
                                        // the value.
                                        CustomerPresence = ((ContactPresence.LastValue != "")
                                            && (ContactPresence.LastValue != null)
                                            && (ContactPresence.LastValue == "1")
                                            && (CardPresence.LastValue != "")
                                            && (CardPresence.LastValue != null)
                                            && (CardPresence.LastValue == "1"));
                                    }
                                }
                            }
                        }
                        _lstDeviceAccessAddresses.Clear();
                    }
                    else
                    {
                        // No access-address pairs means no presence can be read, so the result is
                        // false.
                        CustomerPresence = false;
                    }
                    _lstDeviceAccessAddresses = null;
                }
            }
            catch (Exception ex)
            {
                // Lookup errors are logged, and the row is treated as having no customer present,
                // so the caller continues loading.
                Globals.BigLogger?.LogException(ex);
                CustomerPresence = false;
            }
            return CustomerPresence;
        }
    }
}
