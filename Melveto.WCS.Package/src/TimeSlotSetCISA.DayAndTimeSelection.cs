/*
 * Lets the user edit a time-slot set on a form: clicking a day panel or its label switches that
 * day on or off for one slot, and clicking a time box opens a time picker that writes a start or
 * end time for one of two bands of a slot. The handlers do not keep their own lookup tables; each
 * one works out which entry of CurrentTimeSlot.TimeSlots1 and which property to change by reading
 * the clicked control's Name, so those names must keep their fixed layout. Confirm saves
 * CurrentTimeSlot and sets Confirmation to true, while Esc reassigns CurrentTimeSlot from
 * previousTimeSlot and sets Confirmation to false. Both then close the form.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BIG.Database.Classes;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using MultiLang;

namespace Melveto.WCS.Package {
    public partial class TimeSlotSetCISA : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region Metodi Custom

        /// <summary>
        /// Toggles one day of one slot. The control's Tag holds its selected state, and its
        /// background colour mirrors that state. A null Tag converts to false, so the first click
        /// on a control without a Tag selects it.
        /// </summary>
        private void pcDays_Click(object sender, EventArgs e)
        {
            try
            {
                if (Convert.ToBoolean(((Control)sender).Tag))
                {
                    ((Control)sender).Tag = false;
                    ((Control)sender).BackColor = Color.White;
                }
                else
                {
                    ((Control)sender).Tag = true;
                    ((Control)sender).BackColor = Globals.ColorSelectionTimeSlot;
                }
                
                // The slot number is the last character of the Name and is 1-based, so only slots
                // 1 to 9 can be addressed. For example, a name containing "monday" that ends in
                // "2" sets TimeSlots1[1].ActiveOnMonday.
                int i = Convert.ToInt32(((Control)sender).Name.Substring(((Control)sender).Name.Length - 1));

                // Matching ignores case and looks for the day anywhere in the name. If no day
                // matches, only the colour and Tag change and the slot is left as it was.
                if (((Control)sender).Name.ToLower().Contains("monday"))
                {
                    CurrentTimeSlot.TimeSlots1[i - 1].ActiveOnMonday = (bool)((Control)sender).Tag;
                }
                else if (((Control)sender).Name.ToLower().Contains("tuesday"))
                {
                    CurrentTimeSlot.TimeSlots1[i - 1].ActiveOnTuesday = (bool)((Control)sender).Tag;
                }
                else if (((Control)sender).Name.ToLower().Contains("thursday"))
                {
                    CurrentTimeSlot.TimeSlots1[i - 1].ActiveOnThursday = (bool)((Control)sender).Tag;
                }
                else if (((Control)sender).Name.ToLower().Contains("wednesday"))
                {
                    CurrentTimeSlot.TimeSlots1[i - 1].ActiveOnWednesday = (bool)((Control)sender).Tag;
                }
                else if (((Control)sender).Name.ToLower().Contains("friday"))
                {
                    CurrentTimeSlot.TimeSlots1[i - 1].ActiveOnFriday = (bool)((Control)sender).Tag;
                }
                else if (((Control)sender).Name.ToLower().Contains("saturday"))
                {
                    CurrentTimeSlot.TimeSlots1[i - 1].ActiveOnSaturday = (bool)((Control)sender).Tag;
                }
                else if (((Control)sender).Name.ToLower().Contains("sunday"))
                {
                    CurrentTimeSlot.TimeSlots1[i - 1].ActiveOnSunday = (bool)((Control)sender).Tag;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and do not propagate. A message box is shown only when
                // Globals.DEBUG is set.
                Globals.BigLogger.Log(99, this.GetType().Name + "", "pcDays_Click", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// A day label is not bound to a slot itself. Its Tag must hold the scrollable panel it
        /// belongs to, and the click is forwarded there so that clicking the label toggles the
        /// panel in the same way.
        /// </summary>
        private void lblDays_Click(object sender, EventArgs e)
        {
            try
            {
                // If the Tag is not an XtraScrollableControl, the cast throws and the exception is
                // logged below, so the click has no effect.
                this.pcDays_Click((DevExpress.XtraEditors.XtraScrollableControl)((Control)sender).Tag, e);
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name + "", "lblDays_Click", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// SaveChanges runs first. If it throws, Confirmation is left unchanged and the form stays
        /// open.
        /// </summary>
        private void btnConfirmation_Click(object sender, EventArgs e)
        {
            try
            {
                this.CurrentTimeSlot.SaveChanges(Globals.CurrentUserLogged.Username);
                Confirmation = true;
                this.Close();
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name + "", "btnConfirmation_Click", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Sets every visible caption through ml_string(id, fallback text). Several labels share
        /// the same id, so they change together when that text is translated. The method is virtual
        /// so that a derived form can add its own captions.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
            this.Text = MultiLang.ml.ml_string(10317, "Definizione Fasce Orarie");

            this.btnConfirmation.Text = MultiLang.ml.ml_string(62, "Conferma");
            this.btnEsc.Text = MultiLang.ml.ml_string(37, "Esci");

            this.gridView1.GroupFormat = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
            this.labelControl1.Text = MultiLang.ml.ml_string(310, "Fine");
            this.labelControl10.Text = MultiLang.ml.ml_string(10306, "Inzio");
            this.labelControl15.Text = MultiLang.ml.ml_string(310, "Fine");
            this.labelControl16.Text = MultiLang.ml.ml_string(10306, "Inzio");
            this.labelControl2.Text = MultiLang.ml.ml_string(10306, "Inzio");
            this.labelControl21.Text = MultiLang.ml.ml_string(310, "Fine");
            this.labelControl24.Text = MultiLang.ml.ml_string(10306, "Inzio");
            this.labelControl3.Text = MultiLang.ml.ml_string(10305, "Turno orario 1");
            this.labelControl4.Text = MultiLang.ml.ml_string(10304, "Turno orario 2");
            this.labelControl5.Text = MultiLang.ml.ml_string(10303, "Turno orario 3");
            this.labelControl6.Text = MultiLang.ml.ml_string(10302, "Turno orario 4");
            this.labelControl7.Text = MultiLang.ml.ml_string(310, "Fine");
            this.lblCISATS1F1.Text = MultiLang.ml.ml_string(10307, "-------- Fascia 2 --------");
            this.lblCISATS1F1end.Text = MultiLang.ml.ml_string(310, "Fine");
            this.lblCISATS1F1start.Text = MultiLang.ml.ml_string(10306, "Inzio");
            this.lblCISATS1F2.Text = MultiLang.ml.ml_string(10308, "-------- Fascia 1 --------");
            this.lblCISATS1F2end.Text = MultiLang.ml.ml_string(310, "Fine");
            this.lblCISATS1F2start.Text = MultiLang.ml.ml_string(10306, "Inzio");
            this.lblCISATS1F3.Text = MultiLang.ml.ml_string(10307, "-------- Fascia 2 --------");
            this.lblCISATS1F4.Text = MultiLang.ml.ml_string(10307, "-------- Fascia 2 --------");
            this.lblCISATS2F1.Text = MultiLang.ml.ml_string(10307, "-------- Fascia 2 --------");
            this.lblCISATS2F1start.Text = MultiLang.ml.ml_string(10306, "Inzio");
            this.lblCISATS2F2.Text = MultiLang.ml.ml_string(10308, "-------- Fascia 1 --------");
            this.lblCISATS2F2end.Text = MultiLang.ml.ml_string(310, "Fine");
            this.lblCISATS2F2start.Text = MultiLang.ml.ml_string(10306, "Inzio");
            this.lblCISATS2F3.Text = MultiLang.ml.ml_string(10308, "-------- Fascia 1 --------");
            this.lblCISATS2F4.Text = MultiLang.ml.ml_string(10308, "-------- Fascia 1 --------");
            this.lblCISATSF1end.Text = MultiLang.ml.ml_string(310, "Fine");
            this.lblFridayTS1.Text = MultiLang.ml.ml_string(153, "Venerdì");
            this.lblFridayTS2.Text = MultiLang.ml.ml_string(153, "Venerdì");
            this.lblFridayTS3.Text = MultiLang.ml.ml_string(153, "Venerdì");
            this.lblFridayTS4.Text = MultiLang.ml.ml_string(153, "Venerdì");
            this.lblMondayTS1.Text = MultiLang.ml.ml_string(157, "Lunedì");
            this.lblMondayTS2.Text = MultiLang.ml.ml_string(157, "Lunedì");
            this.lblMondayTS3.Text = MultiLang.ml.ml_string(157, "Lunedì");
            this.lblMondayTS4.Text = MultiLang.ml.ml_string(157, "Lunedì");
            this.lblSaturdayTS1.Text = MultiLang.ml.ml_string(152, "Sabato");
            this.lblSaturdayTS2.Text = MultiLang.ml.ml_string(152, "Sabato");
            this.lblSaturdayTS3.Text = MultiLang.ml.ml_string(152, "Sabato");
            this.lblSaturdayTS4.Text = MultiLang.ml.ml_string(152, "Sabato");
            this.lblSundayTS1.Text = MultiLang.ml.ml_string(151, "Domenica");
            this.lblSundayTS2.Text = MultiLang.ml.ml_string(151, "Domenica");
            this.lblSundayTS3.Text = MultiLang.ml.ml_string(151, "Domenica");
            this.lblSundayTS4.Text = MultiLang.ml.ml_string(151, "Domenica");
            this.lblThursdayTS1.Text = MultiLang.ml.ml_string(10578, "Giovedì");
            this.lblThursdayTS2.Text = MultiLang.ml.ml_string(10578, "Giovedì");
            this.lblThursdayTS3.Text = MultiLang.ml.ml_string(10578, "Giovedì");
            this.lblThursdayTS4.Text = MultiLang.ml.ml_string(10578, "Giovedì");
            this.lblTuesdayTS1.Text = MultiLang.ml.ml_string(156, "Martedì");
            this.lblTuesdayTS2.Text = MultiLang.ml.ml_string(156, "Martedì");
            this.lblTuesdayTS3.Text = MultiLang.ml.ml_string(156, "Martedì");
            this.lblTuesdayTS4.Text = MultiLang.ml.ml_string(156, "Martedì");
            this.lblWednesdayTS1.Text = MultiLang.ml.ml_string(10579, "Mercoledì");
            this.lblWednesdayTS2.Text = MultiLang.ml.ml_string(10579, "Mercoledì");
            this.lblWednesdayTS3.Text = MultiLang.ml.ml_string(10579, "Mercoledì");
            this.lblWednesdayTS4.Text = MultiLang.ml.ml_string(10579, "Mercoledì");
        }

        #endregion

        #region GestioneOrario
        /// <summary>
        /// Edits one time of one band of one slot. This handler has no try/catch, so a Name that is
        /// too short or an unparsable value throws to the caller.
        /// </summary>
        private void txtCISATSTime_Click(object sender, EventArgs e)
        {
            string currentText;
            string[] actualTime;
            TimeEdit te;

            currentText = ((TextEdit)sender).Text;
            // Text of the form "HH:MM" seeds the picker with its hour and minute parts. Any other
            // text, including an empty box, starts the picker at 0 and 0.
            if (currentText.Contains(":"))
            {
                actualTime = currentText.Split(':');
                te = new TimeEdit(actualTime[0], actualTime[1]);
            }
            else
            {
                te = new TimeEdit("0", "0");
            }
            
            // Limits the picker to the range 0:00 to 23:45.
            te.SetMinMax(0, 0, 23, 45);

            // Cancelling the dialog leaves both the text box and the slot unchanged.
            if (te.ShowDialog() == DialogResult.OK)
            {
                ((TextEdit)sender).Text = te.Hours.ToString().PadLeft(2, '0') + ":" + te.Minutes.ToString().PadLeft(2, '0');

                // Determino per quale fascia
                int tsIndex = Convert.ToInt32(((TextEdit)sender).Name.Substring(9, 1));

                // Determino se è la fascia 1 or 2
                if (Convert.ToInt32(((TextEdit)sender).Name.Substring(11, 1)) == 1)
                {
                    // Determino se è Start o End time
                    if (((TextEdit)sender).Name.ToLower().Contains("start"))
                    {
                        // The date part is a fixed constant in all four assignments, so stored
                        // values differ only by their time of day.
                        CurrentTimeSlot.TimeSlots1[tsIndex - 1].StartTime = new DateTime(2010, 1, 1, te.Hours, te.Minutes, 0);
                    }
                    else
                    {
                        CurrentTimeSlot.TimeSlots1[tsIndex - 1].EndTime = new DateTime(2010, 1, 1, te.Hours, te.Minutes, 0);
                    }
                }
                else
                {
                    // Determino se è Start o End time
                    if (((TextEdit)sender).Name.ToLower().Contains("start"))
                    {
                        CurrentTimeSlot.TimeSlots1[tsIndex - 1].StartTime2 = new DateTime(2010, 1, 1, te.Hours, te.Minutes, 0);
                    }
                    else
                    {
                        CurrentTimeSlot.TimeSlots1[tsIndex - 1].EndTime2 = new DateTime(2010, 1, 1, te.Hours, te.Minutes, 0);
                    }
                }
            }
        }

        #endregion

        private void labelControl4_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Reassigns the CurrentTimeSlot field from previousTimeSlot, so code that reads
        /// CurrentTimeSlot after the form closes gets that value. Confirmation set to false tells
        /// the caller the edit was abandoned.
        /// </summary>
        private void btnEsc_Click_1(object sender, EventArgs e)
        {
            CurrentTimeSlot=previousTimeSlot;
            Confirmation = false;
            this.Close();
        }
        
    }
}
