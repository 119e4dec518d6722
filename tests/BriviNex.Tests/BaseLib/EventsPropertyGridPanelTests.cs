/*
 * Tests EventsPropertyGridPanel, which records the raises of its ThisInstance's events in a
 * ListView and shows a chosen record's arguments in a PropertyGrid, the two held in the panels of
 * a SplitContainer. A small Source type raises an EventHandler event, an Action event and a
 * value-returning Func event. The tests reach the list, its menu and the grid through the panel's
 * child controls. They check numbering, text format and icons, raises from another thread,
 * disabling and graying events, shared user settings, opening a record, and the read-only box of
 * UITypeEditorUtilities.ViewValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriviNex.BaseLib.Forms.Common;
using BriviNex.BaseLib.Forms.Design.Utilities;
using BriviNex.BaseLib.Instrumentation;
using Xunit;

namespace BriviNex.Tests.BaseLib
{
    /// <summary>
    /// The event records panel's rules, on the events of a small object.
    /// </summary>
    public class EventsPropertyGridPanelTests
    {
        public class Source
        {
            public event EventHandler<LogEntryEventArgs> LogEntry;
            public event Action<int, string> Counted;
            public event Func<int> Asked; // returns a value, so it is not recorded

            /// <summary>
            /// The entry text is the type name followed by " text", so Warning gives "Warning text"
            /// as asserted below.
            /// </summary>
            public void Log(LogEntryType type) => LogEntry?.Invoke(this, new LogEntryEventArgs(type, type + " text"));
            /// <summary>
            /// Count(7) passes 7 and "n7", which the third test reads back as arg1 and arg2.
            /// </summary>
            public void Count(int n) => Counted?.Invoke(n, "n" + n);
            public int Ask() => Asked?.Invoke() ?? 0;
        }

        /// <summary>
        /// ThisInstance is set before the panel is shown; the tests then check the records of the
        /// raises that follow.
        /// </summary>
        private static EventsPropertyGridPanel ShowPanel(Form form, object thisInstance)
        {
            var panel = new EventsPropertyGridPanel { Dock = DockStyle.Fill, ThisInstance = thisInstance };
            form.Controls.Add(panel);
            form.Show();
            return panel;
        }

        /// <summary>
        /// The list is the one ListView in Panel1 of the panel's only SplitContainer; the third
        /// test finds the grid in Panel2.
        /// </summary>
        private static ListView List(Control panel) => panel.Controls.OfType<SplitContainer>().Single().Panel1.Controls.OfType<ListView>().Single();

        private static List<string> Texts(Control panel) => List(panel).Items.Cast<ListViewItem>().Select(item => item.Text).ToList();

        [Fact]
        public void EachRaise_IsListedWithNumberNameInformationAndIcon_OnTheUIThread_UntilThisInstanceChanges()
        {
            UIThread.Run(() =>
            {
                using (var form = new Form())
                using (var image = new Bitmap(16, 16))
                {
                    var source = new Source();
                    EventsPropertyGridPanel panel = ShowPanel(form, source);
                    var threads = new List<Thread>();
                    panel.EventInformationFormat = "[{0}]";
                    // The converter notes the thread it runs on and turns a LogEntryEventArgs
                    // second argument into text; for Counted the second argument is a string, "as"
                    // yields null, and the record shows the name alone.
                    panel.EventArgumentsToStringConverter = e => { threads.Add(Thread.CurrentThread); return (e.Arguments[1] as LogEntryEventArgs)?.ToString(); };
                    // Only LogEntry records get the bitmap, which becomes image index 0; Counted
                    // gets -1, meaning no image.
                    panel.EventValueImageProvider = e => e.Arguments[1] is LogEntryEventArgs ? image : null;

                    source.Log(LogEntryType.Warning);
                    source.Count(3);
                    // The Error raise comes from a pool thread; the loop then pumps messages for
                    // up to about a second (100 passes of 10 ms) until three items are listed.
                    Task.Run(() => source.Log(LogEntryType.Error)).Wait();
                    for (int i = 0; i < 100 && List(panel).Items.Count < 3; i++, Thread.Sleep(10))
                        Application.DoEvents();
                    // After ThisInstance changes, the old source's Count(4) adds no record.
                    panel.ThisInstance = new Source();
                    source.Count(4);

                    // Records are numbered from 1 as "#n Name", followed by ": " and
                    // EventInformationFormat applied to the converter's text when that text isn't
                    // null.
                    Assert.Equal(new[] { "#1 LogEntry: [Warning: Warning text]", "#2 Counted", "#3 LogEntry: [Error: Error text]" }, Texts(panel));
                    Assert.Equal(new[] { 0, -1, 0 }, List(panel).Items.Cast<ListViewItem>().Select(item => item.ImageIndex));
                    // Every converter call ran on the test's own thread, including the one for the
                    // raise from the pool thread.
                    Assert.All(threads, thread => Assert.Same(Thread.CurrentThread, thread));
                }
            });
        }

        [Fact]
        public void ADisabledEvent_IsNotRecorded_OrGrayed_AndTheSettingsRoundTripIntoANewPanel()
        {
            UIThread.Run(() =>
            {
                using (var form = new Form { ClientSize = new Size(400, 400) })
                using (var otherForm = new Form { ClientSize = new Size(400, 400) })
                {
                    var source = new Source();
                    EventsPropertyGridPanel panel = ShowPanel(form, source);
                    // The splitter distance of 123 set here is read back later from the panel that
                    // shares this panel's UserSettingsPersistence.
                    panel.Controls.OfType<SplitContainer>().Single().SplitterDistance = 123;
                    ContextMenuStrip menu = List(panel).ContextMenuStrip;
                    menu.Show(List(panel), Point.Empty);
                    // The menu lists Counted before LogEntry, which is not declaration order, and
                    // leaves out Asked, which returns a value.
                    Assert.Equal(new[] { "Counted", "LogEntry" }, menu.Items.Cast<ToolStripItem>().Select(item => item.Text));
                    // Clicking the first item disables Counted, so Count(1) is not recorded and
                    // the only record is numbered #1.
                    menu.Items.Cast<ToolStripItem>().First().PerformClick();
                    menu.Close();
                    source.Count(1);
                    source.Log(LogEntryType.Information);
                    Assert.Equal(new[] { "#1 LogEntry" }, Texts(panel));

                    // The new panel shares the same UserSettingsPersistence, so it starts with
                    // Counted disabled and the splitter at 123; with GrayDisabledItems set, it
                    // still records Counted, but grayed.
                    var grayingPanel = new EventsPropertyGridPanel { Dock = DockStyle.Fill, GrayDisabledItems = true, UserSettingsPersistence = panel.UserSettingsPersistence, ThisInstance = source };
                    otherForm.Controls.Add(grayingPanel);
                    otherForm.Show();
                    source.Count(2);
                    source.Log(LogEntryType.Information);

                    Assert.Equal(new[] { "#1 Counted", "#2 LogEntry" }, Texts(grayingPanel));
                    // The disabled Counted record is drawn in GrayText, and the enabled one in the
                    // list's own ForeColor.
                    Assert.Equal(new[] { SystemColors.GrayText, List(grayingPanel).ForeColor }, List(grayingPanel).Items.Cast<ListViewItem>().Select(item => item.ForeColor));
                    Assert.Equal(123, grayingPanel.Controls.OfType<SplitContainer>().Single().SplitterDistance);
                    Assert.Equal(panel.UserSettingsPersistence, grayingPanel.UserSettingsPersistence);
                }
            });
        }

        [Fact]
        public void OpeningARecord_UsesShowEventViewer_ElseThePropertyGridShowsTheArguments_AndViewValueShowsAValueReadOnly()
        {
            UIThread.Run(() =>
            {
                using (var form = new Form())
                using (var value = new Button { Text = "Value" })
                {
                    var source = new Source();
                    EventsPropertyGridPanel panel = ShowPanel(form, source);
                    var opened = new List<string>();
                    // ShowEventViewer returns true only for LogEntry; for Counted it returns
                    // false, and the panel falls back to its grid.
                    panel.ShowEventViewer = e => { opened.Add(e.EventInfo.Name); return e.EventInfo.Name == "LogEntry"; };
                    source.Log(LogEntryType.Error);
                    source.Count(7);
                    ListView list = List(panel);
                    PropertyGrid grid = panel.Controls.OfType<SplitContainer>().Single().Panel2.Controls.OfType<PropertyGrid>().Single();
                    // OnItemActivate is protected on ListView, so it is called by reflection to
                    // open the selected record.
                    MethodInfo onItemActivate = typeof(ListView).GetMethod("OnItemActivate", BindingFlags.NonPublic | BindingFlags.Instance);

                    list.Focus();
                    list.Items[0].Selected = true;
                    // The viewer took LogEntry, so focus does not move to the grid.
                    onItemActivate.Invoke(list, new object[] { EventArgs.Empty });
                    Assert.False(grid.ContainsFocus);
                    list.Items[1].Selected = true;
                    onItemActivate.Invoke(list, new object[] { EventArgs.Empty });

                    Assert.Equal(new[] { "LogEntry", "Counted" }, opened);
                    // For Counted the grid takes focus and shows the arguments as arg1 and arg2,
                    // here 7 and "n7".
                    Assert.True(grid.ContainsFocus);
                    Assert.Equal(new[] { "arg1 7", "arg2 n7" }, TypeDescriptor.GetProperties(grid.SelectedObject).Cast<PropertyDescriptor>()
                        .Select(property => property.Name + " " + property.GetValue(grid.SelectedObject)));

                    // ViewValue gets its owner window from the IWin32Window service;
                    // ModalBoxes.Run passes the box it opens to the callback, which records the
                    // owner and the Text property's value and read-only flag before closing the
                    // box.
                    var services = new ServiceContainer();
                    services.AddService(typeof(IWin32Window), form);
                    var seen = new List<object>();
                    ModalBoxes.Run(() => UITypeEditorUtilities.ViewValue(services, value), box =>
                    {
                        seen.Add(box.Owner);
                        PropertyDescriptor text = TypeDescriptor.GetProperties(box.Controls.OfType<PropertyGrid>().Single().SelectedObject)["Text"];
                        seen.Add(text.GetValue(null));
                        seen.Add(text.IsReadOnly);
                        box.Close();
                    });
                    Assert.Equal(new object[] { form, "Value", true }, seen);
                }
            });
        }
    }
}
