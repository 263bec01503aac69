using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using BIG.Database.Classes;

using BIG.Database.WCS.DBClasses;
using BIG.Static;


using Melveto.WCSComponents;


using Greatis.FormDesigner;

using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Drawing;





namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {
        #region methods

        private void SaveStateboxesLocation()
        {
            try
            {
                //Porta la vista a inizio diposizionandola a 0 e quindi facilitando le procedure (in caso di scroll sballano le posizioni)
                scrlcVistaDettaglioCamera.AutoScrollPosition = new Point(0, 0);
                // The view is hidden and the ribbon and buttons disabled while positions are
                // rewritten and saved, so the user cannot drag or switch views in the middle of
                // the save.
                scrlcVistaDettaglioCamera.Visible = false;
                pnButtonsRoomDetails.Enabled = false;
                Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(961, "Salvataggio Visualizzazione"), ConstantsTranslatable.MessagePleaseWait);
                ribbon.Enabled = false;
                // DoEvents lets the waiting form paint before the long save starts; without it the
                // message would appear only after the work is done.
                Application.DoEvents();
                // The designer is switched off before positions are read, so designer handles do
                // not move controls while their locations are being saved.
                designer1.Active = false;
                Application.DoEvents();

                //Ricerco il punto top-left tra tutti gli stateBox e il punto di background
                //Questo sarà l'angolo zero da sottrarre agli statebox nel database per far si che sia 0,0 il top y e left x tra i controlli
                int smallerY = 0;
                int smallerX = 0;
                // The scan starts from 0,0, so only negative positions move the origin. Controls
                // left of or above the view give the shift; controls entirely at positive
                // coordinates leave smallerX and smallerY at 0 and nothing is shifted. Example:
                // controls at X = -30 and X = 50 give smallerX = -30, and after the shift they are
                // saved at 0 and 80.
                for (int i = 0; i < scrlcVistaDettaglioCamera.Controls.Count; i++)
                {
                    if (scrlcVistaDettaglioCamera.Controls[i].Location.Y < smallerY)
                    {
                        smallerY = scrlcVistaDettaglioCamera.Controls[i].Location.Y;
                    }

                    if (scrlcVistaDettaglioCamera.Controls[i].Location.X < smallerX)
                    {
                        smallerX = scrlcVistaDettaglioCamera.Controls[i].Location.X;
                    }
                }

                //SALVATAGGIO IMMAGINE DI SFONDO
                string idImageDB = "NULL";

                if(scrlcVistaDettaglioCamera.BackgroundImage != null)
                {
                    BIGImageDB image;

                    image = new BIGImageDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                    image.Name = "Background_CustomInterface";
                    image.Format = "";
                    image.SetByteArray(Conversion.ConvertImageToByte(scrlcVistaDettaglioCamera.BackgroundImage));
                    // The hash is calculated after the bytes are set and before saving, so it
                    // covers the image actually stored.
                    image.CalculateHashCode();

                    image.SaveChanges(Globals.CurrentUserLogged.Username);

                    idImageDB = image.ID.ToString();
                }

                // Tag holds either a room (BIGEnvironmentDB) or a master zone; anything else is
                // cast to BIGMasterZoneDB and fails there.
                if (grpVistaDettaglioCamera.Tag.GetType() == typeof(BIGEnvironmentDB))
                {
                    var idEnv = ((BIGEnvironmentDB)grpVistaDettaglioCamera.Tag).ID.ToString();

                    WCSStateBoxManager.EditCustomInterfaceBackground(idEnv, idImageDB, false);
                    // All widgets of the room or zone are marked hidden first. The loops below set
                    // Visible again only for the widgets still on the view, so a widget removed
                    // from the view stays hidden.
                    WCSStateBoxManager.HideStateBoxes(idEnv, false);
                }
                else
                {
                    var idMasterZone = ((BIGMasterZoneDB)grpVistaDettaglioCamera.Tag).ID.ToString();

                    WCSStateBoxManager.EditCustomInterfaceBackground(idMasterZone, idImageDB, true);
                    WCSStateBoxManager.HideStateBoxes(idMasterZone, true);
                }
                Application.DoEvents();

                if (grpVistaDettaglioCamera.Tag.GetType() == typeof(BIGEnvironmentDB))
                {
                    List<global::BIG.Database.WCS.DBClasses.WCSStateBox> WCSSB = null;
                    List<global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox> WCSTB = null;
                    List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox> WCSDB = null;
                    List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox> WCSSSB = null;
                    List<global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox> WCSBSB = null;

                    BIGEnvironmentDB currEnv = (BIGEnvironmentDB)grpVistaDettaglioCamera.Tag;

                    //Ricerco per id Environment i vari state box faccio un ciclo su ognuno di essi
                    Globals.BigQuery.WCSGetStateBoxesByIDEnvironment(currEnv.ID, false, out WCSSB);

                    Globals.BigQuery.WCSGetThermostatStateBoxesByIDEnvironment(currEnv.ID, false, out WCSTB);

                    // The DALI gateway list and the dimmer list have the same element type but are
                    // filled by different queries.
                    Globals.BigQuery.WCSGetDALIGatewayStateBoxesByIDEnvironment(currEnv.ID, false, out WCSDB, true);

                    Globals.BigQuery.WCSGetDimmerStateBoxesByIDEnvironment(currEnv.ID, false, out WCSSSB);

                    Globals.BigQuery.WCSGetBlindShutterActuatorStateBoxesByIDEnvironment(currEnv.ID, false, out WCSBSB);

                    int index;
                    for (int i = 0; i < scrlcVistaDettaglioCamera.Controls.Count; i++)
                    {
                        // Verifica che tipo di state box sia
                        if (scrlcVistaDettaglioCamera.Controls[i].GetType() == typeof(StateBox))
                        {
                            StateBox currentStateBox = (StateBox)scrlcVistaDettaglioCamera.Controls[i];

                            // Checked before the blind shutter test, so a widget flagged both as
                            // DALI gateway or dimmer and as blind shutter is saved only through
                            // the DALI or dimmer lists.
                            if (currentStateBox.IsDALIGateway || currentStateBox.IsDimmer)
                            {
                                //Ricerco il dimmer dato lo stateBox
                                index = WCSDB.FindIndex(delegate (global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox sb) { return ((sb.ID == currentStateBox.ID) && (sb.StateBoxNum == 3)); });
                                //Se lo trovo lo aggiorno
                                if (index > -1)
                                {
                                    WCSDB[index].Visible = true;

                                    //Salvataggio Left
                                    if (smallerX < 0)//Se negativo gli aggiungo il delta su X, devo guardare che c'è tra lo 0 e la x
                                    {
                                        // The control itself is moved before its position is read,
                                        // so the view shows the layout as saved. Only controls
                                        // that find a matching record here are shifted; a control
                                        // with no record keeps its old place. A control is matched
                                        // in at most one list per pass, so it is shifted at most
                                        // once.
                                        currentStateBox.Location = new Point((currentStateBox.Location.X  + Math.Abs(smallerX)), currentStateBox.Location.Y);
                                    }
                                    WCSDB[index].Left = currentStateBox.Location.X;

                                    //Salvataggio Top
                                    if (smallerY < 0)//Se negativo gli aggiungo il delta su Y, devo guardare che c'è tra lo 0 e la y
                                    {
                                        currentStateBox.Location = new Point(currentStateBox.Location.X, currentStateBox.Location.Y + Math.Abs(smallerY));
                                    }
                                    WCSDB[index].Top = currentStateBox.Location.Y;

                                    //Salvataggio Height
                                    WCSDB[index].Height = currentStateBox.Size.Height;//Non scritta Height quindi la scrivo io

                                    //Salvataggio Weight
                                    WCSDB[index].Width = currentStateBox.Size.Width;

                                    // Every matched widget is saved on its own, so an exception
                                    // part way leaves the earlier widgets saved with their new
                                    // positions and the rest still hidden.
                                    WCSDB[index].SaveChanges("");
                                }

                                index = WCSSSB.FindIndex(delegate (global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox sb) { return ((sb.ID == currentStateBox.ID) && (sb.StateBoxNum == 5)); });
                                //Se lo trovo lo aggiorno
                                if (index > -1)
                                {
                                    WCSSSB[index].Visible = true;
                                        
                                    //Salvataggio Left
                                    if (smallerX < 0)//Se negativo gli aggiungo il delta su X, devo guardare che c'è tra lo 0 e la x
                                    {
                                        currentStateBox.Location = new Point((currentStateBox.Location.X + Math.Abs(smallerX)), currentStateBox.Location.Y);
                                    }
                                    WCSSSB[index].Left = currentStateBox.Location.X;

                                    //Salvataggio Top
                                    if (smallerY < 0)//Se negativo gli aggiungo il delta su Y, devo guardare che c'è tra lo 0 e la y
                                    {
                                        currentStateBox.Location = new Point(currentStateBox.Location.X, currentStateBox.Location.Y + Math.Abs(smallerY));
                                    }
                                    WCSSSB[index].Top = currentStateBox.Location.Y;

                                    //Salvataggio Height
                                    WCSSSB[index].Height = currentStateBox.Size.Height;//Non scritta Height quindi la scrivo io

                                    //Salvataggio Weight
                                    WCSSSB[index].Width = currentStateBox.Size.Width;

                                    WCSSSB[index].SaveChanges("");
                                }
                            }
                            else if (currentStateBox.IsBlindShutterActuator)
                            {
                                //Ricerco il attuatore persiamiche dato lo stateBox
                                index = WCSBSB.FindIndex(delegate (global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox sb) { return ((sb.ID == currentStateBox.ID) && (sb.StateBoxNum == 6)); });
                                //Se lo trovo lo aggiorno
                                if (index > -1)
                                {
                                    WCSBSB[index].Visible = true;

                                    //Salvataggio Left
                                    if (smallerX < 0)//Se negativo gli aggiungo il delta su X, devo guardare che c'è tra lo 0 e la x
                                    {
                                        currentStateBox.Location = new Point((currentStateBox.Location.X + Math.Abs(smallerX)), currentStateBox.Location.Y);
                                    }
                                    WCSBSB[index].Left = currentStateBox.Location.X;

                                    //Salvataggio Top
                                    if (smallerY < 0)//Se negativo gli aggiungo il delta su Y, devo guardare che c'è tra lo 0 e la y
                                    {
                                        currentStateBox.Location = new Point(currentStateBox.Location.X, currentStateBox.Location.Y + Math.Abs(smallerY));
                                    }
                                    WCSBSB[index].Top = currentStateBox.Location.Y;

                                    //Salvataggio Height
                                    WCSBSB[index].Height = currentStateBox.Size.Height;//Non scritta Height quindi la scrivo io

                                    //Salvataggio Weight
                                    WCSBSB[index].Width = currentStateBox.Size.Width;

                                    WCSBSB[index].SaveChanges("");
                                }
                            }
                            else
                            {
                                //Ricerco lo stato box
                                index = WCSSB.FindIndex(delegate (global::BIG.Database.WCS.DBClasses.WCSStateBox sb) { return ((sb.ID == currentStateBox.ID) && (sb.StateBoxNum == currentStateBox.StateBoxNumeration)); });
                                //Se lo trovo lo aggiorno
                                if (index > -1)
                                {
                                    WCSSB[index].Visible = true;

                                    //Salvataggio Left
                                    if (smallerX < 0)//Se negativo gli aggiungo il delta su X, devo guardare che c'è tra lo 0 e la x
                                    {
                                        currentStateBox.Location = new Point((currentStateBox.Location.X  + Math.Abs(smallerX)), currentStateBox.Location.Y);
                                    }
                                    WCSSB[index].Left = currentStateBox.Location.X;

                                    //Salvataggio Top
                                    if (smallerY < 0)//Se negativo gli aggiungo il delta su Y, devo guardare che c'è tra lo 0 e la y
                                    {
                                        currentStateBox.Location = new Point(currentStateBox.Location.X, currentStateBox.Location.Y + Math.Abs(smallerY));
                                    }
                                    WCSSB[index].Top = currentStateBox.Location.Y;

                                    //Salvataggio Height
                                    WCSSB[index].Height = currentStateBox.Size.Height;//Non scritta Height quindi la scrivo io

                                    //Salvataggio Weight
                                    WCSSB[index].Width = currentStateBox.Size.Width;

                                    WCSSB[index].SaveChanges("");
                                }
                            }
                        }
                        else if (scrlcVistaDettaglioCamera.Controls[i].GetType() == typeof(ThermostatStateBox))
                        {
                            // The lambda reads Controls[i] through the loop variable; FindIndex
                            // runs right away, so i still points at this control.
                            index = WCSTB.FindIndex(delegate (global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox sb) { return ((sb.ID == ((ThermostatStateBox)scrlcVistaDettaglioCamera.Controls[i]).ID) && (sb.StateBoxNum == ((ThermostatStateBox)scrlcVistaDettaglioCamera.Controls[i]).StateBoxNumeration)); });

                            //Se lo trovo lo aggiorno
                            if (index > -1)
                            {
                                WCSTB[index].Visible = true;

                                //Salvataggio Left
                                if (smallerX < 0)//Se negativo gli aggiungo il delta su X, devo guardare che c'è tra lo 0 e la x
                                {
                                    scrlcVistaDettaglioCamera.Controls[i].Location = new Point((scrlcVistaDettaglioCamera.Controls[i].Location.X + Math.Abs(smallerX)), scrlcVistaDettaglioCamera.Controls[i].Location.Y);
                                }
                                WCSTB[index].Left = scrlcVistaDettaglioCamera.Controls[i].Location.X;

                                //Salvataggio Top
                                if (smallerY < 0)//Se negativo gli aggiungo il delta su Y, devo guardare che c'è tra lo 0 e la y
                                {
                                    scrlcVistaDettaglioCamera.Controls[i].Location = new Point(scrlcVistaDettaglioCamera.Controls[i].Location.X, scrlcVistaDettaglioCamera.Controls[i].Location.Y + Math.Abs(smallerY));
                                }
                                WCSTB[index].Top = scrlcVistaDettaglioCamera.Controls[i].Location.Y;

                                //Salvataggio Height
                                WCSTB[index].Height = scrlcVistaDettaglioCamera.Controls[i].Size.Height;//Non scritta Height quindi la scrivo io

                                //Salvataggio Weight
                                if (((ThermostatStateBox)scrlcVistaDettaglioCamera.Controls[i]).ShowIntestazione)
                                {
                                    WCSTB[index].Width = scrlcVistaDettaglioCamera.Controls[i].Size.Width;
                                }
                                else
                                {
                                    // When the thermostat header is hidden the stored width is 104
                                    // more than the shown control width, so a stored width always
                                    // describes the widget with its header. Example: a 200-wide
                                    // control without header is saved as 304. The simplified
                                    // thermostat and the master thermostat branches store the
                                    // width as shown.
                                    WCSTB[index].Width = scrlcVistaDettaglioCamera.Controls[i].Size.Width + 104;
                                }

                                WCSTB[index].SaveChanges("");
                            }
                        }
                        else if (scrlcVistaDettaglioCamera.Controls[i].GetType() == typeof(ThermostatStateBoxSemplified))
                        {
                            index = WCSTB.FindIndex(delegate (global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox sb) { return ((sb.ID == ((ThermostatStateBoxSemplified)scrlcVistaDettaglioCamera.Controls[i]).ID) && (sb.StateBoxNum == ((ThermostatStateBoxSemplified)scrlcVistaDettaglioCamera.Controls[i]).StateBoxNumeration)); });

                            //Se lo trovo lo aggiorno
                            if (index > -1)
                            {
                                WCSTB[index].Visible = true;

                                //Salvataggio Left
                                if (smallerX < 0)//Se negativo gli aggiungo il delta su X, devo guardare che c'è tra lo 0 e la x
                                {
                                    scrlcVistaDettaglioCamera.Controls[i].Location = new Point((scrlcVistaDettaglioCamera.Controls[i].Location.X + Math.Abs(smallerX)), scrlcVistaDettaglioCamera.Controls[i].Location.Y);
                                }
                                WCSTB[index].Left = scrlcVistaDettaglioCamera.Controls[i].Location.X;

                                //Salvataggio Top
                                if (smallerY < 0)//Se negativo gli aggiungo il delta su Y, devo guardare che c'è tra lo 0 e la y
                                {
                                    scrlcVistaDettaglioCamera.Controls[i].Location = new Point(scrlcVistaDettaglioCamera.Controls[i].Location.X, scrlcVistaDettaglioCamera.Controls[i].Location.Y + Math.Abs(smallerY));
                                }
                                WCSTB[index].Top = scrlcVistaDettaglioCamera.Controls[i].Location.Y;

                                //Salvataggio Height
                                WCSTB[index].Height = scrlcVistaDettaglioCamera.Controls[i].Size.Height;//Non scritta Height quindi la scrivo io

                                //Salvataggio Weight
                                WCSTB[index].Width = scrlcVistaDettaglioCamera.Controls[i].Size.Width;

                                WCSTB[index].SaveChanges("");
                            }
                        }
                        // DoEvents after each control keeps the waiting form responsive during the
                        // per-widget saves.
                        Application.DoEvents();
                    }
                    WCSSB?.Clear();
                    WCSSB = null;
                    WCSTB?.Clear();
                    WCSTB = null;
                }
                
                //Stesso procedimento di sopra ma per gli state box di Master
                else
                {
                    List<global::BIG.Database.WCS.DBClasses.WCSStateBoxMaster> WCSSB = null;
                    List<global::BIG.Database.WCS.DBClasses.WCSThermostatStateBoxMaster> WCSTB = null;
                    List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBoxMaster> WCSGB = null;
                    List<global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBoxMaster> WCSBSB = null;

                    BIGMasterZoneDB currMasterZone = (BIGMasterZoneDB)grpVistaDettaglioCamera.Tag;

                    //Ricerco per id MasterZone i vari state box faccio un ciclo su ognuno di essi
                    Globals.BigQuery.WCSGetStateBoxMastersByIDMasterZone(currMasterZone.ID, out WCSSB);
                    
                    Globals.BigQuery.WCSGetThermostatStateBoxMastersByIDMasterZone(currMasterZone.ID, out WCSTB);

                    Globals.BigQuery.WCSGetDALIGatewayStateBoxMastersByIDMasterZone(currMasterZone.ID, out WCSGB);

                    Globals.BigQuery.WCSGetBlindShutterActuatorStateBoxMastersByIDMasterZone(currMasterZone.ID, out WCSBSB);

                    int index;
                    for (int i = 0; i < scrlcVistaDettaglioCamera.Controls.Count; i++)
                    {
                        // Verifica che tipo di state box sia
                        if (scrlcVistaDettaglioCamera.Controls[i].GetType() == typeof(StateBox))
                        {
                            StateBox currentStateBox = (StateBox)scrlcVistaDettaglioCamera.Controls[i];

                            if (currentStateBox.IsDALIGateway || currentStateBox.IsDimmer)
                            {
                                index = WCSGB.FindIndex(delegate (global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBoxMaster sb) { return ((sb.ID == currentStateBox.ID) && (sb.StateBoxNum == currentStateBox.StateBoxNumeration)); });
                                //Se lo trovo lo aggiorno
                                if (index > -1)
                                {
                                    // Master gateway and blind shutter records are set visible
                                    // again after the hide step.
                                    WCSGB[index].Visible = true;
                                    //Salvataggio Left
                                    if (smallerX < 0)//Se negativo gli aggiungo il delta su X, devo guardare che c'è tra lo 0 e la x
                                    {
                                        currentStateBox.Location = new Point((currentStateBox.Location.X + Math.Abs(smallerX)), currentStateBox.Location.Y);
                                    }
                                    WCSGB[index].Left = currentStateBox.Location.X;

                                    //Salvataggio Top
                                    if (smallerY < 0)//Se negativo gli aggiungo il delta su Y, devo guardare che c'è tra lo 0 e la y
                                    {
                                        currentStateBox.Location = new Point(currentStateBox.Location.X, currentStateBox.Location.Y + Math.Abs(smallerY));
                                    }
                                    WCSGB[index].Top = currentStateBox.Location.Y;

                                    //Salvataggio Height
                                    WCSGB[index].Height = currentStateBox.Size.Height;//Non scritta Height quindi la scrivo io

                                    //Salvataggio Weight
                                    WCSGB[index].Width = currentStateBox.Size.Width;

                                    WCSGB[index].SaveChanges("");
                                }
                            }
                            else if (currentStateBox.IsBlindShutterActuator)
                            {
                                index = WCSBSB.FindIndex(delegate (global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBoxMaster sb) { return ((sb.ID == currentStateBox.ID) && (sb.StateBoxNum == currentStateBox.StateBoxNumeration)); });
                                //Se lo trovo lo aggiorno
                                if (index > -1)
                                {
                                    WCSBSB[index].Visible = true;
                                    //Salvataggio Left
                                    if (smallerX < 0)//Se negativo gli aggiungo il delta su X, devo guardare che c'è tra lo 0 e la x
                                    {
                                        currentStateBox.Location = new Point((currentStateBox.Location.X + Math.Abs(smallerX)), currentStateBox.Location.Y);
                                    }
                                    WCSBSB[index].Left = currentStateBox.Location.X;

                                    //Salvataggio Top
                                    if (smallerY < 0)//Se negativo gli aggiungo il delta su Y, devo guardare che c'è tra lo 0 e la y
                                    {
                                        currentStateBox.Location = new Point(currentStateBox.Location.X, currentStateBox.Location.Y + Math.Abs(smallerY));
                                    }
                                    WCSBSB[index].Top = currentStateBox.Location.Y;

                                    //Salvataggio Height
                                    WCSBSB[index].Height = currentStateBox.Size.Height;//Non scritta Height quindi la scrivo io

                                    //Salvataggio Weight
                                    WCSBSB[index].Width = currentStateBox.Size.Width;

                                    WCSBSB[index].SaveChanges("");
                                }
                            }
                            else
                            {
                                //Ricerco lo stato box
                                index = WCSSB.FindIndex(delegate (global::BIG.Database.WCS.DBClasses.WCSStateBoxMaster sb) { return ((sb.ID == currentStateBox.ID) && (sb.StateBoxNum == currentStateBox.StateBoxNumeration)); });
                                //Se lo trovo lo aggiorno
                                if (index > -1)
                                {
                                    //Salvataggio Left
                                    if (smallerX < 0)//Se negativo gli aggiungo il delta su X, devo guardare che c'è tra lo 0 e la x
                                    {
                                        scrlcVistaDettaglioCamera.Controls[i].Location = new Point((scrlcVistaDettaglioCamera.Controls[i].Location.X + Math.Abs(smallerX)), scrlcVistaDettaglioCamera.Controls[i].Location.Y);
                                    }
                                    WCSSB[index].Left = scrlcVistaDettaglioCamera.Controls[i].Location.X;

                                    //Salvataggio Top
                                    if (smallerY < 0)//Se negativo gli aggiungo il delta su Y, devo guardare che c'è tra lo 0 e la y
                                    {
                                        scrlcVistaDettaglioCamera.Controls[i].Location = new Point(scrlcVistaDettaglioCamera.Controls[i].Location.X, scrlcVistaDettaglioCamera.Controls[i].Location.Y + Math.Abs(smallerY));
                                    }
                                    WCSSB[index].Top = scrlcVistaDettaglioCamera.Controls[i].Location.Y;

                                    //Salvataggio Height
                                    WCSSB[index].Height = scrlcVistaDettaglioCamera.Controls[i].Size.Height;//Non scritta Height quindi la scrivo io

                                    //Salvataggio Weight
                                    WCSSB[index].Width = scrlcVistaDettaglioCamera.Controls[i].Size.Width;

                                    WCSSB[index].SaveChanges("");
                                }
                            }
                        }
                        else if (scrlcVistaDettaglioCamera.Controls[i].GetType() == typeof(ThermostatStateBox))
                        {
                            index = WCSTB.FindIndex(delegate (global::BIG.Database.WCS.DBClasses.WCSThermostatStateBoxMaster sb) { return ((sb.ID == ((ThermostatStateBox)scrlcVistaDettaglioCamera.Controls[i]).ID) && (sb.StateBoxNum == ((ThermostatStateBox)scrlcVistaDettaglioCamera.Controls[i]).StateBoxNumeration)); });

                            //Se lo trovo lo aggiorno
                            if (index > -1)
                            {
                                //Salvataggio Left
                                if (smallerX < 0)//Se negativo gli aggiungo il delta su X, devo guardare che c'è tra lo 0 e la x
                                {
                                    scrlcVistaDettaglioCamera.Controls[i].Location = new Point((scrlcVistaDettaglioCamera.Controls[i].Location.X + Math.Abs(smallerX)), scrlcVistaDettaglioCamera.Controls[i].Location.Y);
                                }
                                WCSTB[index].Left = scrlcVistaDettaglioCamera.Controls[i].Location.X;

                                //Salvataggio Top
                                if (smallerY < 0)//Se negativo gli aggiungo il delta su Y, devo guardare che c'è tra lo 0 e la y
                                {
                                    scrlcVistaDettaglioCamera.Controls[i].Location = new Point(scrlcVistaDettaglioCamera.Controls[i].Location.X, scrlcVistaDettaglioCamera.Controls[i].Location.Y + Math.Abs(smallerY));
                                }
                                WCSTB[index].Top = scrlcVistaDettaglioCamera.Controls[i].Location.Y;

                                //Salvataggio Height
                                WCSTB[index].Height = scrlcVistaDettaglioCamera.Controls[i].Size.Height;//Non scritta Height quindi la scrivo io

                                //Salvataggio Weight
                                WCSTB[index].Width = scrlcVistaDettaglioCamera.Controls[i].Size.Width;

                                WCSTB[index].SaveChanges("");
                            }
                        }
                        else if (scrlcVistaDettaglioCamera.Controls[i].GetType() == typeof(ThermostatStateBoxSemplified))
                        {
                            index = WCSTB.FindIndex(delegate (global::BIG.Database.WCS.DBClasses.WCSThermostatStateBoxMaster sb) { return ((sb.ID == ((ThermostatStateBoxSemplified)scrlcVistaDettaglioCamera.Controls[i]).ID) && (sb.StateBoxNum == ((ThermostatStateBoxSemplified)scrlcVistaDettaglioCamera.Controls[i]).StateBoxNumeration)); });

                            //Se lo trovo lo aggiorno
                            if (index > -1)
                            {
                                //Salvataggio Left
                                if (smallerX < 0)//Se negativo gli aggiungo il delta su X, devo guardare che c'è tra lo 0 e la x
                                {
                                    scrlcVistaDettaglioCamera.Controls[i].Location = new Point((scrlcVistaDettaglioCamera.Controls[i].Location.X + Math.Abs(smallerX)), scrlcVistaDettaglioCamera.Controls[i].Location.Y);
                                }
                                WCSTB[index].Left = scrlcVistaDettaglioCamera.Controls[i].Location.X;

                                //Salvataggio Top
                                if (smallerY < 0)//Se negativo gli aggiungo il delta su Y, devo guardare che c'è tra lo 0 e la y
                                {
                                    scrlcVistaDettaglioCamera.Controls[i].Location = new Point(scrlcVistaDettaglioCamera.Controls[i].Location.X, scrlcVistaDettaglioCamera.Controls[i].Location.Y + Math.Abs(smallerY));
                                }
                                WCSTB[index].Top = scrlcVistaDettaglioCamera.Controls[i].Location.Y;

                                //Salvataggio Height
                                WCSTB[index].Height = scrlcVistaDettaglioCamera.Controls[i].Size.Height;//Non scritta Height quindi la scrivo io

                                //Salvataggio Weight
                                WCSTB[index].Width = scrlcVistaDettaglioCamera.Controls[i].Size.Width;

                                WCSTB[index].SaveChanges("");
                            }
                        }
                        Application.DoEvents();
                    }

                    WCSSB?.Clear();
                    WCSSB = null;
                    WCSTB?.Clear();
                    WCSTB = null;
                }

                // The view is shown and the waiting form closed only after every widget has been
                // written.
                scrlcVistaDettaglioCamera.Visible = true;
                CloseFormWaiting();

                ribbon.Enabled = true;
                scrlcVistaDettaglioCamera.Refresh();

                // Previous and next are available only when more than one supervision is in the
                // list.
                btnPrevView.Enabled = _listIndexSupervisioni.Count > 1;
                btnNextView.Enabled = _listIndexSupervisioni.Count > 1;

                if (grpVistaDettaglioCamera.Tag.GetType() == typeof(BIGEnvironmentDB))
                {
                    // The current index is found again from the room or zone ID; FindIndex returns
                    // -1 when the ID is not in the list.
                    _currentIndexEnvironmentShown = _listIndexSupervisioni.FindIndex(curr => curr == ((BIGEnvironmentDB)(grpVistaDettaglioCamera.Tag)).ID);
                }
                else
                {
                    _currentIndexEnvironmentShown = _listIndexSupervisioni.FindIndex(curr => curr == ((BIGMasterZoneDB)(grpVistaDettaglioCamera.Tag)).ID);
                }

                // A virtual interface is a template: after its layout is saved it is copied to
                // every room linked to it.
                if (_currentCustomInterface.Virtual)
                {
                    WCSStateBoxManager.CopyTemplateToAllAssociatedEnvironments(_currentCustomInterface);
                }

                // The view is reloaded from the database so it shows the stored layout.
                LoadSupervisionAtCurrentIndex();
            }
            catch (Exception ex)
            {
                // Any exception is logged, and the view, ribbon and buttons hidden or disabled for
                // the save are given back with the waiting form closed. Widgets written before the
                // exception stay saved, and those not reached stay hidden in the database.
                Globals.BigLogger?.LogException(ex, null);
                scrlcVistaDettaglioCamera.Visible = true;
                pnButtonsRoomDetails.Enabled = true;
                CloseFormWaiting();
                ribbon.Enabled = true;
            }
        }

        /// <summary>
        /// Applies the pending widget function changes to the current template and its linked
        /// rooms. Nothing is done when no changes are pending.
        /// </summary>
        private void SaveFunctions()
        {
            try
            {
                //Se ci sono modifiche locali per lo salvo.
                if (WCSAddressManager.FunctionOperationsPending.Count > 0)
                {
                    // Earlier save data is cleared before the new changes are collected.
                    WCSZonesManagement.Instance.ClearAllSaveData();

                    //Vado a settare le negative per l'intero template
                    foreach (TemplateFunctionOperation operation in WCSAddressManager.FunctionOperationsPending)
                    {
                        //Faccio scambi solo se mi interessa. 
                        if (operation.StateboxSavedFunction > 0)
                        {
                            // First pass: every pending change whose saved function is above zero
                            // gets its new function written as the negative value -(new + 1). New
                            // function 3 becomes -4, so the temporary value is never zero or
                            // positive; "no function" (-1) is written as -1 itself, as it would
                            // become 0, which SaveFunctionChange never turns back. Swaps between
                            // widgets therefore cannot meet a function number still held by another
                            // widget of the template while the passes run.
                            WCSStateBoxManager.ChangeTemplateStateboxFunction(_currentCustomInterface.AssociatedRooms, operation.StateboxID,
                                operation.StateboxSavedFunction, operation.StateboxNewFunction == -1 ? -1 : -(operation.StateboxNewFunction + 1), operation.WidgetKind);
                        }
                    }

                    //Faccio le assegnazioni neutre dove necessitano
                    foreach (TemplateFunctionOperation operation in WCSAddressManager.FunctionOperationsPending)
                    {
                        // Second pass: only operations with a saved function of exactly -1 are
                        // assigned their new function directly. It must run after the first pass
                        // so the temporary negative values are already in place. Operations with a
                        // saved function of 0, or below zero but not -1, are written by neither
                        // pass.
                        if (operation.StateboxSavedFunction == -1)
                        {
                            WCSStateBoxManager.ChangeTemplateStateboxFunction(_currentCustomInterface.AssociatedRooms, operation.StateboxID,
                                operation.StateboxSavedFunction, operation.StateboxNewFunction, operation.WidgetKind);
                        }
                    }

                    //Finalizzo le modifiche.
                    WCSStateBoxManager.SaveFunctionChange();

                    //Allineamento finale del Template agli Environment.
                    WCSStateBoxManager.CopyTemplateToAllAssociatedEnvironments(_currentCustomInterface);

                    //Una volta aggiornati tutti gli environment, rimuovo le entry nelle statebox non piu' in uso.
                    Globals.BigQuery.WCSClearUnusedStateboxFunctions();

                    //Ricarico a sto giro tutto quanto, perche' possono essersi create statebox nuove di zecca al posto delle vecchie.
                    LoadSupervisionAtCurrentIndex();
                }
            }
            catch (Exception ex)
            {
                // Any exception is only logged; changes written before it stay in place.
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        #endregion
    }
}
