using JetBrains.Annotations;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.PropertyEditing;
using BriviNex.BaseLib.Presentation.ComponentModel;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    /// <summary>
    /// The editors of the component model of XAML: the component bag's components are edited in
    /// a dialog, an element's extensions as the properties that the extenders give it.
    /// </summary>
    internal class Metadata : IProvideAttributeTable
    {
        [NotNull]
        public AttributeTable AttributeTable
        {
            get
            {
                var builder = new AttributeTableBuilder();
                if (MetadataManager.CanAddAttributeToAttributeTable())
                {
                    builder.AddCustomAttributes(typeof(ComponentBag), nameof(ComponentBag.Components),
                        PropertyValueEditor.CreateEditorAttribute(typeof(ComponentBagEditor)));
                    builder.AddCustomAttributes(typeof(Live), "Extensions",
                        PropertyValueEditor.CreateEditorAttribute(typeof(ExtensionsEditor)));
                }
                return builder.CreateTable();
            }
        }
    }
}
