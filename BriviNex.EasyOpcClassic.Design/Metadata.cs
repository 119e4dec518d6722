/*
 * Supplies design-time metadata for the OPC component types through an attribute table that the
 * WPF designer reads via IProvideAttributeTable. A static constructor registers the components'
 * assembly with TestingManager once. Each read of AttributeTable builds a new table: it attaches a
 * WPF date-time converter to the timestamp properties of event and value records, merges the table
 * that MetadataManager builds for the component assembly, then preloads the assemblies needed by
 * the DANodeDescriptor editor. Both steps run only when MetadataManager allows adding attributes.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using Microsoft.Windows.Design.Metadata;
using JetBrains.Annotations;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using BriviNex.BaseLib.Presentation.Design.Testing;
using BriviNex.EasyOpc.AlarmsAndEvents;
using BriviNex.EasyOpc.DataAccess;
using BriviNex.EasyOpc.DataAccess.Connectivity;

namespace BriviNex.EasyOpc.Design
{
    /// <summary>
    /// Attribute table builder.
    /// </summary>
    internal class Metadata : IProvideAttributeTable
    {
        /// <summary>
        /// Runs once, before Metadata is first used, so the assembly is registered at most once per
        /// application domain however often the table is read.
        /// </summary>
        static Metadata()
        {
            if (!MetadataManager.CanAddAttributeToAttributeTable())
                return;

            // Register the component assembly for testing
            TestingManager.RegisterAssembly(typeof(DAConnectivity).Assembly);
        }

        /// <summary>
        /// Returns the AttributeTable.
        /// </summary>
        [CanBeNull]
        // ReSharper disable once UnusedMember.Global
        public AttributeTable AttributeTable
        {
            // Nothing is cached, so every access repeats the whole build and the preload.
            get
            {
                // Create attribute table
                var builder = new AttributeTableBuilder();

                // When this check fails the builder stays empty, and the returned table carries no
                // attributes.
                if (MetadataManager.CanAddAttributeToAttributeTable())
                {
                    // Any exception is swallowed. Converters added before the failure stay in the
                    // builder, the remaining steps are skipped, and the designer still receives a
                    // table.
                    try
                    {
                        // AlarmsAndEvents
                        builder.AddCustomAttributes(typeof(AEEventData),
                            "Time", new TypeConverterAttribute(typeof(WpfDateTimeConverter)));
                        builder.AddCustomAttributes(typeof(AEEventData),
                            "TimeLocal", new TypeConverterAttribute(typeof(WpfDateTimeConverter)));
                        builder.AddCustomAttributes(typeof(AEEventData),
                            "ActiveTime", new TypeConverterAttribute(typeof(WpfDateTimeConverter)));
                        builder.AddCustomAttributes(typeof(AEEventData),
                            "ActiveTimeLocal", new TypeConverterAttribute(typeof(WpfDateTimeConverter)));

                        // DataAccess
                        builder.AddCustomAttributes(typeof(DAVtq),
                            "Timestamp", new TypeConverterAttribute(typeof(WpfDateTimeConverter)));
                        // The UTC and local forms of each timestamp get the same converter, as
                        // AEEventData's time properties do above.
                        builder.AddCustomAttributes(typeof(DAVtq),
                            "TimestampLocal", new TypeConverterAttribute(typeof(WpfDateTimeConverter)));

                        // Obtain the assembly name
                        AssemblyName assemblyName = typeof(DAConnectivity).Assembly.GetName();

                        // Create AttributeTable from metadata
                        AttributeTable table = MetadataManager.CreateAttributeTableFor(
                            new[] { assemblyName });
                        // A null result is skipped, leaving only the converter entries added
                        // above.
                        if (table != null)
                            builder.AddTable(table);
                    }
                    catch
                    {
                    }

                    // This is a separate try block, so a failure while preloading cannot discard
                    // the table already built. TypeDescriptor.GetEditor returns null when no
                    // editor is registered, and the as cast gives null for an editor that does not
                    // implement IDisposable.
                    try
                    {
                        // HACK: This will preload other assemblies required for the DANodeDescriptor editor.
                        MetadataManager.LoadAssembliesForObject(TypeDescriptor.GetEditor(typeof (DANodeDescriptor),
                            typeof (UITypeEditor)) as IDisposable);
                    }
                    catch
                    {
                    }
                }

                // Return the attribute table
                return builder.CreateTable();
            }
        }
    }
}
