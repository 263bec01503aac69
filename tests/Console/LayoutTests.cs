using System.Linq;
using System.Windows.Forms;
using Melveto.WCS.Package;
using Xunit;

namespace BIG.Tests
{
    // The console's layouts (Resources/Forms, made by make_resources.py) as the windows' own code sizes them.
    public class LayoutTests
    {
        // The shown controls that run past their container's client area (docked to fill it, or in a
        // scrolling container, they cannot).
        static string[] PastTheirContainer(Control parent)
        {
            return parent.Controls.Cast<Control>().Where(c => c.Visible).SelectMany(c =>
                !(parent is ScrollableControl && ((ScrollableControl)parent).AutoScroll) && c.Dock != DockStyle.Fill
                && !parent.ClientRectangle.Contains(c.Bounds) ? new[] { c.Name }.Concat(PastTheirContainer(c)) : PastTheirContainer(c)).ToArray();
        }

        [UIFact]
        public void AValueEnteredAsTextIsWholeInTheWindowItsLoadMakesLower()
        {
            ConsoleJobs.LogIn();
            using (ValueDefinition form = new ValueDefinition(null))
            {
                form.Show();
                Application.DoEvents();
                Control value = ConsoleJobs.Find<Control>(form, "txtValue");
                Assert.True(value.Visible);
                Assert.Equal(146, form.Height);
                Assert.Empty(PastTheirContainer(form));
                form.Close();
            }
        }
    }
}
