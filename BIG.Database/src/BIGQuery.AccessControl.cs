/*
 * Applies access-control templates and groups to cards in the database, and creates new cards for
 * customers. Applying a template copies the template card's fields onto a target card and saves
 * it, removes the target's environment accesses that the template does not share, and then clones
 * the template's accesses onto it. Overloads that take IDs load the records and pass them on to
 * the overloads that take card objects, and the "WithoutBIGSrv3" variants pass a null server.
 * Instance GUIDs collected during access changes are sent through BIGServer.Refresh, one per GUID
 * with a growing delay. After sending, the list is cleared or set to null so that outer overloads
 * do not send the same GUIDs again.
 */
namespace BIG.Database
{
    using BIG.Database.Classes;
    using BIG.Shared.Classes;
    using BIG.Static;
    using BIG.Static.Enum;
    using BIGServer3;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;

    public partial class BIGQuery
    {
        #region Methods

        /// <summary>
        /// Removes each environment access of Card except those whose environment the reference
        /// card also holds in a valid entry. When a server is given, it then posts one data-updated
        /// refresh for the card. Nothing ever sets result to false, so the method returns true even
        /// for an invalid card or a failed environment lookup.
        /// </summary>
        public bool AccessControl_RemoveAccessesToCard(
            ref BIGServer BIGServer,
             string Username, string WorkStation, ref BIGCardDB Card, ref List<string> InstanceGUIDs,
             bool OnlyRemoveFromTransponders = false,
             BIGCardDB ReferenceCard = null)
        {
            bool result = true;
            long Timestamp;
            if (Card.IsValid)
            {
                // Starting from an empty list is what makes a null ReferenceCard strip every
                // environment: no entry can ever match, so every environment of the card is
                // removed.
                List<BIGCardEnvironmentDB> referenceCardEnvironments = new List<BIGCardEnvironmentDB>();
                if (ReferenceCard != null)
                {
                    GetCardEnvironmentByIDCard(ReferenceCard.ID, out referenceCardEnvironments);
                }

                List<BIGCardEnvironmentDB> cardEnvs;
                
                if (this.GetCardEnvironmentByIDCard(Card.ID, out cardEnvs))
                {
                    for (int i = 0; i < cardEnvs.Count; ++i)
                    {
                        
                        // Entries are matched by IDEnvironment only, and an invalid reference
                        // entry protects nothing. Example: the card is in environments 3, 5 and 7
                        // and the template has a valid entry for 5. Then 3 and 7 are removed and 5
                        // is kept for the clone step that follows in
                        // AccessControl_SetTemplateToCard.
                        if (referenceCardEnvironments.FindIndex(ce => ce.IsValid && ce.IDEnvironment == cardEnvs[i].IDEnvironment) < 0)
                        {
                            // Instance GUIDs from failed removals are added to the caller's
                            // InstanceGUIDs list. This method does not send them; the callers up
                            // the chain send them.
                            AccessControl_RemoveAccess(Username, WorkStation, false, cardEnvs[i], Card, ref InstanceGUIDs, false, false, OnlyRemoveFromTransponders);
                        }
                    }
                }

                //Operation ended: notify BIGWinClient, if possible
                if (BIGServer != null)
                {
                    // The refresh is sent once, after the loop, and not once per environment. It
                    // carries the operator, the server's machine name and the card ID, and it is
                    // skipped when no server is given.
                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", Static.MakeMessage.MakeUpdateCustomerDataMessage(Username, BIGServer.MachineName, false, 0, false, 0, true, Card.ID,0), 0, "XML", out Timestamp, BIGServer3.Priority.prLow);
                }
            }
            return result;
        }

       
        /// <summary>
        /// Set specified template to specified card for future transpondering
        /// </summary>
        /// <param name="Username">Name of the operator</param>
        /// <returns>True if success, False if errors</returns>
        public bool AccessControl_SetTemplateToCardWithoutBIGSrv3(
            int IDCard, int IDTemplateCard,
            string Username, string WorkStation,
            out AccessControlException ACException, ref List<string> InstanceGUIDs)
        {
            // With a null server, every Refresh call in this file is skipped, because each one
            // sits behind a null check.
            BIGServer BIGServer = null;
            ACException = AccessControlException.NOERROR;
            BIGCardDB TemplateCard = null;
            BIGCardDB Card = null;
            // Both cards must load, otherwise DATABASE_ERROR is returned. The loaded objects are
            // not passed on: the ID-based overload loads both cards again.
            if (GetCardByIDCard(IDTemplateCard, out TemplateCard) && GetCardByIDCard(IDCard, out Card))
            {
                return AccessControl_SetTemplateToCard(ref BIGServer,
                    Username, WorkStation, IDTemplateCard, IDCard, out ACException, ref InstanceGUIDs);
            }
            else
            {
                ACException = AccessControlException.DATABASE_ERROR;
                return false;
            }
        }

        /// <summary>
        /// Set specified template to specified card for future transpondering
        /// </summary>
        /// <param name="Username">Name of the operator</param>
        /// <returns>True if success, False if errors</returns>
        public bool AccessControl_SetTemplateToCard(
            ref BIGServer BIGServer,
            string Username, string WorkStation,
            int IDTemplateCard, int IDCard,
            out AccessControlException ACException, ref List<string> InstanceGUIDs)
        {
            BIGCardDB TemplateCard = null;
            BIGCardDB Card = null;
            ACException = AccessControlException.NOERROR;
            // The chain short-circuits. If either lookup fails, false is returned and ACException
            // stays NOERROR, unlike the WithoutBIGSrv3 variant, which reports DATABASE_ERROR in
            // that case.
            return (GetCardByIDCard(IDTemplateCard, out TemplateCard)  //get the template card
                 && GetCardByIDCard(IDCard, out Card)                  //get the card to configure
                 && AccessControl_SetTemplateToCard(ref BIGServer, Username, WorkStation, ref TemplateCard, ref Card, out ACException, ref InstanceGUIDs));
        }

        /// <summary>
        /// Set specified template to specified card for future transpondering
        /// </summary>
        /// <param name="Username">Name of the operator</param>
        /// <returns>True if success, False if errors</returns>
        public bool AccessControl_SetTemplateToCard(
            ref BIGServer BIGServer,
            string Username, string WorkStation,
            int IDTemplateCard,
            ref BIGCardDB Card,
            out AccessControlException ACException, ref List<string> InstanceGUIDs)
        {
            BIGCardDB TemplateCard = null;
            ACException = AccessControlException.NOERROR;

            // Only the template is loaded here; Card comes from the caller. A failed lookup
            // returns false with ACException left at NOERROR.
            return (GetCardByIDCard(IDTemplateCard, out TemplateCard)  //get the template card
                 && AccessControl_SetTemplateToCard(ref BIGServer, Username, WorkStation, ref TemplateCard, ref Card, out ACException, ref InstanceGUIDs));
        }

        /// <summary>
        /// Set specified template to specified card for future transpondering
        /// </summary>
        /// <param name="Username">Name of the operator</param>
        /// <returns>True if success, False if errors</returns>
        public bool AccessControl_SetTemplateToCard(
            ref BIGServer BIGServer,
            string Username, string WorkStation,
            ref BIGCardDB TemplateCard,            
            ref BIGCardDB Card,
            out AccessControlException ACException, ref List<string> InstanceGUIDs)
        {
            // Wraps the core template step and then sends the instance GUIDs it collected. Result
            // starts as true and keeps the value returned by the core step.
            bool Result = true;

            ACException = AccessControlException.NOERROR;
            
            try
            {
                // The caller's list is replaced by a new one, so only GUIDs produced by this call
                // are sent below. Through ref, the caller sees this new list after return.
                InstanceGUIDs = new List<string>();

                ACException = AccessControlException.NOERROR;
                // UsingGroup is false here, so the core step also sets Card.IDTemplate to the
                // template's ID.
                Result = AccessControl_SetTemplateToCard(ref BIGServer, Username, WorkStation, ref TemplateCard, ref Card, ref InstanceGUIDs, out ACException, false);

                if (BIGServer != null && InstanceGUIDs != null)
                {
                    long Timestamp;
                    for (int k = 0; k < InstanceGUIDs.Count; ++k)
                    {
                        // The delay grows with the position in the list. The first GUID (k = 0)
                        // gets no delay, and the third (k = 2) gets twice DEFAULT_REFRESH_DELAY.
                        BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", InstanceGUIDs[k], k * DEFAULT_REFRESH_DELAY, "STRING", out Timestamp, BIGServer3.Priority.prLow);
                    }
                }

            }
            catch (Exception)
            {
                
            }
            // An exception thrown while sending refreshes is swallowed, and the method still
            // returns the result of the core step.
            return Result;
        }

        /// <summary>
        /// Core template step, in a fixed order. First the fields are transferred and saved. Only
        /// if that succeeds are the card's non-shared accesses removed and the template's accesses
        /// cloned. The removal must come first so that the clone works from the card's already
        /// reduced environments.
        /// </summary>
        public bool AccessControl_SetTemplateToCard(
            ref BIGServer BIGServer,
            string Username, string WorkStation,
            ref BIGCardDB TemplateCard,            
            ref BIGCardDB Card,
            ref List<string> InstanceGUIDs,
            out AccessControlException ACException, 
            bool UsingGroup = false)
        {                        
            bool result = true;
            ACException = AccessControlException.NOERROR;
            try
            {
                // TemplateCard is passed as the reference card, so environments the template also
                // holds are kept. The return values of the removal and of CloneAccessBetweenCard
                // are not checked, so result stays true once the transfer succeeds.
                if (AccessControl_TransferParameterBetweenTwoCards(Username, ref TemplateCard, ref Card, out ACException, UsingGroup))
                {
                    //Delete card's instance if it exists                    
                    AccessControl_RemoveAccessesToCard(ref BIGServer, Username, WorkStation, ref Card, ref InstanceGUIDs, false, TemplateCard);
                    //Transfer interfaceID to Card and open the environments
                    CloneAccessBetweenCard(TemplateCard, Card, Username, ref BIGServer, ref InstanceGUIDs, true);
                }
                else
                {
                    // Any failed transfer is reported as NOT_COMPATIBLE_CARD. This replaces
                    // whatever code the transfer itself set, including DATABASE_ERROR from an
                    // exception inside it.
                    ACException = AccessControlException.NOT_COMPATIBLE_CARD;
                    result = false;
                }

            }
            catch (Exception ex)
            {
                result = false;
                ACException = AccessControlException.DATABASE_ERROR;
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "AccessControl_SetTemplateToCard, exception: ", ex.Message);
                }
                
            }

            return result;
        }
        /// <summary>
        /// Set source fields to destination card
        /// </summary>
        /// <param name="Username">Name of the operator</param>
        /// <param name="TemplateCard">card used as template</param>
        /// <param name="Card">Card to set</param>
        /// <param name="ACException">exception returned in case of failure</param>
        /// <returns>True if success, False if errors</returns>
        public bool AccessControl_TransferParameterBetweenTwoCards(
            string Username,             
            ref BIGCardDB TemplateCard,            
            ref BIGCardDB Card,
            out AccessControlException ACException,
            bool UsingGroup = false)
        {
            // Copies the template's validity, pricing and group fields onto Card and saves it.
            // First, where allowed, Card adopts the template's manufacturer system, and the
            // written/not-written state is adjusted to match. Returns the result of SaveChanges,
            // or false on incompatibility or an exception.
            bool result = false;
            ACException = AccessControlException.NOERROR;

            try
            {
               
                #region section to handle update of state card

                if (Card.ManufacturerSystem != TemplateCard.ManufacturerSystem)
                {
                    // Card adopts the template's system only if it has no system yet or has not
                    // been written, or if its system is listed in
                    // AccessManufacturerSystemStateWritten, it is in a written state and
                    // BusWritten is false. In any other case the card keeps its own system and the
                    // compatibility check below decides.
                    if (Card.ManufacturerSystem == ManufacturerSystem.UNSET || Card.State == CardState.INSERTED_NOT_WRITTEN || Card.State == CardState.NOT_INSERTED_NOT_WRITTEN ||
                       (AccessControl.AccessManufacturerSystemStateWritten.Contains(Card.ManufacturerSystem) && (Card.State == CardState.INSERTED_WRITTEN || Card.State == CardState.NOT_INSERTED_WRITTEN) && !Card.BusWritten))
                    {
                        
                        Card.ManufacturerSystem = TemplateCard.ManufacturerSystem;
                        Card.CardType = TemplateCard.CardType;
                        // A fresh number is drawn for the new system and type, and the old number
                        // is discarded.
                        Card.CardNumber = GetNewCardNumber(Card.ManufacturerSystem, Card.CardType);
                        // The state is moved to fit the new system while its inserted/not-inserted
                        // part is kept. Example: INSERTED_NOT_WRITTEN becomes INSERTED_WRITTEN for
                        // a listed system, and NOT_INSERTED_WRITTEN becomes
                        // NOT_INSERTED_NOT_WRITTEN for an unlisted one.
                        if (AccessControl.AccessManufacturerSystemStateWritten.Contains(Card.ManufacturerSystem))
                        {
                            if (Card.State == CardState.INSERTED_NOT_WRITTEN)
                                Card.State = CardState.INSERTED_WRITTEN;
                            else if (Card.State == CardState.NOT_INSERTED_NOT_WRITTEN)
                                Card.State = CardState.NOT_INSERTED_WRITTEN;
                        }
                        else
                        {
                            if (Card.State == CardState.INSERTED_WRITTEN)
                                Card.State = CardState.INSERTED_NOT_WRITTEN;
                            else if (Card.State == CardState.NOT_INSERTED_WRITTEN)
                                Card.State = CardState.NOT_INSERTED_NOT_WRITTEN;
                        }
                    }
                }
                #endregion

                // This check runs after the adoption step, so a card that just took the template's
                // system passes it. A card that could not adopt and is incompatible is neither
                // changed nor saved.
                if (AccessControl.ManufacturerSystemsCompatible(Card.ManufacturerSystem, TemplateCard.ManufacturerSystem))
                {
                
                    // On the group path IDTemplate is left as it is. The card therefore does not
                    // become linked to this card by ID_TEMPLATE, which is the column
                    // AccessControl_ApplyTemplateToCards queries.
                    if (!UsingGroup) { 
                        Card.IDTemplate = TemplateCard.ID;
                    }

                    #region state transition hack
                    // This comparison must run before the copy below, because it compares the
                    // card's old values. Once the copy is done the fields are equal and a needed
                    // rewrite could no longer be detected.
                    if (Card.ManufacturerSystem == ManufacturerSystem.MANUFACTURER_SYSTEM_BIG
                        || Card.ManufacturerSystem == ManufacturerSystem.MANUFACTURER_SYSTEM_BIG_WRITABLE
                        || Card.ManufacturerSystem == ManufacturerSystem.MANUFACTURER_SYSTEM_BIG_READ_CARDNUMBER)
                    {
                        //if there is some significant change in card 
                        if (Card.ExpirationDate != TemplateCard.ExpirationDate ||
                            Card.IDMACPlantCode != TemplateCard.IDMACPlantCode ||
                            Card.IDMACGroup != TemplateCard.IDMACGroup ||
                            Card.POSKind != TemplateCard.POSKind ||
                            Card.PriceProfileIndex != TemplateCard.PriceProfileIndex ||
                            Card.ValidFromDate != TemplateCard.ValidFromDate)
                        {
                            // Only written cards are moved back, and the inserted part of the
                            // state is kept. Example: INSERTED_WRITTEN becomes
                            // INSERTED_NOT_WRITTEN, and NOT_INSERTED_WRITTEN becomes
                            // NOT_INSERTED_NOT_WRITTEN.
                            if (Card.State == CardState.INSERTED_WRITTEN || Card.State == CardState.NOT_INSERTED_WRITTEN)
                            {
                                //card need rewrite!!!                    
                                //the interface need to transponde bacause card is written
                                this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "SetTemplateToCard: Card:" + Card.CardNumber.ToString() + " need rewrite!");
                                if (Card.State == CardState.INSERTED_WRITTEN)
                                {
                                    Card.State = CardState.INSERTED_NOT_WRITTEN;
                                }
                                else
                                    Card.State = CardState.NOT_INSERTED_NOT_WRITTEN;
                            }


                        }



                    }
                    #endregion




                    // Seven fields are copied. CardAutoCheckIn is copied too, but it is not among
                    // the fields compared above, so a change in it alone never sends a written
                    // card back to not-written.
                    Card.ExpirationDate = TemplateCard.ExpirationDate;
                    Card.IDMACGroup = TemplateCard.IDMACGroup;
                    Card.IDMACPlantCode = TemplateCard.IDMACPlantCode;
                    Card.POSKind = TemplateCard.POSKind;
                    Card.PriceProfileIndex = TemplateCard.PriceProfileIndex;
                    Card.ValidFromDate = TemplateCard.ValidFromDate;
                    Card.CardAutoCheckIn = TemplateCard.CardAutoCheckIn;

                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_TransferParameterBetweenTwoCards: Card:" + Card.CardNumber.ToString() + " | ExpirationDate = " + Card.ExpirationDate.ToString() + " | CardType=" + Card.CardType.ToString());

                    // If SaveChanges returns false, the method returns false while ACException
                    // stays NOERROR.
                    result = Card.SaveChanges(Username);                    
                }
                else
                {
                    ACException = AccessControlException.NOT_COMPATIBLE_CARD;
                    result = false;
                }
            }
            catch (Exception ex)
            {
                result = false;
                ACException = AccessControlException.DATABASE_ERROR;
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "AccessControl_TransferParameterBetweenTwoCards, exception: ", ex.Message);
                }
            }
            return result;
        }

        /// <summary>
        /// Set specified template to all cards referenced
        /// </summary>
        /// <param name="Username">Name of the operator</param>
        /// <returns>True if success, False if errors</returns>
        public bool AccessControl_ApplyTemplateToCardsWithoutBIGSrv3(
            int IDTemplateCard,
            string Username, string WorkStation,
            out AccessControlException ACException, ref List<string> InstanceGUIDs)
        {
            // Passes a null server, so no refreshes are sent on this path.
            BIGServer BIGServer = null;
            ACException = AccessControlException.NOERROR;
            return AccessControl_ApplyTemplateToCards(ref BIGServer, Username, WorkStation, IDTemplateCard, out ACException, ref InstanceGUIDs);
        }
        

        /// <summary>
        /// Set specified template to all cards referenced
        /// </summary>
        /// <param name="Username">Name of the operator</param>
        /// <returns>True if success, False if errors</returns>
        public bool AccessControl_ApplyTemplateToCards(
            ref BIGServer BIGServer,
            string Username, string WorkStation,
            int IDTemplateCard,
            out AccessControlException ACException, ref List<string> InstangeGUIDs)
        {
            BIGCardDB DBObj = null;
            ACException = AccessControlException.NOERROR;

            // A failed lookup of the template card is reported as DATABASE_ERROR.
            if (GetCardByIDCard(IDTemplateCard, out DBObj))
            {
                // The loaded card's own IDTemplate must be greater than zero; otherwise
                // NOT_TEMPLATE_CARD is returned and no card is touched.
                if (DBObj.IDTemplate > 0)   //Cards must refer to a template
                {
                    long Timestamp;
                    Boolean Result =  AccessControl_ApplyTemplateToCards(ref BIGServer, Username, WorkStation, ref DBObj, out ACException, ref InstangeGUIDs);
                    // When a server is given, the innermost overload sends the GUIDs and sets the
                    // list to null through ref. This loop then sees null and sends nothing again.
                    // With no server, nothing is sent anywhere, and the fact is only logged.
                    if (BIGServer != null)
                    {
                        for (int k = 0; InstangeGUIDs != null && k < InstangeGUIDs.Count; ++k)
                        {
                            BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", InstangeGUIDs[k], k * BIGQuery.DEFAULT_REFRESH_DELAY, "STRING", out Timestamp, BIGServer3.Priority.prLow);
                        }
                    }
                    else
                    {
                        _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "<<<<<<<<<<<<<<<<<<<<< AccessControl_ApplyTemplateToCards - BIGSERVER3 REFERENCE IS NULL ->  FIND OTHER WAY TO PROPAGATE RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED RESERVED");
                    }
                    return Result;
                }
                else
                {
                    ACException = AccessControlException.NOT_TEMPLATE_CARD;
                    return false;
                }
            }
            else
            {
                ACException = AccessControlException.DATABASE_ERROR;
                return false;
            }
        }

       

        /// <summary>
        /// Set specified template to all cards referenced
        /// </summary>
        /// <param name="Username">Name of the operator</param>
        /// <returns>True if success, False if errors</returns>
        public bool AccessControl_ApplyTemplateToCards(
            ref BIGServer BIGServer,
            string Username, string WorkStation,
            ref BIGCardDB TemplateCard,
            out AccessControlException ACException, ref List<string> InstanceGUIDs)
        {
            long Timestamp;
            // The null check in the loop below matters: when a server is given, the call above
            // sets the shared list to null after sending, so the loop runs zero times.
            Boolean Result = AccessControl_ApplyTemplateToCards(ref BIGServer, Username, WorkStation, ref TemplateCard, ref InstanceGUIDs, out ACException);
            if (BIGServer != null)
            {
                for (int k = 0; InstanceGUIDs != null && k < InstanceGUIDs.Count; ++k)
                {
                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", InstanceGUIDs[k], k * BIGQuery.DEFAULT_REFRESH_DELAY, "STRING", out Timestamp, BIGServer3.Priority.prLow);
                }
            }
            return Result;
        }

        /// <summary>
        /// Finds every card whose ID_TEMPLATE is the template's ID and applies the template to each
        /// one in turn. The collected GUIDs are then sent once for the whole batch.
        /// </summary>
        public bool AccessControl_ApplyTemplateToCards(
           ref BIGServer bigServer,
           string username, string workStation,
           ref BIGCardDB templateCard,
           ref List<string> instanceGUIDs, out AccessControlException ACException)
        {
            bool Result = false;
            ACException = AccessControlException.NOERROR;

            try
            {
                List<BIGCardDB> cards;
                // Example: a template with ID 42 gives the clause "ID_TEMPLATE=42".
                string wc = "ID_TEMPLATE=" + templateCard.ID.ToString();
                if (this.GetCardsByWhereClause(wc, out cards))
                {
                    for (int i = 0; i < cards.Count; ++i)
                    {
                        BIGCardDB card = cards[i];
                        // The result of each card is ignored. ACException is overwritten on every
                        // pass, so it holds only the last card's outcome, and a failure on one
                        // card does not stop the loop.
                        this.AccessControl_SetTemplateToCard(ref bigServer, username, workStation, ref templateCard, ref card, ref instanceGUIDs, out ACException, false);
                    }

                    if (bigServer != null)
                    {
                        long Timestamp;
                        for (int k = 0; k < instanceGUIDs.Count; ++k)
                        {
                            bigServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", instanceGUIDs[k], k * BIGQuery.DEFAULT_REFRESH_DELAY, "STRING", out Timestamp, BIGServer3.Priority.prLow);
                        }
                        cards.Clear();
                        instanceGUIDs.Clear();
                        // Setting the list to null through ref reaches the callers' variables, so
                        // their send loops are skipped. Without a server the list keeps its GUIDs,
                        // and the callers' loops are skipped by their own server checks.
                        instanceGUIDs = null;
                    }

                    // Result is true whenever the card query succeeds, whatever happened to the
                    // individual cards.
                    Result = true;
                }
                else
                {
                    ACException = AccessControlException.DATABASE_ERROR;
                    Result = false;
                }
            }
            catch (Exception ex) 
            {
                ACException = AccessControlException.DATABASE_ERROR;
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "AccessControl_ApplyTemplateToCards, exception: ", ex.Message);
                }
                Result = false;
            }

            return Result;
        }

        

        /// <summary>
        /// Set group to its cards
        /// </summary>
        /// <param name="Username">Name of the operator</param>
        /// <returns>True if success, False if errors</returns>
        public bool AccessControl_ApplyGroupToCards(
            ref BIGServer BIGServer,
            string Username, string WorkStation,
            ref BIGCustomerStaffDB Group, out int NCreatedCards, out int NUpdatedCards)
        {
            // Result starts as true, so if the group's cards cannot be loaded the method returns
            // true with both counts at zero. Only an exception sets it to false.
            Boolean Result = true;
            System.Exception ex = null;
            AccessControlException ACException = AccessControlException.NOERROR;
            List<string> InstanceGUIDs = new List<string>();
            NCreatedCards = 0;
            NUpdatedCards = 0;
            try
            {
                long Timestamp;
                // Records which card kinds have already been handled. Only the first card of each
                // kind among the group's own cards is used as the template for that kind; later
                // cards of the same kind are skipped.
                List<CardKind> KindDone = new List<CardKind>();
                //Get The cards of the VC2
                List<BIGCardDB> Cards;

                // These are the cards owned by the group record itself, found by the group's ID.
                // They serve as templates for the members' cards.
                if (this.GetCardsByIDCustomerStaff(Group.ID, out Cards))
                {
                    
                    foreach (BIGCardDB Card in Cards)
                    {
                        //start settinmg of expiratio data to all cards that refers to vc2 card of that group
                        if (!KindDone.Contains(Card.CardKind))
                        {

                            if (_bigLogger != null)
                                _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_ApplyGroupToCards: assigning group card with id " + Card.ID.ToString() + " to other cards of kind " + Card.CardKind.ToString());

                            KindDone.Add(Card.CardKind);
                            // Takes a snapshot of the created count, so the subtraction further
                            // down removes only what this card kind added.
                            int CreatedBefore = NCreatedCards;
                            // Holds the IDs of cards made in this pass, so the update loop does
                            // not count them as created a second time.
                            List<int> NewCardIDs = new List<int>();
                            if (Card.CardKind == CardKind.VC2)  //Check if card is a VC2
                            {
                                //Check if there are missing groups' people (if some members of the group don't have a card)
                                List<BIGCustomerStaffDB> CS;
                                // Members are the staff rows whose ID_GROUP equals the template
                                // card's IDCustomer. If the query fails, no cards are created, but
                                // the update below still runs.
                                if (
                                    this.GetCustomerStaffByWhereClause(
                                        "CUSTOMERS_STAFF.ID_GROUP = " + Card.IDCustomer.ToString(), out CS, out ex, false))
                                {
                                    //Assegna a tutti la vc2 (crea una card)                                    
                                    foreach (var CSItr in CS)
                                    {
                                        List<BIGCardDB> Cds;

                                        if (this.GetCardsByIDCustomerStaff(CSItr.ID, out Cds))
                                        {
                                            // A member who already holds a valid MEMBER_CARD is
                                            // skipped. An invalid card, or a card of another kind,
                                            // does not count.
                                            if (Cds.FindIndex(c => c.CardKind == CardKind.MEMBER_CARD && c.IsValid) >= 0)
                                                continue;
                                        }

                                        BIGCardDB NewCard;
                                        // Each new card is a MEMBER_CARD for this member, with no
                                        // reservation.
                                        this.AccessControl_CreateNewCard(ref BIGServer,
                                                    Username, WorkStation, CSItr, null, out NewCard, out ACException, global::BIG.Static.Enum.CardKind.MEMBER_CARD);   //Create Card - not written so that interface will generate a new number for it

                                        // The new card takes the VC2 card's type, so a new number
                                        // is drawn for that type and the card is saved again
                                        // before its ID is recorded.
                                        NewCard.CardType = Card.CardType;
                                        NewCard.CardNumber = this.GetNewCardNumber(NewCard.ManufacturerSystem, NewCard.CardType);
                                        NewCard.SaveChanges(Username);
                                        NewCardIDs.Add(NewCard.ID);

                                        if (_bigLogger != null)
                                            _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_ApplyGroupToCards CREATED CARD FOR CUSTOMER " + CSItr.Surname + " " + CSItr.Name + " WITH CARD NUMBER " + NewCard.CardNumber.ToString());

                                        NCreatedCards++;
                                            
                                    }
                                }
                            }

                            // For a VC2 template the update targets the members' MEMBER_CARDs,
                            // including any just created. For any other kind, it targets the
                            // members' cards of that same kind.
                            CardKind CK = Card.CardKind;
                            if (CK == CardKind.VC2)     //VC2 already done. Needed to search the other groups' members, and this is automatic
                                CK = CardKind.MEMBER_CARD;
                            string sql;
                            // Example: IDCustomer 7 and kind MEMBER_CARD select valid member cards
                            // of the staff in group 7, with the kind written as its integer value.
                            sql = "ID_CUSTOMER IN (SELECT ID FROM CUSTOMERS_STAFF WHERE ID_GROUP =" + Card.IDCustomer.ToString() + ") AND VALID = 1 AND CARD_KIND = "+((int)CK).ToString();
                            
                            if (_bigLogger != null)
                                _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_ApplyGroupToCards load cards to update where  " + sql);
                            
                            List<BIGCardDB> CDs;
                            if (GetCardsByWhereClause(sql, out CDs))
                            {
                                for (int i = 0; i < CDs.Count; ++i)
                                {
                                    BIGCardDB CD = CDs[i];
                                    if (_bigLogger != null)
                                        _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_ApplyGroupToCards SET TEMPLATE TO CARD " + CD.CardNumber.ToString() + " (ID: " + CD.ID.ToString() + ", Kind: " + CD.CardKind.ToString()+")");                                    
                                    // Takes a snapshot of the state before the transfer, so the
                                    // check after the call can tell whether the card was moved to
                                    // another state.
                                    CardState Cs = CD.State;
                                    // A foreach iteration variable cannot be passed by ref, so the
                                    // template card is first copied into a local.
                                    BIGCardDB Tpl = Card;
                                    // UsingGroup is true, so each member card keeps its own
                                    // IDTemplate while it takes the group card's fields and
                                    // accesses.
                                    AccessControl_SetTemplateToCard(ref BIGServer,
                                        Username, WorkStation, ref Tpl, ref CD, ref InstanceGUIDs, out ACException, true); 

                                    // A state change means the card was sent back to a not-written
                                    // state by the template transfer, so it is counted as created;
                                    // every card here is also counted as updated, and cards made
                                    // above are already counted as created. The subtraction
                                    // further down is built on this split.
                                    NUpdatedCards++;
                                    if (CD.State != Cs && !NewCardIDs.Contains(CD.ID))
                                        NCreatedCards++;
                                }


                                //Operation ended: notify BIGWinClient, if possible
                                if (InstanceGUIDs != null)
                                {
                                    for (int k = 0; k < InstanceGUIDs.Count; ++k)
                                    {
                                        BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", InstanceGUIDs[k], k * BIGQuery.DEFAULT_REFRESH_DELAY, "STRING", out Timestamp, BIGServer3.Priority.prLow);
                                    }
                                    // The list is emptied after it is sent, so later card
                                    // kinds in the same call send only their own failed-operation
                                    // notices.
                                    InstanceGUIDs.Clear();
                                }


                                CDs.Clear();
                            }
                            // Set to null even when the query failed; the next card kind declares
                            // its own list.
                            CDs = null;


                            Result = true;

                            // NCreatedCards also counts cards whose state changed in the update
                            // loop, and those cards were counted into NUpdatedCards as well. Only
                            // the cards created for this card kind are taken off the updated count.
                            NUpdatedCards = NUpdatedCards - (NCreatedCards - CreatedBefore);

                            if (_bigLogger != null)
                                _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_ApplyGroupToCards CREATED " + NCreatedCards.ToString() + " CARDS, UPDATED " + NUpdatedCards.ToString() + " CARDS");
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // The counts keep whatever values they had reached when the exception was thrown.
                Result = false;
                if (this._bigLogger != null)
                {
                    this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "AccessControl_ApplyGroupToCards, exception: ", exception.Message);
                }

            }
            return Result;
        }

        public bool AccessControl_CreateNewCardWithoutBIGSrv3(
            int IDOwner, int IDReservation,
            string Username, string WorkStation,
            Static.Enum.CardKind CardKind,
            out BIGCardDB NewCard, out AccessControlException ACException)
        {
            // No server is passed on, so no refreshes are sent from this path.
            BIGServer BIGServer = null;
            BIGCustomerStaffDB Owner = null;
            System.Exception ex = null;
            ACException = AccessControlException.NOERROR;
            Boolean Result = false;
            NewCard = null;
            // The owner is looked up first. If IDOwner is positive but no such customer is found,
            // the method goes on to the reservation path below instead of failing.
            if (IDOwner > 0 && GetCustomerStaffByID(IDOwner, out Owner, out ex, false))
            {
                SelraLio Reservation = null;
                // If the reservation lookup fails, Reservation stays null and the card is created
                // without one.
                if (IDReservation > 0)
                    GetReservationByID(IDReservation, out Reservation);

                Result = AccessControl_CreateNewCard(ref BIGServer, Username, WorkStation, Owner, Reservation, out NewCard, out ACException, CardKind);
                return Result;
            }

            // Reservation path: the owner becomes the customer named on the reservation. An
            // unknown reservation gives INVALID_CARDNUMBER, and an unknown customer gives
            // INVALID_REQUEST, each with false returned.
            if (IDReservation > 0)
            {

                SelraLio dbr = null;
                if (GetReservationByID(IDReservation, out dbr))
                {

                    if (GetCustomerStaffByID(dbr.IDCustomer, out Owner, out ex, false))

                        Result = AccessControl_CreateNewCard(ref BIGServer, Username, WorkStation, Owner, dbr, out NewCard, out ACException, CardKind);
                    else
                        ACException = AccessControlException.INVALID_REQUEST;
                }
                else
                {
                    ACException = AccessControlException.INVALID_CARDNUMBER;
                }

                return Result;
            }
            // Reached only when neither a usable owner nor a positive reservation ID was given.
            ACException = AccessControlException.INVALID_REQUEST;
            return false;
        }

        public bool AccessControl_CreateNewCard(
          ref BIGServer BIGServer,
          string Username, string WorkStation,
          int IDOwner, int IDReservation,
          out BIGCardDB NewCard)
        {
            // An owner is required: a non-positive ID or a failed lookup returns false with
            // NewCard set to null. The card is created as a MEMBER_CARD, through the overload's
            // default kind.
            BIGCustomerStaffDB Owner = null;
            System.Exception ex = null;
            if (IDOwner > 0 && GetCustomerStaffByID(IDOwner, out Owner, out ex, false))
            {
                SelraLio Reservation = null;
                if (IDReservation > 0)
                    GetReservationByID(IDReservation, out Reservation);

                return AccessControl_CreateNewCard(ref BIGServer, Username, WorkStation, Owner, Reservation, out NewCard);
            }
            else
            {
                NewCard = null;
                return false;
            }
        }

        /// <summary>
        /// Create new card
        /// </summary>
        /// <param name="Username">Name of the operator</param>
        /// <param name="WorkStation">Name of the workstation</param>
        /// <param name="IDCustomerStaff">Customer who will own the card</param>
        /// <param name="NewCard">Returns the created card</param>
        /// <returns>True if success, False if errors</returns>
        public bool AccessControl_CreateNewCard(
            string Username, string WorkStation,
            int IDCustomerStaff, int IDReservation,
            out BIGCardDB NewCard, out AccessControlException ACException,
            global::BIG.Static.Enum.CardKind CardKind = global::BIG.Static.Enum.CardKind.MEMBER_CARD)
        {
            // Passes a null server. It also uses the three-argument customer lookup, and returns
            // false with ACException still NOERROR when the customer is not found.
            ACException = AccessControlException.NOERROR;
            BIGServer BIGServer = null;
            BIGCustomerStaffDB Owner = null;
            SelraLio dbr = null;
            NewCard = null;

            if (this.GetCustomerStaffByID(IDCustomerStaff, out Owner, false))
            {
                // A reservation is loaded only for a positive ID. A failed lookup leaves dbr null
                // and the card is created without one.
                if (IDReservation > 0)
                    GetReservationByID(IDReservation, out dbr);

                return AccessControl_CreateNewCard(ref BIGServer, Username, WorkStation, Owner, dbr, out NewCard, out ACException, CardKind);
            }
            else   //If the specified customer doesn't exists a card CAN'T be created
                return false;
        }
        public bool AccessControl_CreateNewCard(
            ref BIGServer BIGServer,
            string Username, string WorkStation,
            BIGCustomerStaffDB Owner, SelraLio Reservation,
            out BIGCardDB NewCard,
            global::BIG.Static.Enum.CardKind CardKind = global::BIG.Static.Enum.CardKind.MEMBER_CARD)
        {

            // The exception code from the called overload is received here and dropped; callers
            // see only the boolean result.
            AccessControlException ACException;
            return AccessControl_CreateNewCard(ref BIGServer, Username, WorkStation, Owner, Reservation, out NewCard, out ACException, CardKind);
        }
        #endregion
    }
}
