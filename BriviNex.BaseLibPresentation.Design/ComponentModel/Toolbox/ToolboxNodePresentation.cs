using System.Drawing;
using BriviNex.BaseLib.Composition;
using BriviNex.BaseLib.Drawing.Extensions;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox
{
    /// <summary>
    /// Shows the categories and the toolbox items in the toolbox browse dialog: their names,
    /// icons (an item's bitmap) and an item's description.
    /// </summary>
    internal class ToolboxNodePresentation : INodePresentation
    {
        public string GetText(object node)
        {
            return node is ToolboxCategoryNode || node is ToolboxItemNode ? node.ToString() : null;
        }

        public Icon GetIcon(object node)
        {
            if (node is ToolboxCategoryNode)
                return Resource1.categorized.ToTransparentIcon();
            return (node as ToolboxItemNode)?.ToolboxItem.Bitmap?.ToTransparentIcon();
        }

        public object GetContent(object node)
        {
            return node is ToolboxItemNode itemNode ? new ToolboxItemNodeContent(itemNode) : null;
        }
    }
}
