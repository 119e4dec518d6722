/*
 * Bundles the editor, the optional instance creation editor, the descriptor context, the service
 * provider and the value for an EditValue call into one immutable object. The constructor assigns
 * each argument to a readonly field, and the read-only properties return them unchanged.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{

#region Type UITypeEditValueParameters

/// <summary>
/// Encapsulates the parameters for <i>EditValue</i> method of a <c>UITypeEditor</c>.
/// </summary>
internal class UITypeEditValueParameters
    {
    /// <summary>
    /// Arguments are stored as given without checks. Only the editor is annotated as required, and
    /// every other argument may be null.
    /// </summary>
    public UITypeEditValueParameters([NotNull] UITypeEditor uiTypeEditor, [CanBeNull] InstanceCreationEditor instanceCreationEditor,
        [CanBeNull] ITypeDescriptorContext context, [CanBeNull] IServiceProvider provider, [CanBeNull] object value)
        {
        _uiTypeEditor = uiTypeEditor;
        _instanceCreationEditor = instanceCreationEditor;
        _context = context;
        _provider = provider;
        _value = value;
        }

    /// <summary>
    /// This property and the ones below only return their readonly fields, so the object cannot
    /// change after construction.
    /// </summary>
    [NotNull, PublicAPI]
    public UITypeEditor UITypeEditor
        {
        [Pure]
        get { return _uiTypeEditor; }
        }

    [CanBeNull, PublicAPI]
    public InstanceCreationEditor InstanceCreationEditor
        {
        [Pure]
        get { return _instanceCreationEditor; }
        }

    [CanBeNull, PublicAPI]
    public ITypeDescriptorContext Context
        {
        [Pure]
        get { return _context; }
        }

    [CanBeNull, PublicAPI]
    public IServiceProvider Provider
        {
        [Pure]
        get { return _provider; }
        }

    /// <summary>
    /// Returns the value passed to the constructor, not any edited result.
    /// </summary>
    [CanBeNull, PublicAPI]
    public object Value
        {
        [Pure]
        get { return _value; }
        }

    [UsedImplicitly]
    [SuppressMessage("JetBrains.Annotations.ReSharper", "UnusedMember.Local", Justification = "Code contracts.")]
    private void ObjectInvariant()
        {
        }

    // Members

    private readonly UITypeEditor _uiTypeEditor;
    private readonly InstanceCreationEditor _instanceCreationEditor;
    private readonly ITypeDescriptorContext _context;
    private readonly IServiceProvider _provider;
    private readonly object _value;
    }

#endregion

}
