using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using JetBrains.Annotations;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.PropertyEditing;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Presentation.Design.Extensions;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    /// <summary>
    /// Provides methods for advanced management of design-time metadata (attributes, converters, editors).
    /// </summary>
    /// <remarks>
    /// <para>
    /// The default design-time metadata, which is automatically discovered from the assemblies,
    /// may in some cases not be valid (for example, when the component assembly is not loaded into the maintaining AppDomain)
    /// or it might not work in some circumstances.
    /// </para>
    /// <para>
    /// The methods of this class allow arbitrary manipulation with the metadata, for example
    /// finding all design-time attributes of a .NET type and adding them to a custom AttributeTable,
    /// which can be then assigned to <c>AttributeTableBuilder</c>, making the design-time attributes effective.
    /// Although, there is an automatic way to discovering design-time attributes in many cases,
    /// the manual manipulation still might be more reliable and explicit.
    /// </para>
    /// </remarks>
    public static class MetadataManager
    {
        [NotNull]
        private static AppDomainAssemblyResolver _appDomainAssemblyResolver;

        static MetadataManager()
        {
            _appDomainAssemblyResolver = new AppDomainAssemblyResolver();
        }

        /// <summary>
        /// Indicates whether adding attributes to an attribute table is allowed, i.e. whether the current
        /// process is not a Visual Studio <c>devenv.exe</c> process.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the application name of the current AppDomain is not <c>devenv.exe</c>; otherwise, <c>false</c>.
        /// </returns>

        #region //! Publics

        public static bool CanAddAttributeToAttributeTable()
        {
            // A missing SetupInformation or ApplicationName gives null, which never equals the
            // name, so the answer is then true. The comparison is case-sensitive.
            string applicationName = AppDomain.CurrentDomain?.SetupInformation?.ApplicationName;
            return !string.Equals(applicationName, "devenv.exe", StringComparison.Ordinal);
        }

        /// <summary>
        /// Creates an <see cref="AttributeTable"/> from metadata of specified .NET assemblies.
        /// </summary>
        /// <param name="assemblyNames">Names of the assemblies for which the metadata is built.</param>
        /// <returns>Returns the resulting <see cref="AttributeTable"/> object.</returns>
        [CanBeNull]
        public static AttributeTable CreateAttributeTableFor([NotNull] IEnumerable<AssemblyName> assemblyNames)
        {
            Always.RequiresNotNull(assemblyNames, nameof(assemblyNames));

            var builder = new AttributeTableBuilder();
            // One failing assembly stops the loop for the rest, but attributes already added are
            // kept and still returned.
            try
            {
                AddWpfUITypeEditor(builder, assemblyNames);
            }
            catch
            {
            }
            return builder.CreateTable();
        }

        /// <summary>
        /// Forces loading the assemblies containing given type and all its referenced types.
        /// </summary>
        /// <param name="obj">An object whose assemblies need to be loaded.</param>
        public static void LoadAssembliesForObject([CanBeNull] IDisposable obj)
        {
            // Only the type of obj is used; obj itself is neither touched nor disposed.
            Type type = obj?.GetType();
            if (type == null) return;

            (TypeDescriptor.CreateInstance(null, type, new Type[0], new object[0]) as IDisposable)?.Dispose();
        }

        #endregion

        #region //! Worker methods

        private static void AddWpfUITypeEditor([NotNull] AttributeTableBuilder builder, [NotNull] IEnumerable<AssemblyName> assemblyNames)
        {
            foreach (AssemblyName assemblyName in assemblyNames)
            {
                if (assemblyName == null)
                    continue;
                // Assembly.Load throws rather than returning null when loading fails; that ends
                // processing in CreateAttributeTableFor.
                Assembly assembly = Assembly.Load(assemblyName);
                if (assembly == null)
                    continue;
                AddWpfUITypeEditor(builder, assembly);
            }
        }

        private static void AddWpfUITypeEditor([NotNull] AttributeTableBuilder builder, [NotNull] Assembly assembly)
        {
            // Only public types are scanned.
            foreach (Type type in assembly.GetExportedTypes())
            {
                if (type == null)
                    continue;
                // Only classes; interfaces and structs are skipped.
                if (type.IsInterface || !type.IsClass)
                    continue;

                // Check if there is WpfUITypeEditor defined in the class itself
                try
                {
                    // Bridging is registered only when a classic UITypeEditor exists and no
                    // PropertyValueEditor does, so an existing WPF editor is not overridden.
                    object uiTypeEditor = TypeDescriptor.GetEditor(type, typeof(System.Drawing.Design.UITypeEditor));
                    if (uiTypeEditor != null)
                    {
                        object propertyValueEditor = TypeDescriptor.GetEditor(type, typeof(PropertyValueEditor));
                        if (propertyValueEditor == null)
                            builder.AddWpfUITypeEditor(type, null);
                    }
                }
                catch
                {
                }

                // Check if there is WpfUITypeEditor defined in some of the properties
                object instanceOfType = null; // Created only when needed
                foreach (PropertyDescriptor propertyDescriptor in TypeDescriptor.GetProperties(type))
                {
                    // Non-browsable properties get neither an editor nor a default.
                    if (!propertyDescriptor.IsBrowsable)
                        continue;

                    // Failures are swallowed per property so one bad property does not stop the
                    // rest of the type.
                    try
                    {
                        // Check if there is WpfUITypeEditor defined in the class' properties
                        object uiTypeEditor = propertyDescriptor?.GetEditor(typeof(System.Drawing.Design.UITypeEditor));
                        if (uiTypeEditor != null)
                        {
                            object propertyValueEditor = propertyDescriptor.GetEditor(typeof(PropertyValueEditor));
                            if (propertyValueEditor == null)
                                builder.AddWpfUITypeEditor(type, propertyDescriptor.Name);
                        }
                    }
                    catch
                    {
                    }
                    // Defaults are added only for Content-serialized properties of concrete,
                    // closed types that have no DefaultValueAttribute yet.
                    if (type.IsAbstract)
                        continue; // non-instantiable
                    if (type.ContainsGenericParameters)
                        continue; // non-instantiable
                    if (propertyDescriptor.SerializationVisibility != DesignerSerializationVisibility.Content)
                        continue; // not a compound property
                    if (propertyDescriptor.Attributes.Contains(typeof(DefaultValueAttribute)))
                        continue; // we need null there
                    try
                    {
                        if (instanceOfType == null)
                            instanceOfType = TypeDescriptor.CreateInstance(null, type, new Type[0], new object[0]);
                        if (instanceOfType != null)
                        {
                            object defaultValue = propertyDescriptor.GetValue(instanceOfType);
                            // The attribute holds whatever a fresh instance returns; for a
                            // reference type that is the very object read from it.
                            builder.AddCustomAttributes(type, propertyDescriptor.Name,  new DefaultValueAttribute(defaultValue));
                        }
                    }
                    catch
                    {
                    }
                }
                (instanceOfType as IDisposable)?.Dispose();
            }
        }

        #endregion
    }
}
