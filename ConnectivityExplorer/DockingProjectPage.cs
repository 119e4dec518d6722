using System.Windows.Forms;
using System.Xml;
using JetBrains.Annotations;
using BriviNex.BaseLib.Forms.CommandRouting;
using BriviNex.BaseLib.Forms.Krypton.Docking;
using BriviNex.BaseLib.Forms.Krypton.Navigator;

namespace ConnectivityExplorer
{
    /// <summary>
    /// A project page of the main window: a docking host, whose pages dock at its edges, sit in its
    /// workspace or float in windows of the form, and a command target for the page's commands.
    /// </summary>
    internal class DockingProjectPage : KryptonPage
    {
        /// <summary>
        /// The paths of the docking elements: the page itself, its workspace, and the floating windows.
        /// </summary>
        protected const string ControlName = "Control";
        protected const string WorkspaceName = "Control,Workspace";
        protected const string FloatingName = "Floating";

        [NotNull] protected readonly KryptonDockingManager _kryptonDockingManager = new KryptonDockingManager();
        [NotNull] protected readonly KryptonDockableWorkspace _kryptonDockableWorkspace = new KryptonDockableWorkspace();
        [NotNull] protected readonly UICommandTarget _uiCommandTarget;

        public DockingProjectPage([NotNull] string text, [NotNull] Form form)
        {
            Text = text;
            TextTitle = text;
            UniqueName = text;
            _kryptonDockingManager.ManageControl(ControlName, this);
            _kryptonDockingManager.ManageWorkspace(ControlName, "Workspace", _kryptonDockableWorkspace);
            _kryptonDockingManager.ManageFloating(FloatingName, form);
            // The target finds the command handlers of the derived page.
            _uiCommandTarget = new UICommandTarget { ContainerControl = this, ObservableControl = this };
        }

        /// <summary>
        /// Writes where the pages are, with each page's own data.
        /// </summary>
        public void SaveLayout([NotNull] XmlWriter xmlWriter)
        {
            _kryptonDockingManager.SaveConfigToXml(xmlWriter);
        }

        /// <summary>
        /// Puts back the pages that <see cref="SaveLayout"/> wrote.
        /// </summary>
        public void LoadLayout([NotNull] XmlReader xmlReader)
        {
            _kryptonDockingManager.LoadConfigFromXml(xmlReader);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _uiCommandTarget.Dispose();
                _kryptonDockingManager.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
