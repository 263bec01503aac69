// The cache of the zone-management views (the tiles built for each ZonesManagementView, by
// nav-bar group), written from its callers in MainForm: a view built once is restored from here
// instead of being queried again, until its saved data is cleared.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static.Enum;

namespace Melveto.WCS.Package
{
    /// <summary>The saved tiles of one nav-bar group of a view (GroupID null: the view's own list).</summary>
    public class WCSZonesManagementGroup
    {
        public WCSZonesManagementGroup(string groupID)
        {
            GroupID = groupID;
        }

        public string GroupID { get; private set; }

        public List<Control> ControlsList { get; } = new List<Control>();

        public bool SortAsc { get; set; } = true;
    }

    /// <summary>The saved groups and tiles of one view.</summary>
    public class WCSZonesManagementView
    {
        private bool _sortAsc = true;

        public List<WCSZonesManagementGroup> Groups { get; } = new List<WCSZonesManagementGroup>();

        public bool SortAsc
        {
            get { return _sortAsc; }
            set
            {
                _sortAsc = value;
                foreach (WCSZonesManagementGroup group in Groups)
                    group.SortAsc = value;
            }
        }

        public WCSZonesManagementGroup GetGroup(string groupID, bool create)
        {
            WCSZonesManagementGroup group = Groups.Find(g => g.GroupID == groupID);
            if (group == null && create)
            {
                group = new WCSZonesManagementGroup(groupID) { SortAsc = _sortAsc };
                Groups.Add(group);
            }
            return group;
        }

        /// <summary>Every saved tile of the view, group after group; false when there is none.</summary>
        public bool GetControlsList(out List<Control> controls)
        {
            controls = Groups.SelectMany(g => g.ControlsList).ToList();
            return controls.Count > 0;
        }

        /// <summary>Stores a tile at the given position of a group (replacing the one there).</summary>
        public void SaveControlIntoGroup(string groupID, int index, Control control)
        {
            List<Control> list = GetGroup(groupID, true).ControlsList;
            if (index >= 0 && index < list.Count)
                list[index] = control;
            else
                list.Add(control);
        }
    }

    public class WCSZonesManagement
    {
        private static readonly WCSZonesManagement _instance = new WCSZonesManagement();
        private readonly Dictionary<ZonesManagementView, WCSZonesManagementView> _views = new Dictionary<ZonesManagementView, WCSZonesManagementView>();

        public static WCSZonesManagement Instance
        {
            get { return _instance; }
        }

        public bool ViewHasSaveData(ZonesManagementView view)
        {
            return _views.ContainsKey(view);
        }

        public void AddViewSaveData(ZonesManagementView view)
        {
            if (!_views.ContainsKey(view))
                _views.Add(view, new WCSZonesManagementView());
        }

        public void AddGroupSaveDataIntoView(ZonesManagementView view, string groupID)
        {
            AddViewSaveData(view);
            _views[view].GetGroup(groupID, true);
        }

        public void AddControlSaveDataIntoViewGroup(ZonesManagementView view, string groupID, Control control)
        {
            AddViewSaveData(view);
            _views[view].GetGroup(groupID, true).ControlsList.Add(control);
        }

        public bool GetViewSaveData(ZonesManagementView view, out WCSZonesManagementView viewSaveData)
        {
            return _views.TryGetValue(view, out viewSaveData);
        }

        public bool GetViewGroupsSaveData(ZonesManagementView view, out List<WCSZonesManagementGroup> groups)
        {
            groups = null;
            if (!_views.TryGetValue(view, out WCSZonesManagementView saved))
                return false;
            groups = saved.Groups;
            return true;
        }

        public void SetViewSortAsc(ZonesManagementView view, bool sortAsc)
        {
            if (_views.TryGetValue(view, out WCSZonesManagementView saved))
                saved.SortAsc = sortAsc;
        }

        public void ClearViewSaveData(ZonesManagementView view)
        {
            _views.Remove(view);
        }

        public void ClearAllSaveData()
        {
            _views.Clear();
        }

        /// <summary>The environments of the given type that are not hidden (Globals.InvisibleIdEnvs).</summary>
        public static void GetVisibleEnvironments(List<BIGEnvironmentDB> environments, out List<BIGEnvironmentDB> visibleEnvironments, EnvironmentType environmentType)
        {
            HashSet<string> invisible = new HashSet<string>((Globals.InvisibleIdEnvs ?? "").Split(',').Select(s => s.Trim()).Where(s => s.Length > 0));
            visibleEnvironments = (environments ?? new List<BIGEnvironmentDB>())
                .Where(e => e.TypeEnvironment == environmentType && !invisible.Contains(e.ID.ToString()))
                .ToList();
        }
    }
}
