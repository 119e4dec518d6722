/*
 * Shows a supplied control in a small popup form placed against a screen rectangle, usually just
 * below it with right edges aligned. The constructor measures the form with CalculateSize and
 * places it with CalculatePosition, which may shrink the size to fit the screen's working area. If
 * resizing is allowed, a strip with two grips lets the user drag the form bigger or smaller
 * through ResizeByMouse, which shares _previousMouseLocation with the grips' mouse-down and
 * mouse-up handlers. The form closes when it loses activation, when Esc is pressed, or when the
 * optional link is clicked, which also sets CreateInstanceLinkLabelPressed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    public class UITypeEditorForm : Form
    {
        //---------------------------------------------------------------------
        // Constructor, Public Properties
        //---------------------------------------------------------------------
        public UITypeEditorForm([NotNull] Control control, bool isResizable, Rectangle relatedControlRectangle, [CanBeNull] string instanceCreationText)
        {
            Always.RequiresNotNull(control, nameof(control));

            // Initialize
            this.InitializeComponent();

            // The handle is created first so that the gap between Width and ClientSize, used below
            // as the border size, reflects the real window frame.
            if (!IsHandleCreated)
            {
                this.CreateHandle();
            }

            // Calculate size of the form
            var size = CalculateSize(
                control,
                isResizable ? this.resizePanel.Height : 0,
                String.IsNullOrEmpty(instanceCreationText) ? 0 : this.createInstanceLinkLabel.Height,
                relatedControlRectangle,
                new Size(Width - this.ClientSize.Width, Height - this.ClientSize.Height));

            // Size is passed by ref because the width and height may be trimmed to fit the screen.
            var position = CalculatePosition(relatedControlRectangle, ref size);

            // An empty position means no related rectangle was given, so the form keeps its
            // default start position.
            if (!position.IsEmpty)
            {
                this.StartPosition = FormStartPosition.Manual;
                this.Left = position.X;
                this.Top = position.Y;
            }

            // Add control to the form
            this._control = control;
            Form form = control as Form;
            this.Controls.Add(control);

            // A hosted Form is not visible until shown, so it is shown once it has been added as a
            // child.
            form?.Show();

            if (isResizable)
            {
                control.Dock = DockStyle.Fill;
                control.BringToFront();

                // The form was placed above the related rectangle, so the resize strip moves to
                // the top edge, where the user can drag it. ResizeByMouse reads resizePanel.Dock
                // == Top to pick this mode.
                if (!relatedControlRectangle.IsEmpty && position.Y < relatedControlRectangle.Y)
                {
                    this.horizontalResizePanel.Dock = DockStyle.Top;
                    this.diagonalResizePanel.Cursor = Cursors.SizeNWSE;
                    this.diagonalResizePanel.BackgroundImage = Resource1.ResizeLeftUp;
                    this.resizePanel.Dock = DockStyle.Top;
                }
                else
                {
                    this.diagonalResizePanel.BackgroundImage = Resource1.ResizeLeftDown;
                }

                this.resizePanel.Visible = true;
            }

            if (!String.IsNullOrEmpty(instanceCreationText))
            {
                this.createInstanceLinkLabel.Text = instanceCreationText;
                this.createInstanceLinkLabel.Visible = true;
            }

            // The size is applied last because CalculatePosition may have trimmed it.
            this.Width = size.Width;
            this.Height = size.Height;
        }

        /// <summary>
        /// Set only by the link click, before the form closes, so the caller can read it
        /// afterwards.
        /// </summary>
        public bool CreateInstanceLinkLabelPressed { get; private set; }

        /// <summary>
        /// Safe to call more than once; later calls do nothing once the control has been removed.
        /// </summary>
        public void RemoveControl()
        {
            if (this._control != null)
            {
                this.Controls.Remove(this._control);
                this._control = null;
            }
        }

        //---------------------------------------------------------------------
        // Protected methods
        //---------------------------------------------------------------------
        private const int WM_NCACTIVATE = 0x0086;

        private const int WA_INACTIVE = 0;

        protected override void WndProc(ref Message m)
        {
            // Handle deactivation right, which can't be handled using Deactivate()
            if (m.Msg == WM_NCACTIVATE)
            {
                // A WParam equal to WA_INACTIVE means the window is losing activation, for example
                // when the user clicks elsewhere.
                if (m.WParam.ToInt32() == WA_INACTIVE)
                {
                    // Close is queued with BeginInvoke so the form is not closed while it is still
                    // handling this message; base.WndProc below still runs.
                    BeginInvoke(new Action(Close));
                }
            }
            base.WndProc(ref m);
        }

        //---------------------------------------------------------------------
        // Public static methods
        //---------------------------------------------------------------------
        public static Size CalculateSize([NotNull] Control control, int resizePanelHeight, int addHeight, Rectangle relatedControlRectangle, Size borderSize)
        {
            // Example: control 200x150, border 2x2, addHeight 13, resize strip 16, related width
            // 300. Width is 202, then widened to 300. Height is 150+13+2+16=181. With a maximum
            // width of 250, the width becomes 252. Only a resizable form widens to the related
            // width. Height is never clamped.
            Always.RequiresNotNull(control, nameof(control));

            // Start from the size of the control
            int width = control.Width + borderSize.Width;
            int height = control.Height + addHeight + borderSize.Height;

            // Add the height of the resize panel
            if (resizePanelHeight > 0)
            {
                if (!relatedControlRectangle.IsEmpty)
                {
                    if (relatedControlRectangle.Width > width)
                    {
                        width = relatedControlRectangle.Width;
                    }
                }
                height += resizePanelHeight;
            }

            if (!control.MaximumSize.IsEmpty)
            {
                if (control.MaximumSize.Width > 0)
                {
                    if (width - borderSize.Width > control.MaximumSize.Width)
                    {
                        width = control.MaximumSize.Width + borderSize.Width;
                    }
                }
            }
            // The minimum width is checked after the maximum, so the minimum wins if the two
            // conflict.
            if (!control.MinimumSize.IsEmpty)
            {
                if (control.MinimumSize.Width > 0)
                {
                    if (width - borderSize.Width < control.MinimumSize.Width)
                    {
                        width = control.MinimumSize.Width + borderSize.Width;
                    }
                }
            }

            // Return the total size
            return new Size(width, height);
        }

        /// <summary>
        /// Returns Point.Empty when there is no rectangle. Otherwise it returns a screen position
        /// and may shrink size in place to fit the working area of the screen that holds the
        /// rectangle.
        /// </summary>
        public static Point CalculatePosition(Rectangle relatedControlRectangle, ref Size size)
        {
            if (relatedControlRectangle.IsEmpty)
            {
                return Point.Empty;
            }

            // Position using default values
            int x = relatedControlRectangle.Right - size.Width;
            // By default the form's right edge lines up with the rectangle's right edge, and its
            // top touches the rectangle's bottom.
            int y = relatedControlRectangle.Bottom;

            // Check limits
            Rectangle workingArea = Screen.GetWorkingArea(relatedControlRectangle);
            if (x + size.Width > workingArea.Right)
            {
                // Too far on the right
                x = workingArea.Right - size.Width;
            }
            if (x < workingArea.X)
            {
                // Negative coordinates
                x = workingArea.X;
            }
            // Even after being pushed left to the screen edge, the form is still too wide, so it
            // takes the full working-area width.
            if (x + size.Width > workingArea.Right)
            {
                size.Width = workingArea.Width;
            }
            // Example: working area height 1080, rectangle Top 1000 and Bottom 1020, form height
            // 300. Since 1320 > 1080, the form flips above: y = 700.
            if (y + size.Height > workingArea.Bottom)
            {
                y = relatedControlRectangle.Top - size.Height;

                if (y < workingArea.Y)
                {
                    int upperHeight = relatedControlRectangle.Top - workingArea.Y;
                    int lowerHeight = workingArea.Bottom - relatedControlRectangle.Bottom;
                    // Neither side fits. The form goes on the taller side and its height shrinks
                    // to fill that side exactly.
                    if (upperHeight > lowerHeight)
                    {
                        y = workingArea.Y;
                        size.Height = upperHeight;
                    }
                    else
                    {
                        y = relatedControlRectangle.Bottom;
                        size.Height = lowerHeight;
                    }
                }
            }

            return new Point(x, y);
        }

        //---------------------------------------------------------------------
        // Data
        //---------------------------------------------------------------------
        private Point _previousMouseLocation = Point.Empty;

        /// <summary>
        ///   The embedded child control.
        /// </summary>
        [CanBeNull]
        private Control _control;

        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }

        //---------------------------------------------------------------------
        // Controls
        //---------------------------------------------------------------------
        private void diagonalResizePanel_MouseDown([NotNull] object sender, [NotNull] MouseEventArgs e)
        {
            // Screen coordinates are used because the form itself moves while it resizes, which
            // would make client coordinates drift.
            this._previousMouseLocation = Control.MousePosition;
        }

        private void diagonalResizePanel_MouseUp([NotNull] object sender, [NotNull] MouseEventArgs e)
        {
            this._previousMouseLocation = Point.Empty;
        }

        private void diagonalResizePanel_MouseMove([NotNull] object sender, [NotNull] MouseEventArgs e)
        {
            // The diagonal grip changes both height and width. Width is taken from the left edge,
            // so the right edge stays put.
            this.ResizeByMouse(e, true, this.resizePanel.Dock == DockStyle.Top);
        }

        private void ResizeByMouse([NotNull] MouseEventArgs e, bool left, bool top)
        {
            // Releasing the button, or moving with another button, ends the drag by clearing the
            // stored location.
            if (e.Button == MouseButtons.Left)
            {
                // Moves reported at client point (0,0) are ignored.
                if (e.Location.IsEmpty)
                {
                    return;
                }

                Point location = Control.MousePosition;

                // An empty stored location means no drag is in progress yet, so the first move
                // only records the start point.
                if (!this._previousMouseLocation.IsEmpty)
                {
                    int deltaX = location.X - this._previousMouseLocation.X;
                    int deltaY = location.Y - this._previousMouseLocation.Y;

                    if (top)
                    {
                        int oldHeight = Height;
                        // With the strip on top, dragging up (negative deltaY) makes the form
                        // taller. Top shifts by the same amount only if the height really changed,
                        // so the bottom edge stays fixed even when a size limit blocks the change.
                        this.Height -= deltaY;

                        if (oldHeight != this.Height)
                        {
                            this.Top += deltaY;
                        }
                    }
                    else
                    {
                        // With the strip at the bottom, Top is unchanged and the height simply
                        // follows the mouse.
                        this.Height += deltaY;
                    }

                    if (left)
                    {
                        int oldWidth = Width;
                        this.Width -= deltaX;

                        if (oldWidth != this.Width)
                        {
                            // Example: dragging left 10 px gives deltaX = -10. Width grows by 10
                            // and Left moves 10 left, keeping the right edge aligned with the
                            // related rectangle.
                            this.Left += deltaX;
                        }
                    }
                }
                // The location is stored after every move, so each delta covers only the distance
                // since the previous event.
                this._previousMouseLocation = location;
            }
            else
            {
                this._previousMouseLocation = Point.Empty;
            }
        }

        private void horizontalResizePanel_MouseDown([NotNull] object sender, [NotNull] MouseEventArgs e)
        {
            this._previousMouseLocation = Control.MousePosition;
        }

        private void horizontalResizePanel_MouseUp([NotNull] object sender, [NotNull] MouseEventArgs e)
        {
            this._previousMouseLocation = Point.Empty;
        }

        private void horizontalResizePanel_MouseMove([NotNull] object sender, [NotNull] MouseEventArgs e)
        {
            // The horizontal strip changes only the height.
            this.ResizeByMouse(e, false, this.resizePanel.Dock == DockStyle.Top);
        }

        private void createInstanceLinkLabel_LinkClicked([NotNull] object sender, [NotNull] LinkLabelLinkClickedEventArgs e)
        {
            this.CreateInstanceLinkLabelPressed = true;
            Close();
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Close on [Esc], do not pass further
            if (ModifierKeys == Keys.None && keyData == Keys.Escape)
            {
                // Plain Esc cancels. Returning true keeps the key from being handled any further.
                DialogResult = DialogResult.Cancel;
                Close();
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        //---------------------------------------------------------------------
        // Data
        //---------------------------------------------------------------------

        // Required designer variable
        [CanBeNull]
        private IContainer components;

        [NotNull]
        private Panel resizePanel;

        [NotNull]
        private Panel diagonalResizePanel;

        [NotNull]
        private Panel horizontalResizePanel;

        [NotNull]
        private LinkLabel createInstanceLinkLabel;

        //---------------------------------------------------------------------
        // Methods
        //---------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            // Only components is disposed here; the child controls are disposed by the base Form.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        ///   Required method for Designer support - do not modify
        ///   the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.resizePanel = new Panel();
            this.horizontalResizePanel = new Panel();
            this.diagonalResizePanel = new Panel();
            this.createInstanceLinkLabel = new LinkLabel();
            this.resizePanel.SuspendLayout();
            this.SuspendLayout();

            // 
            // resizePanel
            // 
            this.resizePanel.BackColor = SystemColors.Window;
            this.resizePanel.Controls.Add(this.horizontalResizePanel);
            this.resizePanel.Controls.Add(this.diagonalResizePanel);
            this.resizePanel.Dock = DockStyle.Bottom;
            this.resizePanel.Location = new Point(0, 218);
            this.resizePanel.Name = "resizePanel";
            this.resizePanel.Size = new Size(256, 16);
            this.resizePanel.TabIndex = 0;
            this.resizePanel.Visible = false;

            // 
            // horizontalResizePanel
            // 
            this.horizontalResizePanel.Cursor = Cursors.SizeNS;
            this.horizontalResizePanel.Dock = DockStyle.Bottom;
            this.horizontalResizePanel.Location = new Point(16, 13);
            this.horizontalResizePanel.Name = "horizontalResizePanel";
            this.horizontalResizePanel.Size = new Size(240, 3);
            this.horizontalResizePanel.TabIndex = 0;
            this.horizontalResizePanel.MouseDown += new MouseEventHandler(this.horizontalResizePanel_MouseDown);
            this.horizontalResizePanel.MouseMove += new MouseEventHandler(this.horizontalResizePanel_MouseMove);
            this.horizontalResizePanel.MouseUp += new MouseEventHandler(this.horizontalResizePanel_MouseUp);

            // 
            // diagonalResizePanel
            // 
            this.diagonalResizePanel.Cursor = Cursors.SizeNESW;
            this.diagonalResizePanel.Dock = DockStyle.Left;
            this.diagonalResizePanel.Location = new Point(0, 0);
            this.diagonalResizePanel.Name = "diagonalResizePanel";
            this.diagonalResizePanel.Size = new Size(16, 16);
            this.diagonalResizePanel.TabIndex = 2;
            this.diagonalResizePanel.MouseDown += new MouseEventHandler(this.diagonalResizePanel_MouseDown);
            this.diagonalResizePanel.MouseMove += new MouseEventHandler(this.diagonalResizePanel_MouseMove);
            this.diagonalResizePanel.MouseUp += new MouseEventHandler(this.diagonalResizePanel_MouseUp);

            // 
            // createInstanceLinkLabel
            // 
            this.createInstanceLinkLabel.AutoSize = true;
            this.createInstanceLinkLabel.Dock = DockStyle.Bottom;
            this.createInstanceLinkLabel.Location = new Point(0, 205);
            this.createInstanceLinkLabel.Name = "createInstanceLinkLabel";
            this.createInstanceLinkLabel.Size = new Size(0, 13);
            this.createInstanceLinkLabel.TabIndex = 1;
            this.createInstanceLinkLabel.Visible = false;
            this.createInstanceLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.createInstanceLinkLabel_LinkClicked);

            // 
            // UITypeEditorForm
            // 
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(256, 234);
            this.ControlBox = false;
            this.Controls.Add(this.createInstanceLinkLabel);
            this.Controls.Add(this.resizePanel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UITypeEditorForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.resizePanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
