using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox
{
    /// <summary>
    /// Given to a toolbox item filter type that a collection editor offers as a new item type
    /// ("select from Toolbox"): creating an instance of that type lets the user choose a toolbox
    /// item, among those that the filter admits, and creates its component instead.
    /// </summary>
    internal class SelectItemFromToolboxTypeDescriptionProvider : TypeDescriptionProvider
    {
        public SelectItemFromToolboxTypeDescriptionProvider()
            : base(TypeDescriptor.GetProvider(typeof(object)))
        {
        }

        /// <returns>The component created from the item chosen; null when the user cancels.</returns>
        public override object CreateInstance(IServiceProvider provider, Type objectType, Type[] argTypes, object[] args)
        {
            IEnumerable<ToolboxItem> toolboxItems = IsolatedDomain.Run((ToolboxItemSourceIsolatedFacade facade) =>
                facade.GetToolboxItems(objectType, null));
            using (var dialog = new ToolboxBrowseDialog())
            {
                dialog.Inputs.ToolboxItems = toolboxItems;
                if (dialog.ShowDialog() != DialogResult.OK)
                    return null;
                var host = provider?.GetService(typeof(IDesignerHost)) as IDesignerHost;
                return dialog.InputsOutputs.CurrentToolboxItem?.CreateComponents(host)?.FirstOrDefault();
            }
        }
    }
}
