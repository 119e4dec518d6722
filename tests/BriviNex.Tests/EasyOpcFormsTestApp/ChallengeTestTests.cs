/*
 * Drives the test app's Challenge Test form end to end on the shared UI thread: the main form
 * opens it from its menu, and the test reads the form's private client and cell array by
 * reflection. Start must fill every cell from notifications raised on the UI thread. The cells
 * must then change while messages are pumped, and after Stop they must stay as they were. The form
 * is closed in a finally block, so a failed assertion leaves no window open for the next test.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BriviNex.EasyOpc.UA;
using BriviNex.EasyOpcFormsTestApp;
using Xunit;

namespace BriviNex.Tests.EasyOpcFormsTestApp
{
    /// <summary>
    /// UA › Challenge Test, from the test app's menu, on the stand-in servers that the test app's
    /// settings point its endpoints at.
    /// </summary>
    public class ChallengeTestTests
    {
        [Fact]
        public void StartFillsTheCellsOnTheUIThread_AndStopEndsTheChanges()
        {
            // The body runs on UIThread's single STA thread, because WinForms posts to the thread
            // that first used it; an exception thrown here is rethrown to the test runner.
            UIThread.Run(() =>
            {
                using (var mainForm = new MainForm())
                {
                    mainForm.Show();
                    Form form = TestAppMenu.Open(mainForm, "UA", "Challenge Test");
                    try
                    {
                        var client = (EasyUAClient)form.GetType().GetField("easyUAClient1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                        int uiThread = Thread.CurrentThread.ManagedThreadId;
                        bool offThread = false;
                        // The flag only goes from false to true, so a single notification arriving
                        // off the UI thread fails the later check.
                        client.DataChangeNotification += (sender, e) => offThread |= Thread.CurrentThread.ManagedThreadId != uiThread;
                        FieldInfo cellsField = form.GetType().GetField("_elementArray", BindingFlags.Instance | BindingFlags.NonPublic);
                        Func<object[]> cells = () => (object[])cellsField.GetValue(form);

                        ((Button)form.Controls.Find("startButton", true).Single()).PerformClick();
                        // A null cell has had no notification yet; pumping lets queued
                        // notifications reach the form, for at most 20 seconds.
                        TestAppMenu.PumpWhile(() => cells().Any(c => c == null), 20000);

                        // A copied snapshot, which later reads of the live array are compared
                        // against.
                        EasyUADataChangeNotificationEventArgs[] first = cells().Cast<EasyUADataChangeNotificationEventArgs>().ToArray();
                        Assert.Equal(4345, first.Length);
                        Assert.False(offThread);
                        // Values; values not there yet (a status without a value); and the items that
                        // a server lacks, with their errors.
                        Assert.Contains(first, e => e.AttributeData?.Value != null);
                        Assert.Contains(first, e => e.AttributeData != null && e.AttributeData.Value == null);
                        Assert.Contains(first, e => e.Exception is UAException && e.Arguments.NodeDescriptor.ToString().EndsWith("dyn_BSTRARRAY", StringComparison.Ordinal));

                        // Pumps until the array differs from the snapshot, for up to 10 seconds;
                        // the next assertion fails if nothing changed in that time.
                        TestAppMenu.PumpWhile(() => cells().SequenceEqual(first), 10000);
                        Assert.False(cells().SequenceEqual(first), "the values change");

                        // A hash whose product is negative spreads as the others do (its sign stays out of red and green).
                        var color = (System.Drawing.Color)form.GetType().GetMethod("ColorFromHashCode", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { 1 });
                        Assert.Equal(unchecked((int)0xff3779bf), color.ToArgb());

                        ((Button)form.Controls.Find("stopButton", true).Single()).PerformClick();
                        // Copied right after Stop; 2.5 seconds of pumping must then leave every
                        // cell as it was.
                        object[] stopped = cells().ToArray();
                        TestAppMenu.PumpWhile(() => true, 2500);
                        Assert.Equal(stopped, cells());
                    }
                    finally
                    {
                        form.Close();
                    }
                }
            });
        }
    }
}
