using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.ComponentModel.Internal
{
    /// <summary>
    /// The named reference types that stand in XAML for objects of a type, e.g. a connectivity
    /// named reference for a connectivity.
    /// </summary>
    public static class WpfComponentReferenceTypes
    {
        [NotNull] private static readonly List<KeyValuePair<Type, Type>> ReferenceTypes = new List<KeyValuePair<Type, Type>>();

        /// <param name="toStart">Whether the pair goes before those added earlier, which it then
        /// overrides.</param>
        public static void AddReferenceType([NotNull] Type baseType, [NotNull] Type referenceType, bool toStart)
        {
            var pair = new KeyValuePair<Type, Type>(baseType, referenceType);
            if (toStart)
                ReferenceTypes.Insert(0, pair);
            else
                ReferenceTypes.Add(pair);
        }

        /// <returns>The reference type for objects of the type; null when none was added.</returns>
        [CanBeNull]
        public static Type GetReferenceType([NotNull] Type type)
        {
            return ReferenceTypes.Find(pair => pair.Key == type).Value;
        }
    }
}
