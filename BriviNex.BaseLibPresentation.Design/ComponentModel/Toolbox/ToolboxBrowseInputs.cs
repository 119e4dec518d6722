using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Linq;
using JetBrains.Annotations;

using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Testing;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox
{
    /// <summary>Contains inputs to toolbox browsing.</summary>
    [Serializable]
    [CLSCompliant(true)]
    // ReSharper disable once RedundantNameQualifier
    [Description("Contains inputs to toolbox browsing.")]
    internal class ToolboxBrowseInputs
    {
        /// <summary>Specifies toolbox item types.</summary>
        [NotNull]
        [InvalidValue(null, typeof(ArgumentNullException))]
        // ReSharper disable once RedundantNameQualifier
        [Description("Specifies toolbox item types.")]
        public IEnumerable<ToolboxItem> ToolboxItems
        {
            // The getter never returns null: the field starts as an empty sequence and the setter
            // passes the value through a non-null check, matching the declared
            // ArgumentNullException for null.
            get { return _toolboxItems; }
            set { _toolboxItems = Check.PassThroughNonNull(value, nameof(value)); }
        }

        /// <summary>Gets default value of the complete object.</summary>
        [NotNull]
        public static ToolboxBrowseInputs Default
        {
            // Each call builds a new instance with an empty item sequence, so changing one default
            // never affects another caller.
            get { return new ToolboxBrowseInputs(); }
        }

        /// <summary>Compares two objects.</summary>
        /// <param name="left">Left-side argument of the comparison.</param>
        /// <param name="right">Right-side argument of the comparison.</param>
        /// <returns>Result of the comparison (<c>true</c> = equal).</returns>
        public static bool operator ==([CanBeNull] ToolboxBrowseInputs left, [CanBeNull] ToolboxBrowseInputs right)
        {
            // The static object.Equals handles null on either side and then calls the virtual
            // Equals below. It does not call this operator again.
            return Equals(left, right);
        }

        /// <summary>Compares two objects.</summary>
        /// <param name="left">Left-side argument of the comparison.</param>
        /// <param name="right">Right-side argument of the comparison.</param>
        /// <returns>Result of the comparison (<c>true</c> = not equal).</returns>
        [SuppressMessage("ReSharper", "ParameterHidesMember")]
        public static bool operator !=([CanBeNull] ToolboxBrowseInputs left, [CanBeNull] ToolboxBrowseInputs right)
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
            // Requires the exact same runtime type, so a base and a derived instance never compare
            // equal, and the comparison stays symmetric.
            if (obj.GetType() != GetType())
                return false;
            return Equals((ToolboxBrowseInputs)obj);
        }

        /// <summary>Returns hash code for this instance.</summary>
        /// <returns>Hash code.</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // Hashes the sequence object itself, matching Equals, which compares sequences
                // with object.Equals rather than item by item. The hash changes when ToolboxItems
                // is reassigned.
                return ToolboxItems.GetHashCode();
            }
        }

        /// <summary>
        /// Found by name through the component-model Reset/ShouldSerialize convention. It restores
        /// the initial empty sequence.
        /// </summary>
        private void ResetToolboxItems()
        {
            ToolboxItems = Enumerable.Empty<ToolboxItem>();
        }

        /// <summary>
        /// Only a non-empty sequence is serialized. Count() enumerates the whole sequence on every
        /// call.
        /// </summary>
        private bool ShouldSerializeToolboxItems()
        {
#pragma warning disable CC0034 // Bad boolean method answer, contains an incorrectly used pattern: '==',.
#pragma warning disable HeuristicUnreachableCode // In fact, this is reachable.
            // ReSharper disable once ReplaceWithSingleCallToCount // Maybe it would change the semantic.
            // ReSharper disable once SimplifyConditionalTernaryExpression // Maybe it would change the semantic.
            return ToolboxItems.Count() != 0;
#pragma warning restore HeuristicUnreachableCode // In fact, this is reachable.
#pragma warning restore CC0034 // Bad boolean method answer, contains an incorrectly used pattern: '==',.
        }

        /// <summary>
        /// The public Equals has already ruled out null and a different type before calling this.
        /// </summary>
        private bool Equals([NotNull] ToolboxBrowseInputs other)
        {
            return
                Equals(ToolboxItems, other.ToolboxItems);
        }

        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        [SuppressMessage("Microsoft.Performance", "CA1801:ReviewUnusedParameters")]
        // ReSharper disable once UnusedParameter.Local
        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }

        [NotNull]
        private IEnumerable<ToolboxItem> _toolboxItems = Enumerable.Empty<ToolboxItem>();
    }
}
