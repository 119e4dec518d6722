using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using JetBrains.Annotations;
using BriviNex.EasyOpc.Forms.Browsing;

namespace BriviNex.EasyOpc.DataAccess.Forms.Browsing
{
    /// <summary>
    /// Lets the user choose a property of an OPC DA item among those that its server gives.
    /// </summary>
    public class DAPropertyDialog : ServerElementDialog
    {
        /// <summary>
        /// The item whose properties are listed.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        [TypeConverter(typeof(TextConverter<DANodeDescriptor>))]
        public DANodeDescriptor NodeDescriptor { get; set; }

        /// <summary>
        /// The chosen property; where set before the dialog is shown, it is selected at first.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        public DAPropertyDescriptor PropertyDescriptor { get; set; }

        public override void Reset()
        {
            base.Reset();
            NodeDescriptor = null;
            PropertyDescriptor = null;
        }

        protected override bool RunDialog(IntPtr hwndOwner)
        {
            using (var client = new EasyDAClient())
            using (var form = new ElementListForm("Choose OPC DA Property of " + NodeDescriptor, "ID", "Description", "Type", "Value"))
            {
                if (NodeDescriptor == null)
                    form.ShowError("No item is given whose properties could be listed.");
                else
                    form.List(() => client.BrowseProperties(ServerDescriptor, NodeDescriptor),
                        property => new[] { property.PropertyId.ToString(), property.Description, property.Value?.GetType().Name, Convert.ToString(property.Value, CultureInfo.CurrentCulture) },
                        property => property.PropertyId.InternalValue == PropertyDescriptor?.PropertyId?.InternalValue);
                if (form.ShowDialog() != DialogResult.OK)
                    return false;
                PropertyDescriptor = (DAPropertyDescriptor)((DAPropertyElement)form.SelectedElement).PropertyId;
                return true;
            }
        }
    }
}
