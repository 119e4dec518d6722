using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;

using JetBrains.Annotations;
using BriviNex.BaseLib.Testing;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox
{
    /// <summary>
    /// Represents toolbox item.
    /// </summary>
    /// <include file='XmlDoc.xml' path='BriviNex_BaseLib_Design/NetFramework/Document/Types/ComponentModel/Toolbox/ToolboxItemNode/Remarks/Item[@name="cast"]/*'/>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    internal class ToolboxItemNode
    {
        #region Private fields

        [NotNull]
        private readonly ToolboxItem toolboxItem;

        [NotNull]
        private readonly string category;

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// Constructs an instance.
        /// </summary>
        /// <param name="toolboxItem">The type of toolbox item.</param>
        public ToolboxItemNode([NotNull] ToolboxItem toolboxItem)
        {
            // The item must be non-null, because the next lines dereference it. This assert only
            // runs in Debug builds.
            Debug.Assert(!(toolboxItem == null));

            this.toolboxItem = toolboxItem;
            // The category is read once here and cached. A null category becomes an empty string,
            // so Category is never null. ToolboxCategoryNode shows that empty string as its
            // uncategorized label.
            this.category = toolboxItem.GetCategory() ?? "";
        }

        #endregion

        /// <summary>
        /// The type of toolbox item.
        /// </summary>
        [DefaultValue("")]
        [Description("The type of toolbox item.")]
        [InvalidValue(null, typeof(ArgumentNullException))]
        [NotNull]
        public ToolboxItem ToolboxItem
        {
            [Pure]
            get { return this.toolboxItem; }
        }

        /// <summary>
        /// The category of toolbox item.
        /// </summary>
        [DefaultValue("")]
        [Description("The category of toolbox item.")]
        [InvalidValue(null, typeof(ArgumentNullException))]
        [NotNull]
        public string Category
        {
            [Pure]
            get { return this.category; }
        }

        #region Object overrides

        /// <summary>
        /// Returns a value indicating whether this instance is equal to a specified <see cref="Object"/> instance.
        /// </summary>
        /// <param name="obj">An <see cref="Object"/> to compare with this instance.</param>
        /// <returns><c>true</c> if <i>obj</i> is equal to this instance, <c>false</c> otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The exact runtime type must match. A derived node never equals a base node, which
            // keeps Equals symmetric.
            if (obj.GetType() != this.GetType())
                return false;
            return Equals((ToolboxItemNode)obj);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes the wrapped item, the same object Equals compares, so equal nodes hash alike.
            // The category is not part of the hash either.
            return this.ToolboxItem.GetHashCode();
        }

        /// <summary>
        /// Returns a friendly text description of this instance. 
        /// </summary>
        /// <returns>The text.</returns>
        public override string ToString()
        {
            // If the item has no DisplayName, the item's own ToString supplies the text instead.
            return this.ToolboxItem.DisplayName ?? this.ToolboxItem.ToString();
        }

        #endregion

        #region Equals

        /// <summary>
        /// Returns a value indicating whether this instance is equal to a specified <see cref="ToolboxItemNode"/> instance.
        /// </summary>
        /// <param name="other">A <see cref="ToolboxItemNode"/> to compare with this instance.</param>
        /// <returns><c>true</c> if <i>other</i> is equal to this instance, <c>false</c> otherwise.</returns>
        protected bool Equals([NotNull] ToolboxItemNode other)
        {
            // Equals(object) filters out null before it calls this method, so other is non-null
            // here.
            Debug.Assert(!(other == null));

            if (ReferenceEquals(this, other))
                return true;
            // Equality goes to the wrapped item's own Equals. Two nodes holding different item
            // objects still match when ToolboxItem considers those items equal. Category plays no
            // part, so nodes with equal items but different categories compare equal.
            return Object.Equals(other.ToolboxItem, this.ToolboxItem);
        }

        #endregion

        #region Operator overloads

        /// <summary>
        /// Compares two instances for equality.
        /// </summary>
        /// <param name="left">An <see cref="Object"/> to compare with <i>right</i>.</param>
        /// <param name="right">An <see cref="Object"/> to compare with <i>left</i>.</param>
        /// <returns>
        /// <c>true</c> if <i>left</i> compares equal to <i>right</i>,
        /// <c>false</c> otherwise.
        /// </returns>
        public static bool operator ==([CanBeNull] ToolboxItemNode left, [CanBeNull] ToolboxItemNode right)
        {
            // ReSharper disable once EqualExpressionComparison
            return Object.Equals(left, right);
        }

        /// <summary>
        /// Compares two instances for inequality. 
        /// </summary>
        /// <param name="left">An <see cref="Object"/> to compare with <i>right</i>.</param>
        /// <param name="right">An <see cref="Object"/> to compare with <i>left</i>.</param>
        /// <returns>
        /// <c>true</c> if <i>left</i> does not compare equal to <i>right</i>,
        /// <c>false</c> if it does.
        /// </returns>
        public static bool operator !=([CanBeNull] ToolboxItemNode left, [CanBeNull] ToolboxItemNode right)
        {
            // ReSharper disable once EqualExpressionComparison
            return !Object.Equals(left, right);
        }

        #endregion

        #region Code contracts

        #region Invariants

        /// <summary>
        /// This invariant hook is empty. The attribute stops the analyzer from flagging it as
        /// unused.
        /// </summary>
        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }

        #endregion

        #endregion
    }
}
