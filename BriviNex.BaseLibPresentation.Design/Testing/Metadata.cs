/*
 * Registers testing assemblies and a PointBinding save adjustment with TestingManager, and
 * supplies the designer with an attribute table that adds the testing context menu to Window and
 * Grid. The registration runs once, and always before any table is read.
 */
using JetBrains.Annotations;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Metadata;
using BriviNex.BaseLib.Connectivity;
using BriviNex.BaseLib.LiveBinding;
using BriviNex.BaseLib.Presentation.ComponentModel;
using Window = System.Windows.Window;
using Grid = System.Windows.Controls.Grid;

namespace BriviNex.BaseLib.Presentation.Design.Testing
{
    /// <summary>
    /// Replaces a resource in DesignTimeMetadata namespace, registering the required assemblies for test/regression testing.
    /// </summary>
    #region // ReSharper
    // ReSharper disable BadBracesSpaces
    #endregion
    internal class Metadata : IProvideAttributeTable
    {
        /// <summary>
        /// Runs once, before the first instance is created, so registration is done before the
        /// designer reads AttributeTable.
        /// </summary>
        static Metadata()
        {
            // Register assemblies for Test/Regression Testing
            var assemblies = new[]
            {
                typeof(IConnectivity).Assembly,
                typeof(ComponentBag).Assembly,
            };
            foreach (var assembly in assemblies)
            {
                TestingManager.RegisterAssembly(assembly);
            }

            // This instance holds no binding group; its BeforeSave hands back a fresh instance for
            // each PointBinding it detaches.
            TestingManager.AddTestingAdjustment(typeof(PointBinding), new PointBindingTestingAdjustment());
        }

        /// <summary>
        /// Required by IProvideAttributeTable interface.
        /// </summary>
        [CanBeNull]
        public AttributeTable AttributeTable
        {
            // Each read builds a new builder and table rather than caching one.
            get
            {
                // Register the custom attributes required for Test/Regression Testing
                #region // ReSharper
                #pragma warning disable 618 // Disable warnings about obsolete methods (AttributeTableBuilder is deprecated)
                #endregion
                var builder = new AttributeTableBuilder();
                // Window and Grid get the same feature provider, so the menu appears on either
                // root element.
                builder.AddCustomAttributes(typeof(Window), new FeatureAttribute(typeof(TestingContextMenuProvider)));
                builder.AddCustomAttributes(typeof(Grid), new FeatureAttribute(typeof(TestingContextMenuProvider)));
                #pragma warning restore 618
                return builder.CreateTable();
            }
        }
    }
}
