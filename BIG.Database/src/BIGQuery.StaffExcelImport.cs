/*
 * Imports staff records from the first worksheet of an Open XML spreadsheet, and reads
 * communication log rows. The spreadsheet is imported in one of two ways: a fixed eleven-column
 * layout checked against the header row, or a column-to-field mapping loaded from a text
 * configuration file. Both import methods check every row before saving anything. They then look
 * up each person by surname, name and birth date, save only people not found, and store the
 * picture anchored in the photo cell. The configured import can also create a card for each row,
 * link it to the rooms listed in that row and optionally add the common environments. The
 * communication methods build a query, run it and turn each returned row into a list item.
 */
using System;
using BIG.Shared.Classes;
using BIG.Static;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using BIG.Database.Classes;
using System.Net.Mail;

using System.IO;
using BIGServer3;
using AccessControlImportableFieldByXls = BIG.Static.Enum.AccessControlImportableFieldByXls;


namespace BIG.Database{
    public partial class BIGQuery{

        /// <summary>
        /// Returns true when the header matches and every data row is valid, even if some people
        /// were skipped because they already exist; Error then lists those names. Returns false
        /// with an Italian message in Error when the layout is wrong, a row is bad, no worksheet is
        /// found or an exception occurs. Rows are saved only after the whole sheet has been
        /// checked, so a single bad row means nothing is written.
        /// </summary>
        public bool ImportCustomerStaffFromXLS(BIG.Static.Enum.CustomerStaffTypeID TypeID, string FileName, out string Error)
        {
            bool ret = false;
            Error = "";
            // Ok tracks whether the header layout is right and ok tracks whether the row data is
            // right. The result at the end needs both to be true.
            bool Ok = true;
            bool ok = true;

            // This count must equal the length of columnsOrder, because both the header loop and
            // the row loop index columnsOrder with positions below it.
            int cols = 11;
            string curCell = "";

            // Expected header texts in uppercase and in fixed order. Each header cell is
            // uppercased and has its newlines removed before it is compared with the entry at the
            // same position.
            string[] columnsOrder = { "ENTE", "COMPAGNIA/UFFICIO", "GRADO", "COGNOME", "NOME", "DATA DI NASCITA", "LUOGO DI NASCITA", "INCARICO", "NOTE", "RICHIESTA ACCESSO AREE RISERVATE", "FOTO" };

            try
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(1, "ImportCustomerStaffFromXLS Started... ");
                }

                // The using block disposes the document on every path out of this block, including
                // the exceptions caught below.
                using (DocumentFormat.OpenXml.Packaging.SpreadsheetDocument spreadSheetDocument = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Open(FileName, true))
                {

                    DocumentFormat.OpenXml.Packaging.WorksheetPart worksheetPart = OpenXML.GetFirstWorksheet(spreadSheetDocument);
                    DocumentFormat.OpenXml.Packaging.WorkbookPart wbPart = OpenXML.GetWorkBook(spreadSheetDocument);

                    // A null worksheet part goes to the "file is empty" branch at the bottom
                    // instead of raising an error.
                    if (worksheetPart != null)
                    {
                        DocumentFormat.OpenXml.Spreadsheet.Row headerRow = OpenXML.GetRow(worksheetPart.Worksheet, 1);
                        // The header row must hold exactly eleven cell elements. More or fewer
                        // fails here, before any text is compared.
                        if (headerRow.ChildElements.Count != cols)
                        {
                            Ok = false;
                            Error = "La struttura del file differisce da quella attesa: Ente | Compagnia/ufficio | Grado | Cognome | Nome | Data di nascita | Luogo di nascita | Incarico | Note | Richiesta accesso aree riservate | Foto ";
                        }
                        else
                        {
                            for (int i = 0; i < headerRow.ChildElements.Count; i++)
                            {
                                // Newlines are removed rather than replaced with spaces. A header
                                // typed as "Data di \nnascita" becomes "DATA DI NASCITA" and
                                // matches. "Data di\nnascita" becomes "DATA DINASCITA" and fails.
                                curCell = OpenXML.GetCellValue(wbPart, (DocumentFormat.OpenXml.Spreadsheet.Cell)headerRow.ChildElements[i]).Replace("\n", "");
                                Ok = curCell.ToUpper() == columnsOrder[i];
                                if (Ok == false)
                                {
                                    // The column number in this message is the zero-based loop
                                    // index, so the first column is reported as 0.
                                    Error = "La colonna " + i.ToString() + " dovrebbe essere '" + columnsOrder[i] + "' ma è '" + curCell.ToUpper() + "'";
                                    break;
                                }
                            }
                        }

                        if (Ok == true)
                        {
                            if (_bigLogger != null)
                            {
                                _bigLogger.Log(1, "ImportCustomerStaffFromXLS structure of the file is correct! ");
                                _bigLogger.Log(1, "ImportCustomerStaffFromXLS check data started... ");
                            }

                            // These two lists run in parallel: index i of the staff list pairs
                            // with index i of the photo list, and the save loop below depends on
                            // that.
                            List<BIGCustomerStaffDB> customerStaffList = new List<Database.Classes.BIGCustomerStaffDB>();
                            List<BIGImageDB> photoList = new List<BIGImageDB>();

                            BIGCustomerStaffDB bigCustomerStaff = null;
                            BIGImageDB bigPhoto = null;

                            // Row 1 is the header, so data starts at row 2.
                            uint rowIndex = 2;
                            DocumentFormat.OpenXml.Spreadsheet.Row r = OpenXML.GetRow(worksheetPart.Worksheet, rowIndex);
                            // The loop ends at the first row that fails a check, because that row
                            // sets ok to false.
                            while (r != null && ok == true)
                            {
                                bigCustomerStaff = new BIGCustomerStaffDB(ref _bigLogger, _connectionString, true, useCryptographyOncustomerStaffData);
                                bigPhoto = null;


                                // When a column sets ok to false without breaking, the guard below
                                // makes the remaining columns of the row do nothing.
                                for (int colsID = 0; colsID < cols; colsID++)
                                {
                                    if (ok == true)
                                    {
                                        // Only the first ten columns are read as text and must be
                                        // non-blank. The last column reads no text, so curCell
                                        // still holds the previous column's value, and its switch
                                        // case looks up the anchored picture instead.
                                        if (colsID < cols - 1)
                                        {
                                            // Cells are taken by their position among the row's
                                            // child elements, not by column letter.
                                            curCell = OpenXML.GetCellValue(wbPart, (DocumentFormat.OpenXml.Spreadsheet.Cell)r.ChildElements[colsID]);
                                            if (curCell.Trim() == "")
                                            {
                                                ok = false;
                                                Error = "La colonna '" + columnsOrder[colsID] + "' risulta vuota nella riga " + rowIndex.ToString();
                                                // This break leaves the column loop. The row is
                                                // still added to the lists below, but the file is
                                                // rejected because ok is false.
                                                break;
                                            }
                                        }

                                        DateTime dtBirth;

                                        switch (colsID)
                                        {
                                            case 0: //ENTE 
                                                bigCustomerStaff.CompanyName = curCell;
                                                break;
                                            case 1: //COMPAGNIA/UFFICIO 
                                                bigCustomerStaff.OfficeName = curCell;
                                                break;
                                            case 2: //GRADO 
                                                bigCustomerStaff.CompanyFunction = curCell;
                                                break;
                                            case 3: //COGNOME 
                                                bigCustomerStaff.Surname = curCell;
                                                break;
                                            case 4: //NOME 
                                                bigCustomerStaff.Name = curCell;
                                                break;
                                            case 5: //DATA DI NASCITA
                                                dtBirth = DateTime.Now;
                                                // DateTime.TryParse uses the current culture, so how
                                                // a text such as "03/04/1980" is read as day and
                                                // month depends on the server settings. A failure
                                                // marks the row as wrong.
                                                if (DateTime.TryParse(curCell, out dtBirth) == true)
                                                {
                                                    bigCustomerStaff.DateOfBirth = dtBirth;
                                                }
                                                else
                                                {
                                                    // No break here. The ok guard at the top of the
                                                    // column loop skips the remaining columns.
                                                    ok = false;
                                                    Error = "La colonna '" + columnsOrder[colsID] + "' risulta incorretta nella riga " + rowIndex.ToString();
                                                }
                                                break;
                                            case 6: //LUOGO DI NASCITA 
                                                bigCustomerStaff.BirthPlace = curCell;
                                                break;
                                            case 7: //INCARICO 
                                                bigCustomerStaff.Assignment = curCell;
                                                break;
                                            case 8: //NOTE 
                                                bigCustomerStaff.Notes = curCell;
                                                break;
                                            case 9: //RICHIESTA ACCESSO AREE RISERVATE 
                                                // The comparison is made after uppercasing, so "si",
                                                // "Si" and "SI" all give true. Any other text,
                                                // including a blank-looking value that passed the
                                                // trim check, rejects the row.
                                                if (curCell.ToUpper() == "SI")
                                                {
                                                    bigCustomerStaff.ReservedAreaAccess = true;
                                                }
                                                else if (curCell.ToUpper() == "NO")
                                                {
                                                    bigCustomerStaff.ReservedAreaAccess = false;
                                                }
                                                else
                                                {
                                                    ok = false;
                                                    Error = "La colonna '" + columnsOrder[colsID] + "' risulta incorretta nella riga " + rowIndex.ToString() + "; i valori accettati sono 'SI'/'NO'";
                                                }
                                                break;
                                            case 10: //Foto
                                                     //recupero immagine 
                                                string format = "";
                                                // The picture is found by the current row index and
                                                // the column position of the photo column. The
                                                // format string is returned through the out
                                                // parameter and kept with the bytes.
                                                byte[] img = OpenXML.GetImageAnchoredToCell(worksheetPart, System.Convert.ToInt32(rowIndex), colsID, out format);
                                                // A null result and an empty byte array both count
                                                // as a missing photo, so a row that stays valid past
                                                // this column always has a non-null bigPhoto.
                                                if (img != null && img.Length > 0)
                                                {
                                                    bigPhoto = new BIGImageDB(ref _bigLogger, _connectionString, true);
                                                    bigPhoto.SetByteArray(img);
                                                    bigPhoto.Format = format;
                                                    // The hash is computed after the bytes and format
                                                    // are set, so that it reflects the stored picture.
                                                    bigPhoto.CalculateHashCode();
                                                }
                                                else
                                                {
                                                    ok = false;
                                                    Error = "Impossibile trovare l'immagine nella riga " + rowIndex.ToString() + ": verificare il corretto posizionamento all'interno della cella!";
                                                }
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                }

                                if (_bigLogger != null)
                                {
                                    if (ok == true)
                                    {
                                        _bigLogger.Log(1, "ImportCustomerStaffFromXLS data of row " + rowIndex.ToString() + " are correct! ");
                                    }
                                    else
                                    {
                                        _bigLogger.Log(1, "ImportCustomerStaffFromXLS data of row " + rowIndex.ToString() + " are incorrect! ");
                                    }
                                }

                                // Rows are added even when they failed the checks. In that case
                                // the lists are simply not used, because the save loop runs only
                                // when ok is true.
                                customerStaffList.Add(bigCustomerStaff);
                                photoList.Add(bigPhoto);

                                rowIndex++;
                                r = OpenXML.GetRow(worksheetPart.Worksheet, rowIndex);
                                // A missing row or a row with no cells ends the scan. Any rows
                                // after a blank row in the middle of the sheet are ignored.
                                if (r == null || r.ChildElements.Count == 0)
                                {
                                    break;
                                }
                            }


                            if (ok == true)
                            {
                                if (_bigLogger != null)
                                {
                                    _bigLogger.Log(1, "ImportCustomerStaffFromXLS data of the file are correct! ");
                                }

                                // Collects "Surname Name" for each person who was skipped because
                                // a matching record already exists.
                                List<string> nominativiRipetuti = new List<string>();

                                for (int i = 0; i < customerStaffList.Count; i++)
                                {
                                    List<BIGCustomerStaffDB> customerStaffListDB = null;
                                    // A false result from the lookup by surname, name and birth
                                    // date is treated as "not present", and only then is the
                                    // person saved.
                                    if (GetCustomerStaffBySurnameNameAndBirthDate(customerStaffList[i].Surname, customerStaffList[i].Name, customerStaffList[i].DateOfBirth, "VIMARUSBHIDCARDP", out customerStaffListDB) == false)
                                    {
                                        // The photo is saved first so that its database ID can be
                                        // stored on the staff record. photoList[i] is non-null
                                        // here because every row that got this far had an image.
                                        photoList[i].SaveChanges("ImportFromXls");
                                        customerStaffList[i].IdPhoto = photoList[i].ID;
                                        // Every newly saved record is set to Active and takes the
                                        // type passed in by the caller.
                                        customerStaffList[i].State = BIG.Static.Enum.CustomerStaffState.Active;
                                        customerStaffList[i].IDType = (int)TypeID;
                                        customerStaffList[i].SaveChanges("ImportFromXls");
                                        if (_bigLogger != null)
                                        {
                                            _bigLogger.Log(1, "ImportCustomerStaffFromXLS customer " + customerStaffList[i].Surname + " " + customerStaffList[i].Name + " saved! ");
                                        }
                                    }
                                    else
                                    {
                                        if (_bigLogger != null)
                                        {
                                            _bigLogger.Log(5, "ImportCustomerStaffFromXLS customer " + customerStaffList[i].Surname + " " + customerStaffList[i].Name + " already exist! ");
                                        }
                                        // Skipped people are only reported. They do not change the
                                        // method's true result.
                                        nominativiRipetuti.Add(customerStaffList[i].Surname + " " + customerStaffList[i].Name);
                                    }
                                }

                                if (nominativiRipetuti.Count >0)
                                {
                                    Error = "I seguenti nominativi non sono stati aggiunti perchè già presenti: ";
                                    for(int i=0; i<nominativiRipetuti.Count; i++)
                                    {
                                        Error += nominativiRipetuti[i] + " ,";
                                    }
                                    // Removes the trailing " ," from the name list. For example,
                                    // "…presenti: Rossi Mario ,Bianchi Anna ," ends as "…presenti:
                                    // Rossi Mario ,Bianchi Anna".
                                    Error = Error.Substring(0, Error.Length-2);
                                }

                            }
                            else
                            {
                                if (_bigLogger != null)
                                {
                                    _bigLogger.Log(DEFAULT_REFRESH_DELAY, "ImportCustomerStaffFromXLS data of the file are incorrect: " + Error);
                                }
                            }
                        }
                        else
                        {
                            if (_bigLogger != null)
                            {
                                _bigLogger.Log(DEFAULT_REFRESH_DELAY, "ImportCustomerStaffFromXLS structure of the file is incorrect :  " + Error);
                            }
                        }

                        // This line is reached both after a successful import and after a failed
                        // check. In the failed case Error already holds the reason.
                        ret = Ok && ok;
                    }
                    else
                    {
                        if (_bigLogger != null)
                        {
                            _bigLogger.Log(DEFAULT_REFRESH_DELAY, "ImportCustomerStaffFromXLS worksheet is empty!");
                        }
                        Error = "Il file risulta vuoto!";
                        ret = false;
                    }
                }

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    // Any exception, including a failure to open the file, is logged with the file
                    // name and returned as "Exception: " plus its message.
                    _bigLogger.Log(99, this.GetType().Name, "ImportCustomerStaffFromXLS FileName='" + FileName + "', exception: ", ex.Message);
                }
                Error = "Exception: " + ex.Message;
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Reads the column mapping for the configured import. A line starting with "#" sets the
        /// heading flag. Every other line must be "column,fieldNumber,obligatory", for example
        /// "C,5,1", which maps column C to the field whose enum value is 5 and marks it as
        /// required. Returns false when the file is missing or any line throws while being
        /// converted.
        /// </summary>
        private bool LoadColumnsSchemaFromConfigurationFile(string ConfigFileName, ref Dictionary<string, ImporterColumn> ColumnsSchema, out bool FirstRowIsHeading)
        {
            bool ret = true;
            FirstRowIsHeading = false;
            // The dictionary is replaced at the start, so the caller gets an empty mapping if the
            // file is missing and a partly filled one if a later line throws.
            ColumnsSchema = new Dictionary<string, ImporterColumn>();

            try
            {

                if (File.Exists(ConfigFileName) == true)
                {

                    string[] rawdata = File.ReadAllLines(ConfigFileName);

                    string[] columns_schema = new string[0];

                    for (int i = 0; i < rawdata.Length; i++)
                    {
                        // The flag is true if a "#" line contains the character 1 anywhere, so
                        // "#1" and "# heading=1" both set it. When there are several "#" lines,
                        // the last one decides.
                        if (rawdata[i].StartsWith("#"))
                        {

                            FirstRowIsHeading = rawdata[i].Contains("1");

                        }
                        else
                        {
                            // Lines that do not split into exactly three parts, blank lines
                            // included, are ignored without an error.
                            string[] datarow = rawdata[i].Split(new char[] { ',' });
                            if (datarow.Length == 3)
                            {
                                ImporterColumn ic = new ImporterColumn();
                                // The number is cast to the enum without checking that it is a
                                // defined member. An undefined value reaches the switch's default
                                // case in the import and leaves that column unused.
                                ic.Field = (AccessControlImportableFieldByXls)(System.Convert.ToInt32(datarow[1]));
                                // Any value containing a 1, such as "1" or "10", makes the column
                                // obligatory; "0" or an empty value does not.
                                ic.Obligatory = datarow[2].Contains("1");
                                // The same column letter appearing twice makes Dictionary.Add
                                // throw. The catch below then returns false.
                                ColumnsSchema.Add(datarow[0], ic);
                            }
                        }
                    }
                }
                else
                {
                    ret = false;
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "LoadColumnsSchemaFromConfigurationFile exception: ", ex.Message);
                }
                ret = false;
            }
            return ret;
        }


        /// <summary>
        /// Imports staff using the column mapping from ConfigFileName. The result is true when
        /// every row passes its checks. Already existing people and rooms that could not be found
        /// are reported in Error but do not change the result. BIGServer is passed to card
        /// creation, and ImportID is stamped on each card created.
        /// </summary>
        public bool ImportCustomerStaffFromXLSWithFileConfiguration(ref BIGServer BIGServer, BIG.Static.Enum.CustomerStaffTypeID TypeID, string FileName, string ConfigFileName, int ImportID, out string Error)
        {

            bool ret = false;
            Error = "";

            Dictionary < string, ImporterColumn> columnsConfigurationList = null;
            bool FirstRowIsHeading = false;
            // A missing or unreadable configuration file stops the import before any row is read.
            if (LoadColumnsSchemaFromConfigurationFile(ConfigFileName, ref columnsConfigurationList, out FirstRowIsHeading) == false)
            {
                Error = "Impossibile leggere il file di configurazione!";
                return false;
            }

            // ok is never reset between rows. After one row fails, later rows are still scanned
            // and their errors are appended to Error, but none of them are kept and nothing is
            // saved.
            bool ok = true;
            string curCell = "";

            try
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(1, "ImportCustomerStaffFromXLS Started... ");
                }

                using (DocumentFormat.OpenXml.Packaging.SpreadsheetDocument spreadSheetDocument = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Open(FileName, true))
                {

                    DocumentFormat.OpenXml.Packaging.WorksheetPart worksheetPart = OpenXML.GetFirstWorksheet(spreadSheetDocument);
                    DocumentFormat.OpenXml.Packaging.WorkbookPart wbPart = OpenXML.GetWorkBook(spreadSheetDocument);

                    if (worksheetPart != null)
                    {
                        // These four lists run in parallel: index i of each refers to the same
                        // valid spreadsheet row, and the save loop reads all four by the same
                        // index.
                        List<BIGCustomerStaffDB> customerStaffList = new List<Database.Classes.BIGCustomerStaffDB>();
                        List<BIGImageDB> photoList = new List<BIGImageDB>();
                        List<string> notesList = new List<string>();
                        List<DateTime> expirationDatesList = new List<DateTime>();

                        BIGCustomerStaffDB bigCustomerStaff = null;
                        BIGImageDB bigPhoto = null;
                        string notes = "";
                        DateTime expirationDate = DateTime.MinValue;
                        uint rowIndex = 1;

                        // Row 1 is skipped only when the configuration marks it as a heading.
                        if (FirstRowIsHeading)
                        {
                            rowIndex = 2;
                        }

                        DocumentFormat.OpenXml.Spreadsheet.Row r = OpenXML.GetRow(worksheetPart.Worksheet, rowIndex);
                        // The loop condition only checks for a missing row. The real stopping
                        // tests are at the bottom of the loop body.
                        while (r != null)
                        {
                            // Each row starts with a new staff object and clears the photo, notes
                            // and expiration date, so values from one row do not carry over to the
                            // next.
                            bigCustomerStaff = new BIGCustomerStaffDB(ref _bigLogger, _connectionString, true, useCryptographyOncustomerStaffData);
                            bigPhoto = null;
                            notes = "";
                            expirationDate = DateTime.MinValue;

                            foreach (string columnName in columnsConfigurationList.Keys)
                            {
                                // Cells are located by column name and row number, so cells
                                // missing from the XML can be handled. A missing cell is treated
                                // as an empty string.
                                DocumentFormat.OpenXml.Spreadsheet.Cell cell = OpenXML.GetCell(worksheetPart.Worksheet, columnName, rowIndex);

                                if (cell != null)
                                {
                                    curCell = OpenXML.GetCellValue(wbPart, cell);
                                }
                                else
                                {
                                    curCell = "";
                                }

                                // Photo columns are excluded from the blank check because their
                                // text is usually empty. The Photo case below has its own rule.
                                if(curCell.Trim() == "" && columnsConfigurationList[columnName].Obligatory == true && columnsConfigurationList[columnName].Field != AccessControlImportableFieldByXls.Photo)
                                {
                                    ok = false;
                                    Error = Error + "La colonna '" + columnName + "' risulta vuota nella riga " + rowIndex.ToString()+ ";";
                                    // Breaking here leaves the remaining columns of this row
                                    // unread. The row is then left out of the lists because ok is
                                    // false.
                                    break;
                                }

                                if (_bigLogger != null)
                                {
                                    _bigLogger.Log(1, "ImportCustomerStaffFromXLS row " + rowIndex.ToString() + " field " + columnsConfigurationList[columnName].Field.ToString() + " value " + curCell);
                                }


                                // Enum values that no case handles fall to the default case and
                                // are ignored.
                                switch (columnsConfigurationList[columnName].Field)
                                {
                                    
                                    case AccessControlImportableFieldByXls.Title: 
                                        bigCustomerStaff.Title = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.Name:
                                        bigCustomerStaff.Name = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.Surname:
                                        bigCustomerStaff.Surname = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableBirthPlace:
                                        bigCustomerStaff.BirthPlace = curCell;
                                        break;
                                    // An unparseable birth date does not reject the row.
                                    // DateOfBirth keeps whatever the new object was created with,
                                    // and that value is then used in the duplicate lookup.
                                    case AccessControlImportableFieldByXls.ImportableDateOfBirth:
                                        DateTime dtBirth = DateTime.Now;
                                        if (DateTime.TryParse(curCell, out dtBirth) == true)
                                        {
                                            bigCustomerStaff.DateOfBirth = dtBirth;
                                        }
                                        break;
                                    case AccessControlImportableFieldByXls.Notes:
                                        bigCustomerStaff.Notes = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableAddress:
                                        bigCustomerStaff.Address = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableCity:
                                        bigCustomerStaff.City = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableCap:
                                        bigCustomerStaff.Cap = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableProvince:
                                        bigCustomerStaff.Province = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableNationality:
                                        bigCustomerStaff.Nationality = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportablePhonePersonal:
                                        bigCustomerStaff.PhonePersonal = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportablePhoneWork:
                                        bigCustomerStaff.PhoneWork = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableMobilePersonal:
                                        bigCustomerStaff.MobilePersonal = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableMobileWork:
                                        bigCustomerStaff.MobileWork = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableFax:
                                        bigCustomerStaff.Fax = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableEmailWork:
                                        bigCustomerStaff.EmailWork = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportablePlate1:
                                        bigCustomerStaff.Plate1 = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportablePlate2:
                                        bigCustomerStaff.Plate2 = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableCompanyName:
                                        bigCustomerStaff.CompanyName = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableOfficeName:
                                        bigCustomerStaff.OfficeName = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableCompanyFunction:
                                        bigCustomerStaff.CompanyFunction = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableCustomerStaffAssignment:
                                        bigCustomerStaff.Assignment = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableProfessionalOrder1:
                                        bigCustomerStaff.ProfessionalOrder1 = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableProfessionalOrder1_City:
                                        bigCustomerStaff.ProfessionalOrder1City = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableProfessionalOrder2:
                                        bigCustomerStaff.ProfessionalOrder2 = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableProfessionalOrder2_City:
                                        bigCustomerStaff.ProfessionalOrder2City = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableAccreditedProfessional:
                                        // The four flag columns are converted to bool by the
                                        // shared conversion helper, not by the "SI"/"NO" rule used
                                        // in the fixed-layout import.
                                        bigCustomerStaff.AccreditedProfessional = Static.Conversion.GetBoolFromObjectValue(curCell);
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableTrusteeRegister:
                                        bigCustomerStaff.TrusteeRegister = Static.Conversion.GetBoolFromObjectValue(curCell);
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableSpeaker:
                                        bigCustomerStaff.Speaker = Static.Conversion.GetBoolFromObjectValue(curCell);
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableAssembly:
                                        bigCustomerStaff.Assembly = Static.Conversion.GetBoolFromObjectValue(curCell);
                                        break;
                                    case AccessControlImportableFieldByXls.ImportableFiscal:
                                        bigCustomerStaff.Fiscal = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.Plate3:
                                        bigCustomerStaff.Plate3 = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.Plate4:
                                        bigCustomerStaff.Plate4 = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.Photo:
                                        string format = "";
                                        // The column index given to the image lookup comes from
                                        // the first character of the configured column name only.
                                        byte[] img = OpenXML.GetImageAnchoredToCell(worksheetPart, System.Convert.ToInt32(rowIndex), OpenXML.GetColumnIDByName(columnName[0]), out format);
                                        if (img != null && img.Length > 0)
                                        {
                                            bigPhoto = new BIGImageDB(ref _bigLogger, _connectionString, true);
                                            bigPhoto.SetByteArray(img);
                                            bigPhoto.Format = format;
                                            bigPhoto.CalculateHashCode();
                                         }
                                        else
                                        {
                                            // A configured Photo column needs an anchored image in
                                            // every row, whether or not it is marked obligatory.
                                            ok = false;
                                            Error = Error + "Impossibile trovare l'immagine nella riga " + rowIndex.ToString() + ": verificare il corretto posizionamento all'interno della cella!";
                                        }
                                        break;
                                    case AccessControlImportableFieldByXls.Notes_Gestione_Tessere:
                                       // This text is not stored on the person. The card step
                                       // later splits it on ';' to get the rooms the new card is
                                       // linked to.
                                       notes = curCell;
                                        break;
                                    case AccessControlImportableFieldByXls.ExpirationDate:
                                        // When parsing fails, TryParse sets expirationDate to
                                        // DateTime.MinValue, which turns off card creation for the
                                        // row.
                                        DateTime.TryParse(curCell, out expirationDate);
                                        break;
                                    
                                    default:
                                        break;
                                }
                            }

                            if (_bigLogger != null)
                            {
                                if (ok == true)
                                {
                                    _bigLogger.Log(1, "ImportCustomerStaffFromXLS data of row " + rowIndex.ToString() + " are correct! ");
                                }
                                else
                                {
                                    _bigLogger.Log(1, "ImportCustomerStaffFromXLS data of row " + rowIndex.ToString() + " are incorrect! ");
                                }
                            }

                            // Only valid rows are added, and all four lists are added to together
                            // so that their indexes stay aligned.
                            if (ok == true)
                            {
                                customerStaffList.Add(bigCustomerStaff);
                                photoList.Add(bigPhoto);
                                notesList.Add(notes);
                                expirationDatesList.Add(expirationDate);
                            }

                            rowIndex++;
                            r = OpenXML.GetRow(worksheetPart.Worksheet, rowIndex);
                            // Scanning stops at a missing row, at a row with no cells, or at a row
                            // whose first thirty columns are all empty.
                            if (r == null || r.ChildElements.Count == 0)
                            {
                                break;
                            }
                            else
                            {
                                bool rowHasOnlyEmptyCells = true;
                                // Only column positions 0 to 29 are checked. A row with data only
                                // beyond those positions counts as empty and ends the import.
                                for(int i=0; i<30; i++)
                                {
                                    rowHasOnlyEmptyCells = (OpenXML.GetCellValue(wbPart, OpenXML.GetCell(worksheetPart.Worksheet, OpenXML.GetColumnNameByID(i).ToString(), rowIndex)) == "");
                                    if (rowHasOnlyEmptyCells == false) break;
                                }

                                if (rowHasOnlyEmptyCells == true)
                                {
                                    break;
                                }
                            }
                        }

                        if (ok == true)
                        {
                            if (_bigLogger != null)
                            {
                                _bigLogger.Log(1, "ImportCustomerStaffFromXLS data of the file are correct! ");
                            }

                            List<string> nominativiRipetuti = new List<string>();
                            List<string> environmentNotFound = new List<string>();

                            for (int i = 0; i < customerStaffList.Count; i++)
                            {
                                List<BIGCustomerStaffDB> customerStaffListDB = null;
                                // A false result from the lookup means the person is new and gets
                                // saved. A true result means the person is reused from the
                                // database instead.
                                if (GetCustomerStaffBySurnameNameAndBirthDate(customerStaffList[i].Surname, customerStaffList[i].Name, customerStaffList[i].DateOfBirth, "VIMARUSBHIDCARDP", out customerStaffListDB) == false)
                                {
                                    // The photo may be null here because a mapping with no Photo
                                    // column never creates one. The staff record is then saved
                                    // without a photo ID.
                                    if (photoList[i] != null)
                                    {
                                        photoList[i].SaveChanges("ImportFromXls");
                                        customerStaffList[i].IdPhoto = photoList[i].ID;
                                    }

                                    customerStaffList[i].State = BIG.Static.Enum.CustomerStaffState.Active;
                                    customerStaffList[i].IDType = (int)TypeID;
                                    customerStaffList[i].SaveChanges("ImportFromXls");
                                    if (_bigLogger != null)
                                    {
                                        _bigLogger.Log(1, "ImportCustomerStaffFromXLS customer " + customerStaffList[i].Surname + " " + customerStaffList[i].Name + " saved! ");
                                    }
                                }
                                else
                                {
                                    // The first stored match replaces the imported object, so the
                                    // card below is attached to the existing person and this row's
                                    // other values are discarded.
                                    customerStaffList[i]= customerStaffListDB[0];

                                    if (_bigLogger != null)
                                    {
                                        _bigLogger.Log(5, "ImportCustomerStaffFromXLS customer " + customerStaffList[i].Surname + " " + customerStaffList[i].Name + " already exist! ");
                                    }
                                    nominativiRipetuti.Add(customerStaffList[i].Surname + " " + customerStaffList[i].Name);
                                }

                                // A card is created only when the row has both a non-empty room
                                // list and an expiration date that parsed.
                                if(notesList[i]!="" && expirationDatesList[i]>DateTime.MinValue)
                                {
                                    //creo la tessera 
                                    BIGCardDB newCard = null;

                                    // The card is created for the new or reused person. If
                                    // creation returns false, the row gets no card and no
                                    // environment links.
                                    if (AccessControl_CreateNewCard(ref BIGServer, "ImportFromXls", "", customerStaffList[i], null, out newCard, BIG.Static.Enum.CardKind.CardNumberBase) == true)
                                    {
                                        //rimuovo eventuali accessi sotto
                                        ExecuteNonQueryRequest("DELETE FROM CARD_ENVIRONMENT WHERE ID_CARD = " + newCard.ID.ToString(), 30);

                                        // These values are set on the card object in memory. The
                                        // SaveChanges call in this method runs only in the branch
                                        // that assigns a card number below.
                                        newCard.ExpirationDate = expirationDatesList[i];
                                        newCard.Imported = ImportID;

                                        // Splits the room list on ';' and drops empty parts. For
                                        // example, "12;B3;" gives "12" and "B3".
                                        string[] environmentsToAssociate = notesList[i].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                        bool cardDeleted = false;
                                        for (int j=0; j<environmentsToAssociate.Length; j++)
                                        {
                                            BIGEnvironmentDB environment = null;

                                            int sn = -1;
                                            // A numeric token is compared with N_ROOM after SQL
                                            // Server TRY_PARSE converts it to int, so "7" matches
                                            // a stored "07". A room whose N_ROOM is not numeric
                                            // parses to NULL and never matches. The first returned
                                            // room is used.
                                            if (int.TryParse(environmentsToAssociate[j], out sn) == true)
                                            {
                                                List<BIGEnvironmentDB> environmentList = null;
                                                if (GetEnvironmentsByWhereClause(" TRY_PARSE(N_ROOM as int) = " + sn.ToString(), out environmentList) == true && environmentList.Count > 0)
                                                {
                                                    environment = environmentList[0];
                                                }
                                            }
                                            else
                                            {
                                                BIGEnvironmentDB env = null;
                                                // Tokens that are not numbers are looked up through
                                                // the room-number lookup.
                                                if (GetEnvironmentByRoomNumber(environmentsToAssociate[j], out env) == true)
                                                {
                                                    environment = env;
                                                }
                                            }

                                            if (environment != null)
                                            {
                                                BIG.Static.Enum.ManufacturerSystem envMs = GetAccessManufacturerSystemByEnvironmentID(environment.ID);

                                                // A link is created only when the card's
                                                // manufacturer system and the room's system are
                                                // compatible. Otherwise a message is added to Error
                                                // and the next token is processed.
                                                if (AccessControl.ManufacturerSystemsCompatible(newCard.ManufacturerSystem, envMs) == true)
                                                {
                                                    BIGCardEnvironmentDB cardEnvironment = new BIGCardEnvironmentDB(ref _bigLogger, _connectionString, traceActive);
                                                    cardEnvironment.IDCard = newCard.ID;
                                                    cardEnvironment.IDEnvironment = environment.ID;
                                                    cardEnvironment.IsValid = true;
                                                    // Every link created here uses time slot 1 and is
                                                    // marked valid.
                                                    cardEnvironment.IDTimeSlot = 1;
                                                    cardEnvironment.SaveChanges("ImportFromXls");

                                                    if (_bigLogger != null)
                                                    {
                                                        _bigLogger.Log(1, "ImportCustomerStaffFromXLS customer " + customerStaffList[i].Surname + " " + customerStaffList[i].Name + ": created relation with environment " + environment.NRoom + "! ");
                                                    }

                                                    // The card number is assigned the first time a
                                                    // compatible link is created. The manufacturer
                                                    // system is read again through the card ID, which
                                                    // now has a room link. Once CardNumber is non-zero,
                                                    // later rooms skip this block.
                                                    if (newCard.CardNumber == 0)
                                                    {
                                                        newCard.ManufacturerSystem = GetAccessManufacturerSystemByCardID(newCard.ID);
                                                        newCard.CardNumber = GetNewCardNumber(newCard.ManufacturerSystem, newCard.CardType);
                                                        newCard.SaveChanges("ImportFromXls");
                                                        if (_bigLogger != null)
                                                        {
                                                            _bigLogger.Log(1, "ImportCustomerStaffFromXLS customer " + customerStaffList[i].Surname + " " + customerStaffList[i].Name + ": saved card number " + newCard.CardNumber.ToString() + "! ");
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (_bigLogger != null)
                                                    {
                                                        _bigLogger.Log(5, "ImportCustomerStaffFromXLS customer " + customerStaffList[i].Surname + " " + customerStaffList[i].Name + ": not created relation with environment " + environment.NRoom + " because not compatible! ");
                                                    }
                                                    // Messages are appended to Error with no separator
                                                    // between them.
                                                    Error = Error+"Non è stata creata la relazione fra la tessera di " + customerStaffList[i].Surname + " " + customerStaffList[i].Name + " e l'ambiente " + environment.NRoom + " perchè non sono compatibili!";

                                                }
                                            }
                                            else
                                            {
                                                if (_bigLogger != null)
                                                {
                                                    _bigLogger.Log(DEFAULT_REFRESH_DELAY, "ImportCustomerStaffFromXLS not found environment: " + environmentsToAssociate[j]);
                                                }

                                                // One room that cannot be found deletes the whole
                                                // card and stops processing the remaining tokens.
                                                // The staff record saved above is kept.
                                                newCard.Delete("ImportFromXls");
                                                cardDeleted = true;
                                                environmentNotFound.Add(environmentsToAssociate[j]);
                                                break;
                                            }
                                            
                                        }

                                        //aggiungo accessi comuni

                                        if (_bigLogger != null)
                                        {
                                            _bigLogger.Log(DEFAULT_REFRESH_DELAY, "ImportCustomerStaffFromXLS add common access");
                                        }
                                        // cardDeleted is tested first, so the setting is not read
                                        // for a card that was deleted. If the
                                        // AddCommonAccessesToNewCard row is absent, the setting
                                        // defaults to false.
                                        if (!cardDeleted && BIG.Static.DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[0], new string[0], "NAME", "AddCommonAccessesToNewCard", "VALUE", false, true))
                                        {
                                            // Collects the IDs of every environment whose type is
                                            // Common.
                                            List<int> commonEnvironments = GetTableFieldsByQuery("SELECT ID FROM ENVIRONMENT WHERE TYPE_ENVIRONMENT=" + ((int)BIG.Static.Enum.EnvironmentType.Common).ToString());
                                            if (commonEnvironments != null && commonEnvironments.Count > 0)
                                            {
                                                BIGCardEnvironmentDB cardEnvironment = null;
                                                List<string> errors = new List<string>();

                                                for (int i2 = 0; i2 < commonEnvironments.Count; i2++)
                                                {
                                                    if (_bigLogger != null)
                                                    {
                                                        _bigLogger.Log(1, "ImportCustomerStaffFromXLS add common access " + commonEnvironments[i2].ToString());
                                                    }

                                                    // An existing link between the card and the
                                                    // environment is reused. Otherwise a new one is
                                                    // saved without the IsValid and time-slot values set
                                                    // by the room links above.
                                                    if (!GetCardEnvironmentByCardIDAndEnvironmentID(newCard.ID, commonEnvironments[i2], out cardEnvironment))
                                                    {
                                                        cardEnvironment = new BIGCardEnvironmentDB(ref _bigLogger, _connectionString, true);
                                                        cardEnvironment.IDCard = newCard.ID;
                                                        cardEnvironment.IDEnvironment = commonEnvironments[i2];
                                                        cardEnvironment.SaveChanges("importXLS");
                                                    }
                                                    // The access for each common environment is added
                                                    // whether its link was found or just created.
                                                    AccessControl_AddAccess("", "", false, cardEnvironment, newCard, ref errors, false, false);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            if (nominativiRipetuti.Count > 0)
                            {
                                // The names are joined with ", ", the last two characters are
                                // removed and a newline is appended. For example, "Rossi Mario,
                                // Bianchi Anna, " becomes "Rossi Mario, Bianchi Anna" followed by
                                // a line break.
                                Error = Error +"\r\nI seguenti nominativi non sono stati aggiunti perchè già presenti: ";
                                for (int i = 0; i < nominativiRipetuti.Count; i++)
                                {
                                    Error = Error + nominativiRipetuti[i] + ", ";
                                }
                                Error = Error.Substring(0, Error.Length - 2);
                                Error = Error + System.Environment.NewLine;
                            }

                            if (environmentNotFound.Count > 0)
                            {
                                // Room tokens that could not be found are listed in the same way.
                                // Each such token also caused its card to be deleted.
                                Error = Error + "I seguenti ambienti non sono stati trovati: ";
                                for (int i = 0; i < environmentNotFound.Count; i++)
                                {
                                    Error = Error + environmentNotFound[i] + ", ";
                                }
                                Error = Error.Substring(0, Error.Length - 2);
                                Error = Error + System.Environment.NewLine;
                            }

                        }
                        else
                        {
                            if (_bigLogger != null)
                            {
                                _bigLogger.Log(DEFAULT_REFRESH_DELAY, "ImportCustomerStaffFromXLS data of the file are incorrect: " + Error);
                            }
                        }



                        // ok is the only factor in the result. Skipped duplicates and rooms that
                        // were not found leave it true.
                        ret = ok;
                    }
                    else
                    {
                        if (_bigLogger != null)
                        {
                            _bigLogger.Log(DEFAULT_REFRESH_DELAY, "ImportCustomerStaffFromXLS worksheet is empty!");
                        }
                        Error = "Il file risulta vuoto!";
                        ret = false;
                    }
                }

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "ImportCustomerStaffFromXLS FileName='" + FileName + "', exception: ", ex.Message);
                }
                Error = "Exception: " + ex.Message;
                ret = false;
            }
            return ret;
        }


        /// <summary>
        /// Runs the SQL text and builds one item per returned row. Returns true only when at least
        /// one row came back. An empty result and an exception both return false.
        /// </summary>
        public bool GetCommunicationsByQuery(string Query, out List<BIGCommunicationsDB> BIGCommunications)
        {
            bool ret = false;

            SqlConnection conn = new SqlConnection();
            SqlDataReader rdr = null;
            SqlCommand cmd = new SqlCommand();
            // The out list is created before the try, so callers get a non-null list on every
            // path.
            BIGCommunications = new List<BIGCommunicationsDB>();
            try
            {
                BIGCommunications.Clear();

                cmd = new SqlCommand();
                conn.ConnectionString = _connectionString;
                cmd.Connection = conn;
                cmd.CommandType = System.Data.CommandType.Text;
                conn.Open();
                cmd.CommandText = Query;
                rdr = cmd.ExecuteReader();
                //Check is the reader has any rows at all before starting to read.
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        // CommunicationsData reads the reader's current row. It is called once per
                        // successful Read.
                        BIGCommunications.Add(CommunicationsData(ref rdr));
                    }
                    ret = true;
                }
                else
                {
                    ret = false;
                }
                rdr.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "GetCommunicationsByQuery query='" + Query + "', exception: ", ex.Message);
                }
                // After an exception the list may already hold the rows read before the failure,
                // even though the result is false.
                ret = false;
            }
            finally
            {
                // Closes the reader and the connection if the try block did not get to close them,
                // for example after an exception.
                if (rdr != null && rdr.IsClosed == false)
                {
                    rdr.Close();
                }
                if (conn != null && conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
            return ret;
        }


        public bool GetCommunicationsByWhereClause(string Where, out List<BIGCommunicationsDB> Communications)
        {
            // The LEFT JOIN keeps communications whose user ID matches no user. Their
            // USERNAME_USER is then NULL.
            string query = "SELECT LOG_COMMUNICATIONS.*,USERS.USERNAME AS USERNAME_USER FROM LOG_COMMUNICATIONS " +
                            " LEFT JOIN USERS ON LOG_COMMUNICATIONS.ID_USER = USERS.ID";


            // The clause is appended verbatim after WHERE. A null or empty value returns every
            // row.
            if (Where != null && Where.Length > 0)
                query += " WHERE " + Where;

            return GetCommunicationsByQuery(query, out Communications);

        }

    }
}
