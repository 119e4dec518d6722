using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib.Design;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Forms.Common;

namespace BriviNex.EasyOpc.Design
{
    /// <summary>
    /// Time span editor for selecting a time in milliseconds.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Instance of this class is instantiated by Visual Studio, which enables editing of the values in the design time.
    /// </para>
    /// <para>
    /// Requires access right = UIPermission(Window = AllWindows).
    /// </para>
    /// </remarks>
    public class OpcMillisecondsInt32Editor : MillisecondsInt32Editor
    {
        /// <summary>
        /// Initializes the specified <see cref="TimeSpanInput" /> control from the specified context.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext" /> that can be used to gain additional context information.
        /// </param>
        /// <param name="timeSpanInput">
        /// Time span input.
        /// </param>
        protected override void InitializeTimeSpanInput([NotNull] ITypeDescriptorContext context, [NotNull] TimeSpanInput timeSpanInput)
        {
            // Argument checking
            Always.RequiresNotNull(context, "context");
            Always.RequiresNotNull(timeSpanInput, "timeSpanInput");

            // Allows 0 up to Int32.MaxValue milliseconds, the full non-negative Int32 range.
            timeSpanInput.MinValue = 0;
            timeSpanInput.MaxValue = int.MaxValue;
            // No decimals, because the edited property holds whole milliseconds.
            timeSpanInput.LastUnitDecimalPlaces = 0;
            timeSpanInput.AllowDisabling = true;
            // Disabling stores -1, below MinValue, so it cannot be confused with an entered time.
            timeSpanInput.DisabledValue = -1.0;
        }
    }
}
