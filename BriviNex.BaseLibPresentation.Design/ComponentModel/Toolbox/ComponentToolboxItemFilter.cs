namespace BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox
{
    using System.ComponentModel.Design;
    using System.Linq;
    using BriviNex.BaseLib.Extensions.Internal;
    using BriviNex.BaseLib.Presentation.Design.Extensions;
    using BriviNex.BaseLib.Reflection.Extensions;
    using JetBrains.Annotations;

    internal class ComponentToolboxItemFilter : IToolboxItemFilter

    {
        #region IToolboxItemFilter Members

        /// <summary>
        /// Gets a value indicating whether the filter can be shared among all toolbox items or must be instanced for each item.
        /// </summary>
        public bool Shared
        {
            get { return true; }
        }

        #endregion

        #region Private Static Fields

        [NotNull]
        private static readonly string[] InterfaceFiltersAnd = { "System.ComponentModel.IComponent" };

        [NotNull]
        private static readonly string[] ReferencedAssemblyFiltersAnd = { "System" };

        #endregion

        #region

        /// <summary>
        /// Determines if the item is suitable.
        /// </summary>
        /// <param name="itemType">Item type</param>
        public bool IsSuitable(System.Type itemType)
        {
            // Every listed interface must be implemented; one missing interface rejects the type.
            if (InterfaceFiltersAnd.Any(interfaceAnd => itemType.GetInterface(interfaceAnd) == null))
            {
                return false;
            }

            // Problem of simple filtering according to the attribute is that it can prevent first-time compilation.
            // To resolve this, we simply respect all these controls in the reflection-only case.
            var mustAssumeVisible = itemType.Assembly.ReflectionOnly;
            if (mustAssumeVisible)
            {
                // Reflection-only types cannot create attribute instances, so the attribute is
                // read as raw attribute data; a missing attribute is assumed visible, one given a
                // false argument rejects the type.
                var toolboxItemAttributeData = itemType.GetCustomAttributeData<System.ComponentModel.ToolboxItemAttribute>();
                if (toolboxItemAttributeData == null)
                {
                    return true;
                }
                if (toolboxItemAttributeData.HasFalseParameter())
                {
                    return false;
                }
                return true;
            }

            var toolboxItemAttribute = itemType.SelectSingleCustomAttribute<System.ComponentModel.ToolboxItemAttribute>(false);
            var wpfToolboxItemAttribute = toolboxItemAttribute as BriviNex.BaseLib.Presentation.ComponentModel.Internal.WpfToolboxItemAttribute;
            // A toolbox attribute with no item type name is still accepted when it is the WPF
            // variant carrying a WPF item type name; with no attribute at all both checks see null
            // and the type is rejected.
            if (string.IsNullOrEmpty(toolboxItemAttribute?.ToolboxItemTypeName))
            {
                return !string.IsNullOrEmpty(wpfToolboxItemAttribute?.ToolboxItemTypeNameForWpf);
            }
            return true;
        }

        /// <summary>
        /// Determines if the item is suitable.
        /// </summary>
        /// <param name="assembly">Assembly</param>
        public bool IsSuitable(System.Reflection.Assembly assembly)
        {
            var referencedAssemblies = assembly.GetReferencedAssemblies();
            var remainingReferencedAssemblyFiltersAnd = new System.Collections.Generic.List<string>(ReferencedAssemblyFiltersAnd);
            // The assembly's own name is added so that an assembly named like a required reference
            // (e.g. "System" itself) passes although it never references itself.
            foreach (var referencedAssembly in referencedAssemblies.Concat(new[] { assembly.GetName() }))
            {
                // Entries without a name are skipped rather than counted.
                var referencedAssemblyName = referencedAssembly?.Name;
                if (referencedAssemblyName != null)
                {
                    if (remainingReferencedAssemblyFiltersAnd.Contains(referencedAssemblyName))
                    {
                        remainingReferencedAssemblyFiltersAnd.Remove(referencedAssemblyName);
                    }

                    // The list only shrinks, so once it is empty no later name can change the
                    // result and the scan can stop.
                    if (!remainingReferencedAssemblyFiltersAnd.Any())
                    {
                        break;
                    }
                }
            }

            if (remainingReferencedAssemblyFiltersAnd.Any())
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Equality Operators

        public static bool operator ==([CanBeNull] ComponentToolboxItemFilter left, [CanBeNull] ComponentToolboxItemFilter right)
        {
            return Equals(left, right);
        }

        public static bool operator !=([CanBeNull] ComponentToolboxItemFilter left, [CanBeNull] ComponentToolboxItemFilter right)
        {
            return !Equals(left, right);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;
            return Equals((ComponentToolboxItemFilter)obj);
        }

        public override int GetHashCode()
        {
            // A constant hash keeps all equal instances in the same hash bucket.
            return 0;
        }

        #endregion

        #region Comparing

        protected bool Equals([NotNull] ComponentToolboxItemFilter other)
        {
            // All instances compare equal because the filter holds no state.
            return true;
        }

        #endregion

        #region ClassInvariant

        [UsedImplicitly]
        private static void ClassInvariant()
        {
        }

        #endregion
    }

}
