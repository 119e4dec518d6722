// Stand-in for the metadata part of the Visual Studio WPF designer API
// (Microsoft.Windows.Design.Metadata, which no registry serves): tables of design-time attributes
// that extensions add to types and their members, and the identity of a property.
using System;
using System.Collections.Generic;

namespace Microsoft.Windows.Design.Metadata
{
    /// <summary>
    /// Collects design-time attributes for types and members.
    /// </summary>
    public class AttributeTableBuilder
    {
        private readonly List<KeyValuePair<string, Attribute>> _attributes = new List<KeyValuePair<string, Attribute>>();

        public void AddCustomAttributes(Type ownerType, params Attribute[] attributes)
        {
            foreach (Attribute attribute in attributes)
                _attributes.Add(new KeyValuePair<string, Attribute>(ownerType.FullName, attribute));
        }

        /// <remarks>The member name is not checked, as in the designer.</remarks>
        public void AddCustomAttributes(Type ownerType, string memberName, params Attribute[] attributes)
        {
            foreach (Attribute attribute in attributes)
                _attributes.Add(new KeyValuePair<string, Attribute>(ownerType.FullName + "." + memberName, attribute));
        }

        /// <summary>
        /// Adds the attributes of another table, e.g. one that a part of the extension built.
        /// </summary>
        public void AddTable(AttributeTable table)
        {
            _attributes.AddRange(table.Attributes);
        }

        public AttributeTable CreateTable()
        {
            return new AttributeTable(_attributes);
        }
    }

    /// <summary>
    /// The attributes collected, which the designer merges into the types' own.
    /// </summary>
    public sealed class AttributeTable
    {
        internal AttributeTable(IEnumerable<KeyValuePair<string, Attribute>> attributes)
        {
            Attributes = new List<KeyValuePair<string, Attribute>>(attributes);
        }

        /// <summary>
        /// Type or "Type.Member" and an attribute, in the order added.
        /// </summary>
        internal List<KeyValuePair<string, Attribute>> Attributes { get; }
    }

    /// <summary>
    /// What gives the designer an extension's attribute table.
    /// </summary>
    public interface IProvideAttributeTable
    {
        AttributeTable AttributeTable { get; }
    }

    /// <summary>
    /// Names the class of an assembly that gives the designer its attribute table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ProvideMetadataAttribute : Attribute
    {
        public ProvideMetadataAttribute(Type metadataProviderType)
        {
            MetadataProviderType = metadataProviderType;
        }

        /// <summary>
        /// A class with a public parameterless constructor that implements IProvideAttributeTable.
        /// </summary>
        public Type MetadataProviderType { get; }
    }

    /// <summary>
    /// Names a property by its owner type and name, e.g. an attached property.
    /// </summary>
    public struct PropertyIdentifier
    {
        private readonly Type _ownerType;
        private readonly string _name;

        public PropertyIdentifier(Type ownerType, string name)
        {
            _ownerType = ownerType;
            _name = name;
        }

        public Type DeclaringType => _ownerType;

        public string Name => _name;
    }
}
