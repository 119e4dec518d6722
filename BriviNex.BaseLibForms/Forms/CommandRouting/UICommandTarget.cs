using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.BaseLib.Forms.CommandRouting.Runtime;

namespace BriviNex.BaseLib.Forms.CommandRouting
{
    /// <summary>
    /// Offers the command handlers of a control to the <see cref="UICommandRouter"/> of the form
    /// that the control is placed in.
    /// </summary>
    [ToolboxItem("BriviNex.BaseLib.Toolbox.FormsToolboxItem, " + AssemblyNames.BaseLibVSToolbox)]
    public class UICommandTarget : Component
    {
        [NotNull] private readonly Dictionary<string, MethodInfo> _executeMethods = new Dictionary<string, MethodInfo>();
        [NotNull] private readonly Dictionary<string, MethodInfo> _checkMethods = new Dictionary<string, MethodInfo>();
        [NotNull] private readonly List<Control> _watchedControls = new List<Control>();
        [CanBeNull] private Control _containerControl;
        [CanBeNull] private Control _observableControl;

        public UICommandTarget()
        {
        }

        public UICommandTarget([NotNull] IContainer container)
        {
            container.Add(this);
        }

        /// <summary>
        /// Raised when the router refreshes the UI, for the items that this target's commands
        /// enable.
        /// </summary>
        public event EventHandler UpdateUI;

        /// <summary>
        /// The object whose methods, of its whole class hierarchy, carry the
        /// <see cref="UIExecuteCommandAttribute"/> and <see cref="UICheckCommandEnabledAttribute"/>.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        public Control ContainerControl
        {
            get { return _containerControl; }
            set
            {
                _containerControl = value;
                _executeMethods.Clear();
                _checkMethods.Clear();
                // Each type of the hierarchy on its own, as private methods of base types are not
                // returned otherwise; the most derived handler of a name wins.
                for (Type type = value?.GetType(); type != null; type = type.BaseType)
                {
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                    {
                        string executeName = method.GetCustomAttribute<UIExecuteCommandAttribute>(false)?.Name;
                        if (executeName != null && !_executeMethods.ContainsKey(executeName))
                            _executeMethods.Add(executeName, method);
                        string checkName = method.GetCustomAttribute<UICheckCommandEnabledAttribute>(false)?.Name;
                        if (checkName != null && !_checkMethods.ContainsKey(checkName))
                            _checkMethods.Add(checkName, method);
                    }
                }
            }
        }

        /// <summary>
        /// The control whose placement decides the router: the target joins the router of the form
        /// that the control's parent chain reaches, and leaves it when the chain no longer gives it.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        public Control ObservableControl
        {
            get { return _observableControl; }
            set
            {
                if (_observableControl != null)
                {
                    _observableControl.HandleCreated -= observableControl_Changed;
                    _observableControl.Disposed -= observableControl_Disposed;
                }
                _observableControl = value;
                if (value != null)
                {
                    value.HandleCreated += observableControl_Changed;
                    value.Disposed += observableControl_Disposed;
                }
                WatchParentChain();
                UpdateRouter();
            }
        }

        /// <summary>
        /// The router that this target has joined; null until it has joined one.
        /// </summary>
        [CanBeNull]
        [Browsable(false)]
        public UICommandRouter Router { get; private set; }

        /// <summary>
        /// Asks the router, if any, to refresh the UI at idle.
        /// </summary>
        public void InvalidateUI()
        {
            Router?.InvalidateUI();
        }

        internal bool IsEnabled([NotNull] string name)
        {
            return _executeMethods.ContainsKey(name) &&
                   (!_checkMethods.TryGetValue(name, out MethodInfo checkMethod) || (bool)Invoke(checkMethod, null));
        }

        /// <summary>
        /// Runs the enabled handler of the command, if any; false where there is none or it
        /// returned false.
        /// </summary>
        internal bool TryExecute([NotNull] string name, [CanBeNull] UICommandEventArgs e)
        {
            if (!IsEnabled(name))
                return false;
            MethodInfo method = _executeMethods[name];
            object result = Invoke(method, method.GetParameters().Length == 1 ? new[] { e?.Argument } : null);
            return !(result is bool handled) || handled;
        }

        internal void OnUpdateUI()
        {
            UpdateUI?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                ObservableControl = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Calls a method of the container control, giving the caller the handler's own exception.
        /// </summary>
        [CanBeNull]
        private object Invoke([NotNull] MethodInfo method, [CanBeNull] object[] arguments)
        {
            try
            {
                return method.Invoke(_containerControl, arguments);
            }
            catch (TargetInvocationException exception) when (exception.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// Watches the parents of the observable control, up to the top, for a change of the chain.
        /// </summary>
        private void WatchParentChain()
        {
            foreach (Control control in _watchedControls)
                control.ParentChanged -= observableControl_Changed;
            _watchedControls.Clear();
            for (Control control = _observableControl; control != null; control = control.Parent)
            {
                control.ParentChanged += observableControl_Changed;
                _watchedControls.Add(control);
            }
        }

        private void UpdateRouter()
        {
            var router = _observableControl?.FindRuntimeServiceProvider()?.GetService(typeof(UICommandRouter)) as UICommandRouter;
            if (router == Router)
                return;
            Router?.Remove(this);
            Router = router;
            Router?.Add(this);
        }

        private void observableControl_Changed(object sender, EventArgs e)
        {
            WatchParentChain();
            UpdateRouter();
        }

        private void observableControl_Disposed(object sender, EventArgs e)
        {
            ObservableControl = null;
        }
    }
}
