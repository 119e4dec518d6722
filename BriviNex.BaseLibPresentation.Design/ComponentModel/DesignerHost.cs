/*
 * Hosts components for design-time editing in memory. It keeps components by name, creates and
 * initializes a designer for each, raises component change events, tracks nested transactions and
 * holds the extender provider list. The constructor registers the host in the parent container
 * under several service types, plus a selection service, and every later service lookup or
 * registration is delegated to that parent, which serves as the shared service registry. The first
 * component added becomes the root and gets a root designer; later components get ordinary
 * designers. Transactions live on a stack: CreateTransaction pushes, and a
 * HostDesignerTransaction's commit or cancel raises the closing and closed events and then pops.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Globalization;

using JetBrains.Annotations;

using BriviNex.BaseLib.Presentation.Design.Collections;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    internal class DesignerHost : IDesignerHost, IServiceContainer, IContainer, IComponentChangeService, ITypeDescriptorFilterService, IExtenderListService, IExtenderProviderService, INameVerificationService
    {
        #region Private Fields

        /// <summary>
        /// Holds the open HostDesignerTransaction objects, innermost on top. A non-empty stack
        /// means InTransaction is true, and Peek supplies TransactionDescription.
        /// </summary>
        [NotNull]
        private readonly System.Collections.Stack _transactions;

        [NotNull]
        private readonly IServiceContainer _parent;

        /// <summary>
        /// Maps each component's name, as given when it was added, to the component. ContainsName,
        /// Components, Remove and Dispose all work from this table.
        /// </summary>
        [NotNull]
        private readonly System.Collections.Hashtable _components;

        /// <summary>
        /// Keyed by reference equality, so two distinct components that override Equals or
        /// GetHashCode to compare equal still keep separate designers.
        /// </summary>
        [NotNull]
        private readonly System.Collections.Generic.Dictionary<IComponent, IDesigner> _designers;

        [NotNull]
        private readonly ArrayReferenceList _extenderProviders;

        /// <summary>
        /// Set to the first component added while the table is empty. It is cleared again if
        /// creating that component's designer fails.
        /// </summary>
        [CanBeNull]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IComponent _rootComponent;

        #endregion


        #region Constructors and Destructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <remarks>
        /// The ISelectionService service is added at this point,
        /// in order to simplify the design of other code.
        /// An alternative would be to have a second step in initialization of this type.
        /// </remarks>
        /// <param name="parent">
        /// Service container that provides other services.
        /// </param>
        public DesignerHost([NotNull] IServiceContainer parent)
        {
            _parent = parent;
            _components = new System.Collections.Hashtable();
            _designers = new System.Collections.Generic.Dictionary<IComponent, IDesigner>(BaseLib.Collections.Generic.ReferenceEqualityComparer<IComponent>.Instance);
            _transactions = new System.Collections.Stack();

            // Because GetService delegates to the parent, these registrations let the host find
            // itself. For example, Add and Remove look up IExtenderProviderService and receive
            // this instance.
            parent.AddService(typeof(IDesignerHost), this);
            parent.AddService(typeof(IContainer), this);
            parent.AddService(typeof(IComponentChangeService), this);
            parent.AddService(typeof(ITypeDescriptorFilterService), this);

            // The list is created before the two extender services are registered, so it exists by
            // the time either can be requested.
            _extenderProviders = new ArrayReferenceList();
            parent.AddService(typeof(IExtenderListService), this);
            parent.AddService(typeof(IExtenderProviderService), this);
            parent.AddService(typeof(ISelectionService), new SelectionService(this));
        }

        #endregion


        #region IServiceProvider Members

        [CanBeNull]
        public object GetService([NotNull] Type serviceType)
        {
            return _parent.GetService(serviceType);
        }

        #endregion


        #region IServiceContainer Members

        public void AddService([NotNull] Type serviceType, [NotNull] ServiceCreatorCallback callback, bool promote)
        {
            _parent.AddService(serviceType, callback, promote);
        }

        public void AddService([NotNull] Type serviceType, [NotNull] ServiceCreatorCallback callback)
        {
            _parent.AddService(serviceType, callback);
        }

        public void AddService([NotNull] Type serviceType, [NotNull] object serviceInstance, bool promote)
        {
            _parent.AddService(serviceType, serviceInstance, promote);
        }

        public void AddService([NotNull] Type serviceType, [NotNull] object serviceInstance)
        {
            _parent.AddService(serviceType, serviceInstance);
        }

        public void RemoveService([NotNull] Type serviceType, bool promote)
        {
            _parent.RemoveService(serviceType, promote);
        }

        public void RemoveService([NotNull] Type serviceType)
        {
            _parent.RemoveService(serviceType);
        }

        #endregion


        #region IDesignerHost Members

        [field: NonSerialized]
        public event EventHandler Activated;
        [field: NonSerialized]
        public event EventHandler Deactivated;
        [field: NonSerialized]
        public event EventHandler LoadComplete;
        [field: NonSerialized]
        public event DesignerTransactionCloseEventHandler TransactionClosed;
        [field: NonSerialized]
        public event DesignerTransactionCloseEventHandler TransactionClosing;
        [field: NonSerialized]
        public event EventHandler TransactionOpened;
        [field: NonSerialized]
        public event EventHandler TransactionOpening;

        public void Activate()
        {
            // The root component is selected, even when it is null, and Activated is raised only
            // if a selection service is found. The constructor registers one, so it is found
            // unless it was removed.
            var selectionService = (ISelectionService)GetService(typeof(ISelectionService));
            if (selectionService != null)
            {
                selectionService.SetSelectedComponents(new[] { _rootComponent });
                Activated?.Invoke(this, EventArgs.Empty);
            }
        }

        [NotNull]
        public IComponent CreateComponent([NotNull] Type componentClass, [CanBeNull] string name)
        {
            // Activator.CreateInstance needs a public parameterless constructor. The cast throws
            // if the type does not implement IComponent. The new instance is then sited through
            // Add, which generates a name when name is null.
            var component = (IComponent)Activator.CreateInstance(componentClass);
            if (component == null)
            {
                throw new InvalidOperationException(
                    String.Format(CultureInfo.CurrentCulture, Resource1.CannotCreateNewInstanceTextFormat, componentClass));
            }
            Add(component, name);
            return component;
        }

        [NotNull]
        public IComponent CreateComponent([NotNull] Type componentClass)
        {
            return CreateComponent(componentClass, null);
        }

        [NotNull]
        public DesignerTransaction CreateTransaction([CanBeNull] string description)
        {
            // TransactionOpening fires only for the outermost transaction, when the stack is
            // empty. TransactionOpened fires for every transaction, nested ones included.
            if (_transactions.Count == 0)
            {
                TransactionOpening?.Invoke(this, EventArgs.Empty);
            }

            var transaction = (description == null)
                ? new HostDesignerTransaction(this)
                : new HostDesignerTransaction(this, description);

            _transactions.Push(transaction);

            TransactionOpened?.Invoke(this, EventArgs.Empty);
            return transaction;
        }

        internal void OnTransactionClosing(bool commit)
        {
            // The lastTransaction flag is computed before the pop in OnTransactionClosed. With one
            // open transaction, Count is 1 and the flag is true; with two nested, closing the
            // inner one sees 2 and the flag is false.
            TransactionClosing?.Invoke(this,
                new DesignerTransactionCloseEventArgs(commit, _transactions.Count <= 1));
        }

        internal void OnTransactionClosed(bool commit)
        {
            TransactionClosed?.Invoke(this,
                new DesignerTransactionCloseEventArgs(commit, _transactions.Count <= 1));
            // This pops whatever is on top, so transactions are expected to close innermost first.
            _transactions.Pop();
        }

        [NotNull]
        public DesignerTransaction CreateTransaction()
        {
            return CreateTransaction(null);
        }

        public void DestroyComponent([NotNull] IComponent component)
        {
            // The transaction is committed whether or not the component belongs to this host.
            // Listeners therefore always see a transaction open and close.
            var designerTransaction = CreateTransaction(Resource1.DesignerHost_DestroyComponentTransactionText);
            // Only a component sited in this host is removed and disposed. Unlike Remove alone,
            // this path also disposes the component itself.
            if (component.Site?.Container == this)
            {
                // Indicate intent to remove the component
                OnComponentChanging(component, null);

                // Since this just removes components from the 
                // designer, i don't think we have to notify the
                // component itself, although we should consider it.
                Remove(component);

                // Dispose.  This is required to destroy the actual component.
                component.Dispose();

                // Indicate that the component has been removed.
                OnComponentChanged(component, null, null, null);
            }
            designerTransaction.Commit();
        }

        [CanBeNull]
        public IDesigner GetDesigner([CanBeNull] IComponent component)
        {
            if (component == null)
            {
                return null;
            }

            IDesigner designer;
            // TryGetValue leaves designer null for a component that has no designer.
            _designers.TryGetValue(component, out designer);
            return designer;
        }

        [CanBeNull]
        public Type GetType([NotNull] string typeName)
        {
            var typeService = GetService(typeof(ITypeResolutionService)) as ITypeResolutionService;
            // Falls back to Type.GetType when the parent has no ITypeResolutionService.
            // Type.GetType only resolves names it can find on its own, such as assembly-qualified
            // names.
            return typeService != null ? typeService.GetType(typeName) : Type.GetType(typeName);
        }

        [CanBeNull]
        public IContainer Container
        {
            get { return this; }
        }

        public bool InTransaction
        {
            get { return _transactions.Count > 0; }
        }

        public bool Loading
        {
            get { return false; }
        }

        [CanBeNull]
        public IComponent RootComponent
        {
            get { return _rootComponent; }
        }

        [CanBeNull]
        public string RootComponentClassName
        {
            // Type.Name gives the short class name, without its namespace.
            get { return _rootComponent?.GetType().Name; }
        }

        [CanBeNull]
        public string TransactionDescription
        {
            // Peek returns the innermost open transaction, so nested transactions report the most
            // recent description.
            get { return InTransaction ? ((DesignerTransaction)_transactions.Peek())?.Description : null; }
        }

        #endregion


        #region IContainer Members

        /// <summary>
        /// Used both by Add and by DesignSite's rename check. A null name is never taken, and a
        /// name counts as taken if it is in the host's table or if an IReferenceService resolves
        /// it.
        /// </summary>
        public bool ContainsName(string name)
        {
            if (name == null)
            {
                return false;
            }
            // First, look for our own components.
            if (_components.Contains(name))
            {
                return true;
            }
            // Then, query the reference service.
            var referenceService = GetService(typeof(IReferenceService)) as IReferenceService;
            return referenceService?.GetReference(name) != null;
        }

        public void Add([NotNull] IComponent component, [CanBeNull] string name)
        {
            // See if it is already sited.
            // Here we are checking to see if we're moving from 
            // our container to another. 
            if ((component.Site != null) && (component.Site.Container != this))
            {
                // If it has another container, remove the component from it.
                // A component moving from another container is removed from it first.
                component.Site.Container?.Remove(component);
            }

            if (name == null)
            {
                var nameCreationService = GetService(typeof(INameCreationService)) as INameCreationService;
                // With no name supplied, the name creation service names the component after its
                // proxied type when it is an IObjectTypeProxy, otherwise after its runtime type.
                // Without that service, name stays null and the check below throws.
                name = nameCreationService?.CreateName(this, (component as BaseLib.ComponentModel.Internal.IObjectTypeProxy)?.ProxiedObjectType ?? component.GetType());
            }

            if (name == null)
            {
                throw new ArgumentException(
                    String.Format(CultureInfo.CurrentCulture,
                    Resource1.CannotAddComponentWithoutNameTextFormat,
                    component));
            }

            // Duplicate names are rejected before the component is sited, so a failed Add leaves
            // no new site on it.
            if (ContainsName(name))
            {
                throw new ArgumentException(
                    String.Format(CultureInfo.CurrentCulture,
                    Resource1.ComponentNameAlreadyExistsTextFormat,
                    name));
            }

            var site = new DesignSite(component, this, name);
            component.Site = site;

            ComponentAdding?.Invoke(this, new ComponentEventArgs(component));

            // See if we're able to get the designer for this object.
            // If not, then we can't successfully site it.  
            // This might throw, but we don't want
            // to catch the exception.  We should either throw or succeed.
            IDesigner designer = null;
            try
            {
                // An empty table means this is the first component, so it becomes the root and
                // gets an IRootDesigner. Every later Add asks for a plain IDesigner.
                if (_components.Count == 0)
                {
                    designer = TypeDescriptor.CreateDesigner(component, typeof(IRootDesigner));
                    _rootComponent = component;
                }
                else
                {
                    designer = TypeDescriptor.CreateDesigner(component, typeof(IDesigner));
                }

                // TypeDescriptor.CreateDesigner returns null when no suitable designer is declared
                // for the component. That case unsites the component and throws.
                if (designer != null)
                {
                    // This moves us to another step -- we can successfully
                    // create the designer for it.  In this step, we initialize
                    //  the designer.
                    designer.Initialize(component);

                    // Add the designer to our hash of designers.
                    if (_designers.ContainsKey(component))
                    {
                        // If a designer is already stored for this same component reference, the
                        // new one replaces it.
                        _designers[component] = designer;
                    }
                    else
                    {
                        _designers.Add(component, designer);
                    }
                }
                else
                {
                    // There was no designer for the thing.  Null
                    // out the site here and fail out because the 
                    // item can't be sited the way we want it to be.
                    component.Site = null;
                    throw new InvalidOperationException(
                        String.Format(CultureInfo.CurrentCulture,
                        Resource1.FailedToGetDesignerForComponentTextFormat,
                        component));
                }
            }
            catch
            {
                // On any failure the designer, if one was created, is disposed, the component is
                // unsited (and is not the root), and the original exception is rethrown. The
                // component is then never entered in _components and ComponentAdded is not raised.
                designer?.Dispose();
                component.Site = null;
                if (_rootComponent == component)
                    _rootComponent = null;
                throw;
            }

            // Finally, add it to the extender collection, if any.
            if (component is IExtenderProvider extenderProvider)
            {
                (GetService(typeof(IExtenderProviderService)) as IExtenderProviderService)?.AddExtenderProvider(extenderProvider);
            }

            // The component enters the name table only at the end. The key is the site's name,
            // which at this point equals name because the site was just created with it.
            _components.Add(component.Site?.Name ?? name, component);
            ComponentAdded?.Invoke(this, new ComponentEventArgs(component));
        }

        public void Add([NotNull] IComponent component)
        {
            Add(component, null);
        }

        public void Remove([NotNull] IComponent component)
        {
            ISite site = component.Site;
            // Components without a site, or sited in another container, are ignored.
            if ((site == null) || (site.Container != this))
            {
                return;
            }

            // ComponentRemoving is raised before any state changes. ComponentRemoved is raised
            // while the component still carries this host's site.
            ComponentRemoving?.Invoke(this, new ComponentEventArgs(component));

            if (component is IExtenderProvider extenderProvider)
            {
                ((IExtenderProviderService)GetService(typeof(IExtenderProviderService)))?.RemoveExtenderProvider(extenderProvider);
            }

            // The entry is removed under the site's current name.
            if (site.Name != null)
            {
                _components.Remove(site.Name);
            }

            // The designer is disposed and forgotten. The component itself is left undisposed
            // here.
            _designers.TryGetValue(component, out IDesigner designer);
            if (designer != null)
            {
                designer.Dispose();
                _designers.Remove(component);
            }

            ComponentRemoved?.Invoke(this, new ComponentEventArgs(component));
            // Restores the site recorded when the component was added. If the current site is not
            // a DesignSite, the component ends up with no site.
            component.Site = (component.Site as DesignSite)?.OldSite;
        }

        [CanBeNull]
        public ComponentCollection Components
        {
            // Returns a snapshot array, so later adds or removes do not change a collection
            // already handed out. An empty host yields an empty collection, not null.
            get
            {
                if (_components.Count == 0)
                {
                    return new ComponentCollection(new IComponent[0]);
                }
                var components = new IComponent[_components.Count];
                _components.Values.CopyTo(components, 0);
                return new ComponentCollection(components);
            }
        }

        public void Dispose()
        {
            // Copy this out step by step, so the enumeration is not invalidated.

            System.Collections.ICollection keys = _components.Keys;
            var tempComponents = new System.Collections.Generic.List<IComponent>();
            foreach (string componentName in keys)
            {
                var component = (IComponent)_components[componentName];
                if (component != null)
                {
                    tempComponents.Add(component);
                }
            }

            // Each Remove disposes that component's designer and restores its earlier site, but
            // the components themselves are not disposed.
            foreach (IComponent component in tempComponents)
            {
                Remove(component);
            }
            // Clear empties the table even of entries whose value was null and so were never
            // passed to Remove.
            _components.Clear();
        }

        #endregion


        #region IComponentChangeService Members

        [field: NonSerialized]
        public event ComponentEventHandler ComponentAdded;
        [field: NonSerialized]
        public event ComponentEventHandler ComponentAdding;
        [field: NonSerialized]
        public event ComponentChangedEventHandler ComponentChanged;
        [field: NonSerialized]
        public event ComponentChangingEventHandler ComponentChanging;
        [field: NonSerialized]
        public event ComponentEventHandler ComponentRemoved;
        [field: NonSerialized]
        public event ComponentEventHandler ComponentRemoving;
        [field: NonSerialized]
        public event ComponentRenameEventHandler ComponentRename;

        public void OnComponentChanged([NotNull] object component, [CanBeNull] MemberDescriptor member, [CanBeNull] object oldValue, [CanBeNull] object newValue)
        {
            // A change to a member named "Name" also raises ComponentRename before
            // ComponentChanged. Old or new values that are not strings arrive there as null.
            if (String.Equals(member?.Name, "Name"))
            {
                ComponentRename?.Invoke(this,
                    new ComponentRenameEventArgs(component, oldValue as string, newValue as string));
            }

            ComponentChanged?.Invoke(this,
                new ComponentChangedEventArgs(component, member, oldValue, newValue));
        }

        public void OnComponentChanging([NotNull] object component, [CanBeNull] MemberDescriptor member)
        {
            ComponentChanging?.Invoke(this, new ComponentChangingEventArgs(component, member));
        }

        #endregion


        #region ITypeDescriptorFilterService Members

        public bool FilterAttributes([NotNull] IComponent component, [CanBeNull] System.Collections.IDictionary attributes)
        {
            // Only designers that implement IDesignerFilter take part. Pre and post filtering run
            // on the same dictionary, and the return value says whether any filtering happened, so
            // it is false for components with no designer.
            var designerFilter = GetDesigner(component) as IDesignerFilter;
            if (designerFilter != null)
            {
                designerFilter.PreFilterAttributes(attributes);
                designerFilter.PostFilterAttributes(attributes);
            }
            return (designerFilter != null);
        }

        public bool FilterEvents([NotNull] IComponent component, [CanBeNull] System.Collections.IDictionary events)
        {
            var designerFilter = GetDesigner(component) as IDesignerFilter;
            if (designerFilter != null)
            {
                designerFilter.PreFilterEvents(events);
                designerFilter.PostFilterEvents(events);
            }
            return designerFilter != null;
        }

        public bool FilterProperties([NotNull] IComponent component, [CanBeNull] System.Collections.IDictionary properties)
        {
            var designerFilter = GetDesigner(component) as IDesignerFilter;
            if (designerFilter != null)
            {
                designerFilter.PreFilterProperties(properties);
                designerFilter.PostFilterProperties(properties);
            }
            return designerFilter != null;
        }

        #endregion


        #region IExtenderListService Members

        [NotNull]
        public IExtenderProvider[] GetExtenderProviders()
        {
            // Returns a copy, so callers can change the array without touching the host's list.
            var providers = new IExtenderProvider[_extenderProviders.Count];
            _extenderProviders.CopyTo(providers, 0);
            return providers;
        }

        #endregion


        #region IExtenderProviderService

        public void AddExtenderProvider([NotNull] IExtenderProvider provider)
        {
            // Adding a provider that is already listed is ignored, and so is removing one that is
            // absent. Each provider therefore appears at most once.
            if (!_extenderProviders.Contains(provider))
            {
                _extenderProviders.Add(provider);
            }
        }

        public void RemoveExtenderProvider([NotNull] IExtenderProvider provider)
        {
            if (_extenderProviders.Contains(provider))
            {
                _extenderProviders.Remove(provider);
            }
        }

        #endregion


        #region Object Invariant

        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }

        #endregion
    }
}
