using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.CommandRouting
{
    /// <summary>
    /// Routes UI commands of a form (menus, toolbars, other pages) to the command targets that have
    /// joined it. A form gives its router as a service of its runtime service provider.
    /// </summary>
    public class UICommandRouter
    {
        [NotNull] private readonly List<UICommandTarget> _targets = new List<UICommandTarget>();
        private bool _updatePending;

        /// <summary>
        /// Raised at idle after <see cref="InvalidateUI"/>, after the targets' own UpdateUI; the
        /// form updates its menu and toolbar items then.
        /// </summary>
        public event EventHandler UpdateUI;

        /// <summary>
        /// Runs the command, without argument, on the first target with an enabled handler that
        /// handles it.
        /// </summary>
        public UICommandResult ExecuteCommand([NotNull] string name)
        {
            return ExecuteCommand(name, null);
        }

        /// <summary>
        /// Runs the command on the first target with an enabled handler that handles it; the
        /// target that holds the focus is asked first, then the others in the order they joined.
        /// </summary>
        public UICommandResult ExecuteCommand([NotNull] string name, [CanBeNull] UICommandEventArgs e)
        {
            foreach (UICommandTarget target in TargetsInOrder())
            {
                if (target.TryExecute(name, e))
                    return UICommandResult.Handled;
            }
            return UICommandResult.NotHandled;
        }

        /// <summary>
        /// Tells whether some target has an enabled handler of the command.
        /// </summary>
        public bool IsCommandEnabled([NotNull] string name)
        {
            return TargetsInOrder().Any(target => target.IsEnabled(name));
        }

        /// <summary>
        /// Schedules one refresh of the UI at the next idle time.
        /// </summary>
        public void InvalidateUI()
        {
            if (_updatePending)
                return;
            _updatePending = true;
            Application.Idle += Application_Idle;
        }

        internal void Add([NotNull] UICommandTarget target)
        {
            _targets.Add(target);
            InvalidateUI();
        }

        internal void Remove([NotNull] UICommandTarget target)
        {
            _targets.Remove(target);
            InvalidateUI();
        }

        /// <summary>
        /// A copy, as handlers may make targets join or leave.
        /// </summary>
        [NotNull]
        private List<UICommandTarget> TargetsInOrder()
        {
            return _targets.OrderBy(target => target.ObservableControl.ContainsFocus ? 0 : 1).ToList();
        }

        private void Application_Idle(object sender, EventArgs e)
        {
            Application.Idle -= Application_Idle;
            _updatePending = false;
            foreach (UICommandTarget target in _targets.ToList())
                target.OnUpdateUI();
            UpdateUI?.Invoke(this, EventArgs.Empty);
        }
    }
}
