/*
 * Builds the design-time attribute table for this assembly. It merges the tables from the
 * ComponentModel and LiveBinding metadata classes with one generated for the assemblies that hold
 * IConnectivity and ComponentBag.
 */
using JetBrains.Annotations;
using Microsoft.Windows.Design.Metadata;
using BriviNex.BaseLib.Connectivity;
using BriviNex.BaseLib.Presentation.ComponentModel;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;

namespace BriviNex.BaseLib.Presentation.Design
{
    internal class Metadata : IProvideAttributeTable
    {
        [CanBeNull]
        public AttributeTable AttributeTable
        {
            get
            {
                var builder = new AttributeTableBuilder();
                // When MetadataManager reports that attributes may not be added, the builder stays
                // empty and an empty table is returned, not null.
                if (MetadataManager.CanAddAttributeToAttributeTable())
                {
                    {
                        var attributeTable = new ComponentModel.Metadata().AttributeTable;
                        if (attributeTable != null)
                            builder.AddTable(attributeTable);
                    }
                    {
                        var attributeTable = new LiveBinding.Metadata().AttributeTable;
                        if (attributeTable != null)
                            builder.AddTable(attributeTable);
                    }
                    {
                        var connectivityAssemblyName = typeof(IConnectivity).Assembly.GetName();
                        var commonAssemblyName = typeof(ComponentBag).Assembly.GetName();
                        builder.AddTable(MetadataManager.CreateAttributeTableFor(
                            new[] { connectivityAssemblyName, commonAssemblyName }));
                    }
                }
                // A new builder is made on every read of the property, so each call constructs
                // fresh metadata tables.
                return builder.CreateTable();
            }
        }
    }
}
