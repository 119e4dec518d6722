using System;
using System.ComponentModel;
using System.Diagnostics;

using JetBrains.Annotations;
using BriviNex.BaseLib.Testing;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox
{
    /// <summary>
    /// Represents toolbox category information.
    /// </summary>
    /// <include file='XmlDoc.xml' path='BriviNex_BaseLib_Design/NetFramework/Document/Types/ComponentModel/Toolbox/ToolboxCategoryNode/Remarks/Item[@name="cast"]/*'/>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    internal class ToolboxCategoryNode
    {
        #region Private fields

        [NotNull]
        private readonly string categoryName;

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// Constructs an instance.
        /// </summary>
        /// <param name="categoryName">The name of toolbox category.</param>
        public ToolboxCategoryNode([NotNull] string categoryName)
        {
            // The name must be non-null. This assert only runs in Debug builds.
            Debug.Assert(!(categoryName == null));

            this.categoryName = categoryName;
        }

        #endregion

        /// <summary>
        /// The name of toolbox category.
        /// </summary>
        [DefaultValue("")]
        [Description("The name of toolbox category.")]
        [InvalidValue(null, typeof(ArgumentNullException))]
        [NotNull]
        public string CategoryName
        {
            [Pure]
            get { return this.categoryName; }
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
            return Equals((ToolboxCategoryNode)obj);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // Relies on the constructor's rule that the name is non-null.
            return this.CategoryName.GetHashCode();
        }

        /// <summary>
        /// Returns a friendly text description of this instance. 
        /// </summary>
        /// <returns>The text.</returns>
        public override string ToString()
        {
            // An empty name is shown with the localized fallback label. CategoryName itself stays
            // empty, so uncategorized nodes still compare equal to each other. ToolboxItemNode
            // turns a null item category into this empty name.
            if (String.IsNullOrEmpty(this.CategoryName))
                return Resource1.ToolboxCategoryNode_UncategorizedText;
            return this.CategoryName;
        }

        #endregion

        #region Equals

        /// <summary>
        /// Returns a value indicating whether this instance is equal to a specified <see cref="ToolboxCategoryNode"/> instance.
        /// </summary>
        /// <param name="other">A <see cref="ToolboxCategoryNode"/> to compare with this instance.</param>
        /// <returns><c>true</c> if <i>other</i> is equal to this instance, <c>false</c> otherwise.</returns>
        protected bool Equals([NotNull] ToolboxCategoryNode other)
        {
            // Equals(object) rejects null before it calls this method, so other is non-null there.
            Debug.Assert(!(other == null));

            if (ReferenceEquals(this, other))
                return true;
            // Compares the names with String.Equals, so the match is ordinal and case-sensitive.
            // "Data" and "data" are two separate categories. GetHashCode hashes the same string,
            // so equal nodes always hash alike.
            return Object.Equals(other.CategoryName, this.CategoryName);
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
        public static bool operator ==([CanBeNull] ToolboxCategoryNode left, [CanBeNull] ToolboxCategoryNode right)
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
        public static bool operator !=([CanBeNull] ToolboxCategoryNode left, [CanBeNull] ToolboxCategoryNode right)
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
