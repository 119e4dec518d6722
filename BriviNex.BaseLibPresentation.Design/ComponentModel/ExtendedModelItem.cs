using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Markup;

using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Interaction;
using Microsoft.Windows.Design.Model;

using JetBrains.Annotations;

using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Presentation.Design.Extensions;


namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    /// <summary>
    /// Represents a ModelItem.
    /// </summary>
    // ReSharper disable once RedundantNameQualifier
    public abstract class ExtendedModelItem : ModelItem
    {
        // ======== STATIC INITIALIZER/CONSTRUCTORS ========

        // ======== STATIC PARTS ========

        // ======== INSTANCE FIELD PARTS ========

        [CanBeNull]
        private static Type _runtimeExtendedModelItemType;

        [NotNull]
        private readonly ModelItem _parent;

        [CanBeNull]
        private ModelProperty _contentProperty;

        [NotNull]
        private readonly object _instance;

        [NotNull]
        private readonly Type _itemType;

        [NotNull]
        private readonly ModelProperty _providedModelProperty;

        #region ObjectInvariant

        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedModelItem" /> class.
        /// </summary>
        /// <param name="providedModelProperty">The provided model property.</param>
        /// <param name="itemType">Type of the item.</param>
        /// <param name="instance">The instance.</param>
        /// <param name="parent">The parent.</param>
        protected ExtendedModelItem([NotNull] ModelProperty providedModelProperty, [NotNull] Type itemType,
            [NotNull] object instance, [NotNull] ModelItem parent)
        {
            Always.RequiresNotNull(providedModelProperty, nameof(providedModelProperty));
            Always.RequiresNotNull(itemType, nameof(itemType));
            Always.RequiresNotNull(instance, nameof(instance));
            Always.RequiresNotNull(parent, nameof(parent));

            _itemType = itemType;
            _parent = parent;
            _instance = instance;
            _providedModelProperty = providedModelProperty;
        }

        /// <summary>
        /// Creates the specified provided model property.
        /// </summary>
        /// <param name="providedModelProperty">The provided model property.</param>
        /// <param name="itemType">Type of the item.</param>
        /// <param name="instance">The instance.</param>
        /// <param name="parent">The parent.</param>
        [CanBeNull]
        public static ExtendedModelItem Create([NotNull] ModelProperty providedModelProperty, [NotNull] Type itemType,
            [NotNull] object instance, [NotNull] ModelItem parent)
        {
            // Checked here as well so a null argument fails before any dynamic assembly is
            // emitted.
            Always.RequiresNotNull(providedModelProperty, nameof(providedModelProperty));
            Always.RequiresNotNull(itemType, nameof(itemType));
            Always.RequiresNotNull(instance, nameof(instance));
            Always.RequiresNotNull(parent, nameof(parent));

            // Lazy creation, once in program lifetime
            if (_runtimeExtendedModelItemType == null)
            {
                // Emits a concrete subclass at run time because this class is abstract and cannot
                // be instantiated itself; the type is defined once and reused through the static
                // field.
                var assemblyName = new AssemblyName("RuntimeExtendedModelItem");
                if (assemblyName.Name != null)
                {
                    // RunAndSave lets the dynamic assembly run and also be written out under the
                    // module file name given below.
                    var assemblyBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(assemblyName,
                        AssemblyBuilderAccess.RunAndSave);
                    var moduleBuilder = assemblyBuilder.DefineDynamicModule(assemblyName.Name,
                        $"{assemblyName.Name}.dll");
 
                    var runtimeBaseType = typeof (ExtendedModelItem);
                    var typeBuilder = moduleBuilder.DefineType($"ImplOf{runtimeBaseType.Name}",
                        TypeAttributes.Public, runtimeBaseType);

                    // Activator.CreateInstance below passes the same four arguments as the
                    // protected constructor, so the emitted type must expose a constructor with
                    // that signature.
                    typeBuilder.CreatePassThroughConstructors(runtimeBaseType);

                    // A concrete type cannot keep an abstract getter, so CreateType would fail if
                    // IsDisposed were left abstract; it is added only when the base getter is
                    // abstract.
                    PropertyInfo isDisposedPropertyInfo = runtimeBaseType.GetProperty("IsDisposed");
                    MethodInfo getMethodInfo = isDisposedPropertyInfo?.GetGetMethod();
                    if (getMethodInfo != null)
                    {
                        if (getMethodInfo.IsAbstract)
                        {
                            typeBuilder.AddProperty(isDisposedPropertyInfo);
                        }
                    }

                    // Cached in the static field, so later calls skip the emit step and only
                    // instantiate.
                    _runtimeExtendedModelItemType = typeBuilder.CreateType();
                }
            }
            // The four arguments are passed positionally, so their order must match the
            // constructor: property, type, instance, parent.
            return Activator.CreateInstance(_runtimeExtendedModelItemType, providedModelProperty, itemType, instance, parent) as ExtendedModelItem;
        }

        /// <summary>
        /// Gets the content property.
        /// </summary>
        /// <value>The content property.</value>
        public override ModelProperty Content
        {
            get
            {
                // Only a found property is cached; while none is found the attribute lookup runs
                // again on every get.
                if (_contentProperty == null)
                {
                    var contentPropertyAttribute = TypeDescriptor.GetAttributes(_instance).OfType<ContentPropertyAttribute>()
                        .FirstOrDefault();
                    // Only the first ContentPropertyAttribute is used; a missing or empty name
                    // leaves Content null.
                    if (!string.IsNullOrEmpty(contentPropertyAttribute?.Name))
                    {
                        // ReSharper disable once PossibleNullReferenceException
                        _contentProperty = Properties?.Find(contentPropertyAttribute.Name);
                    }
                }
                // ReSharper disable once ExpressionIsAlwaysNull
                return _contentProperty;
            }
        }

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>The context.</value>
        public override EditingContext Context
        {
            get
            {
                // The wrapper has no editing context of its own and shares the parent's.
                return _parent.Context;
            }
        }

        /// <summary>
        /// Gets the events.
        /// </summary>
        /// <value>The events.</value>
        public override ModelEventCollection Events
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the type of the item.
        /// </summary>
        /// <value>The type of the item.</value>
        public override Type ItemType
        {
            get
            {
                return _itemType;
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name { get; set; }

        /// <summary>
        /// Gets the parent.
        /// </summary>
        /// <value>The parent.</value>
        public override ModelItem Parent
        {
            get
            {
                return _parent;
            }
        }

        /// <summary>
        /// Returns the specified object's properties.
        /// </summary>
        public override ModelPropertyCollection Properties
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the root.
        /// </summary>
        /// <value>The root.</value>
        public override ModelItem Root
        {
            get
            {
                // The root is the parent's root, because the wrapper is always attached below an
                // existing item.
                return _parent.Root;
            }
        }

        /// <summary>
        /// Gets the source.
        /// </summary>
        /// <value>The source.</value>
        public override ModelProperty Source
        {
            get
            {
                return _providedModelProperty;
            }
        }

        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <value>The view.</value>
        public override ViewItem View
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Occurs when [property changed].
        /// </summary>
        // ReSharper disable once InconsistentNaming
        [field: NonSerialized]
        public override event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Begins the edit.
        /// </summary>
        /// <returns></returns>
        public override ModelEditingScope BeginEdit()
        {
            // Edits made through this item open a scope on the parent, so they belong to the
            // parent's editing scope.
            return _parent.BeginEdit();
        }

        /// <summary>
        /// Begins the edit.
        /// </summary>
        /// <param name="description">The description.</param>
        /// <returns>ModelEditingScope.</returns>
        public override ModelEditingScope BeginEdit(string description)
        {
            return _parent.BeginEdit(description);
        }

        /// <summary>
        /// Gets the attributes.
        /// </summary>
        /// <param name="attributeType">Type of the attribute.</param>
        /// <returns></returns>
        public override IEnumerable<object> GetAttributes(Type attributeType)
        {
            // Attributes come from the source property, not from the wrapped instance's type.
            return _providedModelProperty.GetAttributes(attributeType);
        }

        /// <summary>
        /// Gets the current value.
        /// </summary>
        /// <returns></returns>
        public override object GetCurrentValue()
        {
            // Returns the wrapped instance itself, with no copy made here.
            return _instance;
        }
    }
}
