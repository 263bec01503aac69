// The room-view tile of a template placeholder (a template widget whose function has no address
// in this room), written from its caller (MainForm.LoadPlaceHolderStateboxes) and from the
// placeholders WCSStateBoxManager saves. The tile is a Melveto.WCSComponents.PlaceholderStateBox at
// the saved position with the saved header. Its click follows the saved OnClick action:
// Globals.Method_ToTemplate raises goToTemplate(true) (open the template on its functions view); the
// Method_AssignFunction* actions raise goToFunctionAssignment with the widget kind of the function
// (address, thermostat, dimmer/DALI, blind-shutter actuator). As with the sibling tiles, in designer
// mode the tile is built but not added to the view.
using System;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database.WCS.DBClasses;
using BIG.Static.Enum;
using BWS = Melveto.WCSComponents;

namespace Melveto.WCS.Package.AnalyticDevice
{
    public class AnalyticDevice_Placeholder : GenericAnalyticDevice_Details
    {
        internal event GoToTemplateDelegate goToTemplate;
        internal event GoToFunctionAssignmentDelegate goToFunctionAssignment;

        private readonly WCSPlaceholderStateBox placeholder;
        private readonly BWS.PlaceholderStateBox box;

        public BWS.PlaceholderStateBox PlaceholderStateBox { get { return box; } }

        public AnalyticDevice_Placeholder(ScrollableControl ParentControl, WCSPlaceholderStateBox Placeholder, bool DesignerActive)
        {
            placeholder = Placeholder;
            mParentControl = ParentControl;
            try
            {
                box = new BWS.PlaceholderStateBox();
                box.DBID = Placeholder.ID;
                box.Location = new Point(Placeholder.Left, Placeholder.Top);
                box.Size = new Size(Placeholder.Width, Placeholder.Height);
                box.Name = "placeholder" + Placeholder.ID.ToString();
                box.Visible = Placeholder.Visible;
                box.Click += Box_Click;

                if (!DesignerActive)
                    mParentControl.Controls.Add(box);
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "AnalyticDevice_Placeholder", ex.Message);
            }
        }

        public override void Refresh()
        {
            if (box == null) return;
            box.Header = placeholder.HeaderText;
        }

        public override void Dispose()
        {
            if (box == null) return;
            box.Click -= Box_Click;
            if (box.Parent != null) box.Parent.Controls.Remove(box);
            box.Dispose();
        }

        private void Box_Click(object sender, EventArgs e)
        {
            string action = placeholder.OnClick;
            if (action == Globals.Method_ToTemplate)
            {
                goToTemplate?.Invoke(true);
            }
            else if (action == Globals.Method_AssignFunctionAddress)
            {
                goToFunctionAssignment?.Invoke(MelvetoWCS_WidgetKind.Address);
            }
            else if (action == Globals.Method_AssignFunctionThermostat)
            {
                goToFunctionAssignment?.Invoke(MelvetoWCS_WidgetKind.Thermostat);
            }
            else if (action == Globals.Method_AssignFunctionDALI)
            {
                goToFunctionAssignment?.Invoke(MelvetoWCS_WidgetKind.Dimmer);
            }
            else if (action == Globals.Method_AssignFunctionBlindShutterActuator)
            {
                goToFunctionAssignment?.Invoke(MelvetoWCS_WidgetKind.BlindShutterActuator);
            }
        }
    }
}
