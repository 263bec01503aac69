/*
 * A Windows Forms test harness that drives a PMSInterface object from one tab per operation.
 * Form1_Load creates the shared PMS field, sets its telegram delay, subscribes the card-programmer
 * gateway events and starts communications. Each button handler follows the same pattern: it
 * clears ErrorMemo, resets the PMS last error, calls one PMS operation with that tab's inputs,
 * logs OK or failed, and copies any out-values and PMS.LastErrorCode/LastErrorDescription into
 * labels. Gateway events go to Memo, and gateway errors and operation outcomes go to ErrorMemo,
 * both through helpers that marshal to the UI thread. Form1_FormClosed closes PMS and releases it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Melveto.Classes;

namespace PMSInterfaceTestApplication
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// The single PMSInterface instance shared by every handler. It is assigned in Form1_Load
        /// and set to null in Form1_FormClosed. The button handlers dereference it without a check,
        /// so they rely on the load having reached the constructor call.
        /// </summary>
        PMSInterface PMS;

        private IContainer components;
        /// <summary>
        /// Event log for gateway confirmation, info, data and connection messages. Newest entries
        /// appear at the top, and it is only emptied by ButtonClearMemo or by the 2000-line cap in
        /// AddMemoLine.
        /// </summary>
        private RichTextBox Memo;
        private TabControl TabControl;
        private TabPage CreateReservationTab;
        private TabPage EditReservationTab;
        private TextBox EditSurName_CreateReservation;
        private Label label4;
        private TextBox EditFirstName_CreateReservation;
        private Label label3;
        private TextBox EditTitle_CreateReservation;
        private Label label2;
        private TextBox EditRoomNumber_CreateReservation;
        private Label label1;
        private Label label9;
        private Label label8;
        private TextBox EditReservationCode_CreateReservation;
        private Label label7;
        private TextBox EditCustomerCode_CreateReservation;
        private Label label6;
        private TextBox EditCity_CreateReservation;
        private Label label5;
        private DateTimePicker DateTimeArrivalDate_CreateReservation;
        private DateTimePicker DateTimeDepartureDate_CreateReservation;
        private Button ButtonCreateReservation;
        private Label label11;
        private Label label10;
        private Label LabelIDReservation_CreateReservation;
        private Label LabelIDCustomer_CreateReservation;
        private Button ButtonEditReservation;
        private DateTimePicker DateTimeArrivalDate_EditReservation;
        private DateTimePicker DateTimeDepartureDate_EditReservation;
        private Label label22;
        private Label label23;
        private TextBox EditReservationCode_EditReservation;
        private Label label24;
        private TextBox EditCustomerCode_EditReservation;
        private Label label25;
        private TextBox EditCity_EditReservation;
        private Label label26;
        private TextBox EditSurName_EditReservation;
        private Label label27;
        private TextBox EditFirstName_EditReservation;
        private Label label28;
        private TextBox EditRoomNumber_EditReservation;
        private Label label30;
        /// <summary>
        /// Its Checked state is passed as the boolean argument of PMS.EditReservation.
        /// </summary>
        private CheckBox checkBoxWriteWaiting_EditReservation;
        private TabPage GetRoomNumberTab;
        /// <summary>
        /// Shows PMS.LastErrorCode after each operation. It is shared by all tabs, so it always
        /// reflects the most recent button pressed.
        /// </summary>
        private Label LabelLastErrorCode;
        private Label label12;
        private Label LabelLastErrorDescription;
        private Label label13;
        private Button ButtonGetRoomNumber;
        private TextBox EditCommonAccessCode_GetRoomNumber;
        private Label label14;
        private Label LabelRoomNumber_GetRoomNumber;
        private Label label16;
        private Button ButtonClearMemo;
        private Button ButtonPrintAllRequiredOperationStatus;
        private TabPage CreateKeyForCustomerTab;
        private DateTimePicker DateTimeExpirationDate_CreateKeyForCustomer;
        private Label label15;
        private TextBox EditCustomerCode_CreateKeyForCustomer;
        private Label label17;
        private TextBox EditRoomNumber_CreateKeyForCustomer;
        private Label label18;
        private Label label20;
        private TextBox EditCardProgrammerCode_CreateKeyForCustomer;
        private Label label19;
        private TextBox EditCardCode_CreateKeyForCustomer;
        /// <summary>
        /// When unchecked, CreateKeyForCustomer receives DateTime.MinValue instead of the picker's
        /// value.
        /// </summary>
        private CheckBox CheckBoxUseExpirationDate_CreateKeyForCustomer;
        private Button ButtonCreateKeyForCustomer;
        private Label LabelTagCode_CreateKeyForCustomer;
        private Label label29;
        private TextBox EditCity_CreateKeyForCustomer;
        private Label label21;
        private TextBox EditSurName_CreateKeyForCustomer;
        private Label label31;
        private TextBox EditFirstName_CreateKeyForCustomer;
        private Label label32;
        private TabPage CreateKeyForReservationTab;
        private Label label34;
        private TextBox EditCardCode_CreateKeyForReservation;
        private Label label33;
        private TextBox EditReservationCode_CreateKeyForReservation;
        private Label LabelTagCode_CreateKeyForReservation;
        private Label label37;
        private Label label35;
        private TextBox EditCardProgrammerCode_CreateKeyForReservation;
        private Button ButtonCreateKeyForReservation;
        private TabPage ActivateKeyTab;
        private Button ButtonActivateKey;
        private Label label36;
        private TextBox EditCardCode_ActivateKey;
        private TabPage CheckOutTab;
        private TextBox EditRoomNumber_CheckOut;
        private Label label39;
        private TextBox EditCustomerCode_CheckOut;
        private Label label38;
        private Button ButtonCheckOut;
        private TabPage DeleteKeyTab;
        private Button ButtonDeleteKey;
        private Label label40;
        private TextBox EditCardCode_DeleteKey;
        private TabPage WhiteKeyTab;
        private Label label41;
        private TextBox EditCardProgrammerCode_WhiteKey;
        private Button ButtonWhiteKey;
        private TabPage ReadKeyTab;
        private Label label43;
        private Label label42;
        private TextBox EditCardProgrammerCode_ReadKey;
        private Label LabelCustomerCode_ReadKey;
        private Label label47;
        private Label LabelCustomerLastName_ReadKey;
        private Label label50;
        private Label LabelCustomerFirstName_ReadKey;
        private Label label48;
        private Label LabelExpirationDate_ReadKey;
        private Label label46;
        private Label LabelCommonAccesses_ReadKey;
        private Label LabelRoomNumber_ReadKey;
        private Label label44;
        private Button ButtonReadKey;
        private TabPage AddAccessToKeyTab;
        private Label label45;
        private TextBox EditCardCode_AddAccessToKey;
        private Label label49;
        private TextBox EditTagCode_DeleteKey;
        private Label LabelTagCode_ActivateKey;
        private TextBox EditTagCode_ActivateKey;
        private Label label51;
        private TextBox EditTagCode_AddAccessToKey;
        private Label label52;
        private TextBox EditReservationCode_CheckOut;
        private Button ButtonAddAccessToKey;
        private Label label54;
        private TextBox EditRoomNumber_AddAccessToKey;
        private TabPage RemoveAccessToKeyTab;
        private Button ButtonRemoveAccessToKey;
        private Label label57;
        private TextBox EditRoomNumber_RemoveAccessToKey;
        private Label label55;
        private TextBox EditTagCode_RemoveAccessToKey;
        private Label label56;
        private TextBox EditCardCode_RemoveAccessToKey;
        private TabPage DuplicateKeyTab;
        private Label LabelNewTagCode_DuplicateKey;
        private Label label62;
        private Label label59;
        private TextBox EditTagCode_DuplicateKey;
        private Label label58;
        private TextBox EditCardCode_DuplicateKey;
        private Button ButtonDuplicateKey;
        private TabPage EditDataTab;
        private TextBox EditNewCity_EditData;
        private Label label68;
        private TextBox EditNewSurName_EditData;
        private Label label69;
        private TextBox EditNewFirstName_EditData;
        private Label label70;
        private TextBox EditNewTitle_EditData;
        private Label label71;
        private TextBox EditCustomerCode_EditData;
        private Label label67;
        private TextBox EditOldCity_EditData;
        private Label label63;
        private TextBox EditOldSurName_EditData;
        private Label label64;
        private TextBox EditOldFirstName_EditData;
        private Label label65;
        private Button ButtonEditData;
        private TabPage GetParameterTab;
        private Button ButtonGetParameter;
        private TextBox EditDefaultValue_GetParameter;
        private Label label72;
        private TextBox EditParameterName_GetParameter;
        private Label label73;
        private TabPage SetParameterTab;
        private Button ButtonSetParameter;
        private TextBox EditValue_SetParameter;
        private Label label74;
        private TextBox EditParameterName_SetParameter;
        private Label label75;
        private TabPage DBConnectionStringTab;
        private Button ButtonDBConnectionString;
        /// <summary>
        /// Receives "OK"/"failed" outcome lines and gateway error events. Each operation handler
        /// clears it first, so it normally holds only the latest operation's result plus any errors
        /// raised afterwards.
        /// </summary>
        private RichTextBox ErrorMemo;
        private CheckBox checkBoxWriteWaiting_ActivateKey;
        private CheckBox CheckBoxWriteWaiting_CheckOut;
        private CheckBox CheckBoxWriteWaiting_DeleteKey;
        private TextBox EditCity_CheckOut;
        private Label label76;
        private TextBox EditSurname_CheckOut;
        private Label label77;
        private TextBox EditFirstName_CheckOut;
        private Label label78;
        private TabPage CheckInTab;
        private TextBox EditCity_CheckIn;
        private Label label79;
        private TextBox EditSurname_CheckIn;
        private Label label80;
        private TextBox EditFirstName_CheckIn;
        private Label label81;
        private Label label82;
        private TextBox EditReservationCode_CheckIn;
        private Button ButtonCheckIn;
        private TextBox EditRoomNumber_CheckIn;
        private Label label83;
        private TextBox EditCustomerCode_CheckIn;
        private Label label84;
        private CheckBox CheckBoxWriteWaiting_AddAccessToKey;
        private CheckBox CheckBoxWriteWaiting_RemoveAccessToKey;
        private Label LabelNewCardCode_DuplicateKey;
        private Label label60;
        private TabPage WriteKeyTab;
        private Label label86;
        private TextBox EditCardProgrammerCode_WriteKey;
        private Label label53;
        private TextBox EditTagCode_WriteKey;
        private Label label85;
        private TextBox EditCardCode_WriteKey;
        private Button ButtonWriteKey;
        private Label LabelParameter;
        private Label label66;
        private TabPage DeleteReservationTab;
        /// <summary>
        /// Its click handler, button1_Click, performs DeleteReservation with the Delete Reservation
        /// tab's fields.
        /// </summary>
        private Button button1;
        private Label label61;
        private TextBox EditReservationCode_DeleteReservation;
        private TextBox EditCustomerCode_DeleteReservation;
        private Label label87;
        private TextBox EditCity_DeleteReservation;
        private Label label88;
        private TextBox EditSurName_DeleteReservation;
        private Label label89;
        private TextBox EditFirstName_DeleteReservation;
        private Label label90;
        private TextBox EditRoomNumber_DeleteReservation;
        private Label label91;
        private CheckBox checkBoxWriteWaiting_DeleteReservation;
        private Label LabelDBConnectionString;
        private Label label93;
        private TabPage GetDefaultRoomNumbersTab;
        private Label LabelDefaultRoomNumbers_GetDefaultRoomNumbers;
        private Label label94;
        private Button button2;
        private TabPage AddRoomNumberToReservationTab;
        private Button button3;
        private Label label92;
        private TextBox EditReservationCode_AddRoomNumberToReservation;
        private Label label95;
        private TextBox EditRoomNumber_AddRoomNumberToReservation;
        private Label LabelTagCode_ReadKey;
        private Label label97;
        private Label LabelCardCode_ReadKey;
        private Label label98;
        private Label LabelCountDown_ReadKey;
        private Label label99;
        private Label LabelCustomerCity_ReadKey;
        private Label label100;
        private Label LabelReservationCodes_ReadKey;
        private Label label101;
        private TabPage GetReservationDatav1Tab;
        private Button button4;
        private Label label102;
        private TextBox EditReservationCode_GetReservationData1;
        private TabPage GetReservationDatav2Tab;
        private TabPage GetReservationDatav3Tab;
        private Label LabelDepartureDate_GetReservationData1;
        private Label label113;
        private Label LabelCustomerCity_GetReservationData1;
        private Label label103;
        private Label LabelCustomerCode_GetReservationData1;
        private Label label105;
        private Label LabelCustomerLastName_GetReservationData1;
        private Label label107;
        private Label LabelCustomerFirstName_GetReservationData1;
        private Label label109;
        private Label LabelArrivalDate_GetReservationData1;
        private Label label111;
        private Label LabelCustomerTitle_GetReservationData1;
        private Label label115;
        private Label LabelCustomerTitle_GetReservationData2;
        private Label label104;
        private Label LabelDepartureDate_GetReservationData2;
        private Label label108;
        private Label LabelCustomerCity_GetReservationData2;
        private Label label112;
        private Label LabelCustomerLastName_GetReservationData2;
        private Label label118;
        private Label LabelCustomerFirstName_GetReservationData2;
        private Label label120;
        private Label LabelArrivalDate_GetReservationData2;
        private Label label122;
        private Button button5;
        private Label labelRoomNumber_GetReservationData2;
        private TextBox EditRoomNumber_GetReservationData2;
        private Label labelCustomerCode_GetReservationData2;
        private TextBox EditCustomerCode_GetReservationData2;
        private TextBox EditCustomerCity_GetReservationData3;
        private Label label96;
        private TextBox EditCustomerSurName_GetReservationData3;
        private Label label106;
        private TextBox EditCustomerFirstName_GetReservationData3;
        private Label label110;
        private Button button6;
        private TextBox EditRoomNumber_GetReservationData3;
        private Label label114;
        private Label LabelCustomerTitle_GetReservationData3;
        private Label label117;
        private Label LabelDepartureDate_GetReservationData3;
        private Label label121;
        private Label LabelCustomerCode_GetReservationData3;
        private Label label128;
        private Label LabelArrivalDate_GetReservationData3;
        private Label label130;
        /// <summary>
        /// Its Checked state is passed as the boolean argument that follows the card programmer
        /// code in CreateKeyForCustomer.
        /// </summary>
        private CheckBox chkCommonAccessCustomer;
        /// <summary>
        /// Its Checked state is passed as the boolean argument that follows the card programmer
        /// code in CreateKeyForReservation.
        /// </summary>
        private CheckBox chkCommonAccessReservation;
        private TabPage tabPage1;
        private Label label119;
        private Button cmdGetRoomNumberByReservationCode;
        private ListView listRoomNumbers;
        private TextBox txtReservationCode;
        private Label label116;

        /// <summary>
        /// This signature matches both AddMemoLine and AddErrorMemoLine, so either one can wrap
        /// itself in this delegate and re-run through Control.Invoke.
        /// </summary>
        public delegate void AddMemoLineCallback(string Line);
        /// <summary>
        /// Prepends a line to Memo from any thread. On a non-UI thread it re-invokes itself
        /// synchronously on the UI thread and returns, so the code below only ever runs on the UI
        /// thread.
        /// </summary>
        private void AddMemoLine(string Line)
        {
            if (this.Memo.InvokeRequired)
            {
                AddMemoLineCallback d = new AddMemoLineCallback(AddMemoLine);
                // Invoke blocks the calling thread until the UI thread has run the delegate with
                // the same line.
                this.Invoke(d, new object[] { Line });
                return;
            }

            // Caps growth: once the box exceeds 2000 lines it is emptied before the new line is
            // added. For example, with 2001 lines the box is cleared, and afterwards it holds only
            // the new line.
            if (Memo.Lines.Length > 2000)
                Memo.Clear();

            // Chars 13 and 10 form a CRLF. Putting the new line before the existing text keeps the
            // newest entry first. Reassigning Text rewrites the whole content on every call, which
            // is why the cap above keeps it bounded.
            Memo.Text = Line + System.Convert.ToChar(13) + System.Convert.ToChar(10) + Memo.Text;
        }

        /// <summary>
        /// Same pattern as AddMemoLine, but for ErrorMemo: it marshals to the UI thread if needed,
        /// clears past 2000 lines, and prepends the line with CRLF.
        /// </summary>
        private void AddErrorMemoLine(string Line)
        {
            if (this.ErrorMemo.InvokeRequired)
            {
                AddMemoLineCallback d = new AddMemoLineCallback(AddErrorMemoLine);
                this.Invoke(d, new object[] { Line });
                return;
            }

            if (ErrorMemo.Lines.Length > 2000)
                ErrorMemo.Clear();

            ErrorMemo.Text = Line + System.Convert.ToChar(13) + System.Convert.ToChar(10) + ErrorMemo.Text;
        }

        public Form1()
        {
            InitializeComponent();
        }

        private void PrintCardProgrammerGatewaysSettings()
        {
        }

        /// <summary>
        /// Startup sequence. Default dates are set, PMS is constructed, and only when the
        /// constructor reports ErrorCode 0 is the object configured, subscribed and started. The
        /// event handlers are attached before InitBIGServer3 and StartCommunications, so events
        /// raised once communication begins reach the logs.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            int ErrorCode;
            string ErrorMessage;

            try
            {
                // Both reservation tabs default to arriving today and departing a week later,
                // seven days after today.
                DateTimeArrivalDate_CreateReservation.Value = DateTime.Today;
                DateTimeDepartureDate_CreateReservation.Value = DateTime.Today.AddDays(7);
                DateTimeArrivalDate_EditReservation.Value = DateTime.Today;
                DateTimeDepartureDate_EditReservation.Value = DateTime.Today.AddDays(7);

                // The constructor reports failure through ErrorCode and ErrorMessage rather than
                // by throwing. PMS is still assigned even when ErrorCode is non-zero, but it is
                // then left without handlers and communications are never started.
                PMS = new PMSInterface(out ErrorCode, out ErrorMessage);

                if (ErrorCode == 0)
                {
                    // The delay is 750 milliseconds. It is set before any gateway activity begins.
                    PMS.TelegramDelayMs = 750;

                    PMS.OnCardProgrammerGatewayError += new PMSInterface.CardProgrammerGatewayError(PMS_OnError);
                    PMS.OnCardProgrammerGatewayConnectionStatusChange += new PMSInterface.CardProgrammerGatewayConnectionStatusChange(PMS_OnGatewayConnectionStatusChange);
                    PMS.OnCardProgrammerGatewayDataMessage += new PMSInterface.CardProgrammerGatewayDataMessage(PMS_OnDataMessage);
                    PMS.OnCardProgrammerGatewayInfoMessage += new PMSInterface.CardProgrammerGatewayInfoMessage(PMS_OnInfoMessage);
                    PMS.OnCardProgrammerGatewayConfirmationMessage += new PMSInterface.CardProgrammerGatewayConfirmationMessage(PMS_OnConfirmationMessage);

                    // Settings are loaded only if InitBIGServer3 succeeds, and on success
                    // PrintCardProgrammerGatewaysSettings is called.
                    if (PMS.InitBIGServer3())
                    {

                        if (PMS.LoadCardProgrammerGatewaySettings())
                            PrintCardProgrammerGatewaysSettings();
                        else
                            AddMemoLine("LoadCardProgrammerGatewaySettings failed!");
                    }
                    else
                        AddMemoLine("LoadFalconGatewaySettings failed!");


                    // Runs whenever the constructor succeeded, whatever the outcome of the init
                    // and settings steps above. Each outcome is logged to Memo.
                    if (PMS.StartCommunications())
                        AddMemoLine("PMS gateways communication started!");
                    else
                        AddMemoLine("PMS gateways communication starting error!");
                }
                else
                    AddMemoLine("PMS constructor error! ErrorMessage: " + ErrorMessage);
            }
            catch (Exception E)
            {
                // Any exception during startup is shown in a message box and the form stays open.
                // If the constructor itself threw, PMS stays null.
                MessageBox.Show(E.Message);
            }
        }

        /// <summary>
        /// Logs a gateway confirmation with its programmer name, message ID and result. ErrorCode,
        /// ErrorDescription, InstanceGUID and Parameters are not displayed.
        /// </summary>
        private void PMS_OnConfirmationMessage(string CardProgrammerName, long MessageID, string InstanceGUID, string Result, int ErrorCode, string ErrorDescription, string Parameters)
        {
            AddMemoLine(DateTime.Now.ToString() + " CONFIRMATION from " + CardProgrammerName + " ID " + MessageID.ToString() + " result " + Result);

        }

        /// <summary>
        /// Gateway errors go to ErrorMemo instead of Memo. Because handlers clear ErrorMemo, an
        /// error raised before a button press disappears when the next operation starts.
        /// </summary>
        private void PMS_OnError(string CardProgrammerName, int ErrorCode, string ErrorDescription)
        {
            AddErrorMemoLine(DateTime.Now.ToString() + " - " + CardProgrammerName + " - ERROR " + ErrorCode.ToString() + " " + ErrorDescription);
        }

        /// <summary>
        /// Logs InfoCode, InfoLevel and InfoDescription. InfoParameters and the SpontaneousEmission
        /// flag are not displayed.
        /// </summary>
        private void PMS_OnInfoMessage(string CardProgrammerName, long MessageID, string InstanceGUID, int InfoCode, int InfoLevel, string InfoDescription, string InfoParameters, bool SpontaneousEmission)
        {
            AddMemoLine(DateTime.Now.ToString() + " INFO from " + CardProgrammerName + " InfoCode " + InfoCode.ToString() + " InfoLevel " + InfoLevel.ToString() + " InfoDescription " + InfoDescription);
        }

        /// <summary>
        /// Logs only the address and value of a data message. Format, priority, update case and
        /// timestamp are not displayed.
        /// </summary>
        private void PMS_OnDataMessage(string CardProgrammerName, long MessageID, string InstanceGUID, string Address, string Value, string HiLevelDataFormat, int Priority, int UpdateCase, DateTime TimeStamp)
        {
            AddMemoLine(DateTime.Now.ToString() + " DATA from " + CardProgrammerName + " address " + Address + " value " + Value);
        }

        /// <summary>
        /// Logs each connected/disconnected transition, with Connected rendered as True or False.
        /// </summary>
        private void PMS_OnGatewayConnectionStatusChange(string CardProgrammerName, bool Connected)
        {
            AddMemoLine(DateTime.Now.ToString() + " Gateway " + CardProgrammerName + " connection status: " + Connected.ToString());
        }

        /// <summary>
        /// Closes the PMS object once if it exists, then drops the reference.
        /// </summary>
        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (PMS != null)
                PMS.Close();
            PMS = null;
        }

        /// <summary>
        /// Creates a reservation from the Create Reservation tab. The empty string is passed as the
        /// argument after the reservation code. CustomerCode and ReservationCode are out
        /// parameters, so the language guarantees they are assigned, and they are shown even when
        /// the call returns false. For example, a failed call still writes whatever the callee set,
        /// such as 0, into both ID labels.
        /// </summary>
        private void ButtonCreateReservation_Click(object sender, EventArgs e)
        {
            ErrorMemo.Clear();
            // Resetting before the call means the labels updated at the end show only the error
            // from this operation, not one left over from an earlier one.
            PMS.ResetLastError();

            int CustomerCode, ReservationCode;

            bool OrderAccepted;

            if (this.PMS.CreateReservation(
                EditRoomNumber_CreateReservation.Text
                , EditTitle_CreateReservation.Text
                , EditFirstName_CreateReservation.Text
                , EditSurName_CreateReservation.Text
                , EditCity_CreateReservation.Text
                , EditCustomerCode_CreateReservation.Text
                , this.DateTimeArrivalDate_CreateReservation.Value
                , this.DateTimeDepartureDate_CreateReservation.Value
                , EditReservationCode_CreateReservation.Text
                , ""
                , out CustomerCode
                , out ReservationCode
                , out OrderAccepted))
            {
                AddErrorMemoLine("CreateReservation OK!");
            }
            else
                AddErrorMemoLine("CreateReservation failed!");

            // The customer and reservation IDs come from the out parameters filled by
            // CreateReservation.
            LabelIDCustomer_CreateReservation.Text = CustomerCode.ToString();
            LabelIDReservation_CreateReservation.Text = ReservationCode.ToString();
            LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
            LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();
        }

        /// <summary>
        /// Edits a reservation identified by reservation code, using the tab's room, customer,
        /// name, city and date fields plus the checkbox flag. The RequiredOperations array filled
        /// by the call is passed to ShowAllRequiredOperations whether the edit succeeded or failed.
        /// </summary>
        private void ButtonEditReservation_Click(object sender, EventArgs e)
        {
            ErrorMemo.Clear();
            PMS.ResetLastError();

            PMSRequiredOperation[] RequiredOperations;

            if (PMS.EditReservation(
                EditReservationCode_EditReservation.Text
                , EditRoomNumber_EditReservation.Text
                , EditCustomerCode_EditReservation.Text
                , EditFirstName_EditReservation.Text
                , EditSurName_EditReservation.Text
                , EditCity_EditReservation.Text
                , DateTimeArrivalDate_EditReservation.Value
                , DateTimeDepartureDate_EditReservation.Value
                , checkBoxWriteWaiting_EditReservation.Checked
                , out RequiredOperations))
            {
                AddErrorMemoLine("EditReservation OK!");
            }
            else
                AddErrorMemoLine("EditReservation failed!");

            ShowAllRequiredOperations(RequiredOperations);

            LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
            LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();
        }

        /// <summary>
        /// Deletes a reservation using the Delete Reservation tab's fields and its checkbox flag.
        /// As with editing, the returned RequiredOperations are shown regardless of the result.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            ErrorMemo.Clear();
            PMS.ResetLastError();

            PMSRequiredOperation[] RequiredOperations;

            if (PMS.DeleteReservation(
                EditReservationCode_DeleteReservation.Text
                , EditRoomNumber_DeleteReservation.Text
                , EditCustomerCode_DeleteReservation.Text
                , EditFirstName_DeleteReservation.Text
                , EditSurName_DeleteReservation.Text
                , EditCity_DeleteReservation.Text
                , checkBoxWriteWaiting_DeleteReservation.Checked
                , out RequiredOperations))
            {
                AddErrorMemoLine("DeleteReservation OK!");
            }
            else
                AddErrorMemoLine("DeleteReservation failed!");

            ShowAllRequiredOperations(RequiredOperations);

            LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
            LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();
        }

        /// <summary>
        /// Looks up a room number from the entered common access code and puts the returned string
        /// directly into the result label. Success or failure is visible only through the
        /// last-error labels; no OK/failed line is logged.
        /// </summary>
        private void ButtonGetRoomNumber_Click(object sender, EventArgs e)
        {
            ErrorMemo.Clear();
            PMS.ResetLastError();
            LabelRoomNumber_GetRoomNumber.Text = PMS.GetRoomNumber(EditCommonAccessCode_GetRoomNumber.Text);

            LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
            LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();

        }
        /// <summary>
        /// Creates a key for a customer. The expiration date comes from the picker only when
        /// CheckBoxUseExpirationDate is checked; otherwise DateTime.MinValue is passed. The TagCode
        /// out value is displayed on both success and failure.
        /// </summary>
        private void ButtonCreateKeyForCustomer_Click(object sender, EventArgs e)
        {
            ErrorMemo.Clear();
            PMS.ResetLastError();

            string TagCode;
            DateTime ExpirationDate;

            // For example, with the checkbox cleared the picker's value is ignored entirely and
            // DateTime.MinValue goes to the call.
            if (CheckBoxUseExpirationDate_CreateKeyForCustomer.Checked)
                ExpirationDate = DateTimeExpirationDate_CreateKeyForCustomer.Value;
            else
                ExpirationDate = DateTime.MinValue;



            if (this.PMS.CreateKeyForCustomer(
                EditCustomerCode_CreateKeyForCustomer.Text
                , EditFirstName_CreateKeyForCustomer.Text
                , EditSurName_CreateKeyForCustomer.Text
                , EditCity_CreateKeyForCustomer.Text
                , EditRoomNumber_CreateKeyForCustomer.Text
                , ExpirationDate
                , EditCardCode_CreateKeyForCustomer.Text
                , EditCardProgrammerCode_CreateKeyForCustomer.Text
                , this.chkCommonAccessCustomer.Checked
                , out TagCode))
            {
                AddErrorMemoLine("CreateKeyForCustomer OK!");
            }
            else
                AddErrorMemoLine("CreateKeyForCustomer failed!");



            LabelTagCode_CreateKeyForCustomer.Text = TagCode.ToString();
            LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
            LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();
        }

        /// <summary>
        /// Creates a key for a reservation. The expiration is always DateTime.MinValue, and a new
        /// empty string list is passed on every call. TagCode is included in the log line in both
        /// branches and copied to the tab's label.
        /// </summary>
        private void ButtonCreateKeyForReservation_Click(object sender, EventArgs e)
        {
            ErrorMemo.Clear();
            PMS.ResetLastError();

            string TagCode;

            if (this.PMS.CreateKeyForReservation(
                EditReservationCode_CreateKeyForReservation.Text
                , EditCardCode_CreateKeyForReservation.Text
                , DateTime.MinValue
                , EditCardProgrammerCode_CreateKeyForReservation.Text
                , this.chkCommonAccessReservation.Checked
                , new System.Collections.Generic.List<string>()
                , out TagCode))
            {
                this.AddErrorMemoLine("CreateKeyForReservation OK with tagCode (or UID) " + TagCode);
            }
            else
                this.AddErrorMemoLine("CreateKeyForReservation failed (with tagCode (or UID) " + TagCode + ")");



            LabelTagCode_CreateKeyForReservation.Text = TagCode.ToString();
            LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
            LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();
        }

        /// <summary>
        /// Activates a key identified by card code and tag code, using the tab's checkbox flag. The
        /// resulting RequiredOperations are shown whether activation succeeded or not.
        /// </summary>
        private void ButtonActivateKey_Click(object sender, EventArgs e)
        {
            ErrorMemo.Clear();
            PMS.ResetLastError();


            PMSRequiredOperation[] RequiredOperations;

            if (PMS.ActivateKey(EditCardCode_ActivateKey.Text, EditTagCode_ActivateKey.Text, this.checkBoxWriteWaiting_ActivateKey.Checked, out RequiredOperations))
            {
                AddErrorMemoLine("ActivateKey OK!");
            }
            else
                AddErrorMemoLine("ActivateKey failed!");

            ShowAllRequiredOperations(RequiredOperations);

            LabelLastErrorCode.Text = PMS.LastErrorCode.ToString();
            LabelLastErrorDescription.Text = PMS.LastErrorDescription.ToString();
        }


        /// <summary>
        /// Clears only the event log; ErrorMemo is left as is and is cleared only by the operation
        /// handlers.
        /// </summary>
        private void ButtonClearMemo_Click(object sender, EventArgs e)
        {
            Memo.Clear();
        }
    }
}
