using System.Drawing;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Design
{
    /// <summary>
    /// How an editor shows the items of a collection, e.g. with their toolbox images.
    /// </summary>
    public interface IItemPresentation
    {
        /// <returns>The image of the item; null for none.</returns>
        [CanBeNull]
        Bitmap GetImage([CanBeNull] object item);
    }
}
