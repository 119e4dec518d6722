/*
 * Stress-tests an OPC UA client by subscribing to thousands of monitored items on several
 * hard-coded servers and drawing each item as one colored cell in a grid on panel1. Start builds
 * the item list, numbers each item through its State, sizes _elementArray to match and sets
 * ElementCount, which rebuilds the grid geometry before subscribing. Each data change notification
 * is stored at its State index, and only that cell is invalidated. The Paint handler then turns
 * each stored notification into a fill pattern and color. Resizing the panel or changing the item
 * count recomputes the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.EasyOpc.UA;
using BriviNex.EasyOpc.UA.Engine;
using BriviNex.EasyOpc.UA.OperationModel;

namespace BriviNex.EasyOpcFormsTestApp.UA
{
    public class ChallengeTestForm : Form
    {
        /// <summary>
        /// Per-server switches read by CreateMonitoredItems. Start always passes a fresh default
        /// instance, so these initializers fix which servers are used: the two local servers are
        /// off and the other eight are on.
        /// </summary>
        private class TestParameters
        {
            public bool EnableBeckhoffTf6100 = true;
            public bool EnableBoschIndraControl = true;
            public bool EnableOpcFoundationLocal;
            public bool EnableProgeaMoviconNext = true;
            public bool EnableProsysJava2 = true;
            public bool EnableSiemensS7 = true;
            public bool EnableSiemensS7Opt = true;
            public bool EnableSoftingLocal;
            public bool EnableSoftingNetSdk = true;
            public bool EnableSoftingToolbox = true;
        }

        /// <summary>
        /// Backing field for ElementCount; it is written only through the property setter, so the
        /// change hook is never skipped.
        /// </summary>
        private int _elementCount;
        [CanBeNull]
        private IContainer components;
        /// <summary>
        /// Holds, per item index, the latest notification for that item, or null before the first
        /// one arrives. Start resizes it to the item count, and the handler indexes it by the State
        /// number each item carries.
        /// </summary>
        [NotNull]
        private object[] _elementArray = new object[0];

        /// <summary>
        /// Drawing surface for the grid; its Paint and Resize handlers drive all repainting and
        /// geometry updates.
        /// </summary>
        [NotNull]
        private Panel panel1;
        [NotNull]
        private Button startButton;

        /// <summary>
        /// Client whose DataChangeNotification feeds easyUAClient1_DataChangeNotification; Start
        /// subscribes through it and Stop unsubscribes everything.
        /// </summary>
        [NotNull]
        private EasyUAClient easyUAClient1;
        [NotNull]
        private Button stopButton;

        public ChallengeTestForm()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it reads panel1's size. With ElementCount
            // still 0, it yields a 1x1 grid covering the whole panel.
            RecalculateGeometry();
        }

        public int ElementCount
        {
            get => _elementCount;
            // Calls OnElementCountChanged only when the value actually differs, so setting the
            // same count again neither recomputes the grid nor repaints it.
            private set
            {
                var oldValue = _elementCount;
                _elementCount = value;
                if (value != oldValue) OnElementCountChanged(oldValue);
            }
        }

        /// <summary>
        /// Grid shape, with X as the number of columns and Y as the number of rows; X * Y can
        /// exceed ElementCount because both are rounded up.
        /// </summary>
        private Point DimensionElements { get; set; }

        /// <summary>
        /// Float width and height of one cell, kept unrounded so the columns and rows exactly span
        /// the panel.
        /// </summary>
        private PointF ElementSize { get; set; }

        /// <summary>
        /// Maps any int to a fully opaque color. Equal inputs always give equal colors, so a cell
        /// changes color only when its hashed value changes.
        /// </summary>
        private static Color ColorFromHashCode(int hashCode)
        {
            // The constant is a uint literal, so the product is computed as long. The int cast
            // keeps the low 32 bits without an overflow exception in the default unchecked
            // context.
            hashCode = (int) (hashCode * 2654435761);
            // unchecked is required because the constant 0xff000000 does not fit in an int. The
            // top byte is folded into blue alone, without the sign that the shift carries down.
            return Color.FromArgb(hashCode | unchecked((int) 0xff000000) | ((hashCode >> 24) & 0xff));
        }

        /// <summary>
        /// Maps an index to its cell in row-major order. Each edge is computed from index and
        /// index+1 separately and then truncated, so neighboring cells share edges without gaps.
        /// Example: with 10 columns and a cell size of 61.0 x 50.9, index 23 is row 2, column 3,
        /// giving x 183..244 and y 101..152, which is Rectangle(183, 101, 61, 51).
        /// </summary>
        private Rectangle ComputeElementRectangle(int elementIndex)
        {
            var elementIndexY = elementIndex / DimensionElements.X;
            var elementIndexX = elementIndex - DimensionElements.X * elementIndexY;
            var x1 = (int) (elementIndexX * ElementSize.X);
            var y1 = (int) (elementIndexY * ElementSize.Y);
            var x2 = (int) ((elementIndexX + 1) * ElementSize.X);
            var y2 = (int) ((elementIndexY + 1) * ElementSize.Y);
            return new Rectangle(x1, y1, x2 - x1, y2 - y1);
        }

        /// <summary>
        /// Builds the items server by server in a fixed order; that order becomes the State index
        /// and hence the cell position of each item. With the default switches it yields 22 + 23 +
        /// 500 + 1000 + 400 + 400 + 1000 + 1000 = 4345 items.
        /// </summary>
        [NotNull]
        private IEnumerable<EasyUAMonitoredItemArguments> CreateMonitoredItems(
            [NotNull] TestParameters testParameters)
        {
            // One parameters instance is shared by every item created below.
            var options = new UAMonitoringParameters(250);

            var result = new List<EasyUAMonitoredItemArguments>();

            // IPC-Engineering - Beckhoff/TF6100-UAServer
            if (testParameters.EnableBeckhoffTf6100)
            {
                UAEndpointDescriptor endpointDescriptor = "opc.tcp://192.168.10.168:4841";
                string[] itemIds =
                {
                    "dyn_BOOL",
                    "dyn_BOOLx",
                    "dyn_BSTR_0",
                    "dyn_BSTR_1",
                    "dyn_BSTR_2",
                    "dyn_BSTRARRAY",
                    "dyn_I1",
                    "dyn_I1x",
                    "dyn_I2",
                    "dyn_I2x",
                    "dyn_I4",
                    "dyn_I4x",
                    "dyn_R4",
                    "dyn_R4x",
                    "dyn_R8",
                    "dyn_R8x",
                    "dyn_UI1",
                    "dyn_UI1x",
                    "dyn_UI2",
                    "dyn_UI2x",
                    "dyn_UI4",
                    "dyn_UI4x"
                };
                foreach (var itemId in itemIds)
                {
                    // Appends each id to a fixed prefix; for example, "dyn_BOOL" becomes
                    // "nsu=PLC1;ns=4;s=GVL_dynamic.dyn_BOOL".
                    UANodeDescriptor nodeDescriptor = $"nsu=PLC1;ns=4;s=GVL_dynamic.{itemId}";
                    result.Add(new EasyUAMonitoredItemArguments(
                        null, endpointDescriptor, nodeDescriptor, options));
                }
            }

            // Bosch Rexroth - IndraControl V20 Beckhoff Emulation - IEC 61131-3 Controller over UA-TCP 
            if (testParameters.EnableBoschIndraControl)
            {
                UAEndpointDescriptor endpointDescriptor = "opc.tcp://192.168.10.35";
                string[] itemIds =
                {
                    "bBool",
                    "byByte",
                    "diDint",
                    "dwDate",
                    "dwDateTime",
                    "dwDword",
                    "dwTime",
                    "dwTimeDay",
                    "dwTod",
                    "iInt",
                    "liLint",
                    "lrLreal",
                    "lwLtime",
                    "lwLword",
                    "rReal",
                    "siSint",
                    "strString",
                    "udiUdint",
                    "uiUint",
                    "uliUlint",
                    "usiUsint",
                    "wstrWstring",
                    "wWord"
                };
                foreach (var itemId in itemIds)
                {
                    UANodeDescriptor nodeDescriptor = $"nsu=http://www.boschrexroth.com/IndraLogic;ns=4;s=Application.DYNDATA.{itemId}";
                    result.Add(new EasyUAMonitoredItemArguments(
                        null, endpointDescriptor, nodeDescriptor, options));
                }
            }

            // OPC Foundation - Reference Server (Local server)
            if (testParameters.EnableOpcFoundationLocal)
            {
                UAEndpointDescriptor endpointDescriptor = "opc.tcp://localhost:51210/UA/SampleServer";
                // Indexes 0..99 are written into the bracketed part of the string id, giving
                // UInt32[0] through UInt32[99].
                for (var i = 0; i < 100; i++)
                {
                    UANodeDescriptor nodeDescriptor =
                        $"nsu=http://samples.org/UA/memorybuffer/Instance;s=UInt32[{i}]";
                    result.Add(new EasyUAMonitoredItemArguments(null, endpointDescriptor, nodeDescriptor, options));
                }
            }

            // Progea – Movicon Next . UaServer
            if (testParameters.EnableProgeaMoviconNext)
            {
                UAEndpointDescriptor endpointDescriptor = "opc.tcp://hmi-host.example:62000/MovNextUAServer";
                // Each of the five loops adds 100 nodes of one type; D3 pads the counter to three
                // digits, so i = 7 gives "Boolean007" and the last is "Boolean100".
                for (var i = 1; i <= 100; i++)
                {
                    UANodeDescriptor nodeDescriptor =
                        $"ns=2;s=28f9ab99-04c9-45f1-9d9e-a5b1d95fa1dd?DynamicValues/Scalar/ReadWrite/Booleans/Boolean{i:D3}";
                    result.Add(new EasyUAMonitoredItemArguments(null, endpointDescriptor, nodeDescriptor, options));
                }
                for (var i = 1; i <= 100; i++)
                {
                    UANodeDescriptor nodeDescriptor =
                        $"ns=2;s=28f9ab99-04c9-45f1-9d9e-a5b1d95fa1dd?DynamicValues/Scalar/ReadWrite/Int32/Int32_{i:D3}";
                    result.Add(new EasyUAMonitoredItemArguments(null, endpointDescriptor, nodeDescriptor, options));
                }
                for (var i = 1; i <= 100; i++)
                {
                    UANodeDescriptor nodeDescriptor =
                        $"ns=2;s=28f9ab99-04c9-45f1-9d9e-a5b1d95fa1dd?DynamicValues/Scalar/ReadWrite/UInt64/UInt64_{i:D3}";
                    result.Add(new EasyUAMonitoredItemArguments(null, endpointDescriptor, nodeDescriptor, options));
                }
                for (var i = 1; i <= 100; i++)
                {
                    UANodeDescriptor nodeDescriptor =
                        $"ns=2;s=28f9ab99-04c9-45f1-9d9e-a5b1d95fa1dd?DynamicValues/Scalar/ReadWrite/Double/Double{i:D3}";
                    result.Add(new EasyUAMonitoredItemArguments(null, endpointDescriptor, nodeDescriptor, options));
                }
                for (var i = 1; i <= 100; i++)
                {
                    UANodeDescriptor nodeDescriptor =
                        $"ns=2;s=28f9ab99-04c9-45f1-9d9e-a5b1d95fa1dd?DynamicValues/Scalar/ReadWrite/String/String{i:D3}";
                    result.Add(new EasyUAMonitoredItemArguments(null, endpointDescriptor, nodeDescriptor, options));
                }
            }

            // Prosys OPC - Java2014
            if (testParameters.EnableProsysJava2)
            {
                UAEndpointDescriptor endpointDescriptor = "opc.tcp://simulation-host.example:53530/OPCUA/SimulationServer";
                // D4 pads 0..999 to four digits, giving DataItem_0000 through DataItem_0999.
                for (var i = 0; i < 1000; i++)
                {
                    UANodeDescriptor nodeDescriptor = $"ns=4;s=DataItem_{i:D4}";
                    result.Add(new EasyUAMonitoredItemArguments(null, endpointDescriptor, nodeDescriptor, options));
                }
            }

            // Siemens - SIMATIC S7-400 OPC UA Server V1.7 (S7-1500)
            if (testParameters.EnableSiemensS7)
            {
                UAEndpointDescriptor endpointDescriptor = "opc.tcp://plc-host.example:4845";
                // Each pass adds four items (Bool, Float, Int16, String), so the types interleave
                // in cell order. The names use i + 1, so they run from 001 to 100.
                for (var i = 0; i < 100; i++)
                {
                    UANodeDescriptor nodeDescriptor1 =
                        $"nsu=SYM:;ns=7;s=S7_400.Dynamic.Scalar.ReadWrite.Bool{i + 1:D3}";
                    UANodeDescriptor nodeDescriptor2 =
                        $"nsu=SYM:;ns=7;s=S7_400.Dynamic.Scalar.ReadWrite.Float{i + 1:D3}";
                    UANodeDescriptor nodeDescriptor3 =
                        $"nsu=SYM:;ns=7;s=S7_400.Dynamic.Scalar.ReadWrite.Int16{i + 1:D3}";
                    UANodeDescriptor nodeDescriptor4 =
                        $"nsu=SYM:;ns=7;s=S7_400.Dynamic.Scalar.ReadWrite.String{i + 1:D3}";
                    result.Add(new EasyUAMonitoredItemArguments(null, endpointDescriptor, nodeDescriptor1, options));
                    result.Add(new EasyUAMonitoredItemArguments(null, endpointDescriptor, nodeDescriptor2, options));
                    result.Add(new EasyUAMonitoredItemArguments(null, endpointDescriptor, nodeDescriptor3, options));
                    result.Add(new EasyUAMonitoredItemArguments(null, endpointDescriptor, nodeDescriptor4, options));
                }
            }

            // Siemens - SIMATIC S7-1500 (optimized access) OPC UA Server V1.7
            if (testParameters.EnableSiemensS7Opt)
            {
                UAEndpointDescriptor endpointDescriptor = "opc.tcp://plc-host.example:4850";
                for (var i = 0; i < 100; i++)
                {
                    UANodeDescriptor nodeDescriptor1 =
                        $"nsu=SYM:;ns=7;s=S7_1500.Dynamic.Scalar.ReadWrite.Bool{i + 1:D3}";
                    UANodeDescriptor nodeDescriptor2 =
                        $"nsu=SYM:;ns=7;s=S7_1500.Dynamic.Scalar.ReadWrite.Float{i + 1:D3}";
                    UANodeDescriptor nodeDescriptor3 =
                        $"nsu=SYM:;ns=7;s=S7_1500.Dynamic.Scalar.ReadWrite.Int16{i + 1:D3}";
                    UANodeDescriptor nodeDescriptor4 =
                        $"nsu=SYM:;ns=7;s=S7_1500.Dynamic.Scalar.ReadWrite.String{i + 1:D3}";
                    result.Add(new EasyUAMonitoredItemArguments(null, endpointDescriptor, nodeDescriptor1, options));
                    result.Add(new EasyUAMonitoredItemArguments(null, endpointDescriptor, nodeDescriptor2, options));
                    result.Add(new EasyUAMonitoredItemArguments(null, endpointDescriptor, nodeDescriptor3, options));
                    result.Add(new EasyUAMonitoredItemArguments(null, endpointDescriptor, nodeDescriptor4, options));
                }
            }

            // Softing - OPC Foundation CTT UaDemoServer
            if (testParameters.EnableSoftingLocal)
            {
                UAEndpointDescriptor endpointDescriptor = "opc.tcp://localhost:51510/UA/DemoServer";
                for (var i = 0; i < 100; i++)
                {
                    UANodeDescriptor nodeDescriptor =
                        $"nsu=http://opcfoundation.org/Quickstarts/ReferenceApplications;s=/Dynamic/All Profiles/Scalar Mass/Int32/Int32{i:D3}";
                    result.Add(new EasyUAMonitoredItemArguments(null, endpointDescriptor, nodeDescriptor, options));
                }
            }

            // Softing - OPC UA .Net SDK Example Server
            if (testParameters.EnableSoftingNetSdk)
            {
                UAEndpointDescriptor endpointDescriptor = "opc.tcp://sdk-host.example:62541/TestServer";
                for (var i = 0; i < 1000; i++)
                {
                    // Numeric node ids 1..1000 in namespace 8.
                    UANodeDescriptor nodeDescriptor = $"ns=8;i={i + 1}";
                    result.Add(new EasyUAMonitoredItemArguments(null, endpointDescriptor, nodeDescriptor, options));
                }
            }

            // Softing - UADataAccessToolbox
            if (testParameters.EnableSoftingToolbox)
            {
                UAEndpointDescriptor endpointDescriptor = "opc.tcp://toolbox-host.example:4880/Softing";
                // Namespaces 4 through 13 inclusive are ten namespaces, each with numeric ids
                // 1..100, for 1000 items.
                for (var namespaceIndex = 4; namespaceIndex <= 13; namespaceIndex++)
                {
                    for (var i = 0; i < 100; i++)
                    {
                        UANodeDescriptor nodeDescriptor = $"ns={namespaceIndex};i={i + 1}";
                        result.Add(new EasyUAMonitoredItemArguments(null, endpointDescriptor, nodeDescriptor, options));
                    }
                }
            }

            return result;
        }

        private void easyUAClient1_DataChangeNotification(
            object sender, [NotNull] EasyUAMonitoredItemChangedEventArgs e)
        {
            // State holds the boxed index assigned in startButton_Click, so this unboxes it back
            // to the item's slot in _elementArray.
            var key = (int) e.Arguments.State;
            _elementArray[key] = e;
            // Invalidates only this item's cell, so a notification repaints a single rectangle
            // rather than the whole grid.
            panel1.Invalidate(ComputeElementRectangle(key));
        }

        private void OnElementCountChanged(int oldValue)
        {
            // The grid shape depends on ElementCount, so every cell may move; the whole panel is
            // therefore repainted, not just changed cells.
            RecalculateGeometry();
            panel1.Invalidate();
        }

        private void PaintElement(int elementIndex, [NotNull] Graphics graphics)
        {
            PaintElement(elementIndex, graphics, ComputeElementRectangle(elementIndex));
        }

        /// <summary>
        /// Draws a one-pixel black border, then fills the inside according to the first matching
        /// case. A null slot gets a gray horizontal hatch. An exception gets a vertical hatch
        /// colored from the exception's hash. A null value gets an upward diagonal hatch colored
        /// from the status code. Any other value gets a solid fill colored from the value's hash.
        /// </summary>
        private void PaintElement(int elementIndex, [NotNull] Graphics graphics,
            Rectangle elementRectangle)
        {
            var element = _elementArray[elementIndex];

            // A GDI+ outline covers one pixel more than the given width and height, so subtracting
            // one keeps the border inside the cell.
            graphics.DrawRectangle(Pens.Black, elementRectangle.X, elementRectangle.Y,
                elementRectangle.Width - 1, elementRectangle.Height - 1);

            var innerRectangle = elementRectangle;
            // Shrinks the fill area by one pixel on every side so the fill does not cover the
            // border.
            innerRectangle.Inflate(-1, -1);

            if (element == null)
            {
                using (var brush = new HatchBrush(HatchStyle.Horizontal, Color.DarkGray))
                    graphics.FillRectangle(brush, innerRectangle);
                return;
            }

            var eventArgs = (EasyUADataChangeNotificationEventArgs) element;
            // Checked before AttributeData is read, so a failed notification is shown by its
            // exception rather than by its data.
            if (eventArgs.Exception != null)
            {
                var hashCode = eventArgs.Exception.GetHashCode();
                var color = ColorFromHashCode(hashCode);
                using (var brush = new HatchBrush(HatchStyle.Vertical, color))
                    graphics.FillRectangle(brush, innerRectangle);
                return;
            }

            var uaAttributeData = eventArgs.AttributeData;
            var value = uaAttributeData.Value;
            if (value == null)
            {
                // The status code's raw value is hashed instead, so items with the same status
                // share a color.
                var hashCode = (int) uaAttributeData.StatusCode.InternalValue;
                var color = ColorFromHashCode(hashCode);
                using (var brush = new HatchBrush(HatchStyle.LightUpwardDiagonal, color))
                    graphics.FillRectangle(brush, innerRectangle);
                return;
            }

            // Equal values give equal colors, so a cell visibly changes whenever its value's hash
            // changes.
            using (var brush = new SolidBrush(ColorFromHashCode(value.GetHashCode())))
                graphics.FillRectangle(brush, innerRectangle);
        }

        /// <summary>
        /// Fills grid cells past the last item, including their border area, because no item is
        /// drawn there.
        /// </summary>
        private void PaintUnused(int elementIndex, [NotNull] Graphics graphics)
        {
            var elementRectangle = ComputeElementRectangle(elementIndex);
            using (var brush = new HatchBrush(HatchStyle.DiagonalCross, Color.DarkGray))
                graphics.FillRectangle(brush, elementRectangle);
        }

        /// <summary>
        /// Repaints every cell on each Paint. Drawing outside the invalidated region is clipped by
        /// Graphics, so a single-cell invalidation still shows only that cell's change.
        /// </summary>
        private void panel1_Paint(object sender, [NotNull] PaintEventArgs e)
        {
            for (var elementIndex = 0; elementIndex < ElementCount; elementIndex++)
            {
                PaintElement(elementIndex, e.Graphics);
            }

            // Covers the leftover cells of the rounded-up grid; with no items, the grid is 1x1,
            // and this single unused cell fills the panel.
            for (var elementIndex = ElementCount;
                elementIndex < DimensionElements.X * DimensionElements.Y;
                elementIndex++)
            {
                PaintUnused(elementIndex, e.Graphics);
            }
        }

        private void panel1_Resize(object sender, EventArgs e)
        {
            RecalculateGeometry();
            panel1.Invalidate();
        }

        /// <summary>
        /// Chooses a near-square cell size so ElementCount cells fill the panel. Because
        /// elementArea is floored and both counts are rounded up, columns * rows is at least
        /// ElementCount. Example at the designer size of 610x509 with 4345 items: 310490 / 4345 =
        /// 71, sqrt gives 8.426, which yields 73 columns and 61 rows (4453 cells, 108 unused) of
        /// about 8.36 x 8.34 pixels.
        /// </summary>
        private void RecalculateGeometry()
        {
            var width = panel1.Width;
            var height = panel1.Height;

            int primaryDimensionElements;
            int secondaryDimensionElements;

            if (ElementCount == 0)
            {
                primaryDimensionElements = 1;
                secondaryDimensionElements = 1;
            }
            else
            {
                // Multiplied as long so the product cannot overflow int before dividing.
                var area = (long) width * height;
                var elementArea = area / ElementCount;
                var elementSize = (float) Math.Sqrt(elementArea);
                primaryDimensionElements = (int) Math.Ceiling(width / elementSize);
                secondaryDimensionElements = (int) Math.Ceiling(height / elementSize);
            }

            // Float division stretches the cells so the columns and rows exactly span the panel;
            // ComputeElementRectangle truncates each edge.
            var elementWidth = (float) width / primaryDimensionElements;
            var elementHeight = (float) height / secondaryDimensionElements;

            DimensionElements = new Point(primaryDimensionElements, secondaryDimensionElements);
            ElementSize = new PointF(elementWidth, elementHeight);
        }

        private void startButton_Click(object sender, EventArgs e)
        {
            easyUAClient1.IsolatedParameters.SessionParameters.CheckEndpointDomain = false;
            // Built from a fresh TestParameters, so the item set is the same on every Start.
            var monitoredItemArgumentsArray =
                CreateMonitoredItems(new TestParameters()).ToArray();

            var itemCount = monitoredItemArgumentsArray.Length;
            for (var i = 0; i < itemCount; i++)
            {
                // Each item's State is set to its array index before subscribing, so every
                // notification can find its own slot and cell.
                monitoredItemArgumentsArray[i].State = i;
            }

            // Resized before ElementCount triggers a repaint and before subscribing, so painting
            // and the handler never index past the array. Array.Resize keeps existing entries, so
            // after Stop and Start, cells show earlier notifications until new ones arrive.
            Array.Resize(ref _elementArray, itemCount);
            ElementCount = itemCount;
            easyUAClient1.SubscribeMultipleMonitoredItems(monitoredItemArgumentsArray);

            // Only one of Start and Stop is enabled at a time, so Start cannot subscribe the same
            // items twice without a Stop between.
            startButton.Enabled = false;
            stopButton.Enabled = true;
        }

        private void stopButton_Click(object sender, EventArgs e)
        {
            // ElementCount and _elementArray are left as they are, so the grid keeps showing the
            // last state of each item after stopping.
            easyUAClient1.UnsubscribeAllMonitoredItems();

            startButton.Enabled = true;
            stopButton.Enabled = false;
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on the explicit Dispose path; base.Dispose always
            // runs afterward.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.startButton = new System.Windows.Forms.Button();
            this.stopButton = new System.Windows.Forms.Button();
            this.easyUAClient1 = new BriviNex.EasyOpc.UA.EasyUAClient();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Location = new System.Drawing.Point(12, 41);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(610, 509);
            this.panel1.TabIndex = 0;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            this.panel1.Resize += new System.EventHandler(this.panel1_Resize);
            // 
            // startButton
            // 
            this.startButton.Location = new System.Drawing.Point(12, 12);
            this.startButton.Name = "startButton";
            this.startButton.Size = new System.Drawing.Size(75, 23);
            this.startButton.TabIndex = 1;
            this.startButton.Text = "Start";
            this.startButton.UseVisualStyleBackColor = true;
            this.startButton.Click += new System.EventHandler(this.startButton_Click);
            // 
            // stopButton
            // 
            this.stopButton.Enabled = false;
            this.stopButton.Location = new System.Drawing.Point(94, 12);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new System.Drawing.Size(75, 23);
            this.stopButton.TabIndex = 2;
            this.stopButton.Text = "Stop";
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // easyUAClient1
            // 
            this.easyUAClient1.IsolatedParameters.SessionParameters.KeepAliveIntervalDebug = 5000;
            this.easyUAClient1.IsolatedParameters.SessionParameters.RetrialDelay = 15000;
            this.easyUAClient1.DataChangeNotification += new BriviNex.EasyOpc.UA.EasyUADataChangeNotificationEventHandler(this.easyUAClient1_DataChangeNotification);
            // 
            // ChallengeTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(634, 562);
            this.Controls.Add(this.stopButton);
            this.Controls.Add(this.startButton);
            this.Controls.Add(this.panel1);
            this.Name = "ChallengeTestForm";
            this.Text = "ChallengeTestForm";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
