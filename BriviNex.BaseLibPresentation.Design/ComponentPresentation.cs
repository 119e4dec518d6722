/*
 * Supplies toolbox bitmaps for items by their runtime type and caches the result per type in a
 * dictionary. The first request for a type reads its ToolboxItemAttribute, builds a toolbox item
 * from it and keeps that item's bitmap; later requests for the same type return the cached entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox;
using BriviNex.BaseLib.Design;
using BriviNex.BaseLib.Reflection.Extensions;

namespace BriviNex.BaseLib.Presentation.Design
{
    internal class ComponentPresentation : IItemPresentation
    {
        public System.Drawing.Bitmap GetImage(object item)
        {
            var type = item?.GetType();
            if (type == null)
                return null;

            System.Drawing.Bitmap result;
            if (!_bitmaps.TryGetValue(type, out result))
            {
                var attribute = type.SelectSingleCustomAttribute<ToolboxItemAttribute>(false);
                if (attribute != null)
                    result = ToolboxItemUtilities.CreateToolboxItem(attribute, type)?.Bitmap;
                // Null results are cached too, so a type with no attribute or no bitmap is looked
                // up only once.
                _bitmaps.Add(type, result);
            }
            return result;
        }

        [NotNull]
        private readonly Dictionary<Type, System.Drawing.Bitmap> _bitmaps =
            new Dictionary<Type, System.Drawing.Bitmap>();

        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }
    }
}
