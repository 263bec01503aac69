using System;
using System.Drawing;
using System.Windows.Forms;

using BIG.Database.Classes;

using BIG.Static.Enum;

using Melveto.WCSComponents;

namespace Melveto.WCS.Package.AnalyticDevice
{
    /// <summary>
    /// Questa classe carica lo stato box relativo allo stato di un master controllo
    /// per ogni master controllo risultante dalla query per relative zone
    /// </summary>
    internal class AnalyticDevice_ThermostatStateBoxMaster : GenericAnalyticDevice_Details
	{ 
		#region Propieties

		private ThermostatStateBox mThermostatStateBoxMaster;
		/// <summary>
		/// Stato box del Thermostat
		/// </summary>
		public ThermostatStateBox ThermostatStateBox
		{
			get { return mThermostatStateBoxMaster; }
			set { mThermostatStateBoxMaster = value; }
		}

		/// <summary>
		/// Size dello statebox
		/// </summary>
		public Size Size
		{
			get { return mThermostatStateBoxMaster.Size; }
		}

		/// <summary>
		/// Posizione statebox
		/// </summary>
		public Point Location
		{
			get { return mThermostatStateBoxMaster.Location; }
		}

		/// <summary>
		/// Nome del thermostato
		/// </summary>
		public string Intestazione
		{
			get { return mThermostatStateBoxMaster.Header; }
		}

		private BIGMasterFunctionDB mMasterFunction;
		/// <summary>
		/// Funzione di controllo associata allo statebox
		/// </summary>
		public BIGMasterFunctionDB BIGMasterFunctionDB
		{
			get { return mMasterFunction; }
		}
		#endregion

		/// <summary>
		/// Metodo contenitore per costruzione dello stato box di tipo thermostatStateBox
		/// esso contiene al suo interno anche l'errore di costruzione dell'oggetto stesso
		/// </summary>
		/// <param name="ParentControl">Contenitore</param>
		/// <param name="Location">Posizione</param>
		/// <param name="Size">Dimensione</param>
		/// <param name="BIGMasterFunctionDB">Funzione di Master controllo associata allo statebox</param>
		public AnalyticDevice_ThermostatStateBoxMaster(ScrollableControl ParentControl, Point Location, Size Size, BIGMasterFunctionDB BIGMasterFunctionDB, 
														string HeaderLabel, bool DesignerActive, bool HeaderVisible, int DBID)
		{
			// Any failure is logged and only shown in debug, so the constructor never throws.
			// Afterwards the tile may be partly set up or never added to the parent.
			try
			{
				mParentControl = ParentControl;

				mMasterFunction = BIGMasterFunctionDB;

				mThermostatStateBoxMaster = new Melveto.WCSComponents.ThermostatStateBox();
				mThermostatStateBoxMaster.Location = new Point(Location.X, Location.Y);
				// The image is loaded from disk relative to the startup folder, so a missing file
				// lands in the catch below.
				mThermostatStateBoxMaster.BackImageHeader = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\DE_Titlebar3.PNG"));
				mThermostatStateBoxMaster.FontBottomLeftLabel = new Font("Calibri", 12);
				mThermostatStateBoxMaster.FontTopLefLabel = new Font("Calibri", 13, FontStyle.Bold);						
				mThermostatStateBoxMaster.FontHeader = new Font("Calibri", 12, FontStyle.Bold);
				mThermostatStateBoxMaster.ForeColorHeader = Color.FromArgb(0, 18, 96);
				mThermostatStateBoxMaster.ForeColorTopLeftLabel = Color.FromArgb(0, 18, 96);
				mThermostatStateBoxMaster.ForeColorBottomLeftLabel = Color.FromArgb(0, 18, 96);
				mThermostatStateBoxMaster.BorderColorIcon = Color.FromArgb(0, 18, 96);
				mThermostatStateBoxMaster.BorderColorSeparateLine = Color.FromArgb(0, 18, 96);
				mThermostatStateBoxMaster.BorderColorStateHeader = Color.FromArgb(0, 18, 96);
				mThermostatStateBoxMaster.Size = new Size(Size.Width, Size.Height);
				mThermostatStateBoxMaster.Click += new EventHandler(mThermostatStateBox_Click);
				// The control name is the master function ID followed by its name, with no
				// separator. This needs a non-null master function; with null it throws into the
				// catch.
				mThermostatStateBoxMaster.Name = mMasterFunction.ID.ToString() + mMasterFunction.Name;
				mThermostatStateBoxMaster.ShowIntestazione = HeaderVisible;
				mThermostatStateBoxMaster.Header = HeaderLabel;
				// The tile always starts with the OFF clima icon until something else updates it.
				mThermostatStateBoxMaster.PathNameIcon = System.IO.Path.Combine(Application.StartupPath, global::WCS.Globals.WCSIcons.PATH_DE_Clima_OFF);
				mThermostatStateBoxMaster.DBID = DBID;
				//Se non sono nel designer aggiungo il thermostatStateBox
				if (!DesignerActive)
				{
					// In the designer the tile is built but never added to a parent, so it does
					// not show.
					mParentControl.Controls.Add(mThermostatStateBoxMaster);
				}

			}
			catch (Exception ex)
			{
				Globals.BigLogger.Log(99, this.GetType().Name, "AnalyticDevice_ThermostatStateBoxMaster", ex.Message);

				if (Globals.DEBUG)
				{
					MessageBox.Show(ex.Message);
				}
			}
		}

		/// <summary>
		/// Only users with the ControlMaster function get the master control popup. All others get
		/// the access-denied form.
		/// </summary>
		private void mThermostatStateBox_Click(object sender, EventArgs e)
		{
			//se l'utente attualmente loggato ha la funzione ControlMaster abilitata , apro la form per fare il controllo del master controllo
			if (Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ControlMaster))
			{
				// The master function is passed by ref, so the popup can replace the instance this
				// tile holds.
				MasterValuePopup f = new MasterValuePopup(ref mMasterFunction);
				f.ShowDialog();
				f.Close();
				f.Dispose();
			}
			else
			{
				CheckInOut f = new CheckInOut(CheckInOutDefaultFormType.AccessDenied, "");
				f.ShowDialog();
				f.Close();
				f.Dispose();

			}
		}

		/// <summary>
		/// Does nothing; the tile state is not refreshed from here.
		/// </summary>
		public override void Refresh()
		{
		}
	}
}
