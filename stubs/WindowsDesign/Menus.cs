// Stand-in for the context menus of the Visual Studio WPF designer API
// (Microsoft.Windows.Design.Interaction, which no registry serves): the actions and groups that an
// extension's menu provider puts into the designer's context menu of the selection.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Microsoft.Windows.Design.Features;

namespace Microsoft.Windows.Design.Interaction
{
    /// <summary>
    /// An entry of a context menu.
    /// </summary>
    public abstract class MenuBase : INotifyPropertyChanged
    {
        private string _name;
        private string _displayName;

        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        public string DisplayName
        {
            get => _displayName;
            set => Set(ref _displayName, value);
        }

        /// <summary>
        /// The context of the designer that shows the menu; set by the designer.
        /// </summary>
        public EditingContext Context { get; internal set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A command of a context menu, possibly checkable.
    /// </summary>
    public class MenuAction : MenuBase
    {
        private bool _checkable;
        private bool _checked;
        private bool _visible = true;
        private bool _enabled = true;

        public MenuAction(string displayName)
        {
            DisplayName = displayName;
            Command = new ExecuteCommand(this);
        }

        public bool Checkable
        {
            get => _checkable;
            set => Set(ref _checkable, value);
        }

        public bool Checked
        {
            get => _checked;
            set => Set(ref _checked, value);
        }

        public bool Visible
        {
            get => _visible;
            set => Set(ref _visible, value);
        }

        public bool Enabled
        {
            get => _enabled;
            set => Set(ref _enabled, value);
        }

        /// <summary>
        /// Raises <see cref="Execute"/> with the designer's context.
        /// </summary>
        public ICommand Command { get; }

        public event EventHandler<MenuActionEventArgs> Execute;

        private class ExecuteCommand : ICommand
        {
            private readonly MenuAction _action;

            public ExecuteCommand(MenuAction action)
            {
                _action = action;
            }

            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter) => _action.Enabled;

            public void Execute(object parameter)
            {
                _action.Execute?.Invoke(_action, new MenuActionEventArgs(_action.Context));
            }
        }
    }

    /// <summary>
    /// A group of entries of a context menu: a submenu, or its entries in place.
    /// </summary>
    public class MenuGroup : MenuBase
    {
        private bool _hasDropDown = true;

        public MenuGroup(string groupName)
        {
            Name = groupName;
            DisplayName = groupName;
        }

        public MenuGroup(string groupName, string displayName)
        {
            Name = groupName;
            DisplayName = displayName;
        }

        /// <summary>
        /// Whether the entries show as a submenu rather than in place.
        /// </summary>
        public bool HasDropDown
        {
            get => _hasDropDown;
            set => Set(ref _hasDropDown, value);
        }

        public ObservableCollection<MenuBase> Items { get; } = new ObservableCollection<MenuBase>();
    }

    public class MenuActionEventArgs : EventArgs
    {
        public MenuActionEventArgs(EditingContext context)
        {
            Context = context;
        }

        public EditingContext Context { get; }

        /// <summary>
        /// The selection of the context; null without a context.
        /// </summary>
        public Selection Selection => Context?.Items.GetValue<Selection>();
    }

    /// <summary>
    /// Gives entries of the designer's context menu.
    /// </summary>
    public abstract class ContextMenuProvider : FeatureProvider
    {
        public ObservableCollection<MenuBase> Items { get; } = new ObservableCollection<MenuBase>();

        /// <summary>
        /// Raised by the designer before it shows the menu, so that the provider updates its
        /// entries for the selection.
        /// </summary>
        public event EventHandler<MenuActionEventArgs> UpdateItemStatus;
    }

    /// <summary>
    /// A context menu provider for the primary selection only.
    /// </summary>
    public class PrimarySelectionContextMenuProvider : ContextMenuProvider
    {
    }
}
