/*
 * Maintains card-to-environment access rows for the main form and shows the state of the loaded
 * customer, office user or staff member. Access rows can be copied from a user's previous card
 * onto a new one. They can be created for a card's room and the customer's other booked rooms,
 * moved when a reservation's environment changes, and padded so every card of a customer holds a
 * row for an environment. Persistence goes through Globals.BigQuery lookups and
 * BIGCardEnvironmentDB.SaveChanges or Delete, and UpdateAllReservationCards also pushes changed
 * access onto bus-written transponders. The display methods pick a caption icon and text per state
 * and show the CISA lock label only for a blocked person when a CISA device exists.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using DevExpress.XtraEditors.Repository;
using System.Windows.Forms;
using System;
using MultiLang;
using BIG.Database.Classes;
using BIG.Gateways;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Gateways.Classes;
using DevExpress.Utils;
using Melveto.Classes.SentinelHardwarekey;
using BIG.Database;


namespace Melveto.WCS.Package
{
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {

        #region PRIVATE VARIABLES



        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Walks the booked-room grid by row handle, from 0 up to the row count of the room-booked
        /// table, and reads each row's Guid column as a reservation ID. Each reservation the lookup
        /// finds is passed to NeedToRewriteCISA, rows whose lookup fails are skipped, and an empty
        /// table does nothing.
        /// </summary>
        private void ShowCISARewriteCardLabel()
        {

            int i;
            SelraLio Reservation = null;

            if (_mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Count > 0)
            {
                for (i = 0; i < _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Count; i++)
                {
                    // A DBNull cell makes Convert.ToInt32 throw, and with no try block here the
                    // exception leaves the method; a plain null cell converts to 0.
                    if (Globals.BigQuery.GetReservationByID(Convert.ToInt32(grdRoomBookedView.GetRowCellValue(i, grdRoomBooked_Col_Guid)), out Reservation))
                    {
                        NeedToRewriteCISA(Reservation);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the access rows of the user's previous card onto IDCardNew. The three-part UNION
        /// query picks which rows qualify, then each distinct environment is saved once against the
        /// new card under CurrentUsernameEdit. InvisibleIDEnvs is a comma-separated list of
        /// environment IDs and must not be null; an empty string means none.
        /// </summary>
        public bool CopyLastCommonAccesses(int IDCardNew, string CurrentUsernameEdit, string InvisibleIDEnvs)
        {
            // Environments already copied in this call. UNION drops only fully identical rows, so
            // two relation rows for one environment can both come back, and only the first of them
            // is copied.
            List<int> EnvironmentCopied = new List<int>();
            List<BIGCardEnvironmentDB> CardEnvironments = null;
            // The username is concatenated into the SQL after Conversion.StrToSQL, while IDCardNew
            // and the enum values are concatenated as integers.
            string Query = "";

            // Selects Melveto environments held by the previous card, which is the highest card ID
            // for the username other than IDCardNew. Only Melveto and Eikon device families count.
            // The join to devices makes an environment with no such device drop out.
            Query += "SELECT DISTINCT CARD_ENVIRONMENT.*,TIME_SLOTS.KIND AS TSKIND,TIME_SLOTS.IS_DEFAULT FROM CARD_ENVIRONMENT INNER JOIN ENVIRONMENT ON CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT.ID INNER JOIN TIME_SLOTS ON CARD_ENVIRONMENT.ID_TIMESLOT = TIME_SLOTS.ID INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID WHERE CARD_ENVIRONMENT.ID_CARD=(SELECT MAX(ID) FROM CARDS WHERE (USERNAME='" + Conversion.StrToSQL(CurrentUsernameEdit) + "') AND (ID <> " + IDCardNew.ToString() + ")) AND ENVIRONMENT.TYPE_ENVIRONMENT=" + ((int)EnvironmentType.Room).ToString() + " AND (MANUFACTURER_SYSTEM = " + ((int)ManufacturerSystem.Melveto).ToString() + " AND (DEVICE_FAMILY = " + ((int)DeviceFamily.CardReader).ToString() + " OR DEVICE_FAMILY = " + ((int)DeviceFamily.CardHolder).ToString() + ")) "; ;
            // Adds the same previous card's relations on environments that some environment names
            // as its related one. ISNULL maps a missing link to -1, so unlinked environments never
            // match here.
            Query += " UNION SELECT DISTINCT CARD_ENVIRONMENT.*,TIME_SLOTS.KIND AS TSKIND,TIME_SLOTS.IS_DEFAULT FROM CARD_ENVIRONMENT INNER JOIN ENVIRONMENT ON CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT.ID INNER JOIN TIME_SLOTS ON CARD_ENVIRONMENT.ID_TIMESLOT = TIME_SLOTS.ID INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID WHERE CARD_ENVIRONMENT.ID_CARD=(SELECT MAX(ID) FROM CARDS WHERE (USERNAME='" + Conversion.StrToSQL(CurrentUsernameEdit) + "') AND (ID <> " + IDCardNew.ToString() + ")) AND ENVIRONMENT.ID IN (SELECT DISTINCT ISNULL(ID_RELATED_ENVIRONMENT,-1) FROM ENVIRONMENT) ";
            // Third part: the previous card's customized environments whose related-environment
            // link is missing or negative. Unlike the first two parts it has no join to devices,
            // so these environments qualify even with no device attached.
            Query += " UNION SELECT DISTINCT CARD_ENVIRONMENT.*,TIME_SLOTS.KIND AS TSKIND,TIME_SLOTS.IS_DEFAULT FROM CARD_ENVIRONMENT INNER JOIN ENVIRONMENT ON CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT.ID INNER JOIN TIME_SLOTS ON CARD_ENVIRONMENT.ID_TIMESLOT = TIME_SLOTS.ID WHERE CARD_ENVIRONMENT.ID_CARD=(SELECT MAX(ID) FROM CARDS WHERE (USERNAME='" + Conversion.StrToSQL(CurrentUsernameEdit) + "') AND (ID <> " + IDCardNew.ToString() + ")) AND (ENVIRONMENT.TYPE_ENVIRONMENT=" + ((int)EnvironmentType.Customized).ToString() + " AND ISNULL(ID_RELATED_ENVIRONMENT,-1) < 0);";

            // When the user has no other card, the MAX subquery yields NULL and no ID_CARD equals
            // it, so nothing is copied. A failed query also copies nothing, and the method returns
            // true either way.
            if (Globals.BigQuery.GetCardEnvironmentByQuery(Query, out CardEnvironments, false))
            {
                List<string> InvisibleIDs = new List<string>();
                // Split keeps entries exactly as written. With "5,12", environment 12 matches;
                // with "5, 12", the entry " 12" matches nothing.
                if (InvisibleIDEnvs.Length > 0) { InvisibleIDs = new List<string>(InvisibleIDEnvs.Split(',')); }
                for (int i = 0; i < CardEnvironments.Count; i++)
                {
                    if (!EnvironmentCopied.Contains(CardEnvironments[i].IDEnvironment))
                    {
                        EnvironmentCopied.Add(CardEnvironments[i].IDEnvironment);
                        // The fetched row is re-targeted rather than cloned. Its ID becomes -1 and
                        // its card becomes IDCardNew before SaveChanges, and its Locked flag
                        // carries over unchanged.
                        CardEnvironments[i].ID = -1;
                        CardEnvironments[i].IDCard = IDCardNew;
                        CardEnvironments[i].Locked = CardEnvironments[i].Locked;
                        // A row stays valid only if it was valid on the previous card and its
                        // environment is not listed as invisible. For example, a valid row for
                        // environment 12 with InvisibleIDEnvs "12" is saved as invalid.
                        CardEnvironments[i].IsValid = CardEnvironments[i].IsValid && !InvisibleIDs.Contains(CardEnvironments[i].IDEnvironment.ToString());
                        CardEnvironments[i].SaveChanges(CurrentUsernameEdit);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gives CurrentCard access to IDEnvironment and a relation to every room the customer still
        /// has booked, valid only for the rooms of RoomReservations. IDEnvAdded lists the
        /// environments already handled in this pass and grows as rows are saved, so repeated calls
        /// with the same list create no duplicates.
        /// </summary>
        private void CreateCardEnvironmentRelations(BIGCardDB CurrentCard, int IDEnvironment, int IDCustomer, ref List<SelraLio> RoomReservations, ref List<int> IDEnvAdded)
        {
            try
            {
                // First sighting of IDEnvironment in this pass: a new valid relation with the
                // default time slot is saved, and its ID is recorded in IDEnvAdded. Locked is set
                // only for cards in the Written or UpdateNeeded state; otherwise it is not
                // touched.
                if (!IDEnvAdded.Contains(IDEnvironment))
                {
                    BIGCardEnvironmentDB NewRelation = new BIGCardEnvironmentDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                    NewRelation.IDCard = CurrentCard.ID;
                    NewRelation.IDEnvironment = IDEnvironment;
                    NewRelation.IsValid = true;
                    NewRelation.IDTimeSlot = (int)TimeSlot.DefaultId;

                    if (CurrentCard.State == CardState.Written || CurrentCard.State == CardState.UpdateNeeded)
                    {
                        NewRelation.Locked = true;
                    }

                    // Saved under the logged-in user's name, whereas CopyLastCommonAccesses saves
                    // under the username it is given.
                    NewRelation.SaveChanges(Globals.CurrentUserLogged.Username);
                    IDEnvAdded.Add(IDEnvironment);
                }
                else
                {
                    // IDEnvironment was handled earlier in the pass, so the stored row is reloaded
                    // and forced valid (and locked for written cards) instead of a second row
                    // being inserted. If the lookup fails, nothing is saved for it.
                    BIGCardEnvironmentDB CurrentCE = null;
                    if (Globals.BigQuery.GetCardEnvironmentByCardIDAndEnvironmentID(CurrentCard.ID, IDEnvironment, out CurrentCE))
                    {
                        if (CurrentCard.State == CardState.Written || CurrentCard.State == CardState.UpdateNeeded)
                        {
                            CurrentCE.Locked = true;
                        }
                        CurrentCE.IsValid = true;
                        CurrentCE.SaveChanges(Globals.CurrentUserLogged.Username);

                    }


                }
                // CARICO SE CLIENTE HA CASA O AREE CHE HANNO UN COLLEGAMENTO NEL DB SE PRESENTI E NON SONO GIA STATE INSERITE NEL DB
                List<SelraLio> EnvCustom = null;
                // Second stage: each non-archived reservation of IDCustomer whose environment is
                // not yet in IDEnvAdded gets a relation, so the card also carries rows for the
                // customer's other booked rooms.
                if (Globals.BigQuery.GetReservationByIDCustomer(IDCustomer, out EnvCustom))
                {
                    for (int j = 0; j < EnvCustom.Count; j++)
                    {
                        if (!IDEnvAdded.Contains(EnvCustom[j].IDEnvironment) && EnvCustom[j].State != ReservationState.Archived)
                        {
                            BIGCardEnvironmentDB NewCustomerRelation = new BIGCardEnvironmentDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                            NewCustomerRelation.IDCard = CurrentCard.ID;
                            NewCustomerRelation.IDEnvironment = EnvCustom[j].IDEnvironment;

                            // A customer room is valid only when RoomReservations holds a
                            // reservation for the same environment; with RoomReservations null,
                            // every such row is saved invalid. Example: the customer booked rooms
                            // 7 and 9 and RoomReservations holds only room 9, so room 7 is saved
                            // invalid and room 9 valid.
                            if (RoomReservations != null)
                            {
                                // The anonymous delegate reads j, but FindIndex runs it at once
                                // inside this iteration, so it always sees the current index.
                                NewCustomerRelation.IsValid = RoomReservations.FindIndex(delegate (SelraLio Reservation) {
                                    return Reservation.IDEnvironment == EnvCustom[j].IDEnvironment;
                                }) >= 0;
                            }
                            else
                            {
                                NewCustomerRelation.IsValid = false;
                            }
                            NewCustomerRelation.IDTimeSlot = (int)TimeSlot.DefaultId;

                            if (CurrentCard.State == CardState.Written || CurrentCard.State == CardState.UpdateNeeded)
                            {
                                NewCustomerRelation.Locked = true;
                            }

                            NewCustomerRelation.SaveChanges(Globals.CurrentUserLogged.Username);
                            // Recording the environment keeps a customer with two reservations on
                            // the same room from getting two rows for it.
                            IDEnvAdded.Add(EnvCustom[j].IDEnvironment);
                        }
                    }

                }

                // Finally the card is asked to add its missing Melveto environment relations. The
                // second argument is true when the licence type is Unknown or the form's loaded
                // customer is not of the Customer type. An exception anywhere above is logged and
                // swallowed, and rows already saved stay in place.
                CurrentCard.AddMelvetoMissingEnvironmentsRelation(false, (Globals.KeyLicence_Type == Licence_TypeVersion.Unknown || (!(CustomerLoaded.IDType == (int)CustomerStaffTypeID.Customer))));
            }
            catch (Exception ex) { Globals.BigLogger?.LogException(ex); }

        }

        /// <summary>
        /// Gives each card in Cards a relation row for IDEnvironment when the lookup finds none,
        /// saving the new row invalid with the default time slot. Existing rows are left as they
        /// are, whatever their validity. A false lookup result is handled the same as no row, and
        /// an empty list does nothing.
        /// </summary>
        private void UpdateAllCustomerCards(List<BIGCardDB> Cards, int IDEnvironment)
        {
            try
            {
                for (int j = 0; j < Cards.Count; j++)
                {
                    List<BIGCardEnvironmentDB> CardEnvironments = new List<BIGCardEnvironmentDB>();
                    if (!Globals.BigQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + Cards[j].ID.ToString() + " AND ID_ENVIRONMENT=" + IDEnvironment.ToString(), out CardEnvironments))
                    {
                        BIGCardEnvironmentDB cardNoAccess = new BIGCardEnvironmentDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                        cardNoAccess.IDCard = Cards[j].ID;
                        cardNoAccess.IDEnvironment = IDEnvironment;
                        cardNoAccess.IsValid = false;
                        cardNoAccess.IDTimeSlot = (int)TimeSlot.DefaultId;

                        cardNoAccess.SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                }
            }
            catch (Exception ex) { Globals.BigLogger?.LogException(ex); }
        }

        /// <summary>
        /// Moves card access from OldIDEnvironment to CurrentReservation.IDEnvironment in three
        /// stages. First, old-room rows are dropped from the customer's cards of other
        /// reservations. Next, the cards of this reservation are moved to the new room or its suite
        /// rooms, with transponder updates for bus-written cards. Last, every card of the customer
        /// is given a row for the new room.
        /// </summary>
        private string UpdateAllReservationCards(int OldIDEnvironment, SelraLio CurrentReservation)
        {
            string ActionToFeedback = string.Empty;
            try
            {
                string FunctionName = string.Empty;

                List<BIGCardDB> CardsByIDReservationSame = new List<BIGCardDB>();
                List<BIGCardDB> CardsByIDReservationDifferent = new List<BIGCardDB>();

                //OTTENGO TUTTE LE CARD DELLA PRENOTAZIONE DIVERSA E TUTTE LE CARD DELLA PRENOTAZIONE UGUALE
                Globals.BigQuery.GetCardsByDifferentIDReservation(CurrentReservation.ID, CurrentReservation.IDCustomer, out CardsByIDReservationDifferent);

                //CON LE CARD DIVERSE CE NE SARANNO SICURAMENTE DELLE RELAZIONI CON LE CAMERE ASSOCIATE ALLA VECCHIA RESERVATIONS
                if ((CardsByIDReservationDifferent != null) && (CardsByIDReservationDifferent.Count > 0))
                {
                    List<SelraLio> customerReservationsByOldIDEnvironment = null;
                    // Old-room rows are deleted from the other-reservation cards only when the
                    // lookup finds no reservation of this customer on OldIDEnvironment; if the
                    // customer still books that room, those rows are kept.
                    if (!Globals.BigQuery.GetReservationByCustomerIDAndEnvironmentID(CurrentReservation.IDCustomer, OldIDEnvironment, out customerReservationsByOldIDEnvironment))
                    {
                        for (int i = 0; i < CardsByIDReservationDifferent.Count; i++)
                        {
                            List<BIGCardEnvironmentDB> CardsByDifferentIDReservation = new List<BIGCardEnvironmentDB>();
                            // Every row the card holds for OldIDEnvironment is deleted, not only
                            // the first.
                            if (Globals.BigQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + CardsByIDReservationDifferent[i].ID.ToString() + " AND ID_ENVIRONMENT=" + OldIDEnvironment.ToString(), out CardsByDifferentIDReservation))
                            {
                                for (int j = 0; j < CardsByDifferentIDReservation.Count; j++)
                                {
                                    CardsByDifferentIDReservation[j].Delete(Globals.CurrentUserLogged.Username);
                                }
                            }
                        }
                    }
                }

                //OTTENGO LE CARTE COLLEGATE ALLA PRENOTAZIONE (DEVONO AVERE AL MASSIMO 1 RELAZIONE CON UNA CAMERA DELLA STESSA PRENOTAZIONE
                if (Globals.BigQuery.GetCardsByIDReservation(CurrentReservation.ID, out CardsByIDReservationSame))
                {
                    //PRENDO TUTTI I PUNTI DI ACCESSO DELLA CARTA
                    for (int j = 0; j < CardsByIDReservationSame.Count; j++)
                    {
                        //OTTENGO TUTTE LE RELAZIONI CARTA PRECEDENTEMENTE ATTIVE DELLA VECCHIA CAMERA 
                        List<BIGCardEnvironmentDB> CEBySameIDReservation = new List<BIGCardEnvironmentDB>();

                        // When this lookup succeeds, only element 0 of the result is used, so any
                        // further rows for the old room on this card are left alone.
                        if (Globals.BigQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + CardsByIDReservationSame[j].ID.ToString() + " AND ID_ENVIRONMENT=" + OldIDEnvironment.ToString(), out CEBySameIDReservation))
                        {
                            // For a bus-written card whose old-room row is still valid, the row is
                            // flagged invalid and the access is removed from the transponder
                            // before the row is deleted or moved below.
                            if (CardsByIDReservationSame[j].BusWritten && CEBySameIDReservation[0].IsValid)
                            {
                                CEBySameIDReservation[0].IsValid = false;
                                RemoveAccessFromTransponder(CEBySameIDReservation[0], CardsByIDReservationSame[j], false, true);
                            }

                            List<int> resultIDSByIDEnv = null;
                            // If the lookup returns rooms for the new environment, treated here as
                            // a suite, the old-room row is deleted and replaced by one row per
                            // returned room; otherwise the old row is moved to the new room.
                            if (Globals.BigQuery.GetRoomIDBySuiteID(CurrentReservation.IDEnvironment, out resultIDSByIDEnv))
                            {
                                //SE NE TROVO UNA LA ELIMINO   
                                CEBySameIDReservation[0].Delete(Globals.CurrentUserLogged.Username);

                                for (int k = 0; k < resultIDSByIDEnv.Count; k++)
                                {
                                    List<BIGCardEnvironmentDB> CEAlreadyPresent = null;
                                    // A suite room with no row gets a new valid one, written to
                                    // the transponder for bus-written cards. A room that already
                                    // has a row is only marked valid and saved, with no
                                    // transponder write.
                                    if (!Globals.BigQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + CardsByIDReservationSame[j].ID.ToString() + " AND ID_ENVIRONMENT=" + resultIDSByIDEnv[k].ToString(), out CEAlreadyPresent))
                                    {
                                        BIGCardEnvironmentDB newCE = new BIGCardEnvironmentDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                                        newCE.IDCard = CardsByIDReservationSame[j].ID;
                                        newCE.IDEnvironment = resultIDSByIDEnv[k];
                                        newCE.IDTimeSlot = (int)TimeSlot.DefaultId;
                                        newCE.IsValid = true;
                                        newCE.SaveChanges(Globals.CurrentUserLogged.Username);

                                        if (CardsByIDReservationSame[j].BusWritten && newCE.IsValid)
                                        {
                                            // CardLoaded is pointed at this card just before each
                                            // transponder write, so afterwards it holds the last
                                            // card written.
                                            CardLoaded = CardsByIDReservationSame[j];
                                            WriteAccessOnTransponder(newCE, CardsByIDReservationSame[j], false, true);
                                        }
                                    }
                                    else
                                    {
                                        CEAlreadyPresent[0].IsValid = true;
                                        CEAlreadyPresent[0].SaveChanges(Globals.CurrentUserLogged.Username);
                                    }
                                }
                            }
                            else
                            {
                                //SE NON NE TROVO CREO LA RELAZIONE CAMERA CARTE
                                List<BIGCardEnvironmentDB> CEAlreadyPresent = null;
                                // With no row yet for the new room, the old row is re-targeted in
                                // place: the same record gets the new environment and is made
                                // valid, then written to the transponder if the card is
                                // bus-written.
                                if (!Globals.BigQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + CardsByIDReservationSame[j].ID.ToString() + " AND ID_ENVIRONMENT=" + CurrentReservation.IDEnvironment, out CEAlreadyPresent))
                                {
                                    CEBySameIDReservation[0].IDEnvironment = CurrentReservation.IDEnvironment;
                                    CEBySameIDReservation[0].IsValid = true;
                                    CEBySameIDReservation[0].SaveChanges(Globals.CurrentUserLogged.Username);

                                    if (CardsByIDReservationSame[j].BusWritten && CEBySameIDReservation[0].IsValid)
                                    {
                                        CardLoaded = CardsByIDReservationSame[j];
                                        WriteAccessOnTransponder(CEBySameIDReservation[0], CardsByIDReservationSame[j], false, true);
                                    }
                                }
                                else
                                {
                                    // A row for the new room already exists, so the old row is
                                    // deleted to avoid two rows. The existing one is made valid
                                    // and written to the transponder for bus-written cards.
                                    CEBySameIDReservation[0].Delete(Globals.CurrentUserLogged.Username);

                                    CEAlreadyPresent[0].IsValid = true;
                                    CEAlreadyPresent[0].SaveChanges(Globals.CurrentUserLogged.Username);

                                    if (CardsByIDReservationSame[j].BusWritten && CEAlreadyPresent[0].IsValid)
                                    {
                                        CardLoaded = CardsByIDReservationSame[j];
                                        WriteAccessOnTransponder(CEAlreadyPresent[0], CardsByIDReservationSame[j], false, true);
                                    }
                                }
                            }
                        }
                        //SE NON ESISTE LA RELAZIONE GIA ESISTE, ED E' UNA CARTA PRECEDENTE, SI DEVE PROCEDERE A TOGLIERE LE VECCHIE RELAZIONI CARTA AMBIENTE E AGGIUNGERE LE NUOVE
                        else
                        {
                            // Card j holds no row for the old room. If OldIDEnvironment returns
                            // suite rooms, the whole method runs again once per room as the old
                            // environment, including its first and last stages, and those return
                            // values are ignored; otherwise rows for the new environment are
                            // prepared.
                            List<int> resultIDSByIDEnv = null;
                            //AL CASO LA VECCHIA CAMERA HA SUITE ASSOCIATA
                            if (Globals.BigQuery.GetRoomIDBySuiteID(OldIDEnvironment, out resultIDSByIDEnv))
                            {
                                for (int k = 0; k < resultIDSByIDEnv.Count; k++)
                                {
                                    UpdateAllReservationCards(resultIDSByIDEnv[k], CurrentReservation);
                                }
                            }
                            else
                            if (Globals.BigQuery.GetRoomIDBySuiteID(CurrentReservation.IDEnvironment, out resultIDSByIDEnv))
                            {
                                // Suite rooms of the new environment that the card lacks get
                                // invalid rows, while rooms already present are left unchanged.
                                for (int k = 0; k < resultIDSByIDEnv.Count; k++)
                                {
                                    //CONTROLLO SE E' GIA PRESENTE LA RELAZIONE
                                    List<BIGCardEnvironmentDB> CEAlreadyPresent = null;
                                    if (!Globals.BigQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + CardsByIDReservationSame[j].ID.ToString() + " AND ID_ENVIRONMENT=" + resultIDSByIDEnv[k].ToString(), out CEAlreadyPresent))
                                    {
                                        BIGCardEnvironmentDB newCE = new BIGCardEnvironmentDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                                        newCE.IDCard = CardsByIDReservationSame[j].ID;
                                        newCE.IDEnvironment = resultIDSByIDEnv[k];
                                        newCE.IDTimeSlot = (int)TimeSlot.DefaultId;
                                        newCE.IsValid = false;
                                        newCE.SaveChanges(Globals.CurrentUserLogged.Username);
                                    }
                                }
                            }
                            else
                            {
                                List<BIGCardEnvironmentDB> CEAlreadyPresent = null;
                                // New environment without suite rooms: a missing row is created
                                // invalid, and an existing row is switched to valid.
                                if (!Globals.BigQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + CardsByIDReservationSame[j].ID.ToString() + " AND ID_ENVIRONMENT=" + CurrentReservation.IDEnvironment, out CEAlreadyPresent))
                                {
                                    BIGCardEnvironmentDB cardNoAccess = new BIGCardEnvironmentDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                                    cardNoAccess.IDCard = CardsByIDReservationSame[j].ID;
                                    cardNoAccess.IDEnvironment = CurrentReservation.IDEnvironment;
                                    cardNoAccess.IsValid = false;
                                    cardNoAccess.IDTimeSlot = (int)TimeSlot.DefaultId;
                                    cardNoAccess.SaveChanges(Globals.CurrentUserLogged.Username);
                                }
                                else
                                {
                                    if (CEAlreadyPresent.Count > 0)
                                    {
                                        CEAlreadyPresent[0].IsValid = true;
                                        CEAlreadyPresent[0].SaveChanges(Globals.CurrentUserLogged.Username);
                                    }
                                }
                            }
                        }

                        //OTTENGO TUTTE LE RELAZIONI PER LA VECCHIA CARD ED IN QUESTO MODO INSERISCO TUTTE QUELLE DELLA VECCHIA PRENOTAZIONE
                        for (int k = 0; k < CardsByIDReservationDifferent.Count; k++)
                        {
                            // Card j also gets an invalid row with the default time slot for every
                            // environment held by any card of the customer's other reservations,
                            // read after the first stage's deletions. Rows card j already has are
                            // not changed.
                            List<BIGCardEnvironmentDB> CardEnvsByOldCardID = new List<BIGCardEnvironmentDB>();
                            if (Globals.BigQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + CardsByIDReservationDifferent[k].ID.ToString(), out CardEnvsByOldCardID))
                            {
                                for (int j_old = 0; j_old < CardEnvsByOldCardID.Count; j_old++)
                                {
                                    List<BIGCardEnvironmentDB> CEAlreadyPresent = null;
                                    if (!Globals.BigQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + CardsByIDReservationSame[j].ID.ToString() + " AND ID_ENVIRONMENT=" + CardEnvsByOldCardID[j_old].IDEnvironment.ToString(), out CEAlreadyPresent))
                                    {
                                        BIGCardEnvironmentDB cardNoAccess = new BIGCardEnvironmentDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                                        cardNoAccess.IDCard = CardsByIDReservationSame[j].ID;
                                        cardNoAccess.IDEnvironment = CardEnvsByOldCardID[j_old].IDEnvironment;
                                        cardNoAccess.IsValid = false;
                                        cardNoAccess.IDTimeSlot = (int)TimeSlot.DefaultId;
                                        cardNoAccess.SaveChanges(Globals.CurrentUserLogged.Username);
                                    }
                                }
                            }
                        }
                    }
                }

                BIGCustomerStaffDB customerStaff = null;
                // Last stage: every card of the customer, whichever reservation it belongs to,
                // gets a row for the new environment through UpdateAllCustomerCards. If the
                // customer or its cards cannot be loaded, this stage is skipped.
                if (Globals.BigQuery.GetCustomerStaffByID(CurrentReservation.IDCustomer, out customerStaff, false))
                {
                    List<BIGCardDB> CardDatas = new List<BIGCardDB>();
                    if (Globals.BigQuery.GetCardsByIDCustomerStaff(customerStaff.ID, out CardDatas))
                    {
                        UpdateAllCustomerCards(CardDatas, CurrentReservation.IDEnvironment);
                    }
                }

                ActionToFeedback = FunctionName;
            }
            catch (Exception ex) { Globals.BigLogger?.LogException(ex); }
            // After a caught exception the method logs it and returns ActionToFeedback as it
            // stood. Rows already saved or deleted, and access already written to transponders,
            // are left in place.
            return ActionToFeedback;
        }

        /// <summary>
        /// Chooses the caption style from the person's type. A Customer uses the customer captions
        /// when the licence type is Unknown and the office-user captions otherwise, and a Staff
        /// member uses the staff captions. Any other type changes nothing, leaving the previous
        /// caption and label visibility.
        /// </summary>
        private void DisplayStateCustomerUserStaff(BIGCustomerStaffDB CustomerUserStaff)
        {
            try
            {
                switch (CustomerUserStaff.IDType)
                {
                    case (int)CustomerStaffTypeID.Customer:
                        if (Globals.KeyLicence_Type == Licence_TypeVersion.Unknown) { DisplayStateCustomer(CustomerUserStaff.State); }
                        else { DisplayStateUserOffice(CustomerUserStaff.State); }
                        break;
                    case (int)CustomerStaffTypeID.Staff:
                        DisplayStateStaff(CustomerUserStaff.State); //METODO VELOCE PER CAMBIARE LO STATO DI CUSTOMER/STAFF
                        break;
                }
            }
            catch (Exception ex) { Globals.BigLogger?.LogException(ex); }
        }

        /// <summary>
        /// Sets the group caption icon and text for a customer's state. Icons load from the Icons
        /// folder under the application's start-up path, and the text is the result of ml.ml_string
        /// for a numbered entry with an Italian literal passed along. NotArrived, Overtime and
        /// Blocked share the blocked icon, and CheckIn and Authorized share the registered one.
        /// </summary>
        private void DisplayStateCustomer(CustomerStaffState CustomerStaffState)
        {
            // The label is hidden before the try, so it stays hidden even when an icon fails to
            // load.
            lblCISALockAccesses.Visible = false;
            try
            {
                switch (CustomerStaffState)
                {
                    case CustomerStaffState.Booked:
                        // Each case loads its image before setting the text, so a missing icon
                        // file makes Image.FromFile throw. The exception is logged and the caption
                        // text keeps its previous value.
                        grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Clientdetail_booked.png"));
                        grpCustomerStaff.Text = ml.ml_string(781, @"Cliente [Prenotato]");
                        break;
                    case CustomerStaffState.CheckIn:
                        grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Clientdetail_registered.png"));
                        grpCustomerStaff.Text = ml.ml_string(782, @"Cliente [Check-In]");
                        break;
                    case CustomerStaffState.Outgoing:
                        grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Clientdetail_departing.png"));
                        grpCustomerStaff.Text = ml.ml_string(783, @"Cliente [In Partenza]");
                        break;
                    case CustomerStaffState.Incoming:
                        grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Clientdetail_arriving.png"));
                        grpCustomerStaff.Text = ml.ml_string(784, @"Cliente [In Arrivo]");
                        break;
                    case CustomerStaffState.Archived:
                        grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Clientdetail_archive.png"));
                        grpCustomerStaff.Text = ml.ml_string(785, @"Cliente [Archivio]");
                        break;
                    case CustomerStaffState.NotArrived:
                        grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Clientdetail_blocked.png"));
                        grpCustomerStaff.Text = ml.ml_string(786, @"Cliente [Non Arrivato]");
                        break;
                    case CustomerStaffState.Overtime:
                        grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Clientdetail_blocked.png"));
                        grpCustomerStaff.Text = ml.ml_string(787, @"Cliente [Overtime]");
                        break;
                    case CustomerStaffState.Blocked:
                        grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Clientdetail_blocked.png"));
                        grpCustomerStaff.Text = ml.ml_string(788, @"Cliente [Bloccato]");
                        // Only the Blocked state can show the CISA lock label, and only when a
                        // CISA device exists.
                        lblCISALockAccesses.Visible = Globals.ExistCISADevice;
                        break;
                    case CustomerStaffState.Authorized:
                        grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Clientdetail_registered.png"));
                        grpCustomerStaff.Text = ml.ml_string(789, @"Cliente [Autorizzato]");
                        break;
                    // Any state without its own case, such as Active, gets the plain customer icon
                    // and text.
                    default:
                        grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Client_In.png"));
                        grpCustomerStaff.Text = ml.ml_string(323, @"Cliente");
                        break;
                }
            }
            catch (Exception ex) { Globals.BigLogger?.LogException(ex); }
        }

        /// <summary>
        /// Office-user captions: only Blocked, Active and Archived have their own, and every other
        /// state falls back to the plain user caption.
        /// </summary>
        private void DisplayStateUserOffice(CustomerStaffState StaffState)
        {
            try
            {

                // Hidden first so only the Blocked case can show it. Blocked sets it after loading
                // its icon, so a missing blocked icon leaves the label hidden.
                lblCISALockAccesses.Visible = false;
                switch (StaffState)
                {
                    case CustomerStaffState.Blocked:
                        grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Clientdetail_blocked.png"));
                        grpCustomerStaff.Text = ml.ml_string(792, @"Utente [Bloccato]");
                        lblCISALockAccesses.Visible = Globals.ExistCISADevice;
                        break;
                    case CustomerStaffState.Active:
                        grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Clientdetail_registered.png"));
                        grpCustomerStaff.Text = ml.ml_string(790, @"Utente [Attivo]");
                        break;
                    case CustomerStaffState.Archived:
                        grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Clientdetail_archive.png"));
                        grpCustomerStaff.Text = ml.ml_string(791, @"Utente [Archivio]");
                        break;
                    default:
                        grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Client_In.png"));
                        grpCustomerStaff.Text = ml.ml_string(793, @"Utente");
                        break;
                }
            }
            catch (Exception ex) { Globals.BigLogger?.LogException(ex); }
        }

        /// <summary>
        /// Staff captions: Active, Archived and Blocked have their own, and anything else gets the
        /// plain staff caption with its own icon.
        /// </summary>
        private void DisplayStateStaff(CustomerStaffState StaffState)
        {
            try
            {
                lblCISALockAccesses.Visible = false;
                switch (StaffState)
                {
                    case CustomerStaffState.Active:
                        // Here the text is set before the icon, so a missing icon file still
                        // leaves the new caption text in place while the old icon stays.
                        grpCustomerStaff.Text = ml.ml_string(794, @"Personale [Attivo]");
                        grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Staffdetail_registered.png"));
                        break;
                    case CustomerStaffState.Archived:
                        grpCustomerStaff.Text = ml.ml_string(795, @"Personale [Archivio]");
                        grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Staffdetail_archive.png"));
                        break;
                    case CustomerStaffState.Blocked:
                        grpCustomerStaff.Text = ml.ml_string(796, @"Personale [Bloccato]");
                        grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Staffdetail_blocked.png"));
                        lblCISALockAccesses.Visible = Globals.ExistCISADevice;
                        break;
                    default:
                        grpCustomerStaff.Text = ml.ml_string(368, @"Personale");
                        grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Personal_In.png"));
                        break;
                }
            }
            catch (Exception ex) { Globals.BigLogger?.LogException(ex); }
        }

        #endregion

    }
}
