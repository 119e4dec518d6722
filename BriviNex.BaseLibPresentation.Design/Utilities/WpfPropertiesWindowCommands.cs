using System;

namespace BriviNex.BaseLib.Presentation.Design.Utilities
{
    /// <summary>
    /// Changes to a row of the WPF property window (WpfPropertiesWindowUtilities.DoCommands).
    /// </summary>
    [Flags]
    internal enum WpfPropertiesWindowCommands
    {
        None = 0,
        /// <summary>Hides the marker (the square that opens the property's menu).</summary>
        HideMarker = 1,
        /// <summary>Hides the tooltip of the property's name.</summary>
        HideTooltipOnNameArea = 2,
        /// <summary>Hides the whole row while its value is null.</summary>
        HidePropertyContainerIfNullValue = 4,
        /// <summary>Shows the row again.</summary>
        UnHidePropertyContainer = 8,

        /// <summary>Shows the row (NullValueToHidePropertyContainerCommandConverter).</summary>
        SetVisible = UnHidePropertyContainer,
        /// <summary>Hides the row (NullValueToHidePropertyContainerCommandConverter).</summary>
        SetHidden = HidePropertyContainerIfNullValue,
    }
}
