/*
 * Decides which types may be offered as toolbox items. A type must implement IComponent. It must
 * then either implement one of the listed interfaces or have one of the listed full type names.
 * Finally, its toolbox item attribute must accept it. For reflection-only assemblies that
 * attribute is read as raw attribute data, and otherwise as a live attribute instance. Every
 * assembly is accepted, and all instances compare equal and share one hash code.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;
using BriviNex.BaseLib.Extensions.Internal;
using BriviNex.BaseLib.Presentation.ComponentModel.Internal;
using BriviNex.BaseLib.Presentation.Design.Extensions;
using BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox;
using BriviNex.BaseLib.Reflection.Extensions;

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding.Toolbox
{
    // User ComponentBagToolboxItemFilter class implementation
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal class ComponentBagToolboxItemFilter : IToolboxItemFilter
    {
        #region Private static fields

        /// <summary>
        /// Every name here must resolve through GetInterface, or the type is rejected before any
        /// other check.
        /// </summary>
        [NotNull]
        private static readonly string[] InterfaceFiltersAnd = new[]
        {
            "System.ComponentModel.IComponent"
        };

        /// <summary>
        /// One matching interface is enough; when none matches, TypeFiltersOr gets a second chance.
        /// </summary>
        [NotNull]
        private static readonly string[] InterfaceFiltersOr = new[]
        {
            "BriviNex.BaseLib.Connectivity.IConnectivity",
            "BriviNex.BaseLib.Data.IDataConverter",
            "BriviNex.BaseLib.LiveBinding.IBindingProvider",
        };

        /// <summary>
        /// Matched ordinally against FullName, so namespace and case must be exact.
        /// </summary>
        [NotNull]
        private static readonly string[] TypeFiltersOr = new[]
        {
            "BriviNex.BaseLib.LiveBinding.BindingExtender",
            "BriviNex.BaseLib.Presentation.ComponentModel.ErrorProvider",
        };

        [NotNull]
        private static readonly string[] ReferencedAssemblyFiltersAnd = new[]
        {
            "System",
        };

        [NotNull]
        private static readonly string[] ReferencedAssemblyFiltersOr = new[]
        {
            "BriviNex.BaseLib",
        };

        #endregion

        // Shared
        public bool Shared
        {
            get { return true; }
        }

        // IsSuitable
        public bool IsSuitable(Type itemType)
        {
            // And filters
            if (InterfaceFiltersAnd.Any(interfaceAnd => itemType.GetInterface(interfaceAnd) == null))
                return false;

            // Or filters
            bool orFilterPassed = InterfaceFiltersOr.Any(interfaceOr => itemType.GetInterface(interfaceOr) != null);

            // The name check runs only when no Or interface matched.
            if (!orFilterPassed)
            {
                orFilterPassed = TypeFiltersOr.Any(typeOr => string.Equals(itemType.FullName, typeOr,
                    StringComparison.Ordinal));
            }
            
            if (!orFilterPassed)
                return false;

            // The rest of the filters
            if (itemType.Assembly.ReflectionOnly)
            {
                // Under ReflectionOnly, "GetCustomAttributes" method would throw an exception; use the static version and raw attribute data.
                var wpfToolboxItemAttributeData = itemType.GetCustomAttributeData<WpfToolboxItemAttribute>();

                // A WpfToolboxItemAttribute takes precedence, and the type passes unless
                // HasFalseParameter reports true for that data.
                if (wpfToolboxItemAttributeData != null)
                {
                    return !wpfToolboxItemAttributeData.HasFalseParameter();
                }
                else
                {
                    // Without the WPF attribute a plain ToolboxItemAttribute is required: if it is
                    // absent, or HasFalseParameter is true, the type is rejected.
                    var toolboxItemAttributeData = itemType.GetCustomAttributeData<System.ComponentModel.ToolboxItemAttribute>();
                    if (toolboxItemAttributeData == null)
                        return false;
                    if (toolboxItemAttributeData.HasFalseParameter())
                        return false;
                    return true;
                }
            }
            else
            {
                var toolboxItemAttribute = itemType.SelectSingleCustomAttribute<System.ComponentModel.ToolboxItemAttribute>(false);

                // This cast compiles only because WpfToolboxItemAttribute is related to
                // ToolboxItemAttribute; when it succeeds, the WPF item type name decides instead
                // of ToolboxItemTypeName.
                var wpfToolboxItemAttribute = toolboxItemAttribute as WpfToolboxItemAttribute;

                if (wpfToolboxItemAttribute != null)
                {
                    return !string.IsNullOrEmpty(wpfToolboxItemAttribute.ToolboxItemTypeNameForWpf);
                }
                else
                {
                    // When no attribute is found, the null-conditional yields null, which
                    // IsNullOrEmpty treats as a rejection.
                    return !string.IsNullOrEmpty(toolboxItemAttribute?.ToolboxItemTypeName);
                }
            }
        }

        // IsSuitable
        public bool IsSuitable(Assembly assembly)
        {
            // Filtering happens per type only, so every assembly passes.
            return true;
        }

        #region // Operators == and !=

        public static bool operator ==([CanBeNullAttribute] ComponentBagToolboxItemFilter left,
            [CanBeNullAttribute] ComponentBagToolboxItemFilter right)
        {
            // The static object.Equals returns true for two nulls and false for one null, and
            // otherwise calls the virtual Equals below.
            return Equals(left, right);
        }

        public static bool operator !=([CanBeNullAttribute] ComponentBagToolboxItemFilter left,
            [CanBeNullAttribute] ComponentBagToolboxItemFilter right)
        {
            return !Equals(left, right);
        }

        #endregion

        #region // Equals and GetHashCode

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // An exact runtime type comparison, so a derived filter never equals a base one.
            if (obj.GetType() != GetType())
                return false;

            return Equals((ComponentBagToolboxItemFilter) obj);
        }

        public override int GetHashCode()
        {
            // A constant value keeps hashing consistent with every instance of the same type being
            // equal.
            return 1;
        }

        protected bool Equals([NotNull] ComponentBagToolboxItemFilter other)
        {
            // The filter holds no instance state, so any two instances reaching here are equal.
            return true;
        }

        #endregion

        #region // Class invariant method

        [UsedImplicitly]
        private static void ClassInvariant()
        {
        }

        #endregion
    }
}
