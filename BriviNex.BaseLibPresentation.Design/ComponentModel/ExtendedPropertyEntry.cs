/*
 * Presents one ExtendedModelProperty as a property-grid entry. Category, description and display
 * name come from the property descriptor and its attributes. The value editor is picked by a
 * fallback chain, and values are read and written through an ExtendedPropertyValue that this entry
 * creates. The entry always reports itself as not advanced and offers no standard values.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.PropertyEditing;
using BriviNex.BaseLib.Presentation.Design.Utilities;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    internal class ExtendedPropertyEntry : PropertyEntry
    {
        [NotNull]
        private readonly ExtendedModelProperty _modelProperty;

        public ExtendedPropertyEntry([NotNull] ExtendedModelProperty modelProperty)
        {
            _modelProperty = modelProperty;
        }

        public override string CategoryName
        {
            get
            {
                // Takes the first attribute whose type is exactly CategoryAttribute. With none,
                // the category name is null.
                return (_modelProperty.GetAttributes(typeof(CategoryAttribute))?.FirstOrDefault() as
                    CategoryAttribute)?.Category;
            }
        }

        public override EditingContext Context
        {
            // The editing context is borrowed from the parent model item of the wrapped property.
            get { return _modelProperty.Parent?.Context; }
        }

        public override string Description
        {
            get
            {
                return (_modelProperty.GetAttributes(typeof(DescriptionAttribute))?.FirstOrDefault() as
                    DescriptionAttribute)?.Description;
            }
        }

        public override PropertyIdentifier Identifier
        {
            // A fresh default identifier is returned on every read, so it does not identify this
            // property.
            get { return new PropertyIdentifier(); }
        }

        public override bool IsAdvanced
        {
            get { return false; }
        }

        /// <summary>
        /// Read-only where the descriptor is.
        /// </summary>
        public override bool IsReadOnly
        {
            get { return _modelProperty.IsReadOnly; }
        }

        public override IEnumerable<ModelProperty> ModelProperties
        {
            // Each entry wraps exactly one model property, so this is a one-element array.
            get { return new[] {_modelProperty}; }
        }

        public override string PropertyName
        {
            get { return _modelProperty.Name; }
        }

        public override System.Type PropertyType
        {
            get { return _modelProperty.PropertyType; }
        }

        public override PropertyValueEditor PropertyValueEditor
        {
            get
            {
                // by Editor Attribute
                IEnumerable<EditorAttribute> editorAttributes = _modelProperty.GetAttributes(typeof(EditorAttribute))?.OfType<EditorAttribute>();
                // Editor resolution order is: first the EditorAttribute instances on the
                // descriptor, then the attributes of the current value's runtime type, then an
                // AutoPropertyValueEditor. The second step uses the value's actual type, not
                // PropertyType, and is skipped while the value is null.
                PropertyValueEditor result = editorAttributes == null
                    ? null
                    : ComponentModelDesignUtilities.GetPropertyValueEditor(editorAttributes);
                if (result != null)
                    return result;

                // Try by TypeEditor for value type
                var type = _modelProperty.ComputedValue?.GetType();
                if (type != null)
                {
                    var attributes = WpfDesignUtilities.GetAttributes(type);
                    result = ComponentModelDesignUtilities.GetPropertyValueEditor(attributes);
                    if (result != null)
                        return result;
                }

                // Metadata to provide PropertyValueEditor doesn't exist. 
                return new AutoPropertyValueEditor();
            }
        }

        public override ICollection StandardValues
        {
            get { return null; }
        }

        protected override PropertyValue CreatePropertyValueInstance()
        {
            // Links the value object back to this entry, which it uses to reach the model
            // property.
            return new ExtendedPropertyValue(this);
        }

        public override string DisplayName
        {
            // The descriptor's display name wins, and the base implementation is used only when it
            // is null.
            get { return _modelProperty.PropertyDescriptor.DisplayName ?? base.DisplayName; }
        }

        [NotNull]
        internal ExtendedModelProperty ExtendedModelProperty
        {
            get { return _modelProperty; }
        }

        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }
    }
}
