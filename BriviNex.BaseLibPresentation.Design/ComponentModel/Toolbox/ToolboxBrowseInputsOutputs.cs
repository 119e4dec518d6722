using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;

using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox
{
    /// <summary>Contains inputs/outputs to/from toolbox browsing.</summary>
    [Serializable]
    [CLSCompliant(true)]
    // ReSharper disable once RedundantNameQualifier
    [Description("Contains inputs/outputs to/from toolbox browsing.")]
    internal class ToolboxBrowseInputsOutputs
    {
        /// <summary>Gets and sets current toolbox item type.</summary>
        [CanBeNull]
        // ReSharper disable once RedundantNameQualifier
        [Description("Gets and sets current toolbox item type.")]
        public ToolboxItem CurrentToolboxItem { get; set; }

        /// <summary>Gets default value of the complete object.</summary>
        [NotNull]
        public static ToolboxBrowseInputsOutputs Default
        {
            // A new instance each call, with no current item.
            get { return new ToolboxBrowseInputsOutputs(); }
        }

        /// <summary>Compares two objects.</summary>
        /// <param name="left">Left-side argument of the comparison.</param>
        /// <param name="right">Right-side argument of the comparison.</param>
        /// <returns>Result of the comparison (<c>true</c> = equal).</returns>
        public static bool operator ==([CanBeNull] ToolboxBrowseInputsOutputs left, [CanBeNull] ToolboxBrowseInputsOutputs right)
        {
            return Equals(left, right);
        }

        /// <summary>Compares two objects.</summary>
        /// <param name="left">Left-side argument of the comparison.</param>
        /// <param name="right">Right-side argument of the comparison.</param>
        /// <returns>Result of the comparison (<c>true</c> = not equal).</returns>
        [SuppressMessage("ReSharper", "ParameterHidesMember")]
        public static bool operator !=([CanBeNull] ToolboxBrowseInputsOutputs left, [CanBeNull] ToolboxBrowseInputsOutputs right)
        {
            return !Equals(left, right);
        }

        /// <summary>Determines whether the specified System.Object is equal to the current System.Object.</summary>
        /// <param name="obj">The System.Object to compare with the current System.Object.</param>
        /// <returns>Result of the equality.</returns>
        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Requires the exact runtime type, so derived instances never equal base ones.
            if (obj.GetType() != GetType())
                return false;
            return Equals((ToolboxBrowseInputsOutputs)obj);
        }

        /// <summary>Returns hash code for this instance.</summary>
        /// <returns>Hash code.</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // A missing item hashes to 0, which is consistent with two null items comparing
                // equal.
                return CurrentToolboxItem?.GetHashCode() ?? 0;
            }
        }

        /// <summary>
        /// Found by name through the component-model Reset/ShouldSerialize convention. Null is the
        /// default state.
        /// </summary>
        private void ResetCurrentToolboxItem()
        {
            CurrentToolboxItem = null;
        }

        private bool ShouldSerializeCurrentToolboxItem()
        {
            // Serialized only when an item has been chosen.
            return !(CurrentToolboxItem is null);
        }

        private bool Equals([NotNull] ToolboxBrowseInputsOutputs other)
        {
            // object.Equals treats two nulls as equal and otherwise defers to the item's own
            // Equals.
            return
                Equals(CurrentToolboxItem, other.CurrentToolboxItem);
        }
    }
}
