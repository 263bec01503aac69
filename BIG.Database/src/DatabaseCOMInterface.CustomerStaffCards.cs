/*
 * Keeps in-memory lists of customer, staff, group and card records and gives callers
 * count-then-index access to them. The Simple* regions each hold a master list and a filtered
 * list: a Count method rebuilds the filtered list from the master list and returns its size, and
 * the matching Get method reads items from that filtered list by index. Add and Remove change only
 * the master list, so a Count method has to be called again before the change shows through Get.
 * The customer-staff and card regions fill listCustomerStaff or listCard through bigQuery, often
 * from a WHERE clause assembled here, and each Load clears its list first. Most other members pass
 * their arguments straight on to bigQuery.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BIG.Shared.Classes;
using BIG.Static.Enum;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Static;

namespace BIG.Database
{
    public partial class DatabaseCOMInterface : IDatabaseCOMInterface
    {
        #region SIMPLE CUSTOMER

        /// <summary>
        /// Load simple customer list filtered by name and/or surname and return list count
        /// inizialized only with name and surname string properties
        /// </summary>
        /// <param name="Name">Customer name</param>
        /// <param name="Surname">Customer surname</param>
        public int SimpleCustomerNameSurnameCount(string Name, string Surname, string PlateNumber, string PhoneNumber)
        {
            // Any exception in the filtering below is caught, and the method still returns the
            // size of whatever the filtered field holds at that moment, such as the empty list
            // created below.
            try
            {
                // The previous result is discarded, so an index a caller got from an earlier count
                // now points into the new result.
                if (filteredListSimpleCustomer != null)
                {
                    filteredListSimpleCustomer.Clear();
                    filteredListSimpleCustomer = null;
                }

                // An empty list is assigned first so the field is never null past this point,
                // which the log message in the catch block and the final return both read.
                filteredListSimpleCustomer = new List<BIGCustomerStaffDB>();

                string Surname1 = Conversion.DelphiValueToString(Surname);
                // A lone "%" counts as no filter, the same as an empty value.
                if (Surname1 == "%") Surname1 = "";

                string Name1 = Conversion.DelphiValueToString(Name);
                if (Name1 == "%") Name1 = "";

                // Matching is a case-insensitive substring test done by upper-casing both sides.
                // When both values are given, both must match: Surname "ros" with Name "ma" keeps
                // Rossi/Mario but drops Rossi/Luca. With neither given, the result is a copy of
                // the whole master list.
                if (Surname1.Length > 0 && Name1.Length > 0)
                    filteredListSimpleCustomer = listSimpleCustomer.FindAll(cust => cust.Surname.ToUpper().Contains(Surname1.ToUpper()) && cust.Name.ToUpper().Contains(Name1.ToUpper()));
                else if (Surname1.Length > 0)
                    filteredListSimpleCustomer = listSimpleCustomer.FindAll(cust => cust.Surname.ToUpper().Contains(Surname1.ToUpper()));
                else if (Name1.Length > 0)
                    filteredListSimpleCustomer = listSimpleCustomer.FindAll(cust => cust.Name.ToUpper().Contains(Name1.ToUpper()));
                else
                    filteredListSimpleCustomer = listSimpleCustomer.ToList();

                // Plate and phone filters narrow the result of the name step, so every criterion
                // that is given must hold.
                string plateNumber = Conversion.DelphiValueToString(PlateNumber);
                string phoneNumber = Conversion.DelphiValueToString(PhoneNumber);

                // Trim is used only to decide whether the filter applies; the untrimmed value is
                // what gets matched. A match in any one of the four plate fields keeps the record.
                if (plateNumber.Trim() != "")
                    filteredListSimpleCustomer = filteredListSimpleCustomer.FindAll(cust => cust.Plate1.ToUpper().Contains(plateNumber.ToUpper()) || cust.Plate2.ToUpper().Contains(plateNumber.ToUpper()) ||
                                                                                               cust.Plate3.ToUpper().Contains(plateNumber.ToUpper()) || cust.Plate4.ToUpper().Contains(plateNumber.ToUpper()));

                // A match in any one of the personal phone, work phone, personal mobile or work
                // mobile fields keeps the record.
                if (phoneNumber.Trim() != "")
                    filteredListSimpleCustomer = filteredListSimpleCustomer.FindAll(cust => cust.PhonePersonal.ToUpper().Contains(phoneNumber.ToUpper()) || cust.PhoneWork.ToUpper().Contains(phoneNumber.ToUpper()) ||
                                                                                               cust.MobilePersonal.ToUpper().Contains(phoneNumber.ToUpper()) || cust.MobileWork.ToUpper().Contains(phoneNumber.ToUpper()));
            }
            catch (Exception err) 
            {
                // The log line carries the count reached so far and the raw inputs, and is written
                // only when a logger is present.
                if (bigLogger != null)
                    bigLogger.Log(99, "SimpleCustomerNameSurnameCount " + filteredListSimpleCustomer.Count() + " - " + Name + "|" + Surname + "|" + PlateNumber + " -> " + err.Message);
            }
            // Callers loop GetSimpleCustomer from 0 to this count minus one.
            return filteredListSimpleCustomer.Count;
        }

        /// <summary>
        /// Replaces any entry with the same ID, then re-sorts the master list with the element
        /// type's default comparer. Nothing happens when the master list is null. The result is
        /// true in every case, and the filtered list is left as it was.
        /// </summary>
        public bool AddCustomerToSimpleList(BIGCustomerStaffDB Customer)
        {
            bool res = true;

            try
            {
                if (listSimpleCustomer != null)
                {
                    // FindIndex gives -1 when no entry has this ID, so only an existing duplicate
                    // is removed.
                    int elem = listSimpleCustomer.FindIndex(cust => cust.ID == Customer.ID);
                    if (elem > -1) //customer previously in list, remove
                        listSimpleCustomer.RemoveAt(elem);

                    listSimpleCustomer.Add(Customer);
                    // The list is re-sorted after every insertion. Any exception here is caught
                    // below, and the method still returns true.
                    listSimpleCustomer.Sort();
                }
            }
            catch (Exception) { }

            return res;
        }

        /// <summary>
        /// Removes the first entry with the given ID. A missing ID or an unloaded master list
        /// leaves everything as it was, and the result is always true.
        /// </summary>
        public bool RemoveCustomerFromSimpleList(int IDCustomer)
        {
            bool res = true;

            try
            {
                if (listSimpleCustomer != null)
                {
                    int elem = listSimpleCustomer.FindIndex(cust => cust.ID == IDCustomer);
                    if (elem > -1) //customer previously in list, remove
                        listSimpleCustomer.RemoveAt(elem);
                }
            }
            catch (Exception) { }

            return res;
        }

        /// <summary>
        /// Reads from the filtered list, so a count method has to run first. Returns null when no
        /// filter has been run or when Index is at or past the count.
        /// </summary>
        public BIGCustomerStaffDB GetSimpleCustomer(int Index)
        {
            if (filteredListSimpleCustomer != null && Index < filteredListSimpleCustomer.Count)
                return filteredListSimpleCustomer[Index];

            return null;
        }

        /// <summary>
        /// Drops both the master and the filtered list. Add and Remove then do nothing until the
        /// master list is assigned again.
        /// </summary>
        public void ClearSimpleCustomerList()
        {
            if (listSimpleCustomer != null)
            {
                listSimpleCustomer.Clear();
                listSimpleCustomer = null;
            }

            if (filteredListSimpleCustomer != null)
            {
                filteredListSimpleCustomer.Clear();
                filteredListSimpleCustomer = null;
            }
        }
        #endregion

        #region SIMPLE STAFF
        /// <summary>
        /// Loads every record of the enterprise-staff type into listSimpleStaff through the out
        /// argument. Returns false without querying when bigQuery is null.
        /// </summary>
        public bool LoadSimpleStaff()
        {
            // The clear runs first, so a missing query object leaves the list null instead of
            // holding earlier data.
            ClearSimpleStaffList();
            return bigQuery != null && bigQuery.GetCustomerStaffByType(CustomerStaffTypeID.ENTERPRISE_STAFF, out listSimpleStaff, true);
        }

        /// <summary>
        /// Surname is matched as a case-insensitive prefix here, not as a substring: "ro" keeps
        /// Rossi but not Ferro. "%" gets no special handling in this method.
        /// </summary>
        public int SimpleStaffCount(string SurnameStartsWith, string MailContainsText)
        {
            if (filteredListSimpleStaff != null)
            {
                filteredListSimpleStaff.Clear();
                filteredListSimpleStaff = null;
            }

            filteredListSimpleStaff = new List<BIGCustomerStaffDB>();
            string surnameStartWith = Conversion.DelphiValueToString(SurnameStartsWith);
            if (surnameStartWith.Length > 0)
                filteredListSimpleStaff = listSimpleStaff.FindAll(cust => cust.Surname.ToUpper().StartsWith(surnameStartWith.ToUpper()));
            else
                filteredListSimpleStaff = listSimpleStaff.ToList();

            string mailContainsText = Conversion.DelphiValueToString(MailContainsText);
            // The e-mail filter runs on the surname result and keeps a record when any of its
            // three e-mail fields contains the text, ignoring case.
            if (mailContainsText != "")
                filteredListSimpleStaff = filteredListSimpleStaff.FindAll(cust => cust.Email.ToUpper().Contains(mailContainsText.ToUpper()) || cust.EmailPersonal.ToUpper().Contains(mailContainsText.ToUpper()) || cust.EmailWork.ToUpper().Contains(mailContainsText.ToUpper()));
            
            // This is the bound for GetSimpleStaff indexes.
            return filteredListSimpleStaff.Count;
        }

        /// <summary>
        /// Applies the same name, surname, plate and phone rules as SimpleCustomerNameSurnameCount,
        /// but it has no try/catch, so exceptions reach the caller.
        /// </summary>
        public int SimpleStaffNameSurnameCount(string Name, string Surname, string PlateNumber, string PhoneNumber)
        {
            if (filteredListSimpleStaff != null)
            {
                filteredListSimpleStaff.Clear();
                filteredListSimpleStaff = null;
            }

            filteredListSimpleStaff = new List<BIGCustomerStaffDB>();
            string surname = Conversion.DelphiValueToString(Surname);
            // A lone "%" means no filter for this field, and the same holds for name below.
            if (surname == "%") surname = "";

            string name = Conversion.DelphiValueToString(Name);
            if (name == "%") name = "";

            // Both fields given means both must match as substrings; only one given filters on
            // that field alone.
            if (surname.Length > 0 && name.Length > 0)
                filteredListSimpleStaff = listSimpleStaff.FindAll(cust => cust.Surname.ToUpper().Contains(surname.ToUpper()) && cust.Name.ToUpper().Contains(name.ToUpper()));
            else if (surname.Length > 0)
                filteredListSimpleStaff = listSimpleStaff.FindAll(cust => cust.Surname.ToUpper().Contains(surname.ToUpper()));
            else if (name.Length > 0)
                filteredListSimpleStaff = listSimpleStaff.FindAll(cust => cust.Name.ToUpper().Contains(name.ToUpper()));
            else
                filteredListSimpleStaff = listSimpleStaff.ToList();

            string plate = Conversion.DelphiValueToString(PlateNumber);
            string phoneNumber = Conversion.DelphiValueToString(PhoneNumber);

            // Plate and phone filters follow the name step, so all given criteria combine.
            if (plate.Trim() != "")
                filteredListSimpleStaff = filteredListSimpleStaff.FindAll(cust => cust.Plate1.ToUpper().Contains(plate.ToUpper()) || cust.Plate2.ToUpper().Contains(plate.ToUpper()) ||
                                                                                           cust.Plate3.ToUpper().Contains(plate.ToUpper()) || cust.Plate4.ToUpper().Contains(plate.ToUpper()));

            if (phoneNumber.Trim() != "")
                filteredListSimpleStaff = filteredListSimpleStaff.FindAll(cust => cust.PhonePersonal.ToUpper().Contains(phoneNumber.ToUpper()) || cust.PhoneWork.ToUpper().Contains(phoneNumber.ToUpper()) ||
                                                                                           cust.MobilePersonal.ToUpper().Contains(phoneNumber.ToUpper()) || cust.MobileWork.ToUpper().Contains(phoneNumber.ToUpper()));

            return filteredListSimpleStaff.Count;
        }

        /// <summary>
        /// Same replace-then-sort rule as AddCustomerToSimpleList, applied to the staff master
        /// list; it always returns true.
        /// </summary>
        public bool AddStaffToSimpleList(BIGCustomerStaffDB Staff)
        {
            bool res = true;

            try
            {
                if (listSimpleStaff != null)
                {
                    int elem = listSimpleStaff.FindIndex(cust => cust.ID == Staff.ID);
                    if (elem > -1) //customer previously in list, remove
                        listSimpleStaff.RemoveAt(elem);

                    listSimpleStaff.Add(Staff);
                    listSimpleStaff.Sort();
                }
            }
            catch (Exception) { }

            return res;
        }

        /// <summary>
        /// Removes the first staff entry with this ID. It does nothing when the ID is absent or the
        /// list is not loaded, and it always returns true.
        /// </summary>
        public bool RemoveStaffFromSimpleList(int IDStaff)
        {
            bool res = true;

            try
            {
                if (listSimpleStaff != null)
                {
                    int elem = listSimpleStaff.FindIndex(cust => cust.ID == IDStaff);
                    if (elem > -1) //customer previously in list, remove
                        listSimpleStaff.RemoveAt(elem);
                }
            }
            catch (Exception) { }

            return res;
        }

        /// <summary>
        /// Index is checked against the last staff filter result; null is returned when no filter
        /// has been run or Index is out of range.
        /// </summary>
        public BIGCustomerStaffDB GetSimpleStaff(int Index)
        {
            if (filteredListSimpleStaff != null && Index < filteredListSimpleStaff.Count)
                return filteredListSimpleStaff[Index];

            return null;
        }

        /// <summary>
        /// After this, LoadSimpleStaff has to run again before the count methods have a master list
        /// to filter.
        /// </summary>
        public void ClearSimpleStaffList()
        {
            if (listSimpleStaff != null)
            {
                listSimpleStaff.Clear();
                listSimpleStaff = null;
            }

            if (filteredListSimpleStaff != null)
            {
                filteredListSimpleStaff.Clear();
                filteredListSimpleStaff = null;
            }
        }
        #endregion

        #region SIMPLE GROUP
        /// <summary>
        /// Loads every record of the group type into listSimpleGroup. Returns false when bigQuery
        /// is null.
        /// </summary>
        public bool LoadSimpleGroup()
        {
            ClearSimpleGroupList();
            return bigQuery != null && bigQuery.GetCustomerStaffByType(CustomerStaffTypeID.GROUP, out listSimpleGroup, true);
        }

        /// <summary>
        /// Groups are filtered only by a case-insensitive surname prefix; an empty value copies the
        /// whole master list.
        /// </summary>
        public int SimpleGroupCount(string SurnameStartsWith)
        {
            if (filteredListSimpleGroup != null)
            {
                filteredListSimpleGroup.Clear();
                filteredListSimpleGroup = null;
            }

            filteredListSimpleGroup = new List<BIGCustomerStaffDB>();
            string surnameStartWith = Conversion.DelphiValueToString(SurnameStartsWith);
            if (surnameStartWith.Length > 0)
                filteredListSimpleGroup = listSimpleGroup.FindAll(cust => cust.Surname.ToUpper().StartsWith(surnameStartWith.ToUpper()));
            else
                filteredListSimpleGroup = listSimpleGroup.ToList();

            return filteredListSimpleGroup.Count;
        }

        /// <summary>
        /// Same name, surname, plate and phone rules as the staff version, applied to the group
        /// master list, with no exception handling.
        /// </summary>
        public int SimpleGroupNameSurnameCount(string Name, string Surname, string PlateNumber, string PhoneNumber)
        {
            if (filteredListSimpleGroup != null)
            {
                filteredListSimpleGroup.Clear();
                filteredListSimpleGroup = null;
            }

            filteredListSimpleGroup = new List<BIGCustomerStaffDB>();
            string surname = Conversion.DelphiValueToString(Surname);
            // A lone "%" means no surname filter, and the same holds for name below.
            if (surname == "%") surname = "";

            string name = Conversion.DelphiValueToString(Name);
            if (name == "%") name = "";

            if (surname.Length > 0 && name.Length > 0)
                filteredListSimpleGroup = listSimpleGroup.FindAll(cust => cust.Surname.ToUpper().Contains(surname.ToUpper()) && cust.Name.ToUpper().Contains(name.ToUpper()));
            else if (surname.Length > 0)
                filteredListSimpleGroup = listSimpleGroup.FindAll(cust => cust.Surname.ToUpper().Contains(surname.ToUpper()));
            else if (name.Length > 0)
                filteredListSimpleGroup = listSimpleGroup.FindAll(cust => cust.Name.ToUpper().Contains(name.ToUpper()));
            else
                filteredListSimpleGroup = listSimpleGroup.ToList();

            string plate = Conversion.DelphiValueToString(PlateNumber);
            string phoneNumber = Conversion.DelphiValueToString(PhoneNumber);

            // Plate and phone narrow the name result, each matching any one of its four fields.
            if (plate.Trim() != "")
                filteredListSimpleGroup = filteredListSimpleGroup.FindAll(cust => cust.Plate1.ToUpper().Contains(plate.ToUpper()) || cust.Plate2.ToUpper().Contains(plate.ToUpper()) ||
                                                                                           cust.Plate3.ToUpper().Contains(plate.ToUpper()) || cust.Plate4.ToUpper().Contains(plate.ToUpper()));

            if (phoneNumber.Trim() != "")
                filteredListSimpleGroup = filteredListSimpleGroup.FindAll(cust => cust.PhonePersonal.ToUpper().Contains(phoneNumber.ToUpper()) || cust.PhoneWork.ToUpper().Contains(phoneNumber.ToUpper()) ||
                                                                                           cust.MobilePersonal.ToUpper().Contains(phoneNumber.ToUpper()) || cust.MobileWork.ToUpper().Contains(phoneNumber.ToUpper()));

            return filteredListSimpleGroup.Count;
        }

        /// <summary>
        /// Replaces any group with the same ID and re-sorts; it always returns true and does
        /// nothing when the list is not loaded.
        /// </summary>
        public Boolean AddGroupToSimpleList(BIGCustomerStaffDB Group)
        {
            Boolean result = true;

            try
            {
                if (listSimpleGroup != null)
                {
                    int elem = listSimpleGroup.FindIndex(cust => cust.ID == Group.ID);
                    if (elem > -1) //customer previously in list, remove
                        listSimpleGroup.RemoveAt(elem);

                    listSimpleGroup.Add(Group);
                    listSimpleGroup.Sort();
                }
            }
            catch (Exception) { }

            return result;
        }

        /// <summary>
        /// Removes the first group with this ID if present; it always returns true.
        /// </summary>
        public bool RemoveGroupFromSimpleList(int IDGroup)
        {
            bool res = true;

            try
            {
                if (listSimpleGroup != null)
                {
                    int elem = listSimpleGroup.FindIndex(cust => cust.ID == IDGroup);
                    if (elem > -1) //customer previously in list, remove
                        listSimpleGroup.RemoveAt(elem);
                }
            }
            catch (Exception) { }

            return res;
        }

        /// <summary>
        /// Reads from the last group filter result; null when there is none or Index is at or past
        /// its count.
        /// </summary>
        public BIGCustomerStaffDB GetSimpleGroup(int Index)
        {
            if (filteredListSimpleGroup != null && Index < filteredListSimpleGroup.Count)
                return filteredListSimpleGroup[Index];

            return null;
        }

        /// <summary>
        /// Drops both group lists; LoadSimpleGroup refills the master list.
        /// </summary>
        public void ClearSimpleGroupList()
        {
            if (listSimpleGroup != null)
            {
                listSimpleGroup.Clear();
                listSimpleGroup = null;
            }

            if (filteredListSimpleGroup != null)
            {
                filteredListSimpleGroup.Clear();
                filteredListSimpleGroup = null;
            }
        }
        #endregion

        #region CUSTOMER STAFF

        /// <summary>
        /// Fills listCustomerStaff with records of the given type matched by surname, after
        /// clearing it. The exception reported by the query is not passed on; only the boolean
        /// result reaches the caller.
        /// </summary>
        public bool LoadCustomerStaffBySurname(string Surname, CustomerStaffTypeID Type)
        {
            Exception exception = null;
            ClearCustomerStaffList();
            string surname = Conversion.DelphiValueToString(Surname);
            return bigQuery != null && bigQuery.GetCustomerStaffBySurnameAndType(surname, Type, out listCustomerStaff, out exception);
        }

        /// <summary>
        /// Return active customer list count
        /// </summary>
        public Int32 CustomerStaffCount()
        {
            // Zero when no load has run or the last load left the list null.
            if (listCustomerStaff != null) return listCustomerStaff.Count;
            return 0;
        }
        /// <summary>
        /// Serves the list filled by whichever customer-staff load ran last; null when nothing is
        /// loaded or Index is at or past the count.
        /// </summary>
        public BIGCustomerStaffDB GetCustomerStaff(int Index)
        {
            if (listCustomerStaff != null && Index < listCustomerStaff.Count)
                return listCustomerStaff[Index];
            
            return null;
        }

        /// <summary>
        /// Queries the database directly instead of reading the loaded list.
        /// </summary>
        public BIGCustomerStaffDB GetCustomerStaffByID(int ID)
        {
            BIGCustomerStaffDB customerStaff = null;
            Exception exception = null;

            // When the query reports failure, null is returned even if the out argument was set.
            if (!bigQuery.GetCustomerStaffByID(ID, out customerStaff, out exception, false))
                customerStaff = null;

            return customerStaff;
        }

        /// <summary>
        /// Only listCustomerStaff is cleared; the Simple* lists are left alone.
        /// </summary>
        public void ClearCustomerStaffList()
        {
            if (listCustomerStaff != null)
            {
                listCustomerStaff.Clear();
                listCustomerStaff = null;
            }
        }
           
        /// <summary>
        /// The new record takes the shared logger by reference and the connection, trace and
        /// cryptography settings of the current query object, plus the creator's ID.
        /// </summary>
        public BIGCustomerStaffDB GetNewCustomerStaff(int IdUserCreator)
        {
            return new BIGCustomerStaffDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive, bigQuery.UseCryptographyOncustomerStaffData, IdUserCreator);
        }

        /// <summary>
        /// Passes the call on to the query object; its exception output is dropped.
        /// </summary>
        public Boolean GetCurrentCustomerStaffState(Int32 CustomerStaffID, Boolean IsHotelVersion, out CustomerStaffState CurrentCustomerStaffState)
        {
            Exception exception = null;
            return bigQuery.GetCurrentCustomerStaffState(CustomerStaffID, IsHotelVersion, out CurrentCustomerStaffState, out exception);
        }

        /// <summary>
        /// Import runs in the query object; a failure message comes back through Error.
        /// </summary>
        public bool ImportCustomersStaffsFromXLS(CustomerStaffTypeID TypeID, string FileName, out string Error)
        {
            return bigQuery.ImportCustomerStaffFromXLS(TypeID, FileName, out Error);
        }

        /// <summary>
        /// Same as the plain import but driven by a configuration file and an import ID; the server
        /// object is passed on by reference.
        /// </summary>
        public bool ImportCustomersStaffsFromXLSWithFileConfiguration(ref BIGServer3.BIGServer BIGServer, CustomerStaffTypeID TypeID, string FileName, string ConfigFileName, int ImportID, out string Error)
        {
            return bigQuery.ImportCustomerStaffFromXLSWithFileConfiguration(ref BIGServer,TypeID, FileName, ConfigFileName, ImportID, out Error);
        }
        #endregion

        #region CARD

        /// <summary>
        /// Looks up the plant code of a card; the boolean reports whether it was found.
        /// </summary>
        public bool GetPlantCodeByCardID(int CardID, out int PlantCode)
        {
            return bigQuery.GetPlantCodeByCardID(CardID, out PlantCode);
        }

        /// <summary>
        /// Returns the manufacturer system stored for the card.
        /// </summary>
        public ManufacturerSystem GetAccessManufacturerSystemByCardID(int CardID)
        {
            return bigQuery.GetAccessManufacturerSystemByCardID(CardID);
        }

        /// <summary>
        /// Asks the query object for a new card identification for this customer and card kind.
        /// </summary>
        public Int32 GetNewCardIdentificationByIDCustomer(Int32 IDCustomerStaff, CardKind CardKind)
        {
            return bigQuery.GetNewCardIDByIDCustomer(IDCustomerStaff, CardKind);
        }

        /// <summary>
        /// Reports whether the environment is busy in the period; NameCustomer comes from the
        /// query.
        /// </summary>
        public Boolean GetRoomBusyInPeriod(Int32 IDEnvironment, DateTime StartDate, DateTime EndDate, out String NameCustomer)
        {
            NameCustomer = "";
            return bigQuery.GetRoomBusyInPeriod(IDEnvironment, StartDate, EndDate, out NameCustomer);
        }

        /// <summary>
        /// Allocates a new card number for a manufacturer system. Only the values listed below get
        /// a number; any other value returns 0, so callers should treat 0 as nothing allocated.
        /// </summary>
        public UInt64 GetNewCardNumber(ManufacturerSystem ManufacturerSystem, CardType CardType)
        {
            UInt64 number = 0;

            switch (ManufacturerSystem)
            {
                // All of these values use the same per-manufacturer allocation.
                case (ManufacturerSystem)2:
                case (ManufacturerSystem)3:
                case (ManufacturerSystem)4:
                case (ManufacturerSystem)5:
                case (ManufacturerSystem)6:
                case (ManufacturerSystem)7:
                case (ManufacturerSystem)8:
                case (ManufacturerSystem)11:
                case (ManufacturerSystem)14:
                case (ManufacturerSystem)17:
                case (ManufacturerSystem)19:
                case (ManufacturerSystem)23:
                case (ManufacturerSystem)24:
                case (ManufacturerSystem)28:
                case (ManufacturerSystem)30:
                case (ManufacturerSystem)34:
                case (ManufacturerSystem)35:
                case (ManufacturerSystem)36:
                    number = bigQuery.GetNewCardNumber(ManufacturerSystem, CardType);
                    break;

                //shared range of card number
                case (ManufacturerSystem)9:
                    // This value draws from a range bounded by the class's
                    // cardNumberRange_MinValue and cardNumberRange_MaxValue fields.
                    number = bigQuery.GetNewCardNumberInRange(ManufacturerSystem, cardNumberRange_MinValue, cardNumberRange_MaxValue);
                    break;
            }            

            return number;
        }

        /// <summary>
        /// Loads the customer's cards into listCard; by default only valid cards are asked for.
        /// </summary>
        public bool LoadCardsByCustomerStaffID(Int32 IDCustomerStaff, Boolean OnlyValid = true)
        {
            ClearCardList();
            return bigQuery != null && bigQuery.GetCardsByIDCustomerStaff(IDCustomerStaff, OnlyValid, out listCard);
        }

        /// <summary>
        /// Loads valid cards linked to the environment through a valid, unlocked CARD_ENVIRONMENT
        /// row. CardState DONT_CARE, BusWritten -1, any Expired value other than 0 or 1, and a
        /// negative CardKind each leave their filter out.
        /// </summary>
        public bool LoadCardsActiveByEnvironment(Int32 IDEnvironment, CardState CardState, Int32 BusWritten, Int32 Expired, Int32 CardKind)
        {
            ClearCardList();

            if (bigQuery != null)
            {
                // IDEnvironment 5 gives "CARDS.ID IN (SELECT ID_CARD FROM CARD_ENVIRONMENT WHERE
                // VALID = 1 AND LOCKED = 0 AND ID_ENVIRONMENT = 5) AND CARDS.VALID = 1", and the
                // optional filters are appended after it.
                String whereClause = " CARDS.ID IN (SELECT ID_CARD FROM CARD_ENVIRONMENT WHERE VALID = 1 AND LOCKED = 0 AND ID_ENVIRONMENT = " + IDEnvironment + ")" +
                                     "  AND CARDS.VALID = 1";

                if (CardState != CardState.CARD_STATE_DONT_CARE)
                    whereClause = whereClause + " AND CARDS.STATE = " + (int)CardState;

                if (BusWritten != -1)
                    whereClause = whereClause + " AND CARDS.BUS_WRITTEN = " + BusWritten;

                // Expired 0 keeps cards whose expiration is now or later; 1 keeps those whose
                // expiration is now or earlier.
                if (Expired == 0)
                    whereClause = whereClause + " AND CARDS.EXPIRATION_DATE >= GETDATE()";
                else if (Expired == 1)
                    whereClause = whereClause + " AND CARDS.EXPIRATION_DATE <= GETDATE()";

                if (CardKind >= 0)
                    whereClause = whereClause + " AND CARDS.CARD_KIND = " + CardKind;

                return bigQuery.GetCardsByWhereClause(whereClause, out listCard);
            }

            return false;
        }

        /// <summary>
        /// Loads customers who own a valid card linked, through a valid and unlocked link, to any
        /// environment bound to this exact address. Card filters follow the same -1, DONT_CARE and
        /// 0/1 rules as LoadCardsActiveByEnvironment.
        /// </summary>
        public bool LoadCustomerActiveOnEnvironmentByAddress(String Address, CardState CardState, Int32 BusWritten, Int32 Expired)
        {
            Exception ex = null;
            ClearCustomerStaffList();

            if (bigQuery != null)
            {
                // A null address becomes empty, and single quotes are doubled so the value stays
                // one SQL string literal. The subquery on CARDS is opened here and left open so
                // the card filters below land inside it.
                String whereClause = " CUSTOMERS_STAFF.ID IN (SELECT ID_CUSTOMER FROM CARDS WHERE CARDS.ID IN (SELECT ID_CARD FROM CARD_ENVIRONMENT WHERE VALID = 1 AND LOCKED = 0" +
                                                    " AND ID_ENVIRONMENT IN (SELECT [ID_ENVIRONMENT] FROM ENVIRONMENT_ADDRESSES INNER JOIN ADDRESSES ON ADDRESSES.ID = ENVIRONMENT_ADDRESSES.ID_ADDRESS WHERE ADDRESS = '" + (Address ?? "").Replace("'", "''") + "'))" +
                                     "  AND CARDS.VALID = 1";

                if (CardState != CardState.CARD_STATE_DONT_CARE)
                    whereClause = whereClause + " AND CARDS.STATE = " + (int)CardState;

                if (BusWritten != -1)
                    whereClause = whereClause + " AND CARDS.BUS_WRITTEN = " + BusWritten;

                if (Expired == 0)
                    whereClause = whereClause + " AND CARDS.EXPIRATION_DATE >= GETDATE()";
                else if (Expired == 1)
                    whereClause = whereClause + " AND CARDS.EXPIRATION_DATE <= GETDATE()";

                // Closes the CARDS subquery and asks the database to order by surname, then name.
                whereClause = whereClause + ") ORDER BY SURNAME, NAME";

                var result = bigQuery.GetCustomerStaffByWhereClause(whereClause, out listCustomerStaff, out ex, false);
                // The list is re-sorted in memory by surname. OrderBy is stable, so records with
                // the same surname keep the database's name order.
                listCustomerStaff = listCustomerStaff.OrderBy(o => o.Surname).ToList();
                return result;
            }

            return false;
        }

        /// <summary>
        /// Same customer query as the address version, but for one environment ID and without any
        /// ordering.
        /// </summary>
        public bool LoadCustomerActiveByEnvironment(Int32 IDEnvironment, CardState CardState, Int32 BusWritten, Int32 Expired)
        {
            Exception ex = null;
            ClearCustomerStaffList();

            if (bigQuery != null)
            {
                String whereClause = " CUSTOMERS_STAFF.ID IN (SELECT ID_CUSTOMER FROM CARDS WHERE CARDS.ID IN (SELECT ID_CARD FROM CARD_ENVIRONMENT WHERE VALID = 1 AND LOCKED = 0" +
                                                    " AND ID_ENVIRONMENT = " + IDEnvironment + ")" +
                                     "  AND CARDS.VALID = 1";

                if (CardState != CardState.CARD_STATE_DONT_CARE)
                    whereClause = whereClause + " AND CARDS.STATE = " + (int)CardState;

                if (BusWritten != -1)
                    whereClause = whereClause + " AND CARDS.BUS_WRITTEN = " + BusWritten;

                if (Expired == 0)
                    whereClause = whereClause + " AND CARDS.EXPIRATION_DATE >= GETDATE()";
                else if (Expired == 1)
                    whereClause = whereClause + " AND CARDS.EXPIRATION_DATE <= GETDATE()";

                // Closes the CARDS subquery opened at the start of the clause.
                whereClause = whereClause + ")";

                return bigQuery.GetCustomerStaffByWhereClause(whereClause, out listCustomerStaff, out ex, false);
            }

            return false;
        }

        /// <summary>
        /// Loads the cards of every customer whose ID_GROUP is this group. OnlyWritten adds a STATE
        /// = 1 condition.
        /// </summary>
        public bool LoadCardsByGroupID(Int32 IDGroup, Boolean OnlyWritten)
        {
            ClearCardList();

            if (bigQuery != null)
            {
                String whereClause = " ID_CUSTOMER IN (SELECT ID FROM CUSTOMERS_STAFF WHERE ID_GROUP = " + IDGroup + ")";

                if (OnlyWritten == true)
                    whereClause = whereClause + " AND STATE = " + 1;

                return bigQuery.GetCardsByWhereClause(whereClause, out listCard);
            }

            return false;
        }

        /// <summary>
        /// Loads cards by device through the query object; EnvCard_Valid is passed on unchanged.
        /// </summary>
        public bool LoadCardsByDeviceID(Int32 IDDevice, Boolean EnvCard_Valid)
        {
            ClearCardList();
            return bigQuery != null && bigQuery.GetCardsByDeviceID(IDDevice, EnvCard_Valid, out listCard, false);
        }

        /// <summary>
        /// Loads every card whose MANUFACTURER_SYSTEM column equals the enum's integer value.
        /// </summary>
        public bool LoadCardsByManufacturerSystem(ManufacturerSystem ManufacturerSystem)
        {
            ClearCardList();
            return bigQuery != null && bigQuery.GetCardsByWhereClause("CARDS.MANUFACTURER_SYSTEM = " + (int)ManufacturerSystem, out listCard);
        }

        /// <summary>
        /// Loads cards matching the given codes and card kind into listCard, after clearing it.
        /// </summary>
        public bool LoadCardsByCardsCodeAndCardKind(string CardsCode, CardKind CardKind)
        {
            ClearCardList();
            return bigQuery != null && bigQuery.GetCardsByCardCodesAndCardKind(CardsCode, CardKind, out listCard);
        }

        /// <summary>
        /// Same inputs as LoadCardsByCardsCodeAndCardKind, but filled through the query object's
        /// GetAll variant.
        /// </summary>
        public bool LoadAllCardsByCardsCodeAndCardKind(string CardsCode, CardKind CardKind)
        {
            ClearCardList();
            return bigQuery != null && bigQuery.GetAllCardsByCardCodesAndCardKind(CardsCode, CardKind, out listCard);
        }
        #endregion
    }
}
