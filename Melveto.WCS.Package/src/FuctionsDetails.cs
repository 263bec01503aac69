/*
 * Shows a fixed-size dialog for one automation function and builds command buttons for it, in one
 * of two modes chosen by the constructor. The first constructor resolves a state address and a
 * command address of one device instance. It shows the current state in a label and registers
 * RefreshState with a shared dispatcher, so later data changes update that label. The second
 * constructor wraps a master function whose addresses are read from the database, hides the state
 * labels, and sends each command to every one of those addresses as queued bus operations. Buttons
 * are created in the Load handler, after construction, and the form disposes itself when no
 * command was counted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Static.Enum;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using MultiLang;

namespace Melveto.WCS.Package
{
	/// <summary>
	/// Case records which constructor completed and steers FuctionsDetails_Load to the matching
	/// button builder. RefreshState can be reached both from the constructor and through the
	/// dispatcher, so it reads DeviceAddressState only while holding functionDetailsLock.
	/// </summary>
	public class FuctionsDetails : RibbonForm
	{
		/// <summary>
		/// Serialises RefreshState calls so two updates of the state label cannot run their checks
		/// and writes at the same time.
		/// </summary>
		private readonly object functionDetailsLock = new object();

		/// <summary>
		/// Set only by the single-device constructor; Button_Click writes command values to this
		/// address.
		/// </summary>
		private string mAddressCommand;

		/// <summary>
		/// Set only by the single-device constructor; Button_Click reads this address for Kind 0
		/// methods, and it is part of the dispatcher key.
		/// </summary>
		private string mAddressState;

		/// <summary>
		/// Set only by the single-device constructor; it is the instance argument of every Read and
		/// Write in Button_Click.
		/// </summary>
		private string mInstanceGuid;

		/// <summary>
		/// Set only by the master constructor; its ID is used both to find the address whose
		/// methods become buttons and to list every address a click is sent to.
		/// </summary>
		private BIGMasterFunctionDB mMasterFunction;

		/// <summary>
		/// Delegate handed to the dispatcher, kept on the form so the registered handler and the
		/// form share one lifetime reference.
		/// </summary>
		private RefreshDelegate dRefreshState;

		/// <summary>
		/// Resolved state address whose LastState and LastValue feed the label; null means
		/// RefreshState shows nothing.
		/// </summary>
		private BIGCustomInterfaceAddress DeviceAddressState;

		/// <summary>
		/// Resolved command address; its methods become buttons and its HiLevelDataFormat picks the
		/// write flag in Button_Click.
		/// </summary>
		private BIGCustomInterfaceAddress DeviceAddressCommand;

		private RibbonControl ribbon;

		private RibbonStatusBar ribbonStatusBar;

		private PanelControl clientPanel;

		private PanelControl panelControl1;

		/// <summary>
		/// 1 after the single-device constructor finishes its try block and 2 after the master
		/// constructor. It stays 0 if the first constructor throws before the assignment, and the
		/// Load handler then takes the master path.
		/// </summary>
		private int Case;

		private LabelControl lblCurrentState;

		private LabelControl lblCurrentStateWrite;

		private SimpleButton btnEsci;

		private XtraScrollableControl pnGeneralDetails;

		private IContainer components;

		public FuctionsDetails(string Header, string AddressState, string AddressCommand, string InstanceGUID)
		{
			functionDetailsLock = new object();
			InitializeComponent();
			ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
			mAddressCommand = AddressCommand;
			mAddressState = AddressState;
			mInstanceGuid = InstanceGUID;
			try
			{
				((Control)this).Text = Header;
				// Resolves the state address in the user's default language; the as-cast yields
				// null when the result is not a BIGCustomInterfaceAddress, which RefreshState
				// treats as nothing to show.
				DeviceAddressState = (Globals.BigQuery.Address2Address(InstanceGUID, AddressState, Globals.CurrentUserLogged.DefaultLanguage) as BIGCustomInterfaceAddress);
				// Called once before registration so the label already shows the last known state
				// when the form opens.
				RefreshState();
				dRefreshState = RefreshState;
				// The key joins the instance GUID and the state address with an underscore. Both
				// close paths clear the whole dispatcher rather than removing only this key.
				Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(mInstanceGuid + "_" + mAddressState, (object)dRefreshState);
				// Resolved after registration; LoadButtonCommands and Button_Click both read this
				// field.
				DeviceAddressCommand = (Globals.BigQuery.Address2Address(InstanceGUID, AddressCommand, Globals.CurrentUserLogged.DefaultLanguage) as BIGCustomInterfaceAddress);
				Case = 1;
				// Subscribes to a static event; FuctionsDetails_Disposed removes the handler so
				// the event does not keep a closed form alive.
				MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
				((Component)(object)this).Disposed += new EventHandler(FuctionsDetails_Disposed);
			}
			catch (Exception ex)
			{
				Exception ex2 = ex;
				// Errors are logged with the class name and the method name, and shown in a
				// message box only when Globals.DEBUG is set.
				Globals.BigLogger.Log(99, ((object)this).GetType().Name, "FuctionsDetails", ex2.Message);
				if (Globals.DEBUG)
				{
					MessageBox.Show(ex2.Message);
				}
			}
		}

		/// <summary>
		/// Resolves no address, never calls RefreshState and registers nothing with the dispatcher,
		/// so the state labels are hidden in this mode.
		/// </summary>
		public FuctionsDetails(BIGMasterFunctionDB BIGMasterFunctionDB)
		{
			InitializeComponent();
			mMasterFunction = BIGMasterFunctionDB;
			try
			{
				((Control)this).Text = mMasterFunction.Name;
				((Control)lblCurrentState).Visible = false;
				((Control)lblCurrentStateWrite).Visible = false;
				Case = 2;
			}
			catch (Exception ex)
			{
				Exception ex2 = ex;
				Globals.BigLogger.Log(99, ((object)this).GetType().Name, "FuctionsDetails", ex2.Message);
			}
		}

		/// <summary>
		/// Builds buttons from the first address linked to the master function only, letting its
		/// method list stand for all of them. Clicks go to Button2_Click, which sends to every
		/// address. Returns the counted commands, or 0 when there is no address, the address does
		/// not resolve or an exception occurs. The Load handler then disposes the form.
		/// </summary>
		private int LoadButtonCommandsForMaster()
		{
			List<BIGAddressDB> bIGAddressDB = default(List<BIGAddressDB>);
			try
			{
				int num = 0;
				// Fills the list with every address tied to the master function's ID.
				Globals.BigQuery.GetAddressesByIDMasterFunction(mMasterFunction.ID, out bIGAddressDB);
				int numberOfCommands = 0;
				if (bIGAddressDB.Count > 0)
				{
					BIGCustomInterfaceAddress bIGCustomInterfaceAddress = Globals.BigQuery.Address2Address(bIGAddressDB[0].InstanceGUID, bIGAddressDB[0].Address, Globals.CurrentUserLogged.DefaultLanguage) as BIGCustomInterfaceAddress;
					if (bIGCustomInterfaceAddress != null)
					{
						// The count is taken before any button is created, so each button can be
						// placed in the slot pattern for that total.
						numberOfCommands = GetNumberOfCommands(bIGCustomInterfaceAddress, LikeMaster: true);
						// One-based position of the button among those actually shown, used to
						// pick its slot inside the pattern.
						short num2 = 0;
						while (num < bIGCustomInterfaceAddress.MethodsCount)
						{
							// Applies the same filter as GetNumberOfCommands with LikeMaster, so
							// num2 never goes beyond numberOfCommands.
							if (bIGCustomInterfaceAddress.Method(num).ReadedFromDB)
							{
								bool flag = false;
								if (bIGCustomInterfaceAddress.Method(num).Value != null)
								{
									// Skips methods whose Value contains "value" in any letter
									// case. For example, "SetValue" gets no button, while "ON" or
									// a null Value does.
									if (bIGCustomInterfaceAddress.Method(num).Value.ToString().ToLower().IndexOf("value") == -1)
									{
										flag = true;
									}
								}
								else
								{
									flag = true;
								}
								if (flag)
								{
									num2 = (short)(num2 + 1);
									SimpleButton val = new SimpleButton();
									// Buttons are 120 wide with 10-pixel gaps, centred on half the
									// panel width. One to three commands share one row at y 63,
									// and four to six use rows at y 40 and 90. With a panel 400
									// wide, three buttons land at x 10, 140 and 270.
									switch (numberOfCommands)
									{
									case 1:
										((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 60, 63);
										((Control)val).Size = new Size(120, 40);
										break;
									case 2:
										if (num2 == 1)
										{
											((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 125, 63);
											((Control)val).Size = new Size(120, 40);
										}
										else
										{
											((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 + 5, 63);
											((Control)val).Size = new Size(120, 40);
										}
										break;
									case 3:
										if (num2 == 1)
										{
											((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 190, 63);
											((Control)val).Size = new Size(120, 40);
										}
										else if (num2 == 2)
										{
											((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 60, 63);
											((Control)val).Size = new Size(120, 40);
										}
										else
										{
											((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 + 70, 63);
											((Control)val).Size = new Size(120, 40);
										}
										break;
									// With four commands the fourth sits alone, centred on the
									// second row; with five, the last two are centred as a pair;
									// with six, both rows hold three.
									case 4:
										if (num2 == 1)
										{
											((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 190, 40);
											((Control)val).Size = new Size(120, 40);
										}
										else if (num2 == 2)
										{
											((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 60, 40);
											((Control)val).Size = new Size(120, 40);
										}
										else if (num2 == 3)
										{
											((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 + 70, 40);
											((Control)val).Size = new Size(120, 40);
										}
										else
										{
											((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 60, 90);
											((Control)val).Size = new Size(120, 40);
										}
										break;
									case 5:
										if (num2 == 1)
										{
											((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 190, 40);
											((Control)val).Size = new Size(120, 40);
										}
										else if (num2 == 2)
										{
											((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 60, 40);
											((Control)val).Size = new Size(120, 40);
										}
										else if (num2 == 3)
										{
											((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 + 70, 40);
											((Control)val).Size = new Size(120, 40);
										}
										else if (num2 == 4)
										{
											((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 125, 90);
											((Control)val).Size = new Size(120, 40);
										}
										else
										{
											((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 + 5, 90);
											((Control)val).Size = new Size(120, 40);
										}
										break;
									case 6:
										if (num2 == 1)
										{
											((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 190, 40);
											((Control)val).Size = new Size(120, 40);
										}
										else if (num2 == 2)
										{
											((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 60, 40);
											((Control)val).Size = new Size(120, 40);
										}
										else if (num2 == 3)
										{
											((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 + 70, 40);
											((Control)val).Size = new Size(120, 40);
										}
										else if (num2 == 4)
										{
											((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 190, 90);
											((Control)val).Size = new Size(120, 40);
										}
										else if (num2 == 5)
										{
											((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 60, 90);
											((Control)val).Size = new Size(120, 40);
										}
										else
										{
											((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 + 70, 90);
											((Control)val).Size = new Size(120, 40);
										}
										break;
									// Past six commands the buttons run in one row from x 12,
									// stepping 130 by the method index num rather than by num2, so
									// a skipped method leaves an empty slot.
									default:
										((Control)val).Location = new Point(12 + num * 130, 63);
										((Control)val).Size = new Size(120, 40);
										break;
									}
									((BaseStyleControl)val).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
									((Control)val).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
									((Control)val).Font = global::WCS.Globals.WCSStyle.GeneralFont;
									((Control)val).Text = bIGCustomInterfaceAddress.Method(num).Name.ToString();
									((Control)val).Tag = bIGCustomInterfaceAddress.Method(num);
									((Control)val).Click += Button2_Click;
									((Control)pnGeneralDetails).Controls.Add((Control)(object)val);
								}
							}
							num++;
						}
					}
				}
				return numberOfCommands;
			}
			catch (Exception ex)
			{
				Exception ex2 = ex;
				Globals.BigLogger.Log(99, ((object)this).GetType().Name, "LoadButtonCommandsForMaster", ex2.Message);
				if (Globals.DEBUG)
				{
					MessageBox.Show(ex2.Message);
				}
				return 0;
			}
		}

		/// <summary>
		/// Reloads the master function's addresses at click time and queues one failed bus
		/// operation per address. Each carries the chosen value and the same newly generated GUID
		/// string. The handler then signals the server and closes the form.
		/// </summary>
		private void Button2_Click(object sender, EventArgs e)
		{
			List<BIGAddressDB> bIGAddressDB = default(List<BIGAddressDB>);
			try
			{
				SimpleButton val = (SimpleButton)sender;
				Globals.BigQuery.GetAddressesByIDMasterFunction(mMasterFunction.ID, out bIGAddressDB);
				// Without AskForValue the method's own Value is queued; otherwise the user types
				// the value.
				if (!((BIGMethod)((Control)val).Tag).AskForValue)
				{
					string text = Guid.NewGuid().ToString();
					int num = 0;
					while (num < bIGAddressDB.Count)
					{
						Globals.BigQuery.AddFailedBusOperation(bIGAddressDB[num].Address, bIGAddressDB[num].InstanceGUID, ((BIGMethod)((Control)val).Tag).Value, (OperationKind)0, Globals.CurrentUserLogged.Username, (FailedBusOperation_Kind)0, (FailedBusOperation_Priority)255, mMasterFunction.ID, text);
						num++;
					}
				}
				else
				{
					InputBox inputBox = new InputBox(ml.ml_string(600, "Nuovo Valore"), ml.ml_string(599, "Inserisci il nuovo valore"));
					((Form)inputBox).ShowDialog();
					// A cancelled input box queues nothing, but the refresh, dispatcher clear and
					// close below still run.
					if (inputBox.Confirmation)
					{
						string text = Guid.NewGuid().ToString();
						int num = 0;
						while (num < bIGAddressDB.Count)
						{
							Globals.BigQuery.AddFailedBusOperation(bIGAddressDB[num].Address, bIGAddressDB[num].InstanceGUID, inputBox.Value, (OperationKind)0, Globals.CurrentUserLogged.Username, (FailedBusOperation_Kind)0, (FailedBusOperation_Priority)255, mMasterFunction.ID, text);
							num++;
						}
					}
					((Form)inputBox).Close();
					((Component)(object)inputBox).Dispose();
					inputBox = null;
				}
				// Runs after either branch, even after a cancel, and sends
				// RESERVED_DB_OTHER_FAILEDOPERATION_INSERTED for the current gateway instance at
				// low priority.
				Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_OTHER_FAILEDOPERATION_INSERTED", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out long _, BIGServer3.Priority.prLow, "srvWCSService");
				// Clears every dispatcher entry, not only this form's key, before the form closes.
				Globals.DataChangeFunctionsDetailsEventsDispatcher.Clear();
				((Form)(object)this).Close();
			}
			catch (Exception ex)
			{
				Exception ex2 = ex;
				Globals.BigLogger.Log(99, ((object)this).GetType().Name, "Button2_Click", ex2.Message);
			}
		}

		/// <summary>
		/// Counts methods read from the database. With LikeMaster, methods whose Value contains
		/// "value" in any case are left out, while a null Value still counts. For methods "ON",
		/// "SetValue" and null, all read, the result is 2 with LikeMaster and 3 without it.
		/// </summary>
		private int GetNumberOfCommands(BIGServer3.Address CurrentDevice, bool LikeMaster = false)
		{
			int num = 0;
			int num2 = 0;
			while (num2 < CurrentDevice.MethodsCount)
			{
				if (CurrentDevice.Methods(num2).ReadedFromDB)
				{
					if (LikeMaster)
					{
						if (CurrentDevice.Methods(num2).Value != null)
						{
							if (CurrentDevice.Methods(num2).Value.ToString().ToLower().IndexOf("value") == -1)
							{
								num++;
							}
						}
						else
						{
							num++;
						}
					}
					else
					{
						num++;
					}
				}
				num2++;
			}
			return num;
		}

		/// <summary>
		/// Same counting rule as the overload above, applied through Method(i) of a
		/// BIGCustomInterfaceAddress instead of Methods(i) of a BIGServer3.Address.
		/// </summary>
		private int GetNumberOfCommands(BIGCustomInterfaceAddress CurrentDevice, bool LikeMaster = false)
		{
			int num = 0;
			int num2 = 0;
			while (num2 < CurrentDevice.MethodsCount)
			{
				if (CurrentDevice.Method(num2).ReadedFromDB)
				{
					if (LikeMaster)
					{
						if (CurrentDevice.Method(num2).Value != null)
						{
							if (CurrentDevice.Method(num2).Value.ToString().ToLower().IndexOf("value") == -1)
							{
								num++;
							}
						}
						else
						{
							num++;
						}
					}
					else
					{
						num++;
					}
				}
				num2++;
			}
			return num;
		}

		/// <summary>
		/// Lays out one button per command of the device address and routes clicks to Button_Click.
		/// The count comes from DeviceAddressCommand without the LikeMaster filter, so it includes
		/// every method read from the database.
		/// </summary>
		private int LoadButtonCommands(BIGCustomInterfaceAddress CurrentDevice)
		{
			try
			{
				int numberOfCommands = GetNumberOfCommands(DeviceAddressCommand);
				int num = numberOfCommands;
				// True only for counts 1 to 6: a count of 0 wraps to a large unsigned value and
				// goes to the else branch, along with counts over 6.
				if ((uint)(num - 1) <= 5u)
				{
					switch (num)
					{
					// The fixed layouts take methods 0 to count-1 by position, with the same slot
					// coordinates as LoadButtonCommandsForMaster.
					case 1:
					{
						SimpleButton val5 = new SimpleButton();
						((Control)val5).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 60, 63);
						((BaseStyleControl)val5).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val5).Size = new Size(120, 40);
						((Control)val5).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val5).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val5).Text = CurrentDevice.Method(0).Name.ToString();
						((Control)val5).Tag = CurrentDevice.Method(0);
						((Control)val5).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val5);
						break;
					}
					case 2:
					{
						SimpleButton val3 = new SimpleButton();
						((Control)val3).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 125, 63);
						((BaseStyleControl)val3).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val3).Size = new Size(120, 40);
						((Control)val3).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val3).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val3).Text = CurrentDevice.Method(0).Name.ToString();
						((Control)val3).Tag = CurrentDevice.Method(0);
						((Control)val3).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val3);
						SimpleButton val4 = new SimpleButton();
						((Control)val4).Location = new Point(((Control)pnGeneralDetails).Width / 2 + 5, 63);
						((BaseStyleControl)val4).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val4).Size = new Size(120, 40);
						((Control)val4).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val4).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val4).Text = CurrentDevice.Method(1).Name.ToString();
						((Control)val4).Tag = CurrentDevice.Method(1);
						((Control)val4).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val4);
						break;
					}
					case 3:
					{
						SimpleButton val6 = new SimpleButton();
						((Control)val6).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 190, 63);
						((BaseStyleControl)val6).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val6).Size = new Size(120, 40);
						((Control)val6).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val6).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val6).Text = CurrentDevice.Method(0).Name.ToString();
						((Control)val6).Tag = CurrentDevice.Method(0);
						((Control)val6).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val6);
						SimpleButton val7 = new SimpleButton();
						((Control)val7).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 60, 63);
						((BaseStyleControl)val7).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val7).Size = new Size(120, 40);
						((Control)val7).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val7).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val7).Text = CurrentDevice.Method(1).Name.ToString();
						((Control)val7).Tag = CurrentDevice.Method(1);
						((Control)val7).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val7);
						SimpleButton val8 = new SimpleButton();
						((Control)val8).Location = new Point(((Control)pnGeneralDetails).Width / 2 + 70, 63);
						((BaseStyleControl)val8).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val8).Size = new Size(120, 40);
						((Control)val8).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val8).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val8).Text = CurrentDevice.Method(2).Name.ToString();
						((Control)val8).Tag = CurrentDevice.Method(2);
						((Control)val8).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val8);
						break;
					}
					case 4:
					{
						SimpleButton val9 = new SimpleButton();
						((Control)val9).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 190, 40);
						((BaseStyleControl)val9).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val9).Size = new Size(120, 40);
						((Control)val9).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val9).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val9).Text = CurrentDevice.Method(0).Name.ToString();
						((Control)val9).Tag = CurrentDevice.Method(0);
						((Control)val9).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val9);
						SimpleButton val10 = new SimpleButton();
						((Control)val10).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 60, 40);
						((BaseStyleControl)val10).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val10).Size = new Size(120, 40);
						((Control)val10).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val10).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val10).Text = CurrentDevice.Method(1).Name.ToString();
						((Control)val10).Tag = CurrentDevice.Method(1);
						((Control)val10).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val10);
						SimpleButton val11 = new SimpleButton();
						((Control)val11).Location = new Point(((Control)pnGeneralDetails).Width / 2 + 70, 40);
						((BaseStyleControl)val11).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val11).Size = new Size(120, 40);
						((Control)val11).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val11).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val11).Text = CurrentDevice.Method(2).Name.ToString();
						((Control)val11).Tag = CurrentDevice.Method(2);
						((Control)val11).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val11);
						SimpleButton val12 = new SimpleButton();
						((Control)val12).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 60, 90);
						((BaseStyleControl)val12).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val12).Size = new Size(120, 40);
						((Control)val12).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val12).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val12).Text = CurrentDevice.Method(3).Name.ToString();
						((Control)val12).Tag = CurrentDevice.Method(3);
						((Control)val12).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val12);
						break;
					}
					case 5:
					{
						SimpleButton val13 = new SimpleButton();
						((Control)val13).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 190, 40);
						((BaseStyleControl)val13).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val13).Size = new Size(120, 40);
						((Control)val13).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val13).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val13).Text = CurrentDevice.Method(0).Name.ToString();
						((Control)val13).Tag = CurrentDevice.Method(0);
						((Control)val13).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val13);
						SimpleButton val14 = new SimpleButton();
						((Control)val14).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 60, 40);
						((BaseStyleControl)val14).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val14).Size = new Size(120, 40);
						((Control)val14).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val14).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val14).Text = CurrentDevice.Method(1).Name.ToString();
						((Control)val14).Tag = CurrentDevice.Method(1);
						((Control)val14).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val14);
						SimpleButton val15 = new SimpleButton();
						((Control)val15).Location = new Point(((Control)pnGeneralDetails).Width / 2 + 70, 40);
						((BaseStyleControl)val15).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val15).Size = new Size(120, 40);
						((Control)val15).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val15).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val15).Text = CurrentDevice.Method(2).Name.ToString();
						((Control)val15).Tag = CurrentDevice.Method(2);
						((Control)val15).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val15);
						SimpleButton val16 = new SimpleButton();
						((Control)val16).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 125, 90);
						((BaseStyleControl)val16).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val16).Size = new Size(120, 40);
						((Control)val16).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val16).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val16).Text = CurrentDevice.Method(3).Name.ToString();
						((Control)val16).Tag = CurrentDevice.Method(3);
						((Control)val16).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val16);
						SimpleButton val17 = new SimpleButton();
						((Control)val17).Location = new Point(((Control)pnGeneralDetails).Width / 2 + 5, 90);
						((BaseStyleControl)val17).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val17).Size = new Size(120, 40);
						((Control)val17).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val17).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val17).Text = CurrentDevice.Method(4).Name.ToString();
						((Control)val17).Tag = CurrentDevice.Method(4);
						((Control)val17).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val17);
						break;
					}
					case 6:
					{
						SimpleButton val = new SimpleButton();
						((Control)val).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 190, 40);
						((BaseStyleControl)val).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val).Size = new Size(120, 40);
						((Control)val).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val).Text = CurrentDevice.Method(0).Name.ToString();
						((Control)val).Tag = CurrentDevice.Method(0);
						((Control)val).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val);
						SimpleButton val2 = new SimpleButton();
						((Control)val2).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 60, 40);
						((BaseStyleControl)val2).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val2).Size = new Size(120, 40);
						((Control)val2).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val2).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val2).Text = CurrentDevice.Method(1).Name.ToString();
						((Control)val2).Tag = CurrentDevice.Method(1);
						((Control)val2).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val2);
						SimpleButton val18 = new SimpleButton();
						((Control)val18).Location = new Point(((Control)pnGeneralDetails).Width / 2 + 70, 40);
						((BaseStyleControl)val18).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val18).Size = new Size(120, 40);
						((Control)val18).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val18).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val18).Text = CurrentDevice.Method(2).Name.ToString();
						((Control)val18).Tag = CurrentDevice.Method(2);
						((Control)val18).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val18);
						SimpleButton val19 = new SimpleButton();
						((Control)val19).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 190, 90);
						((BaseStyleControl)val19).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val19).Size = new Size(120, 40);
						((Control)val19).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val19).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val19).Text = CurrentDevice.Method(3).Name.ToString();
						((Control)val19).Tag = CurrentDevice.Method(3);
						((Control)val19).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val19);
						SimpleButton val20 = new SimpleButton();
						((Control)val20).Location = new Point(((Control)pnGeneralDetails).Width / 2 - 60, 90);
						((BaseStyleControl)val20).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val20).Size = new Size(120, 40);
						((Control)val20).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val20).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val20).Text = CurrentDevice.Method(4).Name.ToString();
						((Control)val20).Tag = CurrentDevice.Method(4);
						((Control)val20).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val20);
						SimpleButton val21 = new SimpleButton();
						((Control)val21).Location = new Point(((Control)pnGeneralDetails).Width / 2 + 70, 90);
						((BaseStyleControl)val21).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
						((Control)val21).Size = new Size(120, 40);
						((Control)val21).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
						((Control)val21).Font = global::WCS.Globals.WCSStyle.GeneralFont;
						((Control)val21).Text = CurrentDevice.Method(5).Name.ToString();
						((Control)val21).Tag = CurrentDevice.Method(5);
						((Control)val21).Click += Button_Click;
						((Control)pnGeneralDetails).Controls.Add((Control)(object)val21);
						break;
					}
					}
				}
				else
				{
					// Every method whose Value does not start with "#" gets a button at x 12 +
					// i*130. This also runs for a count of 0, but the returned 0 still makes the
					// Load handler dispose the form. A null Value throws here and the catch
					// returns 0.
					int num2 = CurrentDevice.MethodsCount - 1;
					for (int i = 0; i <= num2; i++)
					{
						if (!CurrentDevice.Method(i).Value.StartsWith("#"))
						{
							SimpleButton val22 = new SimpleButton();
							((Control)val22).Location = new Point(12 + i * 130, 63);
							((BaseStyleControl)val22).Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
							((Control)val22).Size = new Size(120, 40);
							((Control)val22).ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
							((Control)val22).Font = global::WCS.Globals.WCSStyle.GeneralFont;
							((Control)val22).Text = CurrentDevice.Method(i).Name.ToString();
							((Control)val22).Tag = CurrentDevice.Method(i);
							((Control)val22).Click += Button_Click;
							((Control)pnGeneralDetails).Controls.Add((Control)(object)val22);
						}
					}
				}
				return numberOfCommands;
			}
			catch (Exception ex)
			{
				Exception ex2 = ex;
				Globals.BigLogger.Log(99, ((object)this).GetType().Name, "LoadButtonCommands", ex2.Message);
				if (Globals.DEBUG)
				{
					MessageBox.Show(ex2.Message);
				}
				return 0;
			}
		}

		/// <summary>
		/// Acts on the single device using the BIGMethod stored in the button's Tag; all calls run
		/// at low priority.
		/// </summary>
		private void Button_Click(object sender, EventArgs e)
		{
			try
			{
				SimpleButton val = (SimpleButton)sender;
				BIGMethod bIGMethod = (BIGMethod)((Control)val).Tag;
				if (!bIGMethod.AskForValue)
				{
					// Kind 0 methods trigger a read of the state address from the device instead
					// of a write.
					if (bIGMethod.Kind == (MethodKind)0)
					{
						Globals.BIGSrv3.Read(mInstanceGuid, mAddressState, 0, BIGServer3.ReadFrom.rfDevice, out long _, BIGServer3.Priority.prLow);
					}
					else
					{
						// Other kinds write the method's Value to the command address and pass the
						// state address along with a true flag.
						Globals.BIGSrv3.Write(mInstanceGuid, mAddressCommand, bIGMethod.Value, 0, out long _, mInstanceGuid, mAddressState, "", true, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
					}
				}
				else
				{
					InputBox inputBox = new InputBox(ml.ml_string(600, "Nuovo Valore"), ml.ml_string(599, "Inserisci il nuovo valore"));
					((Form)inputBox).ShowDialog();
					if (inputBox.Confirmation)
					{
						// The typed value is placed on the method object for the write.
						bIGMethod.Value = inputBox.Value;
						// Only the boolean argument differs: false when the command address format
						// is TIME or DATE, true for every other format.
						if (DeviceAddressCommand.HiLevelDataFormat.ToString() == "TIME" || DeviceAddressCommand.HiLevelDataFormat.ToString() == "DATE")
						{
							Globals.BIGSrv3.Write(mInstanceGuid, mAddressCommand, bIGMethod.Value, 0, out long _, mInstanceGuid, mAddressState, "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
						}
						else
						{
							Globals.BIGSrv3.Write(mInstanceGuid, mAddressCommand, bIGMethod.Value, 0, out long _, mInstanceGuid, mAddressState, "", true, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
						}
						// Clears the typed value from the method object kept in the button's Tag
						// once the write has been issued.
						bIGMethod.Value = "";
					}
					((Form)inputBox).Close();
					((Component)(object)inputBox).Dispose();
					inputBox = null;
				}
			}
			catch (Exception ex)
			{
				Exception ex2 = ex;
				Globals.BigLogger.Log(99, ((object)this).GetType().Name, "Button_Click", ex2.Message);
				if (Globals.DEBUG)
				{
					MessageBox.Show(ex2.Message);
				}
			}
		}

		/// <summary>
		/// Public, so the dispatcher can call it through dRefreshState when the state address
		/// changes, in addition to the constructor call.
		/// </summary>
		public void RefreshState()
		{
			try
			{
				lock (functionDetailsLock)
				{
					if (DeviceAddressState == null)
					{
						return;
					}
					// With a non-empty LastState, a single-state address shows LastState only when
					// LastValue is non-empty. Device kinds 43 and 44 show LastValue, and other
					// addresses show LastState. With an empty LastState a non-empty LastValue is
					// shown; otherwise the label keeps its previous text.
					if (!(DeviceAddressState.LastState == ""))
					{
						if (DeviceAddressState.StatesCount == 1)
						{
							if (DeviceAddressState.LastValue != "")
							{
								((Control)lblCurrentState).Text = DeviceAddressState.LastState;
							}
						}
						else if (DeviceAddressState.IDDeviceKind == 43 || DeviceAddressState.IDDeviceKind == 44)
						{
							if (BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "ThermostatUnit", "VALUE", 0, true) == 1)
							{
								((Control)lblCurrentState).Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(DeviceAddressState.LastValue)).ToString();
							}
							else
							{
								((Control)lblCurrentState).Text = DeviceAddressState.LastValue;
							}
						}
						else
						{
							((Control)lblCurrentState).Text = DeviceAddressState.LastState;
						}
					}
					else if (DeviceAddressState.LastValue != "")
					{
						((Control)lblCurrentState).Text = DeviceAddressState.LastValue;
					}
				}
			}
			catch (Exception ex)
			{
				Exception ex2 = ex;
				Globals.BigLogger.Log(99, ((object)this).GetType().Name, "RefreshState", ex2.Message);
				if (Globals.DEBUG)
				{
					MessageBox.Show(ex2.Message);
				}
			}
		}

		/// <summary>
		/// Clears all dispatcher entries, not only this form's key, and then closes; it is also the
		/// form's CancelButton.
		/// </summary>
		private void btnEsci_Click(object sender, EventArgs e)
		{
			Globals.DataChangeFunctionsDetailsEventsDispatcher.Clear();
			((Form)(object)this).Close();
		}

		/// <summary>
		/// Builds the buttons once the form loads, after either constructor has run.
		/// </summary>
		private void FuctionsDetails_Load(object sender, EventArgs e)
		{
			try
			{
				int num = 0;
				// Case 1 builds from the command address; any other value, including 0 after a
				// failed first constructor, takes the master path.
				num = ((Case != 1) ? LoadButtonCommandsForMaster() : LoadButtonCommands(DeviceAddressCommand));
				// A zero count disposes the form straight away.
				if (num == 0)
				{
					((Component)(object)this).Dispose();
				}
			}
			catch (Exception ex)
			{
				Exception ex2 = ex;
				Globals.BigLogger.Log(99, ((object)this).GetType().Name, "FuctionsDetails_Load", ex2.Message);
				if (Globals.DEBUG)
				{
					MessageBox.Show(ex2.Message);
				}
			}
		}

		/// <summary>
		/// Empty virtual hook run on every language change; derived forms can override it to
		/// retranslate their controls.
		/// </summary>
		protected virtual void ml_UpdateControls()
		{
		}

		/// <summary>
		/// Public so it can be attached to Disposed; it removes the static language handler added
		/// by the single-device constructor.
		/// </summary>
		public void FuctionsDetails_Disposed(object sender, EventArgs e)
		{
			MLRuntime.MLRuntime.LanguageChanged -= ml_UpdateControls;
		}

		/// <summary>
		/// Disposes the designer component container when disposing is true, and always calls the
		/// base Dispose in the finally block.
		/// </summary>
		[DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// Builds the ribbon, the status bar and the client panel, which holds pnGeneralDetails
		/// (with both state labels) and panelControl1 (with btnEsci), taking layout values from
		/// resources. It also wires the Load handler that creates the command buttons.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(FuctionsDetails));
			ribbon = new RibbonControl();
			ribbonStatusBar = new RibbonStatusBar();
			clientPanel = new PanelControl();
			pnGeneralDetails = new XtraScrollableControl();
			lblCurrentStateWrite = new LabelControl();
			lblCurrentState = new LabelControl();
			panelControl1 = new PanelControl();
			btnEsci = new SimpleButton();
			((ISupportInitialize)ribbon).BeginInit();
			((ISupportInitialize)clientPanel).BeginInit();
			((Control)clientPanel).SuspendLayout();
			((Control)pnGeneralDetails).SuspendLayout();
			((ISupportInitialize)panelControl1).BeginInit();
			((Control)panelControl1).SuspendLayout();
			((Control)this).SuspendLayout();
			componentResourceManager.ApplyResources(ribbon, "ribbon");
			((BarItem)ribbon.ExpandCollapseItem).Id = 0;
			ribbon.Items.AddRange(new BarItem[1] { ribbon.ExpandCollapseItem });
			ribbon.MaxItemId = 1;
			((Control)ribbon).Name = "ribbon";
			ribbon.RibbonStyle = RibbonControlStyle.Office2007;
			ribbon.ShowCategoryInCaption = false;
			ribbon.ShowPageHeadersMode = ShowPageHeadersMode.Show;
			ribbon.ShowToolbarCustomizeItem = false;
			ribbon.StatusBar = ribbonStatusBar;
			ribbon.Toolbar.ShowCustomizeItem = false;
			ribbon.ToolbarLocation = RibbonQuickAccessToolbarLocation.Hidden;
			componentResourceManager.ApplyResources(ribbonStatusBar, "ribbonStatusBar");
			((Control)ribbonStatusBar).Name = "ribbonStatusBar";
			ribbonStatusBar.Ribbon = ribbon;
			clientPanel.BorderStyle = BorderStyles.NoBorder;
			((Control)clientPanel).Controls.Add((Control)(object)pnGeneralDetails);
			((Control)clientPanel).Controls.Add((Control)(object)panelControl1);
			componentResourceManager.ApplyResources(clientPanel, "clientPanel");
			((Control)clientPanel).Name = "clientPanel";
			((Control)pnGeneralDetails).Controls.Add((Control)(object)lblCurrentStateWrite);
			((Control)pnGeneralDetails).Controls.Add((Control)(object)lblCurrentState);
			componentResourceManager.ApplyResources(pnGeneralDetails, "pnGeneralDetails");
			((Control)pnGeneralDetails).Name = "pnGeneralDetails";
			((AppearanceObject)lblCurrentStateWrite.Appearance).Font = (Font)componentResourceManager.GetObject("lblCurrentStateWrite.Appearance.Font");
			((AppearanceObject)lblCurrentStateWrite.Appearance).ForeColor = (Color)componentResourceManager.GetObject("lblCurrentStateWrite.Appearance.ForeColor");
			((AppearanceOptions)lblCurrentStateWrite.Appearance.Options).UseFont = true;
			((AppearanceOptions)lblCurrentStateWrite.Appearance.Options).UseForeColor = true;
			componentResourceManager.ApplyResources(lblCurrentStateWrite, "lblCurrentStateWrite");
			((Control)lblCurrentStateWrite).Name = "lblCurrentStateWrite";
			((AppearanceObject)lblCurrentState.Appearance).Font = (Font)componentResourceManager.GetObject("lblCurrentState.Appearance.Font");
			((AppearanceObject)lblCurrentState.Appearance).ForeColor = (Color)componentResourceManager.GetObject("lblCurrentState.Appearance.ForeColor");
			((AppearanceOptions)lblCurrentState.Appearance.Options).UseFont = true;
			((AppearanceOptions)lblCurrentState.Appearance.Options).UseForeColor = true;
			componentResourceManager.ApplyResources(lblCurrentState, "lblCurrentState");
			((Control)lblCurrentState).Name = "lblCurrentState";
			((Control)panelControl1).Controls.Add((Control)(object)btnEsci);
			componentResourceManager.ApplyResources(panelControl1, "panelControl1");
			((Control)panelControl1).Name = "panelControl1";
			((BaseStyleControl)btnEsci).Appearance.Font = (Font)componentResourceManager.GetObject("btnEsci.Appearance.Font");
			((BaseStyleControl)btnEsci).Appearance.ForeColor = (Color)componentResourceManager.GetObject("btnEsci.Appearance.ForeColor");
			((BaseStyleControl)btnEsci).Appearance.Options.UseFont = true;
			((BaseStyleControl)btnEsci).Appearance.Options.UseForeColor = true;
			((BaseButton)btnEsci).DialogResult = DialogResult.Cancel;
			componentResourceManager.ApplyResources(btnEsci, "btnEsci");
			((ImageOptions)btnEsci.ImageOptions).Image = (Image)componentResourceManager.GetObject("btnEsci.ImageOptions.Image");
			((Control)btnEsci).Name = "btnEsci";
			((Control)btnEsci).Click += btnEsci_Click;
			((RibbonForm)this).AllowFormGlass = DefaultBoolean.False;
			componentResourceManager.ApplyResources(this, "$this");
			((ContainerControl)(object)this).AutoScaleMode = AutoScaleMode.Font;
			((Form)(object)this).CancelButton = (IButtonControl)(object)btnEsci;
			((Form)(object)this).ControlBox = false;
			((Control)this).Controls.Add((Control)(object)clientPanel);
			((Control)this).Controls.Add((Control)(object)ribbonStatusBar);
			((Control)this).Controls.Add((Control)(object)ribbon);
			((Form)(object)this).FormBorderStyle = FormBorderStyle.FixedDialog;
			((Form)(object)this).MaximizeBox = false;
			((Form)(object)this).MinimizeBox = false;
			((Control)this).Name = "FuctionsDetails";
			((RibbonForm)this).Ribbon = ribbon;
			((RibbonForm)this).StatusBar = ribbonStatusBar;
			((Form)(object)this).Load += FuctionsDetails_Load;
			((ISupportInitialize)ribbon).EndInit();
			((ISupportInitialize)clientPanel).EndInit();
			((Control)clientPanel).ResumeLayout(false);
			((Control)pnGeneralDetails).ResumeLayout(false);
			((Control)pnGeneralDetails).PerformLayout();
			((ISupportInitialize)panelControl1).EndInit();
			((Control)panelControl1).ResumeLayout(false);
			((Control)this).ResumeLayout(false);
			((Control)this).PerformLayout();
		}
	}
}
