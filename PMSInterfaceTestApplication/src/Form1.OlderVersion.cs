/*
 * Drives one PMSInterface object from a tabbed WinForms test form. Each button handler reads the
 * input controls on its tab and calls a single PMSInterface method. It shows any returned value in
 * the memo or a result label, keeps the interface's OperationID when it is not -1, and finishes by
 * refreshing the last-error labels through CheckErrors. The interface object is created and given
 * its database parameters in Form1_Load, so every handler relies on that load step having run
 * first. WriteLogMessage and CheckErrors move their UI updates onto the form's thread when called
 * from another thread.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using BIG.PMSInterfaceServices;
using BIG.StaticClasses;

namespace PMSInterfaceTestApplication
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// The single interface instance shared by every handler; it stays null until Form1_Load
        /// assigns it.
        /// </summary>
        BIG.PMSInterfaceServices.PMSInterface PMSInterface;

        private bool LastOpWasSuccesfull = false;
        private bool LastOpHasNoResponseReader = false;

        private bool LastOpIsWaiting = false;

        /// <summary>
        /// Starts at -1, the same sentinel the handlers test on PMSInterface.OperationID. It is
        /// overwritten only when a call reports a real ID, so it keeps the most recent valid ID
        /// across calls that produce none.
        /// </summary>
        private int LastOperationID = -1;

        /// <summary>
        /// Wait-status codes 0 to 6, each equal to its index in AWaitStatus; for example
        /// NumOperationCompleted = 2 selects "Completed".
        /// </summary>
        private const int NumOperationNotInWaiting = 0;
        private const int NumOperationIsWaiting = 1;
        private const int NumOperationCompleted = 2;
        private const int NumOperationAborted = 3;
        private const int NumOperationBad = 4;
        private const int NumOperationFailed = 5;
        private const int NumOperationTimedOut = 6;

        /// <summary>
        /// Text for each wait-status code, in code order. The status printout indexes this array
        /// directly with the converted Status value, so that value must lie in 0 to 6.
        /// </summary>
        private string[] AWaitStatus = new string[]
            {
                "Not in waiting",
                "Waiting",
                "Completed",
                "Aborted",
                "Operation id Bad",
                "Operation Failed",
                "Operation Timed out"
            };

        /// <summary>
        /// Response-status codes 0 to 6, each equal to its index in AResponseStatus.
        /// </summary>
        private const int NumResponseOpeationIDIsBad = 0;
        private const int NumResponseOpeationNotExists = 1;
        private const int NumResponseOpeationCompleted = 2;
        private const int NumResponseOpeationTimedout = 3;
        private const int NumResponseOperationTimedoutNear = 4;
        private const int NumResponseOperationAborted = 5;
        private const int NumResponseOperationFailed = 6;

        /// <summary>
        /// Text for each response-status code, in the same order as the constants above.
        /// </summary>
        private string[] AResponseStatus = new string[]
            {
                "Operationid Bad",
                "Operation not exists",
                "Operation completed",
                "Operation timed out",
                "Operation timed out near",
                "Operation aborted",
                "Operation failed"
            };

        /// <summary>
        /// Builds the controls only; the interface object is created later, in Form1_Load.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Appends one "name=value" line; for example ("Type", "2") adds "Type=2" followed by a
        /// newline.
        /// </summary>
        static private void AddStringRow(RichTextBox Memo, string name, string aValue)
        {
            Memo.AppendText(name + "=" + aValue + Environment.NewLine);
        }



        /// <summary>
        /// Sets the arrival pickers on both reservation tabs to now and the departure pickers to
        /// one day later, so the default stay is one day. It also pre-fills the customer code on
        /// the key tab with "0".
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            DateTimeArrivalDate_CreateReservation.Value = DateTime.Now;
            DateTimeDepartureDate_CreateReservation.Value = DateTime.Now.AddDays(1);
            EditCustomerCode_CreateKeyForCustomer.Text = "0";
            this.DateTimeArrivalDate_EditReservation.Value = DateTime.Now;
            this.DateTimeDepartureDate_EditReservation.Value = DateTime.Now.AddDays(1);

            // Every handler dereferences PMSInterface, so the object must be created and
            // configured here before any button is used. InitDatabaseParams receives a server
            // instance, a login name and a password.
            PMSInterface = new BIG.PMSInterfaceServices.PMSInterface();
            PMSInterface.InitDatabaseParams("dbserver.example\\SQLEXPRESS", "Sa", "<password>");
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        /// <summary>
        /// Chooses a format by comparing the runtime type name of aValue. A string is copied as is,
        /// a DateTime is written as zero-padded month/day/year hour:minute:second, and an Int32
        /// goes through ToString. A null value or any other type leaves the box unchanged.
        /// </summary>
        private static void FillTextBoxValue(TextBox ABox, Object aValue)
        {
            if ((aValue != null) && (aValue.GetType().FullName == typeof(System.String).FullName))
                ABox.Text = ((System.String)(aValue));

            if ((aValue != null) && (aValue.GetType().FullName == typeof(System.DateTime).FullName))
            {
                DateTime Moment = (System.DateTime)(aValue);

                String Year = Moment.Year.ToString();

                String Month = Moment.Month.ToString();
                // Pads one-digit parts to two digits; month 3 becomes "03". The same padding is
                // applied to day, hour, minute and second.
                if (Month.Length == 1)
                    Month = "0" + Month;

                String Day = Moment.Day.ToString();
                if (Day.Length == 1)
                    Day = "0" + Day;

                // Hour is the 0 to 23 value, so 21 stays "21" and 9 becomes "09"; the result has
                // no AM/PM marker.
                String Hour = Moment.Hour.ToString();
                if (Hour.Length == 1)
                    Hour = "0" + Hour;

                String Min = Moment.Minute.ToString();
                if (Min.Length == 1)
                    Min = "0" + Min;

                String Sec = Moment.Second.ToString();
                if (Sec.Length == 1)
                    Sec = "0" + Sec;

                // Month comes before day, then a space and the time; hour 9, minute 7, second 3
                // yields "09:07:03" after the date part.
                ABox.Text = Month + "/" + Day + "/" + Year + " " + Hour + ":" + Min + ":" + Sec;
            }

            if ((aValue != null) && (aValue.GetType().FullName == typeof(System.Int32).FullName))
            {
                System.Int32 Num = (System.Int32)(aValue);

                String Str = Num.ToString();

                ABox.Text = Str;
            }
        }

        /// <summary>
        /// Shows the full exception text in a message box whose caption is the exception's message.
        /// </summary>
        private static void Panic(RichTextBox Memo, System.Exception E)
        {
            MessageBox.Show(E.ToString(), E.Message);
        }

        /// <summary>
        /// The Hashtable indexer overwrites an existing key, so a repeated key keeps the last
        /// value. A null value is stored as null rather than as an empty string.
        /// </summary>
        private static void SaveInString(Hashtable KeyValues, String key, Object value)
        {
            if (value != null)
                KeyValues[key] = Convert.ToString(value);
            else
                KeyValues[key] = null;
        }
        
  

        /// <summary>
        /// Invoke runs the delegate on the UI thread and blocks the caller until the line has been
        /// appended, so log lines keep their call order.
        /// </summary>
        private void WriteLogMessage(string AMessage)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate()
                {
                    Memo.AppendText(AMessage + Environment.NewLine);
                }));
            }
            else
                Memo.AppendText(AMessage + Environment.NewLine);
        }



        /// <summary>
        /// Copies the interface's last error code and description into the two labels. Every
        /// operation handler calls this last, so the labels describe the call that just ran.
        /// </summary>
        private void CheckErrors()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate()
                {
                    LabelLastErrorCode.Text = PMSInterface.LastErrorCode.ToString();

                    LabelLastErrorDescription.Text = PMSInterface.LastErrorDescription;
                }));
            }
            else
            {
                LabelLastErrorCode.Text = PMSInterface.LastErrorCode.ToString();

                LabelLastErrorDescription.Text = PMSInterface.LastErrorDescription;
            }
        }

        private void ButtonClearMemo_Click(object sender, EventArgs e)
        {
            Memo.Clear();
        }

        /// <summary>
        /// Prints one block per Hashtable returned by RequiredOperationsStatus. Convert.ToString
        /// turns a missing key into an empty string, and Convert.ToInt32 turns a missing Status
        /// into 0, which prints "Not in waiting".
        /// </summary>
        private void ButtonPrintAllRequiredOperationStatus_Click(object sender, EventArgs e)
        {
            WriteLogMessage("-------------------------------------");
            WriteLogMessage("Required operation status");
            WriteLogMessage("-------------------------------------");

            foreach (System.Collections.Hashtable KeyValues in PMSInterface.RequiredOperationsStatus())
            {
                AddStringRow(Memo, "OperationID", Convert.ToString(KeyValues["OperationID"]));
                AddStringRow(Memo, "OperationCode", Convert.ToString(KeyValues["OperationCode"]));
                AddStringRow(Memo, "Type", Convert.ToString(KeyValues["Type"]));
                AddStringRow(Memo, "Status", AWaitStatus[Convert.ToInt32(KeyValues["Status"])]);

                AddStringRow(Memo, "OperationResult", Convert.ToString(KeyValues["OperationResult"]));
                AddStringRow(Memo, "ErrorCode", Convert.ToString(KeyValues["ErrorCode"]));
                AddStringRow(Memo, "ErrorDescription", Convert.ToString(KeyValues["ErrorDescription"]));

                AddStringRow(Memo, "ReservationCode", Convert.ToString(KeyValues["ReservationCode"]));

                AddStringRow(Memo, "CustomerCode", Convert.ToString(KeyValues["CustomerCode"]));

                AddStringRow(Memo, "RoomNumber", Convert.ToString(KeyValues["RoomNumber"]));

                AddStringRow(Memo, "InsertTime", Convert.ToString(KeyValues["InsertTime"]));

                // Separator between entries, written directly to the memo.
                Memo.AppendText("-------------------------------------" + Environment.NewLine);
            }
        }

        /// <summary>
        /// Shows the connection string both in the memo and in the tab's label.
        /// </summary>
        private void ButtonDBConnectionString_Click(object sender, EventArgs e)
        {
            String Result = PMSInterface.DBConnectionString;

            WriteLogMessage("DBConnectionString=" + Result);

            LabelDBConnectionString.Text = Result;

            // Same pattern in every handler: -1 means the call produced no operation ID, so the
            // previously kept ID is left as it is.
            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }
        
        /// <summary>
        /// The argument order does not follow the screen layout: reservation code, both dates,
        /// room, customer code, title, first name, surname, city. The final flag is fixed at true,
        /// whereas the edit and delete tabs pass their WriteWaiting checkbox.
        /// </summary>
        private void ButtonCreateReservation_Click(object sender, EventArgs e)
        {
            PMSInterface.CreateReservation(EditReservationCode_CreateReservation.Text,
                                        DateTimeArrivalDate_CreateReservation.Value,
                                        DateTimeDepartureDate_CreateReservation.Value,
                                        EditRoomNumber_CreateReservation.Text,
                                        EditCustomerCode_CreateReservation.Text,
                                        EditTitle_CreateReservation.Text,
                                        EditFirstName_CreateReservation.Text,
                                        EditSurName_CreateReservation.Text,
                                        EditCity_CreateReservation.Text,
                                        true);

            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// The default value typed on the tab is passed along with the name; the returned string
        /// goes to the memo and the label.
        /// </summary>
        private void ButtonGetParameter_Click(object sender, EventArgs e)
        {
            String Result = PMSInterface.GetParameterValue(EditParameterName_GetParameter.Text,
                                            EditDefaultValue_GetParameter.Text);

            WriteLogMessage(EditParameterName_GetParameter.Text + "=" + Result);

            LabelParameter.Text = Result;

            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// The memo line echoes the typed value; nothing is read back from the interface.
        /// </summary>
        private void ButtonSetParameter_Click(object sender, EventArgs e)
        {

            PMSInterface.SetParameterValue(EditParameterName_SetParameter.Text,
                                            EditValue_SetParameter.Text);

            WriteLogMessage(EditParameterName_SetParameter.Text + "=" + EditValue_SetParameter.Text);

            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// Unlike CreateReservation this call takes no title. The WriteWaiting checkbox starts
        /// checked.
        /// </summary>
        private void ButtonEditReservation_Click(object sender, EventArgs e)
        {
            PMSInterface.ModifyReservation(EditReservationCode_EditReservation.Text,
                                          DateTimeArrivalDate_EditReservation.Value,
                                          DateTimeDepartureDate_EditReservation.Value, 
                                          EditRoomNumber_EditReservation.Text,
                                          EditCustomerCode_EditReservation.Text, 
                                          EditFirstName_EditReservation.Text,
                                          EditSurName_EditReservation.Text, 
                                          EditCity_EditReservation.Text,
                                          checkBoxWriteWaiting_EditReservation.Checked);
            
            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// The expiration date is always passed, together with the checkbox saying whether to use
        /// it. The last flag requests default common access, and the returned string is shown as
        /// the tag code.
        /// </summary>
        private void ButtonCreateKeyForCustomer_Click(object sender, EventArgs e)
        {
            String Result = PMSInterface.CreateTagForGuest(EditCardCode_CreateKeyForCustomer.Text,
                                           EditCardProgrammerCode_CreateKeyForCustomer.Text,
                                           EditCustomerCode_CreateKeyForCustomer.Text,
                                           EditRoomNumber_CreateKeyForCustomer.Text, 
                                           EditFirstName_CreateKeyForCustomer.Text,
                                          EditSurName_CreateKeyForCustomer.Text, 
                                          EditCity_CreateKeyForCustomer.Text,
                                          DateTimeExpirationDate_CreateKeyForCustomer.Value,
                                          CheckBoxUseExpirationDate_CreateKeyForCustomer.Checked, chkCommonAccessCustomer.Checked);
            
            WriteLogMessage(Result);

            LabelTagCode_CreateKeyForCustomer.Text = Result;

            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// Sends card code, programmer code, reservation code and the common-access flag; the
        /// returned string is shown as the tag code.
        /// </summary>
        private void ButtonCreateKeyForReservation_Click(object sender, EventArgs e)
        {
            String Result = PMSInterface.CreateTagForReservation(EditCardCode_CreateKeyForReservation.Text,
                                           EditCardProgrammerCode_CreateKeyForReservation.Text,
                                           EditReservationCode_CreateKeyForReservation.Text,
                                            chkCommonAccessReservation.Checked);
            
            WriteLogMessage(Result);

            LabelTagCode_CreateKeyForReservation.Text = Result;

            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// Card code then tag code, plus the WriteWaiting checkbox, which is checked by default.
        /// </summary>
        private void ButtonActivateKey_Click(object sender, EventArgs e)
        {
            PMSInterface.ActivateKey(EditCardCode_ActivateKey.Text, 
                                    EditTagCode_ActivateKey.Text, checkBoxWriteWaiting_ActivateKey.Checked);

            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// Customer code comes first here, and no WriteWaiting flag is passed, unlike
        /// CheckOutGuest.
        /// </summary>
        private void ButtonCheckIn_Click(object sender, EventArgs e)
        {
            PMSInterface.CheckInGuest(EditCustomerCode_CheckIn.Text, 
                                        EditReservationCode_CheckIn.Text,
                                        EditRoomNumber_CheckIn.Text, 
                                        EditFirstName_CheckIn.Text, 
                                        EditSurname_CheckIn.Text, 
                                        EditCity_CheckIn.Text);
            
            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// Room number comes first here, unlike CheckInGuest, followed by customer and reservation
        /// codes, then name, city and the WriteWaiting flag.
        /// </summary>
        private void ButtonCheckOut_Click(object sender, EventArgs e)
        {

            PMSInterface.CheckOutGuest(EditRoomNumber_CheckOut.Text,
                                        EditCustomerCode_CheckOut.Text, 
                                        EditReservationCode_CheckOut.Text, 
                                        EditFirstName_CheckOut.Text, 
                                        EditSurname_CheckOut.Text, 
                                        EditCity_CheckOut.Text,
                                        CheckBoxWriteWaiting_CheckOut.Checked);
            
            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// Card code, tag code and the WriteWaiting checkbox, which is checked by default.
        /// </summary>
        private void ButtonDeleteKey_Click(object sender, EventArgs e)
        {
            PMSInterface.DeleteKey(EditCardCode_DeleteKey.Text,
                                    EditTagCode_DeleteKey.Text, 
                                    CheckBoxWriteWaiting_DeleteKey.Checked);
            
            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// Only the card programmer code is sent.
        /// </summary>
        private void ButtonWhiteKey_Click(object sender, EventArgs e)
        {
            PMSInterface.MakeEmptyKey(EditCardProgrammerCode_WhiteKey.Text);
                 
            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// Passes only the card programmer code; this handler reads no result values back from the
        /// interface.
        /// </summary>
        private void ButtonReadKey_Click(object sender, EventArgs e)
        {
            PMSInterface.MakeReadKey(EditCardProgrammerCode_ReadKey.Text);

            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// Tag code is passed before card code, although the tab shows the card code field first.
        /// </summary>
        private void ButtonWriteKey_Click(object sender, EventArgs e)
        {
            PMSInterface.MakeWriteKeyWithCheck(EditTagCode_WriteKey.Text,
                                        EditCardCode_WriteKey.Text,
                                        EditCardProgrammerCode_WriteKey.Text);
                                            
            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// Joins list items with "; ", writing "Null" for null items; a null list gives "". For
        /// example [A, null, 7] becomes "A; Null; 7".
        /// </summary>
        private static String ArrayListToString(System.Collections.ArrayList AList)
        {
            if (AList == null)
                return "";
            else
            {
                String Output = "";

                foreach (Object AObject in AList)
                {
                    // The separator is added only once Output is non-empty, so leading items that
                    // render as empty strings get no separator; ["", "x"] becomes "x".
                    if (Output != "")
                        Output = Output + "; ";

                    if (AObject != null)
                        Output = Output + AObject.ToString();
                    else
                        Output = Output + "Null";
                }

                return Output;
            }
        }

        /// <summary>
        /// Overloads under the same name format a DateTime or an Int32 with their default ToString,
        /// which for DateTime follows the current culture.
        /// </summary>
        private static String ArrayListToString(System.DateTime ADateTime)
        {
            return ADateTime.ToString();
        }

        private static String ArrayListToString(System.Int32 AnInt32)
        {
            return AnInt32.ToString();
        }

        /// <summary>
        /// Tag code before card code, then the room number to add and the WriteWaiting flag.
        /// </summary>
        private void ButtonAddAccessToKey_Click(object sender, EventArgs e)
        {
            PMSInterface.AddAccessToKey(EditTagCode_AddAccessToKey.Text,
                                            EditCardCode_AddAccessToKey.Text, 
                                            EditRoomNumber_AddAccessToKey.Text, 
                                            CheckBoxWriteWaiting_AddAccessToKey.Checked);
            
            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// Same argument order as AddAccessToKey: tag code, card code, room number, WriteWaiting.
        /// </summary>
        private void ButtonRemoveAccessToKey_Click(object sender, EventArgs e)
        {
            PMSInterface.RemoveAccessToKey(
                                            EditTagCode_RemoveAccessToKey.Text,
                                            EditCardCode_RemoveAccessToKey.Text,
                                            EditRoomNumber_RemoveAccessToKey.Text,
                                            CheckBoxWriteWaiting_RemoveAccessToKey.Checked);
            
            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// Tag code then card code.
        /// </summary>
        private void ButtonDuplicateKey_Click(object sender, EventArgs e)
        {
            PMSInterface.DuplicateKey(EditTagCode_DuplicateKey.Text,
                                       EditCardCode_DuplicateKey.Text);

            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// Customer code, then the old first name, surname and city, then the new title, first
        /// name, surname and city. No old title is passed.
        /// </summary>
        private void ButtonEditData_Click(object sender, EventArgs e)
        {
            PMSInterface.CustomerEditData(

                                        EditCustomerCode_EditData.Text,
                                        EditOldFirstName_EditData.Text,
                                        EditOldSurName_EditData.Text,
                                        EditOldCity_EditData.Text,

                                        EditNewTitle_EditData.Text,
                                        EditNewFirstName_EditData.Text,
                                        EditNewSurName_EditData.Text,
                                        EditNewCity_EditData.Text);
            
            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// Sends the common access code typed on the tab.
        /// </summary>
        private void ButtonGetRoomNumber_Click(object sender, EventArgs e)
        {
            PMSInterface.RequestRoomNumber(EditCommonAccessCode_GetRoomNumber.Text);

            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// Reservation code, room, customer code, name, city and the WriteWaiting checkbox.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
          PMSInterface.DeleteReservation(
                                           EditReservationCode_DeleteReservation.Text, 
                                           EditRoomNumber_DeleteReservation.Text,
                                           EditCustomerCode_DeleteReservation.Text, 
                                           EditFirstName_DeleteReservation.Text,
                                           EditSurName_DeleteReservation.Text, 
                                           EditCity_DeleteReservation.Text,
                                           checkBoxWriteWaiting_DeleteReservation.Checked);
            
            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// Reads the first element of RoomNumbers after the request, so the interface must hold at
        /// least one room number by then.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            PMSInterface.RequestDefaultRoomNumbers();

            LabelDefaultRoomNumbers_GetDefaultRoomNumbers.Text = PMSInterface.RoomNumbers[0];

            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// Reservation code first, then the room number to attach.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            PMSInterface.AddRoomNumberToReservation(EditReservationCode_AddRoomNumberToReservation.Text,
                                                     EditRoomNumber_AddRoomNumberToReservation.Text);
            
            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// Lookup by reservation code. The result fields are read from interface properties after
        /// the call returns. These properties are shared by all three lookup tabs, so each tab
        /// shows whatever the latest lookup left there.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            PMSInterface.GetReservationData(EditReservationCode_GetReservationData1.Text);
            
            
            LabelArrivalDate_GetReservationData1.Text = PMSInterface.ArrivalDate.ToString();
            LabelDepartureDate_GetReservationData1.Text = PMSInterface.DepartureDate.ToString();
            LabelCustomerCode_GetReservationData1.Text = PMSInterface.CustomerCode;
            LabelCustomerLastName_GetReservationData1.Text = PMSInterface.CustomerLastName;
            LabelCustomerFirstName_GetReservationData1.Text = PMSInterface.CustomerFirstName;
            LabelCustomerCity_GetReservationData1.Text = PMSInterface.CustomerCity;
            LabelCustomerTitle_GetReservationData1.Text = PMSInterface.CustomerTitle;

            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// Lookup by room number and customer code; the customer code label is not filled here
        /// because it is an input on this tab.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            PMSInterface.GetReservationData(
                                                          EditRoomNumber_GetReservationData2.Text,
                                                          EditCustomerCode_GetReservationData2.Text);

            LabelArrivalDate_GetReservationData2.Text = PMSInterface.ArrivalDate.ToString();
            LabelDepartureDate_GetReservationData2.Text = PMSInterface.DepartureDate.ToString();
            LabelCustomerLastName_GetReservationData2.Text = PMSInterface.CustomerLastName;
            LabelCustomerFirstName_GetReservationData2.Text = PMSInterface.CustomerFirstName;
            LabelCustomerCity_GetReservationData2.Text = PMSInterface.CustomerCity;
            LabelCustomerTitle_GetReservationData2.Text = PMSInterface.CustomerTitle;

            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;
            
            CheckErrors();
        }

        /// <summary>
        /// Wired from the third lookup tab. It looks up by room number, first name, surname and
        /// city, and shows the dates, customer code and title.
        /// </summary>
        private void button6_Click(object sender, EventArgs e)
        {
            PMSInterface.GetReservationData(
                                                          EditRoomNumber_GetReservationData3.Text,
                                                          EditCustomerFirstName_GetReservationData3.Text,
                                                          EditCustomerSurName_GetReservationData3.Text,
                                                          EditCustomerCity_GetReservationData3.Text);

            LabelArrivalDate_GetReservationData3.Text = PMSInterface.ArrivalDate.ToString();
            LabelDepartureDate_GetReservationData3.Text = PMSInterface.DepartureDate.ToString();
            LabelCustomerCode_GetReservationData3.Text = PMSInterface.CustomerCode;
            LabelCustomerTitle_GetReservationData3.Text = PMSInterface.CustomerTitle;

            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            CheckErrors();
        }

        /// <summary>
        /// The room numbers come back through the out array, which must be non-null for the loop
        /// below.
        /// </summary>
        private void cmdGetRoomNumberByReservationCode_Click(object sender, EventArgs e)
        {
            string[] codes;

            PMSInterface.GetRoomNumbersByReservationCode(txtReservationCode.Text, out codes);
            
            if (PMSInterface.OperationID != -1)
                LastOperationID = PMSInterface.OperationID;

            // The list is cleared first, so only the current call's room numbers are shown, one
            // item per entry.
            listRoomNumbers.Clear();
            foreach (string str in codes)
            {
                listRoomNumbers.Items.Add(str);
            }

            CheckErrors();
        }
    }
}
