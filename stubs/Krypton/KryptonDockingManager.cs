// Stand-in for the Krypton toolkit's docking manager (third-party code that the suite embeds under
// a BriviNex namespace and that no registry serves): pages go into a workspace, into a navigator
// docked with a splitter at an edge of a control, or into a navigator in an owned window; the
// layout and the pages' own data are saved to XML and loaded back.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using BriviNex.BaseLib.Forms.Krypton.Navigator;
using BriviNex.BaseLib.Forms.Krypton.Workspace;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Krypton.Docking
{
    /// <summary>
    /// An edge of a control where pages can be docked.
    /// </summary>
    public enum DockingEdge
    {
        Left,
        Right,
        Top,
        Bottom
    }

    /// <summary>
    /// Places pages and keeps their layout. Places are named by paths: <see cref="ManageControl"/>
    /// names a control whose edges take dockspaces ("Control"), <see cref="ManageWorkspace"/> a
    /// workspace inside it ("Control,Workspace"), and <see cref="ManageFloating"/> the owner of
    /// floating windows ("Floating").
    /// </summary>
    public class KryptonDockingManager : Component
    {
        private const string WorkspaceElementName = "Workspace";
        private const string DockspaceElementName = "Dockspace";
        private const string FloatingElementName = "Floating";

        [NotNull] private readonly Dictionary<string, Control> _controls = new Dictionary<string, Control>();
        [NotNull] private readonly Dictionary<string, KryptonDockableWorkspace> _workspaces = new Dictionary<string, KryptonDockableWorkspace>();
        [NotNull] private readonly Dictionary<string, Form> _floatingOwners = new Dictionary<string, Form>();
        [NotNull] private readonly List<Place> _places = new List<Place>();

        /// <summary>
        /// Raised when a workspace makes its cell, before the cell takes pages.
        /// </summary>
        public event EventHandler<DockableWorkspaceCellEventArgs> DockableWorkspaceCellAdding;

        /// <summary>
        /// Raised when a workspace has taken away its cell, which had no pages left.
        /// </summary>
        public event EventHandler<DockableWorkspaceCellEventArgs> DockableWorkspaceCellRemoved;

        /// <summary>
        /// Raised for each page saved, to write the page's own data inside its element.
        /// </summary>
        public event EventHandler<DockPageSavingEventArgs> PageSaving;

        /// <summary>
        /// Raised for each page loaded, with a reader on the page's element, to read the page's own data.
        /// </summary>
        public event EventHandler<DockPageLoadingEventArgs> PageLoading;

        /// <summary>
        /// Raised for each page of a layout being loaded, to make the page again.
        /// </summary>
        public event EventHandler<RecreateLoadingPageEventArgs> RecreateLoadingPage;

        /// <summary>
        /// Manages the edges of the control; returns its path, the name.
        /// </summary>
        [NotNull]
        public string ManageControl([NotNull] string name, [NotNull] Control control)
        {
            _controls.Add(name, control);
            return name;
        }

        /// <summary>
        /// Puts the workspace into the managed control, filling what the dockspaces leave; returns
        /// its path, "controlPath,name".
        /// </summary>
        [NotNull]
        public string ManageWorkspace([NotNull] string controlPath, [NotNull] string name, [NotNull] KryptonDockableWorkspace workspace)
        {
            string path = controlPath + "," + name;
            workspace.Dock = DockStyle.Fill;
            _controls[controlPath].Controls.Add(workspace);
            workspace.CellAdding += (sender, e) => DockableWorkspaceCellAdding?.Invoke(this, e);
            workspace.CellRemoved += (sender, e) => DockableWorkspaceCellRemoved?.Invoke(this, e);
            _workspaces.Add(path, workspace);
            return path;
        }

        /// <summary>
        /// Floating windows of the path are owned by the form; returns the path, the name.
        /// </summary>
        [NotNull]
        public string ManageFloating([NotNull] string name, [NotNull] Form owner)
        {
            _floatingOwners.Add(name, owner);
            return name;
        }

        /// <summary>
        /// Adds the pages to the workspace's cell.
        /// </summary>
        [NotNull]
        public KryptonNavigator AddToWorkspace([NotNull] string path, [NotNull] KryptonPage[] pages)
        {
            return _workspaces[path].AddPages(pages);
        }

        /// <summary>
        /// Adds the pages to the dockspace at the edge of the control, made on first use.
        /// </summary>
        [NotNull]
        public KryptonNavigator AddDockspace([NotNull] string path, DockingEdge edge, [NotNull] KryptonPage[] pages)
        {
            Place place = _places.FirstOrDefault(p => p.ElementName == DockspaceElementName && p.Path == path && p.Edge == edge);
            if (place == null)
            {
                DockStyle dock = edge switch
                {
                    DockingEdge.Left => DockStyle.Left,
                    DockingEdge.Right => DockStyle.Right,
                    DockingEdge.Top => DockStyle.Top,
                    _ => DockStyle.Bottom
                };
                var navigator = new KryptonNavigator { Dock = dock, Size = new Size(300, 200) };
                var splitter = new Splitter { Dock = dock };
                // An empty dockspace is hidden until pages come again.
                navigator.PagesChanged += (sender, e) => navigator.Visible = splitter.Visible = navigator.Pages.Count > 0;
                // The last one added is docked first, at the edge, then its splitter beside it.
                _controls[path].Controls.Add(splitter);
                _controls[path].Controls.Add(navigator);
                place = AddPlace(DockspaceElementName, path, edge, navigator);
            }
            foreach (KryptonPage page in pages)
                place.Navigator.Pages.Add(page);
            return place.Navigator;
        }

        /// <summary>
        /// Shows the pages in a new window owned by the path's form, which closes when its last page goes.
        /// </summary>
        [NotNull]
        public KryptonNavigator AddFloatingWindow([NotNull] string path, [NotNull] KryptonPage[] pages)
        {
            Form owner = _floatingOwners[path];
            var navigator = new KryptonNavigator { Dock = DockStyle.Fill };
            var form = new Form
            {
                Owner = owner,
                Text = pages.FirstOrDefault()?.Text,
                FormBorderStyle = FormBorderStyle.SizableToolWindow,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.Manual,
                Bounds = new Rectangle(owner.Left + 50, owner.Top + 50, 300, 300)
            };
            form.Controls.Add(navigator);
            navigator.PagesChanged += (sender, e) =>
            {
                if (navigator.Pages.Count == 0)
                    form.Close();
            };
            AddPlace(FloatingElementName, path, default, navigator);
            foreach (KryptonPage page in pages)
                navigator.Pages.Add(page);
            form.Show();
            return navigator;
        }

        /// <summary>
        /// The page with the unique name in any place, or null.
        /// </summary>
        [CanBeNull]
        public KryptonPage PageForUniqueName([NotNull] string uniqueName)
        {
            return Places().SelectMany(place => place.Navigator.Pages).FirstOrDefault(page => page.UniqueName == uniqueName);
        }

        /// <summary>
        /// Writes one element with each place, its selected page, and its pages, each with the data
        /// that <see cref="PageSaving"/> writes.
        /// </summary>
        public void SaveConfigToXml([NotNull] XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("DockingConfig");
            foreach (Place place in Places())
            {
                KryptonNavigator navigator = place.Navigator;
                xmlWriter.WriteStartElement(place.ElementName);
                xmlWriter.WriteAttributeString("Path", place.Path);
                if (place.ElementName == DockspaceElementName)
                {
                    xmlWriter.WriteAttributeString("Edge", place.Edge.ToString());
                    int size = place.Edge == DockingEdge.Left || place.Edge == DockingEdge.Right ? navigator.Width : navigator.Height;
                    xmlWriter.WriteAttributeString("Size", XmlConvert.ToString(size));
                }
                if (place.ElementName == FloatingElementName)
                    xmlWriter.WriteAttributeString("Bounds", new RectangleConverter().ConvertToInvariantString(navigator.FindForm().Bounds));
                xmlWriter.WriteAttributeString("SelectedPage", navigator.SelectedPage?.UniqueName ?? "");
                foreach (KryptonPage page in navigator.Pages)
                {
                    xmlWriter.WriteStartElement("Page");
                    xmlWriter.WriteAttributeString("UniqueName", page.UniqueName);
                    xmlWriter.WriteAttributeString("Text", page.Text);
                    PageSaving?.Invoke(this, new DockPageSavingEventArgs(xmlWriter, page));
                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Reads the element that <see cref="SaveConfigToXml"/> wrote: the current pages are removed
        /// and disposed, and the saved ones made again through <see cref="RecreateLoadingPage"/>,
        /// put back in their places, and given their data through <see cref="PageLoading"/>.
        /// </summary>
        public void LoadConfigFromXml([NotNull] XmlReader xmlReader)
        {
            // Without the indentation, which a page's reader would give as text.
            XmlReader configReader = XmlReader.Create(xmlReader, new XmlReaderSettings { IgnoreWhitespace = true });
            configReader.MoveToContent();
            var config = (XElement)XNode.ReadFrom(configReader);
            foreach (KryptonNavigator navigator in Places().Select(place => place.Navigator).ToList())
            {
                foreach (KryptonPage page in navigator.Pages.ToList())
                {
                    navigator.Pages.Remove(page);
                    page.Dispose();
                }
            }

            foreach (XElement placeElement in config.Elements())
            {
                var pageElements = new List<(KryptonPage Page, XElement Element)>();
                foreach (XElement pageElement in placeElement.Elements("Page"))
                {
                    var e = new RecreateLoadingPageEventArgs((string)pageElement.Attribute("UniqueName"));
                    RecreateLoadingPage?.Invoke(this, e);
                    if (e.Page == null || e.Cancel)
                        continue;
                    e.Page.Text = (string)pageElement.Attribute("Text");
                    pageElements.Add((e.Page, pageElement));
                }
                if (pageElements.Count == 0)
                    continue;

                KryptonPage[] pages = pageElements.Select(pair => pair.Page).ToArray();
                string path = (string)placeElement.Attribute("Path");
                KryptonNavigator navigator;
                switch (placeElement.Name.LocalName)
                {
                    case DockspaceElementName:
                        var edge = (DockingEdge)Enum.Parse(typeof(DockingEdge), (string)placeElement.Attribute("Edge"));
                        navigator = AddDockspace(path, edge, pages);
                        if (edge == DockingEdge.Left || edge == DockingEdge.Right)
                            navigator.Width = (int)placeElement.Attribute("Size");
                        else
                            navigator.Height = (int)placeElement.Attribute("Size");
                        break;
                    case FloatingElementName:
                        navigator = AddFloatingWindow(path, pages);
                        navigator.FindForm().Bounds = (Rectangle)new RectangleConverter().ConvertFromInvariantString((string)placeElement.Attribute("Bounds"));
                        break;
                    default:
                        navigator = AddToWorkspace(path, pages);
                        break;
                }

                foreach ((KryptonPage page, XElement pageElement) in pageElements)
                {
                    // The handler gets the page's element alone, so that it cannot read past it.
                    using (XmlReader pageReader = pageElement.CreateReader())
                    {
                        pageReader.MoveToContent();
                        PageLoading?.Invoke(this, new DockPageLoadingEventArgs(pageReader, page));
                    }
                }
                navigator.SelectedPage = pages.FirstOrDefault(page => page.UniqueName == (string)placeElement.Attribute("SelectedPage")) ?? navigator.SelectedPage;
            }
        }

        [NotNull]
        private Place AddPlace([NotNull] string elementName, [NotNull] string path, DockingEdge edge, [NotNull] KryptonNavigator navigator)
        {
            var place = new Place(elementName, path, edge, navigator);
            _places.Add(place);
            navigator.Disposed += (sender, e) => _places.Remove(place);
            return place;
        }

        /// <summary>
        /// The workspaces' cells, the dockspaces and the floating windows.
        /// </summary>
        [NotNull]
        private IEnumerable<Place> Places()
        {
            foreach (KeyValuePair<string, KryptonDockableWorkspace> pair in _workspaces)
            {
                if (pair.Value.Cell != null)
                    yield return new Place(WorkspaceElementName, pair.Key, default, pair.Value.Cell);
            }
            foreach (Place place in _places)
                yield return place;
        }

        /// <summary>
        /// A navigator that holds pages, with what the layout says of it.
        /// </summary>
        private sealed class Place
        {
            public Place([NotNull] string elementName, [NotNull] string path, DockingEdge edge, [NotNull] KryptonNavigator navigator)
            {
                ElementName = elementName;
                Path = path;
                Edge = edge;
                Navigator = navigator;
            }

            [NotNull]
            public string ElementName { get; }

            [NotNull]
            public string Path { get; }

            public DockingEdge Edge { get; }

            [NotNull]
            public KryptonNavigator Navigator { get; }
        }
    }

    /// <summary>
    /// A workspace whose cells the docking manager reports.
    /// </summary>
    public class KryptonDockableWorkspace : KryptonWorkspace
    {
        internal event EventHandler<DockableWorkspaceCellEventArgs> CellAdding;

        internal event EventHandler<DockableWorkspaceCellEventArgs> CellRemoved;

        protected override void OnCellAdding(KryptonWorkspaceCell cell)
        {
            CellAdding?.Invoke(this, new DockableWorkspaceCellEventArgs(cell));
        }

        protected override void OnCellRemoved(KryptonWorkspaceCell cell)
        {
            CellRemoved?.Invoke(this, new DockableWorkspaceCellEventArgs(cell));
        }
    }

    /// <summary>
    /// Event data that names a cell of a dockable workspace.
    /// </summary>
    public class DockableWorkspaceCellEventArgs : EventArgs
    {
        public DockableWorkspaceCellEventArgs([NotNull] KryptonWorkspaceCell cellControl)
        {
            CellControl = cellControl;
        }

        [NotNull]
        public KryptonWorkspaceCell CellControl { get; }
    }

    /// <summary>
    /// Event data of a page being loaded: the reader is on the page's element.
    /// </summary>
    public class DockPageLoadingEventArgs : EventArgs
    {
        public DockPageLoadingEventArgs([NotNull] XmlReader xmlReader, [NotNull] KryptonPage page)
        {
            XmlReader = xmlReader;
            Page = page;
        }

        [NotNull]
        public XmlReader XmlReader { get; }

        [NotNull]
        public KryptonPage Page { get; }
    }

    /// <summary>
    /// Event data of a page being saved: what is written goes inside the page's element.
    /// </summary>
    public class DockPageSavingEventArgs : EventArgs
    {
        public DockPageSavingEventArgs([NotNull] XmlWriter xmlWriter, [NotNull] KryptonPage page)
        {
            XmlWriter = xmlWriter;
            Page = page;
        }

        [NotNull]
        public XmlWriter XmlWriter { get; }

        [NotNull]
        public KryptonPage Page { get; }
    }
}
