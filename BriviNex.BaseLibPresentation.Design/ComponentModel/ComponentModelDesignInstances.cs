/*
 * Keeps one shared design-time session that copies the components of a WPF root element's
 * component bag into a Windows Forms style designer host, so that designer editors and extender
 * lookups work on clones and not on the live objects. Refresh tears down any earlier session and
 * calls SaveComponents, which builds a new ServiceContainer and DesignerHost and fills them
 * through the static FillDesigner. The lookup and Prepare methods then read the host and the
 * original-to-clone map in _clones. PrepareForEditing sets _contentIsBlocked, and while it is set
 * Reset and SaveComponents leave the host and bags in place. Only UnblockAndReset or Dispose
 * clears the flag's effect.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Forms.Design;
using JetBrains.Annotations;
using Microsoft.Windows.Design.Model;
using BriviNex.BaseLib.Collections.Generic;
using BriviNex.BaseLib.Collections.Generic.Extensions;
using BriviNex.BaseLib.Presentation.ComponentModel;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;
using BriviNex.BaseLib.Presentation.Design.Extensions;
using ComponentChangedEventArgs = System.ComponentModel.Design.ComponentChangedEventArgs;
using ComponentChangedEventHandler = System.ComponentModel.Design.ComponentChangedEventHandler;
using ComponentChangingEventArgs = System.ComponentModel.Design.ComponentChangingEventArgs;
using ComponentChangingEventHandler = System.ComponentModel.Design.ComponentChangingEventHandler;
using IComponent = System.ComponentModel.IComponent;
using INameCreationService = System.ComponentModel.Design.Serialization.INameCreationService;
using IReferenceService = System.ComponentModel.Design.IReferenceService;
using ServiceContainer = System.ComponentModel.Design.ServiceContainer;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    internal class ComponentModelDesignInstances : IDisposable
    {
        /// <summary>
        /// Set once by Dispose(bool), so a second Dispose call does nothing.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Identity of the model item the current session was built from; Refresh compares it by
        /// reference to decide whether a rebuild is needed.
        /// </summary>
        [CanBeNull] private ModelItem _rootModelItem;

        /// <summary>
        /// Root element of _rootModelItem, kept so its Unloaded handler can be detached again in
        /// RemoveRoot.
        /// </summary>
        [CanBeNull] private FrameworkElement _root;

        /// <summary>
        /// Components from the root component bag as placed into the designer host, holding clones
        /// wherever the original could be cloned; the list instance is handed out by
        /// PrepareForEditing and ComponentBag, so it is only cleared, never replaced.
        /// </summary>
        [NotNull]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly List<IComponent> _rootComponentBag;

        /// <summary>
        /// Components from the optional secondary collection passed to Refresh; FillDesigner also
        /// adds them to its own working list of components to adjust.
        /// </summary>
        [NotNull]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly List<IComponent> _secondaryComponentBag;

        /// <summary>
        /// Maps each original object to its clone by reference identity, so objects with overridden
        /// Equals cannot collide; filled by FillDesigner and emptied by RemoveAllComponents.
        /// </summary>
        [NotNull] private readonly Dictionary<object, object> _clones;

        [CanBeNull] private ServiceContainer _serviceContainer;

        [CanBeNull] private DesignerHost _designerHost;

        /// <summary>
        /// While true, Reset and SaveComponents keep the current designer host, bags and clones so
        /// an edit started by PrepareForEditing keeps its objects.
        /// </summary>
        private bool _contentIsBlocked;

        /// <summary>
        /// Single shared instance; the constructor is private, so every caller works on this one
        /// session state.
        /// </summary>
        [NotNull] public static readonly ComponentModelDesignInstances Current = new ComponentModelDesignInstances();


        #region Construction and destruction

        private ComponentModelDesignInstances()
        {
            _rootComponentBag = new List<IComponent>();
            _secondaryComponentBag = new List<IComponent>();
            // The reference comparer makes an original and its clone separate keys even when they
            // compare equal by value.
            _clones = new Dictionary<object, object>(ReferenceEqualityComparer<object>.Instance);
        }

        #endregion
        #region Events

        [field: NonSerialized]
        public event ComponentChangedEventHandler ComponentChanged;

        [field: NonSerialized]
        public event ComponentChangingEventHandler ComponentChanging;

        /// <summary>
        /// Raised at the start of every Reset and during Dispose so listeners can stop work before
        /// the host is torn down.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler StopRaised;

        #endregion

        #region Indirect state

        [NotNull]
        public IEnumerable<IComponent> ComponentBag
        {
            // Returns the live list, so callers see it emptied by every teardown and refilled by
            // the next Refresh.
            get { return _rootComponentBag; }
        }

        #endregion

        #region Preparation

        /// <summary>
        /// Looks up a component by its designer name after a forced rebuild; if it is found, the
        /// session stays built for the caller, otherwise it is torn down and null is returned. A
        /// string argument binds to this overload rather than the object one.
        /// </summary>
        [CanBeNull]
        public object PrepareForObject([NotNull] ModelItem rootModelItem, [CanBeNull] string objectName)
        {
            if (objectName != null)
            {
                // forceReset true always rebuilds, so a name left over from an earlier design
                // cannot match.
                Refresh(rootModelItem, true, null); // To prevent names from abandoned designs.
                object clone = FindObject(objectName);
                if (clone != null)
                    return clone;
            }

            // Reached on a null name or a miss; when content is blocked this only raises
            // StopRaised.
            Reset();
            return null;
        }

        /// <summary>
        /// Same flow as the name overload, but resolves the designer component that corresponds to
        /// a live object, going through its clone when one exists.
        /// </summary>
        [CanBeNull]
        public object PrepareForObject([NotNull] ModelItem rootModelItem, [CanBeNull] object currentValue)
        {
            if (currentValue != null)
            {
                Refresh(rootModelItem, true, null); // To prevent names from abandoned designs.
                object clone = FindObject(currentValue);
                if (clone != null)
                    return clone;
            }

            Reset();
            return null;
        }

        /// <summary>
        /// Unlike PrepareForObject, returns the raw clone from _clones, not the designer component;
        /// an object without a clone, or whose clone is null, yields null after a Reset.
        /// </summary>
        [CanBeNull]
        public object PrepareForClone([NotNull] ModelItem rootModelItem, [CanBeNull] object currentValue)
        {
            if (currentValue != null)
            {
                Refresh(rootModelItem, true, null); // To prevent names from abandoned designs.
                object clone;
                // The lookup is by reference, so only the exact original instance used during
                // FillDesigner is found.
                if (_clones.TryGetValue(currentValue, out clone))
                {
                    if (clone != null)
                        return clone;
                }
            }

            Reset();
            return null;
        }

        #endregion
        #region Object searching

        /// <summary>
        /// Tries the clone first and then the value itself, because the designer host holds clones
        /// where cloning succeeded and originals elsewhere. For example, with A mapped to A', the
        /// component wrapping A' is returned; an uncloned B is searched as B. Without a host, the
        /// result is null.
        /// </summary>
        [CanBeNull]
        public object FindObject([NotNull] object currentValue)
        {
            object clone;
            if (_clones.TryGetValue(currentValue, out clone))
            {
                if (clone != null)
                {
                    var component = _designerHost?.Components?.FindComponentWithElement(clone);
                    if (component != null)
                        return component;
                }
            }

            return _designerHost?.Components?.FindComponentWithElement(currentValue);
        }

        /// <summary>
        /// Searches only the root bag, by object name, not the designer host's site names.
        /// </summary>
        [CanBeNull]
        public object FindObjectInComponentBag([NotNull]string name)
        {
            return FindObject(_rootComponentBag, name);
        }

        #endregion

        #region Resetting

        /// <summary>
        /// Used from event handlers and after unblocking, where an exception from StopRaised
        /// listeners or disposal must not escape.
        /// </summary>
        public void ResetWithoutException()
        {
            try
            {
                Reset();
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }
        }

        /// <summary>
        /// StopAll always runs first; the teardown after it is skipped while content is blocked,
        /// which leaves the root and host in place for the ongoing edit.
        /// </summary>
        public void Reset()
        {
            StopAll();
            if (_contentIsBlocked)
                return;
            RemoveRoot();
            RemoveAllComponents();
        }

        #endregion

        #region Unblocking

        /// <summary>
        /// The flag is cleared before resetting because Reset would otherwise return right after
        /// StopAll and keep everything.
        /// </summary>
        public void UnblockAndReset()
        {
            _contentIsBlocked = false;
            ResetWithoutException();
        }

        #endregion

        #region Element extensions

        /// <summary>
        /// Returns the extender-provided properties for the element behind a model item, using a
        /// temporary session when no edit is blocking content.
        /// </summary>
        [NotNull]
        public IEnumerable<ComponentExtension> GetExtendedProperties([NotNull] ModelItem modelItem)
        {
            // Without a root there is no designer to build, so the result is empty.
            if (modelItem.Root == null)
                return Enumerable.Empty<ComponentExtension>();
            var elementReference = modelItem.GetCurrentValue();
            if (elementReference == null)
                return Enumerable.Empty<ComponentExtension>();

            NamedReference namedReference = null;
            try
            {
                // During a blocked edit the host must not be rebuilt, so only an existing
                // component is asked; an element not in the host gives an empty list.
                if (_contentIsBlocked)
                {
                    var blockedComponent = FindObject(elementReference) as IComponent;
                    if (blockedComponent == null)
                        return new List<ComponentExtension>();
                    return ComponentModelDesignUtilities.GetExtenderExtensions(blockedComponent, false);
                }
                else
                {
                    // Forced rebuild so the extender providers in the host reflect the current
                    // root.
                    Refresh(modelItem.Root, true, null);
                    var component = FindObject(elementReference) as IComponent;
                    if (component == null)
                    {
                        // An element that is not already in the host is added, either directly if
                        // it is a component or wrapped in a NamedReference with an empty name, so
                        // extender providers can be asked about it.
                        component = elementReference as IComponent;
                        if (component == null)
                        {
                            namedReference = new NamedReference("", elementReference);
                            component = namedReference;
                        }
                        _designerHost?.Add(component);
                    }

                    // The result is computed while the host is still alive, before Reset disposes
                    // it.
                    var result = ComponentModelDesignUtilities.GetExtenderExtensions(component, false);

                    // Tears the temporary session down again; the bags and clones are empty
                    // afterwards.
                    Reset();

                    return result;
                }
            }
            finally
            {
                // The wrapper created above is disposed on every path, including when an exception
                // is thrown.
                namedReference?.Dispose();
            }
        }

        #endregion

        #region Service providing

        /// <summary>
        /// Does nothing when no designer host exists, so it must follow a Refresh or
        /// PrepareForEditing that built one.
        /// </summary>
        public void AddUIService()
        {
            // We have to fake it otherwise it is not possible to use a custom editor that uses the edit service.
            _designerHost?.AddService(typeof(IUIService), UIService.Current);
        }

        #endregion
        #region Miscellaneous

        /// <summary>
        /// Standard dispose pattern. Unlike Reset it ignores _contentIsBlocked and always removes
        /// the root and all components, and it also drops every event subscriber.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    RemoveRoot();
                    StopAll();
                    ComponentChanged = null;
                    ComponentChanging = null;
                    StopRaised = null;
                    RemoveAllComponents();
                }

                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion


        #region Static methods

        /// <summary>
        /// Finds an object in given bag by its name.
        /// </summary>
        /// <param name="components">A component bag.</param>
        /// <param name="name">The required name.</param>
        [CanBeNull]
        public static object FindObject([NotNull] IList<IComponent> components, [NotNull] string name)
        {
            // Linear scan in list order; the first component whose object name equals name exactly
            // (ordinal, case-sensitive) wins, and a miss returns null.
            foreach (IComponent component in components)
            {
                if (string.Equals(PresentationComponentModelUtilities.GetObjectName(component), name))
                    return component;
            }
            return null;
        }

        /// <summary>
        /// Fills a fresh designer host from the root model: registers the root, the bag components
        /// (cloned when ICloneable), the objects that clones refer to, named references from the
        /// name scope and named model elements, then runs the before-edit adjustments. Clone
        /// mappings are written into clones and bag members into primaryObjects and
        /// secondaryObjects. The returned PresentationContext resolves names through both the name
        /// scope and the host's container.
        /// </summary>
        internal static void FillDesigner([NotNull] ModelItem rootModel, [NotNull] ServiceContainer serviceContainer,
            [NotNull] DesignerHost designerHost, [NotNull] ModelProperty primaryCollectionModelProperty,
            [NotNull] List<IComponent> primaryObjects, [CanBeNull] ModelProperty secondaryCollectionModelProperty,
            [NotNull] List<IComponent> secondaryObjects, [NotNull] Dictionary<object, object> clones,
            [CanBeNull] out ModelProperty extensionsModelProperty, [CanBeNull] out PresentationContext presentationContext)
        {
            extensionsModelProperty = ComponentModelDesignUtilities.GetExtensionsModelProperty(primaryCollectionModelProperty);
            // The root element is needed for the name scope and root-object context, so a missing
            // one is an error rather than an empty design.
            var rootElement = rootModel.GetCurrentValue() as FrameworkElement;
            if (rootElement == null)
                throw new InvalidOperationException(Resource1.RootElementNotFoundText);
            var presentationContextProvider = new PresentationContextProvider
            {
                PresentationContext = new PresentationContext
                {
                    IsValid = true,
                    RootObjectProvider = new RootObjectProvider(rootElement),
                },
            };
            // Seeded with the name scope's references now; the host container is added at the end,
            // once all components are in it.
            var containerNamedReferenceProvider = new ContainerNamedReferenceProvider();
            containerNamedReferenceProvider.AddNamedReferences(NameScopeHelper.GetNamedReferences(presentationContextProvider).Cast<IComponent>()
                .ToArray());

            // Registered in the service container before any component is added to the host.
            serviceContainer.AddService(typeof(INameCreationService), new NameCreationService(designerHost));

            // Clean and prepare
            designerHost.Add(new NamedElement("[Root]", rootElement).ToNamedComponent(), "[Root]");

            // Collects original-to-clone pairs of objects reached from cloned components and
            // extensions; these are hosted and mapped in two later passes, named ones first.
            var toBeAdjusted = new Dictionary<object, object>(ReferenceEqualityComparer<object>.Instance);
            // Keyed by the hosted object, so its name goes with the clone rather than the
            // original.
            var cloneNames = new Dictionary<IComponent, string>(ReferenceEqualityComparer<object>.Instance);
            var primaryComponents = new List<IComponent>();
            if (primaryCollectionModelProperty.Collection != null)
            {
                foreach (var primaryItem in primaryCollectionModelProperty.Collection)
                {
                    if (primaryItem == null)
                        continue;
                    // Model items whose value is not a component are skipped, so they end up
                    // neither in the bag list nor in the host.
                    if (!(primaryItem.GetCurrentValue() is IComponent component))
                        continue;
                    IComponent toBeAdded = component;
                    // Cloning happens only when Clone returns a component; otherwise the original
                    // itself is hosted and no mapping is recorded. Passing the same original
                    // instance twice would make Dictionary.Add throw.
                    if (component is ICloneable cloneable)
                    {
                        if (cloneable.Clone() is IComponent clone)
                        {
                            clones.Add(component, clone);
                            toBeAdded = clone;
                            PresentationAdjustmentUtilities.GetObjectsForCloneName(component, clone, toBeAdjusted);
                        }
                    }

                    // A model item without a name is added under the empty string.
                    string cloneName = primaryItem.Name ?? "";
                    cloneNames.Add(toBeAdded, cloneName);
                    primaryObjects.Add(toBeAdded);
                    primaryComponents.Add(toBeAdded);
                }
            }
            if (secondaryCollectionModelProperty?.Collection != null)
            {
                foreach (var secondaryItem in secondaryCollectionModelProperty.Collection)
                {
                    if (secondaryItem == null)
                        continue;
                    if (!(secondaryItem.GetCurrentValue() is IComponent component))
                        continue;
                    IComponent toBeAdded = component;
                    if (component is ICloneable cloneable)
                    {
                        if (cloneable.Clone() is IComponent clone)
                        {
                            clones.Add(component, clone);
                            toBeAdded = clone;
                            PresentationAdjustmentUtilities.GetObjectsForCloneName(component, clone, toBeAdjusted);
                        }
                    }

                    string cloneName = secondaryItem.Name ?? "";
                    cloneNames.Add(toBeAdded, cloneName);
                    secondaryObjects.Add(toBeAdded);
                    // Secondary items also go into primaryComponents, so the adjustment passes
                    // below cover both collections.
                    primaryComponents.Add(toBeAdded);
                }
            }
            // Added only after both loops, so every clone is known before the host sees any of
            // them.
            foreach (var pair in cloneNames)
            {
                designerHost.Add(pair.Key, pair.Value);
            }

            // Special treatment for extensions, for them the property adjustments have to be prepared beforehand.
            ComponentExtension[] clonedExtensions = null;
            var extensions = extensionsModelProperty?.Value?.GetCurrentValue() as ComponentExtensionCollection;
            if (extensions != null)
            {
                clonedExtensions = AdjustmentDesignUtilities.CloneExtensions(extensions);
                var extensionCount = extensions.Count;
                // Original and cloned extensions are paired by index only when the counts match;
                // otherwise no adjustment targets are gathered from them.
                if (clonedExtensions.Length == extensionCount)
                {
                    for (int i = 0; i < extensionCount; i++)
                    {
                        var extension = extensions[i];
                        var clonedExtension = clonedExtensions[i];
                        if (extension != null && clonedExtension != null)
                            PresentationAdjustmentUtilities.GetObjectsForCloneName(extension, clonedExtension, toBeAdjusted);
                    }
                }
            }

            // Special treatment for element extensions, for them the property adjustments have to be prepared beforehand.
            var clonedElementExtensionPairs = AdjustmentDesignUtilities.CloneAllElementExtensionsBeforeEdit(rootModel);
            // Each entry's value holds the original and the cloned element extensions, which are
            // paired up for adjustment like the extensions above.
            foreach (var clonedElementExtensionPair in clonedElementExtensionPairs)
            {
                var originalClonedPair = clonedElementExtensionPair.Value;
                ElementExtensions original = originalClonedPair.Key;
                ElementExtensions cloned = originalClonedPair.Value;
                PresentationAdjustmentUtilities.GetObjectsForCloneName(original, cloned, toBeAdjusted);
            }

            // Named objects to be adjusted are added to the designer host under their names.
            foreach (var pair in toBeAdjusted)
            {
                // The original's site name is preferred, falling back to the clone's; objects with
                // neither are left to the unnamed pass further down.
                var name = (pair.Key as IComponent)?.Site?.Name ?? (pair.Value as IComponent)?.Site?.Name;
                if (string.IsNullOrEmpty(name))
                    continue;
                // A name already in the host is not added again, and that object gets no clone
                // mapping here.
                if (designerHost.ContainsName(name))
                    continue; // That's OK.
                if (pair.Value is IComponent clone)
                {
                    if (pair.Key == null)
                        continue; // That would be strange, let's ignore it silently.
                    // An original can map to only one clone, and the first mapping recorded wins.
                    if (clones.ContainsKey(pair.Key))
                        continue; // Because designerHost cannot hold multiple names.
                    designerHost.Add(clone, name);
                    clones.Add(pair.Key, pair.Value);
                }
            }

            var namedReferences = new List<object>();
            // Name-scope references are added under their own names unless that name is taken; the
            // proxied component is hosted directly, other objects through the reference wrapper.
            foreach (var namedReference in NameScopeHelper.GetNamedReferences(presentationContextProvider))
            {
                if (namedReference == null)
                    continue;
                var component = namedReference.ProxiedObject as IComponent;
                if (!designerHost.ContainsName(namedReference.Name))
                    designerHost.Add(component ?? namedReference, namedReference.Name);
                // Remembered so the named model elements below are not wrapped a second time.
                if (namedReference.ProxiedObject is DependencyObject dependencyObject)
                {
                    namedReferences.Add(dependencyObject);
                }
            }
            // Unnamed objects to be adjusted are added to the designer host without a name.
            foreach (var pair in toBeAdjusted)
            {
                // Second pass over the same pairs, this time for those without a name, hosted with
                // a null name after all named objects are in.
                var name = (pair.Key as IComponent)?.Site?.Name ?? (pair.Value as IComponent)?.Site?.Name;
                if (string.IsNullOrEmpty(name))
                {
                    if (pair.Value is IComponent clone)
                    {
                        if (pair.Key == null)
                            continue; // That would be strange, let's ignore it silently.
                        if (clones.ContainsKey(pair.Key))
                            continue; // Because designerHost cannot hold multiple names.
                        designerHost.Add(clone, null);
                        clones.Add(pair.Key, pair.Value);
                    }
                }
            }

            // Every named model element not already covered by a name-scope reference gets its own
            // NamedReference, giving designer code a component to refer to it by.
            var addedElements = rootModel.GetAllContentedModelItemsWithNames();
            foreach (var pair in addedElements)
            {
                // ReSharper disable once AssignNullToNotNullAttribute
                if (pair.Value == null)
                    continue;
                var element = pair.Key?.GetCurrentValue();
                if (element == null)
                    continue;
                if (namedReferences.ContainsReference(element))
                    continue; // It's already there.

                var namedReference = new NamedReference(pair.Value, element);
                designerHost.Add(namedReference, namedReference.Name);
            }

            // From here on names resolve through the designer host's sited components as well.
            containerNamedReferenceProvider.AddContainer(designerHost.Container);

            // Whether there are property adjustments or not, it's important we set some context for each WPF design interaction.
            presentationContext = new PresentationContext
            {
                IsValid = true,
                NameResolver = new NamedReferenceResolver(containerNamedReferenceProvider),
            };

            var tempPresentationContextProvider = new PresentationContextProvider
            {
                PresentationContext = presentationContext,
            };
            // Adjustments run only when at least one bag component was hosted; the order is
            // clone-reference fixes first, then per-object before-edit adjustment, then cloned
            // extensions, then element extensions.
            if (primaryComponents.Any())
            {
                foreach (var component in primaryComponents)
                {
                    // Runs for every component before any AdjustObject call, so each object's
                    // references to originals can already be redirected to clones.
                    AdjustmentDesignUtilities.AdjustBeforeClonesAdjustment(component, clones);
                }

                foreach (var component in primaryComponents)
                {
                    PresentationAdjustmentUtilities.AdjustObject(component, PropertyBehaviors.BeforeEditInWinFormsMask,
                        tempPresentationContextProvider.PresentationContext, clones);
                }

                if (extensions != null)
                {
                    if (clonedExtensions != null)
                        AdjustmentDesignUtilities.AdjustClonedExtensions(extensions, clonedExtensions, tempPresentationContextProvider.PresentationContext, clones);
                }

                AdjustmentDesignUtilities.AdjustAllClonedElementExtensionsBeforeEdit(clonedElementExtensionPairs, designerHost.Components, tempPresentationContextProvider.PresentationContext, clones);
            }

            // Registered on the host last, once the container holds every component the reference
            // service can resolve.
            designerHost.AddService(typeof(IReferenceService), new WpfReferenceService(containerNamedReferenceProvider));
        }

        [UsedImplicitly]
        private static void ClassInvariant()
        {
        }

        #endregion


        #region Nonstatic methods

        /// <summary>
        /// Public form that discards the extensions model property that the private overload
        /// reports.
        /// </summary>
        public void Refresh([NotNull] ModelItem rootModelItem, bool forceReset,
            [CanBeNull] ModelProperty secondaryCollectionModelProperty)
        {
            ModelProperty extensionsModelProperty;
            Refresh(rootModelItem, forceReset, secondaryCollectionModelProperty, out extensionsModelProperty);
        }

        /// <summary>
        /// Rebuilds the session unless forceReset is false, the model item and root element are the
        /// same instances as before and the host holds exactly the current bag components.
        /// </summary>
        private void Refresh([NotNull] ModelItem rootModelItem, bool forceReset,
            [CanBeNull] ModelProperty secondaryCollectionModelProperty, [CanBeNull] out ModelProperty extensionsModelProperty)
        {
            extensionsModelProperty = null;

            if (!forceReset)
            {
                // A different root model item or a different root element always forces a rebuild,
                // whatever the bag contents.
                if (!ReferenceEquals(rootModelItem, _rootModelItem))
                    forceReset = true;
                else if (!ReferenceEquals(rootModelItem.GetCurrentValue() as FrameworkElement, _root))
                    forceReset = true;
            }

            // On the first call _rootModelItem is null, so the reference check above has already
            // set forceReset and this call is skipped.
            if (!forceReset && IsContainsSame(_rootModelItem))
                return;

            // Teardown comes before the fields are set, because Reset clears _rootModelItem and
            // _root. The root is let go first, as Reset keeps it while content is blocked.
            RemoveRoot();
            Reset();

            _rootModelItem = rootModelItem;

            _root = rootModelItem.GetCurrentValue() as FrameworkElement;

            if (_root != null)
            {
                // Detached again in RemoveRoot; when the root unloads, the session is torn down.
                _root.Unloaded += _root_Unloaded;

                // Without a FrameworkElement root nothing is saved, and the host stays empty after
                // the Reset above.
                SaveComponents(rootModelItem, secondaryCollectionModelProperty, out extensionsModelProperty);
            }
        }

        /// <summary>
        /// Looks up a site name in the designer host, unlike FindObjectInComponentBag, which uses
        /// object names from the bag.
        /// </summary>
        [CanBeNull]
        private object FindObject([NotNull] string name)
        {
            return _designerHost?.Components?.FindComponentByName(name);
        }

        // Checks whether all the components from the model item are contained
        // in the designer and nothing more.
        private bool IsContainsSame([NotNull] ModelItem rootModelItem)
        {
            var rootComponentBagComponentsModelProperty = ComponentModelDesignUtilities.GetRootComponentBagComponentsModelProperty(rootModelItem);

            // Working copy, each matched component is removed from it, so leftovers show
            // components that are no longer in the model.
            var remainingComponents = new List<IComponent>(_rootComponentBag);

            if (rootComponentBagComponentsModelProperty?.Collection != null)
            {
                foreach (ModelItem componentItem in rootComponentBagComponentsModelProperty.Collection)
                {
                    if (componentItem == null)
                        continue;
                    if (!(componentItem.GetCurrentValue() is IComponent customComponent))
                        continue;

                    // Model items hold originals; the bag holds clones where they exist, so each
                    // original is mapped before the comparison.
                    if (_clones.TryGetValue(customComponent, out object clone))
                        customComponent = clone as IComponent;

                    if (!remainingComponents.ContainsReference(customComponent))
                    {
                        // Refresh will be called for real
                        return false;
                    }

                    // Removing the match means the same component listed twice in the model fails
                    // on its second occurrence.
                    remainingComponents.RemoveReference(customComponent);
                }
            }
            // Example: bag {A', B'}, model {A, B} with clones A->A', B->B' gives true; a model
            // with only {A} leaves B' and gives false. If the model has no bag property, only an
            // empty bag matches.
            return !remainingComponents.Any();
        }

        /// <summary>
        /// Starts an edit: forces a rebuild, hands out the live host, the matching component list
        /// and the clone map, then blocks content so that later Resets keep them until
        /// UnblockAndReset.
        /// </summary>
        public void PrepareForEditing([NotNull] ModelItem rootModelItem, [NotNull] ModelProperty collectionModelProperty,
            [NotNull] out DesignerHost designerHost, [NotNull] out List<IComponent> objects,
            [NotNull] out Dictionary<object, object> clones, [CanBeNull] out ModelProperty extensionsModelProperty)
        {
            // When the collection being edited is the root bag, it is not passed again as the
            // secondary collection, so it is not loaded twice.
            bool isRootComponentBag = Equals(ComponentModelDesignUtilities.GetRootComponentBagComponentsModelProperty(rootModelItem), collectionModelProperty);
            this.Refresh(rootModelItem, true, isRootComponentBag ? null : collectionModelProperty, out extensionsModelProperty);
            // A root that is not a FrameworkElement or has no component bag leaves no host, which
            // is reported as an error.
            designerHost = _designerHost ?? throw new InvalidOperationException(Resource1.DesignerHostWasNotCreatedText);
            objects = isRootComponentBag ? _rootComponentBag : _secondaryComponentBag;
            clones = _clones;
            // Set last, because the Refresh above must still be able to tear down and rebuild.
            _contentIsBlocked = true;
        }

        /// <summary>
        /// Save cloned objects
        /// </summary>
        private void SaveComponents([NotNull] ModelItem rootModel, [CanBeNull] ModelProperty secondaryCollectionModelProperty,
            [CanBeNull] out ModelProperty extensionsModelProperty)
        {
            extensionsModelProperty = null;
            // A blocked session keeps its contents, so nothing is rebuilt and the out value stays
            // null.
            if (_contentIsBlocked)
                return;

            // Disposes the previous host and empties the shared lists before they are refilled.
            RemoveAllComponents();

            var rootComponentBagComponentsModelProperty = ComponentModelDesignUtilities.GetRootComponentBagComponentsModelProperty(rootModel);
            // With no component bag property, no host is created and _designerHost stays null.
            if (rootComponentBagComponentsModelProperty == null)
                return;

            _serviceContainer = new ServiceContainer();
            var designerHost = new DesignerHost(_serviceContainer);
            _designerHost = designerHost;

            FillDesigner(rootModel, _serviceContainer, designerHost,
                rootComponentBagComponentsModelProperty, _rootComponentBag,
                secondaryCollectionModelProperty, _secondaryComponentBag, _clones,
                out extensionsModelProperty, out PresentationContext _);

            // Subscribed only after FillDesigner, so changes made while filling the host are not
            // forwarded.
            designerHost.ComponentChanging += _designerHost_ComponentChanging;
            designerHost.ComponentChanged += _designerHost_ComponentChanged;
        }

        private void _designerHost_ComponentChanged([NotNull] object sender,
            [NotNull] ComponentChangedEventArgs e)
        {
            // Forwards the host's change notification with this instance as the sender.
            ComponentChanged?.Invoke(this, e);
        }

        private void _designerHost_ComponentChanging([NotNull] object sender,
            [NotNull] ComponentChangingEventArgs e)
        {
            ComponentChanging?.Invoke(this, e);
        }

        /// <summary>
        /// Runs when the design root leaves the visual tree; RemoveRoot comes first so the root is
        /// released even if content is blocked.
        /// </summary>
        private void _root_Unloaded([NotNull] object sender, [NotNull] RoutedEventArgs e)
        {
            RemoveRoot();
            this.ResetWithoutException();
        }

        /// <summary>
        /// Invokes <see cref="StopRaised"/>.
        /// </summary>
        public void StopAll()
        {
            StopRaised?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Removes all components, the designer host and the cloned objects.
        /// </summary>
        private void RemoveAllComponents()
        {
            // Remove old components
            if (_designerHost != null)
            {
                // Handlers are detached before disposal so the old host cannot raise events
                // through this instance afterwards.
                _designerHost.ComponentChanging -= _designerHost_ComponentChanging;
                _designerHost.ComponentChanged -= _designerHost_ComponentChanged;
                _designerHost.Dispose();
                _designerHost = null;
            }

            _serviceContainer?.Dispose();
            _serviceContainer = null;

            // Cleared in place because the same list instances were given to callers by
            // PrepareForEditing and ComponentBag.
            _rootComponentBag.Clear();
            _secondaryComponentBag.Clear();
            _clones.Clear();
        }

        private void RemoveRoot()
        {
            // Clearing the model item also makes the next non-forced Refresh rebuild, because the
            // reference check fails.
            _rootModelItem = null;
            if (_root != null)
            {
                _root.Unloaded -= _root_Unloaded;
                _root = null;
            }
        }

        [UsedImplicitly]
        // ReSharper disable once MemberCanBeMadeStatic.Local
        // ReSharper disable once UnusedMember.Local
        private void ObjectInvariant()
        {
        }

        #endregion
    }
}
