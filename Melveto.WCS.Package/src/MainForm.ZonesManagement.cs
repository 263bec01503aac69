/*
 * Builds the zone-management panel and lays out one box per environment for the selected view.
 * OpenZonesManagement sets the caption and icon and builds the nav bar groups once: one group per
 * area, walked depth-first, plus a trailing group for environments without an area. It then calls
 * LoadRestoreZonesManagementViewControls, which either replays boxes cached in
 * WCSZonesManagement.Instance or queries the database and creates new boxes. Afterwards
 * CheckZonesManagementGroupsHeight hides empty groups, applies the per-view heights stored in each
 * group's Tag, and on a first load records groups and boxes into the cache. The custom-environment
 * and technical-area views skip the nav bar and place boxes straight into scrlcGestioneZone, while
 * _listIndexSupervisioni collects the environment IDs shown by the current load.
 */
using BIG.Database.Classes;
using BIG.Database.WCS.Models;
using BIG.Static.Enum;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraNavBar;
using MultiLang;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Melveto.WCS.Package.AnalyticDevice;
using Melveto.WCSComponents;

namespace Melveto.WCS.Package;

public partial class MainForm : RibbonForm
{






















	/// <summary>
	/// Undoes the loading state entered at the start of OpenZonesManagement by re-enabling the
	/// ribbon, menus and zone controls. Because OpenZonesManagement calls it from its finally
	/// block, it also runs after a logged loading failure.
	/// </summary>
	private void ZonesManagementLoadingEnd()
	{
		try
		{
			((Control)ribbon).Enabled = true;
			((Control)navLeftMenu).Enabled = true;
			((Control)grpPlanner).Enabled = true;
			((Control)scrlcGestioneZone).Visible = true;
			((Control)grpbtnGestioneZone).Enabled = true;
			((Control)scrlButtomTab).Enabled = true;
			((Control)pnButtonFilterSort).Enabled = true;
			CloseFormWaiting();
			ShowClientPanel();
			((Control)this).Cursor = Cursors.Default;
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex);
		}
	}

	/// <summary>
	/// Entry point for showing a view: sets the caption, image and matching toggle button, then
	/// fills the panel. Room and common-area variants share an icon, a caption and a button, so the
	/// tab selection is what GetCurrentZonesManagementView later uses to tell them apart.
	/// </summary>
	private void OpenZonesManagement(ZonesManagementView View)
	{
		try
		{
			Image image = null;
			string text = null;
			ZonesManagementLoadingStart();
			switch (View)
			{
			case ZonesManagementView.TemperatureRoom:
			case ZonesManagementView.TemperatureCommonArea:
				// Image.FromFile throws if the icon file is missing. The catch logs it, the
				// caption is left as it was, and the finally block still restores the UI.
				image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Zonelist_Clima.png"));
				text = ml.ml_string(964, "Gestione Zone - Temperature");
				btnTemperature.Checked = true;
				break;
			case ZonesManagementView.WindowRoom:
			case ZonesManagementView.WindowCommonArea:
				image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Zonelist_Window.png"));
				text = ml.ml_string(962, "Gestione Zone - Finestre");
				btnFinestra.Checked = true;
				break;
			case ZonesManagementView.CleanRoom:
			case ZonesManagementView.CleanCommonArea:
				image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Zonelist_Roomcleaning.png"));
				text = ml.ml_string(965, "Gestione Zone - Pulizia");
				btnPulizia.Checked = true;
				break;
			case ZonesManagementView.Presence:
				image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Zonelist_Client_In.png"));
				text = ml.ml_string(957, "Gestione Zone - Presenza");
				btnPresenzaCamere.Checked = true;
				break;
			case ZonesManagementView.All:
				image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Zonelist_All.png"));
				text = ml.ml_string(959, "Gestione Zone - All");
				btnRiepilogativaCamera.Checked = true;
				break;
			// The custom-environment and technical-area views check no view button but enable
			// btnExtended instead.
			case ZonesManagementView.CustomEnvironment:
				image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Zonelist_All.png"));
				text = ml.ml_string(970, "Gestione Zone - Ambienti Personalizzati");
				((Control)btnExtended).Enabled = true;
				break;
			case ZonesManagementView.TechnicalArea:
				image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Zonelist_All.png"));
				text = ml.ml_string(969, "Gestione Zone - Aree Tecniche");
				((Control)btnExtended).Enabled = true;
				break;
			}
			// For a View value matched by no case, image and text stay null, so the caption image
			// and text are cleared.
			grpCaselline.CaptionImage = image;
			((Control)grpCaselline).Text = text;
			// Special views lay their boxes directly into scrlcGestioneZone. Calling
			// LoadNavBarGroups for them would put the nav bar back as the scroll container's only
			// child.
			if (View != ZonesManagementView.CustomEnvironment && View != ZonesManagementView.TechnicalArea)
			{
				LoadNavBarGroups();
			}
			((Control)grpVistaDettaglioCamera).Visible = false;
			((Control)grpGestioneZone).Visible = true;
			// The flag is true only while controls are loaded or restored.
			// LoadRestoreZonesManagementViewControls catches its own exceptions, so the reset on
			// the next line is always reached.
			Globals.LoadCaselline = true;
			LoadRestoreZonesManagementViewControls(View);
			Globals.LoadCaselline = false;
			((Control)navBarGestioneZone).Visible = true;
			RefreshNavBarGroup();
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex);
		}
		finally
		{
			ZonesManagementLoadingEnd();
		}
	}

	/// <summary>
	/// Makes the nav bar the scroll container's only child and builds groups only when it has none.
	/// That means root areas (PARENT_AREA IS NULL), each followed by its descendants, and then the
	/// group for environments without an area.
	/// </summary>
	private void LoadNavBarGroups()
	{
		// BeginUpdate and EndUpdate batch the group changes. EndUpdate sits outside the try block,
		// so it runs even after a logged exception.
		navBarGestioneZone?.BeginUpdate();
		List<BIGAreaDB> areasList = null;
		try
		{
			((Control)scrlcGestioneZone).Controls.Clear();
			((Control)scrlcGestioneZone).Controls.Add((Control)(object)navBarGestioneZone);
			if (((CollectionBase)navBarGestioneZone.Groups).Count == 0)
			{
				// If the area query fails, only the without-area group is created.
				if (Globals.BigQuery.GetAreasByWhereClause("PARENT_AREA IS NULL", out areasList, false))
				{
					foreach (BIGAreaDB item in areasList)
					{
						AddNewAreaGroup(item);
						AddNewChildAreaGroup(((BIGAbstractClassDB)item).ID);
					}
				}
				// The group is named through GetNavbarGroupID(-1), so
				// LoadZonesManagementGroupEnvironments with AreaID -1 finds it by the same name.
				NavBarGroup val = navBarGestioneZone.Groups.Add();
				val.GroupStyle = (NavBarGroupStyle)5;
				val.AppearanceBackground.BackColor = Color.Transparent;
				((ComponentCollectionItem)val).Name = GetNavbarGroupID(-1);
				((NavElement)val).Caption = ml.ml_string(1225, "Ambienti non associati ad aree");
				((NavElement)val).Visible = true;
				val.Expanded = true;
				((NavElement)val).Appearance.TextOptions.HAlignment = (HorzAlignment)1;
				((NavElement)val).Appearance.Font = ((Control)btnTabCamere).Font;
				navBarGestioneZone.Groups.Add(val);
			}
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex);
		}
		navBarGestioneZone?.EndUpdate();
	}

	/// <summary>
	/// Empties and detaches every group's container so the next view load starts from groups with
	/// no boxes. Controls.Clear only removes the boxes from the container, which lets a restored
	/// view add the cached instances again.
	/// </summary>
	private void ClearAllNavBarGroup()
	{
		try
		{
			if (navBarGestioneZone.Groups != null)
			{
				navBarGestioneZone.BeginUpdate();
				foreach (NavBarGroup group in (CollectionBase)navBarGestioneZone.Groups)
				{
					((Control)group.ControlContainer)?.Controls.Clear();
					group.ControlContainer = null;
				}
				navBarGestioneZone.EndUpdate();
			}
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex);
		}
	}

	/// <summary>
	/// Gives the named group an empty container before new boxes are added: it creates one when
	/// none exists and otherwise clears the existing one.
	/// </summary>
	private void ClearZonesManagementGroupControls(string GroupID)
	{
		navBarGestioneZone?.BeginUpdate();
		try
		{
			if (navBarGestioneZone.Groups[GroupID].ControlContainer == null)
			{
				navBarGestioneZone.Groups[GroupID].ControlContainer = new NavBarGroupControlContainer();
			}
			else
			{
				((Control)navBarGestioneZone.Groups[GroupID].ControlContainer).Controls.Clear();
			}
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex);
		}
		navBarGestioneZone?.EndUpdate();
	}

	/// <summary>
	/// Adds one group named from the area ID and captioned with the area description. Areas with
	/// ParentArea below 1 get alignment value 2 and the navigation header font.
	/// CheckZonesManagementGroupsHeight keeps groups with that alignment visible even when empty,
	/// while other empty groups are hidden.
	/// </summary>
	private void AddNewAreaGroup(BIGAreaDB CurrentArea)
	{
		try
		{
			NavBarGroup val = navBarGestioneZone.Groups.Add();
			val.GroupStyle = (NavBarGroupStyle)5;
			val.AppearanceBackground.BackColor = Color.Transparent;
			((ComponentCollectionItem)val).Name = GetNavbarGroupID(((BIGAbstractClassDB)CurrentArea).ID);
			((NavElement)val).Caption = CurrentArea.CustomAreaDescription;
			((NavElement)val).Visible = true;
			val.Expanded = true;
			if (CurrentArea.ParentArea < 1)
			{
				((NavElement)val).Appearance.TextOptions.HAlignment = (HorzAlignment)2;
				((NavElement)val).Appearance.Font = navLeftMenu.Appearance.NavigationPaneHeader.Font;
			}
			else
			{
				((NavElement)val).Appearance.TextOptions.HAlignment = (HorzAlignment)1;
				((NavElement)val).Appearance.Font = ((Control)btnTabCamere).Font;
			}
			navBarGestioneZone.Groups.Add(val);
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex);
		}
	}

	/// <summary>
	/// Recursive pre-order walk: each child group is added immediately before its own children, so
	/// the nav bar order follows the area tree depth-first.
	/// </summary>
	private void AddNewChildAreaGroup(int ParentAreaID)
	{
		List<BIGAreaDB> childAreasList = null;
		if (Globals.BigQuery.GetChildAreasByIDArea(ParentAreaID, out childAreasList, false))
		{
			foreach (BIGAreaDB item in childAreasList)
			{
				AddNewAreaGroup(item);
				AddNewChildAreaGroup(((BIGAbstractClassDB)item).ID);
			}
		}
	}

	/// <summary>
	/// Both paths append to _listIndexSupervisioni and add boxes to group containers, so both are
	/// cleared first. Restored views pass SaveAllControls false because their cache entry already
	/// exists, while first loads pass true so their result gets cached.
	/// </summary>
	public void LoadRestoreZonesManagementViewControls(ZonesManagementView View)
	{
		try
		{
			_listIndexSupervisioni.Clear();
			ClearAllNavBarGroup();
			if (WCSZonesManagement.Instance.ViewHasSaveData(View))
			{
				RestoreZonesManagementViewControls(View);
				CheckZonesManagementGroupsHeight(View, SaveAllControls: false);
			}
			else
			{
				LoadZonesManagementViewControls(View);
				CheckZonesManagementGroupsHeight(View, SaveAllControls: true);
			}
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex);
		}
	}

	/// <summary>
	/// For every group, an empty or missing container collapses the group to height 0 and drops the
	/// container. A group with boxes takes its height for this view from its Tag array and is
	/// shown. When SaveAllControls is set, the group name and then its boxes, in container order,
	/// are recorded so a later restore replays the same order.
	/// </summary>
	private void CheckZonesManagementGroupsHeight(ZonesManagementView View, bool SaveAllControls)
	{
		navBarGestioneZone?.BeginUpdate();
		try
		{
			foreach (NavBarGroup group in (CollectionBase)navBarGestioneZone.Groups)
			{
				if (group.ControlContainer == null || ((Control)group.ControlContainer).Controls.Count == 0)
				{
					group.GroupClientHeight = 0;
					group.ControlContainer = null;
					// Only groups without alignment value 2 are hidden, which AddNewAreaGroup
					// gives to top-level areas, so top-level headers stay visible when empty.
					if (((NavElement)group).Appearance.TextOptions.HAlignment != (HorzAlignment)2)
					{
						((NavElement)group).Visible = false;
					}
					continue;
				}
				if (((NavElement)group).Tag != null)
				{
					// Tag holds the int[] written by SetZonesManagementViewGroupHeight, indexed by
					// the numeric value of the view.
					int[] array = ((NavElement)group).Tag as int[];
					group.GroupClientHeight = array[(int)View];
				}
				((NavElement)group).Visible = true;
				((Control)group.ControlContainer).Refresh();
				if (!SaveAllControls)
				{
					continue;
				}
				WCSZonesManagement.Instance.AddGroupSaveDataIntoView(View, ((ComponentCollectionItem)group).Name);
				foreach (Control control in ((Control)group.ControlContainer).Controls)
				{
					WCSZonesManagement.Instance.AddControlSaveDataIntoViewGroup(View, ((ComponentCollectionItem)group).Name, control);
				}
			}
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex);
		}
		navBarGestioneZone?.EndUpdate();
	}

	/// <summary>
	/// Restores a special view by putting the cached boxes back into the scroll container in a flow
	/// layout. The layout starts at (0,0), uses the fixed width CUSTOM_BOX_WIDTH and a row height
	/// of 84 in extended mode or 71 otherwise, and wraps when the next box would reach the
	/// container width minus 30.
	/// </summary>
	private void RestoreZonesManagementGroupSpecialEnvironments(ZonesManagementView View)
	{
		try
		{
			((Control)scrlcGestioneZone).Controls.Clear();
			if (!WCSZonesManagement.Instance.GetViewSaveData(View, out var ViewSaveData))
			{
				return;
			}
			// Records the current sort direction on the cached view before its control list is
			// read.
			ViewSaveData.SortAsc = !btnSortDescending.Checked;
			ViewSaveData.GetControlsList(out var ControlList);
			int num = 0;
			int num2 = 0;
			int num3 = CUSTOM_BOX_WIDTH;
			int num4 = (btnExtended.Checked ? 84 : 71);
			int num5 = ((Control)scrlcGestioneZone).Width - 30;
			for (int i = 0; i < ControlList.Count; i++)
			{
				ZonesManagementBox zonesManagementBox = (ControlList[i] as ZonesManagementBox)!;
				// Each box's Name holds its environment ID as text, which is parsed back into the
				// list of shown IDs.
				_listIndexSupervisioni.Add(Convert.ToInt32(((Control)zonesManagementBox).Name));
				zonesManagementBox.ShowNameLabel = btnExtended.Checked;
				if (num + num3 >= num5)
				{
					num = 0;
					num2 += num4;
				}
				((Control)zonesManagementBox).Location = new Point(num, num2);
				num += num3;
				((Control)scrlcGestioneZone).Controls.Add((Control)(object)zonesManagementBox);
				// Each box is passed back to the cached view together with its index and a null
				// group, since special views have no nav bar group.
				ViewSaveData.SaveControlIntoGroup(null, i, zonesManagementBox);
			}
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex);
		}
	}

	/// <summary>
	/// Dispatches on the view. Special views restore into the scroll container, and the others
	/// replay each cached group in cached order. A view with no group data returns without placing
	/// anything.
	/// </summary>
	private void RestoreZonesManagementViewControls(ZonesManagementView View)
	{
		try
		{
			if (View == ZonesManagementView.CustomEnvironment || View == ZonesManagementView.TechnicalArea)
			{
				RestoreZonesManagementGroupSpecialEnvironments(View);
				return;
			}
			if (!WCSZonesManagement.Instance.GetViewGroupsSaveData(View, out var ViewGroupSaveData))
			{
				return;
			}
			{
				foreach (WCSZonesManagementGroup item in ViewGroupSaveData)
				{
					item.SortAsc = !btnSortDescending.Checked;
					RestoreZonesManagementGroupControls(View, item.GroupID, item.ControlsList);
				}
				return;
			}
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex);
		}
	}

	/// <summary>
	/// Replays cached boxes into one group with the same flow layout as the load path. It uses a
	/// 5-pixel margin, a limit of the container width minus 30, a wrap when x plus width reaches
	/// the limit, and a final height of last row top plus row height plus margin. For example, with
	/// a limit of 400 and TemperatureRoom boxes of two thermostats (152 wide), boxes sit at x=5 and
	/// x=157. The third wraps to (5,87) when not extended, giving a height of 87+82+5=174.
	/// </summary>
	private void RestoreZonesManagementGroupControls(ZonesManagementView View, string GroupID, List<Control> GroupControlsList)
	{
		try
		{
			int num = 5;
			int num2 = num;
			int num3 = num;
			int num4 = ((Control)scrlcGestioneZone).Width - 30;
			int num5 = 0;
			int num6 = 0;
			ZonesManagementBox val = null;
			// Defaults used before any box is read. The per-box switch below overrides them for
			// each box.
			switch (View)
			{
			case ZonesManagementView.TemperatureRoom:
			case ZonesManagementView.TemperatureCommonArea:
			case ZonesManagementView.All:
				num6 = (btnExtended.Checked ? 95 : 82);
				break;
			case ZonesManagementView.WindowRoom:
			case ZonesManagementView.CleanRoom:
			case ZonesManagementView.Presence:
				num5 = 76;
				num6 = (btnExtended.Checked ? 84 : 71);
				break;
			case ZonesManagementView.WindowCommonArea:
			case ZonesManagementView.CleanCommonArea:
				num5 = CUSTOM_BOX_WIDTH;
				num6 = (btnExtended.Checked ? 84 : 71);
				break;
			}
			foreach (Control GroupControls in GroupControlsList)
			{
				val = (GroupControls as ZonesManagementBox)!;
				switch (View)
				{
				case ZonesManagementView.TemperatureRoom:
					num5 = 76 * ((GroupControls as ThermostatBox)!).NumberOfthermostat;
					num6 = (btnExtended.Checked ? 95 : 82);
					break;
				case ZonesManagementView.TemperatureCommonArea:
					// A common area with a single thermostat is given double width (152),
					// mirroring the load path where 76 is doubled.
					if (((GroupControls as ThermostatBox)!).NumberOfthermostat == 1)
					{
						num5 = 152;
					}
					else
					{
						num5 = 76 * ((GroupControls as ThermostatBox)!).NumberOfthermostat;
					}
					num6 = (btnExtended.Checked ? 95 : 82);
					break;
				case ZonesManagementView.WindowRoom:
				case ZonesManagementView.CleanRoom:
				case ZonesManagementView.Presence:
					num5 = 76;
					num6 = (btnExtended.Checked ? 84 : 71);
					break;
				case ZonesManagementView.WindowCommonArea:
				case ZonesManagementView.CleanCommonArea:
					num5 = CUSTOM_BOX_WIDTH;
					num6 = (btnExtended.Checked ? 84 : 71);
					break;
				case ZonesManagementView.All:
					// Summary boxes add 25 to the thermostat width, as in
					// LoadZonesManagementGroupControls, so restored and freshly loaded layouts
					// match.
					num5 = 76 * ((GroupControls as SummaryBox)!).NumberOfthermostat + 25;
					num6 = (btnExtended.Checked ? 95 : 82);
					break;
				}
				_listIndexSupervisioni.Add(Convert.ToInt32(((Control)val).Name));
				if (num2 + num5 >= num4)
				{
					num2 = num;
					num3 += num6;
				}
				val.ShowNameLabel = btnExtended.Checked;
				((Control)val).Location = new Point(num2, num3);
				// The container is recreated here because ClearAllNavBarGroup set it to null
				// before the restore.
				if (navBarGestioneZone.Groups[GroupID].ControlContainer == null)
				{
					navBarGestioneZone.Groups[GroupID].ControlContainer = new NavBarGroupControlContainer();
				}
				((Control)navBarGestioneZone.Groups[GroupID].ControlContainer).Controls.Add((Control)(object)val);
				num2 += num5;
			}
			SetZonesManagementViewGroupHeight(View, GroupID, num3 + num6 + num);
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex);
		}
	}

	/// <summary>
	/// Loads a special view from the database and lays out one simple box per environment in the
	/// scroll container, then caches the result under a null group.
	/// </summary>
	private void LoadZonesManagementGroupSpecialEnvironments(ZonesManagementView View)
	{
		List<BIGEnvironmentDB> environmentsList = null;
		try
		{
			((Control)scrlcGestioneZone).Controls.Clear();
			// The ordering left-pads N_ROOM with zeros to 25 characters, so room numbers sort
			// numerically. For example, "9" becomes …0009 and "10" becomes …0010, so 9 sorts
			// before 10.
			string str = "";
			if (btnSortDescending.Checked)
			{
				str = "DESC";
			}
			WCSZonesManagement.Instance.SetViewSortAsc(View, !btnSortDescending.Checked);
			// Customized is the default, so any view other than TechnicalArea queries customized
			// environments.
			EnvironmentType environmentType = EnvironmentType.Customized;
			if (View == ZonesManagementView.CustomEnvironment)
			{
				environmentType = EnvironmentType.Customized;
			}
			else if (View == ZonesManagementView.TechnicalArea)
			{
				environmentType = EnvironmentType.TechnicalArea;
			}
			string text = $"TYPE_ENVIRONMENT={(int)environmentType} ORDER BY LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM {str}";
			// The exclusion clause is added only when InvisibleIdEnvs has characters. Its text is
			// inserted as-is into the NOT IN list.
			if (Globals.InvisibleIdEnvs.Length > 0)
			{
				text = $"ID NOT IN ({Globals.InvisibleIdEnvs}) AND " + text;
			}
			// On query failure the method returns before AddViewSaveData, so no cache entry exists
			// and the next open queries again.
			if (!Globals.BigQuery.GetEnvironmentsByWhereClause(text, out environmentsList))
			{
				return;
			}
			int num = 0;
			int num2 = 0;
			int num3 = CUSTOM_BOX_WIDTH;
			int num4 = (btnExtended.Checked ? 84 : 71);
			int num5 = ((Control)scrlcGestioneZone).Width - 30;
			foreach (BIGEnvironmentDB item in environmentsList)
			{
				_listIndexSupervisioni.Add(((BIGAbstractClassDB)item).ID);
				if (num + num3 >= num5)
				{
					num = 0;
					num2 += num4;
				}
				// The constructor receives the scroll container and the position. The loop at the
				// end then caches whatever controls that container holds.
				AnalyticDevice_Simple analyticDevice_Simple = new AnalyticDevice_Simple(item, scrlcGestioneZone, new Point(num, num2), btnExtended.Checked, num3);
				analyticDevice_Simple.Click += GenericAnalyticDeviceRoom_Click;
				num += num3;
			}
			WCSZonesManagement.Instance.AddViewSaveData(View);
			foreach (Control control in ((Control)scrlcGestioneZone).Controls)
			{
				WCSZonesManagement.Instance.AddControlSaveDataIntoViewGroup(View, null, control);
			}
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex);
		}
	}

	/// <summary>
	/// Loads a normal view: each area returned for parent ID -1, recursively, and then the
	/// environments without an area last.
	/// </summary>
	private void LoadZonesManagementViewControls(ZonesManagementView View)
	{
		List<BIGAreaDB> childAreasList = null;
		try
		{
			if (View == ZonesManagementView.CustomEnvironment || View == ZonesManagementView.TechnicalArea)
			{
				LoadZonesManagementGroupSpecialEnvironments(View);
				return;
			}
			if (Globals.BigQuery.GetChildAreasByIDArea(-1, out childAreasList, false))
			{
				foreach (BIGAreaDB item in childAreasList)
				{
					LoadZonesManagementGroupEnvironments(View, ((BIGAbstractClassDB)item).ID);
				}
			}
			LoadZonesManagementGroupEnvironments(View, -1);
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex);
		}
	}

	/// <summary>
	/// Prepares the area's group container and loads its environments, or those without an area
	/// when AreaID is -1. It then recurses into child areas, except for -1, which has no children
	/// to walk.
	/// </summary>
	private void LoadZonesManagementGroupEnvironments(ZonesManagementView View, int AreaID)
	{
		List<BIGAreaDB> childAreasList = null;
		try
		{
			string navbarGroupID = GetNavbarGroupID(AreaID);
			List<BIGEnvironmentDB> EnvironmentsList = null;
			bool flag = false;
			ClearZonesManagementGroupControls(navbarGroupID);
			if (AreaID == -1)
			{
				if (Globals.BigQuery.GetEnvironmentsWithoutArea(btnSortDescending.Checked, out EnvironmentsList))
				{
					flag = true;
				}
			}
			else if (Globals.BigQuery.GetEnvironmentsByIDArea(AreaID, btnSortDescending.Checked, out EnvironmentsList))
			{
				flag = true;
			}
			// If the query fails, the group keeps an empty container, which
			// CheckZonesManagementGroupsHeight later collapses.
			if (flag)
			{
				LoadZonesManagementGroupControls(View, navbarGroupID, EnvironmentsList);
			}
			if (AreaID != -1 && Globals.BigQuery.GetChildAreasByIDArea(AreaID, out childAreasList, false))
			{
				foreach (BIGAreaDB item in childAreasList)
				{
					LoadZonesManagementGroupEnvironments(View, ((BIGAbstractClassDB)item).ID);
				}
			}
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex);
		}
	}

	/// <summary>
	/// Creates one device box per visible environment, of room type or, for the three common-area
	/// views, common-area type, inside the named group. Widths are fixed for window, cleaning and
	/// presence views. For temperature and summary views they come from the thermostat count, with
	/// zero counted as one. For example, TemperatureCommonArea gives 76×2=152 for one thermostat
	/// and 76×3=228 for three, and All gives 76×2+25=177 for two.
	/// </summary>
	private void LoadZonesManagementGroupControls(ZonesManagementView View, string GroupID, List<BIGEnvironmentDB> EnvironmentsList)
	{
		try
		{
			int num = 5;
			int num2 = num;
			int num3 = num;
			int num4 = ((Control)scrlcGestioneZone).Width - 30;
			int num5 = 0;
			int num6 = 0;
			int num7 = 0;
			int num8 = 0;
			List<ThermostatDevice> thermostatsList = null;
			bool flag = false;
			EnvironmentType environmentType = EnvironmentType.Room;
			switch (View)
			{
			case ZonesManagementView.TemperatureCommonArea:
			case ZonesManagementView.WindowCommonArea:
			case ZonesManagementView.CleanCommonArea:
				environmentType = EnvironmentType.CommonArea;
				break;
			}
			WCSZonesManagement.GetVisibleEnvironments(EnvironmentsList, out var VisibleEnvironmentsList, environmentType);
			switch (View)
			{
			case ZonesManagementView.TemperatureRoom:
			case ZonesManagementView.TemperatureCommonArea:
			case ZonesManagementView.All:
				num6 = (btnExtended.Checked ? 95 : 82);
				break;
			case ZonesManagementView.WindowRoom:
			case ZonesManagementView.CleanRoom:
			case ZonesManagementView.Presence:
				num5 = 76;
				num6 = (btnExtended.Checked ? 84 : 71);
				break;
			case ZonesManagementView.WindowCommonArea:
			case ZonesManagementView.CleanCommonArea:
				num5 = CUSTOM_BOX_WIDTH;
				num6 = (btnExtended.Checked ? 84 : 71);
				break;
			}
			foreach (BIGEnvironmentDB item in VisibleEnvironmentsList)
			{
				_listIndexSupervisioni.Add(((BIGAbstractClassDB)item).ID);
				flag = true;
				if (View == ZonesManagementView.TemperatureRoom || View == ZonesManagementView.TemperatureCommonArea || View == ZonesManagementView.All)
				{
					// The boolean result is not checked. thermostatsList feeds the count and the
					// thermostat and summary boxes.
					Globals.BigQuery.GetThermostatDevicesByIdEnvironment(((BIGAbstractClassDB)item).ID, true, out thermostatsList);
					if (thermostatsList.Count == 0)
					{
						num8 = 1;
					}
					else
					{
						num8 = thermostatsList.Count;
					}
					num7 = 76;
					if (View == ZonesManagementView.TemperatureCommonArea && num8 == 1)
					{
						num7 *= 2;
					}
					num5 = num7 * num8;
					if (View == ZonesManagementView.All)
					{
						num5 += 25;
					}
				}
				// Wrapping checks the box's right edge before placing it, so a box never starts a
				// row it would overflow, except when it is the first in the row.
				if (num2 + num5 >= num4)
				{
					num2 = num;
					num3 += num6;
				}
				switch (View)
				{
				case ZonesManagementView.TemperatureRoom:
				case ZonesManagementView.TemperatureCommonArea:
				{
					// The thermostat box receives the per-thermostat width num7 and the count, not
					// the total width num5.
					AnalyticDevice_Thermostat analyticDevice_Thermostat = new AnalyticDevice_Thermostat(item, navBarGestioneZone.Groups[GroupID], new Point(num2, num3), thermostatsList, num8, btnExtended.Checked, num7);
					analyticDevice_Thermostat.Click += GenericAnalyticDeviceRoom_Click;
					break;
				}
				case ZonesManagementView.WindowRoom:
				case ZonesManagementView.WindowCommonArea:
				{
					AnalyticDevice_Window analyticDevice_Window = new AnalyticDevice_Window(item, navBarGestioneZone.Groups[GroupID], new Point(num2, num3), btnExtended.Checked, num5);
					analyticDevice_Window.Click += GenericAnalyticDeviceRoom_Click;
					break;
				}
				case ZonesManagementView.CleanRoom:
				case ZonesManagementView.CleanCommonArea:
				{
					AnalyticDevice_Cleaning analyticDevice_Cleaning = new AnalyticDevice_Cleaning(item, navBarGestioneZone.Groups[GroupID], new Point(num2, num3), btnExtended.Checked, num5);
					analyticDevice_Cleaning.Click += GenericAnalyticDeviceRoom_Click;
					break;
				}
				case ZonesManagementView.Presence:
				{
					AnalyticDevice_Presence analyticDevice_Presence = new AnalyticDevice_Presence(item, navBarGestioneZone.Groups[GroupID], new Point(num2, num3), btnExtended.Checked);
					analyticDevice_Presence.Click += GenericAnalyticDeviceRoom_Click;
					break;
				}
				case ZonesManagementView.All:
				{
					AnalyticDevice_Summary analyticDevice_Summary = new AnalyticDevice_Summary(item, navBarGestioneZone.Groups[GroupID], new Point(num2, num3), thermostatsList, num8, btnExtended.Checked);
					analyticDevice_Summary.Click += GenericAnalyticDeviceRoom_Click;
					break;
				}
				}
				num2 += num5;
			}
			// flag is set only when at least one visible environment was placed. Otherwise the
			// container height becomes 0 and the group's Tag height for this view is left
			// unchanged.
			if (flag)
			{
				SetZonesManagementViewGroupHeight(View, GroupID, num3 + num6 + num);
				return;
			}
			((Control)navBarGestioneZone.Groups[GroupID].ControlContainer).Height = 0;
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex);
		}
	}

	/// <summary>
	/// Maps the checked tab and view buttons back to a view, with the first checked button winning.
	/// The rooms tab allows five views and the common-areas tab three, and anything else returns
	/// Undefined.
	/// </summary>
	private ZonesManagementView GetCurrentZonesManagementView()
	{
		ZonesManagementView result = ZonesManagementView.Undefined;
		try
		{
			if (btnTabCamere.Checked)
			{
				if (btnTemperature.Checked)
				{
					result = ZonesManagementView.TemperatureRoom;
				}
				else if (btnFinestra.Checked)
				{
					result = ZonesManagementView.WindowRoom;
				}
				else if (btnPulizia.Checked)
				{
					result = ZonesManagementView.CleanRoom;
				}
				else if (btnPresenzaCamere.Checked)
				{
					result = ZonesManagementView.Presence;
				}
				else if (btnRiepilogativaCamera.Checked)
				{
					result = ZonesManagementView.All;
				}
			}
			else if (btnTabAreeComuni.Checked)
			{
				if (btnTemperature.Checked)
				{
					result = ZonesManagementView.TemperatureCommonArea;
				}
				else if (btnFinestra.Checked)
				{
					result = ZonesManagementView.WindowCommonArea;
				}
				else if (btnPulizia.Checked)
				{
					result = ZonesManagementView.CleanCommonArea;
				}
			}
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex);
		}
		return result;
	}

	/// <summary>
	/// Group names must match between AddNewAreaGroup, LoadNavBarGroups and the loaders. Every
	/// negative ID maps to the single without-area group.
	/// </summary>
	private string GetNavbarGroupID(int AreaID)
	{
		if (AreaID < 0)
		{
			return $"groupWithoutArea";
		}
		return $"groupArea{AreaID}";
	}

	/// <summary>
	/// Sets both the container height and the group client height, and stores the value in the
	/// group's Tag int[8] at the view's index. CheckZonesManagementGroupsHeight can then reapply it
	/// when the view is restored without reloading. A view value outside 0–7 throws and is logged.
	/// </summary>
	private void SetZonesManagementViewGroupHeight(ZonesManagementView View, string GroupID, int GroupHeight)
	{
		navBarGestioneZone?.BeginUpdate();
		try
		{
			((Control)navBarGestioneZone.Groups[GroupID].ControlContainer).Height = GroupHeight;
			navBarGestioneZone.Groups[GroupID].GroupClientHeight = GroupHeight;
			if (((NavElement)navBarGestioneZone.Groups[GroupID]).Tag == null)
			{
				((NavElement)navBarGestioneZone.Groups[GroupID]).Tag = new int[8];
			}
			(((NavElement)navBarGestioneZone.Groups[GroupID]).Tag as int[])[(int)View] = GroupHeight;
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex);
		}
		navBarGestioneZone?.EndUpdate();
	}
}
