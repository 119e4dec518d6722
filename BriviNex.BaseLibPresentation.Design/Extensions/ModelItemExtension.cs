using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;

using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Model;

using JetBrains.Annotations;

using BriviNex.BaseLib.Collections.Generic;
using BriviNex.BaseLib.Collections.Generic.Extensions;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal.Utilities;

namespace BriviNex.BaseLib.Presentation.Design.Extensions
{
    /// <summary>
    /// Extension method for <see cref="ModelItem"/>.
    /// </summary>
    internal static class ModelItemExtension
    {
        /// <summary>
        /// Gets the collection of model items of all the objects that are recursively content to this root model item.
        /// </summary>
        /// <param name="root">Root model item.</param>
        [NotNull]
        public static IEnumerable<ModelItem> GetAllContentedModelItems([NotNull] this ModelItem root)
        {
            return root.GetAllContentedModelItemsWithNames().Keys;
        }

        /// <summary>
        /// Gets a dictionary of model items of all the objects that are recursively content to this root model item.
        /// </summary>
        /// <param name="root">Root model item.</param>
        [NotNull]
        public static Dictionary<ModelItem, string> GetAllContentedModelItemsWithNames([NotNull] this ModelItem root)
        {
            return root.GetAllContentedModelItemsWithNames(null);
        }

        /// <summary>
        /// Gets a dictionary of model items of all the objects that are recursively content to this root model item.
        /// </summary>
        /// <param name="root">Root model item.</param>
        /// <param name="first">Determines if searching is concluded early with the item that first matches predicate.</param>
        [NotNull]
        public static Dictionary<ModelItem, string> GetAllContentedModelItemsWithNames([NotNull] this ModelItem root,
            [CanBeNull] Func<ModelItem, bool> first)
        {
            // Keys are compared by reference so that distinct items that compare equal are all
            // still listed.
            Dictionary<ModelItem, string> result = new Dictionary<ModelItem, string>(ReferenceEqualityComparer<object>.Instance)
                {{root, root.Name ?? "[Root]"}};
            // Breadth-first walk: the dictionary is both the result and the queue, and newly added
            // items are visited by later iterations because Count is re-read.
            for (int baseIx = 0; baseIx < result.Count; baseIx++)
            {
                // ElementAt depends on the dictionary keeping insertion order, which holds only
                // while nothing is removed.
                KeyValuePair<ModelItem, string> baseItem = result.ElementAt(baseIx);
                ModelItemCollection contentItems = baseItem.Key?.Content?.Collection;
                if (contentItems != null)
                {
                    string baseName = NameScopeHelper.GetNameOrPath(baseItem.Value);
                    int itemIx = 0;
                    // A single item still gets an index when the content property is a collection,
                    // so its path stays stable when more items are added.
                    bool isContentCollection = contentItems.Count > 1 || baseItem.Key.Content.IsCollection;
                    foreach (var contentItem in contentItems)
                    {
                        if (contentItem != null)
                        {
                            // Only UIElements are recorded and descended into, but the index
                            // counts every non-null item so it matches the position in the
                            // collection.
                            if (typeof(UIElement).IsAssignableFrom(contentItem.ItemType))
                            {
                                var contentItemName = contentItem.Name ?? "";
                                // An unnamed item gets a path built from its parent, e.g.
                                // "Button(Grid1.Children.[2])" for the third child of Grid1.
                                string contentItemPath = string.IsNullOrEmpty(contentItemName)
                                    ? isContentCollection
                                        ? string.Format(CultureInfo.InvariantCulture, "{0}({1}.{2}.[{3}])",
                                            contentItem.ItemType?.Name ?? "",
                                            baseName, baseItem.Key?.Content.Name, itemIx)
                                        : string.Format(CultureInfo.InvariantCulture, "{0}({1}.{2})",
                                            contentItem.ItemType?.Name ?? "",
                                            baseName, baseItem.Key?.Content.Name)
                                    : contentItemName; // This will be full path.
                                if (first != null && first(contentItem))
                                {
                                    result.Clear();
                                    result.Add(contentItem, contentItemPath);
                                    return result;
                                }
                                // An item reached twice keeps the path from its first visit.
                                result.TryAddNew(contentItem, contentItemPath);
                            }
                            itemIx += 1;
                        }
                    }
                }
            }
            // With a predicate, an empty result means nothing matched, so the partial walk is not
            // returned.
            if (first != null)
                result.Clear();
            return result;
        }

        /// <summary>
        /// Gets path in this model item.
        /// </summary>
        /// <param name="modelItem">Model item.</param>
        [NotNull]
        public static IEnumerable<PropertyIdentifier> GetPath([NotNull] this ModelItem modelItem)
        {
            return modelItem.Source?.GetPath() ?? Enumerable.Empty<PropertyIdentifier>();
        }

        /// <summary>
        /// Find model property in the root model item by given path.
        /// </summary>
        /// <param name="root">Root model item.</param>
        /// <param name="path">Path to the model property in the root model item.</param>
        [CanBeNull]
        public static ModelProperty FindModelProperty([NotNull] this ModelItem root,
            [NotNull] IEnumerable<PropertyIdentifier> path)
        {
            ModelProperty result = null;
            ModelItem current = root;
            // An empty path leaves the result null, so the root itself is never returned as a
            // property.
            foreach (var identifier in path)
            {
                result = current?.Properties?.Find(identifier);
                if (result == null)
                    return null;
                // Each step descends into the value of the property just found, so every
                // identifier except the last must lead to an object.
                current = result.GetModelItem();
            }
            return result;
        }

        /// <summary>
        /// Find model item in the root model item by given path.
        /// </summary>
        /// <param name="root">Root model item.</param>
        /// <param name="path">Path to the model item in the root model item.</param>
        [CanBeNull]
        public static ModelItem FindModelItem([NotNull] this ModelItem root, [NotNull] IEnumerable<PropertyIdentifier> path)
        {
            ModelProperty modelProperty = FindModelProperty(root, path);
            if (modelProperty == null)
                return null;
            return modelProperty.GetModelItem();
        }
    }
}
