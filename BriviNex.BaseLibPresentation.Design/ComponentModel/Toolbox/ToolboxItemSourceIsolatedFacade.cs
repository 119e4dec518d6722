using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox
{
    /// <summary>
    /// Isolated facade for a factory of toolbox items.
    /// </summary>
    internal class ToolboxItemSourceIsolatedFacade : IsolatedFacadeWithResolver
    {
        /// <summary>
        /// Gets a collection of <see cref="ToolboxItem" /> objects for the specified toolbox item filter type.
        /// </summary>
        /// <param name="toolboxItemFilterType">The toolbox item filter type.</param>
        /// <param name="frameworkVersion">The framework version (for <c>null</c> or 0.0, default toolbox location is used).</param>
        /// <remarks>
        /// The specified <paramref name="frameworkVersion"/> must be a value in "#.#.#####" format,
        /// such as "4.0.30319" or "4.5.50709".
        /// </remarks>
        [NotNull]
        public IEnumerable<ToolboxItem> GetToolboxItems([CanBeNull] Type toolboxItemFilterType, [CanBeNull] Version frameworkVersion)
        {
            IToolboxItemFilter toolboxItemFilter = null;
            // A filter type that is not an IToolboxItemFilter, has no public parameterless
            // constructor, or yields null falls back to the component filter.
            if ((toolboxItemFilterType != null) && (typeof(IToolboxItemFilter).IsAssignableFrom(toolboxItemFilterType)))
            {
                toolboxItemFilter = toolboxItemFilterType.GetConstructor(new Type[0])?.Invoke(new object[0]) as IToolboxItemFilter;
            }
            if (toolboxItemFilter == null)
                toolboxItemFilter = new ComponentToolboxItemFilter();

            // Items are wrapped as cross-domain items and materialised to a list, so enumeration
            // finishes inside this domain.
            return new ToolboxItemSource(toolboxItemFilter, frameworkVersion)
                .Where(toolboxItem => (toolboxItem != null))
                .Select(toolboxItem => new CrossDomainToolboxItem(toolboxItem)).Cast<ToolboxItem>().ToList();
        }
    }
}
