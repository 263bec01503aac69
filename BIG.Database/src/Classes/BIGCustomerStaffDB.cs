using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using BIG.Shared.Classes;
using BIG.Static;
using BIGServer3;
using Enum = BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// One row of CUSTOMERS_STAFF: a guest, a member of staff or a group (IDType, see
    /// Enum.CustomerStaffTypeID). The columns are the ones BIGQuery.CustomerStaffDataRow reads (the
    /// reader behind GetCustomerStaffByID). When UseCryptographyOncustomerStaffData is set the
    /// personal columns, passwords included, are stored encrypted the way that reader decrypts them.
    /// Members of a group point at the group's row through ID_GROUP.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGCustomerStaffDB : BIGAbstractClassDB, IBIGCustomerStaffDB
    {
        /// <summary>
        /// Algorithm and key of the encrypted columns, the same ones BIGQuery.CustomerStaffDataRow
        /// (the reader behind GetCustomerStaffByWhereClause and GetCustomerStaffByID) decrypts with.
        /// </summary>
        private const Enum.CryptographyAlgorithm CRYPTO_ALGORITHM = Enum.CryptographyAlgorithm.CNG;
        private const string CRYPTO_KEY = "<ENCRYPTION_KEY>";

        private BIGQuery bigQuery;

        #region fields
        private int idType = (int)Enum.CustomerStaffTypeID.Customer;
        private string title = "";
        private string surname = "";
        private string name = "";
        private string address = "";
        private string city = "";
        private string province = "";
        private string cap = "";
        private string companyFunction = "";
        private string phone = "";
        private string phonePersonal = "";
        private string phoneWork = "";
        private string mobile = "";
        private string mobilePersonal = "";
        private string mobileWork = "";
        private string fax = "";
        private string faxPersonal = "";
        private string faxWork = "";
        private string email = "";
        private string emailPersonal = "";
        private string emailWork = "";
        private string password = "";
        private string password2 = "";
        private string vat = "";
        private string fiscal = "";
        private string plate1 = "";
        private string plate2 = "";
        private string plate3 = "";
        private string plate4 = "";
        private Enum.DocumentType documentType = Enum.DocumentType.IdentityCard;
        private string documentNumber = "";
        private string nationality = "";
        private string notes = "";
        private Image photo = null;
        private bool photoChanged = false;
        private int idPhoto = -1;
        private Enum.CustomerStaffState state = Enum.CustomerStaffState.Active;
        private string customerCode = "";
        private string customerCode2 = "";
        private int nCards = 0;
        private bool useCryptographyOncustomerStaffData = false;
        private int idCreatorUser = -1;
        private DateTime creationDate = DateTime.Now;
        private string companyName = "";
        private string officeName = "";
        private string assignment = "";
        private bool reservedAreaAccess = false;
        private string birthPlace = "";
        private DateTime dateOfBirth = DateTime.MinValue;
        private string professionalOrder1 = "";
        private string professionalOrder1City = "";
        private string professionalOrder2 = "";
        private string professionalOrder2City = "";
        private bool accreditedProfessional = false;
        private bool trusteeRegister = false;
        private bool speaker = false;
        private bool assembly = false;
        private int idCompany = -1;
        private int seatsNumber = 0;
        private DateTime lastAccessDate = DateTime.MinValue;
        private int idGroup = -1;
        private string groupName = "";
        private bool groupChanged = false;
        private int idUserAssociated = -1;
        private BIGUserDB userAssociated = null;
        private string pcName = "";

        private List<CustomerStaffMinimal> customerStaffAssociated = new List<CustomerStaffMinimal>();
        private List<CustomerStaffMinimal> customerStaffFree = new List<CustomerStaffMinimal>();
        #endregion

        /// <summary>
        /// Values as last loaded or saved, by column name; SaveChanges writes and traces only the
        /// columns whose value differs.
        /// </summary>
        private Dictionary<string, object> previousValues = new Dictionary<string, object>();

        #region constructors
        public BIGCustomerStaffDB() : base()
        { }

        public BIGCustomerStaffDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
            // Stored the way the readers read it: the plant's setting, as BIGQuery's constructor reads it.
            useCryptographyOncustomerStaffData = DB.GetDatabaseParameterAsBool(DBConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", true, true);
        }

        public BIGCustomerStaffDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive, bool UseCryptographyOncustomerStaffData)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
            useCryptographyOncustomerStaffData = UseCryptographyOncustomerStaffData;
        }

        public BIGCustomerStaffDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive, bool UseCryptographyOncustomerStaffData, int IdCreatorUser)
            : this(ref BIGLogger, DBConnectionString, TraceActive, UseCryptographyOncustomerStaffData)
        {
            idCreatorUser = IdCreatorUser;
        }

        public BIGCustomerStaffDB(Logger Logger, BIGQuery BIGQuery) : base(Logger, BIGQuery)
        {
            bigQuery = BIGQuery;
            if (BIGQuery != null) useCryptographyOncustomerStaffData = BIGQuery.UseCryptographyOncustomerStaffData;
        }
        #endregion

        #region properties
        public int IDType { get { return idType; } set { idType = value; } }
        public string Title { get { return title; } set { title = Conversion.DelphiValueToString(value); } }
        public string Surname { get { return surname; } set { surname = Conversion.DelphiValueToString(value); } }
        public string Name { get { return name; } set { name = Conversion.DelphiValueToString(value); } }
        public string Address { get { return address; } set { address = Conversion.DelphiValueToString(value); } }
        public string City { get { return city; } set { city = Conversion.DelphiValueToString(value); } }
        public string Province { get { return province; } set { province = Conversion.DelphiValueToString(value); } }
        public string Cap { get { return cap; } set { cap = Conversion.DelphiValueToString(value); } }
        public string CompanyFunction { get { return companyFunction; } set { companyFunction = Conversion.DelphiValueToString(value); } }
        public string Phone { get { return phone; } set { phone = Conversion.DelphiValueToString(value); } }
        public string PhonePersonal { get { return phonePersonal; } set { phonePersonal = Conversion.DelphiValueToString(value); } }
        public string PhoneWork { get { return phoneWork; } set { phoneWork = Conversion.DelphiValueToString(value); } }
        public string Mobile { get { return mobile; } set { mobile = Conversion.DelphiValueToString(value); } }
        public string MobilePersonal { get { return mobilePersonal; } set { mobilePersonal = Conversion.DelphiValueToString(value); } }
        public string MobileWork { get { return mobileWork; } set { mobileWork = Conversion.DelphiValueToString(value); } }
        public string Fax { get { return fax; } set { fax = Conversion.DelphiValueToString(value); } }
        public string FaxPersonal { get { return faxPersonal; } set { faxPersonal = Conversion.DelphiValueToString(value); } }
        public string FaxWork { get { return faxWork; } set { faxWork = Conversion.DelphiValueToString(value); } }
        public string Email { get { return email; } set { email = Conversion.DelphiValueToString(value); } }
        public string EmailPersonal { get { return emailPersonal; } set { emailPersonal = Conversion.DelphiValueToString(value); } }
        public string EmailWork { get { return emailWork; } set { emailWork = Conversion.DelphiValueToString(value); } }
        public string Password { get { return password; } set { password = Conversion.DelphiValueToString(value); } }
        public string Password2 { get { return password2; } set { password2 = Conversion.DelphiValueToString(value); } }
        public string Vat { get { return vat; } set { vat = Conversion.DelphiValueToString(value); } }
        public string Fiscal { get { return fiscal; } set { fiscal = Conversion.DelphiValueToString(value); } }
        public string Plate1 { get { return plate1; } set { plate1 = Conversion.DelphiValueToString(value); } }
        public string Plate2 { get { return plate2; } set { plate2 = Conversion.DelphiValueToString(value); } }
        public string Plate3 { get { return plate3; } set { plate3 = Conversion.DelphiValueToString(value); } }
        public string Plate4 { get { return plate4; } set { plate4 = Conversion.DelphiValueToString(value); } }
        public Enum.DocumentType DocumentType { get { return documentType; } set { documentType = value; } }
        public string DocumentNumber { get { return documentNumber; } set { documentNumber = Conversion.DelphiValueToString(value); } }
        public string Nationality { get { return nationality; } set { nationality = Conversion.DelphiValueToString(value); } }
        public string Notes { get { return notes; } set { notes = Conversion.DelphiValueToString(value); } }
        public Image Photo { get { return photo; } set { photo = value; photoChanged = true; } }
        public int IdPhoto { get { return idPhoto; } set { idPhoto = value; } }
        public Enum.CustomerStaffState State { get { return state; } set { state = value; } }
        public string CustomerCode { get { return customerCode; } set { customerCode = Conversion.DelphiValueToString(value); } }
        public string CustomerCode2 { get { return customerCode2; } set { customerCode2 = Conversion.DelphiValueToString(value); } }
        public int NCards { get { return nCards; } set { nCards = value; } }
        public bool UseCryptographyOncustomerStaffData { get { return useCryptographyOncustomerStaffData; } set { useCryptographyOncustomerStaffData = value; } }
        public int IdCreatorUser { get { return idCreatorUser; } set { idCreatorUser = value; } }
        public DateTime CreationDate { get { return creationDate; } set { creationDate = value; } }
        public string CompanyName { get { return companyName; } set { companyName = Conversion.DelphiValueToString(value); } }
        public string OfficeName { get { return officeName; } set { officeName = Conversion.DelphiValueToString(value); } }
        public string Assignment { get { return assignment; } set { assignment = Conversion.DelphiValueToString(value); } }
        public bool ReservedAreaAccess { get { return reservedAreaAccess; } set { reservedAreaAccess = value; } }
        public string BirthPlace { get { return birthPlace; } set { birthPlace = Conversion.DelphiValueToString(value); } }
        public DateTime DateOfBirth { get { return dateOfBirth; } set { dateOfBirth = value; } }
        public string ProfessionalOrder1 { get { return professionalOrder1; } set { professionalOrder1 = Conversion.DelphiValueToString(value); } }
        public string ProfessionalOrder1City { get { return professionalOrder1City; } set { professionalOrder1City = Conversion.DelphiValueToString(value); } }
        public string ProfessionalOrder2 { get { return professionalOrder2; } set { professionalOrder2 = Conversion.DelphiValueToString(value); } }
        public string ProfessionalOrder2City { get { return professionalOrder2City; } set { professionalOrder2City = Conversion.DelphiValueToString(value); } }
        public bool AccreditedProfessional { get { return accreditedProfessional; } set { accreditedProfessional = value; } }
        public bool TrusteeRegister { get { return trusteeRegister; } set { trusteeRegister = value; } }
        public bool Speaker { get { return speaker; } set { speaker = value; } }
        public bool Assembly { get { return assembly; } set { assembly = value; } }
        public int IDCompany { get { return idCompany; } set { idCompany = value; } }
        public int SeatsNumber { get { return seatsNumber; } set { seatsNumber = value; } }
        public DateTime LastAccessDate { get { return lastAccessDate; } set { lastAccessDate = value; } }
        public int IDGroup { get { return idGroup; } set { groupChanged = groupChanged || idGroup != value; idGroup = value; } }
        public string GroupName { get { return groupName; } set { groupName = Conversion.DelphiValueToString(value); } }
        public bool GroupChanged { get { return groupChanged; } set { groupChanged = value; } }
        public int IDUserAssociated { get { return idUserAssociated; } set { idUserAssociated = value; } }
        public BIGUserDB UserAssociated { get { return userAssociated; } set { userAssociated = value; } }
        public string PCName { get { return pcName; } set { pcName = Conversion.DelphiValueToString(value); } }
        #endregion

        public override string ToString()
        {
            return (surname + " " + name).Trim();
        }

        private BIGQuery GetBIGQuery()
        {
            if (bigQuery == null) bigQuery = new BIGQuery(ref bigLogger, Static.ConnectionString.GetConnectionStringForDotNet2(connectionString));
            return bigQuery;
        }

        #region columns
        /// <summary>
        /// Columns whose value is stored encrypted when UseCryptographyOncustomerStaffData is set.
        /// </summary>
        private static readonly string[] EncryptedColumns = new string[]
        {
            "TITLE", "SURNAME", "NAME", "ADDRESS", "CITY", "PROVINCE", "CAP", "COMPANY_FUNCTION", "PHONE", "PHONE_HOME", "PHONE_OFFICE",
            "MOBILE", "MOBILE_PERSONAL", "MOBILE_OFFICE", "FAX", "FAX_PERSONAL", "FAX_OFFICE", "EMAIL", "EMAIL_2", "EMAIL_OFFICE", "VAT", "FISCAL",
            "TYPE_DOCUMENT", "NDOCUMENT", "NATIONALITY", "NOTES", "PLATE1", "PLATE2", "PLATE3", "PLATE4", "COMPANY_NAME", "OFFICE_NAME",
            "ASSIGNMENT", "BIRTHPLACE", "PROFESSIONAL_ORDER_1", "PROFESSIONAL_ORDER_1_CITY", "PROFESSIONAL_ORDER_2", "PROFESSIONAL_ORDER_2_CITY", "PCNAME"
        };

        /// <summary>
        /// Plain value of every stored column (PHOTO apart), by column name.
        /// </summary>
        private Dictionary<string, object> GetColumnValues()
        {
            Dictionary<string, object> v = new Dictionary<string, object>();
            v["ID_TYPE"] = idType;
            v["TITLE"] = title ?? "";
            v["SURNAME"] = surname ?? "";
            v["NAME"] = name ?? "";
            v["ADDRESS"] = address ?? "";
            v["CITY"] = city ?? "";
            v["PROVINCE"] = province ?? "";
            v["CAP"] = cap ?? "";
            v["COMPANY_FUNCTION"] = companyFunction ?? "";
            v["PHONE"] = phone ?? "";
            v["PHONE_HOME"] = phonePersonal ?? "";
            v["PHONE_OFFICE"] = phoneWork ?? "";
            v["MOBILE"] = mobile ?? "";
            v["MOBILE_PERSONAL"] = mobilePersonal ?? "";
            v["MOBILE_OFFICE"] = mobileWork ?? "";
            v["FAX"] = fax ?? "";
            v["FAX_PERSONAL"] = faxPersonal ?? "";
            v["FAX_OFFICE"] = faxWork ?? "";
            v["EMAIL"] = email ?? "";
            v["EMAIL_2"] = emailPersonal ?? "";
            v["EMAIL_OFFICE"] = emailWork ?? "";
            v["PASSWORD"] = password ?? "";
            v["PASSWORD2"] = password2 ?? "";
            v["VAT"] = vat ?? "";
            v["FISCAL"] = fiscal ?? "";
            v["TYPE_DOCUMENT"] = documentType.ToString();
            v["NDOCUMENT"] = documentNumber ?? "";
            v["NATIONALITY"] = nationality ?? "";
            v["NOTES"] = notes ?? "";
            v["PLATE1"] = plate1 ?? "";
            v["PLATE2"] = plate2 ?? "";
            v["PLATE3"] = plate3 ?? "";
            v["PLATE4"] = plate4 ?? "";
            v["ID_PHOTO"] = idPhoto;
            v["STATE_PERSON"] = EnumToString.CustomerStaffStateAsString(state);
            v["CUSTOMER_CODE"] = customerCode ?? "";
            v["CUSTOMER_CODE2"] = customerCode2 ?? "";
            v["ID_CREATOR_USER"] = idCreatorUser > 0 ? (object)idCreatorUser : DBNull.Value;
            v["CREATION_DATE"] = creationDate;
            v["COMPANY_NAME"] = companyName ?? "";
            v["OFFICE_NAME"] = officeName ?? "";
            v["ASSIGNMENT"] = assignment ?? "";
            v["RESERVED_AREA_ACCESS"] = reservedAreaAccess;
            v["BIRTHPLACE"] = birthPlace ?? "";
            v["DATE_OF_BIRTH"] = dateOfBirth == DateTime.MinValue ? (object)DBNull.Value : dateOfBirth;
            v["PROFESSIONAL_ORDER_1"] = professionalOrder1 ?? "";
            v["PROFESSIONAL_ORDER_1_CITY"] = professionalOrder1City ?? "";
            v["PROFESSIONAL_ORDER_2"] = professionalOrder2 ?? "";
            v["PROFESSIONAL_ORDER_2_CITY"] = professionalOrder2City ?? "";
            v["ACCREDITED_PROFESSIONAL"] = accreditedProfessional;
            v["TRUSTEE_REGISTER"] = trusteeRegister;
            v["SPEAKER"] = speaker;
            v["ASSEMBLY"] = assembly;
            v["IDCOMPANY"] = idCompany;
            v["SEATSNUMBER"] = seatsNumber;
            v["ID_GROUP"] = idGroup > 0 ? (object)idGroup : DBNull.Value;
            v["ID_USER"] = idUserAssociated > 0 ? (object)idUserAssociated : DBNull.Value;
            v["PCNAME"] = pcName ?? "";
            return v;
        }

        /// <summary>
        /// Value as written to the column: encrypted where the column is stored encrypted.
        /// </summary>
        private object GetStoredValue(string Column, object Value)
        {
            if (Value is string && useCryptographyOncustomerStaffData && (Column == "PASSWORD" || Column == "PASSWORD2" || EncryptedColumns.Contains(Column)))
                return Cryptography.EncryptMessage(CRYPTO_ALGORITHM, (string)Value, CRYPTO_KEY);
            return Value;
        }

        private object GetStoredPhoto()
        {
            if (photo == null) return DBNull.Value;
            byte[] bytes = Conversion.ConvertImageToByte(photo);
            if (useCryptographyOncustomerStaffData) bytes = Cryptography.EncryptByteArray(bytes, CRYPTO_KEY);
            return bytes;
        }
        #endregion

        public override void UpdatePreviousValues()
        {
            previousValues = GetColumnValues();
            photoChanged = false;
            groupChanged = false;
        }

        #region trace
        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.AccessControl;
            traceSection = BIG.Static.Enum.BlackBox.Section.AccessControl_CustomerStaff;
            traceCategory = idType == (int)Enum.CustomerStaffTypeID.Staff ? BIG.Static.Enum.BlackBox.Category.AccessControl_CustomerStaff_Staff : BIG.Static.Enum.BlackBox.Category.AccessControl_CustomerStaff_Customer;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.Unknown;
            tableName = "CUSTOMERS_STAFF";
        }

        protected override string GetTraceKeywords()
        {
            return ToString();
        }

        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Password columns are named in the notes but their values are not written there.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool TraceAll)
        {
            string r = "";
            try
            {
                foreach (KeyValuePair<string, object> c in GetChangedColumns(TraceAll))
                {
                    bool secret = c.Key == "PASSWORD" || c.Key == "PASSWORD2";
                    object previous;
                    previousValues.TryGetValue(c.Key, out previous);
                    AddDifferenceToTraceNote(c.Key, secret ? "***" : previous, secret ? "***" : c.Value, ref r);
                }
                if (photoChanged) AddDifferenceToTraceNote("PHOTO", "", "", ref r);
            }
            catch (Exception ex)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }
            return r;
        }

        private List<KeyValuePair<string, object>> GetChangedColumns(bool All)
        {
            List<KeyValuePair<string, object>> changed = new List<KeyValuePair<string, object>>();
            foreach (KeyValuePair<string, object> c in GetColumnValues())
            {
                object previous;
                if (All || !previousValues.TryGetValue(c.Key, out previous) || !object.Equals(previous, c.Value))
                    changed.Add(c);
            }
            return changed;
        }
        #endregion

        #region save / delete
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool result = false;
            ExceptionMessage = "";
            SqlConnection cn = new SqlConnection();
            try
            {
                SetTraceDetails();
                cn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;
                cn.Open();

                List<KeyValuePair<string, object>> columns = GetChangedColumns(id == -1);
                for (int i = 0; i < columns.Count; i++)
                    cmd.Parameters.AddWithValue("@P" + i.ToString("000"), GetStoredValue(columns[i].Key, columns[i].Value));
                cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                if (photoChanged) cmd.Parameters.Add("@PHOTO", SqlDbType.VarBinary).Value = GetStoredPhoto();

                if (id == -1)
                {
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO CUSTOMERS_STAFF (" + string.Join(",", columns.Select(c => "[" + c.Key + "]")) + (photoChanged ? ",[PHOTO]" : "") + ",[USERNAME],[TIMESTAMP]) VALUES (" +
                        string.Join(",", columns.Select((c, i) => "@P" + i.ToString("000"))) + (photoChanged ? ",@PHOTO" : "") + ",@USERNAME,GETDATE()); SELECT SCOPE_IDENTITY() AS ANAID;";
                    id = Convert.ToInt32(cmd.ExecuteScalar());
                    if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Database_Insert, "INSERT INTO CUSTOMERS_STAFF", "New record ID = " + id + " " + GetSaveChangesTraceNotes(true));
                    result = true;
                }
                else if (columns.Count == 0 && !photoChanged)
                {
                    result = true;
                }
                else
                {
                    string fieldChanged = GetSaveChangesTraceNotes();
                    cmd.Parameters.AddWithValue("@ID", id);
                    string timeStampWhere = "[TIMESTAMP]=" + Static.Conversion.DateTimeToSQL(timeStamp);
                    if (timeStamp == DateTime.MinValue)
                        timeStampWhere = "[TIMESTAMP] IS NULL";
                    cmd.CommandText = "UPDATE CUSTOMERS_STAFF SET " + string.Join("", columns.Select((c, i) => "[" + c.Key + "]=@P" + i.ToString("000") + ",")) + (photoChanged ? "[PHOTO]=@PHOTO," : "") +
                        "[USERNAME]=@USERNAME,[TIMESTAMP]=GETDATE() WHERE ID=@ID AND " + timeStampWhere;
                    result = cmd.ExecuteNonQuery() > 0;
                    if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.CustomerStaffChange, "UPDATE CUSTOMERS_STAFF", fieldChanged);
                }

                if (result)
                {
                    cmd.Parameters.Clear();
                    cmd.CommandText = "SELECT [TIMESTAMP] FROM CUSTOMERS_STAFF WHERE ID=@ID";
                    cmd.Parameters.AddWithValue("@ID", id);
                    object ts = cmd.ExecuteScalar();
                    if (ts != null && ts != DBNull.Value) timeStamp = Convert.ToDateTime(ts, Static.BIG.ITCultureInfo());
                    usernameEdit = CurrentUsernameEdit;
                    UpdatePreviousValues();
                }
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SaveChanges", e.Message);
                ExceptionMessage = e.Message;
                result = false;
            }
            finally
            {
                if (cn.State != ConnectionState.Closed) cn.Close();
            }
            return result;
        }

        /// <summary>
        /// Removes the row; members of this group lose the link to it, and the cards of the person
        /// are no longer owned by anybody.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool result = false;
            SqlConnection cn = new SqlConnection();
            try
            {
                SetTraceDetails();
                cn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddWithValue("@ID", id);
                cn.Open();
                cmd.CommandText = "UPDATE CUSTOMERS_STAFF SET ID_GROUP=NULL WHERE ID_GROUP=@ID";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "DELETE FROM CUSTOMERS_STAFF WHERE ID=@ID";
                cmd.ExecuteNonQuery();
                if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.CustomerStaffRemove, "DELETE FROM CUSTOMERS_STAFF WHERE ID=" + id.ToString(), "Removed record ID = " + id + " " + ToString());
                id = -1;
                result = true;
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "Delete", e.Message);
                result = false;
            }
            finally
            {
                if (cn.State != ConnectionState.Closed) cn.Close();
            }
            return result;
        }
        #endregion

        #region cards
        /// <summary>
        /// Counts the cards of this person into NCards. OnlyValid counts VALID cards only;
        /// OnlyActive/OnlyNotActive filter on the card state (Registered or not);
        /// OnlyWritten/OnlyNotWritten on BUS_WRITTEN.
        /// </summary>
        public void LoadNumberOfCards(bool OnlyValid = true, bool OnlyActive = false, bool OnlyNotActive = false, bool OnlyWritten = false, bool OnlyNotWritten = false)
        {
            string where = "ID_CUSTOMER=@ID";
            if (OnlyValid) where += " AND VALID=1";
            if (OnlyActive) where += " AND [STATE]=" + ((int)Enum.CardState.Registered).ToString();
            if (OnlyNotActive) where += " AND [STATE]<>" + ((int)Enum.CardState.Registered).ToString();
            if (OnlyWritten) where += " AND BUS_WRITTEN=1";
            if (OnlyNotWritten) where += " AND ISNULL(BUS_WRITTEN,0)=0";
            SqlConnection cn = new SqlConnection(connectionString);
            try
            {
                SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM CARDS WHERE " + where, cn);
                cmd.Parameters.AddWithValue("@ID", id);
                cn.Open();
                nCards = Convert.ToInt32(cmd.ExecuteScalar());
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "LoadNumberOfCards", e.Message);
            }
            finally
            {
                if (cn.State != ConnectionState.Closed) cn.Close();
            }
        }
        #endregion

        #region group members
        private List<CustomerStaffMinimal> LoadMinimal(string Where)
        {
            List<CustomerStaffMinimal> result = new List<CustomerStaffMinimal>();
            List<BIGCustomerStaffDB> list;
            if (GetBIGQuery().GetCustomerStaffByWhereClause(Where, out list, true))
                foreach (BIGCustomerStaffDB cs in list)
                {
                    cs.LoadNumberOfCards(true, false, false, false, true);
                    result.Add(new CustomerStaffMinimal(cs.ID, cs.Name, cs.Surname, cs.GroupName, cs.NCards));
                }
            return result;
        }

        /// <summary>
        /// Members of this group (rows whose ID_GROUP is this ID).
        /// </summary>
        public void LoadCustomerStaffAssociated()
        {
            customerStaffAssociated = LoadMinimal("CUSTOMERS_STAFF.ID_GROUP=" + id.ToString());
        }

        public ICustomerStaffMinimal GetCustomerStaffAssociated(int Index)
        {
            return Index >= 0 && Index < customerStaffAssociated.Count ? customerStaffAssociated[Index] : null;
        }

        public int CustomerStaffAssociatedCount()
        {
            return customerStaffAssociated.Count;
        }

        /// <summary>
        /// People who may join this group: those in no group when OnlyFree, otherwise everybody who
        /// is not already a member; groups and this row itself are left out.
        /// </summary>
        public void LoadCustomerStaffFree(bool OnlyFree)
        {
            string where = "CUSTOMERS_STAFF.ID<>" + id.ToString() + " AND ISNULL(CUSTOMERS_STAFF.ID_TYPE,0)<>" + ((int)Enum.CustomerStaffTypeID.Group).ToString();
            if (OnlyFree)
                where += " AND ISNULL(CUSTOMERS_STAFF.ID_GROUP,-1)<=0";
            else
                where += " AND ISNULL(CUSTOMERS_STAFF.ID_GROUP,-1)<>" + id.ToString();
            customerStaffFree = LoadMinimal(where);
        }

        public ICustomerStaffMinimal GetCustomerStaffFree(int Index)
        {
            return Index >= 0 && Index < customerStaffFree.Count ? customerStaffFree[Index] : null;
        }

        public int CustomerStaffFreeCount()
        {
            return customerStaffFree.Count;
        }

        private bool SetGroupOf(int IDCustomerStaff, object IDGroup)
        {
            SqlConnection cn = new SqlConnection(connectionString);
            try
            {
                SqlCommand cmd = new SqlCommand("UPDATE CUSTOMERS_STAFF SET ID_GROUP=@ID_GROUP WHERE ID=@ID", cn);
                cmd.Parameters.AddWithValue("@ID_GROUP", IDGroup);
                cmd.Parameters.AddWithValue("@ID", IDCustomerStaff);
                cn.Open();
                return cmd.ExecuteNonQuery() > 0;
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SetGroupOf", e.Message);
                return false;
            }
            finally
            {
                if (cn.State != ConnectionState.Closed) cn.Close();
            }
        }

        public bool AddCustomerStaffAssociated(CustomerStaffMinimal CustomerToAdd)
        {
            if (CustomerToAdd == null || id <= 0 || !SetGroupOf(CustomerToAdd.ID, id)) return false;
            CustomerToAdd.Group = surname;
            customerStaffFree.RemoveAll(c => c.ID == CustomerToAdd.ID);
            if (!customerStaffAssociated.Exists(c => c.ID == CustomerToAdd.ID)) customerStaffAssociated.Add(CustomerToAdd);
            return true;
        }

        /// <summary>
        /// Takes the person out of this group; with ResetAccesses the accesses of the person's
        /// cards are removed as well (and from the transponders).
        /// </summary>
        public bool RemoveCustomerStaffAssociated(ref BIGServer bigServer3, CustomerStaffMinimal CustomerToAdd, bool ResetAccesses)
        {
            if (CustomerToAdd == null || !SetGroupOf(CustomerToAdd.ID, DBNull.Value)) return false;
            customerStaffAssociated.RemoveAll(c => c.ID == CustomerToAdd.ID);
            CustomerToAdd.Group = "";
            if (ResetAccesses)
            {
                List<BIGCardDB> cards;
                if (GetBIGQuery().GetCardsByIDCustomerStaff(CustomerToAdd.ID, out cards))
                {
                    List<string> instanceGUIDs = new List<string>();
                    foreach (BIGCardDB card in cards)
                        GetBIGQuery().AccessControl_RemoveAccessesToCard(ref bigServer3, usernameEdit, Environment.MachineName, card.ID, ref instanceGUIDs);
                }
            }
            return true;
        }
        #endregion
    }

    /// <summary>
    /// Short form of a person, as listed for group membership.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class CustomerStaffMinimal : ICustomerStaffMinimal
    {
        public CustomerStaffMinimal()
        { }

        public CustomerStaffMinimal(int ID, string Name, string Surname, string Group, int CardToWrite)
        {
            this.ID = ID;
            this.Name = Name;
            this.Surname = Surname;
            this.Group = Group;
            this.CardToWrite = CardToWrite;
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string Group { get; set; }
        /// <summary>
        /// Number of valid cards of the person not yet written.
        /// </summary>
        public int CardToWrite { get; set; }
    }
}
