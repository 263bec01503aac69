/*
 * Lists the device kinds of the virtual-variable gateway kind in a DevExpress grid and lets the
 * user change, per kind, whether it is displayed, its on and off images and its default click
 * action. On Load the columns and their editors are built first, and only then are the kinds
 * queried, given the user's language, sorted and bound. The editing handlers find the focused kind
 * in the shared allDeviceKinds list through the hidden ID column and save the change on that kind.
 * When that save succeeds, they copy the new value with one UPDATE per non-variable address of the
 * kind into WCS_STATEBOX, passing text values through EscapeSqlValue. The form subscribes to the
 * static language-change event in its constructor and unsubscribes when disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BIG.Database.Classes;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using MultiLang;
using WCS.Globals;
using BIG.Static;
using BIG.Static.Enum;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// Fixed-size ribbon dialog with no control box; it is closed through btnEsc, which is also its
    /// CancelButton, so the Esc key closes it too.
    /// </summary>
    public class DeviceKindConfiguration : RibbonForm
	{
		#region Variabili


        /// <summary>
        /// These indices follow the order in which the columns are added to the view. The editors
        /// attached below through them rely on that same order.
        /// </summary>
        public const int grdDeviceKinds_Col_Guid_Index = 0;
        public const int grdDeviceKinds_Col_Name_Index = 1;
        public const int grdDeviceKinds_Col_Methods_Index = 2;
        public const int grdDeviceKinds_Col_States_Index = 3;
        public const int grdDeviceKinds_Col_GatewayDataFormat_Index = 4;
        public const int grdDeviceKinds_Col_Displayed_Index = 5;
        /// <summary>
        /// ImageOn, ImageOff and Displayed are the indices used below to attach the picture and
        /// check editors to the columns added at those positions.
        /// </summary>
        public const int grdDeviceKinds_Col_ImageOn_Index = 6;
        public const int grdDeviceKinds_Col_ImageOff_Index = 7;
        public const int grdDeviceKinds_Col_DefaultClickAction_Index = 8;

        /// <summary>
        /// The column objects are created with the form so that LoadSettingdgrdDeviceKinds can
        /// configure them before adding them to the view; the handlers also compare e.Column and
        /// FocusedColumn against these same instances.
        /// </summary>
        private GridColumn grdDeviceKinds_Col_Guid = new GridColumn();
        private GridColumn grdDeviceKinds_Col_Name = new GridColumn();
        private GridColumn grdDeviceKinds_Col_Methods = new GridColumn();
        private GridColumn grdDeviceKinds_Col_States = new GridColumn();
        private GridColumn grdDeviceKinds_Col_GatewayDataFormat = new GridColumn();
        private GridColumn grdDeviceKinds_Col_Displayed = new GridColumn();
        private GridColumn grdDeviceKinds_Col_ImageOn = new GridColumn();
        private GridColumn grdDeviceKinds_Col_ImageOff = new GridColumn();
        private GridColumn grdDeviceKinds_Col_DefaultClickAction = new GridColumn();
        /// <summary>
        /// Bound as the grid's DataSource, so the grid rows and this list hold the same kind
        /// objects; the handlers edit those objects in place after finding them by ID.
        /// </summary>
        private List<BIGDeviceKindDB> allDeviceKinds = new List<BIGDeviceKindDB>();

		#endregion

		public DeviceKindConfiguration()
		{
			// Creates the grid, view, file dialog and button, and wires Load, ShowingEditor and
			// CalcRowHeight; the remaining grid setup waits for Load.
			InitializeComponent();
			// configuro le icone delle finestre
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

			// The event is static, so it keeps a reference to this form until the Disposed handler
			// removes it.
			MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(this.ml_UpdateControls);
			this.Disposed += new EventHandler(DeviceKindConfiguration_Disposed);
		}

		private void DeviceKindConfiguration_Load(object sender, EventArgs e)
		{
			try
			{
				// Columns and editors are set up before the data is bound. Each method catches its
				// own exceptions, so a failure while building columns still lets the data load.
				this.LoadSettingdgrdDeviceKinds();
				this.LoadgrdDeviceKinds();
			}
			catch (Exception ex)
			{
				// Errors are logged with the form's type name and the method name; a message box
				// appears only when Globals.DEBUG is set.
				Globals.BigLogger.Log(99, base.GetType().Name, "DeviceKindConfiguration_Load", ex.Message);
				if (Globals.DEBUG) MessageBox.Show(ex.Message);
			}
		}

		private void LoadgrdDeviceKinds()
		{
			try
			{
				allDeviceKinds.Clear();
				string whereClause;
				// Keeps kinds whose GATEWAYDATAFORMAT does not begin with '5.79' (LIKE with a
				// trailing % matches any suffix) and whose GATEWAY_KIND equals the byte value of
				// GatewayKind.VirtualVariable.
				whereClause = "[GATEWAYDATAFORMAT] NOT LIKE '5.79%' AND GATEWAY_KIND=" + ((byte)GatewayKind.VirtualVariable).ToString();
				// The out parameter replaces the list object, so the grid is bound below to the
				// new instance.
				Globals.BigQuery.GetDeviceKindByWhereClause(whereClause, out allDeviceKinds);
				for (int nIndex = 0; nIndex < allDeviceKinds.Count; nIndex++)
				{
					// Every kind gets the logged user's default language before it is shown.
					allDeviceKinds[nIndex].UserLanguage = Globals.CurrentUserLogged.DefaultLanguage;
				}
				// List.Sort uses the default comparer of BIGDeviceKindDB to order the rows.
				allDeviceKinds.Sort();
				grdDeviceKindsControl.DataSource = allDeviceKinds;
			}
			catch (Exception ex)
			{
				Globals.BigLogger.Log(99, base.GetType().Name, "LoadgrdDeviceKinds", ex.Message);
				if (Globals.DEBUG) MessageBox.Show(ex.Message);
			}
		}

		private void LoadSettingdgrdDeviceKinds()
		{
			try
			{
				grdDeviceKindsControl.EmbeddedNavigator.Name = string.Empty;
				grdDeviceKindsControl.MainView = grdDeviceKindsView;
				// Indicator, group panel, menus, column moving, filtering, grouping and quick
				// hiding are switched off, so the user cannot change the grid layout.
				grdDeviceKindsView.OptionsView.ShowIndicator = false;
				grdDeviceKindsView.OptionsView.ShowGroupPanel = false;
				grdDeviceKindsView.OptionsMenu.EnableColumnMenu = false;
				grdDeviceKindsView.OptionsMenu.EnableFooterMenu = false;
				grdDeviceKindsView.OptionsMenu.EnableGroupPanelMenu = false;
				grdDeviceKindsView.OptionsCustomization.AllowColumnMoving = false;
				grdDeviceKindsView.OptionsCustomization.AllowFilter = false;
				grdDeviceKindsView.OptionsCustomization.AllowGroup = false;
				grdDeviceKindsView.OptionsCustomization.AllowQuickHideColumns = false;
                // Automatic row height lets the multi-line memo cells grow their rows; 45 matches
                // the minimum that CalcRowHeight enforces.
                grdDeviceKindsView.OptionsView.RowAutoHeight = true;
                grdDeviceKindsView.RowHeight = 45;
				
                grdDeviceKindsView.Appearance.VertLine.BackColor = Color.Black;
				grdDeviceKindsView.Appearance.HorzLine.BackColor = Color.Black;
				grdDeviceKindsView.OptionsSelection.MultiSelectMode = GridMultiSelectMode.RowSelect;
                // The focused row and the focused cell share one back colour, so the whole focused
                // row looks selected.
                grdDeviceKindsView.Appearance.FocusedRow.BackColor = Color.FromArgb(182, 196, 226);
                grdDeviceKindsView.Appearance.FocusedCell.BackColor = Color.FromArgb(182, 196, 226); ;
				grdDeviceKindsView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
				grdDeviceKindsView.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;
				grdDeviceKindsView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
				grdDeviceKindsView.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;
				grdDeviceKindsView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
				grdDeviceKindsView.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;
				grdDeviceKindsView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
				grdDeviceKindsView.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;
				grdDeviceKindsView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
				grdDeviceKindsView.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;
				grdDeviceKindsControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[]{this.grdDeviceKindsView});
				grdDeviceKindsView.GridControl = grdDeviceKindsControl;

				// Adds a count summary for group rows, although grouping is disabled above.
				grdDeviceKindsView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[]{new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")});
				grdDeviceKindsView.Name = "grdDeviceKinds";
				// A single memo editor is shared by the five text columns; registering it in
				// RepositoryItems ties it to this grid.
				RepositoryItemMemoEdit repItemMemo = new RepositoryItemMemoEdit();
				grdDeviceKindsControl.RepositoryItems.Add(repItemMemo);

				// Hidden, zero-width key column; the handlers read its value on the focused row to
				// locate the kind in allDeviceKinds.
				grdDeviceKinds_Col_Guid.FieldName = "ID";
				grdDeviceKinds_Col_Guid.Name = "grdDeviceKinds_Col_Guid";
				grdDeviceKinds_Col_Guid.Visible = false;
				grdDeviceKinds_Col_Guid.VisibleIndex = 0;
				grdDeviceKinds_Col_Guid.Width = 0;

				grdDeviceKinds_Col_Name.Caption = MultiLang.ml.ml_string(56, "Nome");
				grdDeviceKinds_Col_Name.FieldName = "Name";
				grdDeviceKinds_Col_Name.Name = "grdDeviceKinds_Col_Name";
				grdDeviceKinds_Col_Name.Visible = true;
				// The text columns are read-only; only Displayed, the two image columns and the
				// default-action column react to the user.
				grdDeviceKinds_Col_Name.OptionsColumn.AllowEdit = false;
				grdDeviceKinds_Col_Name.VisibleIndex = 1;
				grdDeviceKinds_Col_Name.Width = 50;
				grdDeviceKinds_Col_Name.AppearanceCell.TextOptions.WordWrap = WordWrap.Wrap;
				grdDeviceKinds_Col_Name.AppearanceCell.TextOptions.VAlignment = VertAlignment.Center;
				grdDeviceKinds_Col_Name.AppearanceCell.Options.UseTextOptions = true;
				grdDeviceKinds_Col_Name.ColumnEdit = repItemMemo;

				grdDeviceKinds_Col_Methods.Caption = MultiLang.ml.ml_string(686, "Metodo/i");
				grdDeviceKinds_Col_Methods.FieldName = "Methods_NewLine";
				grdDeviceKinds_Col_Methods.Name = "grdDeviceKinds_Col_Methods";
				grdDeviceKinds_Col_Methods.Visible = true;
				grdDeviceKinds_Col_Methods.OptionsColumn.AllowEdit = false;
				grdDeviceKinds_Col_Methods.VisibleIndex = 2;
				grdDeviceKinds_Col_Methods.Width = 60;
				grdDeviceKinds_Col_Methods.AppearanceCell.TextOptions.WordWrap = WordWrap.Wrap;
				grdDeviceKinds_Col_Methods.AppearanceCell.TextOptions.VAlignment = VertAlignment.Center;
				grdDeviceKinds_Col_Methods.AppearanceCell.Options.UseTextOptions = true;
				grdDeviceKinds_Col_Methods.ColumnEdit = repItemMemo;

				grdDeviceKinds_Col_States.Caption = MultiLang.ml.ml_string(687, "Stato/i");
				grdDeviceKinds_Col_States.FieldName = "States_NewLine";
				grdDeviceKinds_Col_States.Name = "grdDeviceKinds_Col_States";
				grdDeviceKinds_Col_States.Visible = true;
				grdDeviceKinds_Col_States.OptionsColumn.AllowEdit = false;
				grdDeviceKinds_Col_States.VisibleIndex = 3;
				grdDeviceKinds_Col_States.Width = 40;
				grdDeviceKinds_Col_States.AppearanceCell.TextOptions.WordWrap = WordWrap.Wrap;
				grdDeviceKinds_Col_States.AppearanceCell.TextOptions.VAlignment = VertAlignment.Center;
				grdDeviceKinds_Col_States.AppearanceCell.Options.UseTextOptions = true;
				grdDeviceKinds_Col_States.ColumnEdit = repItemMemo;

				grdDeviceKinds_Col_GatewayDataFormat.Caption = MultiLang.ml.ml_string(688, "Formato Dati");
				grdDeviceKinds_Col_GatewayDataFormat.FieldName = "GatewayDataFormat";
				grdDeviceKinds_Col_GatewayDataFormat.Name = "grdDeviceKinds_Col_GatewayDataFormat";
				grdDeviceKinds_Col_GatewayDataFormat.Visible = true;
				grdDeviceKinds_Col_GatewayDataFormat.OptionsColumn.AllowEdit = false;
				grdDeviceKinds_Col_GatewayDataFormat.VisibleIndex = 4;
				grdDeviceKinds_Col_GatewayDataFormat.Width = 50;
				grdDeviceKinds_Col_GatewayDataFormat.AppearanceCell.TextOptions.WordWrap = WordWrap.Wrap;
				grdDeviceKinds_Col_GatewayDataFormat.AppearanceCell.TextOptions.VAlignment = VertAlignment.Center;
				grdDeviceKinds_Col_GatewayDataFormat.AppearanceCell.Options.UseTextOptions = true;
				grdDeviceKinds_Col_GatewayDataFormat.ColumnEdit = repItemMemo;

				// AllowEdit is left at its default here, so the check editor attached later can
				// change the value.
				grdDeviceKinds_Col_Displayed.Caption = MultiLang.ml.ml_string(690, "Visualizzato");
				grdDeviceKinds_Col_Displayed.FieldName = "Displayed";
				grdDeviceKinds_Col_Displayed.Name = "grdDeviceKinds_Col_Displayed";
				grdDeviceKinds_Col_Displayed.Visible = true;
				grdDeviceKinds_Col_Displayed.VisibleIndex = 5;
				grdDeviceKinds_Col_Displayed.Width = 35;

				grdDeviceKinds_Col_ImageOn.Caption = MultiLang.ml.ml_string(691, "Immagine On");
				grdDeviceKinds_Col_ImageOn.FieldName = "PictureOn";
				grdDeviceKinds_Col_ImageOn.Name = "grdDeviceKinds_Col_ImageOn";
				grdDeviceKinds_Col_ImageOn.Visible = true;
				grdDeviceKinds_Col_ImageOn.VisibleIndex = 6;
				grdDeviceKinds_Col_ImageOn.Width = 35;
				grdDeviceKinds_Col_ImageOn.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
				grdDeviceKinds_Col_ImageOn.AppearanceCell.Options.UseTextOptions = true;

				grdDeviceKinds_Col_ImageOff.Caption = MultiLang.ml.ml_string(692, "Immagine Off");
				grdDeviceKinds_Col_ImageOff.FieldName = "PictureOff";
				grdDeviceKinds_Col_ImageOff.Name = "grdDeviceKinds_Col_ImageOff";
				grdDeviceKinds_Col_ImageOff.Visible = true;
				grdDeviceKinds_Col_ImageOff.VisibleIndex = 7;
				grdDeviceKinds_Col_ImageOff.Width = 35;
				grdDeviceKinds_Col_ImageOff.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
				grdDeviceKinds_Col_ImageOff.AppearanceCell.Options.UseTextOptions = true;

				grdDeviceKinds_Col_DefaultClickAction.Caption = MultiLang.ml.ml_string(693, "Azione di Default");
				// Not marked read-only, so ShowingEditor fires for this column, where it is
				// cancelled and the selection popup is opened instead; CustomDrawCell rewords some
				// of its values on screen.
				grdDeviceKinds_Col_DefaultClickAction.FieldName = "DefaultClickAction_Language";
				grdDeviceKinds_Col_DefaultClickAction.Name = "grdDeviceKinds_Col_DefaultClickAction";
				grdDeviceKinds_Col_DefaultClickAction.Visible = true;
				grdDeviceKinds_Col_DefaultClickAction.VisibleIndex = 8;
				grdDeviceKinds_Col_DefaultClickAction.Width = 40;
				grdDeviceKinds_Col_DefaultClickAction.AppearanceCell.TextOptions.WordWrap = WordWrap.Wrap;
				grdDeviceKinds_Col_DefaultClickAction.AppearanceCell.TextOptions.VAlignment = VertAlignment.Center;
				grdDeviceKinds_Col_DefaultClickAction.AppearanceCell.Options.UseTextOptions = true;
				grdDeviceKinds_Col_DefaultClickAction.ColumnEdit = repItemMemo;

				// The order of these Add calls defines the Col_*_Index constants used just below.
				grdDeviceKindsView.Columns.Add(grdDeviceKinds_Col_Guid);
				grdDeviceKindsView.Columns.Add(grdDeviceKinds_Col_Name);
				grdDeviceKindsView.Columns.Add(grdDeviceKinds_Col_Methods);
				grdDeviceKindsView.Columns.Add(grdDeviceKinds_Col_States);
				grdDeviceKindsView.Columns.Add(grdDeviceKinds_Col_GatewayDataFormat);
				grdDeviceKindsView.Columns.Add(grdDeviceKinds_Col_Displayed);
				grdDeviceKindsView.Columns.Add(grdDeviceKinds_Col_ImageOn);
				grdDeviceKindsView.Columns.Add(grdDeviceKinds_Col_ImageOff);
				grdDeviceKindsView.Columns.Add(grdDeviceKinds_Col_DefaultClickAction);
				// The ID column stays hidden but is still read to identify the focused row.
				grdDeviceKindsView.Columns[grdDeviceKinds_Col_Guid_Index].Visible = false;

				// Picture editor for the on image: the image is clipped to the cell, "-" is shown
				// when there is none, and a click opens the file dialog through pctImageOn_Click.
				RepositoryItemPictureEdit repId = new RepositoryItemPictureEdit();
				repId.Name = "pctImageOn";
				repId.NullText = "-";
				repId.ShowMenu = false;
				repId.SizeMode = PictureSizeMode.Clip;
				repId.Click += new EventHandler(this.pctImageOn_Click);
				grdDeviceKindsView.Columns[grdDeviceKinds_Col_ImageOn_Index].ColumnEdit = repId;

				// Same settings for the off image, with clicks handled by pctImageOff_Click.
				RepositoryItemPictureEdit repIs = new RepositoryItemPictureEdit();
				repIs.Name = "pctImageOff";
				repIs.NullText = "-";
				repIs.ShowMenu = false;
				repIs.SizeMode = PictureSizeMode.Clip;
				repIs.Click += new EventHandler(this.pctImageOff_Click);
				grdDeviceKindsView.Columns[grdDeviceKinds_Col_ImageOff_Index].ColumnEdit = repIs;

				// Check editor for Displayed; AutoHeight off lets it follow the row height instead
				// of its own.
				RepositoryItemCheckEdit repCk = new RepositoryItemCheckEdit();
				repCk.AutoHeight = false;
				repCk.Name = "ckDisplayed";
                repCk.EditValueChanging += new ChangingEventHandler(ckDisplayed_EditValueChanging);
				// The handler persists the change immediately.
				grdDeviceKindsView.Columns[grdDeviceKinds_Col_Displayed_Index].ColumnEdit = repCk;

				// Attached here rather than in the designer code, after all columns exist.
				grdDeviceKindsView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.ggrdDeviceKindsView_CustomDrawCell);
			}
			catch (Exception ex)
			{
				Globals.BigLogger.Log(99, base.GetType().Name, "LoadSettingdgrdDeviceKinds", ex.Message);
				if (Globals.DEBUG) MessageBox.Show(ex.Message);
			}
		}

		private void ggrdDeviceKindsView_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
		{
			// Only the default-action column is touched, and only the drawn text changes; the
			// bound value stays the stored method constant.
			if (e.Column == grdDeviceKinds_Col_DefaultClickAction)
			{
				if (e.DisplayText == Globals.Method_NoActions || e.DisplayText == Globals.Method_NoAction)
				{
					// Contains is a substring test, so any language string that includes "it" gets
					// the Italian text.
					if (Globals.CurrentUserLogged.DefaultLanguage.Contains("it"))
					{
						e.DisplayText = "Nessuna azione";
					}
					else
					{
						e.DisplayText = "No actions";
					}
				}
				else if (e.DisplayText == Globals.Method_Popup)
				{
					e.DisplayText = "Popup";
				}
			}
		}

		/// <summary>
		/// Replaces the in-cell editor of the default-action column with a ClickActionPopup. The
		/// choice list always starts with "no action" and "Popup", followed by the methods of the
		/// focused kind; a confirmed choice is saved on the kind and copied to the statebox rows of
		/// its addresses.
		/// </summary>
		private void grdDeviceKindsView_ShowingEditor(object sender, CancelEventArgs e)
		{
            ClickActionPopup.ClickMethod methodSelected;
            object[] data;
            string methodName;
            int nIndex;
            string sMethods;
            ClickActionPopup clickActionPopup;
            try
            {
                // Slots 0 and 1 are the two fixed choices; parsed methods are appended after them.
                data = new object[2];
                if (grdDeviceKindsView.FocusedColumn == grdDeviceKinds_Col_DefaultClickAction)
                {
                    // The editor is cancelled for this column in every case, even when no popup is
                    // shown.
                    e.Cancel = true;
                    //Nessuna azione
                    methodSelected = new ClickActionPopup.ClickMethod();
                    if (Globals.CurrentUserLogged.DefaultLanguage.Contains("it"))
                    {
                        methodSelected.Name = "Nessuna azione";
                    }
                    else
                    {
                        methodSelected.Name = "No Actions";
                    }
                    methodSelected.Value = Globals.Method_NoActions;
                    data[0] = methodSelected;
                    //Popup
                    methodSelected = new ClickActionPopup.ClickMethod();
                    methodSelected.Name = "Popup";
                    methodSelected.Value = Globals.Method_Popup;
                    data[1] = methodSelected;
                    //Elementi
                    nIndex = allDeviceKinds.FindIndex(delegate(BIGDeviceKindDB devKind)
                    {
                        // The hidden ID cell of the focused row is read and converted again for
                        // each element tested.
                        return devKind.ID == Convert.ToInt32(grdDeviceKindsView.GetFocusedRowCellValue(grdDeviceKinds_Col_Guid));
                    });
                    // FindIndex returns -1 when no kind has the focused ID; then nothing happens.
                    if (nIndex > -1)
                    {
                        if (allDeviceKinds[nIndex].Methods != "")
                        {
                            sMethods = allDeviceKinds[nIndex].Methods;
                            // Methods is a '|'-separated list. For "Open=1|Close" this loop takes
                            // "Open=1" and leaves "Close"; the block after the loop handles that
                            // last piece, giving four entries in total.
                            while (sMethods.IndexOf('|') > -1)
                            {
                                // The array grows by one before each entry, so the new entry
                                // always goes in the last slot (GetUpperBound(0)).
                                Array.Resize<object>(ref data, data.Length + 1);
                                methodSelected = new ClickActionPopup.ClickMethod();
                                methodName = sMethods.Substring(0, sMethods.IndexOf('|'));
                                // The text is split at the first '=' into Name and Value, so
                                // "A=B=C" gives Name "A" and Value "B=C"; without '=' both are the
                                // whole token.
                                if (methodName.IndexOf('=') > -1)
                                {
                                    methodSelected.Name = methodName.Substring(0, methodName.IndexOf('='));
                                    methodSelected.Value = methodName.Substring(methodName.IndexOf('=') + 1);
                                }
                                else
                                {
                                    methodSelected.Name = methodName;
                                    methodSelected.Value = methodName;
                                }
                                data[data.GetUpperBound(0)] = methodSelected;
                                sMethods = sMethods.Substring(sMethods.IndexOf('|') + 1);
                            }
                            // Handles the text after the last '|', or the whole string when it has
                            // no '|'.
                            Array.Resize<object>(ref data, data.Length + 1);
                            methodSelected = new ClickActionPopup.ClickMethod();
                            methodName = sMethods.Substring(0);
                            if (methodName.IndexOf('=') > -1)
                            {
                                methodSelected.Name = methodName.Substring(0, methodName.IndexOf('='));
                                methodSelected.Value = methodName.Substring(methodName.IndexOf('=') + 1);
                            }
                            else
                            {
                                methodSelected.Name = methodName;
                                methodSelected.Value = methodName;
                            }
                            data[data.GetUpperBound(0)] = methodSelected;
                        }
                        // More than two entries only when the kind has at least one method, so a
                        // kind with empty Methods never opens the popup.
                        if (data.Length > 2)
                        {
                            // The current display text of the action is passed in with the
                            // choices.
                            clickActionPopup = new ClickActionPopup(data, allDeviceKinds[nIndex].DefaultClickAction_Language);
                            clickActionPopup.ShowDialog();
                            if (clickActionPopup.Confirmation == true)
                            {
                                allDeviceKinds[nIndex].DefaultClickAction = clickActionPopup.SelectedValue;

                                // Se la salvataggio della tipologia dispositivo è corretto aggiorno l'azione associata ad ogni indirizzo
                                if (allDeviceKinds[nIndex].SaveChanges(Globals.CurrentUserLogged.Username) == true)
                                {
                                    // Only non-variable addresses of this kind are updated, and
                                    // only after the kind itself saved successfully.
                                    List<BIGAddressDB> allAddresses = null;
                                    if (Globals.BigQuery.GetAddressesByWhereClause("ADDRESSES.IsVariable=0 AND ID_DEVICE_KIND=" + allDeviceKinds[nIndex].ID.ToString(), out allAddresses))
                                    {
                                        for (int nAddress = 0; nAddress < allAddresses.Count; nAddress++)
                                        {
                                            // Read-only addresses always receive the no-action
                                            // method instead of the chosen value.
                                            string ClickActionSql = Globals.Method_NoActions;
                                            if (allAddresses[nAddress].ReadOnly == false)
                                            {
                                                ClickActionSql = clickActionPopup.SelectedValue;
                                            }

                                            // One UPDATE per address, keyed by address command and
                                            // instance GUID.
                                            Globals.BigQuery.ExecuteNonQueryRequest("UPDATE WCS_STATEBOX SET ON_CLICK='" + EscapeSqlValue(ClickActionSql) + "' WHERE ADDRESS_COMMAND='" + EscapeSqlValue(allAddresses[nAddress].Address) + "' AND INSTANCEGUID='" + EscapeSqlValue(allAddresses[nAddress].InstanceGUID) + "';");
                                        }
                                    }
                                }

                                // The grid cell receives the popup's selected item whether or not
                                // the save above succeeded.
                                grdDeviceKindsView.SetFocusedRowCellValue(grdDeviceKinds_Col_DefaultClickAction, clickActionPopup.SelectedItem);
                            }
                            // The popup is closed and disposed whether or not it was confirmed.
                            clickActionPopup.Close();
                            clickActionPopup.Dispose();
                            clickActionPopup = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only logged here; unlike the other handlers, no debug message box is shown.
                Globals.BigLogger.Log(99, base.GetType().Name, "grdDeviceKindsView_ShowingEditor", ex.Message);
            }
		}

        /// <summary>
        /// EditValueChanging runs before the check value is committed. The change is written to the
        /// database immediately, and the event is never cancelled.
        /// </summary>
        private void ckDisplayed_EditValueChanging(object sender, ChangingEventArgs e)
        {
            int nIndex;
            try
            {
                nIndex = allDeviceKinds.FindIndex(delegate(BIGDeviceKindDB devKind)
                {
                    return devKind.ID == Convert.ToInt32(grdDeviceKindsView.GetFocusedRowCellValue(grdDeviceKinds_Col_Guid));
                });
                if (nIndex > -1)
                {
                    // NewValue is the value the check box is about to take.
                    allDeviceKinds[nIndex].Displayed = (bool)e.NewValue;
                    if (allDeviceKinds[nIndex].SaveChanges(Globals.CurrentUserLogged.Username) == true)
                    {
                        List<BIGAddressDB> allAddresses = null;
                        if (Globals.BigQuery.GetAddressesByWhereClause("ADDRESSES.IsVariable=0 AND ID_DEVICE_KIND=" + allDeviceKinds[nIndex].ID.ToString(), out allAddresses))
                        {
                            for (int nAddress = 0; nAddress < allAddresses.Count; nAddress++)
                            {
                                // Conversion.GetBitFromBoolean converts the flag for the VISIBLE
                                // column of each non-variable address's statebox row.
                                Globals.BigQuery.ExecuteNonQueryRequest("UPDATE WCS_STATEBOX SET VISIBLE=" + Conversion.GetBitFromBoolean(allDeviceKinds[nIndex].Displayed).ToString() + " WHERE ADDRESS_COMMAND='" + EscapeSqlValue(allAddresses[nAddress].Address) + "' AND INSTANCEGUID='" + EscapeSqlValue(allAddresses[nAddress].InstanceGUID) + "';");
                            }
                        }
                    }
                    // Runs even when SaveChanges failed. It stores the flag's ToString text
                    // ('True' or 'False') and has no IsVariable filter, so it covers every address
                    // of the kind.
                    Globals.BigQuery.ExecuteNonQueryRequest("UPDATE ADDRESSES SET DISPLAYED='" + ((bool)e.NewValue).ToString() + "' WHERE ID_DEVICE_KIND=" + allDeviceKinds[nIndex].ID.ToString());
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, base.GetType().Name, "ckDisplayed_EditValueChanging", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Lets the user pick an off image from disk, stores it as a new image record, links it to
        /// the focused kind and copies the new image ID to the statebox rows of the kind's
        /// non-variable addresses.
        /// </summary>
        private void pctImageOff_Click(object sender, EventArgs e)
        {
            int nIndex;
            BIGImageDB imageDB;
            List<BIGAddressDB> allAddresses = null;
            try
            {
                // The shared dialog is reconfigured on each click, starting in the Icons folder
                // under the application directory; RestoreDirectory resets the current directory
                // after it closes.
                ImageSelection.InitialDirectory = System.IO.Path.Combine(Application.StartupPath, "Icons");
                ImageSelection.Filter = MultiLang.ml.ml_string(587, "File di Immagine (*.jpg;*.jpeg;*.bmp;*.png;*.gif)|*.jpg;*.jpeg;*.bmp;*.png;*.gif|All files (*.*)|*.*");
                ImageSelection.FilterIndex = 1;
                ImageSelection.RestoreDirectory = true;
                if (ImageSelection.ShowDialog() == DialogResult.OK)
                {
                    // The focused kind is looked up only after the dialog returns OK, so
                    // cancelling changes nothing.
                    nIndex = allDeviceKinds.FindIndex(delegate(BIGDeviceKindDB devKind)
                    {
                        return devKind.ID == Convert.ToInt32(grdDeviceKindsView.GetFocusedRowCellValue(grdDeviceKinds_Col_Guid));
                    });
                    if (nIndex > -1)
                    {
                        imageDB = new BIGImageDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                        imageDB.LoadFromFile(ImageSelection.FileName);
                        imageDB.Name = System.IO.Path.GetFileName(ImageSelection.FileName);
                        // The extension loses its leading dot: "C:\\Icons\\lamp.png" gives Name
                        // "lamp.png" and Format "png".
                        imageDB.Format = System.IO.Path.GetExtension(ImageSelection.FileName).Remove(0, 1);
                        imageDB.SaveChanges(Globals.CurrentUserLogged.Username);
                        // Both the object and its ID are set, because the statebox update below
                        // uses IDImageOff.
                        allDeviceKinds[nIndex].ImageOff = imageDB;
                        allDeviceKinds[nIndex].IDImageOff = imageDB.ID;
                        if (allDeviceKinds[nIndex].SaveChanges(Globals.CurrentUserLogged.Username) == true)
                        {
                            if (Globals.BigQuery.GetAddressesByWhereClause("ADDRESSES.IsVariable=0 AND ID_DEVICE_KIND=" + allDeviceKinds[nIndex].ID.ToString(), out allAddresses))
                            {
                                for (int nAddress = 0; nAddress < allAddresses.Count; nAddress++)
                                {
                                    Globals.BigQuery.ExecuteNonQueryRequest("UPDATE WCS_STATEBOX SET ID_IMAGE_OFF=" + allDeviceKinds[nIndex].IDImageOff.ToString() + " WHERE ADDRESS_COMMAND='" + EscapeSqlValue(allAddresses[nAddress].Address) + "' AND INSTANCEGUID='" + EscapeSqlValue(allAddresses[nAddress].InstanceGUID) + "';");
                                }
                            }
                        }
                        // Puts the loaded image into the grid cell so that the row shows it
                        // without reloading.
                        grdDeviceKindsView.SetFocusedRowCellValue(grdDeviceKinds_Col_ImageOff, imageDB.Image);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, base.GetType().Name, "pctImageOff_Click", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as pctImageOff_Click, but for ImageOn, IDImageOn and the ID_IMAGE_ON column.
        /// </summary>
        private void pctImageOn_Click(object sender, EventArgs e)
        {
            int nIndex;
            BIGImageDB imageDB;
            List<BIGAddressDB> allAddresses = null;
            try
            {
                ImageSelection.InitialDirectory = System.IO.Path.Combine(Application.StartupPath, "Icons");
                ImageSelection.Filter = MultiLang.ml.ml_string(587, "File di Immagine (*.jpg;*.jpeg;*.bmp;*.png;*.gif)|*.jpg;*.jpeg;*.bmp;*.png;*.gif|All files (*.*)|*.*");
                ImageSelection.FilterIndex = 1;
                ImageSelection.RestoreDirectory = true;
                if (ImageSelection.ShowDialog() == DialogResult.OK)
                {
                    nIndex = allDeviceKinds.FindIndex(delegate(BIGDeviceKindDB devKind)
                    {
                        return devKind.ID == Convert.ToInt32(grdDeviceKindsView.GetFocusedRowCellValue(grdDeviceKinds_Col_Guid));
                    });
                    if (nIndex > -1)
                    {
                        imageDB = new BIGImageDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                        imageDB.LoadFromFile(ImageSelection.FileName);
                        imageDB.Name = System.IO.Path.GetFileName(ImageSelection.FileName);
                        imageDB.Format = System.IO.Path.GetExtension(ImageSelection.FileName).Remove(0, 1);
                        imageDB.SaveChanges(Globals.CurrentUserLogged.Username);
                        allDeviceKinds[nIndex].ImageOn = imageDB;
                        allDeviceKinds[nIndex].IDImageOn = imageDB.ID;
                        if (allDeviceKinds[nIndex].SaveChanges(Globals.CurrentUserLogged.Username) == true)
                        {
                            if (Globals.BigQuery.GetAddressesByWhereClause("ADDRESSES.IsVariable=0 AND ID_DEVICE_KIND=" + allDeviceKinds[nIndex].ID.ToString(), out allAddresses))
                            {
                                for (int nAddress = 0; nAddress < allAddresses.Count; nAddress++)
                                {
                                    Globals.BigQuery.ExecuteNonQueryRequest("UPDATE WCS_STATEBOX SET ID_IMAGE_ON=" + allDeviceKinds[nIndex].IDImageOn.ToString() + " WHERE ADDRESS_COMMAND='" + EscapeSqlValue(allAddresses[nAddress].Address) + "' AND INSTANCEGUID='" + EscapeSqlValue(allAddresses[nAddress].InstanceGUID) + "';");
                                }
                            }
                        }
                        grdDeviceKindsView.SetFocusedRowCellValue(grdDeviceKinds_Col_ImageOn, imageDB.Image);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, base.GetType().Name, "pctImageOn_Click", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        private void btnEsc_Click(object sender, EventArgs e)
        {
            // btnEsc also has DialogResult Cancel and is the form's CancelButton.
            this.Close();
        }

		/// <summary>
		/// Runs on each LanguageChanged event; it has no body here, and being virtual it can be
		/// overridden by a derived form.
		/// </summary>
		protected virtual void ml_UpdateControls()
		{
		}

		public void DeviceKindConfiguration_Disposed(object sender, EventArgs e)
		{
			// A new delegate for the same target and method is equal to the one added, so this
			// removes the subscription made in the constructor.
			MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(this.ml_UpdateControls);
		}

		private void grdDeviceKindsView_CalcRowHeight(object sender, RowHeightEventArgs e)
		{
			// Imposto una altezza minima per le righe, tranne che nelle righe gruppo (splittate per i descrittori).
            if (!((sender as GridView).IsGroupRow(e.RowHandle)) && e.RowHeight < 45)
			{
				// Raises short non-group rows to the same 45-pixel minimum as RowHeight in the
				// grid setup.
				e.RowHeight = 45;
			}
		}

        // Raddoppia gli apici per inserire il valore in una stringa SQL
        private static string EscapeSqlValue(string value)
        {
            // Null becomes an empty string, so the caller's quotes produce ''.
            if (value == null)
            {
                return string.Empty;
            }
            // Each single quote is doubled: "O'Neil" becomes "O''Neil", which stays one literal
            // inside the quotes of the UPDATE statements.
            return value.Replace("'", "''");
        }

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when it was created; base.Dispose then releases the
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }        
        #endregion

		#region Codice generato da Progettazione Windows Form

		/// <summary>
		/// Metodo necessario per il supporto della finestra di progettazione. Non modificare
		/// il contenuto del metodo con l'editor di codice.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceKindConfiguration));
			ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
			ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
			this.clientPanel = new DevExpress.XtraEditors.PanelControl();
			this.grdDeviceKindsControl = new DevExpress.XtraGrid.GridControl();
			this.grdDeviceKindsView = new DevExpress.XtraGrid.Views.Grid.GridView();
			pnbnt = new DevExpress.XtraEditors.PanelControl();
			this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
			this.ImageSelection = new System.Windows.Forms.OpenFileDialog();
			((System.ComponentModel.ISupportInitialize)(ribbon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
			this.clientPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grdDeviceKindsControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.grdDeviceKindsView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(pnbnt)).BeginInit();
			pnbnt.SuspendLayout();
			this.SuspendLayout();
			// 
			// ribbon
			// 
			resources.ApplyResources(ribbon, "ribbon");
			ribbon.ExpandCollapseItem.Id = 0;
			ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {ribbon.ExpandCollapseItem});
			ribbon.MaxItemId = 1;
			ribbon.Name = "ribbon";
			ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
			ribbon.ShowCategoryInCaption = false;
			ribbon.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Show;
			ribbon.ShowToolbarCustomizeItem = false;
			ribbon.StatusBar = ribbonStatusBar;
			ribbon.Toolbar.ShowCustomizeItem = false;
			ribbon.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
			// 
			// ribbonStatusBar
			// 
			resources.ApplyResources(ribbonStatusBar, "ribbonStatusBar");
			ribbonStatusBar.Name = "ribbonStatusBar";
			ribbonStatusBar.Ribbon = ribbon;
			// 
			// clientPanel
			// 
			this.clientPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.clientPanel.Controls.Add(this.grdDeviceKindsControl);
			this.clientPanel.Controls.Add(pnbnt);
			resources.ApplyResources(this.clientPanel, "clientPanel");
			this.clientPanel.Name = "clientPanel";
			// 
			// grdDeviceKindsControl
			// 
			resources.ApplyResources(this.grdDeviceKindsControl, "grdDeviceKindsControl");
			// 
			this.grdDeviceKindsControl.EmbeddedNavigator.Margin = ((System.Windows.Forms.Padding)(resources.GetObject("grdDeviceKindsControl.EmbeddedNavigator.Margin")));
			this.grdDeviceKindsControl.MainView = this.grdDeviceKindsView;
			this.grdDeviceKindsControl.MenuManager = ribbon;
			this.grdDeviceKindsControl.Name = "grdDeviceKindsControl";
			this.grdDeviceKindsControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdDeviceKindsView});
			// 
			// grdDeviceKindsView
			// 
			this.grdDeviceKindsView.GridControl = this.grdDeviceKindsControl;
			this.grdDeviceKindsView.Name = "grdDeviceKindsView";
			this.grdDeviceKindsView.CalcRowHeight += new DevExpress.XtraGrid.Views.Grid.RowHeightEventHandler(this.grdDeviceKindsView_CalcRowHeight);
			this.grdDeviceKindsView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.grdDeviceKindsView_ShowingEditor);
			// 
			// pnbnt
			// 
			pnbnt.Controls.Add(this.btnEsc);
			resources.ApplyResources(pnbnt, "pnbnt");
			pnbnt.Name = "pnbnt";
			// 
			// btnEsc
			// 
			this.btnEsc.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnEsc.Appearance.Font")));
			this.btnEsc.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnEsc.Appearance.ForeColor")));
			this.btnEsc.Appearance.Options.UseFont = true;
			this.btnEsc.Appearance.Options.UseForeColor = true;
			this.btnEsc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btnEsc, "btnEsc");
			this.btnEsc.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnEsc.ImageOptions.Image")));
			this.btnEsc.Name = "btnEsc";
			this.btnEsc.Click += new System.EventHandler(this.btnEsc_Click);
			// 
			// DeviceKindConfiguration
			// 
			this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnEsc;
			this.ControlBox = false;
			this.Controls.Add(this.clientPanel);
			this.Controls.Add(ribbonStatusBar);
			this.Controls.Add(ribbon);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeviceKindConfiguration";
			this.Ribbon = ribbon;
			this.StatusBar = ribbonStatusBar;
			this.Load += new System.EventHandler(this.DeviceKindConfiguration_Load);
			((System.ComponentModel.ISupportInitialize)(ribbon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
			this.clientPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.grdDeviceKindsControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.grdDeviceKindsView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(pnbnt)).EndInit();
			pnbnt.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

        #region Controlli Interfaccia
        // IMPORTANTE: Non cambiare nome a questi controlli senno' sballano i riferimenti del visuale (.resx)
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
		private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
		private DevExpress.XtraEditors.PanelControl clientPanel;
		private DevExpress.XtraGrid.GridControl grdDeviceKindsControl;
		private DevExpress.XtraGrid.Views.Grid.GridView grdDeviceKindsView;
        /// <summary>
        /// Checked for null in Dispose before it is disposed.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// One file dialog is shared by both image handlers, each of which sets its folder and
        /// filter again before showing it.
        /// </summary>
        private OpenFileDialog ImageSelection;
		/// <summary>
		/// Panel that holds btnEsc.
		/// </summary>
		private PanelControl pnbnt;
		private SimpleButton btnEsc;
        #endregion
    }
		#endregion

}
