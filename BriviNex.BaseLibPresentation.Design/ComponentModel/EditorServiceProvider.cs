/*
 * Hands out an IWindowsFormsEditorService, which may be null, for that one service type and
 * returns null for any other type.
 */
using System;
using System.Windows.Forms.Design;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{

internal class EditorServiceProvider : IServiceProvider
{
[CanBeNull]
private readonly IWindowsFormsEditorService _windowsFormsEditorService;

public EditorServiceProvider([CanBeNull] IWindowsFormsEditorService windowsFormsEditorService)
{
    _windowsFormsEditorService = windowsFormsEditorService;
}

[CanBeNull]
public object GetService([NotNull] Type serviceType)
{
    // Returns the service given to the constructor as is, even when it is null.
    if (serviceType == typeof(IWindowsFormsEditorService))
        return _windowsFormsEditorService;
    return null;
}

}
}
