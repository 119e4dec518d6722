/*
 * Records property adjustments per class type and returns them for a type, optionally walking up
 * its base-class chain. AddProperty appends to a list kept per type, creating that list on first
 * use. GetAdjustments concatenates the stored lists into a new list, starting with the given type
 * and, when inherited, continuing with each base type.
 */
using JetBrains.Annotations;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
#region Type ClassAdjustments

/// <summary>
/// Represents changes to a specific class.
/// </summary>
internal class ClassAdjustments
    {
    public void AddProperty([NotNull] Type classType, [NotNull] PropertyAdjustment propertyAdjustment)
        {
        // A key can be present with a null list, so the lookup result and the list are checked
        // separately.
        var notFound = !_classAdjustments.TryGetValue(classType, out var propertyAdjustments);
        if (propertyAdjustments == null)
            {
            propertyAdjustments = new System.Collections.Generic.List<PropertyAdjustment>();
            // Add would throw on a key that already exists, so a present key holding null is
            // overwritten through the indexer instead.
            if (notFound)
                _classAdjustments.Add(classType, propertyAdjustments);
            else
                _classAdjustments[classType] = propertyAdjustments;
            }
        propertyAdjustments.Add(propertyAdjustment);
        }

    [NotNull]
    public System.Collections.Generic.IEnumerable<PropertyAdjustment> GetAdjustments([NotNull] Type classType, bool inherited)
        {
        var result = new System.Collections.Generic.List<PropertyAdjustment>();
        var t = classType;
        // The do-while always includes the type's own adjustments. Base types are added only when
        // inherited is true, ordered derived first, for example Derived, then Base, then object.
        do
            {
            _classAdjustments.TryGetValue(t, out var propertyAdjustments);
            if (propertyAdjustments != null)
                result.AddRange(propertyAdjustments);
            t.GetInterfaces();
            t = t.BaseType;
            }
        while (inherited && t != null);
        return result;
        }

    [UsedImplicitly]
    [SuppressMessage("JetBrains.Annotations.ReSharper", "UnusedMember.Local", Justification = "Code contracts.")]
    private void ObjectInvariant()
        {
        }

    // Members

    [NotNull, DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
    private readonly System.Collections.Generic.Dictionary<Type, System.Collections.Generic.List<PropertyAdjustment>> _classAdjustments = new
        System.Collections.Generic.Dictionary<Type, System.Collections.Generic.List<PropertyAdjustment>>();
    }

#endregion
}
