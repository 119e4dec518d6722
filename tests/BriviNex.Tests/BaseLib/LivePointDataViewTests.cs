/*
 * Drives LivePointDataView inside a shown form the way a user would: rows go into its
 * DataRowDefinitionCollection, actions go through the list view's context menu, and results are
 * read back from the sub-item cells. As the copy checks show, column 0 holds the point, 1 the
 * value, 2 the timestamp and 3 the status. Each test runs on the UI thread with a new
 * DAConnectivity and a view that starts offline, so values change only through explicit reads and
 * writes or by setting Online.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriviNex.BaseLib.Connectivity.Point.Internal;
using BriviNex.BaseLib.Forms.Connectivity.Data;
using BriviNex.EasyOpc;
using BriviNex.EasyOpc.DataAccess;
using BriviNex.EasyOpc.DataAccess.Connectivity;
using BriviNex.EasyOpc.DataAccess.OperationModel;
using BriviNex.EasyOpc.UA.Connectivity;
using BriviNex.Tests.EasyOpcFormsTestApp;
using Xunit;

namespace BriviNex.Tests.BaseLib
{
    /// <summary>
    /// The live point data view, on the stand-in DA server, driven through its rows' menu.
    /// </summary>
    public class LivePointDataViewTests
    {
        /// <summary>
        /// Each row subscribes its item on the kit server with a 100 ms update rate.
        /// </summary>
        private static PointDataRowDefinition Row(string itemId) => new PointDataRowDefinition(new PointSourceDescriptor(
            new DAItemPoint { ServerDescriptor = new ServerDescriptor("opcda:BriviNex.KitServer.2"), ItemDescriptor = new DAItemDescriptor(itemId) },
            new DASubscribeParameters { UpdateRate = 100 }));

        /// <summary>
        /// Reads the view's only ListView; Single throws if there is none or more than one.
        /// </summary>
        private static string Cell(Control view, int row, int column) => view.Controls.OfType<ListView>().Single().Items[row].SubItems[column].Text;

        /// <summary>
        /// Selects the row alone and clicks the item of its menu; the handler closes the boxes that it
        /// shows, by default with the text entered.
        /// </summary>
        private static void Click(Control view, int row, string itemText, string enteredText = null)
        {
            // Makes the selection exclusive, so the menu action sees exactly the one row.
            ListView list = view.Controls.OfType<ListView>().Single();
            foreach (ListViewItem item in list.Items)
                item.Selected = item.Index == row;
            // The menu is opened before its items are looked up and closed before the chosen item
            // is clicked.
            list.ContextMenuStrip.Show(list, Point.Empty);
            ToolStripItem menuItem = list.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == itemText);
            list.ContextMenuStrip.Close();
            // The click runs inside ModalBoxes.Run, whose callback fills each box's only TextBox
            // and presses its accept button; with the default null the text becomes empty.
            ModalBoxes.Run(menuItem.PerformClick, box =>
            {
                box.Controls.OfType<TextBox>().Single().Text = enteredText;
                ((Button)box.AcceptButton).PerformClick();
            });
        }

        private static void InForm(Action<LivePointDataView, DAConnectivity> test) => UIThread.Run(() =>
        {
            using (var form = new Form())
            using (var connectivity = new DAConnectivity())
            {
                // The initializer assigns in order, so the view is already offline when its
                // connectivity is set.
                var view = new LivePointDataView { Online = false, Connectivity = connectivity, Dock = DockStyle.Fill };
                form.Controls.Add(view);
                form.Show();
                test(view, connectivity);
            }
        });

        [Fact]
        public void AWrittenValueIsReadBackInTheTypeReadBefore_AWriteToAMissingItemShowsTheError_AndCopyGivesEachFormat() => InForm((view, connectivity) =>
        {
            // Row 0 is an existing register, and row 1 an item the server lacks.
            view.DataRowDefinitionCollection.AddRange(new[] { Row("Demo.Register"), Row("Demo.Missing") });
            // This first read fixes the type in which the written value is later read back.
            Click(view, 0, "&Read");
            // "17" is entered as text, yet the connectivity check below expects the int 17, so the
            // write converts it to the type that was read.
            Click(view, 0, "&Write...", "17");
            Click(view, 0, "&Read");
            Click(view, 1, "&Write...", "5");

            Assert.Equal(("17", "Read"), (Cell(view, 0, 1), Cell(view, 0, 3)));
            Assert.Equal(17, connectivity.ReadPoint(view.DataRowDefinitionCollection[0].SourceDescriptor.Point, null));
            // The failed write leaves the server's error text in row 1's status column.
            Assert.Equal("The server has no item \"Demo.Missing\".", Cell(view, 1, 3));

            // The point and timestamp cells are captured so that each expected clipboard text can
            // be built from them.
            string point = Cell(view, 0, 0), timestamp = Cell(view, 0, 2);
            Func<string> copy = () =>
            {
                Click(view, 0, "&Copy");
                return Clipboard.GetText();
            };
            // Excel format gives a tab-separated header line, then one line per row, with CRLF
            // line ends.
            view.CopyInExcelFormat = true;
            Assert.Equal($"Point\tValue\tTimestamp\tStatus\r\n{point}\t17\t{timestamp}\tRead", copy());
            view.CopyInExcelFormat = false;
            Assert.Equal($"{point}: 17  {timestamp}  Read", copy());
            // Dynamic copy replaces the value with a formula that names the server and the item;
            // the plain format then keeps only the point and the formula.
            view.CopyDataAsDynamic = true;
            Assert.Equal($"{point}: =BriviNex.LiveData(\"opcda:BriviNex.KitServer.2\",\"Demo.Register\")", copy());
            // The RTD-friendly Excel form keeps only the Point and Value columns, with an empty
            // second RTD argument before server and item.
            view.UseRtdFriendlyFormat = true;
            view.CopyInExcelFormat = true;
            Assert.Equal($"Point\tValue\r\n{point}\t=RTD(\"BriviNex.LiveData\",,\"opcda:BriviNex.KitServer.2\",\"Demo.Register\")", copy());
        });

        [Fact]
        public void SaveIfNeeded_AsksOnlyAfterChanges_AndCancelVetoes() => InForm((view, connectivity) =>
        {
            bool? result = null;
            Action<Form> press(string text) => box => box.Controls.OfType<Button>().Single(b => b.Text == text).PerformClick();

            // An unchanged view saves without showing any box and reports true.
            Assert.Empty(ModalBoxes.Capture(() => result = view.SaveIfNeeded()));
            Assert.True(result);
            // Adding a row marks the view as changed, so both later calls ask.
            view.DataRowDefinitionCollection.Add(Row("Demo.Ramp"));
            // Cancel vetoes, so the caller gets false.
            ModalBoxes.Run(() => result = view.SaveIfNeeded(), press("Cancel"));
            Assert.False(result);
            // No declines saving but lets the caller go on, so the result is true.
            ModalBoxes.Run(() => result = view.SaveIfNeeded(), press("No"));
            Assert.True(result);
        });

        [Fact]
        public void Online_ShowsTheRampChanging_OfflineStopsIt_AndAnotherConnectivityResubscribes() => InForm((view, connectivity) =>
        {
            view.DataRowDefinitionCollection.Add(Row("Demo.Ramp"));
            view.Online = true;
            // First waits up to 5 s for a value to appear, then up to 5 s for it to differ, which
            // is what a ramp does.
            TestAppMenu.PumpWhile(() => Cell(view, 0, 1) == "", 5000);
            string first = Cell(view, 0, 1);
            TestAppMenu.PumpWhile(() => Cell(view, 0, 1) == first, 5000);
            Assert.NotEqual(first, Cell(view, 0, 1));
            Assert.Equal("GoodNonspecific", Cell(view, 0, 3));

            // Once offline, the value must stay the same through 1 s of message pumping.
            view.Online = false;
            string stopped = Cell(view, 0, 1);
            TestAppMenu.PumpWhile(() => true, 1000);
            Assert.Equal(stopped, Cell(view, 0, 1));

            using (var uaConnectivity = new UAConnectivity())
            {
                // The view is online, so swapping in a UA connectivity resubscribes the DA point,
                // and that connectivity refuses it with the status text checked below.
                view.Online = true;
                view.Connectivity = uaConnectivity;
                Assert.Equal("The connectivity does not subscribe this point.", Cell(view, 0, 3));
            }
        });
    }
}
