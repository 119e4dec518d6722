/*
 * Sites a component inside a designer host. It supplies the component's name, its container and a
 * per-site key/value store, and passes every other service request to the host. DesignerHost.Add
 * creates one of these for each component it accepts, and Remove later reads OldSite to restore
 * the component's earlier site. A rename is checked for uniqueness first, through the host's name
 * verification when the host offers it, otherwise by a lookup in the container's components. The
 * change is then wrapped in component changing and changed notifications, so listeners see the old
 * and new names.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;

using JetBrains.Annotations;

using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    [PublicAPI]
    internal class DesignSite : ISite, IDictionaryService
    {
        #region Private Fields

        [CanBeNull]
        private readonly IDesignerHost _host;

        [CanBeNull]
        private readonly IComponent _component;

        /// <summary>
        /// Backs the IDictionaryService members. It stays null until the first SetValue, so GetKey
        /// and GetValue return null before that.
        /// </summary>
        [CanBeNull]
        private System.Collections.Hashtable _dictionary;

        [CanBeNull]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _name;

        #endregion


        #region Constructors and Destructors

        public DesignSite([NotNull] IComponent component, [NotNull] IDesignerHost host, [NotNull] string name)
        {
            _component = component;
            _host = host;
            _name = name;

            // DesignerHost.Add constructs the site before assigning it to component.Site, so this
            // still reads the component's previous site, or null. Remove puts that value back.
            OldSite = component.Site;
        }

        #endregion


        #region Public Properties

        [CanBeNull]
        public ISite OldSite { get; }

        [CanBeNull]
        public IComponent Component
        {
            get { return _component; }
        }

        public IContainer Container
        {
            get { return _host?.Container; }
        }

        public bool DesignMode
        {
            get { return NameScopeHelper.IsDesignMode(); }
        }

        [CanBeNull]
        public string Name
        {
            get { return _name; }
            set
            {
                // A null name throws ArgumentException. An unchanged name returns early with no
                // notifications; without that early return the uniqueness check below would find
                // the component's own registered name and throw.
                if (value == null)
                {
                    throw new ArgumentException(Resource1.CannotSetNullNameText);
                }
                if (value == _name)
                {
                    return;
                }

                bool nameExists;

                // Ask the container.
                var verificationService = _host as INameVerificationService;
                // DesignerHost implements INameVerificationService, so sites it creates take this
                // branch. Its ContainsName checks the host's own name table and then any
                // IReferenceService.
                if (verificationService != null)
                {
                    nameExists = verificationService.ContainsName(value);
                }
                else
                {
                    // No container, so query our context.
                    nameExists = _host?.Container?.Components != null && _host.Container.Components[value] != null;
                }

                if (nameExists)
                {
                    throw new ArgumentException(
                        String.Format(CultureInfo.CurrentCulture, Resource1.ThereIsAlreadyComponentWithnameInContainerTextFormat,
                        value));
                }

                string oldName = _name;

                // The new name is assigned only here, between the changing and changed
                // notifications, so handlers of ComponentChanging still see the old name.
                if (_component != null && _host != null)
                {
                    // The member is named "Name" so that DesignerHost.OnComponentChanged
                    // recognises a rename and raises ComponentRename with oldName and the new name
                    // before ComponentChanged.
                    MemberDescriptor nameMember = TypeDescriptor.CreateProperty(_component.GetType(), "Name", typeof(string), new Attribute[] { });
                    ((IComponentChangeService)_host).OnComponentChanging(_component, nameMember);

                    _name = value;
                    ((IComponentChangeService)_host).OnComponentChanged(_component, nameMember, oldName, _name);
                }
            }
        }

        #endregion


        #region IServiceProvider Members

        [CanBeNull]
        public object GetService([NotNull] Type serviceType)
        {
            // The site answers IDictionaryService requests itself. Every other service type goes
            // to the host, and the result is null when there is no host.
            if (serviceType == typeof(IDictionaryService))
            {
                return this;
            }
            return _host?.GetService(serviceType);
        }

        #endregion


        #region IDictionaryService Members

        [CanBeNull]
        public object GetKey([CanBeNull] object value)
        {
            if (_dictionary == null)
            {
                return null;
            }
            return GetKeyFromValue(value);
        }

        [CanBeNull]
        private object GetKeyFromValue([CanBeNull] object value)
        {
            if (_dictionary == null)
            {
                return null;
            }
            // This is a linear scan comparing values by reference (object ==). If one value is
            // stored under several keys, the key returned is whichever the Hashtable enumerates
            // first.
            System.Collections.IDictionaryEnumerator enumerator = _dictionary.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Value == value)
                {
                    return enumerator.Key;
                }
            }
            return null;
        }

        [CanBeNull]
        public object GetValue([NotNull] object key)
        {
            return _dictionary?[key];
        }

        public void SetValue([NotNull] object key, [CanBeNull] object value)
        {
            if (_dictionary == null)
            {
                _dictionary = new System.Collections.Hashtable();
            }
            // A null value removes the key instead of storing null. For example, SetValue("k", x)
            // followed by SetValue("k", null) leaves GetValue("k") returning null, exactly as if
            // the key had never been set.
            if (value == null)
            {
                _dictionary.Remove(key);
                return;
            }
            _dictionary[key] = value;
        }

        #endregion
    }
}
