// Stand-in for the property editing part of the Visual Studio WPF designer API
// (Microsoft.Windows.Design.PropertyEditing, which no registry serves): the entries and values of
// the designer's property window and the editors that extensions give to properties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Model;

namespace Microsoft.Windows.Design.PropertyEditing
{
    /// <summary>
    /// A row of the property window.
    /// </summary>
    public abstract class PropertyEntry
    {
        protected PropertyEntry()
        {
        }

        protected PropertyEntry(PropertyValue parentValue)
        {
            ParentValue = parentValue;
        }

        /// <summary>
        /// The value whose sub-property this entry is; null for a property of a model item.
        /// </summary>
        public PropertyValue ParentValue { get; }

        public abstract string CategoryName { get; }

        public abstract EditingContext Context { get; }

        public abstract string Description { get; }

        public abstract PropertyIdentifier Identifier { get; }

        public abstract bool IsAdvanced { get; }

        public abstract bool IsReadOnly { get; }

        public abstract IEnumerable<ModelProperty> ModelProperties { get; }

        public abstract string PropertyName { get; }

        public abstract Type PropertyType { get; }

        public abstract PropertyValueEditor PropertyValueEditor { get; }

        public abstract ICollection StandardValues { get; }

        public virtual string DisplayName => PropertyName;

        protected abstract PropertyValue CreatePropertyValueInstance();
    }

    /// <summary>
    /// The value of a row of the property window.
    /// </summary>
    public abstract class PropertyValue
    {
        protected PropertyValue(PropertyEntry parentProperty)
        {
            ParentProperty = parentProperty;
        }

        public PropertyEntry ParentProperty { get; }

        public object Value
        {
            get => GetValueCore();
            set => SetValueCore(value);
        }

        /// <summary>
        /// The value as the property window shows it.
        /// </summary>
        public string StringValue
        {
            get => ConvertValueToString(Value);
            set => Value = ConvertStringToValue(value);
        }

        public abstract bool CanConvertFromString { get; }

        public abstract PropertyValueCollection Collection { get; }

        public abstract bool HasSubProperties { get; }

        public abstract bool IsCollection { get; }

        public abstract bool IsCollectionReadOnly { get; }

        public abstract bool IsDefaultValue { get; }

        public abstract bool IsMixedValue { get; }

        public abstract PropertyValueSource Source { get; }

        public abstract PropertyEntryCollection SubProperties { get; }

        public abstract bool SupportsSubProperties { get; }

        public abstract void ClearValue();

        protected abstract object ConvertStringToValue(string value);

        protected abstract string ConvertValueToString(object value);

        protected abstract object GetValueCore();

        protected abstract void SetValueCore(object value);

        protected abstract void ValidateValue(object valueToValidate);
    }

    /// <summary>
    /// The items of a collection value.
    /// </summary>
    public abstract class PropertyValueCollection
    {
    }

    /// <summary>
    /// The sub-properties of a value.
    /// </summary>
    public abstract class PropertyEntryCollection
    {
    }

    /// <summary>
    /// Where a value comes from.
    /// </summary>
    public abstract class PropertyValueSource
    {
    }

    /// <summary>
    /// Where the value of a dependency property comes from.
    /// </summary>
    public class DependencyPropertyValueSource : PropertyValueSource
    {
        private DependencyPropertyValueSource()
        {
        }

        public static DependencyPropertyValueSource DefaultValue { get; } = new DependencyPropertyValueSource();

        public static DependencyPropertyValueSource LiveValue { get; } = new DependencyPropertyValueSource();
    }

    /// <summary>
    /// An editor of a value in its row of the property window.
    /// </summary>
    public class PropertyValueEditor
    {
        // Kept as an object: Mono, which has no WPF, cannot load a class with a field of a WPF type.
        private object _inlineEditorTemplate;

        public DataTemplate InlineEditorTemplate
        {
            get => (DataTemplate)_inlineEditorTemplate;
            set => _inlineEditorTemplate = value;
        }

        /// <returns>The attribute that gives a property or type the editor.</returns>
        public static EditorAttribute CreateEditorAttribute(Type editorType)
        {
            return new EditorAttribute(editorType, typeof(PropertyValueEditor));
        }
    }

    /// <summary>
    /// An editor that has a button in the row of the property window, which opens a dialog.
    /// </summary>
    public class DialogPropertyValueEditor : PropertyValueEditor
    {
        public DataTemplate DialogEditorTemplate { get; set; }

        /// <summary>
        /// Opens the dialog; called when the row's button is clicked.
        /// </summary>
        public virtual void ShowDialog(PropertyValue propertyValue, IInputElement commandSource)
        {
        }
    }

    /// <summary>
    /// The commands that the editors' templates give the property window.
    /// </summary>
    public static class PropertyValueEditorCommands
    {
        /// <summary>
        /// Opens the dialog of the row's DialogPropertyValueEditor.
        /// </summary>
        public static RoutedCommand ShowDialogEditor { get; } = new RoutedCommand("ShowDialogEditor", typeof(PropertyValueEditorCommands));
    }

    /// <summary>
    /// The types whose instances a collection editor offers to add.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class NewItemTypesAttribute : Attribute
    {
        public NewItemTypesAttribute(params Type[] types)
        {
            Types = types;
        }

        public IEnumerable<Type> Types { get; }
    }

    /// <summary>
    /// The control of a row of the property window.
    /// </summary>
    public class PropertyContainer : Control
    {
    }
}
