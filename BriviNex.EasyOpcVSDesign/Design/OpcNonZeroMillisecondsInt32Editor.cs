using System.ComponentModel;
using JetBrains.Annotations;
using BriviNex.BaseLib.Design;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Forms.Common;

namespace BriviNex.EasyOpc.Design
{
    /// <summary>
    /// Time span editor for selecting a nonzero time in milliseconds.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Instance of this class is instantiated by Visual Studio, which enables editing of the values in the design time.
    /// </para>
    /// <para>
    /// Requires access right = UIPermission(Window = AllWindows).
    /// </para>
    /// </remarks>
    public class OpcNonZeroMillisecondsInt32Editor : OpcMillisecondsInt32Editor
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

            // The base call sets the range, the decimals and the -1 disabled value, including
            // MinValue 0. Raising MinValue to 1 must come after it, or the base would reset it to
            // 0.
            base.InitializeTimeSpanInput(context, timeSpanInput);
            timeSpanInput.MinValue = 1;
        }
    }
}
