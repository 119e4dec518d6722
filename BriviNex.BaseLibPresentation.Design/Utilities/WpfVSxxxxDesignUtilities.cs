using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.PropertyEditing;

using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.Utilities
{
    /// <summary>
    /// Reflection-based access to Visual Studio designer internals; every lookup tolerates a
    /// missing type, property or method and degrades to null or an empty result instead of
    /// throwing.
    /// </summary>
    internal static class WpfVSxxxxDesignUtilities
    {
        /// <summary>
        /// Gets the "metadata attributes" from Visual Studio.
        /// </summary>
        /// <param name="type">The type to retrieve the metadata for.</param>
        /// <param name="memberName">Member name.</param>
        /// <param name="inherit">Inherit.</param>
        [NotNull, ItemNotNull]
        internal static IEnumerable<Attribute> GetMetadataAttributes([NotNull] Type type, [CanBeNull] string memberName, bool inherit)
        {
            // GlobalMetadataStore is in different assemblies in VS2012, VS2013 and VS2015

            Type globalMetadataStoreType = null;

            // VS2012/2013/2015
            globalMetadataStoreType = Type.GetType(
                "Microsoft.VisualStudio.DesignTools.Designer.Metadata.GlobalMetadataStore, Microsoft.VisualStudio.DesignTools.Designer")

                // VS2012
                ?? Type.GetType(
                    "Microsoft.VisualStudio.DesignTools.Platform.Metadata.GlobalMetadataStore, Microsoft.VisualStudio.DesignTools.Platform")

                // VS2015
                ?? Type.GetType(
                    "Microsoft.Expression.DesignModel.Metadata.GlobalMetadataStore, Microsoft.Expression.Platform");

            // If none of the store types resolved, everything below stays null and the method
            // falls through to the base-type recursion or an empty sequence.
            var globalMetadataStoreStaticProperty =
                globalMetadataStoreType?.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
            var globalMetadataStore = globalMetadataStoreStaticProperty?.GetValue(null, null);

            // Stays null when the store or the matching GetAttributes overload is missing; the
            // "as" cast below then yields null too.
            object storeResult;
            Type metadataStoreType = globalMetadataStore?.GetType();

            // A null member name selects the type-level overload, so class attributes and member
            // attributes come from different store methods.
            if (memberName != null)
            {
                MethodInfo method = metadataStoreType
                    ?.GetMethod("GetAttributes", new[] {typeof (Type), typeof(string)});
                storeResult = method?.Invoke(globalMetadataStore, new object[] {
                    type,
                    memberName});
            }
            else
            {
                MethodInfo method = metadataStoreType
                    ?.GetMethod("GetAttributes", new[] {typeof(Type)});
                storeResult = method?.Invoke(globalMetadataStore, new object[] {
                    type});
            }

            // Any return value that is not an IEnumerable<Attribute> is treated the same as no
            // attributes.
            var result = storeResult as IEnumerable<Attribute>;
            // Recursion walks the whole base chain up to System.Object, whose BaseType is null and
            // ends it; own attributes come before base attributes.
            if (inherit)
            {
                Type baseType = type.BaseType;
                if (baseType != null)
                {
                    // When this type gave nothing, the base-type result stands alone rather than
                    // being lost in a null Concat.
                    result = result?.Concat(GetMetadataAttributes(baseType, memberName, true))
                        ?? GetMetadataAttributes(baseType, memberName, true);
                }
            }
            // Callers never receive null, matching the NotNull contract.
            return result ?? Enumerable.Empty<Attribute>();
        }


        /// <summary>
        /// Finds the name of the project to which the designed control belongs.
        /// </summary>
        /// <param name="sceneNodeModelItem">A reference to a <see cref="ModelItem"/> "pointing" to a control.</param>
        /// <param name="targetFrameworkVersion">Target framework version.</param>
        [CanBeNull]
        public static string FindProjectName([NotNull] this ModelItem sceneNodeModelItem, [CanBeNull] out Version targetFrameworkVersion)
        {
            // Reflection is used here, since properties are "internal" and not accessible from design-time assemblies
            // in Visual Studio 2012

            object sceneNode = sceneNodeModelItem.GetType().GetProperty("SceneNode")?.GetValue(sceneNodeModelItem);
            // Each hop is null-conditional, so a missing property at any depth gives a null
            // project name and a null version rather than an exception.
            object projectContext = sceneNode?.GetType().GetProperty("ProjectContext")?.GetValue(sceneNode);
            var projectName = projectContext?.GetType().GetProperty("ProjectName")?.GetValue(projectContext)
                as string;
            // The version comes from the same project context, so it is null whenever the project
            // name lookup failed before this step.
            var platformIdentifier = projectContext?.GetType().GetProperty("PlatformIdentifier")?.GetValue(projectContext);
            targetFrameworkVersion = platformIdentifier?.GetType().GetProperty("TargetFrameworkVersion")?.GetValue(platformIdentifier)
                as Version;
            return projectName;
        }


        // These methods encapsulate access to "internal" properties in different Visual Studio versions.
        // Reflection is used here, since these properties are not accessible from design-time assemblies in VS 2012.


        /// <summary>
        /// Gets the "Attributes" property value of the property entry.
        /// </summary>
        /// <param name="propertyEntry">The property entry.</param>
        [CanBeNull]
        public static AttributeCollection GetAttributesPropertyValue([CanBeNull] PropertyEntry propertyEntry)
        {
            return propertyEntry?.GetType().GetProperty("Attributes")?.GetValue(propertyEntry) as AttributeCollection;
        }


        /// <summary>
        /// Gets the <see cref="Array"/> of attributes from the "Attributes" property value of the property entry.
        /// </summary>
        /// <param name="propertyEntry">The property entry.</param>
        [CanBeNull]
        public static Attribute[] GetAttributesPropertyValueAsArray([CanBeNull] this PropertyEntry propertyEntry)
        {
            var attributes = GetAttributesPropertyValue(propertyEntry);
            return attributes?.Cast<Attribute>().ToArray();
        }


        /// <summary>
        /// Gets the value of the "Converter" property from the property value.
        /// </summary>
        /// <param name="propertyEntry">The property entry.</param>
        [CanBeNull]
        public static TypeConverter GetConverterPropertyValue([NotNull] PropertyEntry propertyEntry)
        {
            return propertyEntry.GetType().GetProperty("Converter")?.GetValue(propertyEntry) as TypeConverter;
        }


        /// <summary>
        /// Gets the <see cref="Array"/> of attributes from the "Attributes" property value of the member entry,
        /// which is accessed via "PropertyTypeId.Metadata.GetAllAttribute" (in Visual Studio version 2015).
        /// </summary>
        /// <param name="propertyEntry">The property entry.</param>
        /// <param name="propertyName">Property name.</param>
        [CanBeNull]
        public static Attribute[] GetAttributesPropertyValueOfProperty([CanBeNull] this PropertyEntry propertyEntry, [NotNull] string propertyName)
        {
            // Follows PropertyEntry.PropertyTypeId.Metadata.Properties; any missing link returns
            // null.
            object propertyTypeId = propertyEntry?.GetType().GetProperty("PropertyTypeId")?.GetValue(propertyEntry);
            object metadata = propertyTypeId?.GetType().GetProperty("Metadata")?.GetValue(propertyTypeId);
            var properties = metadata?.GetType().GetProperty("Properties")?.GetValue(metadata) as IEnumerable<object>;
            if (properties != null)
            {
                foreach (var property in properties)
                {
                    // Name matching is ordinal and case-sensitive; the first match wins and later
                    // duplicates are ignored.
                    var name = property?.GetType().GetProperty("Name")?.GetValue(property) as string;
                    if (String.Equals(name, propertyName))
                    {
                        var attributeCollection = property?.GetType().GetProperty("Attributes")?.GetValue(property) as AttributeCollection;

                        var attributes = attributeCollection?.Cast<Attribute>().ToArray();
                        // Falls back to GetAllAttributes(true) only when the plain Attributes
                        // property is missing or not an AttributeCollection; an empty collection
                        // is kept as it is.
                        if (attributes == null)
                        {
                            var allAttributeCollection = property?.GetType().GetMethod("GetAllAttributes")?.Invoke(property, new object[] { true }) as AttributeCollection;
                            attributes = allAttributeCollection?.Cast<Attribute>().ToArray();
                        }

                        return attributes;
                    }
                }
            }

            // Null here means no property with that name was found, which is different from a
            // match with zero attributes.
            return null;
        }


        /// <summary>
        /// Gets the <see cref="Array"/> of attributes from the "Attributes" property value of the member, or
        /// of the member entry, which is accessed via "PropertyTypeId.Metadata.GetAllAttribute" (in Visual Studio version 2015).
        /// </summary>
        /// <param name="collectionModelProperty">The collection model property.</param>
        /// <param name="collectionPropertyName">Name of the collection property.</param>
        [CanBeNull]
        public static Attribute[] GetAttributesPropertyValueAsArray([CanBeNull] ModelProperty collectionModelProperty, [CanBeNull] string collectionPropertyName)
        {
            // Attributes read directly from the model property are the default result when no
            // metadata entry matches the name.
            var attributeCollection = collectionModelProperty?.GetType().GetProperty("Attributes")?.GetValue(collectionModelProperty) as AttributeCollection;
            var attributes = attributeCollection?.Cast<Attribute>().ToArray();

            var collection = collectionModelProperty?.Collection;
            object sceneNode = collection?.GetType().GetProperty("SceneNode")?.GetValue(collection);
            object metadata = sceneNode?.GetType().GetProperty("Metadata")?.GetValue(sceneNode);
            var properties = metadata?.GetType().GetProperty("Properties")?.GetValue(metadata) as IEnumerable<object>;
            if (properties != null)
            {
                foreach (var property in properties)
                {
                    var name = property?.GetType().GetProperty("Name")?.GetValue(property) as string;
                    // With a null collectionPropertyName this only matches an entry whose Name is
                    // also null.
                    if (String.Equals(name, collectionPropertyName))
                    {
                        var metadataAttributeCollection = property?.GetType().GetProperty("Attributes")?.GetValue(property) as AttributeCollection;
                        // A matching metadata entry replaces the direct attributes, even when it
                        // resolves to null.
                        attributes = metadataAttributeCollection?.Cast<Attribute>().ToArray();
                        if (attributes == null)
                        {
                            var allAttributeCollection = property?.GetType().GetMethod("GetAllAttributes")?.Invoke(property, new object[] { true }) as AttributeCollection;
                            attributes = allAttributeCollection?.Cast<Attribute>().ToArray();
                        }
                        break;
                    }
                }
            }

            return attributes;
        }
    }
}
