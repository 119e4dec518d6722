using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib.Design;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Forms.Common;
using BriviNex.BaseLib.Testing;

namespace BriviNex.EasyOpc.UA.Design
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
    public class UAMillisecondsDoubleEditor : MillisecondsDoubleEditor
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

            // The top of the range is one below Int32.MaxValue, which is reserved as the disabled
            // value.
            timeSpanInput.MinValue = 0.0;
            timeSpanInput.MaxValue = 2147483646.0;
            // Three decimals in the last unit allow fractional milliseconds in the double
            // property.
            timeSpanInput.LastUnitDecimalPlaces = 3;
            timeSpanInput.AllowDisabling = true;
            // Disabling stores 2147483647 (Int32.MaxValue), one above MaxValue, so it cannot be
            // confused with an entered time.
            timeSpanInput.DisabledValue = int.MaxValue;
        }
    }
}
