using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity;
using BriviNex.BaseLib.Forms.CommandRouting;
using BriviNex.BaseLib.Forms.CommandRouting.Extensions;
using BriviNex.BaseLib.Forms.Krypton.Navigator;
using BriviNex.BaseLib.Forms.Krypton.Toolkit;
using BriviNex.BaseLib.Instrumentation;
using BriviNex.EasyOpc.DataAccess.Connectivity;
using BriviNex.EasyOpc.UA.Connectivity;
using ConnectivityExplorer.Navigation;
using ConnectivityExplorer.Properties;

namespace ConnectivityExplorer
{
    /// <summary>
    /// The main window: the project page, with menus and a toolbar for its commands, and the choice of
    /// the active connectivity, whose points the editors and the live data work with.
    /// </summary>
    public class ConnectivityExplorerForm : KryptonForm, IServiceProvider
    {
        /// <summary>
        /// The commands of the menus and the toolbar: the menu, the text, and the command's name.
        /// </summary>
        private static readonly string[][] Commands =
        {
            new[] { "&View", "&Point Editor", "PointEditor" },
            new[] { "&View", "P&arameters Editor", "ParametersEditor" },
            new[] { "&View", "&Live Point Data", "LivePointData" },
            new[] { "&View", "Address Space &Browser", "AddressSpaceBrowser" },
            new[] { "&View", "Address Space &Graph", "AddressSpaceGraph" },
            new[] { "&View", "&Event Records", "EventRecords" },
            new[] { "&Points", "&Add Row", "AddRow" },
            new[] { "&Points", "&Bulk Add...", "BulkAdd" },
        };

        [NotNull] private readonly IContainer _components = new Container();
        [NotNull] private readonly UICommandRouter _router = new UICommandRouter();
        [NotNull] private readonly ConnectivityExplorerEvents _events = new ConnectivityExplorerEvents();
        [NotNull] private readonly CompositeConnectivity _compositeConnectivity;
        [NotNull] private readonly IConnectivity[] _connectivities;
        [NotNull] private readonly KryptonNavigator _projectPagesNavigator;
        [NotNull] private readonly ConnectivityExplorerProjectPage _projectPage;
        [NotNull] private readonly ToolStripComboBox _connectivityComboBox;
        [CanBeNull] private IConnectivity _activeConnectivity;

        static ConnectivityExplorerForm()
        {
            NavigationConverters.Register();
        }

        public ConnectivityExplorerForm()
        {
            Text = "Connectivity Explorer";
            ClientSize = new Size(1000, 640);
            _connectivities = new IConnectivity[] { new DAConnectivity(_components), new UAConnectivity(_components) };
            _compositeConnectivity = new CompositeConnectivity(_components);
            foreach (IConnectivity connectivity in _connectivities)
                _compositeConnectivity.SetIsIncluded(connectivity, true);

            var menuStrip = new MenuStrip();
            var toolStrip = new ToolStrip();
            toolStrip.Items.Add(new ToolStripLabel("Connectivity:"));
            _connectivityComboBox = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            _connectivityComboBox.Items.AddRange(new object[] { "OPC DA", "OPC UA" });
            _connectivityComboBox.SelectedIndexChanged += (sender, e) => ActiveConnectivity = _connectivities[_connectivityComboBox.SelectedIndex];
            toolStrip.Items.Add(_connectivityComboBox);
            toolStrip.Items.Add(new ToolStripSeparator());
            foreach (string[] command in Commands)
            {
                var menuItem = (ToolStripMenuItem)menuStrip.Items.Cast<ToolStripItem>().FirstOrDefault(item => item.Text == command[0]);
                if (menuItem == null)
                    menuStrip.Items.Add(menuItem = new ToolStripMenuItem(command[0]));
                AddCommandItem(menuItem.DropDownItems, new ToolStripMenuItem(command[1]), command[2]);
                // The toolbar has the commands on points; the pages are in the View menu.
                if (command[0] == "&Points")
                    AddCommandItem(toolStrip.Items, new ToolStripButton(command[1].Replace("&", "").TrimEnd('.')), command[2]);
            }

            _projectPagesNavigator = new KryptonNavigator { Dock = DockStyle.Fill };
            Controls.Add(_projectPagesNavigator);
            Controls.Add(toolStrip);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;

            _connectivityComboBox.SelectedIndex = Settings.Default.ActiveConnectivityIndex;
            _projectPage = new ConnectivityExplorerProjectPage("Project", this);
            _projectPagesNavigator.Pages.Add(_projectPage);
            // The states of the commands follow the pages as they open and close: they are refreshed
            // whenever the application is idle.
            Application.Idle += Application_Idle;
            _router.UpdateUI += (sender, e) =>
            {
                foreach (ToolStripItem item in menuStrip.Items.Cast<ToolStripMenuItem>().SelectMany(menu => menu.DropDownItems.Cast<ToolStripItem>())
                             .Concat(toolStrip.Items.Cast<ToolStripItem>()).Where(item => item.Tag is string))
                    _router.UpdateToolStripItem(item, (string)item.Tag);
            };
        }

        /// <summary>
        /// The connectivity of all the points of the explorer: the DA and the UA connectivity.
        /// </summary>
        [NotNull]
        public IConnectivity Connectivity => _compositeConnectivity;

        /// <summary>
        /// The connectivity that the editors and the live data work with, as the user chose it.
        /// </summary>
        [CanBeNull]
        public IConnectivity ActiveConnectivity
        {
            get { return _activeConnectivity; }
            private set
            {
                if (value == _activeConnectivity)
                    return;
                _activeConnectivity = value;
                ActiveConnectivityChanged?.Invoke(this, EventArgs.Empty);
                _events.OnActiveConnectivityChanged(this);
                _events.OnLogEntry(this, LogEntryType.Information, "The active connectivity is " + _connectivityComboBox.SelectedItem + ".");
            }
        }

        public event EventHandler ActiveConnectivityChanged;

        /// <summary>
        /// The object whose events the Event Records page records.
        /// </summary>
        [NotNull]
        public object EventObject => _events;

        /// <summary>
        /// Brings the project page of the unique name to the front.
        /// </summary>
        public void SelectProjectPage([NotNull] string uniqueName)
        {
            KryptonPage page = _projectPagesNavigator.Pages.FirstOrDefault(p => p.UniqueName == uniqueName);
            if (page != null)
                _projectPagesNavigator.SelectedPage = page;
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return serviceType == typeof(UICommandRouter) ? _router : null;
        }

        /// <summary>
        /// Puts the pages back where they were when the explorer last closed; the first time, opens
        /// the editors and the live data.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Settings.Default.ProjectPageLayout.Length == 0)
            {
                foreach (string command in new[] { "ParametersEditor", "PointEditor", "LivePointData" })
                    _router.ExecuteCommand(command);
            }
            else
            {
                using (XmlReader xmlReader = XmlReader.Create(new StringReader(Settings.Default.ProjectPageLayout)))
                    _projectPage.LoadLayout(xmlReader);
            }
        }

        /// <summary>
        /// A field of an editor that fails its validation keeps the focus, but does not keep the
        /// window from closing.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            e.Cancel = false;
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Keeps the layout of the pages and the settings for the next start.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            var text = new StringWriter();
            using (XmlWriter xmlWriter = XmlWriter.Create(text))
                _projectPage.SaveLayout(xmlWriter);
            Settings.Default.ProjectPageLayout = text.ToString();
            Settings.Default.ActiveConnectivityIndex = _connectivityComboBox.SelectedIndex;
            Settings.Default.Save();
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Application.Idle -= Application_Idle;
                _components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void Application_Idle(object sender, EventArgs e)
        {
            _router.InvalidateUI();
        }

        private void AddCommandItem([NotNull] ToolStripItemCollection items, [NotNull] ToolStripItem item, [NotNull] string command)
        {
            item.Tag = command;
            item.Click += (sender, e) => _router.ExecuteCommand(command);
            items.Add(item);
        }
    }
}
