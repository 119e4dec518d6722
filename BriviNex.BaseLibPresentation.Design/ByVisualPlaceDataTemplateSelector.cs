/*
 * Chooses the data template for an extensions property editor in the WPF properties window. Inside
 * a collection editor it returns the "not supported" template, otherwise the extensions content
 * template; both come from one EditorResources instance created per selector.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using BriviNex.BaseLib.Presentation.Design.Utilities;
using BriviNex.BaseLib.ComponentModel;
using BriviNex.BaseLib.Design;
using BriviNex.BaseLib.Presentation.ComponentModel;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.Design.Extensions;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.PropertyEditing;

namespace BriviNex.BaseLib.Presentation.Design
{
    internal class ByVisualPlaceDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null container skips the collection-editor check and falls through to the normal
            // template.
            if (container != null && WpfPropertiesWindowUtilities.OwnerIsCollectionEditor(container))
                return _editorResources["IsNotSupportedInCollectionEditorTemplate"] as DataTemplate;

            // The "as" cast yields null if the resource is missing or is not a DataTemplate.
            return _editorResources["ExtensionsEditorContentTemplate"] as DataTemplate;
        }

        [NotNull]
        private readonly EditorResources _editorResources = new EditorResources();

        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }
    }
}
