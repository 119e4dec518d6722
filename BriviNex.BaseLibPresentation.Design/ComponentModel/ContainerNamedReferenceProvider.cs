using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{

/// <summary>
/// An <see cref="INamedReferenceProvider"/> implementation using a container.
/// </summary>
/// <remarks>
/// Note that this class also incorporates a list of <i>named</i> components added by <see cref="AddNamedReferences"/>.
/// This is because the <see cref="IContainer"/>'s Components collection by default (i.e. in <see cref="System.ComponentModel.Container"/>
/// class) does not contain unnamed components.
/// </remarks>
internal class ContainerNamedReferenceProvider : INamedReferenceProvider
{

[NotNull]
private readonly List<IComponent> _namedComponents = new List<IComponent>();

[CanBeNull]
private IContainer _container;

/// <summary>
/// Adds named references which will be added to collection of this provider.
/// Duplicates will be removed even when the name or reference is different.
/// </summary>
/// <param name="namedComponents">The named references.</param>
public void AddNamedReferences([NotNull] IEnumerable<IComponent> namedComponents)
{
    var namedComponentsArray = namedComponents.ToArray();
    // Removing first means a component that is re-added replaces the old entry that had the same
    // site name.
    RemoveReferences(namedComponentsArray);
    _namedComponents.AddRange(namedComponentsArray);
}

/// <summary>
/// Takes named references and removes it from collection of this provider, if any of it's in.
/// </summary>
/// <param name="namedComponents">The named references.</param>
public void RemoveReferences([NotNull] IEnumerable<IComponent> namedComponents)
{
    // Matching is by site name. Components with no site name are ignored, and only the first entry
    // with that name is removed.
    var namedComponentsArray = namedComponents.ToArray();
    if (_namedComponents.Count > 0)
    {
        foreach (var pComponent in namedComponentsArray)
        {
            // Check
            if (_namedComponents.Count == 0)
                break;

            if (pComponent != null)
            {
                // If site has name
                if (pComponent.Site?.Name is string value)
                {
                    // Remove
                    var index = FindIndex(value);
                    if (index >= 0)
                        _namedComponents.RemoveAt(index);
                }
            }
        }
    }
}

public void AddContainer([CanBeNull] IContainer container)
{
    _container = container;
    // Container components are reported live by NamedReferences, so any copies kept here would
    // show up twice.
    if (_container?.Components is ICollection collection)
        RemoveReferences(collection.Cast<IComponent>());
}

// implement INamedReferenceProvider interface
public ICollection NamedReferences
{
    // Returns a new list on every call, so callers can't change the internal state. Container
    // components come after the stored ones, wrapped in a NamedReference unless they already are
    // one.
    get
    {
        // Obtain a copy
        var result = new List<IComponent>(_namedComponents);

        // Add components from the container
        if (_container?.Components != null)
        {
            foreach (var pComponent in _container.Components)
            {
                var name = (pComponent as IComponent)?.Site?.Name;
                // Unnamed container components are left out, because they can't be referenced by
                // name.
                if (name != null)
                    result.Add(pComponent as NamedReference ?? new NamedReference(name, pComponent));
            }
        }

        // That's it.
        return result;
    }
}

/// <summary>
/// Returns the first index whose site name matches, or -1.
/// </summary>
private int FindIndex([NotNull] string name)
{
    for (var index = 0; index < _namedComponents.Count; index++)
    {
        if (String.Equals(name, _namedComponents[index]?.Site?.Name))
            return index;
    }
    return -1;
}

[UsedImplicitly]
private void ObjectInvariant()
{
    System.Diagnostics.Debug.Assert(_namedComponents != null);
}

}

}
