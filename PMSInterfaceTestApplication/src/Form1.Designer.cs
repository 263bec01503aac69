namespace PMSInterfaceTestApplication {
    public partial class Form1 : System.Windows.Forms.Form {
        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            Memo = new System.Windows.Forms.RichTextBox();
            TabControl = new System.Windows.Forms.TabControl();
            CreateReservationTab = new System.Windows.Forms.TabPage();
            LabelIDReservation_CreateReservation = new System.Windows.Forms.Label();
            LabelIDCustomer_CreateReservation = new System.Windows.Forms.Label();
            label11 = new System.Windows.Forms.Label();
            label10 = new System.Windows.Forms.Label();
            ButtonCreateReservation = new System.Windows.Forms.Button();
            DateTimeArrivalDate_CreateReservation = new System.Windows.Forms.DateTimePicker();
            DateTimeDepartureDate_CreateReservation = new System.Windows.Forms.DateTimePicker();
            label9 = new System.Windows.Forms.Label();
            label8 = new System.Windows.Forms.Label();
            EditReservationCode_CreateReservation = new System.Windows.Forms.TextBox();
            label7 = new System.Windows.Forms.Label();
            EditCustomerCode_CreateReservation = new System.Windows.Forms.TextBox();
            label6 = new System.Windows.Forms.Label();
            EditCity_CreateReservation = new System.Windows.Forms.TextBox();
            label5 = new System.Windows.Forms.Label();
            EditSurName_CreateReservation = new System.Windows.Forms.TextBox();
            label4 = new System.Windows.Forms.Label();
            EditFirstName_CreateReservation = new System.Windows.Forms.TextBox();
            label3 = new System.Windows.Forms.Label();
            EditTitle_CreateReservation = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            EditRoomNumber_CreateReservation = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            EditReservationTab = new System.Windows.Forms.TabPage();
            checkBoxWriteWaiting_EditReservation = new System.Windows.Forms.CheckBox();
            ButtonEditReservation = new System.Windows.Forms.Button();
            DateTimeArrivalDate_EditReservation = new System.Windows.Forms.DateTimePicker();
            DateTimeDepartureDate_EditReservation = new System.Windows.Forms.DateTimePicker();
            label22 = new System.Windows.Forms.Label();
            label23 = new System.Windows.Forms.Label();
            EditReservationCode_EditReservation = new System.Windows.Forms.TextBox();
            label24 = new System.Windows.Forms.Label();
            EditCustomerCode_EditReservation = new System.Windows.Forms.TextBox();
            label25 = new System.Windows.Forms.Label();
            EditCity_EditReservation = new System.Windows.Forms.TextBox();
            label26 = new System.Windows.Forms.Label();
            EditSurName_EditReservation = new System.Windows.Forms.TextBox();
            label27 = new System.Windows.Forms.Label();
            EditFirstName_EditReservation = new System.Windows.Forms.TextBox();
            label28 = new System.Windows.Forms.Label();
            EditRoomNumber_EditReservation = new System.Windows.Forms.TextBox();
            label30 = new System.Windows.Forms.Label();
            DeleteReservationTab = new System.Windows.Forms.TabPage();
            checkBoxWriteWaiting_DeleteReservation = new System.Windows.Forms.CheckBox();
            button1 = new System.Windows.Forms.Button();
            label61 = new System.Windows.Forms.Label();
            EditReservationCode_DeleteReservation = new System.Windows.Forms.TextBox();
            EditCustomerCode_DeleteReservation = new System.Windows.Forms.TextBox();
            label87 = new System.Windows.Forms.Label();
            EditCity_DeleteReservation = new System.Windows.Forms.TextBox();
            label88 = new System.Windows.Forms.Label();
            EditSurName_DeleteReservation = new System.Windows.Forms.TextBox();
            label89 = new System.Windows.Forms.Label();
            EditFirstName_DeleteReservation = new System.Windows.Forms.TextBox();
            label90 = new System.Windows.Forms.Label();
            EditRoomNumber_DeleteReservation = new System.Windows.Forms.TextBox();
            label91 = new System.Windows.Forms.Label();
            GetRoomNumberTab = new System.Windows.Forms.TabPage();
            LabelRoomNumber_GetRoomNumber = new System.Windows.Forms.Label();
            label16 = new System.Windows.Forms.Label();
            ButtonGetRoomNumber = new System.Windows.Forms.Button();
            EditCommonAccessCode_GetRoomNumber = new System.Windows.Forms.TextBox();
            label14 = new System.Windows.Forms.Label();
            GetDefaultRoomNumbersTab = new System.Windows.Forms.TabPage();
            LabelDefaultRoomNumbers_GetDefaultRoomNumbers = new System.Windows.Forms.Label();
            label94 = new System.Windows.Forms.Label();
            button2 = new System.Windows.Forms.Button();
            CreateKeyForCustomerTab = new System.Windows.Forms.TabPage();
            chkCommonAccessCustomer = new System.Windows.Forms.CheckBox();
            EditCity_CreateKeyForCustomer = new System.Windows.Forms.TextBox();
            label21 = new System.Windows.Forms.Label();
            EditSurName_CreateKeyForCustomer = new System.Windows.Forms.TextBox();
            label31 = new System.Windows.Forms.Label();
            EditFirstName_CreateKeyForCustomer = new System.Windows.Forms.TextBox();
            label32 = new System.Windows.Forms.Label();
            ButtonCreateKeyForCustomer = new System.Windows.Forms.Button();
            LabelTagCode_CreateKeyForCustomer = new System.Windows.Forms.Label();
            label29 = new System.Windows.Forms.Label();
            CheckBoxUseExpirationDate_CreateKeyForCustomer = new System.Windows.Forms.CheckBox();
            label20 = new System.Windows.Forms.Label();
            EditCardProgrammerCode_CreateKeyForCustomer = new System.Windows.Forms.TextBox();
            label19 = new System.Windows.Forms.Label();
            EditCardCode_CreateKeyForCustomer = new System.Windows.Forms.TextBox();
            DateTimeExpirationDate_CreateKeyForCustomer = new System.Windows.Forms.DateTimePicker();
            label15 = new System.Windows.Forms.Label();
            EditCustomerCode_CreateKeyForCustomer = new System.Windows.Forms.TextBox();
            label17 = new System.Windows.Forms.Label();
            EditRoomNumber_CreateKeyForCustomer = new System.Windows.Forms.TextBox();
            label18 = new System.Windows.Forms.Label();
            CreateKeyForReservationTab = new System.Windows.Forms.TabPage();
            chkCommonAccessReservation = new System.Windows.Forms.CheckBox();
            ButtonCreateKeyForReservation = new System.Windows.Forms.Button();
            LabelTagCode_CreateKeyForReservation = new System.Windows.Forms.Label();
            label37 = new System.Windows.Forms.Label();
            label35 = new System.Windows.Forms.Label();
            EditCardProgrammerCode_CreateKeyForReservation = new System.Windows.Forms.TextBox();
            label34 = new System.Windows.Forms.Label();
            EditCardCode_CreateKeyForReservation = new System.Windows.Forms.TextBox();
            label33 = new System.Windows.Forms.Label();
            EditReservationCode_CreateKeyForReservation = new System.Windows.Forms.TextBox();
            ActivateKeyTab = new System.Windows.Forms.TabPage();
            checkBoxWriteWaiting_ActivateKey = new System.Windows.Forms.CheckBox();
            LabelTagCode_ActivateKey = new System.Windows.Forms.Label();
            EditTagCode_ActivateKey = new System.Windows.Forms.TextBox();
            ButtonActivateKey = new System.Windows.Forms.Button();
            label36 = new System.Windows.Forms.Label();
            EditCardCode_ActivateKey = new System.Windows.Forms.TextBox();
            CheckInTab = new System.Windows.Forms.TabPage();
            EditCity_CheckIn = new System.Windows.Forms.TextBox();
            label79 = new System.Windows.Forms.Label();
            EditSurname_CheckIn = new System.Windows.Forms.TextBox();
            label80 = new System.Windows.Forms.Label();
            EditFirstName_CheckIn = new System.Windows.Forms.TextBox();
            label81 = new System.Windows.Forms.Label();
            label82 = new System.Windows.Forms.Label();
            EditReservationCode_CheckIn = new System.Windows.Forms.TextBox();
            ButtonCheckIn = new System.Windows.Forms.Button();
            EditRoomNumber_CheckIn = new System.Windows.Forms.TextBox();
            label83 = new System.Windows.Forms.Label();
            EditCustomerCode_CheckIn = new System.Windows.Forms.TextBox();
            label84 = new System.Windows.Forms.Label();
            CheckOutTab = new System.Windows.Forms.TabPage();
            EditCity_CheckOut = new System.Windows.Forms.TextBox();
            label76 = new System.Windows.Forms.Label();
            EditSurname_CheckOut = new System.Windows.Forms.TextBox();
            label77 = new System.Windows.Forms.Label();
            EditFirstName_CheckOut = new System.Windows.Forms.TextBox();
            label78 = new System.Windows.Forms.Label();
            CheckBoxWriteWaiting_CheckOut = new System.Windows.Forms.CheckBox();
            label52 = new System.Windows.Forms.Label();
            EditReservationCode_CheckOut = new System.Windows.Forms.TextBox();
            ButtonCheckOut = new System.Windows.Forms.Button();
            EditRoomNumber_CheckOut = new System.Windows.Forms.TextBox();
            label39 = new System.Windows.Forms.Label();
            EditCustomerCode_CheckOut = new System.Windows.Forms.TextBox();
            label38 = new System.Windows.Forms.Label();
            DeleteKeyTab = new System.Windows.Forms.TabPage();
            CheckBoxWriteWaiting_DeleteKey = new System.Windows.Forms.CheckBox();
            label49 = new System.Windows.Forms.Label();
            EditTagCode_DeleteKey = new System.Windows.Forms.TextBox();
            ButtonDeleteKey = new System.Windows.Forms.Button();
            label40 = new System.Windows.Forms.Label();
            EditCardCode_DeleteKey = new System.Windows.Forms.TextBox();
            WhiteKeyTab = new System.Windows.Forms.TabPage();
            ButtonWhiteKey = new System.Windows.Forms.Button();
            label41 = new System.Windows.Forms.Label();
            EditCardProgrammerCode_WhiteKey = new System.Windows.Forms.TextBox();
            ReadKeyTab = new System.Windows.Forms.TabPage();
            LabelReservationCodes_ReadKey = new System.Windows.Forms.Label();
            label101 = new System.Windows.Forms.Label();
            LabelCustomerCity_ReadKey = new System.Windows.Forms.Label();
            label100 = new System.Windows.Forms.Label();
            LabelCountDown_ReadKey = new System.Windows.Forms.Label();
            label99 = new System.Windows.Forms.Label();
            LabelCardCode_ReadKey = new System.Windows.Forms.Label();
            label98 = new System.Windows.Forms.Label();
            LabelTagCode_ReadKey = new System.Windows.Forms.Label();
            label97 = new System.Windows.Forms.Label();
            ButtonReadKey = new System.Windows.Forms.Button();
            LabelCustomerCode_ReadKey = new System.Windows.Forms.Label();
            label47 = new System.Windows.Forms.Label();
            LabelCustomerLastName_ReadKey = new System.Windows.Forms.Label();
            label50 = new System.Windows.Forms.Label();
            LabelCustomerFirstName_ReadKey = new System.Windows.Forms.Label();
            label48 = new System.Windows.Forms.Label();
            LabelExpirationDate_ReadKey = new System.Windows.Forms.Label();
            label46 = new System.Windows.Forms.Label();
            LabelCommonAccesses_ReadKey = new System.Windows.Forms.Label();
            LabelRoomNumber_ReadKey = new System.Windows.Forms.Label();
            label44 = new System.Windows.Forms.Label();
            label43 = new System.Windows.Forms.Label();
            label42 = new System.Windows.Forms.Label();
            EditCardProgrammerCode_ReadKey = new System.Windows.Forms.TextBox();
            WriteKeyTab = new System.Windows.Forms.TabPage();
            ButtonWriteKey = new System.Windows.Forms.Button();
            label86 = new System.Windows.Forms.Label();
            EditCardProgrammerCode_WriteKey = new System.Windows.Forms.TextBox();
            label53 = new System.Windows.Forms.Label();
            EditTagCode_WriteKey = new System.Windows.Forms.TextBox();
            label85 = new System.Windows.Forms.Label();
            EditCardCode_WriteKey = new System.Windows.Forms.TextBox();
            AddAccessToKeyTab = new System.Windows.Forms.TabPage();
            CheckBoxWriteWaiting_AddAccessToKey = new System.Windows.Forms.CheckBox();
            label54 = new System.Windows.Forms.Label();
            EditRoomNumber_AddAccessToKey = new System.Windows.Forms.TextBox();
            ButtonAddAccessToKey = new System.Windows.Forms.Button();
            label51 = new System.Windows.Forms.Label();
            EditTagCode_AddAccessToKey = new System.Windows.Forms.TextBox();
            label45 = new System.Windows.Forms.Label();
            EditCardCode_AddAccessToKey = new System.Windows.Forms.TextBox();
            RemoveAccessToKeyTab = new System.Windows.Forms.TabPage();
            CheckBoxWriteWaiting_RemoveAccessToKey = new System.Windows.Forms.CheckBox();
            ButtonRemoveAccessToKey = new System.Windows.Forms.Button();
            label57 = new System.Windows.Forms.Label();
            EditRoomNumber_RemoveAccessToKey = new System.Windows.Forms.TextBox();
            label55 = new System.Windows.Forms.Label();
            EditTagCode_RemoveAccessToKey = new System.Windows.Forms.TextBox();
            label56 = new System.Windows.Forms.Label();
            EditCardCode_RemoveAccessToKey = new System.Windows.Forms.TextBox();
            DuplicateKeyTab = new System.Windows.Forms.TabPage();
            LabelNewCardCode_DuplicateKey = new System.Windows.Forms.Label();
            label60 = new System.Windows.Forms.Label();
            ButtonDuplicateKey = new System.Windows.Forms.Button();
            LabelNewTagCode_DuplicateKey = new System.Windows.Forms.Label();
            label62 = new System.Windows.Forms.Label();
            label59 = new System.Windows.Forms.Label();
            EditTagCode_DuplicateKey = new System.Windows.Forms.TextBox();
            label58 = new System.Windows.Forms.Label();
            EditCardCode_DuplicateKey = new System.Windows.Forms.TextBox();
            EditDataTab = new System.Windows.Forms.TabPage();
            ButtonEditData = new System.Windows.Forms.Button();
            EditNewCity_EditData = new System.Windows.Forms.TextBox();
            label68 = new System.Windows.Forms.Label();
            EditNewSurName_EditData = new System.Windows.Forms.TextBox();
            label69 = new System.Windows.Forms.Label();
            EditNewFirstName_EditData = new System.Windows.Forms.TextBox();
            label70 = new System.Windows.Forms.Label();
            EditNewTitle_EditData = new System.Windows.Forms.TextBox();
            label71 = new System.Windows.Forms.Label();
            EditCustomerCode_EditData = new System.Windows.Forms.TextBox();
            label67 = new System.Windows.Forms.Label();
            EditOldCity_EditData = new System.Windows.Forms.TextBox();
            label63 = new System.Windows.Forms.Label();
            EditOldSurName_EditData = new System.Windows.Forms.TextBox();
            label64 = new System.Windows.Forms.Label();
            EditOldFirstName_EditData = new System.Windows.Forms.TextBox();
            label65 = new System.Windows.Forms.Label();
            AddRoomNumberToReservationTab = new System.Windows.Forms.TabPage();
            button3 = new System.Windows.Forms.Button();
            label92 = new System.Windows.Forms.Label();
            EditReservationCode_AddRoomNumberToReservation = new System.Windows.Forms.TextBox();
            label95 = new System.Windows.Forms.Label();
            EditRoomNumber_AddRoomNumberToReservation = new System.Windows.Forms.TextBox();
            GetReservationDatav1Tab = new System.Windows.Forms.TabPage();
            LabelCustomerTitle_GetReservationData1 = new System.Windows.Forms.Label();
            label115 = new System.Windows.Forms.Label();
            LabelDepartureDate_GetReservationData1 = new System.Windows.Forms.Label();
            label113 = new System.Windows.Forms.Label();
            LabelCustomerCity_GetReservationData1 = new System.Windows.Forms.Label();
            label103 = new System.Windows.Forms.Label();
            LabelCustomerCode_GetReservationData1 = new System.Windows.Forms.Label();
            label105 = new System.Windows.Forms.Label();
            LabelCustomerLastName_GetReservationData1 = new System.Windows.Forms.Label();
            label107 = new System.Windows.Forms.Label();
            LabelCustomerFirstName_GetReservationData1 = new System.Windows.Forms.Label();
            label109 = new System.Windows.Forms.Label();
            LabelArrivalDate_GetReservationData1 = new System.Windows.Forms.Label();
            label111 = new System.Windows.Forms.Label();
            button4 = new System.Windows.Forms.Button();
            label102 = new System.Windows.Forms.Label();
            EditReservationCode_GetReservationData1 = new System.Windows.Forms.TextBox();
            GetReservationDatav2Tab = new System.Windows.Forms.TabPage();
            labelCustomerCode_GetReservationData2 = new System.Windows.Forms.Label();
            EditCustomerCode_GetReservationData2 = new System.Windows.Forms.TextBox();
            LabelCustomerTitle_GetReservationData2 = new System.Windows.Forms.Label();
            label104 = new System.Windows.Forms.Label();
            LabelDepartureDate_GetReservationData2 = new System.Windows.Forms.Label();
            label108 = new System.Windows.Forms.Label();
            LabelCustomerCity_GetReservationData2 = new System.Windows.Forms.Label();
            label112 = new System.Windows.Forms.Label();
            LabelCustomerLastName_GetReservationData2 = new System.Windows.Forms.Label();
            label118 = new System.Windows.Forms.Label();
            LabelCustomerFirstName_GetReservationData2 = new System.Windows.Forms.Label();
            label120 = new System.Windows.Forms.Label();
            LabelArrivalDate_GetReservationData2 = new System.Windows.Forms.Label();
            label122 = new System.Windows.Forms.Label();
            button5 = new System.Windows.Forms.Button();
            labelRoomNumber_GetReservationData2 = new System.Windows.Forms.Label();
            EditRoomNumber_GetReservationData2 = new System.Windows.Forms.TextBox();
            GetReservationDatav3Tab = new System.Windows.Forms.TabPage();
            LabelCustomerTitle_GetReservationData3 = new System.Windows.Forms.Label();
            label117 = new System.Windows.Forms.Label();
            LabelDepartureDate_GetReservationData3 = new System.Windows.Forms.Label();
            label121 = new System.Windows.Forms.Label();
            LabelCustomerCode_GetReservationData3 = new System.Windows.Forms.Label();
            label128 = new System.Windows.Forms.Label();
            LabelArrivalDate_GetReservationData3 = new System.Windows.Forms.Label();
            label130 = new System.Windows.Forms.Label();
            EditCustomerCity_GetReservationData3 = new System.Windows.Forms.TextBox();
            label96 = new System.Windows.Forms.Label();
            EditCustomerSurName_GetReservationData3 = new System.Windows.Forms.TextBox();
            label106 = new System.Windows.Forms.Label();
            EditCustomerFirstName_GetReservationData3 = new System.Windows.Forms.TextBox();
            label110 = new System.Windows.Forms.Label();
            button6 = new System.Windows.Forms.Button();
            EditRoomNumber_GetReservationData3 = new System.Windows.Forms.TextBox();
            label114 = new System.Windows.Forms.Label();
            GetParameterTab = new System.Windows.Forms.TabPage();
            LabelParameter = new System.Windows.Forms.Label();
            label66 = new System.Windows.Forms.Label();
            ButtonGetParameter = new System.Windows.Forms.Button();
            EditDefaultValue_GetParameter = new System.Windows.Forms.TextBox();
            label72 = new System.Windows.Forms.Label();
            EditParameterName_GetParameter = new System.Windows.Forms.TextBox();
            label73 = new System.Windows.Forms.Label();
            SetParameterTab = new System.Windows.Forms.TabPage();
            ButtonSetParameter = new System.Windows.Forms.Button();
            EditValue_SetParameter = new System.Windows.Forms.TextBox();
            label74 = new System.Windows.Forms.Label();
            EditParameterName_SetParameter = new System.Windows.Forms.TextBox();
            label75 = new System.Windows.Forms.Label();
            DBConnectionStringTab = new System.Windows.Forms.TabPage();
            LabelDBConnectionString = new System.Windows.Forms.Label();
            label93 = new System.Windows.Forms.Label();
            ButtonDBConnectionString = new System.Windows.Forms.Button();
            LabelLastErrorCode = new System.Windows.Forms.Label();
            label12 = new System.Windows.Forms.Label();
            LabelLastErrorDescription = new System.Windows.Forms.Label();
            label13 = new System.Windows.Forms.Label();
            ButtonClearMemo = new System.Windows.Forms.Button();
            ButtonPrintAllRequiredOperationStatus = new System.Windows.Forms.Button();
            ErrorMemo = new System.Windows.Forms.RichTextBox();
            tabPage1 = new System.Windows.Forms.TabPage();
            label116 = new System.Windows.Forms.Label();
            txtReservationCode = new System.Windows.Forms.TextBox();
            listRoomNumbers = new System.Windows.Forms.ListView();
            cmdGetRoomNumberByReservationCode = new System.Windows.Forms.Button();
            label119 = new System.Windows.Forms.Label();
            TabControl.SuspendLayout();
            CreateReservationTab.SuspendLayout();
            EditReservationTab.SuspendLayout();
            DeleteReservationTab.SuspendLayout();
            GetRoomNumberTab.SuspendLayout();
            GetDefaultRoomNumbersTab.SuspendLayout();
            CreateKeyForCustomerTab.SuspendLayout();
            CreateKeyForReservationTab.SuspendLayout();
            ActivateKeyTab.SuspendLayout();
            CheckInTab.SuspendLayout();
            CheckOutTab.SuspendLayout();
            DeleteKeyTab.SuspendLayout();
            WhiteKeyTab.SuspendLayout();
            ReadKeyTab.SuspendLayout();
            WriteKeyTab.SuspendLayout();
            AddAccessToKeyTab.SuspendLayout();
            RemoveAccessToKeyTab.SuspendLayout();
            DuplicateKeyTab.SuspendLayout();
            EditDataTab.SuspendLayout();
            AddRoomNumberToReservationTab.SuspendLayout();
            GetReservationDatav1Tab.SuspendLayout();
            GetReservationDatav2Tab.SuspendLayout();
            GetReservationDatav3Tab.SuspendLayout();
            GetParameterTab.SuspendLayout();
            SetParameterTab.SuspendLayout();
            DBConnectionStringTab.SuspendLayout();
            tabPage1.SuspendLayout();
            SuspendLayout();
            // 
            // Memo
            // 
            Memo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            Memo.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Memo.Location = new System.Drawing.Point(8, 35);
            Memo.Name = "Memo";
            Memo.Size = new System.Drawing.Size(996, 235);
            Memo.TabIndex = 100;
            Memo.Text = "";
            // 
            // TabControl
            // 
            TabControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            TabControl.Controls.Add(CreateReservationTab);
            TabControl.Controls.Add(EditReservationTab);
            TabControl.Controls.Add(DeleteReservationTab);
            TabControl.Controls.Add(GetRoomNumberTab);
            TabControl.Controls.Add(GetDefaultRoomNumbersTab);
            TabControl.Controls.Add(CreateKeyForCustomerTab);
            TabControl.Controls.Add(CreateKeyForReservationTab);
            TabControl.Controls.Add(ActivateKeyTab);
            TabControl.Controls.Add(CheckInTab);
            TabControl.Controls.Add(CheckOutTab);
            TabControl.Controls.Add(DeleteKeyTab);
            TabControl.Controls.Add(WhiteKeyTab);
            TabControl.Controls.Add(ReadKeyTab);
            TabControl.Controls.Add(WriteKeyTab);
            TabControl.Controls.Add(AddAccessToKeyTab);
            TabControl.Controls.Add(RemoveAccessToKeyTab);
            TabControl.Controls.Add(DuplicateKeyTab);
            TabControl.Controls.Add(EditDataTab);
            TabControl.Controls.Add(AddRoomNumberToReservationTab);
            TabControl.Controls.Add(GetReservationDatav1Tab);
            TabControl.Controls.Add(GetReservationDatav2Tab);
            TabControl.Controls.Add(GetReservationDatav3Tab);
            TabControl.Controls.Add(GetParameterTab);
            TabControl.Controls.Add(SetParameterTab);
            TabControl.Controls.Add(DBConnectionStringTab);
            TabControl.Controls.Add(tabPage1);
            TabControl.Location = new System.Drawing.Point(8, 406);
            TabControl.Name = "TabControl";
            TabControl.SelectedIndex = 0;
            TabControl.Size = new System.Drawing.Size(996, 249);
            TabControl.TabIndex = 100;
            // 
            // CreateReservationTab
            // 
            CreateReservationTab.Controls.Add(LabelIDReservation_CreateReservation);
            CreateReservationTab.Controls.Add(LabelIDCustomer_CreateReservation);
            CreateReservationTab.Controls.Add(label11);
            CreateReservationTab.Controls.Add(label10);
            CreateReservationTab.Controls.Add(ButtonCreateReservation);
            CreateReservationTab.Controls.Add(DateTimeArrivalDate_CreateReservation);
            CreateReservationTab.Controls.Add(DateTimeDepartureDate_CreateReservation);
            CreateReservationTab.Controls.Add(label9);
            CreateReservationTab.Controls.Add(label8);
            CreateReservationTab.Controls.Add(EditReservationCode_CreateReservation);
            CreateReservationTab.Controls.Add(label7);
            CreateReservationTab.Controls.Add(EditCustomerCode_CreateReservation);
            CreateReservationTab.Controls.Add(label6);
            CreateReservationTab.Controls.Add(EditCity_CreateReservation);
            CreateReservationTab.Controls.Add(label5);
            CreateReservationTab.Controls.Add(EditSurName_CreateReservation);
            CreateReservationTab.Controls.Add(label4);
            CreateReservationTab.Controls.Add(EditFirstName_CreateReservation);
            CreateReservationTab.Controls.Add(label3);
            CreateReservationTab.Controls.Add(EditTitle_CreateReservation);
            CreateReservationTab.Controls.Add(label2);
            CreateReservationTab.Controls.Add(EditRoomNumber_CreateReservation);
            CreateReservationTab.Controls.Add(label1);
            CreateReservationTab.Location = new System.Drawing.Point(4, 22);
            CreateReservationTab.Name = "CreateReservationTab";
            CreateReservationTab.Padding = new System.Windows.Forms.Padding(3);
            CreateReservationTab.Size = new System.Drawing.Size(988, 223);
            CreateReservationTab.TabIndex = 0;
            CreateReservationTab.Text = "CreateReservation";
            CreateReservationTab.UseVisualStyleBackColor = true;
            // 
            // LabelIDReservation_CreateReservation
            // 
            LabelIDReservation_CreateReservation.AutoSize = true;
            LabelIDReservation_CreateReservation.Location = new System.Drawing.Point(483, 58);
            LabelIDReservation_CreateReservation.Name = "LabelIDReservation_CreateReservation";
            LabelIDReservation_CreateReservation.Size = new System.Drawing.Size(13, 13);
            LabelIDReservation_CreateReservation.TabIndex = 25;
            LabelIDReservation_CreateReservation.Text = "?";
            // 
            // LabelIDCustomer_CreateReservation
            // 
            LabelIDCustomer_CreateReservation.AutoSize = true;
            LabelIDCustomer_CreateReservation.Location = new System.Drawing.Point(483, 19);
            LabelIDCustomer_CreateReservation.Name = "LabelIDCustomer_CreateReservation";
            LabelIDCustomer_CreateReservation.Size = new System.Drawing.Size(13, 13);
            LabelIDCustomer_CreateReservation.TabIndex = 24;
            LabelIDCustomer_CreateReservation.Text = "?";
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new System.Drawing.Point(483, 42);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(75, 13);
            label11.TabIndex = 22;
            label11.Text = "IDReservation";
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point(483, 3);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(62, 13);
            label10.TabIndex = 21;
            label10.Text = "IDCustomer";
            // 
            // ButtonCreateReservation
            // 
            ButtonCreateReservation.Location = new System.Drawing.Point(486, 175);
            ButtonCreateReservation.Name = "ButtonCreateReservation";
            ButtonCreateReservation.Size = new System.Drawing.Size(201, 23);
            ButtonCreateReservation.TabIndex = 10;
            ButtonCreateReservation.Text = "CreateReservation";
            ButtonCreateReservation.UseVisualStyleBackColor = true;
            ButtonCreateReservation.Click += ButtonCreateReservation_Click;
            // 
            // DateTimeArrivalDate_CreateReservation
            // 
            DateTimeArrivalDate_CreateReservation.Location = new System.Drawing.Point(229, 58);
            DateTimeArrivalDate_CreateReservation.Name = "DateTimeArrivalDate_CreateReservation";
            DateTimeArrivalDate_CreateReservation.Size = new System.Drawing.Size(201, 20);
            DateTimeArrivalDate_CreateReservation.TabIndex = 7;
            // 
            // DateTimeDepartureDate_CreateReservation
            // 
            DateTimeDepartureDate_CreateReservation.Location = new System.Drawing.Point(229, 97);
            DateTimeDepartureDate_CreateReservation.Name = "DateTimeDepartureDate_CreateReservation";
            DateTimeDepartureDate_CreateReservation.Size = new System.Drawing.Size(201, 20);
            DateTimeDepartureDate_CreateReservation.TabIndex = 8;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new System.Drawing.Point(226, 120);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(92, 13);
            label9.TabIndex = 16;
            label9.Text = "Reservation Code";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(226, 81);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(80, 13);
            label8.TabIndex = 14;
            label8.Text = "Departure Date";
            // 
            // EditReservationCode_CreateReservation
            // 
            EditReservationCode_CreateReservation.Location = new System.Drawing.Point(229, 136);
            EditReservationCode_CreateReservation.Name = "EditReservationCode_CreateReservation";
            EditReservationCode_CreateReservation.Size = new System.Drawing.Size(201, 20);
            EditReservationCode_CreateReservation.TabIndex = 9;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(226, 42);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(62, 13);
            label7.TabIndex = 12;
            label7.Text = "Arrival Date";
            // 
            // EditCustomerCode_CreateReservation
            // 
            EditCustomerCode_CreateReservation.Location = new System.Drawing.Point(229, 19);
            EditCustomerCode_CreateReservation.Name = "EditCustomerCode_CreateReservation";
            EditCustomerCode_CreateReservation.Size = new System.Drawing.Size(201, 20);
            EditCustomerCode_CreateReservation.TabIndex = 6;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(226, 3);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(79, 13);
            label6.TabIndex = 10;
            label6.Text = "Customer Code";
            // 
            // EditCity_CreateReservation
            // 
            EditCity_CreateReservation.Location = new System.Drawing.Point(9, 175);
            EditCity_CreateReservation.Name = "EditCity_CreateReservation";
            EditCity_CreateReservation.Size = new System.Drawing.Size(201, 20);
            EditCity_CreateReservation.TabIndex = 5;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(6, 159);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(24, 13);
            label5.TabIndex = 8;
            label5.Text = "City";
            // 
            // EditSurName_CreateReservation
            // 
            EditSurName_CreateReservation.Location = new System.Drawing.Point(9, 136);
            EditSurName_CreateReservation.Name = "EditSurName_CreateReservation";
            EditSurName_CreateReservation.Size = new System.Drawing.Size(201, 20);
            EditSurName_CreateReservation.TabIndex = 4;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(6, 120);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(51, 13);
            label4.TabIndex = 6;
            label4.Text = "SurName";
            // 
            // EditFirstName_CreateReservation
            // 
            EditFirstName_CreateReservation.Location = new System.Drawing.Point(9, 97);
            EditFirstName_CreateReservation.Name = "EditFirstName_CreateReservation";
            EditFirstName_CreateReservation.Size = new System.Drawing.Size(201, 20);
            EditFirstName_CreateReservation.TabIndex = 3;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(6, 81);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(54, 13);
            label3.TabIndex = 4;
            label3.Text = "FirstName";
            // 
            // EditTitle_CreateReservation
            // 
            EditTitle_CreateReservation.Location = new System.Drawing.Point(9, 58);
            EditTitle_CreateReservation.Name = "EditTitle_CreateReservation";
            EditTitle_CreateReservation.Size = new System.Drawing.Size(201, 20);
            EditTitle_CreateReservation.TabIndex = 2;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(6, 42);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(27, 13);
            label2.TabIndex = 2;
            label2.Text = "Title";
            // 
            // EditRoomNumber_CreateReservation
            // 
            EditRoomNumber_CreateReservation.Location = new System.Drawing.Point(9, 19);
            EditRoomNumber_CreateReservation.Name = "EditRoomNumber_CreateReservation";
            EditRoomNumber_CreateReservation.Size = new System.Drawing.Size(201, 20);
            EditRoomNumber_CreateReservation.TabIndex = 1;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(6, 3);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(75, 13);
            label1.TabIndex = 100;
            label1.Text = "Room Number";
            // 
            // EditReservationTab
            // 
            EditReservationTab.Controls.Add(checkBoxWriteWaiting_EditReservation);
            EditReservationTab.Controls.Add(ButtonEditReservation);
            EditReservationTab.Controls.Add(DateTimeArrivalDate_EditReservation);
            EditReservationTab.Controls.Add(DateTimeDepartureDate_EditReservation);
            EditReservationTab.Controls.Add(label22);
            EditReservationTab.Controls.Add(label23);
            EditReservationTab.Controls.Add(EditReservationCode_EditReservation);
            EditReservationTab.Controls.Add(label24);
            EditReservationTab.Controls.Add(EditCustomerCode_EditReservation);
            EditReservationTab.Controls.Add(label25);
            EditReservationTab.Controls.Add(EditCity_EditReservation);
            EditReservationTab.Controls.Add(label26);
            EditReservationTab.Controls.Add(EditSurName_EditReservation);
            EditReservationTab.Controls.Add(label27);
            EditReservationTab.Controls.Add(EditFirstName_EditReservation);
            EditReservationTab.Controls.Add(label28);
            EditReservationTab.Controls.Add(EditRoomNumber_EditReservation);
            EditReservationTab.Controls.Add(label30);
            EditReservationTab.Location = new System.Drawing.Point(4, 22);
            EditReservationTab.Name = "EditReservationTab";
            EditReservationTab.Padding = new System.Windows.Forms.Padding(3);
            EditReservationTab.Size = new System.Drawing.Size(988, 223);
            EditReservationTab.TabIndex = 1;
            EditReservationTab.Text = "EditReservation";
            EditReservationTab.UseVisualStyleBackColor = true;
            // 
            // checkBoxWriteWaiting_EditReservation
            // 
            checkBoxWriteWaiting_EditReservation.AutoSize = true;
            checkBoxWriteWaiting_EditReservation.Checked = true;
            checkBoxWriteWaiting_EditReservation.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxWriteWaiting_EditReservation.Location = new System.Drawing.Point(229, 175);
            checkBoxWriteWaiting_EditReservation.Name = "checkBoxWriteWaiting_EditReservation";
            checkBoxWriteWaiting_EditReservation.Size = new System.Drawing.Size(87, 17);
            checkBoxWriteWaiting_EditReservation.TabIndex = 128;
            checkBoxWriteWaiting_EditReservation.Text = "WriteWaiting";
            checkBoxWriteWaiting_EditReservation.UseVisualStyleBackColor = true;
            // 
            // ButtonEditReservation
            // 
            ButtonEditReservation.Location = new System.Drawing.Point(486, 175);
            ButtonEditReservation.Name = "ButtonEditReservation";
            ButtonEditReservation.Size = new System.Drawing.Size(201, 23);
            ButtonEditReservation.TabIndex = 115;
            ButtonEditReservation.Text = "EditReservation";
            ButtonEditReservation.UseVisualStyleBackColor = true;
            ButtonEditReservation.Click += ButtonEditReservation_Click;
            // 
            // DateTimeArrivalDate_EditReservation
            // 
            DateTimeArrivalDate_EditReservation.Location = new System.Drawing.Point(229, 58);
            DateTimeArrivalDate_EditReservation.Name = "DateTimeArrivalDate_EditReservation";
            DateTimeArrivalDate_EditReservation.Size = new System.Drawing.Size(201, 20);
            DateTimeArrivalDate_EditReservation.TabIndex = 110;
            // 
            // DateTimeDepartureDate_EditReservation
            // 
            DateTimeDepartureDate_EditReservation.Location = new System.Drawing.Point(229, 97);
            DateTimeDepartureDate_EditReservation.Name = "DateTimeDepartureDate_EditReservation";
            DateTimeDepartureDate_EditReservation.Size = new System.Drawing.Size(201, 20);
            DateTimeDepartureDate_EditReservation.TabIndex = 112;
            // 
            // label22
            // 
            label22.AutoSize = true;
            label22.Location = new System.Drawing.Point(226, 120);
            label22.Name = "label22";
            label22.Size = new System.Drawing.Size(92, 13);
            label22.TabIndex = 118;
            label22.Text = "Reservation Code";
            // 
            // label23
            // 
            label23.AutoSize = true;
            label23.Location = new System.Drawing.Point(226, 81);
            label23.Name = "label23";
            label23.Size = new System.Drawing.Size(80, 13);
            label23.TabIndex = 117;
            label23.Text = "Departure Date";
            // 
            // EditReservationCode_EditReservation
            // 
            EditReservationCode_EditReservation.Location = new System.Drawing.Point(229, 136);
            EditReservationCode_EditReservation.Name = "EditReservationCode_EditReservation";
            EditReservationCode_EditReservation.Size = new System.Drawing.Size(201, 20);
            EditReservationCode_EditReservation.TabIndex = 113;
            // 
            // label24
            // 
            label24.AutoSize = true;
            label24.Location = new System.Drawing.Point(226, 42);
            label24.Name = "label24";
            label24.Size = new System.Drawing.Size(62, 13);
            label24.TabIndex = 116;
            label24.Text = "Arrival Date";
            // 
            // EditCustomerCode_EditReservation
            // 
            EditCustomerCode_EditReservation.Location = new System.Drawing.Point(229, 19);
            EditCustomerCode_EditReservation.Name = "EditCustomerCode_EditReservation";
            EditCustomerCode_EditReservation.Size = new System.Drawing.Size(201, 20);
            EditCustomerCode_EditReservation.TabIndex = 108;
            // 
            // label25
            // 
            label25.AutoSize = true;
            label25.Location = new System.Drawing.Point(226, 3);
            label25.Name = "label25";
            label25.Size = new System.Drawing.Size(79, 13);
            label25.TabIndex = 114;
            label25.Text = "Customer Code";
            // 
            // EditCity_EditReservation
            // 
            EditCity_EditReservation.Location = new System.Drawing.Point(9, 175);
            EditCity_EditReservation.Name = "EditCity_EditReservation";
            EditCity_EditReservation.Size = new System.Drawing.Size(201, 20);
            EditCity_EditReservation.TabIndex = 107;
            // 
            // label26
            // 
            label26.AutoSize = true;
            label26.Location = new System.Drawing.Point(6, 159);
            label26.Name = "label26";
            label26.Size = new System.Drawing.Size(24, 13);
            label26.TabIndex = 111;
            label26.Text = "City";
            // 
            // EditSurName_EditReservation
            // 
            EditSurName_EditReservation.Location = new System.Drawing.Point(9, 136);
            EditSurName_EditReservation.Name = "EditSurName_EditReservation";
            EditSurName_EditReservation.Size = new System.Drawing.Size(201, 20);
            EditSurName_EditReservation.TabIndex = 105;
            // 
            // label27
            // 
            label27.AutoSize = true;
            label27.Location = new System.Drawing.Point(6, 120);
            label27.Name = "label27";
            label27.Size = new System.Drawing.Size(51, 13);
            label27.TabIndex = 109;
            label27.Text = "SurName";
            // 
            // EditFirstName_EditReservation
            // 
            EditFirstName_EditReservation.Location = new System.Drawing.Point(9, 97);
            EditFirstName_EditReservation.Name = "EditFirstName_EditReservation";
            EditFirstName_EditReservation.Size = new System.Drawing.Size(201, 20);
            EditFirstName_EditReservation.TabIndex = 104;
            // 
            // label28
            // 
            label28.AutoSize = true;
            label28.Location = new System.Drawing.Point(6, 81);
            label28.Name = "label28";
            label28.Size = new System.Drawing.Size(54, 13);
            label28.TabIndex = 106;
            label28.Text = "FirstName";
            // 
            // EditRoomNumber_EditReservation
            // 
            EditRoomNumber_EditReservation.Location = new System.Drawing.Point(9, 19);
            EditRoomNumber_EditReservation.Name = "EditRoomNumber_EditReservation";
            EditRoomNumber_EditReservation.Size = new System.Drawing.Size(201, 20);
            EditRoomNumber_EditReservation.TabIndex = 101;
            // 
            // label30
            // 
            label30.AutoSize = true;
            label30.Location = new System.Drawing.Point(6, 3);
            label30.Name = "label30";
            label30.Size = new System.Drawing.Size(75, 13);
            label30.TabIndex = 127;
            label30.Text = "Room Number";
            // 
            // DeleteReservationTab
            // 
            DeleteReservationTab.Controls.Add(checkBoxWriteWaiting_DeleteReservation);
            DeleteReservationTab.Controls.Add(button1);
            DeleteReservationTab.Controls.Add(label61);
            DeleteReservationTab.Controls.Add(EditReservationCode_DeleteReservation);
            DeleteReservationTab.Controls.Add(EditCustomerCode_DeleteReservation);
            DeleteReservationTab.Controls.Add(label87);
            DeleteReservationTab.Controls.Add(EditCity_DeleteReservation);
            DeleteReservationTab.Controls.Add(label88);
            DeleteReservationTab.Controls.Add(EditSurName_DeleteReservation);
            DeleteReservationTab.Controls.Add(label89);
            DeleteReservationTab.Controls.Add(EditFirstName_DeleteReservation);
            DeleteReservationTab.Controls.Add(label90);
            DeleteReservationTab.Controls.Add(EditRoomNumber_DeleteReservation);
            DeleteReservationTab.Controls.Add(label91);
            DeleteReservationTab.Location = new System.Drawing.Point(4, 22);
            DeleteReservationTab.Name = "DeleteReservationTab";
            DeleteReservationTab.Padding = new System.Windows.Forms.Padding(3);
            DeleteReservationTab.Size = new System.Drawing.Size(988, 223);
            DeleteReservationTab.TabIndex = 19;
            DeleteReservationTab.Text = "DeleteReservation";
            DeleteReservationTab.UseVisualStyleBackColor = true;
            // 
            // checkBoxWriteWaiting_DeleteReservation
            // 
            checkBoxWriteWaiting_DeleteReservation.AutoSize = true;
            checkBoxWriteWaiting_DeleteReservation.Checked = true;
            checkBoxWriteWaiting_DeleteReservation.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxWriteWaiting_DeleteReservation.Location = new System.Drawing.Point(229, 175);
            checkBoxWriteWaiting_DeleteReservation.Name = "checkBoxWriteWaiting_DeleteReservation";
            checkBoxWriteWaiting_DeleteReservation.Size = new System.Drawing.Size(87, 17);
            checkBoxWriteWaiting_DeleteReservation.TabIndex = 141;
            checkBoxWriteWaiting_DeleteReservation.Text = "WriteWaiting";
            checkBoxWriteWaiting_DeleteReservation.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            button1.Location = new System.Drawing.Point(486, 175);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(201, 23);
            button1.TabIndex = 140;
            button1.Text = "DeleteReservation";
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click;
            // 
            // label61
            // 
            label61.AutoSize = true;
            label61.Location = new System.Drawing.Point(226, 120);
            label61.Name = "label61";
            label61.Size = new System.Drawing.Size(92, 13);
            label61.TabIndex = 138;
            label61.Text = "Reservation Code";
            // 
            // EditReservationCode_DeleteReservation
            // 
            EditReservationCode_DeleteReservation.Location = new System.Drawing.Point(229, 136);
            EditReservationCode_DeleteReservation.Name = "EditReservationCode_DeleteReservation";
            EditReservationCode_DeleteReservation.Size = new System.Drawing.Size(201, 20);
            EditReservationCode_DeleteReservation.TabIndex = 136;
            // 
            // EditCustomerCode_DeleteReservation
            // 
            EditCustomerCode_DeleteReservation.Location = new System.Drawing.Point(229, 19);
            EditCustomerCode_DeleteReservation.Name = "EditCustomerCode_DeleteReservation";
            EditCustomerCode_DeleteReservation.Size = new System.Drawing.Size(201, 20);
            EditCustomerCode_DeleteReservation.TabIndex = 133;
            // 
            // label87
            // 
            label87.AutoSize = true;
            label87.Location = new System.Drawing.Point(226, 3);
            label87.Name = "label87";
            label87.Size = new System.Drawing.Size(79, 13);
            label87.TabIndex = 137;
            label87.Text = "Customer Code";
            // 
            // EditCity_DeleteReservation
            // 
            EditCity_DeleteReservation.Location = new System.Drawing.Point(9, 175);
            EditCity_DeleteReservation.Name = "EditCity_DeleteReservation";
            EditCity_DeleteReservation.Size = new System.Drawing.Size(201, 20);
            EditCity_DeleteReservation.TabIndex = 132;
            // 
            // label88
            // 
            label88.AutoSize = true;
            label88.Location = new System.Drawing.Point(6, 159);
            label88.Name = "label88";
            label88.Size = new System.Drawing.Size(24, 13);
            label88.TabIndex = 135;
            label88.Text = "City";
            // 
            // EditSurName_DeleteReservation
            // 
            EditSurName_DeleteReservation.Location = new System.Drawing.Point(9, 136);
            EditSurName_DeleteReservation.Name = "EditSurName_DeleteReservation";
            EditSurName_DeleteReservation.Size = new System.Drawing.Size(201, 20);
            EditSurName_DeleteReservation.TabIndex = 130;
            // 
            // label89
            // 
            label89.AutoSize = true;
            label89.Location = new System.Drawing.Point(6, 120);
            label89.Name = "label89";
            label89.Size = new System.Drawing.Size(51, 13);
            label89.TabIndex = 134;
            label89.Text = "SurName";
            // 
            // EditFirstName_DeleteReservation
            // 
            EditFirstName_DeleteReservation.Location = new System.Drawing.Point(9, 97);
            EditFirstName_DeleteReservation.Name = "EditFirstName_DeleteReservation";
            EditFirstName_DeleteReservation.Size = new System.Drawing.Size(201, 20);
            EditFirstName_DeleteReservation.TabIndex = 129;
            // 
            // label90
            // 
            label90.AutoSize = true;
            label90.Location = new System.Drawing.Point(6, 81);
            label90.Name = "label90";
            label90.Size = new System.Drawing.Size(54, 13);
            label90.TabIndex = 131;
            label90.Text = "FirstName";
            // 
            // EditRoomNumber_DeleteReservation
            // 
            EditRoomNumber_DeleteReservation.Location = new System.Drawing.Point(9, 19);
            EditRoomNumber_DeleteReservation.Name = "EditRoomNumber_DeleteReservation";
            EditRoomNumber_DeleteReservation.Size = new System.Drawing.Size(201, 20);
            EditRoomNumber_DeleteReservation.TabIndex = 128;
            // 
            // label91
            // 
            label91.AutoSize = true;
            label91.Location = new System.Drawing.Point(6, 3);
            label91.Name = "label91";
            label91.Size = new System.Drawing.Size(75, 13);
            label91.TabIndex = 139;
            label91.Text = "Room Number";
            // 
            // GetRoomNumberTab
            // 
            GetRoomNumberTab.Controls.Add(LabelRoomNumber_GetRoomNumber);
            GetRoomNumberTab.Controls.Add(label16);
            GetRoomNumberTab.Controls.Add(ButtonGetRoomNumber);
            GetRoomNumberTab.Controls.Add(EditCommonAccessCode_GetRoomNumber);
            GetRoomNumberTab.Controls.Add(label14);
            GetRoomNumberTab.Location = new System.Drawing.Point(4, 22);
            GetRoomNumberTab.Name = "GetRoomNumberTab";
            GetRoomNumberTab.Padding = new System.Windows.Forms.Padding(3);
            GetRoomNumberTab.Size = new System.Drawing.Size(988, 223);
            GetRoomNumberTab.TabIndex = 2;
            GetRoomNumberTab.Text = "GetRoomNumber";
            GetRoomNumberTab.UseVisualStyleBackColor = true;
            // 
            // LabelRoomNumber_GetRoomNumber
            // 
            LabelRoomNumber_GetRoomNumber.AutoSize = true;
            LabelRoomNumber_GetRoomNumber.Location = new System.Drawing.Point(483, 19);
            LabelRoomNumber_GetRoomNumber.Name = "LabelRoomNumber_GetRoomNumber";
            LabelRoomNumber_GetRoomNumber.Size = new System.Drawing.Size(13, 13);
            LabelRoomNumber_GetRoomNumber.TabIndex = 132;
            LabelRoomNumber_GetRoomNumber.Text = "?";
            // 
            // label16
            // 
            label16.AutoSize = true;
            label16.Location = new System.Drawing.Point(483, 3);
            label16.Name = "label16";
            label16.Size = new System.Drawing.Size(75, 13);
            label16.TabIndex = 131;
            label16.Text = "Room Number";
            // 
            // ButtonGetRoomNumber
            // 
            ButtonGetRoomNumber.Location = new System.Drawing.Point(486, 175);
            ButtonGetRoomNumber.Name = "ButtonGetRoomNumber";
            ButtonGetRoomNumber.Size = new System.Drawing.Size(201, 23);
            ButtonGetRoomNumber.TabIndex = 129;
            ButtonGetRoomNumber.Text = "GetRoomNumber";
            ButtonGetRoomNumber.UseVisualStyleBackColor = true;
            ButtonGetRoomNumber.Click += ButtonGetRoomNumber_Click;
            // 
            // EditCommonAccessCode_GetRoomNumber
            // 
            EditCommonAccessCode_GetRoomNumber.Location = new System.Drawing.Point(9, 19);
            EditCommonAccessCode_GetRoomNumber.Name = "EditCommonAccessCode_GetRoomNumber";
            EditCommonAccessCode_GetRoomNumber.Size = new System.Drawing.Size(201, 20);
            EditCommonAccessCode_GetRoomNumber.TabIndex = 128;
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Location = new System.Drawing.Point(6, 3);
            label14.Name = "label14";
            label14.Size = new System.Drawing.Size(114, 13);
            label14.TabIndex = 130;
            label14.Text = "Common Access Code";
            // 
            // GetDefaultRoomNumbersTab
            // 
            GetDefaultRoomNumbersTab.Controls.Add(LabelDefaultRoomNumbers_GetDefaultRoomNumbers);
            GetDefaultRoomNumbersTab.Controls.Add(label94);
            GetDefaultRoomNumbersTab.Controls.Add(button2);
            GetDefaultRoomNumbersTab.Location = new System.Drawing.Point(4, 22);
            GetDefaultRoomNumbersTab.Name = "GetDefaultRoomNumbersTab";
            GetDefaultRoomNumbersTab.Padding = new System.Windows.Forms.Padding(3);
            GetDefaultRoomNumbersTab.Size = new System.Drawing.Size(988, 223);
            GetDefaultRoomNumbersTab.TabIndex = 20;
            GetDefaultRoomNumbersTab.Text = "GetDefaultRoomNumbers";
            GetDefaultRoomNumbersTab.UseVisualStyleBackColor = true;
            // 
            // LabelDefaultRoomNumbers_GetDefaultRoomNumbers
            // 
            LabelDefaultRoomNumbers_GetDefaultRoomNumbers.AutoSize = true;
            LabelDefaultRoomNumbers_GetDefaultRoomNumbers.Location = new System.Drawing.Point(483, 19);
            LabelDefaultRoomNumbers_GetDefaultRoomNumbers.Name = "LabelDefaultRoomNumbers_GetDefaultRoomNumbers";
            LabelDefaultRoomNumbers_GetDefaultRoomNumbers.Size = new System.Drawing.Size(13, 13);
            LabelDefaultRoomNumbers_GetDefaultRoomNumbers.TabIndex = 135;
            LabelDefaultRoomNumbers_GetDefaultRoomNumbers.Text = "?";
            // 
            // label94
            // 
            label94.AutoSize = true;
            label94.Location = new System.Drawing.Point(483, 3);
            label94.Name = "label94";
            label94.Size = new System.Drawing.Size(117, 13);
            label94.TabIndex = 134;
            label94.Text = "Default Room Numbers";
            // 
            // button2
            // 
            button2.Location = new System.Drawing.Point(486, 175);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(201, 23);
            button2.TabIndex = 133;
            button2.Text = "GetDefaultRoomNumbers";
            button2.UseVisualStyleBackColor = true;
            button2.Click += button2_Click;
            // 
            // CreateKeyForCustomerTab
            // 
            CreateKeyForCustomerTab.Controls.Add(chkCommonAccessCustomer);
            CreateKeyForCustomerTab.Controls.Add(EditCity_CreateKeyForCustomer);
            CreateKeyForCustomerTab.Controls.Add(label21);
            CreateKeyForCustomerTab.Controls.Add(EditSurName_CreateKeyForCustomer);
            CreateKeyForCustomerTab.Controls.Add(label31);
            CreateKeyForCustomerTab.Controls.Add(EditFirstName_CreateKeyForCustomer);
            CreateKeyForCustomerTab.Controls.Add(label32);
            CreateKeyForCustomerTab.Controls.Add(ButtonCreateKeyForCustomer);
            CreateKeyForCustomerTab.Controls.Add(LabelTagCode_CreateKeyForCustomer);
            CreateKeyForCustomerTab.Controls.Add(label29);
            CreateKeyForCustomerTab.Controls.Add(CheckBoxUseExpirationDate_CreateKeyForCustomer);
            CreateKeyForCustomerTab.Controls.Add(label20);
            CreateKeyForCustomerTab.Controls.Add(EditCardProgrammerCode_CreateKeyForCustomer);
            CreateKeyForCustomerTab.Controls.Add(label19);
            CreateKeyForCustomerTab.Controls.Add(EditCardCode_CreateKeyForCustomer);
            CreateKeyForCustomerTab.Controls.Add(DateTimeExpirationDate_CreateKeyForCustomer);
            CreateKeyForCustomerTab.Controls.Add(label15);
            CreateKeyForCustomerTab.Controls.Add(EditCustomerCode_CreateKeyForCustomer);
            CreateKeyForCustomerTab.Controls.Add(label17);
            CreateKeyForCustomerTab.Controls.Add(EditRoomNumber_CreateKeyForCustomer);
            CreateKeyForCustomerTab.Controls.Add(label18);
            CreateKeyForCustomerTab.Location = new System.Drawing.Point(4, 22);
            CreateKeyForCustomerTab.Name = "CreateKeyForCustomerTab";
            CreateKeyForCustomerTab.Padding = new System.Windows.Forms.Padding(3);
            CreateKeyForCustomerTab.Size = new System.Drawing.Size(988, 223);
            CreateKeyForCustomerTab.TabIndex = 3;
            CreateKeyForCustomerTab.Text = "CreateKeyForCustomer";
            CreateKeyForCustomerTab.UseVisualStyleBackColor = true;
            // 
            // chkCommonAccessCustomer
            // 
            chkCommonAccessCustomer.AutoSize = true;
            chkCommonAccessCustomer.Location = new System.Drawing.Point(229, 177);
            chkCommonAccessCustomer.Name = "chkCommonAccessCustomer";
            chkCommonAccessCustomer.Size = new System.Drawing.Size(160, 17);
            chkCommonAccessCustomer.TabIndex = 148;
            chkCommonAccessCustomer.Text = "Add default common access";
            chkCommonAccessCustomer.UseVisualStyleBackColor = true;
            // 
            // EditCity_CreateKeyForCustomer
            // 
            EditCity_CreateKeyForCustomer.Location = new System.Drawing.Point(9, 175);
            EditCity_CreateKeyForCustomer.Name = "EditCity_CreateKeyForCustomer";
            EditCity_CreateKeyForCustomer.Size = new System.Drawing.Size(201, 20);
            EditCity_CreateKeyForCustomer.TabIndex = 145;
            // 
            // label21
            // 
            label21.AutoSize = true;
            label21.Location = new System.Drawing.Point(6, 159);
            label21.Name = "label21";
            label21.Size = new System.Drawing.Size(24, 13);
            label21.TabIndex = 147;
            label21.Text = "City";
            // 
            // EditSurName_CreateKeyForCustomer
            // 
            EditSurName_CreateKeyForCustomer.Location = new System.Drawing.Point(9, 136);
            EditSurName_CreateKeyForCustomer.Name = "EditSurName_CreateKeyForCustomer";
            EditSurName_CreateKeyForCustomer.Size = new System.Drawing.Size(201, 20);
            EditSurName_CreateKeyForCustomer.TabIndex = 143;
            // 
            // label31
            // 
            label31.AutoSize = true;
            label31.Location = new System.Drawing.Point(6, 120);
            label31.Name = "label31";
            label31.Size = new System.Drawing.Size(51, 13);
            label31.TabIndex = 146;
            label31.Text = "SurName";
            // 
            // EditFirstName_CreateKeyForCustomer
            // 
            EditFirstName_CreateKeyForCustomer.Location = new System.Drawing.Point(9, 97);
            EditFirstName_CreateKeyForCustomer.Name = "EditFirstName_CreateKeyForCustomer";
            EditFirstName_CreateKeyForCustomer.Size = new System.Drawing.Size(201, 20);
            EditFirstName_CreateKeyForCustomer.TabIndex = 142;
            // 
            // label32
            // 
            label32.AutoSize = true;
            label32.Location = new System.Drawing.Point(6, 81);
            label32.Name = "label32";
            label32.Size = new System.Drawing.Size(54, 13);
            label32.TabIndex = 144;
            label32.Text = "FirstName";
            // 
            // ButtonCreateKeyForCustomer
            // 
            ButtonCreateKeyForCustomer.Location = new System.Drawing.Point(486, 175);
            ButtonCreateKeyForCustomer.Name = "ButtonCreateKeyForCustomer";
            ButtonCreateKeyForCustomer.Size = new System.Drawing.Size(201, 23);
            ButtonCreateKeyForCustomer.TabIndex = 141;
            ButtonCreateKeyForCustomer.Text = "CreateKeyForCustomer";
            ButtonCreateKeyForCustomer.UseVisualStyleBackColor = true;
            ButtonCreateKeyForCustomer.Click += ButtonCreateKeyForCustomer_Click;
            // 
            // LabelTagCode_CreateKeyForCustomer
            // 
            LabelTagCode_CreateKeyForCustomer.AutoSize = true;
            LabelTagCode_CreateKeyForCustomer.Location = new System.Drawing.Point(483, 19);
            LabelTagCode_CreateKeyForCustomer.Name = "LabelTagCode_CreateKeyForCustomer";
            LabelTagCode_CreateKeyForCustomer.Size = new System.Drawing.Size(13, 13);
            LabelTagCode_CreateKeyForCustomer.TabIndex = 140;
            LabelTagCode_CreateKeyForCustomer.Text = "?";
            // 
            // label29
            // 
            label29.AutoSize = true;
            label29.Location = new System.Drawing.Point(483, 3);
            label29.Name = "label29";
            label29.Size = new System.Drawing.Size(54, 13);
            label29.TabIndex = 139;
            label29.Text = "Tag Code";
            // 
            // CheckBoxUseExpirationDate_CreateKeyForCustomer
            // 
            CheckBoxUseExpirationDate_CreateKeyForCustomer.AutoSize = true;
            CheckBoxUseExpirationDate_CreateKeyForCustomer.Checked = true;
            CheckBoxUseExpirationDate_CreateKeyForCustomer.CheckState = System.Windows.Forms.CheckState.Checked;
            CheckBoxUseExpirationDate_CreateKeyForCustomer.Location = new System.Drawing.Point(214, 62);
            CheckBoxUseExpirationDate_CreateKeyForCustomer.Name = "CheckBoxUseExpirationDate_CreateKeyForCustomer";
            CheckBoxUseExpirationDate_CreateKeyForCustomer.Size = new System.Drawing.Size(15, 14);
            CheckBoxUseExpirationDate_CreateKeyForCustomer.TabIndex = 138;
            CheckBoxUseExpirationDate_CreateKeyForCustomer.UseVisualStyleBackColor = true;
            // 
            // label20
            // 
            label20.AutoSize = true;
            label20.Location = new System.Drawing.Point(226, 120);
            label20.Name = "label20";
            label20.Size = new System.Drawing.Size(116, 13);
            label20.TabIndex = 137;
            label20.Text = "Card Programmer Code";
            // 
            // EditCardProgrammerCode_CreateKeyForCustomer
            // 
            EditCardProgrammerCode_CreateKeyForCustomer.Location = new System.Drawing.Point(229, 136);
            EditCardProgrammerCode_CreateKeyForCustomer.Name = "EditCardProgrammerCode_CreateKeyForCustomer";
            EditCardProgrammerCode_CreateKeyForCustomer.Size = new System.Drawing.Size(201, 20);
            EditCardProgrammerCode_CreateKeyForCustomer.TabIndex = 136;
            // 
            // label19
            // 
            label19.AutoSize = true;
            label19.Location = new System.Drawing.Point(226, 81);
            label19.Name = "label19";
            label19.Size = new System.Drawing.Size(57, 13);
            label19.TabIndex = 135;
            label19.Text = "Card Code";
            // 
            // EditCardCode_CreateKeyForCustomer
            // 
            EditCardCode_CreateKeyForCustomer.Location = new System.Drawing.Point(229, 97);
            EditCardCode_CreateKeyForCustomer.Name = "EditCardCode_CreateKeyForCustomer";
            EditCardCode_CreateKeyForCustomer.Size = new System.Drawing.Size(201, 20);
            EditCardCode_CreateKeyForCustomer.TabIndex = 134;
            // 
            // DateTimeExpirationDate_CreateKeyForCustomer
            // 
            DateTimeExpirationDate_CreateKeyForCustomer.Location = new System.Drawing.Point(229, 58);
            DateTimeExpirationDate_CreateKeyForCustomer.Name = "DateTimeExpirationDate_CreateKeyForCustomer";
            DateTimeExpirationDate_CreateKeyForCustomer.Size = new System.Drawing.Size(201, 20);
            DateTimeExpirationDate_CreateKeyForCustomer.TabIndex = 130;
            // 
            // label15
            // 
            label15.AutoSize = true;
            label15.Location = new System.Drawing.Point(226, 42);
            label15.Name = "label15";
            label15.Size = new System.Drawing.Size(79, 13);
            label15.TabIndex = 132;
            label15.Text = "Expiration Date";
            // 
            // EditCustomerCode_CreateKeyForCustomer
            // 
            EditCustomerCode_CreateKeyForCustomer.Location = new System.Drawing.Point(229, 19);
            EditCustomerCode_CreateKeyForCustomer.Name = "EditCustomerCode_CreateKeyForCustomer";
            EditCustomerCode_CreateKeyForCustomer.Size = new System.Drawing.Size(201, 20);
            EditCustomerCode_CreateKeyForCustomer.TabIndex = 129;
            // 
            // label17
            // 
            label17.AutoSize = true;
            label17.Location = new System.Drawing.Point(226, 3);
            label17.Name = "label17";
            label17.Size = new System.Drawing.Size(79, 13);
            label17.TabIndex = 131;
            label17.Text = "Customer Code";
            // 
            // EditRoomNumber_CreateKeyForCustomer
            // 
            EditRoomNumber_CreateKeyForCustomer.Location = new System.Drawing.Point(9, 19);
            EditRoomNumber_CreateKeyForCustomer.Name = "EditRoomNumber_CreateKeyForCustomer";
            EditRoomNumber_CreateKeyForCustomer.Size = new System.Drawing.Size(201, 20);
            EditRoomNumber_CreateKeyForCustomer.TabIndex = 128;
            // 
            // label18
            // 
            label18.AutoSize = true;
            label18.Location = new System.Drawing.Point(6, 3);
            label18.Name = "label18";
            label18.Size = new System.Drawing.Size(75, 13);
            label18.TabIndex = 133;
            label18.Text = "Room Number";
            // 
            // CreateKeyForReservationTab
            // 
            CreateKeyForReservationTab.Controls.Add(chkCommonAccessReservation);
            CreateKeyForReservationTab.Controls.Add(ButtonCreateKeyForReservation);
            CreateKeyForReservationTab.Controls.Add(LabelTagCode_CreateKeyForReservation);
            CreateKeyForReservationTab.Controls.Add(label37);
            CreateKeyForReservationTab.Controls.Add(label35);
            CreateKeyForReservationTab.Controls.Add(EditCardProgrammerCode_CreateKeyForReservation);
            CreateKeyForReservationTab.Controls.Add(label34);
            CreateKeyForReservationTab.Controls.Add(EditCardCode_CreateKeyForReservation);
            CreateKeyForReservationTab.Controls.Add(label33);
            CreateKeyForReservationTab.Controls.Add(EditReservationCode_CreateKeyForReservation);
            CreateKeyForReservationTab.Location = new System.Drawing.Point(4, 22);
            CreateKeyForReservationTab.Name = "CreateKeyForReservationTab";
            CreateKeyForReservationTab.Padding = new System.Windows.Forms.Padding(3);
            CreateKeyForReservationTab.Size = new System.Drawing.Size(988, 223);
            CreateKeyForReservationTab.TabIndex = 4;
            CreateKeyForReservationTab.Text = "CreateKeyForReservation";
            CreateKeyForReservationTab.UseVisualStyleBackColor = true;
            // 
            // chkCommonAccessReservation
            // 
            chkCommonAccessReservation.AutoSize = true;
            chkCommonAccessReservation.Location = new System.Drawing.Point(9, 123);
            chkCommonAccessReservation.Name = "chkCommonAccessReservation";
            chkCommonAccessReservation.Size = new System.Drawing.Size(160, 17);
            chkCommonAccessReservation.TabIndex = 149;
            chkCommonAccessReservation.Text = "Add default common access";
            chkCommonAccessReservation.UseVisualStyleBackColor = true;
            // 
            // ButtonCreateKeyForReservation
            // 
            ButtonCreateKeyForReservation.Location = new System.Drawing.Point(486, 175);
            ButtonCreateKeyForReservation.Name = "ButtonCreateKeyForReservation";
            ButtonCreateKeyForReservation.Size = new System.Drawing.Size(201, 23);
            ButtonCreateKeyForReservation.TabIndex = 143;
            ButtonCreateKeyForReservation.Text = "CreateKeyForReservation";
            ButtonCreateKeyForReservation.UseVisualStyleBackColor = true;
            ButtonCreateKeyForReservation.Click += ButtonCreateKeyForReservation_Click;
            // 
            // LabelTagCode_CreateKeyForReservation
            // 
            LabelTagCode_CreateKeyForReservation.AutoSize = true;
            LabelTagCode_CreateKeyForReservation.Location = new System.Drawing.Point(483, 19);
            LabelTagCode_CreateKeyForReservation.Name = "LabelTagCode_CreateKeyForReservation";
            LabelTagCode_CreateKeyForReservation.Size = new System.Drawing.Size(13, 13);
            LabelTagCode_CreateKeyForReservation.TabIndex = 142;
            LabelTagCode_CreateKeyForReservation.Text = "?";
            // 
            // label37
            // 
            label37.AutoSize = true;
            label37.Location = new System.Drawing.Point(483, 3);
            label37.Name = "label37";
            label37.Size = new System.Drawing.Size(54, 13);
            label37.TabIndex = 141;
            label37.Text = "Tag Code";
            // 
            // label35
            // 
            label35.AutoSize = true;
            label35.Location = new System.Drawing.Point(6, 81);
            label35.Name = "label35";
            label35.Size = new System.Drawing.Size(116, 13);
            label35.TabIndex = 139;
            label35.Text = "Card Programmer Code";
            // 
            // EditCardProgrammerCode_CreateKeyForReservation
            // 
            EditCardProgrammerCode_CreateKeyForReservation.Location = new System.Drawing.Point(9, 97);
            EditCardProgrammerCode_CreateKeyForReservation.Name = "EditCardProgrammerCode_CreateKeyForReservation";
            EditCardProgrammerCode_CreateKeyForReservation.Size = new System.Drawing.Size(201, 20);
            EditCardProgrammerCode_CreateKeyForReservation.TabIndex = 138;
            // 
            // label34
            // 
            label34.AutoSize = true;
            label34.Location = new System.Drawing.Point(6, 42);
            label34.Name = "label34";
            label34.Size = new System.Drawing.Size(57, 13);
            label34.TabIndex = 137;
            label34.Text = "Card Code";
            // 
            // EditCardCode_CreateKeyForReservation
            // 
            EditCardCode_CreateKeyForReservation.Location = new System.Drawing.Point(9, 58);
            EditCardCode_CreateKeyForReservation.Name = "EditCardCode_CreateKeyForReservation";
            EditCardCode_CreateKeyForReservation.Size = new System.Drawing.Size(201, 20);
            EditCardCode_CreateKeyForReservation.TabIndex = 136;
            // 
            // label33
            // 
            label33.AutoSize = true;
            label33.Location = new System.Drawing.Point(6, 3);
            label33.Name = "label33";
            label33.Size = new System.Drawing.Size(92, 13);
            label33.TabIndex = 18;
            label33.Text = "Reservation Code";
            // 
            // EditReservationCode_CreateKeyForReservation
            // 
            EditReservationCode_CreateKeyForReservation.Location = new System.Drawing.Point(9, 19);
            EditReservationCode_CreateKeyForReservation.Name = "EditReservationCode_CreateKeyForReservation";
            EditReservationCode_CreateKeyForReservation.Size = new System.Drawing.Size(201, 20);
            EditReservationCode_CreateKeyForReservation.TabIndex = 17;
            // 
            // ActivateKeyTab
            // 
            ActivateKeyTab.Controls.Add(checkBoxWriteWaiting_ActivateKey);
            ActivateKeyTab.Controls.Add(LabelTagCode_ActivateKey);
            ActivateKeyTab.Controls.Add(EditTagCode_ActivateKey);
            ActivateKeyTab.Controls.Add(ButtonActivateKey);
            ActivateKeyTab.Controls.Add(label36);
            ActivateKeyTab.Controls.Add(EditCardCode_ActivateKey);
            ActivateKeyTab.Location = new System.Drawing.Point(4, 22);
            ActivateKeyTab.Name = "ActivateKeyTab";
            ActivateKeyTab.Padding = new System.Windows.Forms.Padding(3);
            ActivateKeyTab.Size = new System.Drawing.Size(988, 223);
            ActivateKeyTab.TabIndex = 5;
            ActivateKeyTab.Text = "ActivateKey";
            ActivateKeyTab.UseVisualStyleBackColor = true;
            // 
            // checkBoxWriteWaiting_ActivateKey
            // 
            checkBoxWriteWaiting_ActivateKey.AutoSize = true;
            checkBoxWriteWaiting_ActivateKey.Checked = true;
            checkBoxWriteWaiting_ActivateKey.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxWriteWaiting_ActivateKey.Location = new System.Drawing.Point(229, 175);
            checkBoxWriteWaiting_ActivateKey.Name = "checkBoxWriteWaiting_ActivateKey";
            checkBoxWriteWaiting_ActivateKey.Size = new System.Drawing.Size(87, 17);
            checkBoxWriteWaiting_ActivateKey.TabIndex = 152;
            checkBoxWriteWaiting_ActivateKey.Text = "WriteWaiting";
            checkBoxWriteWaiting_ActivateKey.UseVisualStyleBackColor = true;
            // 
            // LabelTagCode_ActivateKey
            // 
            LabelTagCode_ActivateKey.AutoSize = true;
            LabelTagCode_ActivateKey.Location = new System.Drawing.Point(6, 42);
            LabelTagCode_ActivateKey.Name = "LabelTagCode_ActivateKey";
            LabelTagCode_ActivateKey.Size = new System.Drawing.Size(54, 13);
            LabelTagCode_ActivateKey.TabIndex = 151;
            LabelTagCode_ActivateKey.Text = "Tag Code";
            // 
            // EditTagCode_ActivateKey
            // 
            EditTagCode_ActivateKey.Location = new System.Drawing.Point(9, 58);
            EditTagCode_ActivateKey.Name = "EditTagCode_ActivateKey";
            EditTagCode_ActivateKey.Size = new System.Drawing.Size(201, 20);
            EditTagCode_ActivateKey.TabIndex = 150;
            // 
            // ButtonActivateKey
            // 
            ButtonActivateKey.Location = new System.Drawing.Point(486, 175);
            ButtonActivateKey.Name = "ButtonActivateKey";
            ButtonActivateKey.Size = new System.Drawing.Size(201, 23);
            ButtonActivateKey.TabIndex = 144;
            ButtonActivateKey.Text = "ActivateKey";
            ButtonActivateKey.UseVisualStyleBackColor = true;
            ButtonActivateKey.Click += ButtonActivateKey_Click;
            // 
            // label36
            // 
            label36.AutoSize = true;
            label36.Location = new System.Drawing.Point(6, 3);
            label36.Name = "label36";
            label36.Size = new System.Drawing.Size(57, 13);
            label36.TabIndex = 139;
            label36.Text = "Card Code";
            // 
            // EditCardCode_ActivateKey
            // 
            EditCardCode_ActivateKey.Location = new System.Drawing.Point(9, 19);
            EditCardCode_ActivateKey.Name = "EditCardCode_ActivateKey";
            EditCardCode_ActivateKey.Size = new System.Drawing.Size(201, 20);
            EditCardCode_ActivateKey.TabIndex = 138;
            // 
            // CheckInTab
            // 
            CheckInTab.Controls.Add(EditCity_CheckIn);
            CheckInTab.Controls.Add(label79);
            CheckInTab.Controls.Add(EditSurname_CheckIn);
            CheckInTab.Controls.Add(label80);
            CheckInTab.Controls.Add(EditFirstName_CheckIn);
            CheckInTab.Controls.Add(label81);
            CheckInTab.Controls.Add(label82);
            CheckInTab.Controls.Add(EditReservationCode_CheckIn);
            CheckInTab.Controls.Add(ButtonCheckIn);
            CheckInTab.Controls.Add(EditRoomNumber_CheckIn);
            CheckInTab.Controls.Add(label83);
            CheckInTab.Controls.Add(EditCustomerCode_CheckIn);
            CheckInTab.Controls.Add(label84);
            CheckInTab.Location = new System.Drawing.Point(4, 22);
            CheckInTab.Name = "CheckInTab";
            CheckInTab.Padding = new System.Windows.Forms.Padding(3);
            CheckInTab.Size = new System.Drawing.Size(988, 223);
            CheckInTab.TabIndex = 17;
            CheckInTab.Text = "CheckIn";
            CheckInTab.UseVisualStyleBackColor = true;
            // 
            // EditCity_CheckIn
            // 
            EditCity_CheckIn.Location = new System.Drawing.Point(229, 97);
            EditCity_CheckIn.Name = "EditCity_CheckIn";
            EditCity_CheckIn.Size = new System.Drawing.Size(201, 20);
            EditCity_CheckIn.TabIndex = 157;
            // 
            // label79
            // 
            label79.AutoSize = true;
            label79.Location = new System.Drawing.Point(226, 81);
            label79.Name = "label79";
            label79.Size = new System.Drawing.Size(24, 13);
            label79.TabIndex = 159;
            label79.Text = "City";
            // 
            // EditSurname_CheckIn
            // 
            EditSurname_CheckIn.Location = new System.Drawing.Point(229, 58);
            EditSurname_CheckIn.Name = "EditSurname_CheckIn";
            EditSurname_CheckIn.Size = new System.Drawing.Size(201, 20);
            EditSurname_CheckIn.TabIndex = 155;
            // 
            // label80
            // 
            label80.AutoSize = true;
            label80.Location = new System.Drawing.Point(226, 42);
            label80.Name = "label80";
            label80.Size = new System.Drawing.Size(51, 13);
            label80.TabIndex = 158;
            label80.Text = "SurName";
            // 
            // EditFirstName_CheckIn
            // 
            EditFirstName_CheckIn.Location = new System.Drawing.Point(229, 19);
            EditFirstName_CheckIn.Name = "EditFirstName_CheckIn";
            EditFirstName_CheckIn.Size = new System.Drawing.Size(201, 20);
            EditFirstName_CheckIn.TabIndex = 154;
            // 
            // label81
            // 
            label81.AutoSize = true;
            label81.Location = new System.Drawing.Point(226, 3);
            label81.Name = "label81";
            label81.Size = new System.Drawing.Size(54, 13);
            label81.TabIndex = 156;
            label81.Text = "FirstName";
            // 
            // label82
            // 
            label82.AutoSize = true;
            label82.Location = new System.Drawing.Point(6, 81);
            label82.Name = "label82";
            label82.Size = new System.Drawing.Size(92, 13);
            label82.TabIndex = 147;
            label82.Text = "Reservation Code";
            // 
            // EditReservationCode_CheckIn
            // 
            EditReservationCode_CheckIn.Location = new System.Drawing.Point(9, 97);
            EditReservationCode_CheckIn.Name = "EditReservationCode_CheckIn";
            EditReservationCode_CheckIn.Size = new System.Drawing.Size(201, 20);
            EditReservationCode_CheckIn.TabIndex = 146;
            // 
            // ButtonCheckIn
            // 
            ButtonCheckIn.Location = new System.Drawing.Point(486, 175);
            ButtonCheckIn.Name = "ButtonCheckIn";
            ButtonCheckIn.Size = new System.Drawing.Size(201, 23);
            ButtonCheckIn.TabIndex = 145;
            ButtonCheckIn.Text = "CheckIn";
            ButtonCheckIn.UseVisualStyleBackColor = true;
            ButtonCheckIn.Click += ButtonCheckIn_Click;
            // 
            // EditRoomNumber_CheckIn
            // 
            EditRoomNumber_CheckIn.Location = new System.Drawing.Point(9, 58);
            EditRoomNumber_CheckIn.Name = "EditRoomNumber_CheckIn";
            EditRoomNumber_CheckIn.Size = new System.Drawing.Size(201, 20);
            EditRoomNumber_CheckIn.TabIndex = 134;
            // 
            // label83
            // 
            label83.AutoSize = true;
            label83.Location = new System.Drawing.Point(6, 42);
            label83.Name = "label83";
            label83.Size = new System.Drawing.Size(75, 13);
            label83.TabIndex = 135;
            label83.Text = "Room Number";
            // 
            // EditCustomerCode_CheckIn
            // 
            EditCustomerCode_CheckIn.Location = new System.Drawing.Point(9, 19);
            EditCustomerCode_CheckIn.Name = "EditCustomerCode_CheckIn";
            EditCustomerCode_CheckIn.Size = new System.Drawing.Size(201, 20);
            EditCustomerCode_CheckIn.TabIndex = 132;
            // 
            // label84
            // 
            label84.AutoSize = true;
            label84.Location = new System.Drawing.Point(6, 3);
            label84.Name = "label84";
            label84.Size = new System.Drawing.Size(79, 13);
            label84.TabIndex = 133;
            label84.Text = "Customer Code";
            // 
            // CheckOutTab
            // 
            CheckOutTab.Controls.Add(EditCity_CheckOut);
            CheckOutTab.Controls.Add(label76);
            CheckOutTab.Controls.Add(EditSurname_CheckOut);
            CheckOutTab.Controls.Add(label77);
            CheckOutTab.Controls.Add(EditFirstName_CheckOut);
            CheckOutTab.Controls.Add(label78);
            CheckOutTab.Controls.Add(CheckBoxWriteWaiting_CheckOut);
            CheckOutTab.Controls.Add(label52);
            CheckOutTab.Controls.Add(EditReservationCode_CheckOut);
            CheckOutTab.Controls.Add(ButtonCheckOut);
            CheckOutTab.Controls.Add(EditRoomNumber_CheckOut);
            CheckOutTab.Controls.Add(label39);
            CheckOutTab.Controls.Add(EditCustomerCode_CheckOut);
            CheckOutTab.Controls.Add(label38);
            CheckOutTab.Location = new System.Drawing.Point(4, 22);
            CheckOutTab.Name = "CheckOutTab";
            CheckOutTab.Padding = new System.Windows.Forms.Padding(3);
            CheckOutTab.Size = new System.Drawing.Size(988, 223);
            CheckOutTab.TabIndex = 6;
            CheckOutTab.Text = "CheckOut";
            CheckOutTab.UseVisualStyleBackColor = true;
            // 
            // EditCity_CheckOut
            // 
            EditCity_CheckOut.Location = new System.Drawing.Point(229, 97);
            EditCity_CheckOut.Name = "EditCity_CheckOut";
            EditCity_CheckOut.Size = new System.Drawing.Size(201, 20);
            EditCity_CheckOut.TabIndex = 157;
            // 
            // label76
            // 
            label76.AutoSize = true;
            label76.Location = new System.Drawing.Point(226, 81);
            label76.Name = "label76";
            label76.Size = new System.Drawing.Size(24, 13);
            label76.TabIndex = 159;
            label76.Text = "City";
            // 
            // EditSurname_CheckOut
            // 
            EditSurname_CheckOut.Location = new System.Drawing.Point(229, 58);
            EditSurname_CheckOut.Name = "EditSurname_CheckOut";
            EditSurname_CheckOut.Size = new System.Drawing.Size(201, 20);
            EditSurname_CheckOut.TabIndex = 155;
            // 
            // label77
            // 
            label77.AutoSize = true;
            label77.Location = new System.Drawing.Point(226, 42);
            label77.Name = "label77";
            label77.Size = new System.Drawing.Size(51, 13);
            label77.TabIndex = 158;
            label77.Text = "SurName";
            // 
            // EditFirstName_CheckOut
            // 
            EditFirstName_CheckOut.Location = new System.Drawing.Point(229, 19);
            EditFirstName_CheckOut.Name = "EditFirstName_CheckOut";
            EditFirstName_CheckOut.Size = new System.Drawing.Size(201, 20);
            EditFirstName_CheckOut.TabIndex = 154;
            // 
            // label78
            // 
            label78.AutoSize = true;
            label78.Location = new System.Drawing.Point(226, 3);
            label78.Name = "label78";
            label78.Size = new System.Drawing.Size(54, 13);
            label78.TabIndex = 156;
            label78.Text = "FirstName";
            // 
            // CheckBoxWriteWaiting_CheckOut
            // 
            CheckBoxWriteWaiting_CheckOut.AutoSize = true;
            CheckBoxWriteWaiting_CheckOut.Checked = true;
            CheckBoxWriteWaiting_CheckOut.CheckState = System.Windows.Forms.CheckState.Checked;
            CheckBoxWriteWaiting_CheckOut.Location = new System.Drawing.Point(229, 175);
            CheckBoxWriteWaiting_CheckOut.Name = "CheckBoxWriteWaiting_CheckOut";
            CheckBoxWriteWaiting_CheckOut.Size = new System.Drawing.Size(87, 17);
            CheckBoxWriteWaiting_CheckOut.TabIndex = 153;
            CheckBoxWriteWaiting_CheckOut.Text = "WriteWaiting";
            CheckBoxWriteWaiting_CheckOut.UseVisualStyleBackColor = true;
            // 
            // label52
            // 
            label52.AutoSize = true;
            label52.Location = new System.Drawing.Point(6, 81);
            label52.Name = "label52";
            label52.Size = new System.Drawing.Size(92, 13);
            label52.TabIndex = 147;
            label52.Text = "Reservation Code";
            // 
            // EditReservationCode_CheckOut
            // 
            EditReservationCode_CheckOut.Location = new System.Drawing.Point(9, 97);
            EditReservationCode_CheckOut.Name = "EditReservationCode_CheckOut";
            EditReservationCode_CheckOut.Size = new System.Drawing.Size(201, 20);
            EditReservationCode_CheckOut.TabIndex = 146;
            // 
            // ButtonCheckOut
            // 
            ButtonCheckOut.Location = new System.Drawing.Point(486, 175);
            ButtonCheckOut.Name = "ButtonCheckOut";
            ButtonCheckOut.Size = new System.Drawing.Size(201, 23);
            ButtonCheckOut.TabIndex = 145;
            ButtonCheckOut.Text = "CheckOut";
            ButtonCheckOut.UseVisualStyleBackColor = true;
            ButtonCheckOut.Click += ButtonCheckOut_Click;
            // 
            // EditRoomNumber_CheckOut
            // 
            EditRoomNumber_CheckOut.Location = new System.Drawing.Point(9, 58);
            EditRoomNumber_CheckOut.Name = "EditRoomNumber_CheckOut";
            EditRoomNumber_CheckOut.Size = new System.Drawing.Size(201, 20);
            EditRoomNumber_CheckOut.TabIndex = 134;
            // 
            // label39
            // 
            label39.AutoSize = true;
            label39.Location = new System.Drawing.Point(6, 42);
            label39.Name = "label39";
            label39.Size = new System.Drawing.Size(75, 13);
            label39.TabIndex = 135;
            label39.Text = "Room Number";
            // 
            // EditCustomerCode_CheckOut
            // 
            EditCustomerCode_CheckOut.Location = new System.Drawing.Point(9, 19);
            EditCustomerCode_CheckOut.Name = "EditCustomerCode_CheckOut";
            EditCustomerCode_CheckOut.Size = new System.Drawing.Size(201, 20);
            EditCustomerCode_CheckOut.TabIndex = 132;
            // 
            // label38
            // 
            label38.AutoSize = true;
            label38.Location = new System.Drawing.Point(6, 3);
            label38.Name = "label38";
            label38.Size = new System.Drawing.Size(79, 13);
            label38.TabIndex = 133;
            label38.Text = "Customer Code";
            // 
            // DeleteKeyTab
            // 
            DeleteKeyTab.Controls.Add(CheckBoxWriteWaiting_DeleteKey);
            DeleteKeyTab.Controls.Add(label49);
            DeleteKeyTab.Controls.Add(EditTagCode_DeleteKey);
            DeleteKeyTab.Controls.Add(ButtonDeleteKey);
            DeleteKeyTab.Controls.Add(label40);
            DeleteKeyTab.Controls.Add(EditCardCode_DeleteKey);
            DeleteKeyTab.Location = new System.Drawing.Point(4, 22);
            DeleteKeyTab.Name = "DeleteKeyTab";
            DeleteKeyTab.Padding = new System.Windows.Forms.Padding(3);
            DeleteKeyTab.Size = new System.Drawing.Size(988, 223);
            DeleteKeyTab.TabIndex = 7;
            DeleteKeyTab.Text = "DeleteKey";
            DeleteKeyTab.UseVisualStyleBackColor = true;
            // 
            // CheckBoxWriteWaiting_DeleteKey
            // 
            CheckBoxWriteWaiting_DeleteKey.AutoSize = true;
            CheckBoxWriteWaiting_DeleteKey.Checked = true;
            CheckBoxWriteWaiting_DeleteKey.CheckState = System.Windows.Forms.CheckState.Checked;
            CheckBoxWriteWaiting_DeleteKey.Location = new System.Drawing.Point(229, 175);
            CheckBoxWriteWaiting_DeleteKey.Name = "CheckBoxWriteWaiting_DeleteKey";
            CheckBoxWriteWaiting_DeleteKey.Size = new System.Drawing.Size(87, 17);
            CheckBoxWriteWaiting_DeleteKey.TabIndex = 154;
            CheckBoxWriteWaiting_DeleteKey.Text = "WriteWaiting";
            CheckBoxWriteWaiting_DeleteKey.UseVisualStyleBackColor = true;
            // 
            // label49
            // 
            label49.AutoSize = true;
            label49.Location = new System.Drawing.Point(6, 42);
            label49.Name = "label49";
            label49.Size = new System.Drawing.Size(54, 13);
            label49.TabIndex = 149;
            label49.Text = "Tag Code";
            // 
            // EditTagCode_DeleteKey
            // 
            EditTagCode_DeleteKey.Location = new System.Drawing.Point(9, 58);
            EditTagCode_DeleteKey.Name = "EditTagCode_DeleteKey";
            EditTagCode_DeleteKey.Size = new System.Drawing.Size(201, 20);
            EditTagCode_DeleteKey.TabIndex = 148;
            // 
            // ButtonDeleteKey
            // 
            ButtonDeleteKey.Location = new System.Drawing.Point(486, 175);
            ButtonDeleteKey.Name = "ButtonDeleteKey";
            ButtonDeleteKey.Size = new System.Drawing.Size(201, 23);
            ButtonDeleteKey.TabIndex = 147;
            ButtonDeleteKey.Text = "DeleteKey";
            ButtonDeleteKey.UseVisualStyleBackColor = true;
            ButtonDeleteKey.Click += ButtonDeleteKey_Click;
            // 
            // label40
            // 
            label40.AutoSize = true;
            label40.Location = new System.Drawing.Point(6, 3);
            label40.Name = "label40";
            label40.Size = new System.Drawing.Size(57, 13);
            label40.TabIndex = 146;
            label40.Text = "Card Code";
            // 
            // EditCardCode_DeleteKey
            // 
            EditCardCode_DeleteKey.Location = new System.Drawing.Point(9, 19);
            EditCardCode_DeleteKey.Name = "EditCardCode_DeleteKey";
            EditCardCode_DeleteKey.Size = new System.Drawing.Size(201, 20);
            EditCardCode_DeleteKey.TabIndex = 145;
            // 
            // WhiteKeyTab
            // 
            WhiteKeyTab.Controls.Add(ButtonWhiteKey);
            WhiteKeyTab.Controls.Add(label41);
            WhiteKeyTab.Controls.Add(EditCardProgrammerCode_WhiteKey);
            WhiteKeyTab.Location = new System.Drawing.Point(4, 22);
            WhiteKeyTab.Name = "WhiteKeyTab";
            WhiteKeyTab.Padding = new System.Windows.Forms.Padding(3);
            WhiteKeyTab.Size = new System.Drawing.Size(988, 223);
            WhiteKeyTab.TabIndex = 8;
            WhiteKeyTab.Text = "WhiteKey";
            WhiteKeyTab.UseVisualStyleBackColor = true;
            // 
            // ButtonWhiteKey
            // 
            ButtonWhiteKey.Location = new System.Drawing.Point(486, 175);
            ButtonWhiteKey.Name = "ButtonWhiteKey";
            ButtonWhiteKey.Size = new System.Drawing.Size(201, 23);
            ButtonWhiteKey.TabIndex = 148;
            ButtonWhiteKey.Text = "WhiteKey";
            ButtonWhiteKey.UseVisualStyleBackColor = true;
            ButtonWhiteKey.Click += ButtonWhiteKey_Click;
            // 
            // label41
            // 
            label41.AutoSize = true;
            label41.Location = new System.Drawing.Point(6, 3);
            label41.Name = "label41";
            label41.Size = new System.Drawing.Size(116, 13);
            label41.TabIndex = 141;
            label41.Text = "Card Programmer Code";
            // 
            // EditCardProgrammerCode_WhiteKey
            // 
            EditCardProgrammerCode_WhiteKey.Location = new System.Drawing.Point(9, 19);
            EditCardProgrammerCode_WhiteKey.Name = "EditCardProgrammerCode_WhiteKey";
            EditCardProgrammerCode_WhiteKey.Size = new System.Drawing.Size(201, 20);
            EditCardProgrammerCode_WhiteKey.TabIndex = 140;
            // 
            // ReadKeyTab
            // 
            ReadKeyTab.Controls.Add(LabelReservationCodes_ReadKey);
            ReadKeyTab.Controls.Add(label101);
            ReadKeyTab.Controls.Add(LabelCustomerCity_ReadKey);
            ReadKeyTab.Controls.Add(label100);
            ReadKeyTab.Controls.Add(LabelCountDown_ReadKey);
            ReadKeyTab.Controls.Add(label99);
            ReadKeyTab.Controls.Add(LabelCardCode_ReadKey);
            ReadKeyTab.Controls.Add(label98);
            ReadKeyTab.Controls.Add(LabelTagCode_ReadKey);
            ReadKeyTab.Controls.Add(label97);
            ReadKeyTab.Controls.Add(ButtonReadKey);
            ReadKeyTab.Controls.Add(LabelCustomerCode_ReadKey);
            ReadKeyTab.Controls.Add(label47);
            ReadKeyTab.Controls.Add(LabelCustomerLastName_ReadKey);
            ReadKeyTab.Controls.Add(label50);
            ReadKeyTab.Controls.Add(LabelCustomerFirstName_ReadKey);
            ReadKeyTab.Controls.Add(label48);
            ReadKeyTab.Controls.Add(LabelExpirationDate_ReadKey);
            ReadKeyTab.Controls.Add(label46);
            ReadKeyTab.Controls.Add(LabelCommonAccesses_ReadKey);
            ReadKeyTab.Controls.Add(LabelRoomNumber_ReadKey);
            ReadKeyTab.Controls.Add(label44);
            ReadKeyTab.Controls.Add(label43);
            ReadKeyTab.Controls.Add(label42);
            ReadKeyTab.Controls.Add(EditCardProgrammerCode_ReadKey);
            ReadKeyTab.Location = new System.Drawing.Point(4, 22);
            ReadKeyTab.Name = "ReadKeyTab";
            ReadKeyTab.Padding = new System.Windows.Forms.Padding(3);
            ReadKeyTab.Size = new System.Drawing.Size(988, 223);
            ReadKeyTab.TabIndex = 9;
            ReadKeyTab.Text = "ReadKey";
            ReadKeyTab.UseVisualStyleBackColor = true;
            // 
            // LabelReservationCodes_ReadKey
            // 
            LabelReservationCodes_ReadKey.AutoSize = true;
            LabelReservationCodes_ReadKey.Location = new System.Drawing.Point(466, 22);
            LabelReservationCodes_ReadKey.Name = "LabelReservationCodes_ReadKey";
            LabelReservationCodes_ReadKey.Size = new System.Drawing.Size(13, 13);
            LabelReservationCodes_ReadKey.TabIndex = 168;
            LabelReservationCodes_ReadKey.Text = "?";
            // 
            // label101
            // 
            label101.AutoSize = true;
            label101.Location = new System.Drawing.Point(466, 3);
            label101.Name = "label101";
            label101.Size = new System.Drawing.Size(97, 13);
            label101.TabIndex = 167;
            label101.Text = "Reservation Codes";
            // 
            // LabelCustomerCity_ReadKey
            // 
            LabelCustomerCity_ReadKey.AutoSize = true;
            LabelCustomerCity_ReadKey.Location = new System.Drawing.Point(586, 132);
            LabelCustomerCity_ReadKey.Name = "LabelCustomerCity_ReadKey";
            LabelCustomerCity_ReadKey.Size = new System.Drawing.Size(13, 13);
            LabelCustomerCity_ReadKey.TabIndex = 166;
            LabelCustomerCity_ReadKey.Text = "?";
            // 
            // label100
            // 
            label100.AutoSize = true;
            label100.Location = new System.Drawing.Point(586, 113);
            label100.Name = "label100";
            label100.Size = new System.Drawing.Size(68, 13);
            label100.TabIndex = 165;
            label100.Text = "CustomerCity";
            // 
            // LabelCountDown_ReadKey
            // 
            LabelCountDown_ReadKey.AutoSize = true;
            LabelCountDown_ReadKey.Location = new System.Drawing.Point(346, 96);
            LabelCountDown_ReadKey.Name = "LabelCountDown_ReadKey";
            LabelCountDown_ReadKey.Size = new System.Drawing.Size(13, 13);
            LabelCountDown_ReadKey.TabIndex = 164;
            LabelCountDown_ReadKey.Text = "?";
            // 
            // label99
            // 
            label99.AutoSize = true;
            label99.Location = new System.Drawing.Point(346, 77);
            label99.Name = "label99";
            label99.Size = new System.Drawing.Size(84, 13);
            label99.TabIndex = 163;
            label99.Text = "Countdown (EP)";
            // 
            // LabelCardCode_ReadKey
            // 
            LabelCardCode_ReadKey.AutoSize = true;
            LabelCardCode_ReadKey.Location = new System.Drawing.Point(346, 61);
            LabelCardCode_ReadKey.Name = "LabelCardCode_ReadKey";
            LabelCardCode_ReadKey.Size = new System.Drawing.Size(13, 13);
            LabelCardCode_ReadKey.TabIndex = 162;
            LabelCardCode_ReadKey.Text = "?";
            // 
            // label98
            // 
            label98.AutoSize = true;
            label98.Location = new System.Drawing.Point(346, 42);
            label98.Name = "label98";
            label98.Size = new System.Drawing.Size(54, 13);
            label98.TabIndex = 161;
            label98.Text = "CardCode";
            // 
            // LabelTagCode_ReadKey
            // 
            LabelTagCode_ReadKey.AutoSize = true;
            LabelTagCode_ReadKey.Location = new System.Drawing.Point(226, 61);
            LabelTagCode_ReadKey.Name = "LabelTagCode_ReadKey";
            LabelTagCode_ReadKey.Size = new System.Drawing.Size(13, 13);
            LabelTagCode_ReadKey.TabIndex = 160;
            LabelTagCode_ReadKey.Text = "?";
            // 
            // label97
            // 
            label97.AutoSize = true;
            label97.Location = new System.Drawing.Point(226, 42);
            label97.Name = "label97";
            label97.Size = new System.Drawing.Size(51, 13);
            label97.TabIndex = 159;
            label97.Text = "TagCode";
            // 
            // ButtonReadKey
            // 
            ButtonReadKey.Location = new System.Drawing.Point(486, 175);
            ButtonReadKey.Name = "ButtonReadKey";
            ButtonReadKey.Size = new System.Drawing.Size(201, 23);
            ButtonReadKey.TabIndex = 158;
            ButtonReadKey.Text = "ReadKey";
            ButtonReadKey.UseVisualStyleBackColor = true;
            ButtonReadKey.Click += ButtonReadKey_Click;
            // 
            // LabelCustomerCode_ReadKey
            // 
            LabelCustomerCode_ReadKey.AutoSize = true;
            LabelCustomerCode_ReadKey.Location = new System.Drawing.Point(466, 132);
            LabelCustomerCode_ReadKey.Name = "LabelCustomerCode_ReadKey";
            LabelCustomerCode_ReadKey.Size = new System.Drawing.Size(13, 13);
            LabelCustomerCode_ReadKey.TabIndex = 157;
            LabelCustomerCode_ReadKey.Text = "?";
            // 
            // label47
            // 
            label47.AutoSize = true;
            label47.Location = new System.Drawing.Point(466, 113);
            label47.Name = "label47";
            label47.Size = new System.Drawing.Size(76, 13);
            label47.TabIndex = 156;
            label47.Text = "CustomerCode";
            // 
            // LabelCustomerLastName_ReadKey
            // 
            LabelCustomerLastName_ReadKey.AutoSize = true;
            LabelCustomerLastName_ReadKey.Location = new System.Drawing.Point(346, 132);
            LabelCustomerLastName_ReadKey.Name = "LabelCustomerLastName_ReadKey";
            LabelCustomerLastName_ReadKey.Size = new System.Drawing.Size(13, 13);
            LabelCustomerLastName_ReadKey.TabIndex = 155;
            LabelCustomerLastName_ReadKey.Text = "?";
            // 
            // label50
            // 
            label50.AutoSize = true;
            label50.Location = new System.Drawing.Point(346, 113);
            label50.Name = "label50";
            label50.Size = new System.Drawing.Size(99, 13);
            label50.TabIndex = 154;
            label50.Text = "CustomerLastName";
            // 
            // LabelCustomerFirstName_ReadKey
            // 
            LabelCustomerFirstName_ReadKey.AutoSize = true;
            LabelCustomerFirstName_ReadKey.Location = new System.Drawing.Point(226, 132);
            LabelCustomerFirstName_ReadKey.Name = "LabelCustomerFirstName_ReadKey";
            LabelCustomerFirstName_ReadKey.Size = new System.Drawing.Size(13, 13);
            LabelCustomerFirstName_ReadKey.TabIndex = 153;
            LabelCustomerFirstName_ReadKey.Text = "?";
            // 
            // label48
            // 
            label48.AutoSize = true;
            label48.Location = new System.Drawing.Point(226, 113);
            label48.Name = "label48";
            label48.Size = new System.Drawing.Size(98, 13);
            label48.TabIndex = 152;
            label48.Text = "CustomerFirstName";
            // 
            // LabelExpirationDate_ReadKey
            // 
            LabelExpirationDate_ReadKey.AutoSize = true;
            LabelExpirationDate_ReadKey.Location = new System.Drawing.Point(226, 96);
            LabelExpirationDate_ReadKey.Name = "LabelExpirationDate_ReadKey";
            LabelExpirationDate_ReadKey.Size = new System.Drawing.Size(13, 13);
            LabelExpirationDate_ReadKey.TabIndex = 151;
            LabelExpirationDate_ReadKey.Text = "?";
            // 
            // label46
            // 
            label46.AutoSize = true;
            label46.Location = new System.Drawing.Point(226, 77);
            label46.Name = "label46";
            label46.Size = new System.Drawing.Size(76, 13);
            label46.TabIndex = 150;
            label46.Text = "ExpirationDate";
            // 
            // LabelCommonAccesses_ReadKey
            // 
            LabelCommonAccesses_ReadKey.AutoSize = true;
            LabelCommonAccesses_ReadKey.Location = new System.Drawing.Point(348, 22);
            LabelCommonAccesses_ReadKey.Name = "LabelCommonAccesses_ReadKey";
            LabelCommonAccesses_ReadKey.Size = new System.Drawing.Size(13, 13);
            LabelCommonAccesses_ReadKey.TabIndex = 149;
            LabelCommonAccesses_ReadKey.Text = "?";
            // 
            // LabelRoomNumber_ReadKey
            // 
            LabelRoomNumber_ReadKey.AutoSize = true;
            LabelRoomNumber_ReadKey.Location = new System.Drawing.Point(226, 22);
            LabelRoomNumber_ReadKey.Name = "LabelRoomNumber_ReadKey";
            LabelRoomNumber_ReadKey.Size = new System.Drawing.Size(13, 13);
            LabelRoomNumber_ReadKey.TabIndex = 148;
            LabelRoomNumber_ReadKey.Text = "?";
            // 
            // label44
            // 
            label44.AutoSize = true;
            label44.Location = new System.Drawing.Point(348, 3);
            label44.Name = "label44";
            label44.Size = new System.Drawing.Size(97, 13);
            label44.TabIndex = 147;
            label44.Text = "Common Accesses";
            // 
            // label43
            // 
            label43.AutoSize = true;
            label43.Location = new System.Drawing.Point(226, 3);
            label43.Name = "label43";
            label43.Size = new System.Drawing.Size(80, 13);
            label43.TabIndex = 145;
            label43.Text = "Room Numbers";
            // 
            // label42
            // 
            label42.AutoSize = true;
            label42.Location = new System.Drawing.Point(6, 3);
            label42.Name = "label42";
            label42.Size = new System.Drawing.Size(116, 13);
            label42.TabIndex = 143;
            label42.Text = "Card Programmer Code";
            // 
            // EditCardProgrammerCode_ReadKey
            // 
            EditCardProgrammerCode_ReadKey.Location = new System.Drawing.Point(9, 19);
            EditCardProgrammerCode_ReadKey.Name = "EditCardProgrammerCode_ReadKey";
            EditCardProgrammerCode_ReadKey.Size = new System.Drawing.Size(201, 20);
            EditCardProgrammerCode_ReadKey.TabIndex = 142;
            // 
            // WriteKeyTab
            // 
            WriteKeyTab.Controls.Add(ButtonWriteKey);
            WriteKeyTab.Controls.Add(label86);
            WriteKeyTab.Controls.Add(EditCardProgrammerCode_WriteKey);
            WriteKeyTab.Controls.Add(label53);
            WriteKeyTab.Controls.Add(EditTagCode_WriteKey);
            WriteKeyTab.Controls.Add(label85);
            WriteKeyTab.Controls.Add(EditCardCode_WriteKey);
            WriteKeyTab.Location = new System.Drawing.Point(4, 22);
            WriteKeyTab.Name = "WriteKeyTab";
            WriteKeyTab.Padding = new System.Windows.Forms.Padding(3);
            WriteKeyTab.Size = new System.Drawing.Size(988, 223);
            WriteKeyTab.TabIndex = 18;
            WriteKeyTab.Text = "WriteKey";
            WriteKeyTab.UseVisualStyleBackColor = true;
            // 
            // ButtonWriteKey
            // 
            ButtonWriteKey.Location = new System.Drawing.Point(486, 175);
            ButtonWriteKey.Name = "ButtonWriteKey";
            ButtonWriteKey.Size = new System.Drawing.Size(201, 23);
            ButtonWriteKey.TabIndex = 156;
            ButtonWriteKey.Text = "WriteKey";
            ButtonWriteKey.UseVisualStyleBackColor = true;
            ButtonWriteKey.Click += ButtonWriteKey_Click;
            // 
            // label86
            // 
            label86.AutoSize = true;
            label86.Location = new System.Drawing.Point(6, 81);
            label86.Name = "label86";
            label86.Size = new System.Drawing.Size(116, 13);
            label86.TabIndex = 155;
            label86.Text = "Card Programmer Code";
            // 
            // EditCardProgrammerCode_WriteKey
            // 
            EditCardProgrammerCode_WriteKey.Location = new System.Drawing.Point(9, 97);
            EditCardProgrammerCode_WriteKey.Name = "EditCardProgrammerCode_WriteKey";
            EditCardProgrammerCode_WriteKey.Size = new System.Drawing.Size(201, 20);
            EditCardProgrammerCode_WriteKey.TabIndex = 154;
            // 
            // label53
            // 
            label53.AutoSize = true;
            label53.Location = new System.Drawing.Point(6, 42);
            label53.Name = "label53";
            label53.Size = new System.Drawing.Size(54, 13);
            label53.TabIndex = 153;
            label53.Text = "Tag Code";
            // 
            // EditTagCode_WriteKey
            // 
            EditTagCode_WriteKey.Location = new System.Drawing.Point(9, 58);
            EditTagCode_WriteKey.Name = "EditTagCode_WriteKey";
            EditTagCode_WriteKey.Size = new System.Drawing.Size(201, 20);
            EditTagCode_WriteKey.TabIndex = 152;
            // 
            // label85
            // 
            label85.AutoSize = true;
            label85.Location = new System.Drawing.Point(6, 3);
            label85.Name = "label85";
            label85.Size = new System.Drawing.Size(57, 13);
            label85.TabIndex = 151;
            label85.Text = "Card Code";
            // 
            // EditCardCode_WriteKey
            // 
            EditCardCode_WriteKey.Location = new System.Drawing.Point(9, 19);
            EditCardCode_WriteKey.Name = "EditCardCode_WriteKey";
            EditCardCode_WriteKey.Size = new System.Drawing.Size(201, 20);
            EditCardCode_WriteKey.TabIndex = 150;
            // 
            // AddAccessToKeyTab
            // 
            AddAccessToKeyTab.Controls.Add(CheckBoxWriteWaiting_AddAccessToKey);
            AddAccessToKeyTab.Controls.Add(label54);
            AddAccessToKeyTab.Controls.Add(EditRoomNumber_AddAccessToKey);
            AddAccessToKeyTab.Controls.Add(ButtonAddAccessToKey);
            AddAccessToKeyTab.Controls.Add(label51);
            AddAccessToKeyTab.Controls.Add(EditTagCode_AddAccessToKey);
            AddAccessToKeyTab.Controls.Add(label45);
            AddAccessToKeyTab.Controls.Add(EditCardCode_AddAccessToKey);
            AddAccessToKeyTab.Location = new System.Drawing.Point(4, 22);
            AddAccessToKeyTab.Name = "AddAccessToKeyTab";
            AddAccessToKeyTab.Padding = new System.Windows.Forms.Padding(3);
            AddAccessToKeyTab.Size = new System.Drawing.Size(988, 223);
            AddAccessToKeyTab.TabIndex = 10;
            AddAccessToKeyTab.Text = "AddAccessToKey";
            AddAccessToKeyTab.UseVisualStyleBackColor = true;
            // 
            // CheckBoxWriteWaiting_AddAccessToKey
            // 
            CheckBoxWriteWaiting_AddAccessToKey.AutoSize = true;
            CheckBoxWriteWaiting_AddAccessToKey.Checked = true;
            CheckBoxWriteWaiting_AddAccessToKey.CheckState = System.Windows.Forms.CheckState.Checked;
            CheckBoxWriteWaiting_AddAccessToKey.Location = new System.Drawing.Point(229, 175);
            CheckBoxWriteWaiting_AddAccessToKey.Name = "CheckBoxWriteWaiting_AddAccessToKey";
            CheckBoxWriteWaiting_AddAccessToKey.Size = new System.Drawing.Size(87, 17);
            CheckBoxWriteWaiting_AddAccessToKey.TabIndex = 165;
            CheckBoxWriteWaiting_AddAccessToKey.Text = "WriteWaiting";
            CheckBoxWriteWaiting_AddAccessToKey.UseVisualStyleBackColor = true;
            // 
            // label54
            // 
            label54.AutoSize = true;
            label54.Location = new System.Drawing.Point(6, 81);
            label54.Name = "label54";
            label54.Size = new System.Drawing.Size(75, 13);
            label54.TabIndex = 164;
            label54.Text = "Room Number";
            // 
            // EditRoomNumber_AddAccessToKey
            // 
            EditRoomNumber_AddAccessToKey.Location = new System.Drawing.Point(9, 97);
            EditRoomNumber_AddAccessToKey.Name = "EditRoomNumber_AddAccessToKey";
            EditRoomNumber_AddAccessToKey.Size = new System.Drawing.Size(201, 20);
            EditRoomNumber_AddAccessToKey.TabIndex = 163;
            // 
            // ButtonAddAccessToKey
            // 
            ButtonAddAccessToKey.Location = new System.Drawing.Point(486, 175);
            ButtonAddAccessToKey.Name = "ButtonAddAccessToKey";
            ButtonAddAccessToKey.Size = new System.Drawing.Size(201, 23);
            ButtonAddAccessToKey.TabIndex = 159;
            ButtonAddAccessToKey.Text = "AddAccessToKey";
            ButtonAddAccessToKey.UseVisualStyleBackColor = true;
            ButtonAddAccessToKey.Click += ButtonAddAccessToKey_Click;
            // 
            // label51
            // 
            label51.AutoSize = true;
            label51.Location = new System.Drawing.Point(6, 42);
            label51.Name = "label51";
            label51.Size = new System.Drawing.Size(54, 13);
            label51.TabIndex = 151;
            label51.Text = "Tag Code";
            // 
            // EditTagCode_AddAccessToKey
            // 
            EditTagCode_AddAccessToKey.Location = new System.Drawing.Point(9, 58);
            EditTagCode_AddAccessToKey.Name = "EditTagCode_AddAccessToKey";
            EditTagCode_AddAccessToKey.Size = new System.Drawing.Size(201, 20);
            EditTagCode_AddAccessToKey.TabIndex = 150;
            // 
            // label45
            // 
            label45.AutoSize = true;
            label45.Location = new System.Drawing.Point(6, 3);
            label45.Name = "label45";
            label45.Size = new System.Drawing.Size(57, 13);
            label45.TabIndex = 141;
            label45.Text = "Card Code";
            // 
            // EditCardCode_AddAccessToKey
            // 
            EditCardCode_AddAccessToKey.Location = new System.Drawing.Point(9, 19);
            EditCardCode_AddAccessToKey.Name = "EditCardCode_AddAccessToKey";
            EditCardCode_AddAccessToKey.Size = new System.Drawing.Size(201, 20);
            EditCardCode_AddAccessToKey.TabIndex = 140;
            // 
            // RemoveAccessToKeyTab
            // 
            RemoveAccessToKeyTab.Controls.Add(CheckBoxWriteWaiting_RemoveAccessToKey);
            RemoveAccessToKeyTab.Controls.Add(ButtonRemoveAccessToKey);
            RemoveAccessToKeyTab.Controls.Add(label57);
            RemoveAccessToKeyTab.Controls.Add(EditRoomNumber_RemoveAccessToKey);
            RemoveAccessToKeyTab.Controls.Add(label55);
            RemoveAccessToKeyTab.Controls.Add(EditTagCode_RemoveAccessToKey);
            RemoveAccessToKeyTab.Controls.Add(label56);
            RemoveAccessToKeyTab.Controls.Add(EditCardCode_RemoveAccessToKey);
            RemoveAccessToKeyTab.Location = new System.Drawing.Point(4, 22);
            RemoveAccessToKeyTab.Name = "RemoveAccessToKeyTab";
            RemoveAccessToKeyTab.Padding = new System.Windows.Forms.Padding(3);
            RemoveAccessToKeyTab.Size = new System.Drawing.Size(988, 223);
            RemoveAccessToKeyTab.TabIndex = 11;
            RemoveAccessToKeyTab.Text = "RemoveAccessToKey";
            RemoveAccessToKeyTab.UseVisualStyleBackColor = true;
            // 
            // CheckBoxWriteWaiting_RemoveAccessToKey
            // 
            CheckBoxWriteWaiting_RemoveAccessToKey.AutoSize = true;
            CheckBoxWriteWaiting_RemoveAccessToKey.Checked = true;
            CheckBoxWriteWaiting_RemoveAccessToKey.CheckState = System.Windows.Forms.CheckState.Checked;
            CheckBoxWriteWaiting_RemoveAccessToKey.Location = new System.Drawing.Point(229, 175);
            CheckBoxWriteWaiting_RemoveAccessToKey.Name = "CheckBoxWriteWaiting_RemoveAccessToKey";
            CheckBoxWriteWaiting_RemoveAccessToKey.Size = new System.Drawing.Size(87, 17);
            CheckBoxWriteWaiting_RemoveAccessToKey.TabIndex = 168;
            CheckBoxWriteWaiting_RemoveAccessToKey.Text = "WriteWaiting";
            CheckBoxWriteWaiting_RemoveAccessToKey.UseVisualStyleBackColor = true;
            // 
            // ButtonRemoveAccessToKey
            // 
            ButtonRemoveAccessToKey.Location = new System.Drawing.Point(486, 175);
            ButtonRemoveAccessToKey.Name = "ButtonRemoveAccessToKey";
            ButtonRemoveAccessToKey.Size = new System.Drawing.Size(201, 23);
            ButtonRemoveAccessToKey.TabIndex = 167;
            ButtonRemoveAccessToKey.Text = "RemoveAccessToKey";
            ButtonRemoveAccessToKey.UseVisualStyleBackColor = true;
            ButtonRemoveAccessToKey.Click += ButtonRemoveAccessToKey_Click;
            // 
            // label57
            // 
            label57.AutoSize = true;
            label57.Location = new System.Drawing.Point(6, 81);
            label57.Name = "label57";
            label57.Size = new System.Drawing.Size(75, 13);
            label57.TabIndex = 166;
            label57.Text = "Room Number";
            // 
            // EditRoomNumber_RemoveAccessToKey
            // 
            EditRoomNumber_RemoveAccessToKey.Location = new System.Drawing.Point(9, 97);
            EditRoomNumber_RemoveAccessToKey.Name = "EditRoomNumber_RemoveAccessToKey";
            EditRoomNumber_RemoveAccessToKey.Size = new System.Drawing.Size(201, 20);
            EditRoomNumber_RemoveAccessToKey.TabIndex = 165;
            // 
            // label55
            // 
            label55.AutoSize = true;
            label55.Location = new System.Drawing.Point(6, 42);
            label55.Name = "label55";
            label55.Size = new System.Drawing.Size(54, 13);
            label55.TabIndex = 155;
            label55.Text = "Tag Code";
            // 
            // EditTagCode_RemoveAccessToKey
            // 
            EditTagCode_RemoveAccessToKey.Location = new System.Drawing.Point(9, 58);
            EditTagCode_RemoveAccessToKey.Name = "EditTagCode_RemoveAccessToKey";
            EditTagCode_RemoveAccessToKey.Size = new System.Drawing.Size(201, 20);
            EditTagCode_RemoveAccessToKey.TabIndex = 154;
            // 
            // label56
            // 
            label56.AutoSize = true;
            label56.Location = new System.Drawing.Point(6, 3);
            label56.Name = "label56";
            label56.Size = new System.Drawing.Size(57, 13);
            label56.TabIndex = 153;
            label56.Text = "Card Code";
            // 
            // EditCardCode_RemoveAccessToKey
            // 
            EditCardCode_RemoveAccessToKey.Location = new System.Drawing.Point(9, 19);
            EditCardCode_RemoveAccessToKey.Name = "EditCardCode_RemoveAccessToKey";
            EditCardCode_RemoveAccessToKey.Size = new System.Drawing.Size(201, 20);
            EditCardCode_RemoveAccessToKey.TabIndex = 152;
            // 
            // DuplicateKeyTab
            // 
            DuplicateKeyTab.Controls.Add(LabelNewCardCode_DuplicateKey);
            DuplicateKeyTab.Controls.Add(label60);
            DuplicateKeyTab.Controls.Add(ButtonDuplicateKey);
            DuplicateKeyTab.Controls.Add(LabelNewTagCode_DuplicateKey);
            DuplicateKeyTab.Controls.Add(label62);
            DuplicateKeyTab.Controls.Add(label59);
            DuplicateKeyTab.Controls.Add(EditTagCode_DuplicateKey);
            DuplicateKeyTab.Controls.Add(label58);
            DuplicateKeyTab.Controls.Add(EditCardCode_DuplicateKey);
            DuplicateKeyTab.Location = new System.Drawing.Point(4, 22);
            DuplicateKeyTab.Name = "DuplicateKeyTab";
            DuplicateKeyTab.Padding = new System.Windows.Forms.Padding(3);
            DuplicateKeyTab.Size = new System.Drawing.Size(988, 223);
            DuplicateKeyTab.TabIndex = 12;
            DuplicateKeyTab.Text = "DuplicateKey";
            DuplicateKeyTab.UseVisualStyleBackColor = true;
            // 
            // LabelNewCardCode_DuplicateKey
            // 
            LabelNewCardCode_DuplicateKey.AutoSize = true;
            LabelNewCardCode_DuplicateKey.Location = new System.Drawing.Point(226, 19);
            LabelNewCardCode_DuplicateKey.Name = "LabelNewCardCode_DuplicateKey";
            LabelNewCardCode_DuplicateKey.Size = new System.Drawing.Size(13, 13);
            LabelNewCardCode_DuplicateKey.TabIndex = 170;
            LabelNewCardCode_DuplicateKey.Text = "?";
            // 
            // label60
            // 
            label60.AutoSize = true;
            label60.Location = new System.Drawing.Point(226, 3);
            label60.Name = "label60";
            label60.Size = new System.Drawing.Size(82, 13);
            label60.TabIndex = 169;
            label60.Text = "New Card Code";
            // 
            // ButtonDuplicateKey
            // 
            ButtonDuplicateKey.Location = new System.Drawing.Point(486, 175);
            ButtonDuplicateKey.Name = "ButtonDuplicateKey";
            ButtonDuplicateKey.Size = new System.Drawing.Size(201, 23);
            ButtonDuplicateKey.TabIndex = 168;
            ButtonDuplicateKey.Text = "DuplicateKey";
            ButtonDuplicateKey.UseVisualStyleBackColor = true;
            ButtonDuplicateKey.Click += ButtonDuplicateKey_Click;
            // 
            // LabelNewTagCode_DuplicateKey
            // 
            LabelNewTagCode_DuplicateKey.AutoSize = true;
            LabelNewTagCode_DuplicateKey.Location = new System.Drawing.Point(226, 58);
            LabelNewTagCode_DuplicateKey.Name = "LabelNewTagCode_DuplicateKey";
            LabelNewTagCode_DuplicateKey.Size = new System.Drawing.Size(13, 13);
            LabelNewTagCode_DuplicateKey.TabIndex = 161;
            LabelNewTagCode_DuplicateKey.Text = "?";
            // 
            // label62
            // 
            label62.AutoSize = true;
            label62.Location = new System.Drawing.Point(226, 42);
            label62.Name = "label62";
            label62.Size = new System.Drawing.Size(79, 13);
            label62.TabIndex = 160;
            label62.Text = "New Tag Code";
            // 
            // label59
            // 
            label59.AutoSize = true;
            label59.Location = new System.Drawing.Point(6, 42);
            label59.Name = "label59";
            label59.Size = new System.Drawing.Size(54, 13);
            label59.TabIndex = 157;
            label59.Text = "Tag Code";
            // 
            // EditTagCode_DuplicateKey
            // 
            EditTagCode_DuplicateKey.Location = new System.Drawing.Point(9, 58);
            EditTagCode_DuplicateKey.Name = "EditTagCode_DuplicateKey";
            EditTagCode_DuplicateKey.Size = new System.Drawing.Size(201, 20);
            EditTagCode_DuplicateKey.TabIndex = 156;
            // 
            // label58
            // 
            label58.AutoSize = true;
            label58.Location = new System.Drawing.Point(6, 3);
            label58.Name = "label58";
            label58.Size = new System.Drawing.Size(57, 13);
            label58.TabIndex = 155;
            label58.Text = "Card Code";
            // 
            // EditCardCode_DuplicateKey
            // 
            EditCardCode_DuplicateKey.Location = new System.Drawing.Point(9, 19);
            EditCardCode_DuplicateKey.Name = "EditCardCode_DuplicateKey";
            EditCardCode_DuplicateKey.Size = new System.Drawing.Size(201, 20);
            EditCardCode_DuplicateKey.TabIndex = 154;
            // 
            // EditDataTab
            // 
            EditDataTab.Controls.Add(ButtonEditData);
            EditDataTab.Controls.Add(EditNewCity_EditData);
            EditDataTab.Controls.Add(label68);
            EditDataTab.Controls.Add(EditNewSurName_EditData);
            EditDataTab.Controls.Add(label69);
            EditDataTab.Controls.Add(EditNewFirstName_EditData);
            EditDataTab.Controls.Add(label70);
            EditDataTab.Controls.Add(EditNewTitle_EditData);
            EditDataTab.Controls.Add(label71);
            EditDataTab.Controls.Add(EditCustomerCode_EditData);
            EditDataTab.Controls.Add(label67);
            EditDataTab.Controls.Add(EditOldCity_EditData);
            EditDataTab.Controls.Add(label63);
            EditDataTab.Controls.Add(EditOldSurName_EditData);
            EditDataTab.Controls.Add(label64);
            EditDataTab.Controls.Add(EditOldFirstName_EditData);
            EditDataTab.Controls.Add(label65);
            EditDataTab.Location = new System.Drawing.Point(4, 22);
            EditDataTab.Name = "EditDataTab";
            EditDataTab.Padding = new System.Windows.Forms.Padding(3);
            EditDataTab.Size = new System.Drawing.Size(988, 223);
            EditDataTab.TabIndex = 13;
            EditDataTab.Text = "EditData";
            EditDataTab.UseVisualStyleBackColor = true;
            // 
            // ButtonEditData
            // 
            ButtonEditData.Location = new System.Drawing.Point(486, 175);
            ButtonEditData.Name = "ButtonEditData";
            ButtonEditData.Size = new System.Drawing.Size(201, 23);
            ButtonEditData.TabIndex = 169;
            ButtonEditData.Text = "EditData";
            ButtonEditData.UseVisualStyleBackColor = true;
            ButtonEditData.Click += ButtonEditData_Click;
            // 
            // EditNewCity_EditData
            // 
            EditNewCity_EditData.Location = new System.Drawing.Point(229, 175);
            EditNewCity_EditData.Name = "EditNewCity_EditData";
            EditNewCity_EditData.Size = new System.Drawing.Size(201, 20);
            EditNewCity_EditData.TabIndex = 145;
            // 
            // label68
            // 
            label68.AutoSize = true;
            label68.Location = new System.Drawing.Point(226, 159);
            label68.Name = "label68";
            label68.Size = new System.Drawing.Size(49, 13);
            label68.TabIndex = 147;
            label68.Text = "New City";
            // 
            // EditNewSurName_EditData
            // 
            EditNewSurName_EditData.Location = new System.Drawing.Point(229, 136);
            EditNewSurName_EditData.Name = "EditNewSurName_EditData";
            EditNewSurName_EditData.Size = new System.Drawing.Size(201, 20);
            EditNewSurName_EditData.TabIndex = 143;
            // 
            // label69
            // 
            label69.AutoSize = true;
            label69.Location = new System.Drawing.Point(226, 120);
            label69.Name = "label69";
            label69.Size = new System.Drawing.Size(76, 13);
            label69.TabIndex = 146;
            label69.Text = "New SurName";
            // 
            // EditNewFirstName_EditData
            // 
            EditNewFirstName_EditData.Location = new System.Drawing.Point(229, 97);
            EditNewFirstName_EditData.Name = "EditNewFirstName_EditData";
            EditNewFirstName_EditData.Size = new System.Drawing.Size(201, 20);
            EditNewFirstName_EditData.TabIndex = 142;
            // 
            // label70
            // 
            label70.AutoSize = true;
            label70.Location = new System.Drawing.Point(226, 81);
            label70.Name = "label70";
            label70.Size = new System.Drawing.Size(79, 13);
            label70.TabIndex = 144;
            label70.Text = "New FirstName";
            // 
            // EditNewTitle_EditData
            // 
            EditNewTitle_EditData.Location = new System.Drawing.Point(229, 58);
            EditNewTitle_EditData.Name = "EditNewTitle_EditData";
            EditNewTitle_EditData.Size = new System.Drawing.Size(201, 20);
            EditNewTitle_EditData.TabIndex = 140;
            // 
            // label71
            // 
            label71.AutoSize = true;
            label71.Location = new System.Drawing.Point(226, 42);
            label71.Name = "label71";
            label71.Size = new System.Drawing.Size(52, 13);
            label71.TabIndex = 141;
            label71.Text = "New Title";
            // 
            // EditCustomerCode_EditData
            // 
            EditCustomerCode_EditData.Location = new System.Drawing.Point(9, 19);
            EditCustomerCode_EditData.Name = "EditCustomerCode_EditData";
            EditCustomerCode_EditData.Size = new System.Drawing.Size(201, 20);
            EditCustomerCode_EditData.TabIndex = 138;
            // 
            // label67
            // 
            label67.AutoSize = true;
            label67.Location = new System.Drawing.Point(6, 3);
            label67.Name = "label67";
            label67.Size = new System.Drawing.Size(79, 13);
            label67.TabIndex = 139;
            label67.Text = "Customer Code";
            // 
            // EditOldCity_EditData
            // 
            EditOldCity_EditData.Location = new System.Drawing.Point(9, 175);
            EditOldCity_EditData.Name = "EditOldCity_EditData";
            EditOldCity_EditData.Size = new System.Drawing.Size(201, 20);
            EditOldCity_EditData.TabIndex = 135;
            // 
            // label63
            // 
            label63.AutoSize = true;
            label63.Location = new System.Drawing.Point(6, 159);
            label63.Name = "label63";
            label63.Size = new System.Drawing.Size(43, 13);
            label63.TabIndex = 137;
            label63.Text = "Old City";
            // 
            // EditOldSurName_EditData
            // 
            EditOldSurName_EditData.Location = new System.Drawing.Point(9, 136);
            EditOldSurName_EditData.Name = "EditOldSurName_EditData";
            EditOldSurName_EditData.Size = new System.Drawing.Size(201, 20);
            EditOldSurName_EditData.TabIndex = 133;
            // 
            // label64
            // 
            label64.AutoSize = true;
            label64.Location = new System.Drawing.Point(6, 120);
            label64.Name = "label64";
            label64.Size = new System.Drawing.Size(70, 13);
            label64.TabIndex = 136;
            label64.Text = "Old SurName";
            // 
            // EditOldFirstName_EditData
            // 
            EditOldFirstName_EditData.Location = new System.Drawing.Point(9, 97);
            EditOldFirstName_EditData.Name = "EditOldFirstName_EditData";
            EditOldFirstName_EditData.Size = new System.Drawing.Size(201, 20);
            EditOldFirstName_EditData.TabIndex = 132;
            // 
            // label65
            // 
            label65.AutoSize = true;
            label65.Location = new System.Drawing.Point(6, 81);
            label65.Name = "label65";
            label65.Size = new System.Drawing.Size(73, 13);
            label65.TabIndex = 134;
            label65.Text = "Old FirstName";
            // 
            // AddRoomNumberToReservationTab
            // 
            AddRoomNumberToReservationTab.Controls.Add(button3);
            AddRoomNumberToReservationTab.Controls.Add(label92);
            AddRoomNumberToReservationTab.Controls.Add(EditReservationCode_AddRoomNumberToReservation);
            AddRoomNumberToReservationTab.Controls.Add(label95);
            AddRoomNumberToReservationTab.Controls.Add(EditRoomNumber_AddRoomNumberToReservation);
            AddRoomNumberToReservationTab.Location = new System.Drawing.Point(4, 22);
            AddRoomNumberToReservationTab.Name = "AddRoomNumberToReservationTab";
            AddRoomNumberToReservationTab.Padding = new System.Windows.Forms.Padding(3);
            AddRoomNumberToReservationTab.Size = new System.Drawing.Size(988, 223);
            AddRoomNumberToReservationTab.TabIndex = 21;
            AddRoomNumberToReservationTab.Text = "AddRoomNumberToReservation";
            AddRoomNumberToReservationTab.UseVisualStyleBackColor = true;
            // 
            // button3
            // 
            button3.Location = new System.Drawing.Point(486, 175);
            button3.Name = "button3";
            button3.Size = new System.Drawing.Size(201, 23);
            button3.TabIndex = 173;
            button3.Text = "AddRoomNumberToReservation";
            button3.UseVisualStyleBackColor = true;
            button3.Click += button3_Click;
            // 
            // label92
            // 
            label92.AutoSize = true;
            label92.Location = new System.Drawing.Point(6, 42);
            label92.Name = "label92";
            label92.Size = new System.Drawing.Size(92, 13);
            label92.TabIndex = 172;
            label92.Text = "Reservation Code";
            // 
            // EditReservationCode_AddRoomNumberToReservation
            // 
            EditReservationCode_AddRoomNumberToReservation.Location = new System.Drawing.Point(9, 58);
            EditReservationCode_AddRoomNumberToReservation.Name = "EditReservationCode_AddRoomNumberToReservation";
            EditReservationCode_AddRoomNumberToReservation.Size = new System.Drawing.Size(201, 20);
            EditReservationCode_AddRoomNumberToReservation.TabIndex = 171;
            // 
            // label95
            // 
            label95.AutoSize = true;
            label95.Location = new System.Drawing.Point(6, 3);
            label95.Name = "label95";
            label95.Size = new System.Drawing.Size(75, 13);
            label95.TabIndex = 170;
            label95.Text = "Room Number";
            // 
            // EditRoomNumber_AddRoomNumberToReservation
            // 
            EditRoomNumber_AddRoomNumberToReservation.Location = new System.Drawing.Point(9, 19);
            EditRoomNumber_AddRoomNumberToReservation.Name = "EditRoomNumber_AddRoomNumberToReservation";
            EditRoomNumber_AddRoomNumberToReservation.Size = new System.Drawing.Size(201, 20);
            EditRoomNumber_AddRoomNumberToReservation.TabIndex = 169;
            // 
            // GetReservationDatav1Tab
            // 
            GetReservationDatav1Tab.Controls.Add(LabelCustomerTitle_GetReservationData1);
            GetReservationDatav1Tab.Controls.Add(label115);
            GetReservationDatav1Tab.Controls.Add(LabelDepartureDate_GetReservationData1);
            GetReservationDatav1Tab.Controls.Add(label113);
            GetReservationDatav1Tab.Controls.Add(LabelCustomerCity_GetReservationData1);
            GetReservationDatav1Tab.Controls.Add(label103);
            GetReservationDatav1Tab.Controls.Add(LabelCustomerCode_GetReservationData1);
            GetReservationDatav1Tab.Controls.Add(label105);
            GetReservationDatav1Tab.Controls.Add(LabelCustomerLastName_GetReservationData1);
            GetReservationDatav1Tab.Controls.Add(label107);
            GetReservationDatav1Tab.Controls.Add(LabelCustomerFirstName_GetReservationData1);
            GetReservationDatav1Tab.Controls.Add(label109);
            GetReservationDatav1Tab.Controls.Add(LabelArrivalDate_GetReservationData1);
            GetReservationDatav1Tab.Controls.Add(label111);
            GetReservationDatav1Tab.Controls.Add(button4);
            GetReservationDatav1Tab.Controls.Add(label102);
            GetReservationDatav1Tab.Controls.Add(EditReservationCode_GetReservationData1);
            GetReservationDatav1Tab.Location = new System.Drawing.Point(4, 22);
            GetReservationDatav1Tab.Name = "GetReservationDatav1Tab";
            GetReservationDatav1Tab.Size = new System.Drawing.Size(988, 223);
            GetReservationDatav1Tab.TabIndex = 22;
            GetReservationDatav1Tab.Text = "GetReservationData v1";
            GetReservationDatav1Tab.UseVisualStyleBackColor = true;
            // 
            // LabelCustomerTitle_GetReservationData1
            // 
            LabelCustomerTitle_GetReservationData1.AutoSize = true;
            LabelCustomerTitle_GetReservationData1.Location = new System.Drawing.Point(226, 58);
            LabelCustomerTitle_GetReservationData1.Name = "LabelCustomerTitle_GetReservationData1";
            LabelCustomerTitle_GetReservationData1.Size = new System.Drawing.Size(13, 13);
            LabelCustomerTitle_GetReservationData1.TabIndex = 191;
            LabelCustomerTitle_GetReservationData1.Text = "?";
            // 
            // label115
            // 
            label115.AutoSize = true;
            label115.Location = new System.Drawing.Point(226, 39);
            label115.Name = "label115";
            label115.Size = new System.Drawing.Size(71, 13);
            label115.TabIndex = 190;
            label115.Text = "CustomerTitle";
            // 
            // LabelDepartureDate_GetReservationData1
            // 
            LabelDepartureDate_GetReservationData1.AutoSize = true;
            LabelDepartureDate_GetReservationData1.Location = new System.Drawing.Point(346, 22);
            LabelDepartureDate_GetReservationData1.Name = "LabelDepartureDate_GetReservationData1";
            LabelDepartureDate_GetReservationData1.Size = new System.Drawing.Size(13, 13);
            LabelDepartureDate_GetReservationData1.TabIndex = 189;
            LabelDepartureDate_GetReservationData1.Text = "?";
            // 
            // label113
            // 
            label113.AutoSize = true;
            label113.Location = new System.Drawing.Point(346, 3);
            label113.Name = "label113";
            label113.Size = new System.Drawing.Size(77, 13);
            label113.TabIndex = 188;
            label113.Text = "DepartureDate";
            // 
            // LabelCustomerCity_GetReservationData1
            // 
            LabelCustomerCity_GetReservationData1.AutoSize = true;
            LabelCustomerCity_GetReservationData1.Location = new System.Drawing.Point(586, 58);
            LabelCustomerCity_GetReservationData1.Name = "LabelCustomerCity_GetReservationData1";
            LabelCustomerCity_GetReservationData1.Size = new System.Drawing.Size(13, 13);
            LabelCustomerCity_GetReservationData1.TabIndex = 187;
            LabelCustomerCity_GetReservationData1.Text = "?";
            // 
            // label103
            // 
            label103.AutoSize = true;
            label103.Location = new System.Drawing.Point(586, 39);
            label103.Name = "label103";
            label103.Size = new System.Drawing.Size(68, 13);
            label103.TabIndex = 186;
            label103.Text = "CustomerCity";
            // 
            // LabelCustomerCode_GetReservationData1
            // 
            LabelCustomerCode_GetReservationData1.AutoSize = true;
            LabelCustomerCode_GetReservationData1.Location = new System.Drawing.Point(706, 58);
            LabelCustomerCode_GetReservationData1.Name = "LabelCustomerCode_GetReservationData1";
            LabelCustomerCode_GetReservationData1.Size = new System.Drawing.Size(13, 13);
            LabelCustomerCode_GetReservationData1.TabIndex = 185;
            LabelCustomerCode_GetReservationData1.Text = "?";
            // 
            // label105
            // 
            label105.AutoSize = true;
            label105.Location = new System.Drawing.Point(706, 39);
            label105.Name = "label105";
            label105.Size = new System.Drawing.Size(76, 13);
            label105.TabIndex = 184;
            label105.Text = "CustomerCode";
            // 
            // LabelCustomerLastName_GetReservationData1
            // 
            LabelCustomerLastName_GetReservationData1.AutoSize = true;
            LabelCustomerLastName_GetReservationData1.Location = new System.Drawing.Point(466, 58);
            LabelCustomerLastName_GetReservationData1.Name = "LabelCustomerLastName_GetReservationData1";
            LabelCustomerLastName_GetReservationData1.Size = new System.Drawing.Size(13, 13);
            LabelCustomerLastName_GetReservationData1.TabIndex = 183;
            LabelCustomerLastName_GetReservationData1.Text = "?";
            // 
            // label107
            // 
            label107.AutoSize = true;
            label107.Location = new System.Drawing.Point(466, 39);
            label107.Name = "label107";
            label107.Size = new System.Drawing.Size(99, 13);
            label107.TabIndex = 182;
            label107.Text = "CustomerLastName";
            // 
            // LabelCustomerFirstName_GetReservationData1
            // 
            LabelCustomerFirstName_GetReservationData1.AutoSize = true;
            LabelCustomerFirstName_GetReservationData1.Location = new System.Drawing.Point(346, 58);
            LabelCustomerFirstName_GetReservationData1.Name = "LabelCustomerFirstName_GetReservationData1";
            LabelCustomerFirstName_GetReservationData1.Size = new System.Drawing.Size(13, 13);
            LabelCustomerFirstName_GetReservationData1.TabIndex = 181;
            LabelCustomerFirstName_GetReservationData1.Text = "?";
            // 
            // label109
            // 
            label109.AutoSize = true;
            label109.Location = new System.Drawing.Point(346, 39);
            label109.Name = "label109";
            label109.Size = new System.Drawing.Size(98, 13);
            label109.TabIndex = 180;
            label109.Text = "CustomerFirstName";
            // 
            // LabelArrivalDate_GetReservationData1
            // 
            LabelArrivalDate_GetReservationData1.AutoSize = true;
            LabelArrivalDate_GetReservationData1.Location = new System.Drawing.Point(226, 22);
            LabelArrivalDate_GetReservationData1.Name = "LabelArrivalDate_GetReservationData1";
            LabelArrivalDate_GetReservationData1.Size = new System.Drawing.Size(13, 13);
            LabelArrivalDate_GetReservationData1.TabIndex = 179;
            LabelArrivalDate_GetReservationData1.Text = "?";
            // 
            // label111
            // 
            label111.AutoSize = true;
            label111.Location = new System.Drawing.Point(226, 3);
            label111.Name = "label111";
            label111.Size = new System.Drawing.Size(59, 13);
            label111.TabIndex = 178;
            label111.Text = "ArrivalDate";
            // 
            // button4
            // 
            button4.Location = new System.Drawing.Point(486, 175);
            button4.Name = "button4";
            button4.Size = new System.Drawing.Size(201, 23);
            button4.TabIndex = 177;
            button4.Text = "GetReservationData";
            button4.UseVisualStyleBackColor = true;
            button4.Click += button4_Click;
            // 
            // label102
            // 
            label102.AutoSize = true;
            label102.Location = new System.Drawing.Point(6, 3);
            label102.Name = "label102";
            label102.Size = new System.Drawing.Size(89, 13);
            label102.TabIndex = 174;
            label102.Text = "ReservationCode";
            // 
            // EditReservationCode_GetReservationData1
            // 
            EditReservationCode_GetReservationData1.Location = new System.Drawing.Point(9, 19);
            EditReservationCode_GetReservationData1.Name = "EditReservationCode_GetReservationData1";
            EditReservationCode_GetReservationData1.Size = new System.Drawing.Size(201, 20);
            EditReservationCode_GetReservationData1.TabIndex = 173;
            // 
            // GetReservationDatav2Tab
            // 
            GetReservationDatav2Tab.Controls.Add(labelCustomerCode_GetReservationData2);
            GetReservationDatav2Tab.Controls.Add(EditCustomerCode_GetReservationData2);
            GetReservationDatav2Tab.Controls.Add(LabelCustomerTitle_GetReservationData2);
            GetReservationDatav2Tab.Controls.Add(label104);
            GetReservationDatav2Tab.Controls.Add(LabelDepartureDate_GetReservationData2);
            GetReservationDatav2Tab.Controls.Add(label108);
            GetReservationDatav2Tab.Controls.Add(LabelCustomerCity_GetReservationData2);
            GetReservationDatav2Tab.Controls.Add(label112);
            GetReservationDatav2Tab.Controls.Add(LabelCustomerLastName_GetReservationData2);
            GetReservationDatav2Tab.Controls.Add(label118);
            GetReservationDatav2Tab.Controls.Add(LabelCustomerFirstName_GetReservationData2);
            GetReservationDatav2Tab.Controls.Add(label120);
            GetReservationDatav2Tab.Controls.Add(LabelArrivalDate_GetReservationData2);
            GetReservationDatav2Tab.Controls.Add(label122);
            GetReservationDatav2Tab.Controls.Add(button5);
            GetReservationDatav2Tab.Controls.Add(labelRoomNumber_GetReservationData2);
            GetReservationDatav2Tab.Controls.Add(EditRoomNumber_GetReservationData2);
            GetReservationDatav2Tab.Location = new System.Drawing.Point(4, 22);
            GetReservationDatav2Tab.Name = "GetReservationDatav2Tab";
            GetReservationDatav2Tab.Size = new System.Drawing.Size(988, 223);
            GetReservationDatav2Tab.TabIndex = 23;
            GetReservationDatav2Tab.Text = "GetReservationData v2";
            GetReservationDatav2Tab.UseVisualStyleBackColor = true;
            // 
            // labelCustomerCode_GetReservationData2
            // 
            labelCustomerCode_GetReservationData2.AutoSize = true;
            labelCustomerCode_GetReservationData2.Location = new System.Drawing.Point(6, 42);
            labelCustomerCode_GetReservationData2.Name = "labelCustomerCode_GetReservationData2";
            labelCustomerCode_GetReservationData2.Size = new System.Drawing.Size(79, 13);
            labelCustomerCode_GetReservationData2.TabIndex = 210;
            labelCustomerCode_GetReservationData2.Text = "Customer Code";
            // 
            // EditCustomerCode_GetReservationData2
            // 
            EditCustomerCode_GetReservationData2.Location = new System.Drawing.Point(9, 58);
            EditCustomerCode_GetReservationData2.Name = "EditCustomerCode_GetReservationData2";
            EditCustomerCode_GetReservationData2.Size = new System.Drawing.Size(201, 20);
            EditCustomerCode_GetReservationData2.TabIndex = 209;
            // 
            // LabelCustomerTitle_GetReservationData2
            // 
            LabelCustomerTitle_GetReservationData2.AutoSize = true;
            LabelCustomerTitle_GetReservationData2.Location = new System.Drawing.Point(226, 59);
            LabelCustomerTitle_GetReservationData2.Name = "LabelCustomerTitle_GetReservationData2";
            LabelCustomerTitle_GetReservationData2.Size = new System.Drawing.Size(13, 13);
            LabelCustomerTitle_GetReservationData2.TabIndex = 208;
            LabelCustomerTitle_GetReservationData2.Text = "?";
            // 
            // label104
            // 
            label104.AutoSize = true;
            label104.Location = new System.Drawing.Point(226, 39);
            label104.Name = "label104";
            label104.Size = new System.Drawing.Size(71, 13);
            label104.TabIndex = 207;
            label104.Text = "CustomerTitle";
            // 
            // LabelDepartureDate_GetReservationData2
            // 
            LabelDepartureDate_GetReservationData2.AutoSize = true;
            LabelDepartureDate_GetReservationData2.Location = new System.Drawing.Point(346, 22);
            LabelDepartureDate_GetReservationData2.Name = "LabelDepartureDate_GetReservationData2";
            LabelDepartureDate_GetReservationData2.Size = new System.Drawing.Size(13, 13);
            LabelDepartureDate_GetReservationData2.TabIndex = 206;
            LabelDepartureDate_GetReservationData2.Text = "?";
            // 
            // label108
            // 
            label108.AutoSize = true;
            label108.Location = new System.Drawing.Point(346, 3);
            label108.Name = "label108";
            label108.Size = new System.Drawing.Size(77, 13);
            label108.TabIndex = 205;
            label108.Text = "DepartureDate";
            // 
            // LabelCustomerCity_GetReservationData2
            // 
            LabelCustomerCity_GetReservationData2.AutoSize = true;
            LabelCustomerCity_GetReservationData2.Location = new System.Drawing.Point(586, 58);
            LabelCustomerCity_GetReservationData2.Name = "LabelCustomerCity_GetReservationData2";
            LabelCustomerCity_GetReservationData2.Size = new System.Drawing.Size(13, 13);
            LabelCustomerCity_GetReservationData2.TabIndex = 204;
            LabelCustomerCity_GetReservationData2.Text = "?";
            // 
            // label112
            // 
            label112.AutoSize = true;
            label112.Location = new System.Drawing.Point(586, 39);
            label112.Name = "label112";
            label112.Size = new System.Drawing.Size(68, 13);
            label112.TabIndex = 203;
            label112.Text = "CustomerCity";
            // 
            // LabelCustomerLastName_GetReservationData2
            // 
            LabelCustomerLastName_GetReservationData2.AutoSize = true;
            LabelCustomerLastName_GetReservationData2.Location = new System.Drawing.Point(466, 58);
            LabelCustomerLastName_GetReservationData2.Name = "LabelCustomerLastName_GetReservationData2";
            LabelCustomerLastName_GetReservationData2.Size = new System.Drawing.Size(13, 13);
            LabelCustomerLastName_GetReservationData2.TabIndex = 200;
            LabelCustomerLastName_GetReservationData2.Text = "?";
            // 
            // label118
            // 
            label118.AutoSize = true;
            label118.Location = new System.Drawing.Point(466, 39);
            label118.Name = "label118";
            label118.Size = new System.Drawing.Size(99, 13);
            label118.TabIndex = 199;
            label118.Text = "CustomerLastName";
            // 
            // LabelCustomerFirstName_GetReservationData2
            // 
            LabelCustomerFirstName_GetReservationData2.AutoSize = true;
            LabelCustomerFirstName_GetReservationData2.Location = new System.Drawing.Point(346, 58);
            LabelCustomerFirstName_GetReservationData2.Name = "LabelCustomerFirstName_GetReservationData2";
            LabelCustomerFirstName_GetReservationData2.Size = new System.Drawing.Size(13, 13);
            LabelCustomerFirstName_GetReservationData2.TabIndex = 198;
            LabelCustomerFirstName_GetReservationData2.Text = "?";
            // 
            // label120
            // 
            label120.AutoSize = true;
            label120.Location = new System.Drawing.Point(346, 39);
            label120.Name = "label120";
            label120.Size = new System.Drawing.Size(98, 13);
            label120.TabIndex = 197;
            label120.Text = "CustomerFirstName";
            // 
            // LabelArrivalDate_GetReservationData2
            // 
            LabelArrivalDate_GetReservationData2.AutoSize = true;
            LabelArrivalDate_GetReservationData2.Location = new System.Drawing.Point(226, 22);
            LabelArrivalDate_GetReservationData2.Name = "LabelArrivalDate_GetReservationData2";
            LabelArrivalDate_GetReservationData2.Size = new System.Drawing.Size(13, 13);
            LabelArrivalDate_GetReservationData2.TabIndex = 196;
            LabelArrivalDate_GetReservationData2.Text = "?";
            // 
            // label122
            // 
            label122.AutoSize = true;
            label122.Location = new System.Drawing.Point(226, 3);
            label122.Name = "label122";
            label122.Size = new System.Drawing.Size(59, 13);
            label122.TabIndex = 195;
            label122.Text = "ArrivalDate";
            // 
            // button5
            // 
            button5.Location = new System.Drawing.Point(486, 175);
            button5.Name = "button5";
            button5.Size = new System.Drawing.Size(201, 23);
            button5.TabIndex = 194;
            button5.Text = "GetReservationData";
            button5.UseVisualStyleBackColor = true;
            button5.Click += button5_Click;
            // 
            // labelRoomNumber_GetReservationData2
            // 
            labelRoomNumber_GetReservationData2.AutoSize = true;
            labelRoomNumber_GetReservationData2.Location = new System.Drawing.Point(6, 3);
            labelRoomNumber_GetReservationData2.Name = "labelRoomNumber_GetReservationData2";
            labelRoomNumber_GetReservationData2.Size = new System.Drawing.Size(75, 13);
            labelRoomNumber_GetReservationData2.TabIndex = 193;
            labelRoomNumber_GetReservationData2.Text = "Room Number";
            // 
            // EditRoomNumber_GetReservationData2
            // 
            EditRoomNumber_GetReservationData2.Location = new System.Drawing.Point(9, 19);
            EditRoomNumber_GetReservationData2.Name = "EditRoomNumber_GetReservationData2";
            EditRoomNumber_GetReservationData2.Size = new System.Drawing.Size(201, 20);
            EditRoomNumber_GetReservationData2.TabIndex = 192;
            // 
            // GetReservationDatav3Tab
            // 
            GetReservationDatav3Tab.Controls.Add(LabelCustomerTitle_GetReservationData3);
            GetReservationDatav3Tab.Controls.Add(label117);
            GetReservationDatav3Tab.Controls.Add(LabelDepartureDate_GetReservationData3);
            GetReservationDatav3Tab.Controls.Add(label121);
            GetReservationDatav3Tab.Controls.Add(LabelCustomerCode_GetReservationData3);
            GetReservationDatav3Tab.Controls.Add(label128);
            GetReservationDatav3Tab.Controls.Add(LabelArrivalDate_GetReservationData3);
            GetReservationDatav3Tab.Controls.Add(label130);
            GetReservationDatav3Tab.Controls.Add(EditCustomerCity_GetReservationData3);
            GetReservationDatav3Tab.Controls.Add(label96);
            GetReservationDatav3Tab.Controls.Add(EditCustomerSurName_GetReservationData3);
            GetReservationDatav3Tab.Controls.Add(label106);
            GetReservationDatav3Tab.Controls.Add(EditCustomerFirstName_GetReservationData3);
            GetReservationDatav3Tab.Controls.Add(label110);
            GetReservationDatav3Tab.Controls.Add(button6);
            GetReservationDatav3Tab.Controls.Add(EditRoomNumber_GetReservationData3);
            GetReservationDatav3Tab.Controls.Add(label114);
            GetReservationDatav3Tab.Location = new System.Drawing.Point(4, 22);
            GetReservationDatav3Tab.Name = "GetReservationDatav3Tab";
            GetReservationDatav3Tab.Size = new System.Drawing.Size(988, 223);
            GetReservationDatav3Tab.TabIndex = 24;
            GetReservationDatav3Tab.Text = "GetReservationData v3";
            GetReservationDatav3Tab.UseVisualStyleBackColor = true;
            // 
            // LabelCustomerTitle_GetReservationData3
            // 
            LabelCustomerTitle_GetReservationData3.AutoSize = true;
            LabelCustomerTitle_GetReservationData3.Location = new System.Drawing.Point(226, 59);
            LabelCustomerTitle_GetReservationData3.Name = "LabelCustomerTitle_GetReservationData3";
            LabelCustomerTitle_GetReservationData3.Size = new System.Drawing.Size(13, 13);
            LabelCustomerTitle_GetReservationData3.TabIndex = 220;
            LabelCustomerTitle_GetReservationData3.Text = "?";
            // 
            // label117
            // 
            label117.AutoSize = true;
            label117.Location = new System.Drawing.Point(226, 39);
            label117.Name = "label117";
            label117.Size = new System.Drawing.Size(71, 13);
            label117.TabIndex = 219;
            label117.Text = "CustomerTitle";
            // 
            // LabelDepartureDate_GetReservationData3
            // 
            LabelDepartureDate_GetReservationData3.AutoSize = true;
            LabelDepartureDate_GetReservationData3.Location = new System.Drawing.Point(346, 22);
            LabelDepartureDate_GetReservationData3.Name = "LabelDepartureDate_GetReservationData3";
            LabelDepartureDate_GetReservationData3.Size = new System.Drawing.Size(13, 13);
            LabelDepartureDate_GetReservationData3.TabIndex = 218;
            LabelDepartureDate_GetReservationData3.Text = "?";
            // 
            // label121
            // 
            label121.AutoSize = true;
            label121.Location = new System.Drawing.Point(346, 3);
            label121.Name = "label121";
            label121.Size = new System.Drawing.Size(77, 13);
            label121.TabIndex = 217;
            label121.Text = "DepartureDate";
            // 
            // LabelCustomerCode_GetReservationData3
            // 
            LabelCustomerCode_GetReservationData3.AutoSize = true;
            LabelCustomerCode_GetReservationData3.Location = new System.Drawing.Point(346, 58);
            LabelCustomerCode_GetReservationData3.Name = "LabelCustomerCode_GetReservationData3";
            LabelCustomerCode_GetReservationData3.Size = new System.Drawing.Size(13, 13);
            LabelCustomerCode_GetReservationData3.TabIndex = 212;
            LabelCustomerCode_GetReservationData3.Text = "?";
            // 
            // label128
            // 
            label128.AutoSize = true;
            label128.Location = new System.Drawing.Point(346, 39);
            label128.Name = "label128";
            label128.Size = new System.Drawing.Size(76, 13);
            label128.TabIndex = 211;
            label128.Text = "CustomerCode";
            // 
            // LabelArrivalDate_GetReservationData3
            // 
            LabelArrivalDate_GetReservationData3.AutoSize = true;
            LabelArrivalDate_GetReservationData3.Location = new System.Drawing.Point(226, 22);
            LabelArrivalDate_GetReservationData3.Name = "LabelArrivalDate_GetReservationData3";
            LabelArrivalDate_GetReservationData3.Size = new System.Drawing.Size(13, 13);
            LabelArrivalDate_GetReservationData3.TabIndex = 210;
            LabelArrivalDate_GetReservationData3.Text = "?";
            // 
            // label130
            // 
            label130.AutoSize = true;
            label130.Location = new System.Drawing.Point(226, 3);
            label130.Name = "label130";
            label130.Size = new System.Drawing.Size(59, 13);
            label130.TabIndex = 209;
            label130.Text = "ArrivalDate";
            // 
            // EditCustomerCity_GetReservationData3
            // 
            EditCustomerCity_GetReservationData3.Location = new System.Drawing.Point(9, 175);
            EditCustomerCity_GetReservationData3.Name = "EditCustomerCity_GetReservationData3";
            EditCustomerCity_GetReservationData3.Size = new System.Drawing.Size(201, 20);
            EditCustomerCity_GetReservationData3.TabIndex = 154;
            // 
            // label96
            // 
            label96.AutoSize = true;
            label96.Location = new System.Drawing.Point(6, 159);
            label96.Name = "label96";
            label96.Size = new System.Drawing.Size(24, 13);
            label96.TabIndex = 156;
            label96.Text = "City";
            // 
            // EditCustomerSurName_GetReservationData3
            // 
            EditCustomerSurName_GetReservationData3.Location = new System.Drawing.Point(9, 136);
            EditCustomerSurName_GetReservationData3.Name = "EditCustomerSurName_GetReservationData3";
            EditCustomerSurName_GetReservationData3.Size = new System.Drawing.Size(201, 20);
            EditCustomerSurName_GetReservationData3.TabIndex = 152;
            // 
            // label106
            // 
            label106.AutoSize = true;
            label106.Location = new System.Drawing.Point(6, 120);
            label106.Name = "label106";
            label106.Size = new System.Drawing.Size(51, 13);
            label106.TabIndex = 155;
            label106.Text = "SurName";
            // 
            // EditCustomerFirstName_GetReservationData3
            // 
            EditCustomerFirstName_GetReservationData3.Location = new System.Drawing.Point(9, 97);
            EditCustomerFirstName_GetReservationData3.Name = "EditCustomerFirstName_GetReservationData3";
            EditCustomerFirstName_GetReservationData3.Size = new System.Drawing.Size(201, 20);
            EditCustomerFirstName_GetReservationData3.TabIndex = 151;
            // 
            // label110
            // 
            label110.AutoSize = true;
            label110.Location = new System.Drawing.Point(6, 81);
            label110.Name = "label110";
            label110.Size = new System.Drawing.Size(54, 13);
            label110.TabIndex = 153;
            label110.Text = "FirstName";
            // 
            // button6
            // 
            button6.Location = new System.Drawing.Point(486, 174);
            button6.Name = "button6";
            button6.Size = new System.Drawing.Size(201, 23);
            button6.TabIndex = 150;
            button6.Text = "CreateKeyForCustomer";
            button6.UseVisualStyleBackColor = true;
            button6.Click += button6_Click;
            // 
            // EditRoomNumber_GetReservationData3
            // 
            EditRoomNumber_GetReservationData3.Location = new System.Drawing.Point(9, 19);
            EditRoomNumber_GetReservationData3.Name = "EditRoomNumber_GetReservationData3";
            EditRoomNumber_GetReservationData3.Size = new System.Drawing.Size(201, 20);
            EditRoomNumber_GetReservationData3.TabIndex = 148;
            // 
            // label114
            // 
            label114.AutoSize = true;
            label114.Location = new System.Drawing.Point(6, 3);
            label114.Name = "label114";
            label114.Size = new System.Drawing.Size(75, 13);
            label114.TabIndex = 149;
            label114.Text = "Room Number";
            // 
            // GetParameterTab
            // 
            GetParameterTab.Controls.Add(LabelParameter);
            GetParameterTab.Controls.Add(label66);
            GetParameterTab.Controls.Add(ButtonGetParameter);
            GetParameterTab.Controls.Add(EditDefaultValue_GetParameter);
            GetParameterTab.Controls.Add(label72);
            GetParameterTab.Controls.Add(EditParameterName_GetParameter);
            GetParameterTab.Controls.Add(label73);
            GetParameterTab.Location = new System.Drawing.Point(4, 22);
            GetParameterTab.Name = "GetParameterTab";
            GetParameterTab.Padding = new System.Windows.Forms.Padding(3);
            GetParameterTab.Size = new System.Drawing.Size(988, 223);
            GetParameterTab.TabIndex = 14;
            GetParameterTab.Text = "GetParameter";
            GetParameterTab.UseVisualStyleBackColor = true;
            // 
            // LabelParameter
            // 
            LabelParameter.AutoSize = true;
            LabelParameter.Location = new System.Drawing.Point(226, 19);
            LabelParameter.Name = "LabelParameter";
            LabelParameter.Size = new System.Drawing.Size(13, 13);
            LabelParameter.TabIndex = 172;
            LabelParameter.Text = "?";
            // 
            // label66
            // 
            label66.AutoSize = true;
            label66.Location = new System.Drawing.Point(226, 3);
            label66.Name = "label66";
            label66.Size = new System.Drawing.Size(84, 13);
            label66.TabIndex = 171;
            label66.Text = "Parameter value";
            // 
            // ButtonGetParameter
            // 
            ButtonGetParameter.Location = new System.Drawing.Point(486, 175);
            ButtonGetParameter.Name = "ButtonGetParameter";
            ButtonGetParameter.Size = new System.Drawing.Size(201, 23);
            ButtonGetParameter.TabIndex = 170;
            ButtonGetParameter.Text = "GetParameter";
            ButtonGetParameter.UseVisualStyleBackColor = true;
            ButtonGetParameter.Click += ButtonGetParameter_Click;
            // 
            // EditDefaultValue_GetParameter
            // 
            EditDefaultValue_GetParameter.Location = new System.Drawing.Point(9, 58);
            EditDefaultValue_GetParameter.Name = "EditDefaultValue_GetParameter";
            EditDefaultValue_GetParameter.Size = new System.Drawing.Size(201, 20);
            EditDefaultValue_GetParameter.TabIndex = 134;
            // 
            // label72
            // 
            label72.AutoSize = true;
            label72.Location = new System.Drawing.Point(6, 42);
            label72.Name = "label72";
            label72.Size = new System.Drawing.Size(71, 13);
            label72.TabIndex = 135;
            label72.Text = "Default Value";
            // 
            // EditParameterName_GetParameter
            // 
            EditParameterName_GetParameter.Location = new System.Drawing.Point(9, 19);
            EditParameterName_GetParameter.Name = "EditParameterName_GetParameter";
            EditParameterName_GetParameter.Size = new System.Drawing.Size(201, 20);
            EditParameterName_GetParameter.TabIndex = 132;
            // 
            // label73
            // 
            label73.AutoSize = true;
            label73.Location = new System.Drawing.Point(6, 3);
            label73.Name = "label73";
            label73.Size = new System.Drawing.Size(86, 13);
            label73.TabIndex = 133;
            label73.Text = "Parameter Name";
            // 
            // SetParameterTab
            // 
            SetParameterTab.Controls.Add(ButtonSetParameter);
            SetParameterTab.Controls.Add(EditValue_SetParameter);
            SetParameterTab.Controls.Add(label74);
            SetParameterTab.Controls.Add(EditParameterName_SetParameter);
            SetParameterTab.Controls.Add(label75);
            SetParameterTab.Location = new System.Drawing.Point(4, 22);
            SetParameterTab.Name = "SetParameterTab";
            SetParameterTab.Padding = new System.Windows.Forms.Padding(3);
            SetParameterTab.Size = new System.Drawing.Size(988, 223);
            SetParameterTab.TabIndex = 15;
            SetParameterTab.Text = "SetParameter";
            SetParameterTab.UseVisualStyleBackColor = true;
            // 
            // ButtonSetParameter
            // 
            ButtonSetParameter.Location = new System.Drawing.Point(486, 175);
            ButtonSetParameter.Name = "ButtonSetParameter";
            ButtonSetParameter.Size = new System.Drawing.Size(201, 23);
            ButtonSetParameter.TabIndex = 171;
            ButtonSetParameter.Text = "SetParameter";
            ButtonSetParameter.UseVisualStyleBackColor = true;
            ButtonSetParameter.Click += ButtonSetParameter_Click;
            // 
            // EditValue_SetParameter
            // 
            EditValue_SetParameter.Location = new System.Drawing.Point(9, 58);
            EditValue_SetParameter.Name = "EditValue_SetParameter";
            EditValue_SetParameter.Size = new System.Drawing.Size(201, 20);
            EditValue_SetParameter.TabIndex = 138;
            // 
            // label74
            // 
            label74.AutoSize = true;
            label74.Location = new System.Drawing.Point(6, 42);
            label74.Name = "label74";
            label74.Size = new System.Drawing.Size(34, 13);
            label74.TabIndex = 139;
            label74.Text = "Value";
            // 
            // EditParameterName_SetParameter
            // 
            EditParameterName_SetParameter.Location = new System.Drawing.Point(9, 19);
            EditParameterName_SetParameter.Name = "EditParameterName_SetParameter";
            EditParameterName_SetParameter.Size = new System.Drawing.Size(201, 20);
            EditParameterName_SetParameter.TabIndex = 136;
            // 
            // label75
            // 
            label75.AutoSize = true;
            label75.Location = new System.Drawing.Point(6, 3);
            label75.Name = "label75";
            label75.Size = new System.Drawing.Size(86, 13);
            label75.TabIndex = 137;
            label75.Text = "Parameter Name";
            // 
            // DBConnectionStringTab
            // 
            DBConnectionStringTab.Controls.Add(LabelDBConnectionString);
            DBConnectionStringTab.Controls.Add(label93);
            DBConnectionStringTab.Controls.Add(ButtonDBConnectionString);
            DBConnectionStringTab.Location = new System.Drawing.Point(4, 22);
            DBConnectionStringTab.Name = "DBConnectionStringTab";
            DBConnectionStringTab.Padding = new System.Windows.Forms.Padding(3);
            DBConnectionStringTab.Size = new System.Drawing.Size(988, 223);
            DBConnectionStringTab.TabIndex = 16;
            DBConnectionStringTab.Text = "DBConnectionString";
            DBConnectionStringTab.UseVisualStyleBackColor = true;
            // 
            // LabelDBConnectionString
            // 
            LabelDBConnectionString.AutoSize = true;
            LabelDBConnectionString.Location = new System.Drawing.Point(226, 19);
            LabelDBConnectionString.Name = "LabelDBConnectionString";
            LabelDBConnectionString.Size = new System.Drawing.Size(13, 13);
            LabelDBConnectionString.TabIndex = 174;
            LabelDBConnectionString.Text = "?";
            // 
            // label93
            // 
            label93.AutoSize = true;
            label93.Location = new System.Drawing.Point(226, 3);
            label93.Name = "label93";
            label93.Size = new System.Drawing.Size(103, 13);
            label93.TabIndex = 173;
            label93.Text = "DBConnectionString";
            // 
            // ButtonDBConnectionString
            // 
            ButtonDBConnectionString.Location = new System.Drawing.Point(486, 175);
            ButtonDBConnectionString.Name = "ButtonDBConnectionString";
            ButtonDBConnectionString.Size = new System.Drawing.Size(201, 23);
            ButtonDBConnectionString.TabIndex = 172;
            ButtonDBConnectionString.Text = "DBConnestionString";
            ButtonDBConnectionString.UseVisualStyleBackColor = true;
            ButtonDBConnectionString.Click += ButtonDBConnectionString_Click;
            // 
            // LabelLastErrorCode
            // 
            LabelLastErrorCode.AutoSize = true;
            LabelLastErrorCode.Location = new System.Drawing.Point(18, 671);
            LabelLastErrorCode.Name = "LabelLastErrorCode";
            LabelLastErrorCode.Size = new System.Drawing.Size(13, 13);
            LabelLastErrorCode.TabIndex = 102;
            LabelLastErrorCode.Text = "?";
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Location = new System.Drawing.Point(18, 658);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(80, 13);
            label12.TabIndex = 101;
            label12.Text = "Last Error Code";
            // 
            // LabelLastErrorDescription
            // 
            LabelLastErrorDescription.Location = new System.Drawing.Point(238, 671);
            LabelLastErrorDescription.Name = "LabelLastErrorDescription";
            LabelLastErrorDescription.Size = new System.Drawing.Size(581, 30);
            LabelLastErrorDescription.TabIndex = 104;
            LabelLastErrorDescription.Text = "?";
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new System.Drawing.Point(238, 658);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(108, 13);
            label13.TabIndex = 103;
            label13.Text = "Last Error Description";
            // 
            // ButtonClearMemo
            // 
            ButtonClearMemo.Location = new System.Drawing.Point(12, 6);
            ButtonClearMemo.Name = "ButtonClearMemo";
            ButtonClearMemo.Size = new System.Drawing.Size(201, 23);
            ButtonClearMemo.TabIndex = 116;
            ButtonClearMemo.Text = "Clear memo";
            ButtonClearMemo.UseVisualStyleBackColor = true;
            ButtonClearMemo.Click += ButtonClearMemo_Click;
            // 
            // ButtonPrintAllRequiredOperationStatus
            // 
            ButtonPrintAllRequiredOperationStatus.Location = new System.Drawing.Point(803, 6);
            ButtonPrintAllRequiredOperationStatus.Name = "ButtonPrintAllRequiredOperationStatus";
            ButtonPrintAllRequiredOperationStatus.Size = new System.Drawing.Size(201, 23);
            ButtonPrintAllRequiredOperationStatus.TabIndex = 117;
            ButtonPrintAllRequiredOperationStatus.Text = "Print all required operation status";
            ButtonPrintAllRequiredOperationStatus.UseVisualStyleBackColor = true;
            ButtonPrintAllRequiredOperationStatus.Click += ButtonPrintAllRequiredOperationStatus_Click;
            // 
            // ErrorMemo
            // 
            ErrorMemo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            ErrorMemo.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            ErrorMemo.Location = new System.Drawing.Point(8, 276);
            ErrorMemo.Name = "ErrorMemo";
            ErrorMemo.Size = new System.Drawing.Size(996, 124);
            ErrorMemo.TabIndex = 118;
            ErrorMemo.Text = "";
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add(label119);
            tabPage1.Controls.Add(cmdGetRoomNumberByReservationCode);
            tabPage1.Controls.Add(listRoomNumbers);
            tabPage1.Controls.Add(txtReservationCode);
            tabPage1.Controls.Add(label116);
            tabPage1.Location = new System.Drawing.Point(4, 22);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new System.Windows.Forms.Padding(3);
            tabPage1.Size = new System.Drawing.Size(988, 223);
            tabPage1.TabIndex = 25;
            tabPage1.Text = "GetRoomNumbersByReservationCode";
            tabPage1.UseVisualStyleBackColor = true;
            // 
            // label116
            // 
            label116.AutoSize = true;
            label116.Location = new System.Drawing.Point(6, 17);
            label116.Name = "label116";
            label116.Size = new System.Drawing.Size(94, 13);
            label116.TabIndex = 0;
            label116.Text = "Reservation code:";
            // 
            // txtReservationCode
            // 
            txtReservationCode.Location = new System.Drawing.Point(106, 14);
            txtReservationCode.Name = "txtReservationCode";
            txtReservationCode.Size = new System.Drawing.Size(195, 20);
            txtReservationCode.TabIndex = 1;
            // 
            // listRoomNumbers
            // 
            listRoomNumbers.Location = new System.Drawing.Point(629, 14);
            listRoomNumbers.Name = "listRoomNumbers";
            listRoomNumbers.Size = new System.Drawing.Size(197, 203);
            listRoomNumbers.TabIndex = 2;
            listRoomNumbers.UseCompatibleStateImageBehavior = false;
            // 
            // cmdGetRoomNumberByReservationCode
            // 
            cmdGetRoomNumberByReservationCode.Location = new System.Drawing.Point(307, 12);
            cmdGetRoomNumberByReservationCode.Name = "cmdGetRoomNumberByReservationCode";
            cmdGetRoomNumberByReservationCode.Size = new System.Drawing.Size(165, 23);
            cmdGetRoomNumberByReservationCode.TabIndex = 3;
            cmdGetRoomNumberByReservationCode.Text = "Get room numbers";
            cmdGetRoomNumberByReservationCode.UseVisualStyleBackColor = true;
            cmdGetRoomNumberByReservationCode.Click += cmdGetRoomNumberByReservationCode_Click;
            // 
            // label119
            // 
            label119.AutoSize = true;
            label119.Location = new System.Drawing.Point(527, 17);
            label119.Name = "label119";
            label119.Size = new System.Drawing.Size(96, 13);
            label119.TabIndex = 4;
            label119.Text = "Room numbers list:";
            // 
            // Form1
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1016, 704);
            Controls.Add(ErrorMemo);
            Controls.Add(ButtonPrintAllRequiredOperationStatus);
            Controls.Add(ButtonClearMemo);
            Controls.Add(LabelLastErrorDescription);
            Controls.Add(label13);
            Controls.Add(LabelLastErrorCode);
            Controls.Add(label12);
            Controls.Add(TabControl);
            Controls.Add(Memo);
            Name = "Form1";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "PMSInterface Test Application";
            Load += Form1_Load;
            FormClosed += Form1_FormClosed;
            TabControl.ResumeLayout(false);
            CreateReservationTab.ResumeLayout(false);
            CreateReservationTab.PerformLayout();
            EditReservationTab.ResumeLayout(false);
            EditReservationTab.PerformLayout();
            DeleteReservationTab.ResumeLayout(false);
            DeleteReservationTab.PerformLayout();
            GetRoomNumberTab.ResumeLayout(false);
            GetRoomNumberTab.PerformLayout();
            GetDefaultRoomNumbersTab.ResumeLayout(false);
            GetDefaultRoomNumbersTab.PerformLayout();
            CreateKeyForCustomerTab.ResumeLayout(false);
            CreateKeyForCustomerTab.PerformLayout();
            CreateKeyForReservationTab.ResumeLayout(false);
            CreateKeyForReservationTab.PerformLayout();
            ActivateKeyTab.ResumeLayout(false);
            ActivateKeyTab.PerformLayout();
            CheckInTab.ResumeLayout(false);
            CheckInTab.PerformLayout();
            CheckOutTab.ResumeLayout(false);
            CheckOutTab.PerformLayout();
            DeleteKeyTab.ResumeLayout(false);
            DeleteKeyTab.PerformLayout();
            WhiteKeyTab.ResumeLayout(false);
            WhiteKeyTab.PerformLayout();
            ReadKeyTab.ResumeLayout(false);
            ReadKeyTab.PerformLayout();
            WriteKeyTab.ResumeLayout(false);
            WriteKeyTab.PerformLayout();
            AddAccessToKeyTab.ResumeLayout(false);
            AddAccessToKeyTab.PerformLayout();
            RemoveAccessToKeyTab.ResumeLayout(false);
            RemoveAccessToKeyTab.PerformLayout();
            DuplicateKeyTab.ResumeLayout(false);
            DuplicateKeyTab.PerformLayout();
            EditDataTab.ResumeLayout(false);
            EditDataTab.PerformLayout();
            AddRoomNumberToReservationTab.ResumeLayout(false);
            AddRoomNumberToReservationTab.PerformLayout();
            GetReservationDatav1Tab.ResumeLayout(false);
            GetReservationDatav1Tab.PerformLayout();
            GetReservationDatav2Tab.ResumeLayout(false);
            GetReservationDatav2Tab.PerformLayout();
            GetReservationDatav3Tab.ResumeLayout(false);
            GetReservationDatav3Tab.PerformLayout();
            GetParameterTab.ResumeLayout(false);
            GetParameterTab.PerformLayout();
            SetParameterTab.ResumeLayout(false);
            SetParameterTab.PerformLayout();
            DBConnectionStringTab.ResumeLayout(false);
            DBConnectionStringTab.PerformLayout();
            tabPage1.ResumeLayout(false);
            tabPage1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
