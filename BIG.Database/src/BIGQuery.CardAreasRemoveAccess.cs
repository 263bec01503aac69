/*
 * Keeps a card's access state in step with the database and the door devices. It records a card's
 * validity per area as NO, PARTIAL or YES, and adds or removes the card's access to environments.
 * AddCardToCardArea and RemoveCardFromCardArea each load or create the CARD_AREA record for one
 * card and area. Each adjusts that record from the area's environments, replaces the result with
 * one derived from the child areas when the area has children, and then recurses through
 * ParentArea so that every ancestor is recomputed after its child. AccessControl_RemoveAccess
 * marks the card-environment row, recomputes every area holding that environment, and hands a
 * shared InstanceGUIDs list by reference to the transponder calls. The room, environment and card
 * entry points gather rows, call these per-item methods, and, when a BIGServer is at hand, send
 * one staggered Refresh per collected GUID.
 */
using BIG.Database.Classes;
using BIG.Static;
using BIGServer3;
using System;
using System.Collections.Generic;
using CardAreaValidKind = BIG.Static.Enum.CardAreaValidKind;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        //--------------------
        //**    FUNCTIONS   **
        //--------------------
        #region Public

        public bool AddCardToCardArea(BIGCardDB cardToAdd, BIGAreaDB areaToAdd, string Username)
        {
            // The result is true unless an exception is caught. A missing record, a failed
            // environment lookup or a missing parent area still returns true, and the result of
            // the recursive call for the parent is not checked.
            bool result = true;

            try
            {
                BIGCardAreaDB currentCardArea = null;
                List<BIGCardAreaDB> foundAreaCards;

                // When no row matches this card and area, a new in-memory record is built at NO so
                // that the NO branch below computes its first state and its first save. When rows
                // are found, only the first one is used.
                if (!GetCardAreaByWhereClause("ID_CARD = " + cardToAdd.ID + " AND ID_AREA = " + areaToAdd.ID, out foundAreaCards))
                {
                    currentCardArea = new BIGCardAreaDB(ref _bigLogger, _connectionString, true);
                    currentCardArea.IDCard = cardToAdd.ID;
                    currentCardArea.IDArea = areaToAdd.ID;
                    currentCardArea.IsValid = CardAreaValidKind.NO;
                }
                else
                {
                    currentCardArea = foundAreaCards[0];
                }

                //Verifico lo stato delle area in base allo stato delle risorse
                switch (currentCardArea.IsValid)
                {
                    // From NO, the state is set from the area's environment count alone. For
                    // example, an area with 3 environments becomes PARTIAL and an area with 1
                    // becomes YES. A count of 0 from a successful lookup also lands in the YES
                    // branch. A failed lookup keeps NO but still saves, which stores a newly built
                    // record. There is no YES case, so a record already at YES is left as it is
                    // here.
                    case CardAreaValidKind.NO:
                        List<BIGEnvironmentDB> foundEnvironments;

                        if (GetEnvironmentsByIDArea(areaToAdd.ID, out foundEnvironments))
                        {
                            if (foundEnvironments.Count > 1)
                            {
                                currentCardArea.IsValid = CardAreaValidKind.PARTIAL;
                                currentCardArea.SaveChanges(Username);
                            }
                            else
                            {
                                currentCardArea.IsValid = CardAreaValidKind.YES;
                                currentCardArea.SaveChanges(Username);
                            }
                        }
                        else
                        {
                            currentCardArea.IsValid = CardAreaValidKind.NO;
                            currentCardArea.SaveChanges(Username);
                        }

                        break;

                    // From PARTIAL, the scalar is the area's environment count minus this card's
                    // valid CARD_ENVIRONMENT rows in those environments. For example, 3
                    // environments with 3 valid rows gives 0 and YES, while 3 with 2 gives 1 and
                    // the state stays PARTIAL. The LEFT JOIN on 1 = 1 merges the two single-row
                    // counts into one row. Each valid row is counted, so two rows for one
                    // environment count twice.
                    case CardAreaValidKind.PARTIAL:
                        if (ExecuteScalarRequest("select total.cTotal - valid.cTotal "
                                                //select count of card environment
                                                + "from  (select COUNT(ID_ENVIRONMENT) as cTotal "
                                                + "from ENVIRONMENT_AREA "
                                                + "where ENVIRONMENT_AREA.id_area = " + areaToAdd.ID + ") as total "
                                                //select count of card environment valid=1 and card and property in join
                                                + " LEFT join (select COUNT(ID_ENVIRONMENT) as cTotal "
                                                + "from CARD_ENVIRONMENT "
                                                + " where CARD_ENVIRONMENT.ID_ENVIRONMENT in (select ID_ENVIRONMENT "
                                                + "from ENVIRONMENT_AREA "
                                                + "where ENVIRONMENT_AREA.id_area = " + areaToAdd.ID + ") "
                                                + "and CARD_ENVIRONMENT.valid = 1 "
                                                + "and CARD_ENVIRONMENT.ID_CARD = " + cardToAdd.ID + " ) as valid on 1 = 1") == 0)
                        {
                            currentCardArea.IsValid = CardAreaValidKind.YES;
                            currentCardArea.SaveChanges(Username);
                        }
                        else
                        {
                            currentCardArea.IsValid = CardAreaValidKind.PARTIAL;
                            currentCardArea.SaveChanges(Username);
                        }
                        break;
                }

                //Verifico se le aree che contiene sono valide
                List<BIGAreaDB> foundChildAreas;

                // When the area has child areas, the state computed above is replaced by one taken
                // from the card's records in those children, and it is saved again. For an area
                // without children this block is skipped and the environment-based state stands.
                if (GetAreasByWhereClause("PARENT_AREA = " + areaToAdd.ID, out foundChildAreas))
                {
                    //Cerco la tessera sulle aree contenute in quella aggiunta
                    bool falsePresent = false;
                    bool partialPresent = false;
                    bool truePresent = false;

                    // Each child contributes to at most one of the three flags. The switch sets
                    // the flag for the child's record, and every branch continues the loop.
                    for (int i = 0; i < foundChildAreas.Count; i++)
                    {
                        List<BIGCardAreaDB> foundChildCardAreas;

                        // Only the first record found for the child is read. A record whose
                        // IsValid matches none of the three cases goes to default and sets no
                        // flag.
                        if (GetCardAreaByWhereClause("ID_CARD = " + cardToAdd.ID + " AND ID_AREA = " + foundChildAreas[i].ID, out foundChildCardAreas))
                        {
                            switch (foundChildCardAreas[0].IsValid)
                            {
                                case CardAreaValidKind.NO:
                                    falsePresent = true;
                                    continue;

                                case CardAreaValidKind.YES:
                                    truePresent = true;
                                    continue;

                                case CardAreaValidKind.PARTIAL:
                                    partialPresent = true;
                                    continue;

                                default:
                                    continue;
                            }
                        }

                        // This line is reached only when the child has no record for this card,
                        // because every switch branch continues the loop. A missing child record
                        // therefore counts the same as a NO.
                        falsePresent = true;
                    }

                    //Se c'è T || F || P allora l'area deve essere P
                    //Se c'è F allora l'area deve essere F
                    //Se c'è T allora l'area deve essere T
                    if (truePresent && !partialPresent && !falsePresent)
                    {
                        currentCardArea.IsValid = CardAreaValidKind.YES;
                    }
                    else if (falsePresent && !partialPresent && !truePresent)
                    {
                        currentCardArea.IsValid = CardAreaValidKind.NO;
                    }
                    else
                    {
                        currentCardArea.IsValid = CardAreaValidKind.PARTIAL;
                    }

                    currentCardArea.SaveChanges(Username);
                }

                // A YES record takes a time slot and a calendar only when the source holds exactly
                // one distinct value, so mixed values leave the fields unchanged. The environment
                // queries run before the child-area queries, so a single value shared by the child
                // records overwrites the one taken from the environments.
                if (currentCardArea.IsValid == CardAreaValidKind.YES)
                {
                    bool getTimeSlotAndCalendar = false;
                    // This is the environment level: the card's CARD_ENVIRONMENT rows joined to
                    // the environments that belong to this area.
                    if (ExecuteScalarRequest("select count(distinct(id_timeslot)) from CARD_ENVIRONMENT inner join ENVIRONMENT_AREA on CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT_AREA.ID_ENVIRONMENT where ID_AREA = " + currentCardArea.IDArea + " and id_card = " + currentCardArea.IDCard) == 1)
                    {
                        currentCardArea.IDTimeSlot = ExecuteScalarRequest("select distinct(id_timeslot) from CARD_ENVIRONMENT inner join ENVIRONMENT_AREA on CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT_AREA.ID_ENVIRONMENT where ID_AREA = " + currentCardArea.IDArea + " and id_card = " + currentCardArea.IDCard);
                        getTimeSlotAndCalendar = true;
                    }

                    if (ExecuteScalarRequest("select count(distinct(ID_CALENDAR)) from CARD_ENVIRONMENT inner join ENVIRONMENT_AREA on CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT_AREA.ID_ENVIRONMENT where ID_AREA = " + currentCardArea.IDArea + " and id_card = " + currentCardArea.IDCard) == 1)
                    {
                        currentCardArea.IDCalendar = ExecuteScalarRequest("select distinct(ID_CALENDAR) from CARD_ENVIRONMENT inner join ENVIRONMENT_AREA on CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT_AREA.ID_ENVIRONMENT where ID_AREA = " + currentCardArea.IDArea + " and id_card = " + currentCardArea.IDCard);
                        getTimeSlotAndCalendar = true;
                    }

                    // This is the child level: CARD_AREA rows for this card on areas whose
                    // PARENT_AREA is this area.
                    if (ExecuteScalarRequest("select count(distinct(id_timeslot)) from CARD_AREA AS C1 inner join AREAS ON C1.ID_AREA = AREAS.ID where AREAS.PARENT_AREA = " + currentCardArea.IDArea + " and id_card = " + currentCardArea.IDCard) == 1)
                    {
                        currentCardArea.IDTimeSlot = ExecuteScalarRequest("select distinct(id_timeslot) from CARD_AREA AS C1 inner join AREAS ON C1.ID_AREA = AREAS.ID where AREAS.PARENT_AREA = " + currentCardArea.IDArea + " and id_card = " + currentCardArea.IDCard);
                        getTimeSlotAndCalendar = true;
                    }

                    if (ExecuteScalarRequest("select count(distinct(ID_CALENDAR)) from CARD_AREA AS C1 inner join AREAS ON C1.ID_AREA = AREAS.ID where AREAS.PARENT_AREA = " + currentCardArea.IDArea + " and id_card = " + currentCardArea.IDCard) == 1)
                    {
                        currentCardArea.IDCalendar = ExecuteScalarRequest("select distinct(ID_CALENDAR) from CARD_AREA AS C1 inner join AREAS ON C1.ID_AREA = AREAS.ID where AREAS.PARENT_AREA = " + currentCardArea.IDArea + " and id_card = " + currentCardArea.IDCard);
                        getTimeSlotAndCalendar = true;
                    }

                    // The record is saved only when at least one field was copied. Otherwise it
                    // keeps what the earlier steps saved.
                    if (getTimeSlotAndCalendar)
                    {
                        currentCardArea.SaveChanges(Username);
                    }
                }

                //Se l'area contiene un'area padre, adesso faccio la stessa operazione su quella
                BIGAreaDB foundParentArea;

                // Recursing to the parent carries the change up to the top area. The recursion
                // stops when GetAreaByID finds no area for ParentArea. The child's record is saved
                // before this call, so the parent's child scan reads the new state.
                if (GetAreaByID(areaToAdd.ParentArea, out foundParentArea))
                {
                    AddCardToCardArea(cardToAdd, foundParentArea, Username);
                }
            }
            catch (Exception c)
            {
                // The logger is optional, so every log call is guarded against a null _bigLogger.
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "AddCardToCardArea exception: " + c.Message);
                }

                result = false;
            }

            return result;
        }

        private bool RemoveCardFromCardArea(BIGCardDB cardToAdd, BIGAreaDB areaToAdd, string Username)
        {
            // This method mirrors AddCardToCardArea for the removal path and is called only from
            // AccessControl_RemoveAccess. It returns false only when an exception is caught, and
            // it ignores the result of its own recursion.
            bool result = true;
            try
            {
                // Every decision below is traced through the logger at LOG_ERROR level, including
                // normal steps.
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "RemoveCardFromCardArea IDCard = " + cardToAdd.ID + "| Area = " + areaToAdd.AreaDescription);
                }

                BIGCardAreaDB currentCardArea = null;
                List<BIGCardAreaDB> foundAreaCards;

                // A missing record is built at NO. Because the NO case below does nothing, a new
                // record is only saved if the child-area block further down runs.
                if (!GetCardAreaByWhereClause("ID_CARD = " + cardToAdd.ID + " AND ID_AREA = " + areaToAdd.ID, out foundAreaCards))
                {
                    if (_bigLogger != null)
                    {
                        _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "RemoveCardFromCardArea create new card area IDCard = " + cardToAdd.ID + "| IDArea = " + areaToAdd.ID);
                    }

                    currentCardArea = new BIGCardAreaDB(ref _bigLogger, _connectionString, true);
                    currentCardArea.IDCard = cardToAdd.ID;
                    currentCardArea.IDArea = areaToAdd.ID;
                    currentCardArea.IsValid = CardAreaValidKind.NO;
                }
                else
                {
                    currentCardArea = foundAreaCards[0];
                }

                //Verifico lo stato delle area in base allo stato delle risorse
                switch (currentCardArea.IsValid)
                {
                    // From NO there is nothing to lower, so the record is neither changed nor
                    // saved in this switch.
                    case CardAreaValidKind.NO:
                        if (_bigLogger != null)
                        {
                            _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "RemoveCardFromCardArea area " + areaToAdd.AreaDescription + " previous NO");
                        }

                        //Non è il caso di fare nulla
                        break;

                    case CardAreaValidKind.YES:
                        if (_bigLogger != null)
                        {
                            _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "RemoveCardFromCardArea area " + areaToAdd.AreaDescription + " previous YES");
                        }

                        List<BIGEnvironmentDB> foundEnvironments;
                        // From YES, an area with more than one environment drops to PARTIAL,
                        // because the card may still hold the others. An area with one or none, or
                        // a failed lookup, drops to NO. For example, a 3-environment area losing
                        // one access becomes PARTIAL. The card's remaining valid rows are not
                        // counted here; the PARTIAL case counts them on a later removal.
                        if (GetEnvironmentsByIDArea(areaToAdd.ID, out foundEnvironments) && foundEnvironments.Count > 1)
                        {
                            currentCardArea.IsValid = CardAreaValidKind.PARTIAL;
                            currentCardArea.SaveChanges(Username);

                            if (_bigLogger != null)
                            {
                                _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "RemoveCardFromCardArea area " + areaToAdd.AreaDescription + " has more child: PARTIAL");
                            }
                        }
                        else
                        {
                            currentCardArea.IsValid = CardAreaValidKind.NO;
                            if (_bigLogger != null)
                            {
                                _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "RemoveCardFromCardArea area " + areaToAdd.AreaDescription + " without child: NO");
                            }
                            currentCardArea.SaveChanges(Username);
                        }

                        break;

                    // The total subquery only supplies the single row that the LEFT JOIN on 1 = 1
                    // attaches the valid count to. Unlike the add path, only valid.cTotal is
                    // compared with 0.
                    case CardAreaValidKind.PARTIAL:
                        if (_bigLogger != null)
                        {
                            _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "RemoveCardFromCardArea area " + areaToAdd.AreaDescription + " previous PARTIAL");
                        }

                        // The scalar is the number of this card's valid (valid = 1) environment
                        // rows in the area. A result of 0 means no environment is valid, so the
                        // area becomes NO. For example, with 3 environments and no valid rows the
                        // result 0 gives NO, and 2 valid rows keep PARTIAL. Locked rows whose
                        // valid flag is still 1 are counted as valid here.
                        if (ExecuteScalarRequest("select valid.cTotal "
                                                //select count of card environment
                                                + "from  (select COUNT(ID_ENVIRONMENT) as cTotal  "
                                                + "from ENVIRONMENT_AREA  "
                                                + "where ID_AREA = " + areaToAdd.ID + ") as total"
                                                //select count of card environment valid=1 and card and property in join
                                                + "  LEFT join(select COUNT(*) as cTotal "
                                                + "from CARD_ENVIRONMENT "
                                                + " where CARD_ENVIRONMENT.ID_ENVIRONMENT in (select ID_ENVIRONMENT "
                                                + "from ENVIRONMENT_AREA "
                                                + "where ID_AREA = " + areaToAdd.ID + ") "
                                                + "and CARD_ENVIRONMENT.valid = 1 "
                                                + "and CARD_ENVIRONMENT.ID_CARD = " + cardToAdd.ID + " ) as valid on 1 = 1") == 0)
                        {
                            currentCardArea.IsValid = CardAreaValidKind.NO;
                            currentCardArea.SaveChanges(Username);

                            if (_bigLogger != null)
                            {
                                _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "RemoveCardFromCardArea area " + areaToAdd.AreaDescription + " validCardEnvironmentUnderArea = 0: NO");
                            }
                        }
                        else
                        {
                            currentCardArea.IsValid = CardAreaValidKind.PARTIAL;

                            if (_bigLogger != null)
                            {
                                _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "RemoveCardFromCardArea area " + areaToAdd.AreaDescription + " validCardEnvironmentUnderArea > 0: PARTIAL");
                            }

                            currentCardArea.SaveChanges(Username);
                        }

                        break;
                }

                //Verifico se le aree che contiene sono valide
                List<BIGAreaDB> foundAreas;

                // This is the same child override as in AddCardToCardArea, saved after the state
                // is chosen. It is where a newly built record first reaches the database when the
                // area has children.
                if (GetAreasByWhereClause("PARENT_AREA = " + areaToAdd.ID, out foundAreas))
                {
                    if (_bigLogger != null)
                    {
                        _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "RemoveCardFromCardArea GetAreasByWhereClause " + foundAreas.Count + " CHILDAREAS");
                    }

                    //Cerco la tessera sulle aree contenute in quella aggiunta
                    bool falsePresent = false;
                    bool partialPresent = false;
                    bool truePresent = false;

                    for (int i = 0; i < foundAreas.Count; i++)
                    {
                        List<BIGCardAreaDB> foundChildCardAreas;

                        if (GetCardAreaByWhereClause("ID_CARD = " + cardToAdd.ID + " AND ID_AREA = " + foundAreas[i].ID, out foundChildCardAreas))
                        {
                            switch (foundChildCardAreas[0].IsValid)
                            {
                                case CardAreaValidKind.NO:
                                    falsePresent = true;
                                    break;

                                case CardAreaValidKind.YES:
                                    truePresent = true;
                                    break;

                                case CardAreaValidKind.PARTIAL:
                                    partialPresent = true;
                                    break;
                            }
                            continue;
                        }

                        falsePresent = true;
                    }

                    //Se c'è T || F || P allora l'area deve essere P
                    //Se c'è F allora l'area deve essere F
                    //Se c'è T allora l'area deve essere T
                    if (truePresent && !partialPresent && !falsePresent)
                    {
                        currentCardArea.IsValid = CardAreaValidKind.YES;
                    }
                    else if (falsePresent && !partialPresent && !truePresent)
                    {
                        currentCardArea.IsValid = CardAreaValidKind.NO;
                    }
                    else
                    {
                        currentCardArea.IsValid = CardAreaValidKind.PARTIAL;
                    }

                    if (_bigLogger != null)
                    {
                        _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "RemoveCardFromCardArea CARDAREA FROM CHILD AREA " + currentCardArea.IsValid);
                    }

                    currentCardArea.SaveChanges(Username);
                }

                //Se l'area contiene un'area padre, adesso faccio la stessa operazione su quella
                BIGAreaDB foundParentArea;
                // The parent is recomputed after this record is saved, so the parent reads the
                // lowered state as one of its children. Recursion ends at an area whose ParentArea
                // resolves to nothing.
                if (GetAreaByID(areaToAdd.ParentArea, out foundParentArea))
                {
                    RemoveCardFromCardArea(cardToAdd, foundParentArea, Username);
                }
            }
            catch (Exception c)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "AddCardToCardArea exception: " + c.Message);
                }

                result = false;
            }

            return result;
        }

        public bool AccessControl_AddAccess(string Username, string WorkStation, bool Unlock, BIGCardEnvironmentDB CardEnvToAdd, ref List<string> InstanceGUIDs, bool UpdateCommonAccessExpirationDate = false, bool ForceCardWriteToTransponders = false)
        {
            // This overload drops the ManufacturerSystem out value and otherwise forwards every
            // argument.
            return AccessControl_AddAccess(Username, WorkStation, Unlock, CardEnvToAdd, ref InstanceGUIDs, out BIG.Static.Enum.ManufacturerSystem ManufacturerSystem, UpdateCommonAccessExpirationDate, ForceCardWriteToTransponders);
        }

        public bool AccessControl_AddAccess(string Username, string WorkStation, bool Unlock, BIGCardEnvironmentDB CardEnvToAdd, ref List<string> InstanceGUIDs, out Static.Enum.ManufacturerSystem ManufacturerSystem, bool UpdateCommonAccessExpirationDate = false, bool ForceCardWriteToTransponders = false)
        {
            bool result = false;
            // The out value is set to the cast -1 before the card lookup, so a caller gets that
            // value whenever the card is not found.
            ManufacturerSystem = (Static.Enum.ManufacturerSystem)(-1);

            BIGCardDB CardToAdd = null;

            // The call is forwarded only when the card row exists. Otherwise the method returns
            // false without doing anything.
            if (GetCardByIDCard(CardEnvToAdd.IDCard, out CardToAdd))
            {
                result = AccessControl_AddAccess(Username, WorkStation, Unlock, CardEnvToAdd, CardToAdd, ref InstanceGUIDs, out ManufacturerSystem, UpdateCommonAccessExpirationDate, ForceCardWriteToTransponders);
            }

            return result;
        }

        public bool AccessControl_RemoveAccess(string Username, string WorkStation, bool Lock, BIGCardEnvironmentDB CardEnvToRemove, BIGCardDB CurrentCard, ref List<string> InstanceGUIDs, bool UpdateCommonAccessExpirationDate = false, bool ResetCardNumberAndManufacturerSystem = false, bool OnlyRemoveFromTransponders = false)
        {
            // The steps run in this order: flag and save the card-environment row, recompute
            // areas, queue device removals, optionally reset the card, and optionally refresh its
            // expiration date. Saving first matters because the PARTIAL check in
            // RemoveCardFromCardArea counts valid rows from the database. Lock sets Locked and
            // leaves IsValid untouched, while no lock clears IsValid.
            bool result = false;

            try
            {
                // A card whose ManufacturerSystem is NONE or UNKNOWN is left untouched and the
                // method returns false. After the reset further down, a card is UNKNOWN, so later
                // calls for it stop here.
                if ((CurrentCard.ManufacturerSystem != Static.Enum.ManufacturerSystem.NONE) &&
                    (CurrentCard.ManufacturerSystem != Static.Enum.ManufacturerSystem.UNKNOWN))
                {
                    // OnlyRemoveFromTransponders skips the database change and area recomputation,
                    // leaving only the device removal.
                    if (!OnlyRemoveFromTransponders)
                    {
                        if (Lock)
                        {
                            CardEnvToRemove.Locked = true;
                        }
                        else
                        {
                            CardEnvToRemove.IsValid = false;
                        }
                        CardEnvToRemove.SaveChanges(Username);

                        // Each area that contains the environment is recomputed, and each
                        // recursion walks up to its top area. An ancestor shared by several of
                        // these areas is therefore recomputed once per area.
                        List<int> foundAreas = GetAreaIDsByIDEnvironment(CardEnvToRemove.IDEnvironment);
                        for (int i = 0; i < foundAreas.Count; i++)
                        {
                            BIGAreaDB foundArea;
                            if (GetAreaByID(foundAreas[i], out foundArea))
                            {
                                RemoveCardFromCardArea(CurrentCard, foundArea, Username);
                            }
                        }
                    }

                    // Device removal is queued only for cards already written to the bus.
                    // MifareDESfire cards use Normal priority and other card types use Low.
                    // InstanceGUIDs is passed by reference so the caller can refresh afterwards.
                    if (CurrentCard.BusWritten)
                    {
                        if (CurrentCard.CardType == BIG.Static.Enum.CardType.MifareDESfire)
                        {
                            AccessControl_RemoveCardFromEnvironmentTransponders(Username, CardEnvToRemove.IDEnvironment, CurrentCard.CardNumber, Static.Enum.FailedBusOperation_Priority.Normal, ref InstanceGUIDs, CurrentCard.CardUID, CurrentCard.CardCode);
                        }
                        else
                        {
                            AccessControl_RemoveCardFromEnvironmentTransponders(Username, CardEnvToRemove.IDEnvironment, CurrentCard.CardNumber, Static.Enum.FailedBusOperation_Priority.Low, ref InstanceGUIDs, CurrentCard.CardUID, CurrentCard.CardCode);
                        }
                    }

                    //Verifico quante altre risorse sono attive per questa tessera nei vari settori, se non ce n'è nessuna
                    //rimetto il gestore e il numero a zero
                    if (ResetCardNumberAndManufacturerSystem)
                    {
                        // The reset applies to Cancelled or ConstantlyInactived cards. It also
                        // applies to Deleted cards that are not bus-written and whose manufacturer
                        // system is in AccessManufacturerSystemStateWritten.
                        if ((CurrentCard.State == Static.Enum.CardState.Cancelled)
                           || (CurrentCard.State == Static.Enum.CardState.ConstantlyInactived)
                           || ((CurrentCard.State == Static.Enum.CardState.Deleted)
                           && (!CurrentCard.BusWritten)
                           && (Static.AccessControl.AccessManufacturerSystemStateWritten.Contains(CurrentCard.ManufacturerSystem))))
                        {
                            // The reset runs only when no valid access remains. A Deleted card
                            // becomes Cancelled. The manufacturer system becomes UNKNOWN, and the
                            // number, MAC group and plant code become 0, all in one save.
                            if (CurrentCard.GetValidAccessCount() == 0)
                            {
                                if (CurrentCard.State == Static.Enum.CardState.Deleted)
                                {
                                    CurrentCard.State = Static.Enum.CardState.Cancelled;
                                }

                                CurrentCard.ManufacturerSystem = Static.Enum.ManufacturerSystem.UNKNOWN;
                                CurrentCard.CardNumber = 0;
                                CurrentCard.IDMACGroup = 0;
                                CurrentCard.IDMACPlantCode = 0;

                                CurrentCard.SaveChanges(Username);
                            }
                        }
                    }

                    // The expiration update runs last, after the access and card changes above
                    // have been saved. It has no catch of its own, so its exceptions are caught
                    // below.
                    if (UpdateCommonAccessExpirationDate)
                    {
                        AccessControl_UpdateCardCommonAccessExpirationDate(Username, WorkStation, CurrentCard, ref InstanceGUIDs);
                    }

                    // True here means only that the card had a usable manufacturer system. The
                    // results of the area recomputation and the transponder calls are not checked.
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception c)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "AccessControl_RemoveAccess exception: " + c.Message);
                }

                result = false;
            }

            return result;
        }

        public bool AccessControl_RemoveAccess(string Username, string WorkStation, bool Lock, BIGCardEnvironmentDB CardEnvToRemove, ref List<string> InstanceGUIDs, bool UpdateCommonAccessExpirationDate = false, bool ResetCardNumberAndMmanufacturerSystem = false)
        {
            // A row whose IsValid is already false counts as removed and returns true with no
            // work. A locked row that is still valid goes through the full removal.
            bool isTotallyRemoved = false;

            if (CardEnvToRemove.IsValid)
            {
                BIGCardDB CardFoundToRemove = null;
                if (GetCardByIDCard(CardEnvToRemove.IDCard, out CardFoundToRemove))
                {
                    // The reset flag lands on ResetCardNumberAndManufacturerSystem, and
                    // OnlyRemoveFromTransponders keeps its default of false. A card that cannot be
                    // found leaves the result false.
                    isTotallyRemoved = AccessControl_RemoveAccess(Username, WorkStation, Lock, CardEnvToRemove, CardFoundToRemove, ref InstanceGUIDs, UpdateCommonAccessExpirationDate, ResetCardNumberAndMmanufacturerSystem);
                }
            }
            else
            {
                isTotallyRemoved = true;
            }

            return isTotallyRemoved;
        }

        public void AccessControl_UpdateCardCommonAccessExpirationDate(string Username, string WorkStation, BIGCardDB CurrentCard, ref List<string> InstanceGUIDs)
        {
            List<BIGCardEnvironmentDB> cardEnvFoundList;
            // The card's ExpirationDate is recomputed from GetMaxDepartureDate. The card is saved
            // and rewritten to the devices only when the date actually changes, so an unchanged
            // date writes nothing.
            if (GetCardEnvironmentByIDCard(CurrentCard.ID, out cardEnvFoundList))
            {
                int Customer_Type = 0;
                // A card without a customer, where IDCustomer is 0 or less, uses customer type 0
                // for the departure date computation.
                if (CurrentCard.IDCustomer > 0)
                {
                    Customer_Type = Convert.ToInt32(GetScalarRequestValue("SELECT ID_TYPE FROM CUSTOMERS_STAFF WHERE ID=" + CurrentCard.IDCustomer));
                }

                DateTime DT_MaxDepartureDateOfReservations = CurrentCard.GetMaxDepartureDate(Customer_Type);

                if ((DT_MaxDepartureDateOfReservations.CompareTo(CurrentCard.ExpirationDate)) != (0))
                {
                    CurrentCard.ExpirationDate = DT_MaxDepartureDateOfReservations;
                    CurrentCard.SaveChanges(Username);

                    // For TTLock, TUYA and TUYALOCK cards the new date is saved but no transponder
                    // write follows.
                    if (CurrentCard.ManufacturerSystem == Static.Enum.ManufacturerSystem.TTLock || CurrentCard.ManufacturerSystem == Static.Enum.ManufacturerSystem.TUYA || CurrentCard.ManufacturerSystem == Static.Enum.ManufacturerSystem.TUYALOCK)
                    {
                        return;
                    }

                    if (CurrentCard.BusWritten)
                    {
                        for (int i = 0; i < cardEnvFoundList.Count; i++)
                        {
                            // Only rows that are valid and not locked are rewritten. MifareDESfire
                            // cards use Normal priority and other types use Low, matching the
                            // removal path.
                            if (cardEnvFoundList[i].IsValid == true && cardEnvFoundList[i].Locked == false)
                            {
                                if (CurrentCard.CardType == BIG.Static.Enum.CardType.MifareDESfire)
                                {
                                    AccessControl_WriteCardToEnvironmentTransponders(Username, CurrentCard, cardEnvFoundList[i], Static.Enum.FailedBusOperation_Priority.Normal, ref InstanceGUIDs);
                                }
                                else
                                {
                                    AccessControl_WriteCardToEnvironmentTransponders(Username, CurrentCard, cardEnvFoundList[i], Static.Enum.FailedBusOperation_Priority.Low, ref InstanceGUIDs);
                                }
                            }
                        }
                    }
                }
            }
        }

        public bool AccessControl_RemoveAccessToRoom(ref BIGServer BIGServer, string Username, string WorkStation, int IDCustomerStaff, int IDEnvironment_RemoveAccess)
        {
            // The room access is removed only when the environment ID is positive and the customer
            // has no CheckIn reservation on that environment. Otherwise the loop does nothing and
            // the method still returns true.
            bool result = false;

            try
            {
                bool thereIsActiveReservation = false;
                List<SelraLio> foundReservationsWithRoom;
                // The reservation check runs once for the customer, before looping over the
                // customer's cards.
                if (GetReservationByCustomerIDAndEnvironmentIDAndState(IDCustomerStaff, IDEnvironment_RemoveAccess, BIG.Static.Enum.ReservationState.CheckIn, out foundReservationsWithRoom))
                {
                    thereIsActiveReservation = foundReservationsWithRoom.Count > 0;
                }

                foundReservationsWithRoom.Clear();
                foundReservationsWithRoom = null;

                //Provo a pulire il resto senza abbassare le risorse nella tessera
                List<BIGCardDB> foundCards;

                if (GetCardsByIDCustomerStaff(IDCustomerStaff, out foundCards))
                {
                    List<string> InstanceGUIDs = new List<string>();

                    for (int i = 0; i < foundCards.Count; i++)
                    {
                        if ((IDEnvironment_RemoveAccess > 0) && (!thereIsActiveReservation))
                        {
                            BIGCardEnvironmentDB foundCardEnv = null;

                            if (GetCardEnvironmentByCardIDAndEnvironmentID(foundCards[i].ID, IDEnvironment_RemoveAccess, out foundCardEnv))
                            {
                                // Each card's row is invalidated rather than locked. The
                                // expiration date, the card reset and the transponder-only mode
                                // are all disabled.
                                AccessControl_RemoveAccess(Username, WorkStation, false, foundCardEnv, foundCards[i], ref InstanceGUIDs, false, false, false);
                            }
                        }
                    }

                    long tempVar;
                    for (int i = 0; i < InstanceGUIDs.Count; i++)
                    {
                        // Refreshes are staggered by index. The first is sent with delay 0, the
                        // second with one DEFAULT_REFRESH_DELAY, the third with two, and so on.
                        BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", InstanceGUIDs[i], i * DEFAULT_REFRESH_DELAY, "STRING", out tempVar);
                    }
                }

                result = true;
            }
            catch (Exception c)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, @"AccessControl_RemoveAccessToRoom, exception: ", c.Message);
                }
            }

            return result;
        }

        public bool AccessControl_RemoveAccessToRoomWithoutBIGServer3(ref List<string> InstanceGUID, string Username, string WorkStation, int IDCustomerStaff, int IDEnvironment_RemoveAccess)
        {
            // This variant does the same work as AccessControl_RemoveAccessToRoom but leaves
            // InstanceGUID filled for the caller and sends no refresh, so the caller must send
            // one.
            bool result = false;

            try
            {
                bool thereIsActiveReservation = false;
                List<SelraLio> foundReservationsWithRoom;
                if (GetReservationByCustomerIDAndEnvironmentIDAndState(IDCustomerStaff, IDEnvironment_RemoveAccess, BIG.Static.Enum.ReservationState.CheckIn, out foundReservationsWithRoom))
                {
                    thereIsActiveReservation = foundReservationsWithRoom.Count > 0;
                }

                foundReservationsWithRoom.Clear();
                foundReservationsWithRoom = null;

                //Provo a pulire il resto senza abbassare le risorse nella tessera
                List<BIGCardDB> foundCards;
                if (GetCardsByIDCustomerStaff(IDCustomerStaff, out foundCards))
                {
                    for (int i = 0; i < foundCards.Count; i++)
                    {
                        if ((IDEnvironment_RemoveAccess > 0) && (!thereIsActiveReservation))
                        {
                            BIGCardEnvironmentDB foundCardEnv = null;

                            if (GetCardEnvironmentByCardIDAndEnvironmentID(foundCards[i].ID, IDEnvironment_RemoveAccess, out foundCardEnv))
                            {
                                AccessControl_RemoveAccess(Username, WorkStation, false, foundCardEnv, foundCards[i], ref InstanceGUID, false, false, false);
                            }
                        }
                    }
                }

                result = true;
            }
            catch (Exception c)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, @"AccessControl_RemoveAccessToRoom, exception: ", c.Message);
                }
            }

            return result;
        }

        public bool AccessControl_RemoveAccessToEnvironment(ref BIGServer BIGServer, string Username, string WorkStation, int IDEnvironment, bool OnlyGuest = false)
        {
            //Aggiunto parametro OnlyGuest, se è FALSE cancella le carte sia Guest che Staff, altrimenti se è TRUE cancella solo le Guest

            bool result = false;

            // Only devices are touched: no card-environment row or area record changes. Every row
            // for the environment is processed, whether or not it is valid. The result is false
            // only on a caught exception.
            try
            {
                List<string> InstanceGUIDs = new List<string>();
                List<BIGDeviceDB> foundDevices;

                if (GetAccessControlDevicesByIDEnvironment(IDEnvironment, out foundDevices))
                {
                    List<BIGCardEnvironmentDB> foundCardEnvironments;

                    if (GetCardEnvironmentByWhereClause("ID_ENVIRONMENT=" + IDEnvironment, out foundCardEnvironments))
                    {
                        for (int i = 0; i < foundCardEnvironments.Count; i++)
                        {
                            BIGCardDB foundCard;

                            if (GetCardByIDCard(foundCardEnvironments[i].IDCard, out foundCard))
                            {
                                // Each card is removed from every access-control device of the
                                // environment. MifareDESfire cards are always removed at Normal
                                // priority, and other types are removed at Low priority only when
                                // OnlyGuest is false.
                                for (int j = 0; j < foundDevices.Count; j++)
                                {
                                    if (foundCard.CardType == BIG.Static.Enum.CardType.MifareDESfire)
                                    {
                                        AccessControl_RemoveCardFromTransponder(Username, foundCard.CardNumber, foundDevices[j], Static.Enum.FailedBusOperation_Priority.Normal, ref InstanceGUIDs, foundCard.CardUID);
                                    }
                                    else
                                    {
                                        if (!OnlyGuest)
                                        {
                                            AccessControl_RemoveCardFromTransponder(Username, foundCard.CardNumber, foundDevices[j], Static.Enum.FailedBusOperation_Priority.Low, ref InstanceGUIDs, foundCard.CardUID);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                long tempVar;
                // When no device or row is found the list stays empty and no refresh is sent, but
                // the method still returns true.
                for (int i = 0; i < InstanceGUIDs.Count; i++)
                {
                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", InstanceGUIDs[i], i * DEFAULT_REFRESH_DELAY, "STRING", out tempVar);
                }

                result = true;
            }
            catch (Exception c)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, @"AccessControl_RemoveAccessToRoom, exception: ", c.Message);
                }
            }

            return result;
        }

        public bool AccessControl_RemoveAccessesToCardWithoutBIGServer3(string Username, string WorkStation, ref BIGCardDB Card, ref List<string> InstanceGUIDs, bool OnlyRemoveFromTransponders = false, BIGCardDB ReferenceCard = null)
        {
            // Passing a null server means the called overload sends no refresh. The caller's
            // InstanceGUIDs list is used as given, without being reset.
            BIGServer Server = null;

            return AccessControl_RemoveAccessesToCard(ref Server, Username, WorkStation, ref Card, ref InstanceGUIDs, OnlyRemoveFromTransponders, ReferenceCard);
        }

        public bool AccessControl_RemoveAccessesToCard(ref BIGServer BIGServer, string Username, string WorkStation, int CardID, ref List<string> InstanceGUIDs, bool OnlyRemoveFromTransponders = false)
        {
            bool result = false;

            BIGCardDB card = null;
            // The card is loaded by ID and the work is forwarded. The result stays false when the
            // card row is missing.
            if (GetCardByIDCard(CardID, out card))
            {
                result = AccessControl_RemoveAccessesToCard(ref BIGServer, Username, WorkStation, ref card, ref InstanceGUIDs, OnlyRemoveFromTransponders);
            }

            return result;
        }

        public bool AccessControl_RemoveAccessesToCard(ref BIGServer BIGServer, string Username, string WorkStation, ref BIGCardDB Card, ref List<string> InstanceGUIDs, bool OnlyRemoveFromTransponders = false)
        {
            bool result = false;

            // The caller's list is replaced with a fresh one, so the caller sees only the GUIDs
            // from this call.
            InstanceGUIDs = new List<string>();

            long tempVar;
            BIGCardDB ReferenceCard = null;
            result = AccessControl_RemoveAccessesToCard(ref BIGServer, Username, WorkStation, ref Card, ref InstanceGUIDs, OnlyRemoveFromTransponders, ReferenceCard);

            // With a server, each GUID gets two refreshes, one per failed-operation kind, both
            // with the same index-based delay. With a null server nothing is sent.
            if (BIGServer != null)
            {
                for (int i = 0; i < InstanceGUIDs.Count; i++)
                {
                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", InstanceGUIDs[i], i * DEFAULT_REFRESH_DELAY, "STRING", out tempVar);
                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_OTHER_FAILEDOPERATION_INSERTED", InstanceGUIDs[i], i * DEFAULT_REFRESH_DELAY, "STRING", out tempVar);
                }
            }

            return result;
        }

        #endregion Public
    }
}
