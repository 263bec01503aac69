/*
 * Handles the configuration form's events for the device, environment and area trees. Focusing a
 * device node fills or clears the device detail panel. Edits in the combos and text boxes write
 * changes back into the database objects stored in node tags. Ribbon buttons create, rename or
 * delete environments, suites and areas through ConfigurationUtilities, passing the form's
 * node-lookup tables by ref so they stay in step with the trees. The shared
 * _anotherFunctionIsRunning flag makes the edit handlers ignore changes while the form fills its
 * own controls, and most data-changing handlers set IsDataUpdated.
 */
using System;

namespace Melveto.WCS.Package
{
	public partial class Configuration : DevExpress.XtraBars.Ribbon.RibbonForm
	{
		///////////////////////////////////////////////////////////////////////////
		//																		 //
		//						 EVENTI CONTROLLI									//
		//																		 //
		///////////////////////////////////////////////////////////////////////////
		#region EVENTI CONTROLLI

		private void trlDispositivi_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
		{
			// All detail groups are collapsed first, and only the device group is reopened, when
			// the focused node's tag is a BIGDeviceDB. Every other case (no focused node, an
			// untagged node, or a node tagged with another type) resets the device layout and
			// clears and disables the device fields.
			try
			{
				// The flag is raised before any control is touched, so the TextChanged and
				// EditValueChanged handlers fired by the assignments below return without writing
				// anything back.
				this._anotherFunctionIsRunning = true;
				this.nvgDetails.Enabled = true;

				this.nvgAreaDetail.Expanded = false;
				this.nvgEnvironmentDetail.Expanded = false;
				this.nvgDeviceDetail.Expanded = false;
				this.nvgAddressObjectDetail.Expanded = false;
				this.nvgMasterZone.Expanded = false;
				this.nvgMasterFunction.Expanded = false;

				this.txtAreaName.Enabled = false;

				if (this.trlDispositivi.FocusedNode != null)
				{
					if (this.trlDispositivi.FocusedNode.Tag != default(object))
					{
						// The type check is exact, so a tag whose runtime type is derived from
						// BIGDeviceDB takes the else branch and is treated as a non-device.
						if (this.trlDispositivi.FocusedNode.Tag.GetType() == typeof(BIG.Database.Classes.BIGDeviceDB))
						{
							this.nvgDeviceDetail.Expanded = true;
							this.txtDeviceName.Text = Convert.ToString(this.trlDispositivi.FocusedNode.GetValue(ConstantsTranslatable.ColonnaTreeDispositivi));

							BIG.Database.Classes.BIGDeviceDB _CurrentDevice = (BIG.Database.Classes.BIGDeviceDB)this.trlDispositivi.FocusedNode.Tag;
							this.SetDeviceDetailsLayout(_CurrentDevice);
							// The flag is raised again after SetDeviceDetailsLayout, so it stays
							// set for the rest of the method whatever that call leaves it as.
							this._anotherFunctionIsRunning = true;

						}
						else
						{
							this.SetDeviceDetailsLayout(null);
							this._anotherFunctionIsRunning = true;
							this.cmbDeviceAccessCode.Enabled = false;
							this.cmbDeviceGuestData.Enabled = false;
							this.txtDeviceName.Text = string.Empty;
							this.txtDeviceDescriptionA.Enabled = false;
							this.txtDeviceDescriptionA.Text = string.Empty;
							this.txtDeviceDescriptionB.Enabled = false;
							this.txtDeviceDescriptionB.Text = string.Empty;
						}
					}
					else
					{
						this.SetDeviceDetailsLayout(null);
						this._anotherFunctionIsRunning = true;
						this.cmbDeviceAccessCode.Enabled = false;
						this.cmbDeviceGuestData.Enabled = false;
						this.txtDeviceName.Text = string.Empty;
						this.txtDeviceDescriptionA.Enabled = false;
						this.txtDeviceDescriptionA.Text = string.Empty;
						this.txtDeviceDescriptionB.Enabled = false;
						this.txtDeviceDescriptionB.Text = string.Empty;
					}
				}

				else
				{
					this.SetDeviceDetailsLayout(null);
					this._anotherFunctionIsRunning = true;
					this.cmbDeviceAccessCode.Enabled = false;
					this.cmbDeviceGuestData.Enabled = false;
					this.txtDeviceName.Text = string.Empty;
					this.txtDeviceDescriptionA.Enabled = false;
					this.txtDeviceDescriptionA.Text = string.Empty;
					this.txtDeviceDescriptionB.Enabled = false;
					this.txtDeviceDescriptionB.Text = string.Empty;
				}
				// The flag is lowered only at the end of the try block. If an exception is thrown
				// earlier, the catch logs it and the flag stays true, so the edit handlers keep
				// ignoring input.
				this._anotherFunctionIsRunning = false;

			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}

		/// <summary>
		/// Fills cmbDeviceAccessCode with one "ADDRESS NAME" entry per address linked to the device
		/// whose device kind matches KNOWN_DEVICES.PROPERTY_ACCESS_CODE and has FROMDATABANK=1. The
		/// format matters: cboAccessCode_TextChanged keeps only the text before the first space, so
		/// "1.1.5 Lock" is saved as "1.1.5".
		/// </summary>
		private void LoadcboAccessCode(BIG.Database.Classes.BIGDeviceDB CurrentDevice)
		{
			System.Data.SqlClient.SqlConnection cnn = new System.Data.SqlClient.SqlConnection();
			System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
			System.Data.SqlClient.SqlDataReader r = null;
			try
			{
				// The items are cleared before querying, so reloading for another device never
				// mixes in the previous device's addresses, even when the query then fails.
				this.cmbDeviceAccessCode.Properties.Items.Clear();
				cmd.Connection = cnn;
				cnn.ConnectionString = Globals.BigQuery.ConnectionString;
				cnn.Open();

				// The device ID is concatenated into the SQL text. This query differs from the one
				// in LoadcboGuestData only in joining on PROPERTY_ACCESS_CODE.
				cmd.CommandText = "SELECT *" +
						"FROM ADDRESSES," +
						"DEVICES," +
						"ADDRESSES_DEVICES," +
						"KNOWN_DEVICES," +
						"MELVETO_DEVICE_DEVICE_KIND," +
						"DEVICE_KINDS" +
						" WHERE DEVICES.ID=" + CurrentDevice.ID.ToString() +
						" AND DEVICES.ID_MELVETO_DEVICE=KNOWN_DEVICES.ID" +
						" AND KNOWN_DEVICES.ID=MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE" +
						" AND KNOWN_DEVICES.PROPERTY_ACCESS_CODE=MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION" +
						" AND MELVETO_DEVICE_DEVICE_KIND.ID_DEVICE_KIND=DEVICE_KINDS.ID" +
						" AND MELVETO_DEVICE_DEVICE_KIND.FROMDATABANK=1" +
						" AND DEVICE_KINDS.ID=ADDRESSES.ID_DEVICE_KIND" +
						" AND DEVICES.ID=ADDRESSES_DEVICES.ID_DEVICE" +
						" AND ADDRESSES_DEVICES.ID_ADDRESS=ADDRESSES.ID";
				r = cmd.ExecuteReader();
				while (r.Read())
				{
					this.cmbDeviceAccessCode.Properties.Items.Add(r["ADDRESS"].ToString() + " " + r["NAME"].ToString());
				}
				// On success the reader and connection are closed here. The finally block closes
				// them only if they are still open, which covers a failure mid-read; in that case
				// the combo keeps the items added before the failure.
				r.Close();
				cnn.Close();
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);

			}
			finally
			{
				if (r != null && !r.IsClosed)
				{
					r.Close();
				}
				if (cnn != null && cnn.State != System.Data.ConnectionState.Closed)
				{
					cnn.Close();
				}
			}

		}

		/// <summary>
		/// Has the same shape as LoadcboAccessCode, but selects the addresses whose device kind
		/// matches KNOWN_DEVICES.PROPERTY_GUEST_DATA. Each entry is "ADDRESS NAME", which
		/// cboGuestData_TextChanged splits at the first space.
		/// </summary>
		private void LoadcboGuestData(BIG.Database.Classes.BIGDeviceDB CurrentDevice)
		{
			System.Data.SqlClient.SqlConnection cnn = new System.Data.SqlClient.SqlConnection();
			System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
			System.Data.SqlClient.SqlDataReader r = null;
			try
			{

				this.cmbDeviceGuestData.Properties.Items.Clear();

				cmd.Connection = cnn;
				cnn.ConnectionString = Globals.BigQuery.ConnectionString;
				cmd.Connection = cnn;
				cnn.Open();
				cmd.CommandText = "SELECT *" +
						"FROM ADDRESSES," +
						"DEVICES," +
						"ADDRESSES_DEVICES," +
						"KNOWN_DEVICES," +
						"MELVETO_DEVICE_DEVICE_KIND," +
						"DEVICE_KINDS" +
						" WHERE DEVICES.ID=" + CurrentDevice.ID.ToString() +
						" AND DEVICES.ID_MELVETO_DEVICE=KNOWN_DEVICES.ID" +
						" AND KNOWN_DEVICES.ID=MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE" +
						" AND KNOWN_DEVICES.PROPERTY_GUEST_DATA=MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION" +
						" AND MELVETO_DEVICE_DEVICE_KIND.ID_DEVICE_KIND=DEVICE_KINDS.ID" +
						" AND MELVETO_DEVICE_DEVICE_KIND.FROMDATABANK=1" +
						" AND DEVICE_KINDS.ID=ADDRESSES.ID_DEVICE_KIND" +
						" AND DEVICES.ID=ADDRESSES_DEVICES.ID_DEVICE" +
						" AND ADDRESSES_DEVICES.ID_ADDRESS=ADDRESSES.ID";
				r = cmd.ExecuteReader();
				while (r.Read())
				{
					this.cmbDeviceGuestData.Properties.Items.Add(r["ADDRESS"].ToString() + " " + r["NAME"].ToString());
				}
				r.Close();
				cnn.Close();

			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);

			}
			finally
			{
				if (r != null && !r.IsClosed)
				{
					r.Close();
				}
				if (cnn != null && cnn.State != System.Data.ConnectionState.Closed)
				{
					cnn.Close();
				}
			}
		}


		/// <summary>
		/// Applies the kind chosen in cmbEnvironmentKind, together with the current number and
		/// description, to the first selected environment. It then picks a state image by type: 2
		/// for Room or Unknown, 18 for MeetingRoom, 19 for Suite. It sets that image on the
		/// environment node and on every area-tree node registered for the same environment ID.
		/// </summary>
		private void cboTypeEnvironment_TextChanged(object sender, EventArgs e)
		{
			// ******************************** //
			// MODIFICA TIPO DI AMBIENTE		//
			// ******************************** //


			try
			{
				if (!this._anotherFunctionIsRunning)
				{

					BIG.Database.Classes.BIGEnvironmentDB _Room = (BIG.Database.Classes.BIGEnvironmentDB)this.trlAmbienti.Selection[0].Tag;
					ConfigurationUtilities.ReviewEnvironment(
					 _Room, GetTypeEnvironmentByCmbEnvironmentKindIndex(cmbEnvironmentKind.SelectedIndex), this.txtEnvironmentNumber.Text, this.txtEnvironmentDescription.Text
					 , ref this._nodeByIDEnvironment);
					this.IsDataUpdated = true;

					// Starts at 2, so any type not matched by the branches below keeps the same
					// image as a room.
					int index = 2;

					if (_Room.TypeEnvironment == BIG.Static.Enum.EnvironmentType.Room || _Room.TypeEnvironment == BIG.Static.Enum.EnvironmentType.Unknown)
					{
						index = 2;
					}
					else if (_Room.TypeEnvironment == BIG.Static.Enum.EnvironmentType.MeetingRoom)
					{
						index = 18;
					}
					else if (_Room.TypeEnvironment == BIG.Static.Enum.EnvironmentType.Suite)
					{
						index = 19;
					}
					this.trlAmbienti.Selection[0].StateImageIndex = index;

					// Environments with no entry in _areaNodeByIDEnvironment are skipped.
					// Otherwise the entry holds a list of area-tree nodes that mirror this
					// environment.
					if (this._areaNodeByIDEnvironment[_Room.ID] != null)
					{
						System.Collections.ArrayList _NodesArray = (System.Collections.ArrayList)this._areaNodeByIDEnvironment[_Room.ID];
						for (int j = 0; j < _NodesArray.Count; j++)
						{
							((DevExpress.XtraTreeList.Nodes.TreeListNode)_NodesArray[j]).StateImageIndex = index;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}

		/// <summary>
		/// When the device's IDMelvetoDevice equals the special lock ID in Globals, the item text
		/// is mapped by exact match to a CISALockType, and any other text becomes NotSet. For other
		/// devices, AccessCode becomes the text before the first space. Text with no space makes
		/// IndexOf return -1, so Substring throws, the catch logs the error and nothing is saved.
		/// Unlike the environment edits, the change is saved at once with SaveChanges under the
		/// logged-in username.
		/// </summary>
		private void cboAccessCode_TextChanged(object sender, EventArgs e)
		{
			// ******************************** //
			// MODIFICA ACCESS CODE				//
			// ******************************** //

			try
			{
				if (!this._anotherFunctionIsRunning)
				{


					// An item whose text is empty is ignored, leaving the device unchanged.
					if (!(this.cmbDeviceAccessCode.SelectedItem.ToString() == ""))
					{
						if (((BIG.Database.Classes.BIGDeviceDB)this.trlDispositivi.FocusedNode.Tag).IDMelvetoDevice == Globals.IDCISALock)
						{
							if (this.cmbDeviceAccessCode.SelectedItem.ToString() == "Normal")
							{
								((BIG.Database.Classes.BIGDeviceDB)this.trlDispositivi.FocusedNode.Tag).CISAType = BIG.Static.Enum.CISALockType.Normal;
							}
							else if (this.cmbDeviceAccessCode.SelectedItem.ToString() == "Common")
							{
								((BIG.Database.Classes.BIGDeviceDB)this.trlDispositivi.FocusedNode.Tag).CISAType = BIG.Static.Enum.CISALockType.Common;
							}
							else if (this.cmbDeviceAccessCode.SelectedItem.ToString() == "Utility")
							{
								((BIG.Database.Classes.BIGDeviceDB)this.trlDispositivi.FocusedNode.Tag).CISAType = BIG.Static.Enum.CISALockType.Utility;
							}
							else
								((BIG.Database.Classes.BIGDeviceDB)this.trlDispositivi.FocusedNode.Tag).CISAType = BIG.Static.Enum.CISALockType.NotSet;
						}
						else ((BIG.Database.Classes.BIGDeviceDB)this.trlDispositivi.FocusedNode.Tag).AccessCode = this.cmbDeviceAccessCode.SelectedItem.ToString().Substring(0, this.cmbDeviceAccessCode.SelectedItem.ToString().IndexOf(" "));
						((BIG.Database.Classes.BIGDeviceDB)this.trlDispositivi.FocusedNode.Tag).SaveChanges(Globals.CurrentUserLogged.Username);
						this.IsDataUpdated = true;
						// Marks the access addresses as changed, in addition to the general
						// IsDataUpdated flag.
						this._accessAddressesUpdated = true;
					}
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);

			}

		}

		/// <summary>
		/// Stores the text before the first space of the chosen guest-data item, for example
		/// "1.1.6" from "1.1.6 Guest", and saves the device immediately. An item with no space
		/// throws inside Substring, and the error is only logged.
		/// </summary>
		private void cboGuestData_TextChanged(object sender, EventArgs e)
		{
			// ******************************** //
			// MODIFICA GUESTDATA				//
			// ******************************** //


			try
			{
				if (!this._anotherFunctionIsRunning)
				{


					if (!(this.cmbDeviceGuestData.SelectedItem.ToString() == ""))
					{
						((BIG.Database.Classes.BIGDeviceDB)this.trlDispositivi.FocusedNode.Tag).GuestData = this.cmbDeviceGuestData.SelectedItem.ToString().Substring(0, this.cmbDeviceGuestData.SelectedItem.ToString().IndexOf(" "));
						((BIG.Database.Classes.BIGDeviceDB)this.trlDispositivi.FocusedNode.Tag).SaveChanges(Globals.CurrentUserLogged.Username);
						this.IsDataUpdated = true;
						this._accessAddressesUpdated = true;
					}
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);

			}



		}

		/// <summary>
		/// A deletion involving more than one node goes ahead only if every selected node has a tag
		/// and all tags share the same runtime type name. For example, selecting an environment
		/// together with a device shows message 664 and deletes nothing. A single selection skips
		/// the check. A successful delete updates all the node-lookup tables by ref and raises the
		/// address, import and data-updated flags.
		/// </summary>
		private void btnDeleteEnvironment_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			//Eventi al Click del tasto: CANCELLA AMBIENTI
			try
			{
				string _TypeName = string.Empty;
				int i = 0;
				bool _CheckValue = true;
				if (this.trlAmbienti.Selection.Count > 1)
				{
					if (this.trlAmbienti.Selection[0].Tag != default(object))
					{
						_TypeName = this.trlAmbienti.Selection[0].Tag.GetType().Name;
					}
					else
					{
						_CheckValue = false;
					}
					// The loop starts at 1 because node 0 provides the reference type name. It
					// stops at the first mismatch or missing tag, since _CheckValue is part of the
					// loop condition.
					for (i = 1; i < this.trlAmbienti.Selection.Count & _CheckValue; i++)
					{
						if (this.trlAmbienti.Selection[i].Tag != default(object))
						{
							if (_TypeName != this.trlAmbienti.Selection[i].Tag.GetType().Name)
							{
								_CheckValue = false;
							}
						}
						else
						{
							_CheckValue = false;
						}
					}
				}
				if (_CheckValue)
				{
					ConfigurationUtilities.DeleteNodeTreeEnvironments(this.trlAmbienti, ref this._areaNodeByIDEnvironment, ref _nodeByIDArea, this.trlAree, ref this._areaNodeByIDMasterFunction, ref this._envNodeByIDDevice
													, ref this._deviceNodeByIDDevice, ref this._envNodeByIDAddress);
					this._accessAddressesUpdated = true;
					this._newEtsImport = true;
					this.IsDataUpdated = true;
				}
				else
				{
					System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(664, "Sono stati selezionati elementi di tipo differente...correggere la selezione"));
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);

			}
		}

		/// <summary>
		/// After NewCustomEnvironment runs, the focused node is made the only selection, the detail
		/// panel is refreshed by calling the focus handler directly, and the node is registered
		/// under its environment ID. The code relies on the focused node then being tagged with a
		/// BIGEnvironmentDB. A duplicate ID makes Add throw, and the catch logs it before
		/// IsDataUpdated is set.
		/// </summary>
		private void btnNewCustomEnvironment_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			//Eventi al Click del tasto: NUOVO AMBIENTE PERSONALIZZATO
			try
			{
				ConfigurationUtilities.NewCustomEnvironment(this.trlAmbienti, this.trlAmbienti.FocusedNode);
				this.trlAmbienti.Selection.Clear();
				this.trlAmbienti.Selection.Add(this.trlAmbienti.FocusedNode);

				// Calling the handler with null event args refreshes the detail panel for the
				// newly focused node, which setting Selection alone does not trigger here.
				this.trlAmbienti_FocusedNodeChanged(sender, null);
				this._nodeByIDEnvironment.Add(((BIG.Database.Classes.BIGEnvironmentDB)(this.trlAmbienti.FocusedNode.Tag)).ID, this.trlAmbienti.FocusedNode);
				this.IsDataUpdated = true;
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}

		/// <summary>
		/// Refuses to create a suite when the environment focused at click time has
		/// WorkingHourEnabled in the database. Otherwise it prompts for a unique name, creates the
		/// suite node, and appends as children the Room-type environments linked to the new suite
		/// ID through ENVIRONMENT_SUITE.
		/// </summary>
		private void btnNewSuite_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// ******************************** //
			// Evento al click del tasto: Suite	//
			// ******************************** //


			try
			{
				BIG.Database.Classes.BIGEnvironmentDB _EnvironmentById3 = default;

				if (Globals.BigQuery.GetEnvironmentByID(((BIG.Database.Classes.BIGEnvironmentDB)this.trlAmbienti.FocusedNode.Tag).ID, out _EnvironmentById3) && _EnvironmentById3.WorkingHourEnabled)
				{
					System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(10269, "Le suite e gli ambienti contenuti non possono avere orario di prenotazione limitato!"));
					return;
				}

				InputBox ib;
				BIG.Database.Classes.BIGEnvironmentDB _Suite;
				// The dialog is shown again while the typed name matches an existing environment's
				// description and the user confirmed. For example, entering an existing name
				// loops, and cancelling ends the loop with nothing created.
				do
				{
					ib = new InputBox(MultiLang.ml.ml_string(1524, "Nuova Suite"), MultiLang.ml.ml_string(1538, "Inserisci il nome della nuova Suite. Il nome dovrà essere diverso da tutti gli altri. Si ricorda che non potrà più essere modificato!"));
					ib.ShowDialog();
					_Suite = null;
					Globals.BigQuery.GetEnvironmentByDescription(Globals.CurrentFalconGatewayInstanceGuid, ib.Value, out _Suite);
				} while (_Suite != null && ib.Confirmation);
				if (ib.Confirmation)
				{
					ConfigurationUtilities.NewEnvironment(this.trlAmbienti, ib.Value, ref this._areaNodeByIDEnvironment, ref this._nodeByIDArea, this.trlAree, true);
					this._nodeByIDEnvironment.Add(((BIG.Database.Classes.BIGEnvironmentDB)(this.trlAmbienti.FocusedNode.Tag)).ID, this.trlAmbienti.FocusedNode);
					this.trlAmbienti.Selection.Clear();
					this.trlAmbienti.Selection.Add(this.trlAmbienti.FocusedNode);
					System.Collections.Generic.List<BIG.Database.Classes.BIGEnvironmentDB> ListToadd = new System.Collections.Generic.List<BIG.Database.Classes.BIGEnvironmentDB>();
					// Numeric room numbers sort first (ISNUMERIC DESC). Each N_ROOM is then
					// left-padded with zeros to 25 characters, so "2" becomes 24 zeros plus "2"
					// and sorts before "10", which becomes 23 zeros plus "10".
					if (Globals.BigQuery.GetEnvironmentsByQuery("SELECT ENVIRONMENT.* FROM ENVIRONMENT INNER JOIN ENVIRONMENT_SUITE ON ENVIRONMENT_SUITE.ROOM_ID=ENVIRONMENT.ID AND ENVIRONMENT_SUITE.SUITE_ID=" + ((BIG.Database.Classes.BIGEnvironmentDB)this.trlAmbienti.FocusedNode.Tag).ID.ToString() + " WHERE INSTANCEGUID='" + Globals.CurrentFalconGatewayInstanceGuid + "' AND TYPE_ENVIRONMENT=" + ((int)BIG.Static.Enum.EnvironmentType.Room).ToString() + " ORDER BY ISNUMERIC(N_ROOM) DESC, LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;", out ListToadd))
					{
						for (int j = 0; j < ListToadd.Count; j++)
						{
							// AppendNode adds the child last, so the j-th appended node is
							// Nodes[j] only while the new suite node starts with no children.
							this.trlAmbienti.AppendNode(string.Empty, this.trlAmbienti.FocusedNode);
							this.trlAmbienti.FocusedNode.Nodes[j].Tag = ListToadd[j];
							this.trlAmbienti.FocusedNode.Nodes[j].SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, ListToadd[j].EnvironmentDescription);
							// Gives each room child image 2, the same image
							// cboTypeEnvironment_TextChanged uses for rooms.
							this.trlAmbienti.FocusedNode.Nodes[j].StateImageIndex = 2;
							this._nodeByIDEnvironment.Add(ListToadd[j].ID, this.trlAmbienti.FocusedNode.Nodes[j]);
							// Loads each room's own subtree and registers its address and device
							// nodes in the lookup tables passed by ref.
							ConfigurationUtilities.LoadTreeEnvironmentChild(this.trlAmbienti, this.trlAmbienti.FocusedNode.Nodes[j], ref this._envNodeByIDAddress, ref this._envNodeByIDDevice);
						}
					}
					this.trlAmbienti_FocusedNodeChanged(sender, null);
					this.IsDataUpdated = true;
				}
				// The dialog is closed and disposed whether the user confirmed or cancelled.
				ib.Close();
				ib.Dispose();
				ib = null;
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);

			}
		}

		/// <summary>
		/// Follows the same prompt-until-unique flow as the suite button, but skips the
		/// working-hour check and adds no child rooms. The name cannot be changed later, so the
		/// uniqueness check against existing descriptions is the only validation.
		/// </summary>
		private void btnNewEnvironment_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// ******************************** //
			// Evento al click del tasto: Nuovo	//
			// ******************************** //



			try
			{
				InputBox ib;
				BIG.Database.Classes.BIGEnvironmentDB _Room;
				do
				{
					ib = new InputBox(MultiLang.ml.ml_string(92, "Nuovo Ambiente"), MultiLang.ml.ml_string(665, "Inserisci il nome del nuovo ambiente." +
							"Il nome dell'ambiente deve essere diverso da tutti gli altri." +
							"Si ricorda che non potrà più essere modificato!"));
					ib.ShowDialog();
					_Room = null;
					Globals.BigQuery.GetEnvironmentByDescription(Globals.CurrentFalconGatewayInstanceGuid, ib.Value, out _Room);
				} while (_Room != null && ib.Confirmation);
				if (ib.Confirmation)
				{
					ConfigurationUtilities.NewEnvironment(this.trlAmbienti, ib.Value, ref this._areaNodeByIDEnvironment, ref this._nodeByIDArea, this.trlAree, false);
					this._nodeByIDEnvironment.Add(((BIG.Database.Classes.BIGEnvironmentDB)(this.trlAmbienti.FocusedNode.Tag)).ID, this.trlAmbienti.FocusedNode);
					this.trlAmbienti.Selection.Clear();
					this.trlAmbienti.Selection.Add(this.trlAmbienti.FocusedNode);
					this.trlAmbienti_FocusedNodeChanged(sender, null);
					this.IsDataUpdated = true;
				}
				ib.Close();
				ib.Dispose();
				ib = null;
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);

			}
		}

		/// <summary>
		/// Unlike most handlers here, this one has no try/catch. The new node is registered in
		/// _nodeByIDArea only when the focused node's tag is a BIGAreaDB, while IsDataUpdated is
		/// set in every case.
		/// </summary>
		private void btnNewAreaSameLevel_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			//Eventi al Click del tasto: Nuova Zona Principale
			ConfigurationUtilities.NewAreaSameLevel(this.trlAree);
			if (this.trlAree.FocusedNode?.Tag is BIG.Database.Classes.BIGAreaDB)
				this._nodeByIDArea.Add(((BIG.Database.Classes.BIGAreaDB)(this.trlAree.FocusedNode.Tag)).ID, this.trlAree.FocusedNode);
			this.IsDataUpdated = true;
		}

		private void btnNewAreaUnderLevel_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// Has the same registration rule as the same-level button, but the new area is created
			// one level below the focused node.
			ConfigurationUtilities.NewAreaSubLevel(this.trlAree);
			if (this.trlAree.FocusedNode?.Tag is BIG.Database.Classes.BIGAreaDB)
				this._nodeByIDArea.Add(((BIG.Database.Classes.BIGAreaDB)(this.trlAree.FocusedNode.Tag)).ID, this.trlAree.FocusedNode);
			this.IsDataUpdated = true;
		}

		/// <summary>
		/// When more than one node is selected, all tags must share the same runtime type name.
		/// Unlike the environment delete, a null tag is not tested, so an untagged node raises an
		/// exception that the catch logs.
		/// </summary>
		private void btnDeleteArea_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			//Eventi al Click del tasto: CANCELLA ZONE
			try
			{

				string _TypeName = string.Empty;

				int i = 0;
				bool _CheckValue = true;
				if (this.trlAree.Selection.Count > 1)
				{
					_TypeName = this.trlAree.Selection[0].Tag.GetType().Name;
					for (i = 1; i < this.trlAree.Selection.Count && _CheckValue != false; i++)
					{
						if (_TypeName != this.trlAree.Selection[i].Tag.GetType().Name)
						{
							_CheckValue = false;
						}
					}
				}
				if (_CheckValue)
				{
					ConfigurationUtilities.DeleteNodeTreeAreas(this.trlAree, ref this._envNodeByIDDevice, ref this._deviceNodeByIDDevice);

					// When the first selected node is an environment whose parent is tagged with
					// the string "RootMasterEnvironment", the whole area tree is cleared and
					// rebuilt, which also refreshes the lookup tables passed by ref.
					if (this.trlAree.Selection[0].Tag.GetType() == typeof(BIG.Database.Classes.BIGEnvironmentDB) && this.trlAree.Selection[0].ParentNode.Tag.GetType() == typeof(string) && ((string)this.trlAree.Selection[0].ParentNode.Tag).ToString() == "RootMasterEnvironment")
					{
						this.trlAree.ClearNodes();
						ConfigurationUtilities.LoadTreeAreas(this.trlAree, ref this._envNodeByIDDevice, ref this._areaNodeByIDMasterFunction, ref this._envNodeByIDAddress,
						ref this._envNodeByIDDevice, ref this._nodeByIDArea, true, false);
					}
					this.IsDataUpdated = true;
				}
				else
				{
					System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(664, "Sono stati selezionati elementi di tipo differente...correggere la selezione"));
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);

			}
		}

		private void txtSelectedEnvironment_EditValueChanged(object sender, EventArgs e)
		{
			// ******************************** //
			// MODIFICA NOME AMBIENTE			//
			// ******************************** //


			try
			{
				if (!this._anotherFunctionIsRunning)
				{
					// IsDataUpdated is set before the rename, so the form is marked as changed
					// even if RenameEnvironment throws.
					this.IsDataUpdated = true;
					if (this.cmbEnvironmentKind.Enabled)
					{

						ConfigurationUtilities.RenameEnvironment(this.trlAmbienti, this.trlAree, this.txtEnvironmentName.Text, ref this._areaNodeByIDEnvironment);
					}
					else
					{
						ConfigurationUtilities.RenameEnvironment(this.trlAmbienti, this.trlAree, this.txtEnvironmentName.Text, ref this._areaNodeByIDEnvironment);
					}
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);

			}
		}

		private void txtSelectedArea_EditValueChanged(object sender, EventArgs e)
		{
			// ******************************** //
			// MODIFICA NOME AREA				//
			// ******************************** //

			try
			{
				if (!this._anotherFunctionIsRunning)
				{
					// Renames the area node focused in trlAree to the text box value.
					ConfigurationUtilities.RenameArea(this.trlAree, this.txtAreaName.Text);
					this.IsDataUpdated = true;
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}

		/// <summary>
		/// Sends both the number and the description text boxes in one ReviewEnvironment call. The
		/// kind comes from the combo only while it is enabled; otherwise the environment's existing
		/// TypeEnvironment is passed back, so a disabled combo never overwrites it.
		/// </summary>
		private void txtNRoom_EditValueChanged(object sender, EventArgs e)
		{
			// ******************************** //
			// MODIFICA NUMERO AMBIENTE			//
			// ******************************** //

			try
			{
				if (!this._anotherFunctionIsRunning)
				{
					if (this.cmbEnvironmentKind.Enabled)
					{
						ConfigurationUtilities.ReviewEnvironment((BIG.Database.Classes.BIGEnvironmentDB)this.trlAmbienti.Selection[0].Tag, GetTypeEnvironmentByCmbEnvironmentKindIndex(cmbEnvironmentKind.SelectedIndex), this.txtEnvironmentNumber.Text, this.txtEnvironmentDescription.Text, ref this._nodeByIDEnvironment);
					}
					else
					{
						ConfigurationUtilities.ReviewEnvironment((BIG.Database.Classes.BIGEnvironmentDB)this.trlAmbienti.Selection[0].Tag, ((BIG.Database.Classes.BIGEnvironmentDB)this.trlAmbienti.Selection[0].Tag).TypeEnvironment, this.txtEnvironmentNumber.Text, this.txtEnvironmentDescription.Text, ref this._nodeByIDEnvironment);
					}

					this.IsDataUpdated = true;
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}

		/// <summary>
		/// Makes the same ReviewEnvironment call as txtNRoom_EditValueChanged, so editing either
		/// field saves both values together. Selection[0] must hold a BIGEnvironmentDB.
		/// </summary>
		private void txtEnvironmentDescription_EditValueChanged(object sender, EventArgs e)
		{
			// ******************************** //
			// MODIFICA DESCRIZIONE AMBIENTE	//
			// ******************************** //

			try
			{
				if (!this._anotherFunctionIsRunning)
				{
					if (this.cmbEnvironmentKind.Enabled)
					{
						ConfigurationUtilities.ReviewEnvironment((BIG.Database.Classes.BIGEnvironmentDB)this.trlAmbienti.Selection[0].Tag, GetTypeEnvironmentByCmbEnvironmentKindIndex(cmbEnvironmentKind.SelectedIndex), this.txtEnvironmentNumber.Text, this.txtEnvironmentDescription.Text, ref this._nodeByIDEnvironment);
					}
					else
					{
						ConfigurationUtilities.ReviewEnvironment((BIG.Database.Classes.BIGEnvironmentDB)this.trlAmbienti.Selection[0].Tag, ((BIG.Database.Classes.BIGEnvironmentDB)this.trlAmbienti.Selection[0].Tag).TypeEnvironment, this.txtEnvironmentNumber.Text, this.txtEnvironmentDescription.Text, ref this._nodeByIDEnvironment);
					}
					this.IsDataUpdated = true;
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}

		#endregion EVENTI CONTROLLI



		#region RENAME DEVICE

		/// <summary>
		/// Runs only for the two lock IDs checked below and only when no programmatic fill is in
		/// progress. It takes the TREENODES row ID from txtDoorID.Tag. There is no try/catch here,
		/// and IsDataUpdated is not set, because the database is written immediately.
		/// </summary>
		private void txtDeviceDescription_Leave(object sender, EventArgs e)
		{

			if (!this._anotherFunctionIsRunning)
			{
				BIG.Database.Classes.BIGDeviceDB _CurrentDevice = (BIG.Database.Classes.BIGDeviceDB)this.trlDispositivi.FocusedNode.Tag;
				if (_CurrentDevice.IDMelvetoDevice == Globals.IDAssaAbloyLock)
				{
					this.UpdateDoorNodeName(this.txtDeviceDescription.Text, this.txtDoorID.Tag.ToString());
				}
				else if (_CurrentDevice.IDMelvetoDevice == Globals.IDSaltoLock)
				{
					this.UpdateDoorNodeName(this.txtDeviceDescription.Text, this.txtDoorID.Tag.ToString());
				}
			}


		}

		/// <summary>
		/// Writes the new name to both NODE_NAME and FULL_NAME of the TREENODES row whose ID equals
		/// doorId, using parameters rather than concatenated text. A null name is stored as an
		/// empty string. If no row matches, nothing changes and no error is raised. The using
		/// blocks dispose the command and connection even when the update fails, and the failure is
		/// only logged.
		/// </summary>
		private void UpdateDoorNodeName(string newDeviceName, string doorId)
		{
			try
			{
				using (System.Data.SqlClient.SqlConnection cnn = new System.Data.SqlClient.SqlConnection(Globals.BigQuery.ConnectionString))
				using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("UPDATE [TREENODES] " +
										"SET NODE_NAME=@NodeName, " +
										"FULL_NAME=@NodeName " +
										"WHERE ID=@DoorID", cnn))
				{
					// Sets the command timeout to 30 seconds.
					cmd.CommandTimeout = 30;
					cmd.Parameters.AddWithValue("@NodeName", newDeviceName ?? string.Empty);
					cmd.Parameters.AddWithValue("@DoorID", doorId);
					cnn.Open();
					cmd.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}
		#endregion RENAME DEVICE
	}
}
