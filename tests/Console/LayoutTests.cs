using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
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

        // The main window's CISA card panel (the window shown without its load) at each height its code gives
        // it (ResizePanelCISA: 240, less 40 for the copy row and for the rewrite notice where it hides them):
        // what it shows lies whole in it, with a guest's copy or another card's options in the copy row.
        [UIFact]
        public void TheCISACardPanelShowsItsRowsWholeAtEachHeightItsCodeGivesIt()
        {
            ConsoleJobs.LogIn();
            using (MainForm main = new MainForm())
            {
                main.Load -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), main, "MainForm_Load");
                main.Show();
                Control container = ConsoleJobs.Field<Control>(main, "pnCISAContainer");
                string[] copy = { "lblCISACopyIN", "lblCISACopyOriginal", "btnCisaRemoveCopy" }, options = { "btnCisaOptions", "btnCISATimeshift" };
                string[] rewrite = { "lblNeedToRewriteCard" };
                foreach (string[] shown in new[] { copy.Concat(rewrite).ToArray(), options.Concat(rewrite).ToArray(), rewrite, options, new string[0] })
                {
                    foreach (string row in copy.Concat(options).Concat(rewrite))
                        ConsoleJobs.Field<Control>(main, row).Visible = shown.Contains(row);
                    typeof(MainForm).GetMethod("ResizePanelCISA", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, null);
                    Application.DoEvents();
                    Assert.Equal(240 - (shown.Any(copy.Concat(options).Contains) ? 0 : 40) - (shown.Contains(rewrite[0]) ? 0 : 40), container.Height);
                    Assert.Empty(PastTheirContainer(container));
                }
                // each validity field shows the whole value the code writes in it, in its own label's rows
                Control start = ConsoleJobs.Field<Control>(main, "lblStartValidityDateTimeCISA"), end = ConsoleJobs.Field<Control>(main, "lblEndValidityDateTimeCISA1");
                foreach (string[] f in new[] { new[] { "txtStartValidityDateTimeCISA", "14/12/2026" }, new[] { "txtStartValidityTimeCISA", "10:30" },
                                               new[] { "txtEndValidityDateTimeCISA", "21/12/2026" }, new[] { "txtEndValidityTimeCISA", "12:00" } })
                {
                    TextEdit field = ConsoleJobs.Field<TextEdit>(main, f[0]);
                    field.Text = f[1];
                    Assert.True(field.MaskBox.ClientSize.Width >= TextRenderer.MeasureText(f[1], field.MaskBox.Font).Width, f[0]);
                    Assert.True(f[0].Contains("Start") ? field.Top > start.Top && field.Bottom <= end.Top : field.Top > end.Top, f[0]);
                }
                main.Close();
            }
        }
    }
}
