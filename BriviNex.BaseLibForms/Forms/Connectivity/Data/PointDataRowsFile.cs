using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using JetBrains.Annotations;
using BriviNex.BaseLib.Connectivity.Point.Internal;

namespace BriviNex.BaseLib.Forms.Connectivity.Data
{
    /// <summary>
    /// Saves rows to an XML file and loads them back. Each row has its point and its parameters,
    /// each as its type and the text of its public read-write properties, which are read back as
    /// <see cref="PointEditorControl"/> reads its fields.
    /// </summary>
    internal static class PointDataRowsFile
    {
        public static void Save([NotNull] string fileName, [NotNull] IEnumerable<PointDataRowDefinition> rows)
        {
            new XElement("LivePointData", rows.Select(row => new XElement("Row",
                ToElement("Point", row.SourceDescriptor.Point),
                ToElement("Parameters", row.SourceDescriptor.Parameters)))).Save(fileName);
        }

        /// <exception cref="Exception">The file can't be read, or names a type that can't be made.</exception>
        [NotNull]
        public static List<PointDataRowDefinition> Load([NotNull] string fileName)
        {
            return XElement.Load(fileName).Elements("Row")
                .Select(row => new PointDataRowDefinition(new PointSourceDescriptor(
                    FromElement(row.Element("Point")) ?? throw new FormatException("A row has no point."),
                    FromElement(row.Element("Parameters")))))
                .ToList();
        }

        [CanBeNull]
        private static XElement ToElement([NotNull] string name, [CanBeNull] object value)
        {
            return value == null ? null : new XElement(name, new XAttribute("Type", value.GetType().FullName + ", " + value.GetType().Assembly.GetName().Name),
                Properties(value.GetType()).Select(property =>
                    new XElement(property.Name, Convert.ToString(property.GetValue(value), CultureInfo.InvariantCulture))));
        }

        [CanBeNull]
        private static object FromElement([CanBeNull] XElement element)
        {
            if (element == null)
                return null;
            Type type = Type.GetType((string)element.Attribute("Type"), true);
            object value = Activator.CreateInstance(type);
            foreach (PropertyInfo property in Properties(type))
            {
                // A property without valid text keeps its default.
                string text = (string)element.Element(property.Name);
                if (text != null && PointEditorControl.TryParseField(property, text, out object propertyValue, out _))
                    property.SetValue(value, propertyValue);
            }
            return value;
        }

        [NotNull]
        private static IEnumerable<PropertyInfo> Properties([NotNull] Type type)
        {
            return type.GetProperties().Where(property => property.CanRead && property.CanWrite);
        }
    }
}
