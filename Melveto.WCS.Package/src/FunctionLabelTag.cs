// The Tag of a function label placed over a template widget (MainFormEnvironmentCustomization):
// the widget it belongs to, the function saved for it and the function now assigned; written from its
// callers.
using BIG.Static.Enum;

namespace Melveto.WCS.Package
{
    public class FunctionLabelTag
    {
        public FunctionLabelTag(MelvetoWCS_WidgetKind widgetKind, int stateBoxID, int functionID)
        {
            WidgetKind = widgetKind;
            StateBoxID = stateBoxID;
            SavedFunctionID = functionID;
            AssignedFunctionID = functionID;
        }

        public MelvetoWCS_WidgetKind WidgetKind { get; private set; }

        public int StateBoxID { get; private set; }

        /// <summary>The function the widget has in the database.</summary>
        public int SavedFunctionID { get; private set; }

        /// <summary>The function chosen in the editor, saved later as a TemplateFunctionOperation.</summary>
        public int AssignedFunctionID { get; set; }
    }

    /// <summary>A change of function of one template widget waiting to be saved
    /// (WCSAddressManager.FunctionOperationsPending).</summary>
    public class TemplateFunctionOperation
    {
        public TemplateFunctionOperation(MelvetoWCS_WidgetKind widgetKind, int stateboxID, int stateboxSavedFunction, int stateboxNewFunction)
        {
            WidgetKind = widgetKind;
            StateboxID = stateboxID;
            StateboxSavedFunction = stateboxSavedFunction;
            StateboxNewFunction = stateboxNewFunction;
        }

        public MelvetoWCS_WidgetKind WidgetKind { get; private set; }
        public int StateboxID { get; private set; }
        public int StateboxSavedFunction { get; private set; }
        public int StateboxNewFunction { get; private set; }
    }

    /// <summary>Whether a nav-bar group of an area is expanded, per view kind (saved per user in
    /// SETTINGS "GroupAreaStates").</summary>
    public class GroupAreaState
    {
        public GroupAreaState(int groupKind, string groupname, bool groupExpanded)
        {
            GroupKind = groupKind;
            Groupname = groupname;
            GroupExpanded = groupExpanded;
        }

        public int GroupKind;
        public string Groupname;
        public bool GroupExpanded;
    }
}
