using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using Dapper;
using DocumentFormat.OpenXml;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace BIG.Database
{
    public partial class DatabaseCOMInterface : IDatabaseCOMInterface
    {
        #region Card

        /// <summary>
        /// Load cards from database according with the where clause.
        /// </summary>
        /// <param name="WhereClause">Where clause to filter cards.</param>
        /// <returns>True if correct false if not.</returns>
        public bool LoadCards(string WhereClause)
        {
            bool result = false;
            ClearCardList();
            if (bigQuery != null)
            {
                result = bigQuery.GetCardsByWhereClause(Conversion.DelphiValueToString(WhereClause), out listCard);
            }

            return result;
        }

        /// <summary>
        /// Check if the given card is in the users group
        /// </summary>
        /// <param name="CardNumber"></param>
        /// <param name="CardCode"></param>
        /// <returns></returns>
        public bool CheckCardInUserGroup(int CardNumber, string CardCode)
        {
            bool result = false;

            if (bigQuery != null)
            {
                result = bigQuery.isMyCard(CardNumber, CardCode);
            }

            return result;
        }

        /// <summary>
        /// Returns the number of cards in list.
        /// </summary>
        /// <returns>Number of cards in card list.</returns>
        public int CardCount()
        {
            if (listCard != null)
            {
                return listCard.Count;
            }

            return 0;
        }

        /// <summary>
        /// Get card object of the card list for a given index.
        /// </summary>
        /// <param name="Index">Number in the card list.</param>
        /// <returns>Card object of given index.</returns>
        public BIGCardDB GetCard(int Index)
        {
            if (listCard != null && Index < listCard.Count)
            {
                return listCard[Index];
            }

            return null;
        }

        /// <summary>
        /// Get card object with the given card ID.
        /// </summary>
        /// <param name="ID">ID in the card table in WELBERIA3 database.</param>
        /// <returns>Card object of given index.</returns>
        public BIGCardDB GetCardByID(int ID)
        {
            BIGCardDB result = null;

            if (listCard != null)
            {
                int Index = listCard.FindIndex(
                delegate (BIGCardDB card)
                {
                    return (card.ID == ID);
                }
                );

                if (Index > -1)
                {
                    result = listCard[Index];
                }
            }

            if (result == null)
            {
                bigQuery.GetCardByIDCard(ID, out result);
            }

            return result;
        }

        /// <summary>
        /// Get card object with the given card number.
        /// </summary>
        /// <param name="CardNumber">Card number of card.</param>
        /// <returns>Card object of given index.</returns>
        public BIGCardDB GetCardByCardNumber(UInt64 CardNumber, ManufacturerSystem ManufacturerSystem)
        {
            BIGCardDB result = null;
            if (!bigQuery.GetCardByCardNumber(CardNumber, ManufacturerSystem, out result)) { result = null; }
            return result;
        }

        /// <summary>
        /// Get card object with the given card number,
        /// without ManufacturerSystem
        /// </summary>
        /// <param name="CardNumber"></param>
        /// <returns></returns>
        public BIGCardDB GetCardByCardNumberWithoutManufacturer(UInt64 CardNumber)
        {
            BIGCardDB result = null;
            if (!bigQuery.GetCardByCardNumberWithoutManufacturer(CardNumber,out result)) { result = null; }
            return result;
        }

        /// <summary>
        /// Clears the card list.
        /// </summary>
        public void ClearCardList()
        {
            if (listCard != null)
            {
                listCard.Clear();
                listCard = null;
            }
        }

        /// <summary>
        /// Returns a new empty object of card.
        /// </summary>
        /// <returns>New empty object of card.</returns>
        public BIGCardDB GetNewCard(int IdCreationUser)
        {
            return new BIGCardDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive, IdCreationUser);
        }


        /// <summary>
        /// Load all templatecards.
        /// </summary>
        /// <returns>True if correct false if not.</returns>
        public bool LoadTemplateCards()
        {
            bool result = false;
            ClearTemplateCardList();
            if (bigQuery != null)
            {
                result = bigQuery.GetTemplateCards(out listTemplateCard);
            }

            return result;
        }

        /// <summary>
        /// Returns the number of templatecards in list.
        /// </summary>
        /// <returns>Number of templatecards in templatecard list.</returns>
        public int TemplateCardCount()
        {
            if (listTemplateCard != null)
            {
                return listTemplateCard.Count;
            }

            return 0;
        }

        /// <summary>
        /// Get BIGTemplateCard object of the templatecard list for a given index.
        /// </summary>
        /// <param name="Index">Number in the templatecard list.</param>
        /// <returns>BIGTemplateCard object of given index.</returns>
        public BIGTemplateCard GetTemplateCard(int Index)
        {
            if (listTemplateCard != null && Index < listTemplateCard.Count)
            {
                return listTemplateCard[Index];
            }

            return null;
        }
        /// <summary>
        /// Clears the templatecard list.
        /// </summary>
        public void ClearTemplateCardList()
        {
            if (listTemplateCard != null)
            {
                listTemplateCard.Clear();
                listTemplateCard = null;
            }
        }

        #endregion

        #region Address functions

        /// <summary>
        /// Loads address function categories.
        /// </summary>
        /// <returns>True if correct, false if not.</returns>
        public bool LoadAddressFunctionCategories()
        {
            bool result = false;
            ClearAddressFunctionCategoriesList();
            if (bigQuery != null)
            {
                result = bigQuery.GetAddressFunctionCategory(out listAddressFunctionCategory);
            }

            return result;
        }

        /// <summary>
        /// Returns a new empty object of addressfunction.
        /// </summary>
        /// <returns>New empty object of addressfunction.</returns>
        public BIGAddressFunctionDB GetNewAddressFunction()
        {
            return new BIGAddressFunctionDB(ref this.bigLogger, this.bigQuery.ConnectionString, true);
        }

        /// <summary>
        /// Returns a new empty object of addressfunctioncategory.
        /// </summary>
        /// <returns>New empty object of addressfunctioncategory.</returns>
        public BIGAddressFunctionCategoryDB GetNewAddressFunctionCategory()
        {
            return new BIGAddressFunctionCategoryDB(ref this.bigLogger, this.bigQuery.ConnectionString, true);
        }


        /// <summary>
        /// Clears the address function category list.
        /// </summary>
        public void ClearAddressFunctionCategoriesList()
        {
            if (listAddressFunctionCategory != null)
            {
                listAddressFunctionCategory.Clear();
                listAddressFunctionCategory = null;
            }
        }

        /// <summary>
        /// Returns the number of address function category in list.
        /// </summary>
        /// <returns>Number of addressfunctioncategory in addressfunctioncategory list.</returns>
        public int AddressFunctionCategoriesCount()
        {
            if (listAddressFunctionCategory != null)
            {
                return listAddressFunctionCategory.Count;
            }

            return 0;
        }

        /// <summary>
        /// Get BIGAddressFunctionCategoryDB object of the addressfunctioncategory list for a given index.
        /// </summary>
        /// <param name="Index">Number in the addressfunctioncategory list.</param>
        /// <returns>BIGAddressFunctionCategory object of given index.</returns>
        public BIGAddressFunctionCategoryDB GetAddressFunctionCategory(int Index)
        {
            if (listAddressFunctionCategory != null && Index < listAddressFunctionCategory.Count)
            {
                return listAddressFunctionCategory[Index];
            }

            return null;
        }

        #endregion

        #region Address function (detail)

        /// <summary>
        /// Loads address functions from category.
        /// </summary>
        /// <param name="IDCategory">Category id.</param>
        /// <returns>True if correct, false if not.</returns>
        public bool LoadAddressFunctions(int IDCategory)
        {
            bool result = false;
            ClearAddressFunctionsList();
            if (bigQuery != null)
            {
                result = bigQuery.GetAddressFunction(IDCategory, out listAddressFunction);
            }

            return result;
        }

        /// <summary>
        /// Gets the next column value for the address function grid.
        /// </summary>
        /// <param name="IDCategory">ID category.</param>
        /// <returns>Next column number for address function grid.</returns>
        public int GetNewAddressFunctionColumn(int IDCategory)
        {
            return bigQuery.GetNewAddressFunctionColumn(IDCategory);
        }

        /// <summary>
        /// Clears the address function list.
        /// </summary>
        public void ClearAddressFunctionsList()
        {
            if (listAddressFunction != null)
            {
                listAddressFunction.Clear();
                listAddressFunction = null;
            }
        }

        /// <summary>
        /// Returns the number of address function in list.
        /// </summary>
        /// <returns>Number of addressfunction in addressfunction list.</returns>
        public int AddressFunctionsCount()
        {
            if (listAddressFunction != null)
            {
                return listAddressFunction.Count;
            }

            return 0;
        }

        /// <summary>
        /// Get BIGAddressFunction object of the addressfunction list for a given index.
        /// </summary>
        /// <param name="Index">Number in the addressfunction list.</param>
        /// <returns>BIGAddressFunction object of given index.</returns>
        public BIGAddressFunctionDB GetAddressFunction(int Index)
        {
            if (listAddressFunction != null && Index < listAddressFunction.Count)
            {
                return listAddressFunction[Index];
            }

            return null;
        }

        /// <summary>
        /// Shifts the address functions from the given column onwards one column forward.
        /// </summary>
        /// <param name="ColumnToMove">ColumnIndex to move.</param>
        /// <returns>True if correct false if not.</returns>
        public bool MoveAddressFunctionColumnForward(int ColumnToMove)
        {
            return bigQuery.ExecuteNonQueryRequest(
                "UPDATE [ADDRESS_FUNCTION] SET [COLUMN] = [COLUMN] + 1 " +
                "WHERE [COLUMN] >= " + ColumnToMove,30);
        }

        /// <summary>
        /// Delete the address function with the given ID.
        /// </summary>
        /// <param name="ID">ID to be deleted.</param>
        /// <returns>True if correct, false if not.</returns>
        public bool DeleteAddressFunction(int ID, string Username)
        {
            bool result = true;

            try
            {

                if (bigQuery.GetAddressFunctionByID(ID, out BIGAddressFunctionDB TemporalAddressFunctionDB))
                {
                    //Obtenemos la columna pertinente para actualizar luego todo.
                    int ColumnToDecrement = TemporalAddressFunctionDB.Column;
                    TemporalAddressFunctionDB.Delete(Username);
                    bigQuery.ExecuteNonQueryRequest("UPDATE [ADDRESS_FUNCTION] SET [COLUMN] = [COLUMN] - 1 " +
                        "WHERE [COLUMN] > " + ColumnToDecrement, 30);
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Duplicate the contents of ADDRESS_ROOM_STATUS with the specific 
        /// values defined by the procedure inside a single transaction.
        /// </summary>
        /// <param name="ColumnFrom">Column from which to duplicate.</param>
        /// <param name="ColumnTo">Column to which we want to duplicate.</param>
        /// <param name="ChangeMethodString">String for changing command on migration.</param>
        /// <param name="EnvToChange">String for changing rooms on migration.</param>
        /// <returns></returns>
        public bool DuplicateAddressRoomStatusFromFunction(int ColumnFrom, int ColumnTo, string ChangeMethodString, string EnvToChange)
        {
            bool result = false;
            if (bigQuery != null)
            {
                result = bigQuery.DuplicateAddressRoomStatusFromFunction(ColumnFrom, ColumnTo, ChangeMethodString, EnvToChange);
            }
            return result;
        }
        #endregion

        #region Import cards
        /// <summary>
        /// Gets a new empty BIGImportCardsDB.
        /// </summary>
        /// <returns>New empty BIGImportCardsDB.</returns>
        public BIGImportCardsDB GetNewImportCard()
        {
            return new BIGImportCardsDB(ref bigLogger, bigQuery.ConnectionString, true);
        }

        /// <summary>
        /// Loads importcards from database according with the where clause.
        /// </summary>
        /// <param name="Where">Where clause to filter importcards.</param>
        /// <returns>True if correct false if not.</returns>
        public bool LoadImportCardsByWhere(string Where, bool ActivatedExcluded)
        {
            bool result = false;
            ClearImportCardsList();
            if (bigQuery != null)
            {
                result = bigQuery.GetImportCardsByWhereClause(Where, ActivatedExcluded, out listImportCard);
            }

            return result;
        }


        /// <summary>
        /// Clears the import card list.
        /// </summary>
        public void ClearImportCardsList()
        {
            if (listImportCard != null)
            {
                listImportCard.Clear();
                listImportCard = null;
            }
        }

        /// <summary>
        /// Returns the number of importcards in list.
        /// </summary>
        /// <returns>Number of importcards in importcard list.</returns>
        public int ImportCardsCount()
        {
            if (listImportCard != null)
            {
                return listImportCard.Count;
            }

            return 0;
        }

        /// <summary>
        /// Returns the importcard with the given index.
        /// </summary>
        /// <param name="Index">Number in the importcard list.</param>
        /// <returns>Importcard object of given index.</returns>
        public BIGImportCardsDB GetImportCards(int Index)
        {
            if (listImportCard != null && Index < listImportCard.Count)
            {
                return listImportCard[Index];
            }

            return null;
        }

        /// <summary>
        /// Returns the importcard with the given ID.
        /// </summary>
        /// <param name="ID">ID of importcard in the database.</param>
        /// <returns>Importcard object with given ID.</returns>
        public BIGImportCardsDB GetImportCardsByID(int ID)
        {
            BIGImportCardsDB result = null;

            if (listImportCard != null)
            {
                int Index = listImportCard.FindIndex(
                delegate (BIGImportCardsDB card)
                {
                    return (card.ID == ID);
                }
                );

                if (Index > -1)
                {
                    result = listImportCard[Index];
                }
            }

            if (result == null)
            {
                bigQuery.GetImportCardsByID(ID, out result);
            }

            return result;
        }
        #endregion

        #region Card details
        /// <summary>
        /// Clears the card details list.
        /// </summary>
        public void CardDetails_ClearList()
        {
            if (listCardsDetails != null)
            {
                listCardsDetails.Clear();
                listCardsDetails = null;
            }
        }

        /// <summary>
        /// Clears the card details filter and filtered card details list.
        /// </summary>
        public void CardDetails_ClearFilter()
        {
            filterCardsDetails = "";
            if (filteredlistCardsDetails != null)
            {
                filteredlistCardsDetails.Clear();
                filteredlistCardsDetails = null;
            }
        }

        /// <summary>
        /// Adds a new operator and value to filter on cards details.
        /// </summary>
        /// <param name="Field">Field to be compared.</param>
        /// <param name="Value">Value, string convertible to compare with the field specified.</param>
        /// <param name="Operator">Relational operator applied to compare field and value.</param>
        public void CardDetails_AddFilter(CardDetailField Field, string Value, RelationalOperator Operator)
        {
            string tValue = Conversion.DelphiValueToString(Value);

            if (filterCardsDetails.Length > 0)
            {
                if (Field == CardDetailField.Id)
                {
                    filterCardsDetails += " OR ";
                }
                else
                {
                    filterCardsDetails += " AND ";
                }
            }
            string tOperator = "=";
            switch (Operator)
            {
                case RelationalOperator.Less:
                    tOperator = "<";
                    break;

                case RelationalOperator.LessEquals:
                    tOperator = "<=";
                    break;

                case RelationalOperator.Equals:
                    tOperator = "=";
                    break;

                case RelationalOperator.GreaterEquals:
                    tOperator = ">=";
                    break;

                case RelationalOperator.Greater:
                    tOperator = ">";
                    break;

                case RelationalOperator.Unequal:
                    tOperator = "<>";
                    break;
  
                case RelationalOperator.In:
                    tOperator = " in ";
                    break;
            }

            switch (Field)
            {
                case CardDetailField.BusWritten:
                    bool boolValue;

                    if (Boolean.TryParse(tValue.Trim(), out boolValue))
                    {
                        filterCardsDetails += "CARDS.BUS_WRITTEN" + tOperator + Conversion.GetBitFromBoolean(boolValue);
                    }
                    break;

                case CardDetailField.CardType:
                    int intValue;

                    if (Int32.TryParse(tValue.Trim(), out intValue))
                    {
                        filterCardsDetails += "CARDS.CARD_TYPE" + tOperator + intValue.ToString();
                    }
                    break;

                case CardDetailField.IsValid:
                    bool isValid;

                    if (Boolean.TryParse(tValue.Trim(), out isValid))
                    {
                        if (isValid)
                        {
                            filterCardsDetails += "CARDS.VALID" + tOperator + Conversion.GetBitFromBoolean(isValid) + " AND CARDS.EXPIRATION_DATE >= GETDATE()";
                        }
                        else
                        {
                            filterCardsDetails += "CARDS.VALID" + tOperator + Conversion.GetBitFromBoolean(isValid) + " AND CARDS.EXPIRATION_DATE < GETDATE()";
                        }
                    }
                    break;

                case CardDetailField.ManufacturerSystem:
                    int iValue;

                    if (Int32.TryParse(tValue.Trim(), out iValue))
                    {
                        filterCardsDetails += "CARDS.MANUFACTURER_SYSTEM" + tOperator + iValue.ToString();
                    }
                    break;

                case CardDetailField.State:
                    int tnValue;

                    if (Int32.TryParse(tValue.Trim(), out tnValue))
                    {
                        filterCardsDetails += "CARDS.STATE" + tOperator + tnValue.ToString();
                    }
                    break;

                case CardDetailField.ExpirationDate:
                    {
                        string sValue = tValue.Trim();

                        DateTime DateTimeValue = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(sValue);

                        filterCardsDetails += "CARDS.EXPIRATION_DATE" + tOperator + Conversion.DateTimeToSQL(DateTimeValue);
                    }
                    break;

                case CardDetailField.POSKind:
                    int iaValue;

                    if (Int32.TryParse(tValue.Trim(), out iaValue))
                    {
                        filterCardsDetails += "CARDS.POS_KIND" + tOperator + iaValue.ToString();
                    }
                    break;

                case CardDetailField.ValidityStartDate:
                    string saValue = tValue.Trim();

                    DateTime DateTimeaValue = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(saValue);

                    filterCardsDetails += "CARDS.VALIDITY_START_DATE" + tOperator + Conversion.DateTimeToSQL(DateTimeaValue);
                    break;

                case CardDetailField.CardNumber:
                    int naValue;

                    if (Int32.TryParse(tValue.Trim(), out naValue))
                    {
                        filterCardsDetails += "CARDS.CARD_NUMBER" + tOperator + naValue.ToString();
                    }
                    break;

                case CardDetailField.IsLost:
                    bool IsLost;

                    if (Boolean.TryParse(tValue.Trim(), out IsLost))
                    {
                        if (Operator == RelationalOperator.Equals)
                        {
                            if (IsLost)
                                filterCardsDetails += "CARDS.LOST" + tOperator + "1";
                            else
                                filterCardsDetails += "(" + "CARDS.LOST" + tOperator + "0" + " OR " + "CARDS.LOST IS NULL" + ")";
                        }
                        else
                            filterCardsDetails += "CARDS.LOST" + tOperator + Conversion.GetBitFromBoolean(IsLost);
                    }
                    break;

                case CardDetailField.Id:
                    string naValue2;

                    if (TryGetNumericFilterValue(tValue, out naValue2))
                    {
                        filterCardsDetails += "CARDS.ID" + tOperator + naValue2;
                    }
                    break;

                case CardDetailField.Imported:
                    string umnaValue;

                    if (TryGetNumericFilterValue(tValue, out umnaValue))
                    {
                        filterCardsDetails += "CARDS.IMPORTED" + tOperator + umnaValue;
                    }
                    break;

                case CardDetailField.CustomerStaffSurname:
                    string umaValue = tValue.Trim();

                    filterCardsDetails += "CUSTOMERS_STAFF.SURNAME LIKE '%" + umaValue.ToString().Replace("'", "''") + "%'";
                    break;
                case CardDetailField.CustomerStaffNotes:
                    string umnoaValue = tValue.Trim();

                    filterCardsDetails += "CUSTOMERS_STAFF.NOTES LIKE '%" + umnoaValue.ToString().Replace("'", "''") + "%'";
                    break;
                case CardDetailField.TimeSlotGroup:
                    int macValue = Convert.ToInt32(tValue.Trim());

                    filterCardsDetails += "CARDS.ID_MAC_GROUP = " + macValue;
                    break;
                case CardDetailField.Template:
                    int Template = Convert.ToInt32(tValue.Trim());

                    filterCardsDetails += "CARDS.ID_TEMPLATE = " + Template;
                    break;

            }

            if (bigLogger != null)
            {
                bigLogger.Log(1, "add_filter " + filterCardsDetails);
            }
        }

        /// <summary>
        /// Converts a filter value into a single integer or a parenthesized integer list.
        /// </summary>
        /// <param name="value">Filter value.</param>
        /// <param name="sqlValue">Normalized value for the where clause.</param>
        /// <returns>True if the value is a number or a list of numbers.</returns>
        private static bool TryGetNumericFilterValue(string value, out string sqlValue)
        {
            sqlValue = null;
            string text = (value ?? "").Trim();
            bool isList = text.StartsWith("(") && text.EndsWith(")");
            if (isList)
            {
                text = text.Substring(1, text.Length - 2);
            }

            List<string> numbers = new List<string>();
            foreach (string part in text.Split(','))
            {
                if (!Int64.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long number))
                {
                    return false;
                }
                numbers.Add(number.ToString(CultureInfo.InvariantCulture));
            }

            if (!isList && numbers.Count != 1)
            {
                return false;
            }

            sqlValue = isList ? "(" + string.Join(",", numbers) + ")" : numbers[0];
            return true;
        }

        /// <summary>
        /// Load cards details from database according with the filter specified in CardDetails_AddFilter function.
        /// </summary>
        /// <returns>True if correct false if not.</returns>
        public bool CardDetails_Load()
        {
            bool result = false;
            string whereClause = filterCardsDetails;

            CardDetails_ClearList();
            CardDetails_ClearFilter();

            if (bigQuery != null)
            {
                result = bigQuery.GetCardsDetailsByWhereClause(whereClause, out listCardsDetails);
            }

            return result;
        }

        /// <summary>
        /// Load imported cards details from database according with the filter specified in CardDetails_AddFilter function.
        /// </summary>
        /// <returns>True if correct false if not.</returns>
        public bool CardImportedDetails_Load()
        {
            bool result = false;
            string whereClause = filterCardsDetails;

            CardDetails_ClearList();
            CardDetails_ClearFilter();

            if (bigQuery != null)
            {
                result = bigQuery.GetCardsImportedDetailsByWhereClause(whereClause, out listCardsDetails);
            }

            return result;
        }

        /// <summary>
        /// Returns the number of cards details in list.
        /// </summary>
        /// <returns>Number of cards details in cards details list.</returns>
        public int CardDetails_Count()
        {
            if (listCardsDetails != null)
            {
                return listCardsDetails.Count;
            }

            return 0;
        }

        /// <summary>
        /// Get cards details object of the cards details list for a given index.
        /// </summary>
        /// <param name="Index">Number in the cards details list.</param>
        /// <returns>Card detail object of given index.</returns>
        public BIGCardDetail CardDetails_GetCardDetails(int Index)
        {
            if (listCardsDetails != null && Index < listCardsDetails.Count)
            {
                return listCardsDetails[Index];
            }

            return null;
        }

        /// <summary>
        /// Get cards details object of the cards details list for a given card number and manufacturer system.
        /// </summary>
        /// <param name="CardNumber">Card number of the card.</param>
        /// <param name="ManufacturerSystem">Manufacturer system of the card.</param>
        /// <returns>Card detail object with the specified card number and manufacturer system.</returns>
        public BIGCardDetail GetCardDetailsByCardNumber(int CardNumber, ManufacturerSystem ManufacturerSystem)
        {
            BIGCardDetail result = null;
            if (!bigQuery.GetCardDetailsByCardNumber(CardNumber, ManufacturerSystem, out result)) { result = null; }
            return result;
        }

        /// <summary>
        /// Filters the card details list and stores that result in filtered card details list.
        /// </summary>
        /// <param name="CustomerSurnameStartsWith">The customer surname start with value.</param>
        /// <returns>Number of elements filtered.</returns>
        public int CardDetails_FilteredCount(string CustomerSurnameStartsWith)
        {
            if (filteredlistCardsDetails != null)
            {
                filteredlistCardsDetails.Clear();
                filteredlistCardsDetails = null;
            }

            filteredlistCardsDetails = new List<BIGCardDetail>();
            string surnameStartWith = Conversion.DelphiValueToString(CustomerSurnameStartsWith);

            if (surnameStartWith.Length > 0)
            {
                filteredlistCardsDetails = listCardsDetails.FindAll(cardDetail => cardDetail.CustomerSurname.ToUpper().StartsWith(surnameStartWith.Trim().ToUpper()));
            }
            else
            {
                filteredlistCardsDetails = listCardsDetails.ToList<BIGCardDetail>();
            }

            return filteredlistCardsDetails.Count;
        }


        /// <summary>
        /// Get filtered cards details object of the filtered cards details list for a given index.
        /// </summary>
        /// <param name="Index">Number in the cards details filtered list.</param>
        /// <returns>Card detail object of given index.</returns>
        public BIGCardDetail CardDetails_GetFilteredCardDetails(int Index)
        {
            if (filteredlistCardsDetails != null && Index < filteredlistCardsDetails.Count)
            {
                return filteredlistCardsDetails[Index];
            }

            return null;
        }
        #endregion

        #region Card enviroment
        /// <summary>
        /// Load cardenvironments from database according with the where clause.
        /// </summary>
        /// <param name="Query">Query.</param>
        /// <returns>True if correct false if not.</returns>
        public bool LoadCardEnvironmentByQuery(string Query)
        {
            string s = Conversion.DelphiValueToString(Query);
            bool result = false;
            ClearCardEnvironmentList();
            if (bigQuery != null)
            {
                result = bigQuery.GetCardEnvironmentByQuery(Query, out listCardEnvironment, false);
            }

            return result;
        }

        /// <summary>
        /// Load cardenvironments from database according with the where clause.
        /// </summary>
        /// <param name="IDCard">Card ID.</param>
        /// <returns>True if correct false if not.</returns>
        public bool LoadCardEnvironmentByCardID(int IDCard)
        {
            bool result = false;
            ClearCardEnvironmentList();
            if (bigQuery != null)
            {
                result = bigQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + IDCard.ToString(), out listCardEnvironment);
            }

            return result;
        }

        /// <summary>
        /// Clear card environment table where valid field is 0.
        /// </summary>
        /// <returns>True if correct false if not.</returns>
        public bool ClearCardEnvironmentNotValid()
        {
            return bigQuery != null && bigQuery.ExecuteNonQueryRequest("DELETE FROM CARD_ENVIRONMENT WHERE [VALID] = 0",30);
        }

        /// <summary>
        /// Returns the number of cardenvironments in list.
        /// </summary>
        /// <returns>Number of cardenvironments in cardenvironment list.</returns>
        public int CardEnvironmentCount()
        {
            if (listCardEnvironment != null)
            {
                return listCardEnvironment.Count;
            }

            return 0;
        }

        /// <summary>
        /// Get cardenvironment object of the cardenvironment list for a given index.
        /// </summary>
        /// <param name="Index">Number in the cardenvironment list.</param>
        /// <returns>Card object of given index.</returns>
        public BIGCardEnvironmentDB GetCardEnvironment(int Index)
        {
            if (listCardEnvironment != null && Index < listCardEnvironment.Count)
            {
                return listCardEnvironment[Index];
            }

            return null;
        }

        /// <summary>
        /// Returns the card environment corresponding to the enviroment 
        /// that shares the id passed by IDEnvironment
        /// </summary>
        /// <param name="IDEnvironment">Environment that the card has been asigned</param>
        /// <returns></returns>
        public BIGCardEnvironmentDB GetCardEnvironmentByEnvironmentID(int IDEnvironment)
        {
            if (listCardEnvironment != null)
            {
                int Index = listCardEnvironment.FindIndex(
                delegate (BIGCardEnvironmentDB cardEnv)
                {
                    return (cardEnv.IDEnvironment == IDEnvironment);
                }
                );

                if (Index > -1)
                {
                    return listCardEnvironment[Index];
                }
                else
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the card environment corresponding to the IDCard and IDEnvironment pair.
        /// </summary>
        /// <param name="IDCard"></param>
        /// <param name="IDEnvironment"></param>
        /// <returns></returns>
        public BIGCardEnvironmentDB GetCardEnvironmentByCardIDAndEnvironmentID(int IDCard, int IDEnvironment)
        {
            BIGCardEnvironmentDB result = null;
            if (!bigQuery.GetCardEnvironmentByCardIDAndEnvironmentID(IDCard, IDEnvironment, out result)) { result = null; }
            return result;
        }

        /// <summary>
        /// Get cardenvironment object of the cardenvironment list for a given ID.
        /// </summary>
        /// <param name="ID">Number in the cardenvironment list.</param>
        /// <returns>Card object of given index.</returns>
        public BIGCardEnvironmentDB GetCardEnvironmentByID(int ID)
        {
            BIGCardEnvironmentDB result = null;

            if (listCardEnvironment != null)
            {
                int Index = listCardEnvironment.FindIndex(
                delegate (BIGCardEnvironmentDB cardEnv)
                {
                    return (cardEnv.ID == ID);
                }
                );

                if (Index > -1)
                {
                    result = listCardEnvironment[Index];
                }
            }


            if (result == null)
            {
                bigQuery.GetCardEnvironmentByID(ID, out result);
            }

            return result;
        }

        /// <summary>
        /// Clears the cardenvironment list.
        /// </summary>
        public void ClearCardEnvironmentList()
        {
            if (listCardEnvironment != null)
            {
                listCardEnvironment.Clear();
                listCardEnvironment = null;
            }
        }

        /// <summary>
        /// Returns a new empty object of cardenvironment.
        /// </summary>
        /// <returns>New empty object of cardenvironment.</returns>
        public BIGCardEnvironmentDB GetNewCardEnvironment()
        {
            return new BIGCardEnvironmentDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        #endregion
        #region Card movement
        public bool UpdateCardMovingEnvironmentUnderGroupOfEnvironment(bool AddEnvironmentToGroup, int EnvironmentID, int GroupOfEnvID, string CurrentUserName, ref BIGServer3.BIGServer bigsrv3)
        {
            bool result = false;
            if (bigQuery != null)
            {
                result = bigQuery.UpdateCardMovingEnvironmentUnderGroupOfEnvironment(AddEnvironmentToGroup, EnvironmentID, GroupOfEnvID, CurrentUserName, ref bigsrv3);
            }
            return result;
        }
        #endregion

        #region Card area
        /// <summary>
        /// Load card areas from database according with the where clause.
        /// </summary>
        /// <param name="IDCard">ID of the area card.</param>
        /// <returns>True if correct false if not.</returns>
        public bool LoadCardAreaByCardID(int IDCard)
        {
            if (listCardArea != null)
            {
                listCardArea.Clear();
                listCardArea = null;
            }

            return bigQuery.GetCardAreaByWhereClause("ID_CARD = " + IDCard, out listCardArea);
        }

        /// <summary>
        /// Add a card area.
        /// </summary>
        /// <param name="IDCard">Card ID.</param>
        /// <param name="IDArea">Area ID.</param>
        /// <param name="Username">Username.</param>
        /// <returns>Returns true if correct.</returns>
        public bool AddCardArea(int IDCard, int IDArea, string Username)
        {
            bool result = true;

            try
            {
                result = bigQuery.AccessControl_AddCardToArea(IDCard, IDArea, Username);
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Get card area object of the card area list for a given idcard and idarea.
        /// </summary>
        /// <param name="IDCard">Card ID.</param>
        /// <param name="IDArea">Area ID.</param>
        /// <returns>Card area object of given cardarea object.</returns>
        public BIGCardAreaDB GetCardAreaByCardIDAndAreaID(int IDCard, int IDArea)
        {
            BIGCardAreaDB result = null;
            int Index;
            if (listCardArea != null)
            {

                Index = listCardArea.FindIndex(
                delegate (BIGCardAreaDB cardEnv)
                {
                    return (cardEnv.IDCard == IDCard && cardEnv.IDArea == IDArea);
                }
                );

                if (Index > -1)
                {
                    result = listCardArea[Index];
                }
            }

            if (result == null && bigQuery.GetCardAreaByWhereClause("ID_CARD = " + IDCard + " AND ID_AREA = " + IDArea, out List<BIGCardAreaDB> tListCardArea))
            {
                result = tListCardArea[0];
            }

            //Si al final es nulo me creo un objeto vacio.
            if (result == null)
            {
                result = new BIGCardAreaDB(ref this.bigLogger, this.bigQuery.ConnectionString, true);
                result.IDCard = IDCard;
                result.IDArea = IDArea;
                result.SaveChanges("new");
            }

            return result;
        }

        /// <summary>
        /// Returns a new empty object of cardarea.
        /// </summary>
        /// <returns>New empty object of cardarea.</returns>
        public BIGCardAreaDB GetNewCardArea()
        {
            return new BIGCardAreaDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }
        #endregion

        #region Customs XLS

        /// <summary> 
        /// Gets a new empty BIGCustomsXLSXDB.
        /// </summary>
        /// <returns>New empty BIGCustomsXLSXDB.</returns>
        public BIGCustomsXLSXDB GetNewCustomXLSX()
        {
            return new BIGCustomsXLSXDB(ref bigLogger, bigQuery.ConnectionString, true);
        }

        /// <summary>
        /// Clears the customsxlsx list.
        /// </summary>
        public void CustomXLSX_ClearList()
        {
            if (listCustomXLSX != null)
            {
                listCustomXLSX.Clear();
                listCustomXLSX = null;
            }
        }

        /// <summary>
        /// Load customsxlsx from database according with the where clause.
        /// </summary>
        /// <param name="Where">Where clause to filter customsxlsx.</param>
        /// <returns>True if correct false if not.</returns>
        public bool LoadCustomXLSXByWhere(string Where)
        {
            bool result = false;
            CustomXLSX_ClearList();
            if (bigQuery != null)
            {
                result = bigQuery.GetCustomXLSXByWhere(Conversion.DelphiValueToString(Where), out listCustomXLSX);
            }

            return result;
        }


        /// <summary>
        /// Returns the number of customsxlsx in list.
        /// </summary>
        /// <returns>Number of customsxlsx in customsxlsx list.</returns>
        public int CustomXLSXCount()
        {
            if (listCustomXLSX != null)
            {
                return listCustomXLSX.Count;
            }

            return 0;
        }

        /// <summary>
        /// Returns the customxlsx with the given index.
        /// </summary>
        /// <param name="Index">Index of customxlsx in the list.</param>
        /// <returns>Customxlsx object with given index.</returns>
        public BIGCustomsXLSXDB GetCustomXLSX(int Index)
        {
            if (listCustomXLSX != null && Index < listCustomXLSX.Count)
            {
                return listCustomXLSX[Index];
            }

            return null;
        }

        /// <summary>
        /// Returns the customxlsx with the given ID.
        /// </summary>
        /// <param name="ID">ID of customxlsx in the database.</param>
        /// <returns>Customxlsx object with given ID.</returns>
        public BIGCustomsXLSXDB GetCustomXLSXByID(int ID)
        {
            BIGCustomsXLSXDB result = null;

            if (listCustomXLSX != null)
            {
                int Index = listCustomXLSX.FindIndex(
                delegate (BIGCustomsXLSXDB customxls)
                {
                    return (customxls.ID == ID);
                }
                );

                if (Index > -1)
                {
                    result = listCustomXLSX[Index];
                }
            }

            if (result == null)
            {
                bigQuery.GetCustomXLSXByID(ID, out result);
            }

            return result;
        }
        #endregion

        #region Customs XLS Cell

        /// <summary>
        /// Returns a new empty object of BIGCustomXLSXCellDB.
        /// </summary>
        /// <returns>New empty BIGCustomXLSXCellDB.</returns>
        public BIGCustomXLSXCellDB GetNewCustomXLSXCell()
        {
            return new BIGCustomXLSXCellDB(ref bigLogger, bigQuery.ConnectionString, true);
        }

        /// <summary>
        /// Clears the CustomXLSXCell_ list.
        /// </summary>
        public void CustomXLSXCell_ClearList()
        {
            if (listCustomXLSXCell != null)
            {
                listCustomXLSXCell.Clear();
                listCustomXLSXCell = null;
            }
        }

        /// <summary>
        /// Load CustomXLSXCell_s from database according with the custom xls id.
        /// </summary>
        /// <param name="ID">Custom xls id.</param>
        /// <returns>True if correct false if not.</returns>
        public bool LoadCustomXLSXCellByCustomXLSID(int ID)
        {
            bool result = false;
            CustomXLSXCell_ClearList();
            if (bigQuery != null)
            {
                result = bigQuery.GetCustomXLSXCellByCustomXLSXID(ID, out listCustomXLSXCell);
            }

            return result;
        }


        /// <summary>
        /// Returns the number of CustomXLSXCell_s in list.
        /// </summary>
        /// <returns>Number of CustomXLSXCell_s in customsxlsxcell list.</returns>
        public int CustomXLSXCellCount()
        {
            if (listCustomXLSXCell != null)
            {
                return listCustomXLSXCell.Count;
            }

            return 0;
        }

        /// <summary>
        /// Returns the BIGCustomXLSXCellDB with the given index.
        /// </summary>
        /// <param name="Index">Index of CustomXLSXCell_ in the list.</param>
        /// <returns>CustomXLSXCell_ object with given index.</returns>
        public BIGCustomXLSXCellDB GetCustomXLSXCell(int Index)
        {
            if (listCustomXLSXCell != null && Index < listCustomXLSXCell.Count)
            {
                return listCustomXLSXCell[Index];
            }

            return null;
        }
        #endregion

        #region Reservation

        /// <summary>
        /// Load reservations for the planner from database.
        /// </summary>
        /// <param name="WithAssignedReservation">True to load only the configured days, including reservations waiting for assignment.</param>
        /// <returns>True if correct false if not.</returns>
        public bool LoadReservationForPlanner(bool WithAssignedReservation)
        {
            ClearReservationList();

            if (bigQuery != null)
            {
                if (WithAssignedReservation)
                {

                    int PlannerDaysToLoad = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PlannerDaysToLoad", "VALUE", 10, true);

                    return bigQuery.GetReservationByWhereClause("DATE_DEPARTURE>" + Conversion.DateTimeToSQL(DateTime.Now.AddDays(-2))
                                     + " AND STATE!='" + EnumToString.ReservationStateAsString(ReservationState.Control)
                                     + "' AND DATE_DEPARTURE<" + Conversion.DateTimeToSQL(DateTime.Now.AddDays(PlannerDaysToLoad))
                                     + " ORDER BY ID_ENVIRONMENT", out listReservation);
                }
                else
                {
                    return bigQuery.GetReservationByWhereClause("DATE_DEPARTURE>" + Conversion.DateTimeToSQL(DateTime.Now.AddDays(-2))
                                  + " AND STATE!='" + EnumToString.ReservationStateAsString(ReservationState.Control)
                                  + "' AND STATE!='" + EnumToString.ReservationStateAsString(ReservationState.WaitingForAssign)
                                  + "'", out listReservation);
                }
            }
            return false;
        }

        /// <summary>
        /// Loads the reservations for month.
        /// </summary>
        /// <param name="StartDate">The start date.</param>
        /// <param name="EndDate">The end date.</param>
        /// <returns></returns>
        public bool LoadReservationForPlanner(DateTime StartDate, DateTime EndDate)
        {
            ClearReservationList();

            if (bigQuery != null)
            {
                return bigQuery.GetReservationByWhereClause("DATE_DEPARTURE>" + Conversion.DateTimeToSQL(StartDate)
                                   + " AND DATE_ARRIVAL<" + Conversion.DateTimeToSQL(EndDate)
                                   + " AND STATE!='" + EnumToString.ReservationStateAsString(ReservationState.Control) + "'"
                                   + " AND STATE!='" + EnumToString.ReservationStateAsString(ReservationState.WaitingForAssign) + "'",
                                   out listReservation);
            }
            return false;
        }

        /// <summary>
        /// Load reservations from database according with the current state.
        /// </summary>
        /// <param name="State">Reservation state to load.</param>
        /// <returns>True if correct false if not.</returns>
        public bool LoadReservationByState(ReservationState State)
        {
            ClearReservationList();

            if (bigQuery != null)
            {
                return bigQuery.GetReservationByWhereClause("STATE='" + EnumToString.ReservationStateAsString(State) + "'", out listReservation);
            }
            return false;
        }

        /// <summary>
        /// Load reservations from database according with the state and customer id.
        /// </summary>
        /// <param name="State">Reservation state to load.</param>
        /// <param name="IDCustomer">Customer associated.</param>
        /// <returns>True if correct false if not.</returns>
        public bool LoadReservationByStateAndCustomerID(ReservationState State, int IDCustomer)
        {
            ClearReservationList();

            if (bigQuery != null)
            {
                return bigQuery.GetReservationByIDCustomerAndState(IDCustomer, State, out listReservation);
            }
            return false;
        }

        /// <summary>
        /// Load reservations from database according with the state and environment id.
        /// </summary>
        /// <param name="State">Reservation state to load.</param>
        /// <param name="IDEnvironment">Environment associated.</param>
        /// <returns>True if correct false if not.</returns>
        public bool LoadReservationByStateAndEnvironmentID(ReservationState State, int IDEnvironment)
        {
            ClearReservationList();

            if (bigQuery != null)
            {
                return bigQuery.GetReservationByIDEnvironmentAndState(IDEnvironment, State, out listReservation);
            }
            return false;
        }

        /// <summary>
        /// Load reservations from database according with the current customer id,
        /// and useful for custom user movements
        /// </summary>
        /// <param name="IDCustomer">Customer associated.</param>
        /// <returns>True if correct false if not.</returns>
        public bool LoadReservationByCustomerID(int IDCustomer)
        {
            ClearReservationList();

            if (bigQuery != null)
            {
                return bigQuery.GetReservationByIDCustomer(IDCustomer, out listReservation);
            }
            return false;
        }

        /// <summary>
        /// Returns the number of reservations in list.
        /// </summary>
        /// <returns>Number of reservations in reservation list.</returns>
        public int ReservationCount()
        {
            if (listReservation != null)
            {
                return listReservation.Count;
            }

            return 0;
        }

        /// <summary>
        /// Get reservation object of the reservation list for a given index.
        /// </summary>
        /// <param name="Index">Number in the reservation list.</param>
        /// <returns>Reservation object of given index.</returns>
        public SelraLio GetReservation(int Index)
        {
            if (listReservation != null && Index < listReservation.Count)
            {
                return listReservation[Index];
            }

            return null;
        }

        /// <summary>
        /// Get reservation object with the given reservation ID.
        /// </summary>
        /// <param name="ID">ID in the reservation table in WELBERIA3 database.</param>
        /// <returns>Reservation object of given index.</returns>
        public SelraLio GetReservationByID(int ID)
        {
            SelraLio result = null;

            if (listReservation != null)
            {
                int Index = listReservation.FindIndex(
                delegate (SelraLio res)
                {
                    return (res.ID == ID);
                }
                );

                if (Index > -1)
                {
                    result = listReservation[Index];
                }
            }

            if (result == null)
            {
                bigQuery.GetReservationByID(ID, out result);
            }

            return result;
        }

        /// <summary>
        /// Clears the reservation list.
        /// </summary>
        public void ClearReservationList()
        {
            if (listReservation != null)
            {
                listReservation.Clear();
                listReservation = null;
            }
        }

        /// <summary>
        /// Returns a new empty object of reservation.
        /// </summary>
        /// <returns>New empty object of reservation.</returns>
        public SelraLio GetNewReservation()
        {
            return new SelraLio(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        /// <summary>
        /// Gets the maximum valid, non-cancelled departure date of a reservation for the specified customer as a string.
        /// </summary>
        /// <param name="IDCustomer">The identifier for the customer to be checked.</param>
        /// <returns></returns>
        public string GetMaxDepartureDateByIDCustomerAsString(int IDCustomer)
        {
            return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(bigQuery.GetMaxDepartureDateByIDCustomer(IDCustomer), false);
        }

        /// <summary>
        /// Returns true if reservation can be booked false if not.
        /// </summary>
        /// <param name="Arrival">Reservation date arrival.</param>
        /// <param name="Departure">Reservation date departure.</param>
        /// <param name="IDEnvironment">Environment ID.</param>
        /// <param name="IgnoreReservationID">Reservation ID checking.</param>
        /// <returns>true if reservation can be booked false if not.</returns>
        public bool ReservationCanBeBooked(DateTime Arrival, DateTime Departure, int IDEnvironment, int IgnoreReservationID)
        {
            return bigQuery.ReservationCanBeBooked(Arrival, Departure, IDEnvironment, IgnoreReservationID, ReservationState.Finished);
        }

        #endregion

        #region Setting

        /// <summary>
        /// Get settings from the database.
        /// </summary>
        /// <param name="Names">Setting name to look for in string format value (may) split by (;).</param>
        /// <param name="UserID">User to obtain current value or zero for general setting.</param>
        /// <returns>True if correct, false if not.</returns>
        public bool LoadSettingsByNames(string Names, int UserID)
        {
            bool result = false;
            if (listSettings != null)
            {
                listSettings.Clear();
                listSettings = null;
            }

            if (bigQuery != null)
            {
                result = bigQuery.GetSettingsByNames(Names, UserID, out listSettings);
            }

            return result;
        }

        /// <summary>
        /// Get setting object of the settings list for a given index.
        /// </summary>
        /// <param name="Index">Number in the settings list.</param>
        /// <returns>Settings object of given index.</returns>
        public BIGSetting GetSetting(int Index)
        {
            if (listSettings != null && Index < listSettings.Count)
            {
                return listSettings[Index];
            }

            return null;
        }

        /// <summary>
        /// Gets the setting count in the list.
        /// </summary>
        /// <returns>Number of setting in the list.</returns>
        public int SettingsCount()
        {
            if (listSettings != null)
            {
                return listSettings.Count;
            }

            return 0;
        }
        #endregion Setting

        public BIG.Static.Enum.ManufacturerSystem GetAccessManufacturerSystemByInstanceGUID(string InstanceGUID)
        {
            return bigQuery.GetAccessManufacturerSystemByInstanceGUID(Conversion.DelphiValueToString(InstanceGUID));
        }


        public BIG.Static.Enum.ManufacturerSystem GetManufacturerSystemByInstanceGUID(string InstanceGUID)
        {
            return bigQuery.GetManufacturerSystemByInstanceGUID(Conversion.DelphiValueToString(InstanceGUID));
        }
    }
}
