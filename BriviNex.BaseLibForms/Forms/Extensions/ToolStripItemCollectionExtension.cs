/*
 * Appends a new separator to any generic collection of tool strip items, one per call, so two
 * calls add two separators.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Extensions
{
    public static class ToolStripItemCollectionExtension
    {
        /// <summary>
        /// Adds a separator to the items.
        /// </summary>
        public static void AddSeparator([NotNull] this ICollection<ToolStripItem> items)
        {
            items.Add(new ToolStripSeparator());
        }
    }
}
