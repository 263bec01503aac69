/*
 * Shows one alarm log entry in a dialog and applies the user's choice to it. Each constructor
 * loads the entry's alarm logic: the first one opens an active alarm with resolve and remind-later
 * buttons, the second one opens an archived alarm with a read-only note and only a close button.
 * On load, an entry whose logic can no longer be found is solved in bulk and the form is disposed,
 * and otherwise the alarm type's messages and the environment name are filled in. Each button
 * re-reads the entry before acting, sets ActionClosing and closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BIG.Static.Enum;
using MultiLang;
using BIG.Database.Classes;
using BIG.Static;


namespace Melveto.WCS.Package
{
    public partial class AlarmDetail : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// The log entry on display. Both button handlers replace it with a fresh copy read by its
        /// ID, so the state they check is the stored state rather than the state at opening.
        /// </summary>
        private BIGLogicLogDB BIGLogicLogDB;
        /// <summary>
        /// The alarm logic of the entry, looked up by IDBIGLogic in each constructor. It stays null
        /// when the lookup finds nothing, and Load treats that as a deleted logic.
        /// </summary>
        private BIGLogicDB BIGLogic;
        /// <summary>
        /// Set to 0 by the active-alarm constructor and to 1 by the archive constructor. Only 0
        /// lets Load run the deleted-logic branch.
        /// </summary>
        private int Case;
        /// <summary>
        /// Outcome read after closing: 0 from the Esc button, 1 after remind-later, 2 after the
        /// solved request is sent, 3 when the logic is gone or the alarm is already solved. A
        /// failed lookup in btnResolveAlarm_Click leaves it unchanged.
        /// </summary>
        public int ActionClosing;

        public AlarmDetail(BIGLogicLogDB BIGLogicLogAlarmMessage )
        {
            InitializeComponent();

            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

            BIGLogicLogDB = BIGLogicLogAlarmMessage;
            Exception ee = null;
            Globals.BigQuery.GetBIGLogicByID(BIGLogicLogDB.IDBIGLogic, out BIGLogic, out ee);

            // Replaces the designer's CancelButton, so pressing Esc on an active alarm runs
            // remind-later instead of a plain close.
            this.CancelButton = this.btnReminderLater;
            Case = 0;

            // Paired with the removal in AlarmDetail_Disposed, so the static event does not keep a
            // reference to a disposed form.
            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
            this.Disposed += new EventHandler(AlarmDetail_Disposed);
        }

        /// <summary>
        /// Archive view: it swaps the active button panel for the archive panel and shows the
        /// stored note as read-only text. Unlike the first constructor, it does not load window
        /// icons or subscribe to language changes.
        /// </summary>
        public AlarmDetail(BIGLogicLogDB BIGLogicLogAlarmMessage, string Note)
        {
            InitializeComponent();
            this.txtNote.Text = Note;
            this.txtNote.Properties.ReadOnly = true;

            this.pnStateActive.Visible = false;
            this.pnStateActive.Dock = DockStyle.None;
            this.pnStateArchive.Dock = DockStyle.Bottom;
            this.pnStateArchive.Visible = true;
            this.CancelButton = this.btnEsc;
            
            BIGLogicLogDB = BIGLogicLogAlarmMessage;
            Exception ee = null;
            Globals.BigQuery.GetBIGLogicByID(BIGLogicLogDB.IDBIGLogic, out BIGLogic, out ee);
            Case = 1;
          
        }

        private void simpleButton4_Click(object sender, EventArgs e)
        {
            ActionClosing = 0;
            Close();
        }

        private void AlarmDetail_Load(object sender, EventArgs e)
        {
            try
            {
                // The logic no longer exists, so every unsolved entry of the same logic up to and
                // including this entry's timestamp is marked Solved. The user and PC names are
                // cleared, the solution time is set to now, and each entry is saved under the
                // current user.
                if (Case==0 && BIGLogic == null)
                {
                    MessageBox.Show(MultiLang.ml.ml_string(584, "La Logica di Allarme è stata eliminata!!! Tutte le segnalazioni verranno messe in archivio"));
                    List<BIGLogicLogDB> AlarmsList = new List < BIGLogicLogDB >();
                    if (Globals.BigQuery.GetBIGLogicLogByWhereClause("ID_BIGLOGIC=" + BIGLogicLogDB.IDBIGLogic.ToString() + " AND STATE<" + ((int)BIGLogicLogState.Solved).ToString() + " AND BIGLOGICS_LOG.TIMESTAMP<=" + Conversion.DateTimeToSQL(BIGLogicLogDB.TimeStamp), out AlarmsList))
                    {
                        for (int i = 0; i < AlarmsList.Count; i++)
                        {
                            AlarmsList[i].State  = BIGLogicLogState.Solved;
                            AlarmsList[i].UserNameEdit = string.Empty;
                            AlarmsList[i].Pcname = string.Empty;
                            AlarmsList[i].TimestampSolution = DateTime.Now;
                            AlarmsList[i].SaveChanges(Globals.CurrentUserLogged.Username);
                        }
                    }
                    ActionClosing = 3;
                    // Load stops here without filling the labels. Callers read ActionClosing = 3
                    // after the dispose.
                    this.Dispose();
                    return;
                }
                this.Text = BIGLogicLogDB.Description;
                // A type ID of 0 or less, a failed lookup, or a null result all show "---" for
                // both message and solution.
                if (BIGLogicLogDB.IDTypeAlarm  > 0)
                {
                    BIGTypeAlarmDB TypeAlarm = null;
                    if (Globals.BigQuery.GetTypeAlarmByID(BIGLogicLogDB.IDTypeAlarm, out TypeAlarm))
                    {
                        TypeAlarm.UserLanguage = Globals.CurrentUserLogged.DefaultLanguage;
                        if (TypeAlarm != null)
                        {
                            this.lblMessage.Text = TypeAlarm.Message;
                            this.lblMessageSolution.Text = TypeAlarm.MessageSolution;
                        }
                        else
                        {
                            this.lblMessageSolution.Text = "---";
                            this.lblMessage.Text = "---";
                        }
                    }
                    else
                    {
                        this.lblMessageSolution.Text = "---";
                        this.lblMessage.Text = "---";
                    }
                }
                else
                {
                    this.lblMessageSolution.Text = "---";
                    this.lblMessage.Text = "---";
                }
                if (BIGLogicLogDB.IDEnvironment > 0)
                {
                    BIGEnvironmentDB Environment = null;
                    Globals.BigQuery.GetEnvironmentByID(BIGLogicLogDB.IDEnvironment, out Environment);
                    if (Environment != null)
                    {
                        this.lblEnvironment.Text = Environment.EnvironmentDescription;
                    }
                    else
                        this.lblEnvironment.Text = string.Empty;
                }
                else
                    this.lblEnvironment.Text = string.Empty;

                // The resolve button stays visible but is disabled for users without the
                // alarm-resolution function. Remind-later stays available to them.
                if (!Globals.CurrentUserLogged.IsFunctionAllowed(Globals.AlarmsResolution))
                {
                    this.btnResolveAlarm.Enabled = false;
                }

            }
            catch (Exception ex)
            {
                // Exceptions are logged at level 99 and shown only in DEBUG. The form stays open
                // with whatever labels were already set.
                Globals.BigLogger.Log(99, this.GetType().Name, "AlarmDetail_Load", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        private void btnResolveAlarm_Click(object sender, EventArgs e)
        {
            try
            {
                // Re-reading the entry catches a solve made by another user while the dialog was
                // open. If the read fails, the handler skips straight to Close.
                if (Globals.BigQuery.GetBIGLogicLogByID(BIGLogicLogDB.ID, out BIGLogicLogDB))
                {
                    if (BIGLogicLogDB.State != BIGLogicLogState.Solved)
                    {
                        int Count;
                        // Counts the unsolved entries of this logic up to this entry's timestamp
                        // and calls DetachAlarm once per counted entry. For example, a count of 3
                        // gives three detaches. If the scalar does not parse, no detach happens.
                        if (int.TryParse(Globals.BigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM BIGLOGICS_LOG WHERE ID_BIGLOGIC=" + BIGLogicLogDB.IDBIGLogic.ToString() + " AND STATE<" + ((int)BIGLogicLogState.Solved).ToString() + " AND BIGLOGICS_LOG.TIMESTAMP<=" + Conversion.DateTimeToSQL(BIGLogicLogDB.TimeStamp)), out Count))
                        {
                            for (int i = 0; i < Count; i++)
                            {
                                BIGNotificationDB Notification = null;
                                Globals.BigQuery.GetFirstNotificationByObjectKindAndID(NotificationObjectKind.LogicTrue, BIGLogic.ID, out Notification);
                                if (Notification != null )
                                {
                                    if( Notification.WithAudio && Globals.AlarmAudio!= null && Globals.AlarmAudio.Contains(BIGLogic.IDTypeAlarm) )
                                    ((AlarmSoundNotification)Globals.AlarmAudio[BIGLogic.IDTypeAlarm]).DetachAlarm();
                                }
                                
                            }
                        }
                        long Timestamp;
                        // The solve itself is sent as a low-priority request to BIGSrv3 instead of
                        // being saved here. The payload joins entry ID, logic ID, user name, note
                        // text and local PC name with '|'.
                        Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_ALARM_SOLVED", BIGLogicLogDB.ID.ToString()+"|"+BIGLogicLogDB.IDBIGLogic.ToString() + "|" + Globals.CurrentUserLogged.Username + "|" + this.txtNote.Text+"|"+Globals.LocalPcName, 0, "STRING", out Timestamp, BIGServer3.Priority.prLow, "srvWCSService");            
                        ActionClosing = 2;
                        Thread.Sleep(200);
                    }
                    else
                    {
                        // Already solved elsewhere: it detaches all sounds of this alarm type
                        // instead of one per entry, then tells the user.
                        ActionClosing = 3;
                        BIGNotificationDB NotificationUpdate = null;
                        if (Globals.BigQuery.GetFirstNotificationByObjectKindAndID(NotificationObjectKind.LogicTrue, BIGLogic.ID, out NotificationUpdate) && NotificationUpdate!=null )
                        {
                            if( NotificationUpdate.WithAudio && Globals.AlarmAudio!= null && Globals.AlarmAudio.Contains(BIGLogic.IDTypeAlarm) )
                                ((AlarmSoundNotification)Globals.AlarmAudio[BIGLogic.IDTypeAlarm]).DetachAllAlarm();
                        }
                        MessageBox.Show(MultiLang.ml.ml_string(585, "L'Allarme è già stato risolto da un altro utente!"));

                        
                    }
                }
                
                this.Close();
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnResolveAlarm_Click", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        private void btnReminderLater_Click(object sender, EventArgs e)
        {

            try
            {

                // The boolean result is ignored, so the state check below runs on whatever the out
                // parameter holds.
                Globals.BigQuery.GetBIGLogicLogByID(BIGLogicLogDB.ID, out BIGLogicLogDB);

                if (BIGLogicLogDB.State != BIGLogicLogState.Solved)
                {

                    List<BIGLogicLogDB> AlarmsList = new List<BIGLogicLogDB>();
                    // Every matching entry up to this one's timestamp is set to Seem and gets the
                    // current note text, then is saved one by one under the current user.
                    if (Globals.BigQuery.GetBIGLogicLogByWhereClause("ID_BIGLOGIC=" + BIGLogicLogDB.IDBIGLogic.ToString() + " AND STATE<1 AND BIGLOGICS_LOG.TIMESTAMP<=" + Conversion.DateTimeToSQL(BIGLogicLogDB.TimeStamp), out AlarmsList))
                    {
                        for (int i = 0; i < AlarmsList.Count; i++)
                        {
                            AlarmsList[i].State = BIGLogicLogState.Seem;
                            AlarmsList[i].Notes = this.txtNote.Text;
                            AlarmsList[i].SaveChanges(Globals.CurrentUserLogged.Username);
                        }
                    }


                    ActionClosing = 1;
                }
                else
                {
                    ActionClosing = 3;
                    BIGNotificationDB NotificationUpdate = null;
                    if (Globals.BigQuery.GetFirstNotificationByObjectKindAndID(NotificationObjectKind.LogicTrue, BIGLogic.ID, out NotificationUpdate) && NotificationUpdate!=null )
                    {
                        if( NotificationUpdate.WithAudio && Globals.AlarmAudio!= null && Globals.AlarmAudio.Contains(BIGLogic.IDTypeAlarm) )
                            ((AlarmSoundNotification)Globals.AlarmAudio[BIGLogic.IDTypeAlarm]).DetachAllAlarm();
                    }
                    MessageBox.Show(MultiLang.ml.ml_string(585, "L'Allarme è già stato risolto da un altro utente!"));
                }

                this.Close();

            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnReminderLater_Click", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Hooked to LanguageChanged but empty here. Derived forms can override it to refresh their
        /// texts.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
        }

        public void AlarmDetail_Disposed(object sender, EventArgs e)
        {
            // A new delegate on the same target and method compares equal to the one added, so
            // this removes the earlier subscription.
            MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
        }
    }
}
