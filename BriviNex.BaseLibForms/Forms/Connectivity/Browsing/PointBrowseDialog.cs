using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity.Point.Internal;

namespace BriviNex.BaseLib.Forms.Connectivity.Browsing
{
    /// <summary>
    /// A modal dialog that browses the points of a browse service and lets the user choose one, or
    /// several (checked) in <see cref="PointBrowseMode.MultiSelect"/> mode. The tree starts at the
    /// top.
    /// </summary>
    [ToolboxItem("BriviNex.BaseLib.Toolbox.FormsToolboxItem, " + AssemblyNames.BaseLibVSToolbox)]
    public class PointBrowseDialog : Component, ISupportInitialize
    {
        private static readonly Size DefaultSize = new Size(400, 450);

        public PointBrowseDialog()
        {
        }

        public PointBrowseDialog([NotNull] IContainer container)
            : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// A browse service without points or nodes, for a dialog with nothing to browse.
        /// </summary>
        [NotNull]
        public static IBrowsePointService DefaultBrowsePointService { get; } = new EmptyBrowsePointService();

        [NotNull]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IBrowsePointService BrowsePointService { get; set; } = DefaultBrowsePointService;

        /// <summary>
        /// The point chosen last: the first of the selection.
        /// </summary>
        [CanBeNull]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object CurrentPoint { get; set; }

        /// <summary>
        /// The points chosen, once the user presses OK: the checked ones in multi-select mode,
        /// else (or where none is checked) the selected one.
        /// </summary>
        [NotNull]
        [Browsable(false)]
        public Collection<object> SelectionPoints { get; } = new Collection<object>();

        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PointBrowseMode Mode { get; } = new PointBrowseMode();

        /// <summary>
        /// The size of the dialog relative to its default size.
        /// </summary>
        public SizeF SizeFactor { get; set; } = new SizeF(1, 1);

        /// <returns>OK where the user chose, else Cancel.</returns>
        public DialogResult ShowDialog()
        {
            using (var form = new Form())
            {
                form.Text = Mode.MultiSelect ? "Browse Points" : "Browse Point";
                form.ClientSize = new Size((int)(DefaultSize.Width * SizeFactor.Width), (int)(DefaultSize.Height * SizeFactor.Height));
                form.ShowInTaskbar = false;
                form.MinimizeBox = false;
                form.StartPosition = FormStartPosition.CenterParent;
                var tree = new PointBrowseControl { Dock = DockStyle.Fill, CheckBoxes = Mode.MultiSelect, BrowsePointService = BrowsePointService };
                var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
                var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                var buttonsPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
                buttonsPanel.Controls.Add(cancelButton);
                buttonsPanel.Controls.Add(okButton);
                form.Controls.Add(tree);
                form.Controls.Add(buttonsPanel);
                form.AcceptButton = okButton;
                form.CancelButton = cancelButton;
                tree.NodeMouseDoubleClick += (sender, e) =>
                {
                    if (!Mode.MultiSelect && tree.SelectedPoint != null)
                        form.DialogResult = DialogResult.OK;
                };

                DialogResult result = form.ShowDialog();
                if (result == DialogResult.OK)
                {
                    List<object> points = Mode.MultiSelect ? tree.CheckedPoints.ToList() : new List<object>();
                    if (points.Count == 0 && tree.SelectedPoint != null)
                        points.Add(tree.SelectedPoint);
                    SelectionPoints.Clear();
                    points.ForEach(SelectionPoints.Add);
                    CurrentPoint = points.FirstOrDefault() ?? CurrentPoint;
                }
                return result;
            }
        }

        /// <summary>
        /// Nothing waits for the end of the initialization.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        private sealed class EmptyBrowsePointService : IBrowsePointService
        {
            public IEnumerable<Type> PointTypes => Type.EmptyTypes;

            public IEnumerable<object> BrowseNodes(IList<object> nodePath)
            {
                return Enumerable.Empty<object>();
            }

            public object GetPoint(IList<object> nodePath)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// How a <see cref="PointBrowseDialog"/> chooses.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PointBrowseMode
    {
        /// <summary>
        /// Whether several points are chosen, by checking them.
        /// </summary>
        [DefaultValue(false)]
        public bool MultiSelect { get; set; }

        public override string ToString()
        {
            return MultiSelect ? "Multiple points" : "One point";
        }
    }
}
